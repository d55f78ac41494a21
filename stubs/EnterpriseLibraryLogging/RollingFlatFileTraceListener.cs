// Stand-in for Enterprise Library Logging (not served by NuGet here): only the members that
// SybeVia.Aspects.Logging.TraceLogger calls.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Microsoft.Practices.EnterpriseLibrary.Logging.TraceListeners
{
    public enum RollFileExistsBehavior
    {
        /// <summary>An archive of the same name is replaced.</summary>
        Overwrite
    }

    public enum RollInterval
    {
        Week
    }

    /// <summary>
    /// Appends each entry to a text file between a header and a footer line. The file is archived
    /// as name.timestamp.ext once it passes the size limit or the interval has run, and only the
    /// newest archives are kept.
    /// </summary>
    public class RollingFlatFileTraceListener : TraceListener
    {
        private readonly string fileName;
        private readonly string header;
        private readonly string footer;
        private readonly Func<string, string> formatter;
        private readonly long rollSizeBytes;
        private readonly string timeStampPattern;
        private readonly int maxArchivedFiles;
        private DateTime nextRoll;

        public RollingFlatFileTraceListener(string fileName, string header, string footer, Func<string, string> formatter,
            int rollSizeKB, string timeStampPattern, RollFileExistsBehavior rollFileExistsBehavior, RollInterval rollInterval,
            int maxArchivedFiles)
        {
            this.fileName = fileName;
            this.header = header;
            this.footer = footer;
            this.formatter = formatter;
            this.rollSizeBytes = rollSizeKB * 1024L;
            this.timeStampPattern = timeStampPattern;
            this.maxArchivedFiles = maxArchivedFiles;
            this.nextRoll = DateTime.Now.AddDays(7);
        }

        public override void Write(string message)
        {
            this.RollIfDue();
            File.AppendAllText(this.fileName, message);
        }

        public override void WriteLine(string message)
        {
            var text = this.formatter == null ? message : this.formatter(message);
            this.Write(this.header + Environment.NewLine + text + Environment.NewLine + this.footer + Environment.NewLine);
        }

        private void RollIfDue()
        {
            var file = new FileInfo(this.fileName);

            if (!file.Exists || (file.Length < this.rollSizeBytes && DateTime.Now < this.nextRoll))
            {
                return;
            }

            var name = Path.GetFileNameWithoutExtension(file.Name);
            var archive = Path.Combine(file.DirectoryName, name + "." + DateTime.Now.ToString(this.timeStampPattern) + file.Extension);
            File.Delete(archive);
            file.MoveTo(archive);
            this.nextRoll = DateTime.Now.AddDays(7);

            var oldArchives = new DirectoryInfo(Path.GetDirectoryName(archive)).GetFiles(name + ".*" + file.Extension)
                .OrderByDescending(f => f.LastWriteTime)
                .Skip(this.maxArchivedFiles);

            foreach (var oldArchive in oldArchives)
            {
                oldArchive.Delete();
            }
        }
    }
}
