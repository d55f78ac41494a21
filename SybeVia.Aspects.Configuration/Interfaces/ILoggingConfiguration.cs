/*
 * Contract for a single flag saying whether logging is switched on.
 */
namespace SybeVia.Aspects.Configuration.Interfaces
{
    public interface ILoggingConfiguration : IConfigurationBase
    {
        bool LoggingEnabled { get; }
    }
}
