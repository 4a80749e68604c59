public static class WebRequestManager
{
}
