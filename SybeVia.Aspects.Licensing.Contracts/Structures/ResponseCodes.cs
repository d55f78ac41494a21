/*
 * String response codes, each starting with TD, naming licence outcomes such as success, expiry, a
 * missing licence, user limits, a bad product code or a failed connection.
 */
namespace SybeVia.Aspects.Licensing.Contracts.Structures
{
    public struct ResponseCodes
    {
        public const string BadProductCode = "TDBADPROD";
        public const string ClientConnectFailed = "TDNOCONNECT";
        public const string ClientConnectHandshake = "TDVALID999";
        public const string LicenceExpired = "TDEXPIRED";
        public const string LicenceNotFound = "TDNOTFOUND";
        public const string LicenceOk = "TDLICOK";
        public const string NoUsersAllowed = "TDNOUSERS";
        public const string ProductFeatures = "TDF";
        public const string ProductLicenseVersion = "TDV0";
        public const string TooManyUsers = "TDTOOMANY";
    }
}
