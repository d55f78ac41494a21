/*
 * Licence kinds whose underlying int values are char codes, so casting to char gives the letter
 * back.
 */
namespace SybeVia.Aspects.Licensing.Contracts.Enumerations
{
    public enum ProductLicenceType
    {
        Full = 'A',
        Trial = 'B',
        Evaluation = 'E',
        Foundation = 'F',
        Developer = 'D',
        All = 'L',
        None = 'N',
        Match = 'M',
        MatchConsumerCredit = 'C',
        ToolkitLite = 'K'
    }
}
