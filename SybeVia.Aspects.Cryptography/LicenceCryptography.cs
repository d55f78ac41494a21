using System.Text;
using SybeVia.Aspects.Cryptography.Enumerations;

namespace SybeVia.Aspects.Cryptography
{
    /// <summary>
    /// Licence, reference and update codes. Each digit and capital letter is shifted within its own
    /// class by an amount keyed by its position, so the code stays typeable and a text of digits
    /// stays digits. Any other character is left as it is.
    /// </summary>
    public static class LicenceCryptography
    {
        public static string Operation(string text, int key, CryptographyOperation operation, EncryptionSet encryptionSet = EncryptionSet.Machine)
        {
            var result = new StringBuilder(text.Length);

            for (var index = 0; index < text.Length; index++)
            {
                var shift = (index + 1) * key + index;

                if (operation == CryptographyOperation.Decrypt)
                {
                    shift = -shift;
                }

                result.Append(Shift(text[index], shift));
            }

            return result.ToString();
        }

        private static char Shift(char character, int shift)
        {
            if (character >= '0' && character <= '9')
            {
                return (char)('0' + Modulo(character - '0' + shift, 10));
            }

            if (character >= 'A' && character <= 'Z')
            {
                return (char)('A' + Modulo(character - 'A' + shift, 26));
            }

            return character;
        }

        private static int Modulo(int value, int divisor)
        {
            return ((value % divisor) + divisor) % divisor;
        }
    }
}
