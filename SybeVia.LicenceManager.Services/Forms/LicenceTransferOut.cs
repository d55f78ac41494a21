/*
 * Lets the user move all licences off this device. Each edit of the destination reference rebuilds
 * a plain transfer text from that reference and every licence in the shared LicenceFileManager,
 * stores it in _transferCode, and shows its encrypted form for copying. Confirm stays disabled
 * until a non-empty reference has been typed. After both prompts it resets the licences through
 * the same manager and shows an auth code derived from _transferCode. The Load handler replaces
 * the designer text with resource strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using SybeVia.Aspects.Cryptography;
using SybeVia.Aspects.Cryptography.Enumerations;
using SybeVia.LicenceManager.Services.Classes;
using SybeVia.LicenceManager.Services.Properties;

namespace SybeVia.LicenceManager.Services.Forms
{
    /// <summary>
    /// Builds an encrypted transfer code from the destination reference and every licence in the
    /// file. Only after two confirmations does it clear the local licences and show an
    /// authentication code.
    /// </summary>
    internal class LicenceTransferOut : Form
    {
        /// <summary>
        /// Owned by the caller. ProductLicences supplies the transfer text, and ResetLicences
        /// clears the licences once the transfer is confirmed.
        /// </summary>
        private readonly LicenceFileManager _licenceFileManager;
        /// <summary>
        /// Plain text built from the latest non-empty reference. It is null until a reference is
        /// first typed, and ConfirmButtonClick passes it to GenerateAuthCode.
        /// </summary>
        private string _transferCode;        
        private Label callToActionLabel;
        private Button cancelTransferButton;
        private Button confirmButton;
        private Button copyToClipboardButton;
        private Label destinationRefLabel;
        private TextBox destinationRefTextBox;
        private Label updateCodeLabel;
        private TableLayoutPanel tableLayoutPanel;

        public LicenceTransferOut(LicenceFileManager licenceFileManager)
        {
            _licenceFileManager = licenceFileManager;
            InitializeComponent();
        }

        /// <summary>
        /// Closes and disposes without touching the licences or _transferCode.
        /// </summary>
        private void CancelTransferButtonClick(object sender, EventArgs e)
        {
            Close();
            Dispose();
        }

        private void ConfirmButtonClick(object sender, EventArgs e)
        {
            // Two Yes answers are needed in turn. A No at either prompt leaves the licences
            // untouched.
            if (MessageBox.Show(Resources.TransferAuthorisation, Resources.TransferLicencesDialogTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                if (MessageBox.Show(Resources.LicenceTransferConfirmation, Resources.TransferLicencesDialogTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    // The licences are cleared first, then the code is shown. The auth code comes
                    // from _transferCode, the text built at the last change of the reference.
                    _licenceFileManager.ResetLicences();
                    // The auth code is built from text gathered before ResetLicences ran. It
                    // therefore reflects the reference and the licence values as they were when
                    // the reference was last edited.
                    MessageBox.Show(string.Format("Your authentication code is {0}. Please enter this on the destination machine when prompted.", LicenceFileManager.GenerateAuthCode(_transferCode)), Resources.TransferLicencesDialogTitle, MessageBoxButtons.OK);
                    // MessageBox.Show is modal, so the form closes only after the user has
                    // dismissed the code.
                    Close();
                }
            }
        }

        private void CopyToClipboardButtonClick(object sender, EventArgs e)
        {
            // Copies the encrypted code shown in the label. The button is disabled whenever the
            // reference is empty, so the prompt text is not copied from here.
            Clipboard.SetText(updateCodeLabel.Text);
        }

        /// <summary>
        /// Runs on every keystroke and builds the whole code again from the start, so the text
        /// always matches the current reference and licence values.
        /// </summary>
        private void DestinationRefTextBoxTextChanged(object sender, EventArgs e)
        {
            // The reference is uppercased, so "ab1" and "AB1" give the same code.
            var reference = destinationRefTextBox.Text.ToUpper();
            if (reference.Length > 0)
            {
                copyToClipboardButton.Enabled = true;
                // Confirm is enabled only here, so _transferCode has always been built before
                // ConfirmButtonClick can run.
                confirmButton.Enabled = true;
                var coreCode = new StringBuilder();
                coreCode.AppendFormat("{0}{1}{2}", 'T', reference, 'X');
                // Unlike the Examine dialog, this loop includes every licence, not only current
                // ones.
                foreach (var licence in _licenceFileManager.ProductLicences.Values)
                {
                    // The product number has no separator after it. The letter of the first field
                    // (U, D or F) ends it, and if every field is empty, "YX" follows it directly.
                    coreCode.Append(licence.ProductNumber.ToString(CultureInfo.InvariantCulture));

                    var elements = new List<string>();
                    // A zero field is left out. The days count D and the consumed count V are
                    // written only as a pair.
                    if (licence.ConcurrentUsersAllowed > 0)
                        elements.Add(string.Format("U{0}", licence.ConcurrentUsersAllowed));
                    if (licence.DaysAllowed > 0)
                    {
                        elements.Add(string.Format("D{0}", licence.DaysAllowed));
                        // DaysConsumed is written even when it is 0, as long as DaysAllowed is
                        // positive.
                        elements.Add(string.Format("V{0}", licence.DaysConsumed));
                    }
                    if (licence.LicenceFeatures.Length > 0)
                        elements.Add(string.Format("F{0}", licence.LicenceFeatures));

                    // For example, product 12 with users 5, days 30, consumed 4 and features "ABC"
                    // gives "12U5ZD30ZV4ZFABC", followed by "YX". With reference "ab1" the whole
                    // text is "TAB1X12U5ZD30ZV4ZFABCYXT".
                    var details = string.Join("Z", elements.ToArray());
                    coreCode.Append(details);

                    coreCode.AppendFormat("{0}{1}", 'Y', 'X');
                }
                // This closing 'T' pairs with the 'T' that opens the text. With reference "ab1"
                // and no licences, the whole text is "TAB1XT".
                coreCode.Append('T');

                _transferCode = coreCode.ToString();

                // The label shows only the encrypted form. The plain text is kept in _transferCode
                // for the auth code.
                updateCodeLabel.Text = LicenceCryptography.Operation(_transferCode, 2, CryptographyOperation.Encrypt);
            }
            else
            {
                copyToClipboardButton.Enabled = false;
                confirmButton.Enabled = false;
                // Clearing the reference restores the prompt, but _transferCode keeps its last
                // value.
                updateCodeLabel.Text = Resources.TransferCodeLabel;
            }
        }

        private void LicenceTransferActivated(object sender, EventArgs e)
        {
            // Puts focus back in the reference box each time the form is activated, so typing can
            // start straight away.
            destinationRefTextBox.Focus();
        }

        /// <summary>
        /// Runs once before the form is first shown. The code label gets the same resource prompt
        /// that the empty-reference branch restores.
        /// </summary>
        private void LicenceTransferLoad(object sender, EventArgs e)
        {
            Text = Resources.TransferLicencesDialogTitle;
            callToActionLabel.Text = Resources.CallToActionLabel;
            destinationRefLabel.Text = Resources.DestinationRefLabel;
            updateCodeLabel.Text = Resources.TransferCodeLabel;
            copyToClipboardButton.Text = Resources.CopyToClipboardButton;
            confirmButton.Text = Resources.ConfirmButton;
            cancelTransferButton.Text = Resources.CancelButton;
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
            callToActionLabel = new Label();
            destinationRefLabel = new Label();
            destinationRefTextBox = new TextBox();
            updateCodeLabel = new Label();
            copyToClipboardButton = new Button();
            confirmButton = new Button();
            cancelTransferButton = new Button();
            tableLayoutPanel = new TableLayoutPanel();
            tableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // 
            // CallToActionLabel
            // 
            callToActionLabel.Anchor = AnchorStyles.None;
            tableLayoutPanel.SetColumnSpan(callToActionLabel, 2);
            callToActionLabel.Location = new System.Drawing.Point(4, 12);
            callToActionLabel.Name = "CallToActionLabel";
            callToActionLabel.Size = new System.Drawing.Size(367, 40);
            callToActionLabel.TabIndex = 0;
            callToActionLabel.Text = "This will allow you to transfer all of the licenses on this device to another location.";
            callToActionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DestinationRefLabel
            // 
            destinationRefLabel.Anchor = AnchorStyles.None;
            destinationRefLabel.AutoSize = true;
            destinationRefLabel.Location = new System.Drawing.Point(3, 90);
            destinationRefLabel.Name = "DestinationRefLabel";
            destinationRefLabel.Size = new System.Drawing.Size(132, 15);
            destinationRefLabel.TabIndex = 1;
            destinationRefLabel.Tag = "q";
            destinationRefLabel.Text = "Destination Reference:";
            // 
            // DestinationRefTextBox
            // 
            destinationRefTextBox.Anchor = AnchorStyles.Right;
            destinationRefTextBox.Location = new System.Drawing.Point(158, 87);
            destinationRefTextBox.Name = "DestinationRefTextBox";
            destinationRefTextBox.Size = new System.Drawing.Size(215, 21);
            destinationRefTextBox.TabIndex = 0;
            destinationRefTextBox.TextChanged += DestinationRefTextBoxTextChanged;
            // 
            // UpdateCodeLabel
            // 
            updateCodeLabel.Anchor = AnchorStyles.None;
            updateCodeLabel.BorderStyle = BorderStyle.FixedSingle;
            tableLayoutPanel.SetColumnSpan(updateCodeLabel, 2);
            updateCodeLabel.Location = new System.Drawing.Point(4, 135);
            updateCodeLabel.Name = "UpdateCodeLabel";
            updateCodeLabel.Size = new System.Drawing.Size(367, 55);
            updateCodeLabel.TabIndex = 3;
            updateCodeLabel.Text = "Enter a reference code above.";
            updateCodeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CopyToClipboardButton
            // 
            copyToClipboardButton.AutoSize = true;
            copyToClipboardButton.Enabled = false;
            copyToClipboardButton.Location = new System.Drawing.Point(14, 227);
            copyToClipboardButton.Name = "CopyToClipboardButton";
            copyToClipboardButton.Size = new System.Drawing.Size(117, 27);
            copyToClipboardButton.TabIndex = 1;
            copyToClipboardButton.Text = "Copy to Clipboard";
            copyToClipboardButton.UseVisualStyleBackColor = true;
            copyToClipboardButton.Click += CopyToClipboardButtonClick;
            // 
            // ConfirmButton
            // 
            confirmButton.AutoSize = true;
            confirmButton.Enabled = false;
            confirmButton.Location = new System.Drawing.Point(146, 227);
            confirmButton.MinimumSize = new System.Drawing.Size(87, 27);
            confirmButton.Name = "ConfirmButton";
            confirmButton.Size = new System.Drawing.Size(96, 27);
            confirmButton.TabIndex = 2;
            confirmButton.Text = "Confirm";
            confirmButton.UseVisualStyleBackColor = true;
            confirmButton.Click += ConfirmButtonClick;
            // 
            // CancelTransferButton
            // 
            cancelTransferButton.AutoSize = true;
            cancelTransferButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelTransferButton.Location = new System.Drawing.Point(302, 227);
            cancelTransferButton.MinimumSize = new System.Drawing.Size(87, 27);
            cancelTransferButton.Name = "CancelTransferButton";
            cancelTransferButton.Size = new System.Drawing.Size(87, 27);
            cancelTransferButton.TabIndex = 3;
            cancelTransferButton.Text = "Cancel";
            cancelTransferButton.UseVisualStyleBackColor = true;
            cancelTransferButton.Click += CancelTransferButtonClick;
            // 
            // TableLayoutPanel
            // 
            tableLayoutPanel.ColumnCount = 2;
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel.Controls.Add(callToActionLabel, 0, 0);
            tableLayoutPanel.Controls.Add(destinationRefLabel, 0, 1);
            tableLayoutPanel.Controls.Add(updateCodeLabel, 0, 2);
            tableLayoutPanel.Controls.Add(destinationRefTextBox, 1, 1);
            tableLayoutPanel.Location = new System.Drawing.Point(14, 14);
            tableLayoutPanel.Name = "tableLayoutPanel";
            tableLayoutPanel.RowCount = 3;
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333F));
            tableLayoutPanel.Size = new System.Drawing.Size(376, 195);
            tableLayoutPanel.TabIndex = 7;
            // 
            // LicenceTransfer
            // 
            AcceptButton = confirmButton;
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(409, 269);
            ControlBox = false;
            Controls.Add(tableLayoutPanel);
            Controls.Add(cancelTransferButton);
            Controls.Add(confirmButton);
            Controls.Add(copyToClipboardButton);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LicenceTransfer";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Transfer Licences";
            Activated += LicenceTransferActivated;
            Load += LicenceTransferLoad;
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        
        #endregion


    }
    
}
