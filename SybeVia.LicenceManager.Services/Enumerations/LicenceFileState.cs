/*
 * Combinable flags; Unknown (0) means no flag is set.
 */
using System;

namespace SybeVia.LicenceManager.Services.Enumerations
{
    [Flags]
    public enum LicenceFileState
    {
        Unknown = 0,
        Active = 1,
        FailedToOpen = 2,
        Valid = 4
    }
}
