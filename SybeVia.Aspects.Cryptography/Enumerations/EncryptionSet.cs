namespace SybeVia.Aspects.Cryptography.Enumerations
{
    /// <summary>
    /// The character sets a licence code is encrypted for; Machine is the default.
    /// </summary>
    public enum EncryptionSet
    {
        Machine
    }
}
