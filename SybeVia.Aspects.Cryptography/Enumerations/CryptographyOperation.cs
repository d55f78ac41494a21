/*
 * Names the two directions a cryptography call can run: encrypt or decrypt.
 */
namespace SybeVia.Aspects.Cryptography.Enumerations
{
    public enum CryptographyOperation
    {
        Encrypt,
        Decrypt
    }
}
