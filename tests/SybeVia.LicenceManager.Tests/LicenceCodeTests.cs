/*
 * Checks the licence code layer: the key-dependent cipher that keeps codes to digits and capital
 * letters, the parsing of a transfer code by UpdateCode, and a transfer from one manager back into
 * itself after a reset, which must pass both the reference and the authentication checks.
 */
using System.Linq;
using System.Windows.Forms;
using SybeVia.Aspects.Cryptography;
using SybeVia.Aspects.Cryptography.Enumerations;
using SybeVia.LicenceManager.Services.Classes;
using SybeVia.LicenceManager.Services.Forms;
using Xunit;

namespace SybeVia.LicenceManager.Tests
{
    public class LicenceCodeTests
    {
        /// <summary>
        /// Per the assertions below, it carries reference 035 and updates for products 2 and 6,
        /// Toolkit's being U 1, D 30, V 0 and F TE.
        /// </summary>
        private const string TransferCode = "T035X2U1ZD30ZV0ZFTEYX6U1ZD30ZV0ZFEPFTVYXT";

        [Fact]
        public void LicenceCodesRoundTripAsTypeableTextThatTheKeyChanges()
        {
            var encrypted = LicenceCryptography.Operation(TransferCode, 2, CryptographyOperation.Encrypt);

            Assert.NotEqual(TransferCode, encrypted);
            // Only digits and capitals appear, so the code can be typed by hand.
            Assert.True(encrypted.All(c => char.IsDigit(c) || (c >= 'A' && c <= 'Z')));
            Assert.NotEqual(encrypted, LicenceCryptography.Operation(TransferCode, 3, CryptographyOperation.Encrypt));
            // Decrypting needs the same key 2, here with the Machine set.
            Assert.Equal(TransferCode, LicenceCryptography.Operation(encrypted, 2, CryptographyOperation.Decrypt, EncryptionSet.Machine));

            // A reference code is encrypted digits, which the transfer code's X delimiters must not meet.
            Assert.DoesNotContain('X', LicenceCryptography.Operation("0123456789", 2, CryptographyOperation.Encrypt));
        }

        [Fact]
        public void UpdateCodeSplitsATransferCodeIntoReferenceProductUpdatesAndAuthenticationCode()
        {
            // Only the encrypted form is handed in, yet the parts come out plain.
            var updateCode = new UpdateCode(LicenceCryptography.Operation(TransferCode, 2, CryptographyOperation.Encrypt));

            Assert.Equal("035", updateCode.ReferenceCode);
            Assert.Equal(LicenceFileManager.GenerateAuthCode(TransferCode), updateCode.TransferAuthCode);
            Assert.Equal(new[] { 2, 6 }, updateCode.ProductUpdates.Select(p => p.ProductCode));
            var toolkit = updateCode.ProductUpdates[0].Commands;
            Assert.Equal("1", toolkit["U"]);
            Assert.Equal("30", toolkit["D"]);
            Assert.Equal("0", toolkit["V"]);
            Assert.Equal("TE", toolkit["F"]);
        }

        [Fact]
        public void ATransferCodeRestoresTheLicencesOnlyForItsReferenceAndAuthenticationCode()
        {
            var manager = TestSupport.NewManager();
            // With no licences this machine shows the reference that it shows again after the transfer's reset.
            var destinationReference = manager.ReferenceCode;
            manager.AddEvaluationLicence(2);

            string transferCode, plainTransferCode, otherMachineCode;
            using (var transferOut = new LicenceTransferOut(manager))
            {
                var reference = TestSupport.Field<TextBox>(transferOut, "destinationRefTextBox");
                var code = TestSupport.Field<Label>(transferOut, "updateCodeLabel");
                // Any other reference, here 1, yields a code bound to another machine.
                reference.Text = "1";
                otherMachineCode = code.Text;
                reference.Text = destinationReference;
                transferCode = code.Text;
                // The plain code is read from a private field because the authentication code is
                // computed from it, not from the encrypted text shown.
                plainTransferCode = TestSupport.Field<string>(transferOut, "_transferCode");
            }

            manager.ResetLicences();
            Assert.Equal(destinationReference, manager.ReferenceCode);

            // The reference is checked before the authentication code, so an empty one still gets
            // the reference message.
            Assert.False(manager.UpdateLicence(otherMachineCode, string.Empty));
            Assert.Equal("The reference codes do not match. This could be due to mistyping or corruption. Please try again.", manager.ErrorMessage);
            Assert.False(manager.UpdateLicence(transferCode, "1"));
            Assert.Equal("Authentication code incorrect.", manager.ErrorMessage);
            // Failed updates leave the reset manager empty.
            Assert.Empty(manager.ProductLicences);

            Assert.True(manager.UpdateLicence(transferCode, LicenceFileManager.GenerateAuthCode(plainTransferCode).ToString()));
            // A fresh manager rereads the file, so a successful update has written it.
            var licence = new LicenceFileManager().ProductLicences.Single().Value;
            Assert.Equal(2, licence.ProductNumber);
            Assert.Equal(1, licence.ConcurrentUsersAllowed);
            Assert.Equal("TE", licence.LicenceFeatures);
        }
    }
}
