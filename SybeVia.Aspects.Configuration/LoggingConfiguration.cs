/*
 * Reads the logging switch; unlike the other readers, a missing key does not throw.
 */
using SybeVia.Aspects.Configuration.BaseClasses;
using SybeVia.Aspects.Configuration.Interfaces;

namespace SybeVia.Aspects.Configuration
{
    public class LoggingConfiguration : ConfigurationBase, ILoggingConfiguration
    {
        public bool LoggingEnabled
        {
            get
            {
                var value = GetConfigValue("LoggingEnabled", errorIfMissing: false);

                // Only "true" in any letter case turns logging on, so "1", "yes", " true" or a
                // missing key all give false.
                return (!string.IsNullOrEmpty(value) && value.ToLower() == "true");
            }
        }
    }
}
