/*
 * Shows a dialog that lists every licence file known to a LicenceFileManager, one per line, each
 * prefixed by a state label in parentheses. The constructor builds the whole text once, so the
 * list is not refreshed while the dialog is open.
 */
namespace SybeVia.LicenceManager.Services.Forms
{
    using System.Windows.Forms;

    using Classes;
    using Enumerations;

    #region DebugInfo class
    internal class DebugInfo : Form
    {
        private System.Windows.Forms.TextBox actualFilePathTextBox;
        private System.Windows.Forms.Label filePathLabel;
        #region DebugInfo() method
        public DebugInfo(LicenceFileManager licenceFileManager)
        {
            InitializeComponent();

            var text = new System.Text.StringBuilder();

            foreach (var licenceFile in licenceFileManager.LicenceFiles)
            {
                string stateDescription;

                // Any state other than the three named ones is labelled "Invalid".
                switch (licenceFile.State)
                {
                    case LicenceFileState.Active:
                        stateDescription = "Active";
                        break;

                    case LicenceFileState.FailedToOpen:
                        stateDescription = "Failed to open";
                        break;

                    case LicenceFileState.Valid:
                        stateDescription = "Valid";
                        break;

                    default:
                        stateDescription = "Invalid";
                        break;
                }

                // For example, a Valid file at a.lic adds "(Valid) a.lic" and a newline, so the
                // text always ends with a line break.
                text.AppendFormat("({0}) {1}{2}", stateDescription, licenceFile.Path, System.Environment.NewLine);
            }

            // When LicenceFiles is empty, the box stays blank.
            actualFilePathTextBox.Text = text.ToString();
        }
        #endregion DebugInfo() method
        #region Dispose() method
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion Dispose() method
        #region InitializeComponent() method
        /// <summary>
        /// The text box is disabled and read-only, does not wrap words, and is anchored on all
        /// sides so it grows with the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            filePathLabel = new System.Windows.Forms.Label();
            actualFilePathTextBox = new System.Windows.Forms.TextBox();

            SuspendLayout();

            filePathLabel.AutoSize = true;
            filePathLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            filePathLabel.Location = new System.Drawing.Point(15, 15);
            filePathLabel.Name = "filePathLabel";
            filePathLabel.Size = new System.Drawing.Size(104, 15);
            filePathLabel.TabIndex = 0;
            filePathLabel.Text = "Licence File Path:";

            actualFilePathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Bottom)
                | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            actualFilePathTextBox.Enabled = false;
            actualFilePathTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            actualFilePathTextBox.Location = new System.Drawing.Point(128, 15);
            actualFilePathTextBox.Multiline = true;
            actualFilePathTextBox.Name = "actualFilePathTextBox";
            actualFilePathTextBox.ReadOnly = true;
            actualFilePathTextBox.Size = new System.Drawing.Size(543, 79);
            actualFilePathTextBox.TabIndex = 1;
            actualFilePathTextBox.WordWrap = false;

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(685, 105);
            Controls.Add(actualFilePathTextBox);
            Controls.Add(filePathLabel);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DebugInfo";
            Text = "Debug Info";

            ResumeLayout(false);
            PerformLayout();
        }
        #endregion InitializeComponent() method
    }
    #endregion DebugInfo class
}
