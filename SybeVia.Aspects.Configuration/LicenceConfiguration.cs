/*
 * Reads the licence server name and port from prefixed app settings as plain text; either property
 * throws when its key is missing.
 */
using SybeVia.Aspects.Configuration.BaseClasses;
using SybeVia.Aspects.Configuration.Interfaces;

namespace SybeVia.Aspects.Configuration
{
    internal sealed class LicenceConfiguration : ConfigurationBase, ILicenceConfiguration
    {
        public string LicenceServerName
        {
            get { return GetConfigValue("LicenceServerName", false); }
        }

        public int? LicenceServerPort
        {
            get
            {
                int result;
                int.TryParse(GetConfigValue("LicenceServerPort", false), out result);
                // A failed parse leaves result at 0, so "abc", "" and "0" all give null, while
                // "8080" gives 8080.
                return (result == 0) ? (int?)null : result;
            }
        }
    }
}
