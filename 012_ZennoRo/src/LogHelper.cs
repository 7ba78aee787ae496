using System;
using System.Diagnostics;

namespace ZennoRo
{
    /// <summary>
    /// Writes the explorer's log lines to the trace listeners. Logging never throws.
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// Nothing is written for null, so a task's missing exception can be passed as it is.
        /// </summary>
        public static void Log(object message)
        {
            if (message == null)
            {
                return;
            }
            Write(message.ToString());
        }

        /// <summary>
        /// Without arguments the text is written as it is, so paths holding braces such as
        /// "::{20D04FE0-...}" need no escaping.
        /// </summary>
        public static void Log(string format, params object[] args)
        {
            if (format == null)
            {
                return;
            }
            if (args == null || args.Length == 0)
            {
                Write(format);
                return;
            }
            try
            {
                Write(string.Format(format, args));
            }
            catch (FormatException)
            {
                Write(format + " " + string.Join(" ", args));
            }
        }

        private static void Write(string message)
        {
            Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [ZennoRo] {1}", DateTime.Now, message));
        }
    }
}
