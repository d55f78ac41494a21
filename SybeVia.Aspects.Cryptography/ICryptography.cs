namespace SybeVia.Aspects.Cryptography
{
    /// <summary>
    /// Decrypts values that were encrypted with the implementation's key.
    /// </summary>
    public interface ICryptography
    {
        string Decrypt(string cipherText);
    }
}
