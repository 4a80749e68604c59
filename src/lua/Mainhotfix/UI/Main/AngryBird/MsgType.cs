/*
 * Report message kinds with values 1, 2 and 4, each a distinct bit.
 */
namespace ReportData
{
    public enum MsgType
    {
        AngryBird_Msg = 1,
        AngryBird_ShareDrop = 2,
        AngryBird_Social = 4,
    }
}
