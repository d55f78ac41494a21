/*
 * Reads the metaverse database file setting as plain text, throwing when its prefixed key is
 * absent from app settings.
 */
using SybeVia.Aspects.Configuration.BaseClasses;
using SybeVia.Aspects.Configuration.Interfaces;

namespace SybeVia.Aspects.Configuration
{
    internal sealed class MetaverseConfiguration : ConfigurationBase, IMetaverseConfiguration
    {
        public string DatabaseFile
        {
            get { return GetConfigValue("MetaverseDatabaseFile", false); }
        }
    }
}
