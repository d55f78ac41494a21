// Stand-in for Enterprise Library Logging (not served by NuGet here): only the members that
// SybeVia.Aspects.Logging.TraceLogger calls.
using System;
using System.Linq;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public class LogWriter : IDisposable
    {
        private readonly LoggingConfiguration configuration;

        public LogWriter(LoggingConfiguration configuration)
        {
            this.configuration = configuration;
        }

        internal bool IsLoggingEnabled
        {
            get { return this.configuration.IsLoggingEnabled; }
        }

        public void Configure(Action<LoggingConfiguration> configure)
        {
            configure(this.configuration);
        }

        public void Dispose()
        {
            foreach (var listener in this.configuration.LogSources.SelectMany(s => s.Listeners))
            {
                listener.Dispose();
            }
        }

        /// <summary>
        /// Writes the bare message to sources named as the category; the library instead builds a
        /// filtered LogEntry for listeners to format.
        /// </summary>
        internal void Write(string message, string category)
        {
            foreach (var source in this.configuration.LogSources.Where(s => s.Name == category))
            {
                foreach (var listener in source.Listeners)
                {
                    listener.WriteLine(message);

                    if (source.AutoFlush)
                    {
                        listener.Flush();
                    }
                }
            }
        }
    }
}
