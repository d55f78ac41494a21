/*
 * Sends licence log messages through the Enterprise Library static Logger to a rolling flat file.
 * The static constructor runs once before any member is used: it reads the enabled flag from the
 * global configurator, builds a LogWriter whose Configure callback adds the "LicenceLog" source,
 * and installs it on Logger.
 */
using System.Diagnostics;
using SybeVia.Aspects.Configuration;
using SybeVia.Aspects.Configuration.Interfaces;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners;
using LoggingConfiguration = Microsoft.Practices.EnterpriseLibrary.Logging.LoggingConfiguration;

namespace SybeVia.Aspects.Logging
{
    public class TraceLogger
    {
        private const string DqLicenceTraceLogFileName = "dqLicenceTraceLog.log";
        private static readonly ILoggingConfiguration LoggerConfig;
        private static readonly LogWriter LogWriter;

        static TraceLogger()
        {
            LoggerConfig = GlobalConfigurator.GetConfigurator<ILoggingConfiguration>();
            LogWriter = new LogWriter(new LoggingConfiguration());
            LogWriter.Configure(Configure);
            // With true, this call throws if Logger already has a writer set.
            Logger.SetLogWriter(LogWriter, true);
        }

        public static void WriteLogEntry(string logMessage, string category = "LicenceLog")
        {
            // When the configured flag is false, the message is dropped.
            if (Logger.IsLoggingEnabled())
            {
                Logger.Write(logMessage, category);
            }
        }

        public static void ResetLogger()
        {
            // The static constructor does not run again, so later writes depend on a writer being
            // set elsewhere.
            Logger.Reset();
        }

        private static LogSourceData AddLicenceSource()
        {
            // The file rolls at 10000 KB or weekly and keeps at most 10 day-month-year stamped
            // archives.
            return new LogSourceData
            {
                AutoFlush = true,
                Level = SourceLevels.All,
                Name = "LicenceLog",
                Listeners =
                {
                    new RollingFlatFileTraceListener(DqLicenceTraceLogFileName,
                        "----------------------------------------",
                        "----------------------------------------",
                        null, 10000, "dd-MM-yyyy",
                        RollFileExistsBehavior.Overwrite,
                        RollInterval.Week, 10)
                }
            };
        }

        private static void Configure(LoggingConfiguration loggingConfiguration)
        {
            loggingConfiguration.IsLoggingEnabled = LoggerConfig.LoggingEnabled;
            loggingConfiguration.UseImpersonation = true;
            // Only this single source is registered.
            loggingConfiguration.LogSources.Add(AddLicenceSource());
        }
    }
}
