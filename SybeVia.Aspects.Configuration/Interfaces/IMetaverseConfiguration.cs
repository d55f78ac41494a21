/*
 * Contract for the metaverse database file setting, read as a string.
 */
namespace SybeVia.Aspects.Configuration.Interfaces
{
    public interface IMetaverseConfiguration : IConfigurationBase
    {
        string DatabaseFile { get; }
    }
}
