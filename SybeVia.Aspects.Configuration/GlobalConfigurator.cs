/*
 * Maps a requested settings interface to a new concrete reader, so each call re-snapshots app
 * settings. T must be exactly one of the four listed interfaces; IConfigurationBase or any other
 * type throws ArgumentException.
 */
using System;
using SybeVia.Aspects.Configuration.Interfaces;

namespace SybeVia.Aspects.Configuration
{
    public static class GlobalConfigurator
    {
        public static T GetConfigurator<T>() where T : IConfigurationBase
        {
            if (typeof(T) == typeof(IAddressingConfiguration))
                return (T)(object)new AddressingConfiguration();

            if (typeof(T) == typeof(IMetaverseConfiguration))
                return (T)(object)new MetaverseConfiguration();

            if (typeof(T) == typeof(ILicenceConfiguration))
                return (T)(object)new LicenceConfiguration();

            if (typeof(T) == typeof(ILoggingConfiguration))
                return (T)(object)new LoggingConfiguration();

            throw new ArgumentException("Invalid configuration type");
        }
    }
}
