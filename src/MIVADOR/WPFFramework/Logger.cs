/*
 * A process-wide switch, off until LogEnabled is set, decides whether any level writes a line with
 * the local time to milliseconds, the level and the message to standard output.
 */
using System;

namespace WPFFramework
{
    /// <summary>
    /// Writes one timestamped line with its level to standard output, only while LogEnabled.
    /// </summary>
    public static class Logger
    {
        public static bool LogEnabled { get; set; }

        public static void Info(string format, params object[] args)
        {
            // Without arguments the format is written as it is, so braces in a plain message don't
            // make string.Format throw.
            Write("INFO", args.Length == 0 ? format : string.Format(format, args));
        }

        public static void Debug(string message)
        {
            Write("DEBUG", message);
        }

        public static void Error(Exception exception)
        {
            Write("ERROR", exception.ToString());
        }

        public static void Error(string message, Exception exception)
        {
            Write("ERROR", message + ": " + exception);
        }

        private static void Write(string level, string message)
        {
            if (LogEnabled)
                Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}", DateTime.Now, level, message);
        }
    }
}
