/*
 * Exposes three addressing credentials as read-only properties; each access re-reads its prefixed
 * app setting through the base lookup as plain text, and a missing key throws instead of returning
 * null.
 */
using SybeVia.Aspects.Configuration.BaseClasses;
using SybeVia.Aspects.Configuration.Interfaces;

namespace SybeVia.Aspects.Configuration
{
    internal sealed class AddressingConfiguration : ConfigurationBase, IAddressingConfiguration
    {
        public string CapscanAccessCode
        {
            get { return GetConfigValue("Addressing_CapscanAccessCode", false); }
        }

        public string CapscanClientCode
        {
            get { return GetConfigValue("Addressing_CapscanClientCode", false); }
        }

        public string LoqateAccessCode
        {
            get { return GetConfigValue("Addressing_LoqateAccessCode", false); }
        }
    }
}
