/*
 * Filters messages by a global severity threshold, formats them, and hands them to a replaceable
 * sink, which defaults to a DefaultDebug created on first use. Each public method checks its
 * level, formats the text, then calls the matching sink method.
 */
using System.Diagnostics;
using System.Text;
using RENRINO.Core.Print.Core;

namespace RENRINO.Core.Print
{
    public class Print
    {
        private static IDebug sDebug;
        /// <summary>
        /// Assigning null makes the next read create a fresh DefaultDebug.
        /// </summary>
        public static IDebug Debug { private get => sDebug ?? (sDebug = new DefaultDebug()); set => sDebug = value; }
        public static EnumDebugLevel DebugLevel { get; set; }

        public enum EnumDebugLevel : uint
        {
            Info = 0
            , Log = 1
            , Warning = 2
            , Error = 3
        }


        private static string FormatStackTraceMessage(string message, params object[] args)
        {
            // Skipping two frames drops this method and the public Print method, so the trace
            // starts at their caller.
            StackTrace stackTrace = new StackTrace(2, true);
            // Formats only when arguments are given, so a message holding braces stays as it is.
            StringBuilder messageBuilder = new StringBuilder(args.Length > 0 ? string.Format(message, args) : message);
            // Depends on the threshold, not the message's own level: with DebugLevel at Warning,
            // both Warning and Error messages get a trace.
            if (DebugLevel >= EnumDebugLevel.Warning)
            {
                messageBuilder.Append("\n");
                messageBuilder.Append(stackTrace);
            }

            return messageBuilder.ToString();

        }

        private static bool CheckDebugLevel(EnumDebugLevel logLevel)
        {
            // For example, at DebugLevel Log (1), Info (0) is dropped and Warning (2) passes.
            return DebugLevel <= logLevel;
        }

        public static void Info(string message, params object[] args)
        {
            if (!CheckDebugLevel(EnumDebugLevel.Info))
            {
                return;
            }
            message = FormatStackTraceMessage(message, args);
            Debug.Info(message);
        }

        public static void Log(string message, params object[] args)
        {
            if (!CheckDebugLevel(EnumDebugLevel.Log))
            {
                return; 
            }
            message = FormatStackTraceMessage(message, args);
            Debug.Log(message);
        }

        public static void Warning(string message, params object[] args)
        {
            if (!CheckDebugLevel(EnumDebugLevel.Warning))
            {
                return;
            }
            message = FormatStackTraceMessage(message, args);
            Debug.Warning(message);
        }


        public static void Error(string message, params object[] args)
        {
            // No level check here, so errors are forwarded at every threshold.
            message = FormatStackTraceMessage(message, args);
            Debug.Error(message);
        }
    }
}
