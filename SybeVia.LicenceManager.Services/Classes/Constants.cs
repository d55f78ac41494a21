/*
 * Constant values for a licence file name, a cap of six licences, and single-letter delimiter and
 * terminator values shared across the services.
 */
namespace SybeVia.LicenceManager.Services.Classes
{
    public static class Constants
    {
        #region Class Fields

        public const string CommandDelimiter = "Z";

        public const string LicenceFileName = "SDLF.SYS";
        public const ushort MaxLicences = 6;
        public const char ProductDelimiter = 'X';
        public const char ProductTerminator = 'Y';
        public const string TransferDelimiter = "T";

        #endregion
    }
}
