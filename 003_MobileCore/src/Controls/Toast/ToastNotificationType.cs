namespace Mobile.Core.Controls.Toast
{
    /// <summary>
    /// Toast notification types
    /// </summary>
    public enum ToastNotificationType
    {
        /// <summary>
        /// General information. Will appear white on a dark backdrop.
        /// </summary>
        Info,

        /// <summary>
        /// Success message. Will appear green on a dark backdrop.
        /// </summary>
        Success,

        /// <summary>
        /// Warning message. Will appear yellow on a dark backdrop.
        /// </summary>
        Warning,

        /// <summary>
        /// Error message. Will appear red on a dark backdrop.
        /// </summary>
        Error,

        /// <summary>
        /// Custom toast that shows you view
        /// </summary>
        Custom
    }
}
