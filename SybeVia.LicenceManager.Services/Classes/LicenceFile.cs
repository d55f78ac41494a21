/*
 * Represents one folder that may hold an SDLF.SYS licence file, and sorts the file into a version
 * by its byte length as soon as the path is set. The version is fixed once the object is built.
 * State is left for the owning manager to assign after it tries to open the file.
 */
using System;
using System.IO;
using SybeVia.Aspects.CodeContracts;
using SybeVia.LicenceManager.Services.Enumerations;

namespace SybeVia.LicenceManager.Services.Classes
{
    public class LicenceFile
    {
        /// <summary>
        /// Once set, this always ends with a backslash, so "SDLF.SYS" can be appended directly.
        /// </summary>
        private string path;

        public LicenceFile(string path)
        {
            // An empty path is rejected here, so the setter's empty check never skips a
            // constructor call.
            Guard.AssertNotNullOrEmpty(path, "path");
            this.Path = path;
        }

        public string Path
        {
            get 
            { 
                return path; 
            }
            private set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    if (!value.EndsWith("\\"))
                    {
                        value += "\\";
                    }

                    path = value;
                    // Version depends only on the file at this path, so it is recomputed on every
                    // set.
                    this.SetVersion();
                }
            }
        }

        public LicenceFileState State { get; set; }

        public LicenceFileVersion Version { get; private set; }

        private void SetState()
        {
            // A file of unrecognised length is reported as Unknown without opening it.
            if (this.Version == LicenceFileVersion.Invalid)
            {
                this.State = LicenceFileState.Unknown;
                return;
            }

            try
            {
                // Opening and at once closing only tests access; any exception marks the file
                // FailedToOpen.
                using (File.Open(this.Path + "SDLF.SYS", FileMode.Open)) { }
                
                this.State = LicenceFileState.Valid;
            }
            catch (Exception)
            {
                this.State = LicenceFileState.FailedToOpen;
            }
        }

        private void SetVersion()
        {
            long fileLength;

            try
            {
                var fileInfo = new FileInfo(this.Path + "SDLF.SYS");
                fileLength = fileInfo.Length;
            }
            catch (Exception)
            {
                // A missing or unreadable file counts as length zero, which then falls through to
                // Invalid.
                fileLength = 0;
            }

            // 392 is six 64-byte records plus the two 4-byte trailer values (384 + 8), the layout
            // WriteFile produces; 224 is six 36-byte records plus 8, the older layout that
            // ReadFile still accepts.
            switch (fileLength)
            {
                case 224:
                    this.Version = LicenceFileVersion.Deprecated;
                    return;
                case 392:
                    this.Version = LicenceFileVersion.Current;
                    return;
                default:
                    this.Version = LicenceFileVersion.Invalid;
                    break;
            }
        }
    }
}
