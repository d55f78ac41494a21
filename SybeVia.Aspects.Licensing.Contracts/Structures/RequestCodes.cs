/*
 * Single-letter request codes held as string constants, one per kind of licence request, such as
 * fetching features, validating a licence or closing the connection.
 */
namespace SybeVia.Aspects.Licensing.Contracts.Structures
{
    public struct RequestCodes
    {
        public const string GetProductFeatures = "B";
        public const string LoginAttempt = "C";
        public const string GenerateReferenceCode = "D";
        public const string ValidateLicence = "F";
        public const string StartTransaction = "I";
        public const string EndTransaction = "J";
        public const string LicenceVersion = "M";
        public const string CloseConnection = "Z";

    }
}
