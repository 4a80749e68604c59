/*
 * Enumerations for a user's gender and a log priority level ending with None.
 */
namespace TDM
{
    public enum UserGender
    {
        Unknow = 0,
        Male = 1,
        Female = 2,
        Other = 3,
    }

    public enum TLogPriority
    {
        Debug = 0,
        Info = 1,
        Warning = 2,
        Error = 3,
        None = 4,
    }

}  //namespace
