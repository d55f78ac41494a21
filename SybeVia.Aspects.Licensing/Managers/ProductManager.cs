/*
 * Builds the fixed catalogue of products and their feature codes that the licence validator
 * searches by product type. The constructor fills the list once from Components, and Products
 * hands out that same list. Features are matched by single characters, which correspond to the
 * characters the licence server returns after "TDF".
 */
namespace SybeVia.Aspects.Licensing.Managers
{
    using System.Collections.Generic;
    using Contracts.Enumerations;
    using Contracts.Structures;

    /// Manages the available SybeVia product licencing.
    public class ProductManager
    {
        /// <summary>
        /// Filled once in the constructor and never changed afterwards by this class.
        /// </summary>
        private readonly IList<Product> products;

        /// Initializes a new instance of the <see cref="ProductManager"/> class.
        public ProductManager()
        {
            this.products = new List<Product>();

            foreach (var product in this.Components())
            {
                this.products.Add(product);
            }
        }

        /// Gets the products.
        public IEnumerable<Product> Products
        {
            // Returns the list itself, not a copy.
            get { return this.products; }
        }

        /// <summary>
        /// Each product is created from a type, a display name and licence types. Products such as
        /// Match get no features, so any feature characters the server sends for them map to null
        /// entries.
        /// </summary>
        private IEnumerable<Product> Components()
        {
            var products = new List<Product>();

            /* Match */
            var match = Product.AddProduct(ProductType.Match, "Match", ProductLicenceType.All, ProductLicenceType.Match, ProductLicenceType.MatchConsumerCredit);

            // Feature codes are unique only within one product. 'T' means Tools here and DQ
            // Transformation below, which works because each lookup searches a single product's
            // features.
            var toolkit = Product.AddProduct(ProductType.Toolkit, "Toolkit", ProductLicenceType.All, ProductLicenceType.MatchConsumerCredit);
            toolkit.AddFeature("Tools", 'T');
            toolkit.AddFeature("Batch Engine", 'E');
            toolkit.AddFeature("Lookup Engine", 'L');
            toolkit.AddFeature("Job Coder", 'J');

            /* DeDupe Express */
            var deDupeExpress = Product.AddProduct(ProductType.DedupeExpress, "Dedupe Express", ProductLicenceType.All, ProductLicenceType.Match);

            /* Address Validation Express */
            var addressValidationExpress = Product.AddProduct(ProductType.Address, "Address", ProductLicenceType.All, ProductLicenceType.Match, ProductLicenceType.MatchConsumerCredit);

            /* DeDupe for Excel */
            var deDupeForExcel = Product.AddProduct(ProductType.DedupeForExcel, "Dedupe for Excel", ProductLicenceType.None, ProductLicenceType.ToolkitLite);

            /* DQComponents */
            var dqComponents = Product.AddProduct(ProductType.DQComponents, "DQ Components", ProductLicenceType.All, ProductLicenceType.MatchConsumerCredit);
            dqComponents.AddFeature("DQ Pattern", 'P');
            dqComponents.AddFeature("DQ Validation", 'V');
            dqComponents.AddFeature("DQ Fonetix", 'F');
            dqComponents.AddFeature("DQ Transformation", 'T');

            // The order here is the order of Products. The validator takes the first product with
            // a matching type, so a later duplicate type would never be found.
            products.Add(match);
            products.Add(toolkit);
            products.Add(deDupeExpress);
            products.Add(addressValidationExpress);
            products.Add(deDupeForExcel);
            products.Add(dqComponents);

            return products;
        }
    }
}
