// Stand-in for Enterprise Library Logging (not served by NuGet here): only the members that
// SybeVia.Aspects.Logging.TraceLogger calls.
using System.Collections.Generic;
using System.Diagnostics;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    /// <summary>
    /// A named source: messages written with its name as category go to its listeners.
    /// </summary>
    public class LogSourceData
    {
        public LogSourceData()
        {
            this.Listeners = new List<TraceListener>();
        }

        public bool AutoFlush { get; set; }

        public SourceLevels Level { get; set; }

        public string Name { get; set; }

        public List<TraceListener> Listeners { get; private set; }
    }
}
