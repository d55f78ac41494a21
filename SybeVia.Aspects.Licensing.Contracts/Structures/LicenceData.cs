using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace SybeVia.Aspects.Licensing.Contracts.Structures
{
    /// <summary>
    /// A default instance has null Features and ResponseCode, so callers must check both before
    /// use.
    /// </summary>
    public struct LicenceData
    {
        /// <summary>
        ///     The product features activated for this licence
        /// </summary>
        public IEnumerable<ProductFeature> Features { get; set; }

        /// <summary>
        ///     The validation response code
        /// </summary>
        public string ResponseCode { get; set; }
    }
}
