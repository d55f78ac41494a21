// ReSharper disable UnusedMemberInSuper.Global

namespace SybeVia.Aspects.Configuration.Interfaces
{
    public interface IConfigurationBase
    {
        /// <summary>
        /// Prefixed setting lookup with optional decryption; errorIfMissing false returns null
        /// rather than throwing.
        /// </summary>
        string GetConfigValue(string appSettingName, bool encrypted = false, bool errorIfMissing = true);
    }
}
