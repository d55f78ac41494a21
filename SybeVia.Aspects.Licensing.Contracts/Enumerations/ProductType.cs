/*
 * Product identifiers numbered from one; the default value zero is unnamed.
 */
namespace SybeVia.Aspects.Licensing.Contracts.Enumerations
{
   public  enum ProductType
    {
        Match=1,
        Toolkit=2,
        DedupeForExcel=3,
        DedupeExpress=4,
        Address=5,
        DQComponents=6
    }
}
