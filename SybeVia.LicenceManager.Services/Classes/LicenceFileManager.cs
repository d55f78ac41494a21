/*
 * Finds, reads, checks and rewrites the SDLF.SYS licence file and answers licence queries per
 * product. On construction it searches the executable's folder, the system directory and every
 * ready drive root. The first file it can open becomes the active one, which sets FullFileName and
 * FileType. If no file is active, it creates an empty file beside the executable. Licences live in
 * a dictionary keyed by product number. Every change fetches a licence with GetLicence, alters it
 * and stores it back with PutLicence. Only WriteFile persists changes, and it recomputes the
 * checksum trailer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using SybeVia.Aspects.Cryptography;
using SybeVia.Aspects.Cryptography.Enumerations;
using SybeVia.LicenceManager.Services.Enumerations;
using SybeVia.Aspects.CodeContracts;
using SybeVia.LicenceManager.Services.Structures;
using SybeVia.LicenceManager.Services.Utilities;

namespace SybeVia.LicenceManager.Services.Classes
{
    public sealed class LicenceFileManager
    {
        #region Constructors

        /// <summary>
        /// Discovery must run first because it sets FullFileName and FileType, which ReadFile
        /// relies on. ValidateLicenceFile swallows errors, so a machine with no usable file leaves
        /// IsValid false instead of throwing.
        /// </summary>
        public LicenceFileManager()
        {
            this.ProductLicences = new Dictionary<int, ProductLicence>();
            this.LicenceFiles = new List<LicenceFile>();
            this.DiscoverLicenceFiles();
            this.IsValid = this.ValidateLicenceFile();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Holds the message from the last failed authentication or update; nothing here clears it
        /// on success.
        /// </summary>
        public string ErrorMessage { get; private set; }

        public bool IsValid { get; private set; }

        public List<LicenceFile> LicenceFiles { get; private set; }

        public Dictionary<int, ProductLicence> ProductLicences { get; private set; }

        public string ReferenceCode
        {
            get
            {
                // The sum of VersionNumber over all stored licences; for example, versions 3 and 2
                // give "5". Each update raises a version, so an update code stops matching once it
                // has been applied.
                var value = this.ProductLicences.Values.Sum(l => l.VersionNumber).ToString(CultureInfo.InvariantCulture);
                // Digits derived from the serial of the drive holding the active file are
                // appended, tying the code to this machine before it is encrypted.
                var code = HelperMethods.SumNumber(HardwareInfo.GetDriveSerialNumber(this.FullFileName)) 
                                        .ToString(CultureInfo.InvariantCulture);
                var referenceCode = LicenceCryptography.Operation(string.Format("{0}{1}", value, code), 2, CryptographyOperation.Encrypt);
                return referenceCode;
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// The trailer value; for a file to authenticate, it must equal SerialNumber plus Factor.
        /// </summary>
        private uint Checksum { get; set; }

        /// <summary>
        /// The sum of MaxDaysUsage, MaxConcurrentUsers and ProductCode over all six record slots,
        /// recomputed by every ReadFile.
        /// </summary>
        private int Factor { get; set; }

        private LicenceFileVersion FileType { get; set; }

        private string FullFileName { get; set; }

        /// <summary>
        /// The drive serial stored in the file trailer, which AuthenticateFile compares with the
        /// live drive serial.
        /// </summary>
        private uint SerialNumber { get; set; }

        #endregion

        #region Public Methods

        public static long GenerateAuthCode(string updateCode)
        {
            Guard.AssertNotNullOrEmpty(updateCode, "updateCode");
            Guard.AssertCondition(updateCode.Length > 1, "updateCode", updateCode);
            // Takes the numeric value of the second character. For "AB", trim is 66 and the byte
            // sum is 65 + 66 = 131, so the result is (131 + 66) / 2 = 98 after integer division.
            int trim = updateCode[1];
            long numChecksum = Encoding.ASCII.GetBytes(updateCode.ToCharArray()).Aggregate(0L, (current, getByte) => current + getByte);
            return (numChecksum + trim) / updateCode.Length;
        }

        public static string GetProductName(int productCode)
        {
            string productName;

            switch (productCode)
            {
                case 1:
                    productName = "Match:";
                    break;
                case 2:
                    productName = "Toolkit:";
                    break;
                case 4:
                    productName = "Dedupe Express:";
                    break;
                case 5:
                    productName = "Address:";
                    break;
                case 6:
                    productName = "DQ Components:";
                    break;
                default:
                    productName = "Unknown:";
                    break;
            }

            // Every label comes out exactly 15 characters wide; "Dedupe Express:" already fills
            // that width.
            return productName.PadRight(15, ' ');
        }

        /// <summary>
        /// Grants one user for 30 days and raises VersionNumber, which changes ReferenceCode. The
        /// change is only in memory until WriteFile is called.
        /// </summary>
        public void AddEvaluationLicence(int productCode)
        {
            var licence = this.GetLicence(productCode);
            licence.ProductNumber = productCode;
            licence.ConcurrentUsersAllowed = 1;
            licence.DaysAllowed = 30;
            licence.DaysConsumed = 0;
            licence.LastUpdated = DateTime.Now;
            licence.VersionNumber = licence.VersionNumber + 1;
            licence.IsCurrent = true;

            // The feature letters depend on the product; unlisted codes get an empty feature
            // string.
            switch (productCode)
            {
                case 6:
                    licence.LicenceFeatures = "EPFTV";
                    break;
                case 1:
                case 4:
                case 5:
                    licence.LicenceFeatures = "A";
                    break;
                case 2:
                    licence.LicenceFeatures = "TE";
                    break;
                default:
                    licence.LicenceFeatures = string.Empty;
                    break;
            }

            this.PutLicence(licence);
        }

        public void CheckLicenceExpiry()
        {
            // The keys are copied first because assigning through the indexer while enumerating
            // the dictionary would invalidate the enumerator.
            var reviewKeys = new List<int>(this.ProductLicences.Keys);

            foreach (int key in reviewKeys)
            {
                ProductLicence licence = this.ProductLicences[key];
                // A licence stays current while either limit is positive. With DaysAllowed 0 and
                // ConcurrentUsersAllowed 0 it becomes not current, and ValidateLicence then
                // reports TDNOTFOUND.
                licence.IsCurrent = licence.DaysAllowed > 0 || licence.ConcurrentUsersAllowed > 0;
                this.ProductLicences[key] = licence;
            }
        }

        public void DecrementUserCount(int productCode)
        {
            // Product code zero returns without touching the dictionary.
            if (productCode == 0)
            {
                return;
            }

            var licence = this.GetLicence(productCode);
            // The count never goes below zero.
            if (licence.ConcurrentUserCount > 0)
            {
                licence.ConcurrentUserCount--;
            }

            this.PutLicence(licence);
        }

        public string GetLicenceFeatures(int productCode)
        {
            return this.GetLicence(productCode).LicenceFeatures;
        }

        public void IncrementUserCount(int productCode)
        {
            // The count is raised without checking the limit; ValidateLicence is where it is
            // compared against ConcurrentUsersAllowed.
            var licence = this.GetLicence(productCode);
            licence.ConcurrentUserCount++;
            this.PutLicence(licence);
        }

        /// <summary>
        /// Clear all licences.
        /// </summary>
        public void ResetLicences()
        {
            this.ProductLicences.Clear();
            // Writes six zeroed slots, so the trailer checksum equals the serial number.
            WriteFile();
        }

        public bool UpdateLicence(string updateCodeString, string transferAuthCode)
        {
            // Decrypting and parsing happen in UpdateCode; a malformed code throws from there, out
            // of this method.
            var updateCode = new UpdateCode(updateCodeString);

            // Make sure the update code has been entered for this machine.
            if (updateCode.ReferenceCode != this.ReferenceCode)
            {
                this.ErrorMessage = "The reference codes do not match. This could be due to mistyping or corruption. Please try again.";
                return false;
            }

            // If the update code is a transfer code, match the authentication code.
            int authCode;
            // TransferAuthCode is non-zero only for codes that ended in "T". In that case the
            // caller's text must parse as an integer and match it exactly.
            bool isNumericAuthCode = int.TryParse(transferAuthCode, out authCode);

            if (updateCode.TransferAuthCode != 0 && (!isNumericAuthCode || updateCode.TransferAuthCode != authCode))
            {
                this.ErrorMessage = "Authentication code incorrect.";
                return false;
            }

            foreach (var productUpdate in updateCode.ProductUpdates)
            {
                var licence = this.GetLicence(productUpdate.ProductCode);

                // A fresh licence has ProductNumber 0. New products are skipped once six licences
                // exist, because the file holds only six slots.
                if (licence.ProductNumber <= 0 && this.ProductLicences.Count >= 6)
                {
                    continue;
                }

                licence.ProductNumber = productUpdate.ProductCode;

                foreach (var command in productUpdate.Commands)
                {
                    switch (command.Key)
                    {
                        case "D":
                            {
                                // Convert.ToInt32 throws on a non-numeric value, and the exception
                                // leaves UpdateLicence before anything is written.
                                var day = Convert.ToInt32(command.Value);

                                // Values above 2 are reduced by one; for example, "D30" allows 29
                                // days, while "D2" stays 2.
                                if (day > 2)
                                {
                                    day -= 1;
                                }

                                licence.ProductNumber = productUpdate.ProductCode;
                                licence.DaysAllowed = day;
                                licence.DaysConsumed = 0;
                                licence.LastUpdated = DateTime.Now;
                                licence.VersionNumber = licence.VersionNumber + 1;
                                break;
                            }
                        case "F":
                            licence.ProductNumber = productUpdate.ProductCode;
                            licence.LicenceFeatures = command.Value;
                            licence.VersionNumber = licence.VersionNumber + 1;
                            break;
                        case "U":
                            licence.ProductNumber = productUpdate.ProductCode;
                            licence.ConcurrentUsersAllowed = Convert.ToInt32(command.Value);
                            licence.VersionNumber = licence.VersionNumber + 1;
                            break;
                        case "V":
                            licence.ProductNumber = productUpdate.ProductCode;
                            licence.DaysConsumed = Convert.ToInt32(command.Value);
                            licence.VersionNumber = licence.VersionNumber + 1;
                            break;
                    }
                }

                this.PutLicence(licence);
            }

            // IsCurrent is re-derived from the new limits before the file and its checksum are
            // rewritten.
            this.CheckLicenceExpiry();
            this.WriteFile();
            return true;
        }

        public string ValidateLicence(int productCode)
        {
            // The checks run in a fixed order, and the first failure decides the status string.
            // TDLICOK is returned only when every check passes.
            if (!ValidateProduct(productCode))
            {
                return "TDBADPROD";
            }

            var licence = this.GetLicence(productCode);
            if (licence.ProductNumber == 0 || !licence.IsCurrent)
            {
                return "TDNOTFOUND";
            }

            var lastUpdated = licence.LastUpdated;
            licence.LastUpdated = DateTime.Now;
            // Elapsed time counts only when DaysAllowed is above 1, and whole days are added. If
            // LastUpdated was 2.5 days ago, 2 days are added.
            if (licence.DaysAllowed > 1)
            {
                var td = DateTime.Now - lastUpdated;
                licence.DaysConsumed = licence.DaysConsumed + (int)td.TotalDays;

                if (licence.DaysConsumed > licence.DaysAllowed)
                {
                    // Consumed days are capped at the allowance when expiry is reported.
                    licence.DaysConsumed = licence.DaysAllowed;
                    return "TDEXPIRED";
                }
            }

            // A product allowing zero users is refused before the current user count is compared.
            if (licence.ConcurrentUsersAllowed == 0)
            {
                return "TDNOUSERS";
            }

            if (licence.ConcurrentUserCount >= licence.ConcurrentUsersAllowed)
            {
                return "TDTOOMANY";
            }

            return "TDLICOK";
        }

        public bool ValidateLicenceFile()
        {
            try
            {
                // ReadFile must succeed first, since AuthenticateFile compares the values it
                // loads; any exception on either step yields false.
                this.ReadFile();
                return this.AuthenticateFile();
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void WriteFile()
        {
            // FileMode.Create truncates any existing file, so the whole file is rewritten from the
            // dictionary.
            using (var out1 = new BinaryWriter(File.Open(this.FullFileName, FileMode.Create, FileAccess.Write)))
            {
                foreach (var productLicence in this.ProductLicences.Values)
                {
                    out1.Write(productLicence.IsCurrent);
                    // Three zero bytes after the one-byte flag keep the record at 1 + 3 + 7 × 4 +
                    // 32 = 64 bytes.
                    out1.Write(new byte[3]);
                    out1.Write(productLicence.VersionNumber);
                    out1.Write(productLicence.ProductNumber);

                    // Stored as whole days since 1970-01-01, with the time of day dropped;
                    // GetActualDate reverses this.
                    var lastUpdateDate = productLicence.LastUpdated - new DateTime(1970, 1, 1);
                    out1.Write((int)lastUpdateDate.TotalDays);

                    out1.Write(productLicence.DaysConsumed);
                    out1.Write(productLicence.DaysAllowed);
                    // A constant zero fills this 4-byte field of the record.
                    out1.Write(0);
                    out1.Write(productLicence.ConcurrentUsersAllowed);
                    
                    var features = string.IsNullOrEmpty(productLicence.LicenceFeatures) ? string.Empty : productLicence.LicenceFeatures;
                    // Features are padded with NUL bytes to 32, and ReadFile trims them back at
                    // the first NUL.
                    out1.Write(Encoding.ASCII.GetBytes(features.PadRight(32, '\0')));
                }

                // The remaining slots up to six are zero-filled, so a file with up to six licences
                // is always 392 bytes.
                for (int index = 0; index < 6 - this.ProductLicences.Count; ++index)
                {
                    out1.Write(new byte[64]);
                }

                {
                    // Zeroed slots add nothing, so this sum matches the Factor that ReadFile will
                    // compute from the same file.
                    var licenceSum = (uint)this.ProductLicences.Sum(licence => licence.Value.DaysAllowed +
                                                            licence.Value.ConcurrentUsersAllowed +
                                                            licence.Value.ProductNumber);
                    this.Checksum = this.SerialNumber + licenceSum;
                    out1.Write(this.SerialNumber);
                    out1.Write(this.Checksum);
                }
            }

            // The file now has the 64-byte layout, so later reads must use that record size.
            if (this.FileType == LicenceFileVersion.Deprecated)
            {
                this.FileType = LicenceFileVersion.Current;
            }
        }

        #endregion

        #region Private Methods

        private static DateTime GetActualDate(int days)
        {
            var startDate = new DateTime(1970, 1, 1);
            return startDate.AddDays(days);
        }

        /// <summary>
        /// The path is passed by ref so the caller gets the normalised form with its trailing
        /// separator. GetFiles throws if the folder does not exist, and DiscoverLicenceFiles
        /// catches that.
        /// </summary>
        private static bool IsFileInPath(ref string searchPath)
        {
            Guard.AssertNotNullOrEmpty(searchPath, "searchPath");

            if (!searchPath.EndsWith("\\") && !searchPath.EndsWith("/"))
            {
                searchPath = searchPath + "\\";
            }

            var info = new DirectoryInfo(searchPath);
            // The file name is matched without regard to case.
            return info.GetFiles().Any(f => f.Name.ToUpper() == "SDLF.SYS".ToUpper());
        }

        private static bool ValidateProduct(int productCode)
        {
            // Only codes 1, 2, 4, 5 and 6 are accepted; code 3 is rejected along with all others.
            switch (productCode)
            {
                case 1:
                case 2:
                case 4:
                case 5:
                case 6:
                    return true;
                case 3:
                default:
                    return false;
            }
        }

        private void AddLicenceFile(LicenceFile licenceFile)
        {
            // Contains compares by reference, since LicenceFile defines no equality of its own.
            if (this.LicenceFiles.Contains(licenceFile))
            {
                return;
            }

            if (licenceFile.Version != LicenceFileVersion.Invalid)
            {
                try
                {
                    using (File.Open(licenceFile.Path + "SDLF.SYS", FileMode.Open)) { }

                    // The first openable file of valid length becomes Active and decides
                    // FullFileName and FileType. Later files are only marked Valid, so the search
                    // order in DiscoverLicenceFiles sets the priority.
                    if (this.LicenceFiles.All(l => l.State != LicenceFileState.Active))
                    {
                        licenceFile.State = LicenceFileState.Active;
                        this.FullFileName = licenceFile.Path + "SDLF.SYS";
                        this.FileType = licenceFile.Version;
                    }
                    else
                    {
                        licenceFile.State = LicenceFileState.Valid;
                    }
                }
                catch (Exception)
                {
                    licenceFile.State = LicenceFileState.FailedToOpen;
                }
            }
            else
            {
                licenceFile.State = LicenceFileState.Unknown;
            }

            // Every file found is listed, including those that failed to open or had an unknown
            // length.
            this.LicenceFiles.Add(licenceFile);
        }

        private bool AuthenticateFile()
        {
            // Assume that the file is OK.
            bool fileOk = true;

            // Check serial number.
            if (this.SerialNumber != HardwareInfo.GetDriveSerialNumber(this.FullFileName))
            {
                fileOk = false;
                this.ErrorMessage = "The licence file is not valid for this machine!";
            }

            if (this.Checksum != this.SerialNumber + this.Factor)
            {
                fileOk = false;
                this.ErrorMessage = "The licence file has been corrupted and is no longer valid!";
            }

            return fileOk;
        }

        private void CreateEmptyFile()
        {
            try
            {
                // The empty file is created beside the executable. If the folder is unknown or any
                // step throws, nothing is created and no error is reported.
                var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                if (String.IsNullOrEmpty(path))
                {
                    return;
                }

                if (!path.EndsWith("\\"))
                {
                    path += "\\";
                }

                // A folder already listed is never overwritten, even if its file was not usable.
                if (this.LicenceFiles.All(l => l.Path != path))
                {
                    this.FullFileName = path + "SDLF.SYS";
                    // The serial is read before writing, so the trailer of the empty file holds
                    // this drive's serial and a matching checksum.
                    this.SerialNumber = HardwareInfo.GetDriveSerialNumber(this.FullFileName);
                    this.ProductLicences = new Dictionary<int, ProductLicence>();
                    this.WriteFile();
                    // Registering the new file makes it Active, because no listed file was Active
                    // when this was called.
                    this.AddLicenceFile(new LicenceFile(path));
                }
            }
            catch (Exception)
            {
            }
        }

        private void DiscoverLicenceFiles()
        {
            try
            {
                // The search order is the executable's folder, then the system directory, then
                // each ready drive root. An exception at any point silently ends the search.
                this.AddLicenceFilePath(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                this.AddLicenceFilePath(HardwareInfo.SystemDirectory);

                foreach (var info in DriveInfo.GetDrives().Where(info => info.IsReady))
                {
                    this.AddLicenceFilePath(info.RootDirectory.FullName);
                }

                if (this.LicenceFiles.All(l => l.State != LicenceFileState.Active))
                {
                    this.CreateEmptyFile();
                }
            }
            catch (Exception)
            {
            }
        }

        private void AddLicenceFilePath(string filePath)
        {
            if (IsFileInPath(ref filePath))
            {
                this.AddLicenceFile(new LicenceFile(filePath));
            }
        }

        private ProductLicence GetLicence(int productCode)
        {
            // A missing product yields a new licence with ProductNumber 0. Callers must set
            // ProductNumber before PutLicence, which keys by that field.
            return this.ProductLicences.ContainsKey(productCode) ? this.ProductLicences[productCode] : new ProductLicence();
        }

        private void PutLicence(ProductLicence licence)
        {
            // The dictionary key comes from licence.ProductNumber, not from the code the caller
            // asked about.
            if (this.ProductLicences.ContainsKey(licence.ProductNumber))
            {
                this.ProductLicences[licence.ProductNumber] = licence;
            }
            else
            {
                this.ProductLicences.Add(licence.ProductNumber, licence);
            }
        }

        private void ReadFile()
        {
            var fileEntries = new LicenceFileEntry[6];

            using (var binaryReader = new BinaryReader(File.Open(this.FullFileName, FileMode.Open)))
            {
                // Factor is reset here so each read sums only the records it just read.
                this.Factor = 0;

                for (int index = 0; index < 6; index++)
                {
                    // The record size follows FileType: 36 bytes for the older layout, 64 for the
                    // current one. The bytes are pinned so Marshal.PtrToStructure can map them
                    // onto LicenceFileEntry, and the handle is freed at once.
                    var pinnedObject =
                        this.FileType == LicenceFileVersion.Deprecated
                            ? GCHandle.Alloc(binaryReader.ReadBytes(36), GCHandleType.Pinned)
                            : GCHandle.Alloc(binaryReader.ReadBytes(64), GCHandleType.Pinned);
                    var fileEntry = (LicenceFileEntry)Marshal.PtrToStructure(pinnedObject.AddrOfPinnedObject(), typeof(LicenceFileEntry));
                    pinnedObject.Free();
                    this.Factor += fileEntry.MaxDaysUsage + fileEntry.MaxConcurrentUsers +
                                    fileEntry.ProductCode;
                    fileEntries[index] = fileEntry;
                }

                // The two 4-byte trailer values follow the six records.
                this.SerialNumber = binaryReader.ReadUInt32();
                this.Checksum = binaryReader.ReadUInt32();
            }

            this.ProductLicences.Clear();

            // Only active records become licences, and every loaded licence starts as current. Two
            // records with the same product code would make Add throw, which ValidateLicenceFile
            // turns into false.
            foreach (var fileEntry in fileEntries.Where(e => e.IsActive))
            {
                var productLicence = new ProductLicence
                {
                    IsCurrent = true, 
                    ConcurrentUsersAllowed = fileEntry.MaxConcurrentUsers,
                    DaysAllowed = fileEntry.MaxDaysUsage,
                    DaysConsumed = fileEntry.DaysUsed,
                    LastUpdated = GetActualDate(fileEntry.LastDateScanned),
                    LicenceFeatures = HelperMethods.TruncateAtNull(Encoding.ASCII.GetString(fileEntry.Features)),
                    ProductNumber = fileEntry.ProductCode,
                    VersionNumber = fileEntry.UpdateNumber
                };

                this.ProductLicences.Add(productLicence.ProductNumber, productLicence);
            }
        }

        #endregion
    }
}
