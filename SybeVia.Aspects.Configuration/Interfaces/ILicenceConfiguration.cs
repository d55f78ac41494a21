/*
 * Contract for the licence server's host name and optional port.
 */
namespace SybeVia.Aspects.Configuration.Interfaces
{
    public interface ILicenceConfiguration : IConfigurationBase
    {
        string LicenceServerName { get; }
        int? LicenceServerPort { get; }
    }
}
