using System;
using System.Diagnostics;

namespace Mobile.Core
{
    /// <summary>
    /// Writes the app's activity messages and caught errors to the debug output.
    /// </summary>
    public class Logger
    {
        public void Log(string message, object a = null, object b = null)
        {
            Debug.WriteLine(a == null && b == null ? message : string.Format(message, a, b));
        }

        public void Error(Exception exception)
        {
            Debug.WriteLine(exception.ToString());
        }
    }
}
