/*
 * Fixed-layout record for marshalling: fields are laid out in order with 4-byte packing, and
 * Features always occupies exactly 32 bytes.
 */
using System.Runtime.InteropServices;

namespace SybeVia.LicenceManager.Services.Structures
{
    [StructLayout( LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4 )]
    public struct LicenceFileEntry
    {
        #region Fields

        /// <summary>
        /// With default struct marshalling this bool is a 4-byte Win32 BOOL, so every field before
        /// Features is four bytes wide.
        /// </summary>
        public readonly bool IsActive;

        public readonly int UpdateNumber;

        public readonly int ProductCode;


        public readonly int LastDateScanned;

        public readonly int DaysUsed;

        public readonly int MaxDaysUsage;

        public readonly int ExpiryDate;

        public readonly int MaxConcurrentUsers;

        [MarshalAs( UnmanagedType.ByValArray, SizeConst = 32 )]
        public readonly byte[] Features;

        #endregion
    }
}
