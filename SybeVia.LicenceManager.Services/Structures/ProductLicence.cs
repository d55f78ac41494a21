/*
 * Mutable per-product licence record with public fields for usage days, limits, a features string
 * and a running concurrent-user count.
 */
using System;

namespace SybeVia.LicenceManager.Services.Structures
{
    public struct ProductLicence
    {
        #region Fields

        public bool IsCurrent;

        public int VersionNumber;

        public int ProductNumber;

        public DateTime LastUpdated;

        public int DaysConsumed;

        public int DaysAllowed;

        public int ConcurrentUsersAllowed;

        public string LicenceFeatures;

        public int ConcurrentUserCount;

        #endregion
    }
}
