/*
 * Drives the licence manager's forms without showing them modally: private fields and handlers are
 * reached by name through TestSupport, so renaming a control or handler in the forms breaks these
 * tests. Most tests start from a new manager made by TestSupport.NewManager.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SybeVia.LicenceManager.Services.Classes;
using SybeVia.LicenceManager.Services.Forms;
using SybeVia.LicenceManager.Services.Utilities;
using Xunit;

namespace SybeVia.LicenceManager.Tests
{
    public class FormsTests
    {
        [Fact]
        public void ControlWindowPauseWritesTheFileAndOnlyThenEnablesUpdateAndTransfer()
        {
            TestSupport.NewManager();
            // Passing true lets Activator use a non-public constructor.
            var controller = (ApplicationController)Activator.CreateInstance(typeof(ApplicationController), true);
            using (var control = new LicenceControl(controller))
            {
                var update = TestSupport.Field<ToolStripMenuItem>(control, "licenceUpdateMenu");
                var transfer = TestSupport.Field<ToolStripMenuItem>(control, "licenceTransferMenu");
                Assert.False(update.Enabled || transfer.Enabled);

                // The licence is added to the control's own manager; the fresh manager read after
                // the pause shows that the pause has written it to the file.
                TestSupport.Field<LicenceFileManager>(control, "licenceFileManager").AddEvaluationLicence(2);
                TestSupport.Invoke(control, "PauseButtonClick");
                Assert.True(update.Enabled && transfer.Enabled);
                Assert.True(new LicenceFileManager().ProductLicences.ContainsKey(2));

                TestSupport.Invoke(control, "StartButtonClick");
                Assert.False(update.Enabled || transfer.Enabled);
                TestSupport.Invoke(control, "ResetButtonClick");
                Assert.Contains("Toolkit:", TestSupport.Field<TextBox>(control, "licencesTextBox").Text);
                TestSupport.Invoke(control, "PauseButtonClick");
            }

            // A file of the usual 392 bytes, all zero, replaces the licence file before a second
            // control reads it.
            File.WriteAllBytes(TestSupport.LicenceFilePath, new byte[392]);
            using (var control = new LicenceControl(controller))
            {
                Assert.Equal(Color.IndianRed, TestSupport.Field<TextBox>(control, "licencesTextBox").BackColor);
            }

            // The controller's tray icon is not released with the controls, so the test disposes
            // it.
            controller.TrayIcon.Dispose();
        }

        [Fact]
        public void ExamineShowsARowForEachCurrentLicence()
        {
            var manager = TestSupport.NewManager();
            manager.AddEvaluationLicence(2);
            manager.AddEvaluationLicence(6);
            // Licence 6 is read, changed and stored back under its key so the table sees one
            // allowed day.
            var unlimited = manager.ProductLicences[6];
            unlimited.DaysAllowed = 1;
            manager.ProductLicences[6] = unlimited;

            using (var examine = new LicenceExamine(manager))
            {
                var table = examine.Controls.OfType<TableLayoutPanel>().Single();
                // Joins the five trimmed cells of row r; the first licence sits in row 1.
                Func<int, string> row = r => string.Join("|", Enumerable.Range(0, 5).Select(c => table.GetControlFromPosition(c, r).Text.Trim()));

                Assert.Equal("Toolkit:|Active|TE|1|30", row(1));
                // Product 6 with one allowed day shows Unlimited in the last column, while
                // Toolkit's 30 days show as the number.
                Assert.Equal("DQ Components:|Active|EPFTV|1|Unlimited", row(2));
            }
        }

        [Fact]
        public void AboutBoxShowsTheApplicationNameAndVersion()
        {
            using (var about = new AboutBox())
            {
                // Show raises Load, which fills the labels from the resources.
                about.Show();
                var texts = about.Controls.OfType<Label>().Select(l => l.Text).ToList();

                Assert.Contains("SybeVia Licence Manager", texts);
                Assert.Contains("Version " + Application.ProductVersion, texts);
                Assert.NotNull(about.Controls.OfType<PictureBox>().Single().Image);
            }
        }

        [Fact]
        public void TheDebugKeySequenceOpensTheListOfLicenceFiles()
        {
            var keys = new[] { Keys.D, Keys.Q, Keys.D, Keys.Q, Keys.Space, Keys.Space, Keys.Space };
            // IsCompletedBy keeps its progress between calls, so each assertion continues from the
            // state the one before left.
            Assert.Equal(new[] { false, false, false, false, false, false, true }, keys.Select(KonamiSequence.IsCompletedBy));
            // A stray first key mid-sequence restarts the attempt, so the whole sequence typed next completes it.
            Assert.Equal(new[] { false, false, false, false, false }, keys.Take(4).Concat(new[] { Keys.D }).Select(KonamiSequence.IsCompletedBy));
            Assert.Equal(new[] { false, false, false, false, false, false, true }, keys.Select(KonamiSequence.IsCompletedBy));

            var manager = TestSupport.NewManager();
            using (var debugInfo = new DebugInfo(manager))
            {
                var text = debugInfo.Controls.OfType<TextBox>().Single().Text;
                // The licence file in the program folder is the one marked active.
                Assert.Contains("(Active) " + manager.LicenceFiles.Single(f => f.Path.StartsWith(TestSupport.ProgramFolder)).Path, text);
            }
        }
    }
}
