namespace VelriFen
{
    /// <summary>
    /// The captions of the standard message box buttons in the current language, set when the
    /// language is switched.
    /// </summary>
    public static class MessageBoxManager
    {
        public static string OK = "OK";
        public static string Cancel = "Cancel";
        public static string Abort = "Abort";
        public static string Retry = "Retry";
        public static string Ignore = "Ignore";
        public static string Yes = "Yes";
        public static string No = "No";
    }
}
