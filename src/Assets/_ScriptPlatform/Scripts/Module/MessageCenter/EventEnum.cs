/*
 * Holds one string constant whose value equals its own name.
 */
namespace Bowling
{
    public static class EventEnum
    {
        public const string UpdateNoticeNum = "UpdateNoticeNum";
    }
}
