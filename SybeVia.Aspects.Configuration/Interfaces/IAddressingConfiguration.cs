/*
 * Contract for the three addressing credentials, read as strings from configuration.
 */
using System.Configuration;

namespace SybeVia.Aspects.Configuration.Interfaces
{
    public interface IAddressingConfiguration : IConfigurationBase
    {
        string CapscanAccessCode { get; }
        string CapscanClientCode { get; }
        string LoqateAccessCode { get; }
    }
}
