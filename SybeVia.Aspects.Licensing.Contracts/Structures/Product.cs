/*
 * Describes a product with its supported licence types and features; AddProduct builds one, and
 * AddFeature links each feature back to it.
 */
using SybeVia.Aspects.Licensing.Contracts.Enumerations;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace SybeVia.Aspects.Licensing.Contracts.Structures
{
    public struct Product
    {
        /// <summary>
        /// Copies of this struct share these lists, so additions through any copy show in all of
        /// them.
        /// </summary>
        private readonly List<ProductFeature> features;
        private readonly List<ProductLicenceType> licenceType;
        private string name;
        private ProductType id;

        /// <summary>
        /// A default Product has null lists; create it through here or AddProduct before adding
        /// anything.
        /// </summary>
        public Product( ProductType productType, string productName)
        {
            id = productType;
            name = productName;
            licenceType = new List<ProductLicenceType>();
            features = new List<ProductFeature>();
        }

        public List<ProductFeature> Features
        {
            get { return features; }
        }

        public ProductType Id
        {
            get { return id; }
            set{ id = value; }
        }

        public List<ProductLicenceType> LicenceType
        {
            get { return licenceType; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// With no licence types given, the list stays empty.
        /// </summary>
        public static Product AddProduct(ProductType productType, string productName, params ProductLicenceType[] supportedLicenceTypes)
        {
            var product = new Product(productType, productName);
            product.LicenceType.AddRange(supportedLicenceTypes);
            return product;
        }

        public void AddFeature(string featureName, char featureCode)
        {
            // The feature keeps a copy of this struct: later Name or Id changes miss it, but the
            // lists stay shared.
            ProductFeature feature= new ProductFeature{Code = featureCode, Name = featureName, Product = this};
            Features.Add(feature);
        }

    }
}
