/*
 * Carries a single integer code and nothing else.
 */
namespace Update
{
    public class ErrorMsg
    {
        public int code;
    }
}
