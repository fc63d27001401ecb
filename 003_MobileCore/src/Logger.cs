using System;
using System.Diagnostics;

namespace Mobile.Core
{
    /// <summary>
    /// Writes the app's activity messages and caught errors to the debug output.
    /// </summary>
    public class Logger
    {
        public void Log(string message, object arg0 = null, object arg1 = null)
        {
            Debug.WriteLine(arg0 == null && arg1 == null ? message : string.Format(message, arg0, arg1));
        }

        public void Error(Exception exception)
        {
            Debug.WriteLine(exception.ToString());
        }
    }
}
