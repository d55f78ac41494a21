/*
 * A named feature with a one-character code, tied to its product.
 */
namespace SybeVia.Aspects.Licensing.Contracts.Structures
{
    public struct ProductFeature
    {
        public char Code { get; set; }
        public string Name { get; set; }
        public Product Product {get; set; }
    }
}
