/*
 * Three version categories, with Deprecated as the default zero value.
 */
namespace SybeVia.LicenceManager.Services.Enumerations
{
    public enum LicenceFileVersion
    {
        Deprecated = 0,
        Current = 1,
        Invalid = 2
    }
}
