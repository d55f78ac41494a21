/*
 * A fixed-size About dialog: the designer sets placeholder texts, and the Load handler then
 * replaces them with the logo, product name, version and OK caption from the resources, so the
 * texts are right only once the form has loaded.
 */
using System;
using System.Windows.Forms;
using SybeVia.LicenceManager.Services.Properties;

namespace SybeVia.LicenceManager.Services.Forms
{
    /// <summary>
    /// Shows the logo, the application name and the version.
    /// </summary>
    internal class AboutBox : Form
    {
        private Label applicationNameLabel;
        private PictureBox logoPictureBox;
        private Button okButton;
        private Label versionLabel;

        public AboutBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Load fires on the first Show, before the form is painted, so the placeholder texts are
        /// not displayed.
        /// </summary>
        private void AboutBoxLoad(object sender, EventArgs e)
        {
            LoadResourceStrings();
        }

        /// <summary>
        ///     Takes the translatable string values and assigns them to the controls.
        /// </summary>
        private void LoadResourceStrings()
        {
            logoPictureBox.Image = Resources.logo;
            applicationNameLabel.Text = string.Format("SybeVia {0}", Resources.ApplicationName);
            versionLabel.Text = string.Format("Version {0}", Application.ProductVersion);
            okButton.Text = Resources.OkButton;
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            // The button's DialogResult already ends a modal ShowDialog; Close also covers a form
            // opened with Show.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            logoPictureBox = new PictureBox();
            applicationNameLabel = new Label();
            versionLabel = new Label();
            okButton = new Button();
            ((System.ComponentModel.ISupportInitialize) (logoPictureBox)).BeginInit();
            SuspendLayout();
            // 
            // LogoPictureBox
            // 
            logoPictureBox.Location = new System.Drawing.Point(12, 12);
            logoPictureBox.Name = "LogoPictureBox";
            logoPictureBox.Size = new System.Drawing.Size(64, 64);
            logoPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            logoPictureBox.TabIndex = 0;
            logoPictureBox.TabStop = false;
            // 
            // ApplicationNameLabel
            // 
            applicationNameLabel.AutoSize = true;
            applicationNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            applicationNameLabel.Location = new System.Drawing.Point(90, 20);
            applicationNameLabel.Name = "ApplicationNameLabel";
            applicationNameLabel.Size = new System.Drawing.Size(160, 15);
            applicationNameLabel.TabIndex = 1;
            applicationNameLabel.Text = "SybeVia Licence Manager";
            // 
            // VersionLabel
            // 
            versionLabel.AutoSize = true;
            versionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            versionLabel.Location = new System.Drawing.Point(90, 45);
            versionLabel.Name = "VersionLabel";
            versionLabel.Size = new System.Drawing.Size(50, 15);
            versionLabel.TabIndex = 2;
            versionLabel.Text = "Version";
            // 
            // OkButton
            // 
            okButton.DialogResult = DialogResult.OK;
            okButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            okButton.Location = new System.Drawing.Point(197, 90);
            okButton.Name = "OkButton";
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.TabIndex = 0;
            okButton.Text = "Ok";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += OkButtonClick;
            // 
            // AboutBox
            // 
            AcceptButton = okButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(284, 125);
            Controls.Add(okButton);
            Controls.Add(versionLabel);
            Controls.Add(applicationNameLabel);
            Controls.Add(logoPictureBox);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutBox";
            StartPosition = FormStartPosition.CenterParent;
            Text = "About";
            Load += AboutBoxLoad;
            ((System.ComponentModel.ISupportInitialize) (logoPictureBox)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
