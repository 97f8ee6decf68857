namespace IxtaBex.ApplicationLogic.Utility
{
    /// <summary>
    /// Values shared by every request of the application.
    /// </summary>
    public static class GlobalConstants
    {
        /// <summary>
        /// Model of the attendance device last connected ("A", "B" or "C"), which decides the
        /// device wrapper that the attendance pages use.
        /// </summary>
        public static string deviceModel = "";
    }
}
