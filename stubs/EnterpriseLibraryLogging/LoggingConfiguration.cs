// Stand-in for Enterprise Library Logging (not served by NuGet here): only the members that
// SybeVia.Aspects.Logging.TraceLogger calls.
using System.Collections.Generic;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public class LoggingConfiguration
    {
        public LoggingConfiguration()
        {
            this.LogSources = new List<LogSourceData>();
        }

        public bool IsLoggingEnabled { get; set; }

        /// <summary>
        /// Windows impersonation of the writing user; kept for the caller, it has no effect here.
        /// </summary>
        public bool UseImpersonation { get; set; }

        public List<LogSourceData> LogSources { get; private set; }
    }
}
