/*
 * Checks the licence file format through LicenceFileManager: a new manager writes a 392-byte file
 * with no licences, licences survive a write and reread, a changed checksum or volume serial is
 * refused with its own message, and ValidateLicence returns a distinct code for each licence
 * state.
 */
using System;
using System.IO;
using SybeVia.LicenceManager.Services.Classes;
using Xunit;

namespace SybeVia.LicenceManager.Tests
{
    public class LicenceFileManagerTests
    {
        /// <summary>
        /// The volume serial sits at this offset and the four bytes after it hold the checksum the
        /// test pairs with it.
        /// </summary>
        private const int SerialOffset = 384;

        [Fact]
        public void CreatesAnEmptyLicenceFileInTheProgramFolderWhenThereIsNone()
        {
            var manager = TestSupport.NewManager();

            Assert.True(manager.IsValid, manager.ErrorMessage);
            Assert.Equal(392, new FileInfo(TestSupport.LicenceFilePath).Length);
            Assert.Empty(manager.ProductLicences);
        }

        [Fact]
        public void AnEvaluationLicenceWrittenToTheFileIsReadBackByANewManager()
        {
            var manager = TestSupport.NewManager();
            manager.AddEvaluationLicence(2);
            manager.WriteFile();

            var reread = new LicenceFileManager();

            Assert.True(reread.IsValid, reread.ErrorMessage);
            var licence = reread.ProductLicences[2];
            Assert.Equal("TE", licence.LicenceFeatures);
            Assert.Equal(1, licence.ConcurrentUsersAllowed);
            Assert.Equal(30, licence.DaysAllowed);
            Assert.Equal(DateTime.Today, licence.LastUpdated);
        }

        [Fact]
        public void AFileWithAnAlteredChecksumOrAnotherVolumesSerialIsRefused()
        {
            TestSupport.NewManager();
            var original = File.ReadAllBytes(TestSupport.LicenceFilePath);

            var corrupted = (byte[])original.Clone();
            // Bumping a checksum byte leaves the serial alone, so only the corruption check fails.
            corrupted[SerialOffset + 4]++;
            File.WriteAllBytes(TestSupport.LicenceFilePath, corrupted);
            var manager = new LicenceFileManager();
            Assert.False(manager.IsValid);
            Assert.Equal("The licence file has been corrupted and is no longer valid!", manager.ErrorMessage);

            // Another serial with a checksum that matches it: only the machine check fails.
            var foreign = (byte[])original.Clone();
            // Unchecked uint addition, so uint.MaxValue would wrap to 0; either way the serial
            // differs from this volume's.
            var serial = BitConverter.ToUInt32(original, SerialOffset) + 1;
            BitConverter.GetBytes(serial).CopyTo(foreign, SerialOffset);
            BitConverter.GetBytes(serial).CopyTo(foreign, SerialOffset + 4);
            File.WriteAllBytes(TestSupport.LicenceFilePath, foreign);
            manager = new LicenceFileManager();
            Assert.False(manager.IsValid);
            Assert.Equal("The licence file is not valid for this machine!", manager.ErrorMessage);
        }

        [Fact]
        public void ValidateLicenceAnswersForEachStateOfALicence()
        {
            var manager = TestSupport.NewManager();
            // Product 3 is refused outright, while product 1 is known but has no licence yet.
            Assert.Equal("TDBADPROD", manager.ValidateLicence(3));
            Assert.Equal("TDNOTFOUND", manager.ValidateLicence(1));

            manager.AddEvaluationLicence(1);
            Assert.Equal("TDLICOK", manager.ValidateLicence(1));

            // The evaluation licence allows one user, so one counted user fills it.
            manager.IncrementUserCount(1);
            Assert.Equal("TDTOOMANY", manager.ValidateLicence(1));

            manager.DecrementUserCount(1);
            Assert.Equal("TDLICOK", manager.ValidateLicence(1));

            var licence = manager.ProductLicences[1];
            licence.ConcurrentUsersAllowed = 0;
            manager.ProductLicences[1] = licence;
            Assert.Equal("TDNOUSERS", manager.ValidateLicence(1));

            // ConcurrentUsersAllowed is still 0, so expiry outranks the no-users answer; 31 days
            // back exceeds the 30 allowed.
            licence.LastUpdated = DateTime.Now.AddDays(-31);
            manager.ProductLicences[1] = licence;
            Assert.Equal("TDEXPIRED", manager.ValidateLicence(1));
        }

        [Fact]
        public void GenerateAuthCodeRefusesCodesShorterThanTwoCharacters()
        {
            // Empty and one-character codes throw ArgumentException or a subclass; for AB the sum
            // is 65 + 66 + 66 = 197, halved with integer division to 98.
            Assert.ThrowsAny<ArgumentException>(() => LicenceFileManager.GenerateAuthCode(string.Empty));
            Assert.ThrowsAny<ArgumentException>(() => LicenceFileManager.GenerateAuthCode("T"));

            // ('A' + 'B' + 'B') / 2
            Assert.Equal(98, LicenceFileManager.GenerateAuthCode("AB"));
        }
    }
}
