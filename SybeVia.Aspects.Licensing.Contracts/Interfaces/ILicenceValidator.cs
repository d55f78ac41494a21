/*
 * Contract for checking one product's licence, returning its activated features and a response
 * code.
 */
using SybeVia.Aspects.Licensing.Contracts.Enumerations;
using SybeVia.Aspects.Licensing.Contracts.Structures;

namespace SybeVia.Aspects.Licensing.Contracts.Interfaces
{
    public interface ILicenceValidator
    {
        LicenceData Validate(ProductType productType);

    }
}
