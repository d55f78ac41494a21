using System;
using SybeVia.Aspects.Licensing;
using SybeVia.Aspects.Licensing.Contracts.Enumerations;

namespace LicenceCheck
{
    /// <summary>
    /// Asks the licence manager for the licence of the product named on the command line.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var productType = (ProductType)Enum.Parse(typeof(ProductType), args.Length > 0 ? args[0] : "Toolkit", true);
            var licenceData = new LicenceValidator().Validate(productType);

            Console.WriteLine("{0}: {1}", productType, licenceData.ResponseCode);

            if (licenceData.Features != null)
            {
                foreach (var feature in licenceData.Features)
                {
                    Console.WriteLine("  {0} ({1})", feature.Name, feature.Code);
                }
            }
        }
    }
}
