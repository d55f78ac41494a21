// Stand-in for Enterprise Library Logging (not served by NuGet here): only the members that
// SybeVia.Aspects.Logging.TraceLogger calls.
using System;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    /// <summary>
    /// The process-wide writer; with none set, or after Reset, logging is off.
    /// </summary>
    public static class Logger
    {
        private static LogWriter writer;

        public static void SetLogWriter(LogWriter logWriter, bool throwIfSet)
        {
            if (writer != null && throwIfSet)
            {
                throw new InvalidOperationException("The log writer is already set.");
            }

            writer = logWriter;
        }

        public static bool IsLoggingEnabled()
        {
            return writer != null && writer.IsLoggingEnabled;
        }

        public static void Write(string message, string category)
        {
            if (writer != null)
            {
                writer.Write(message, category);
            }
        }

        public static void Reset()
        {
            if (writer != null)
            {
                writer.Dispose();
                writer = null;
            }
        }
    }
}
