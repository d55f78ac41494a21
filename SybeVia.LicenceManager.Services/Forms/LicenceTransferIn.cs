/*
 * Collects a transfer authentication code from the user. The Enter button copies the text box
 * contents into AuthCode and closes the form, and callers read AuthCode afterwards. TextChanged
 * disables the button whenever the box is emptied. The text box takes focus each time the form is
 * activated, and Load replaces the title, label and button text with resource strings.
 */
using System;
using System.Windows.Forms;
using SybeVia.LicenceManager.Services.Properties;

namespace SybeVia.LicenceManager.Services.Forms
{
    internal class LicenceTransferIn : Form
    {
        private Button transferAuthenticationButton;
        private Label transferAuthenticationLabel;
        private TextBox transferAuthenticationTextBox;

        public LicenceTransferIn()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set only by the Enter button handler, so it stays null if the form closes any other way.
        /// </summary>
        public string AuthCode { get; private set; }

        private void LicenceTransferInActivated(object sender, EventArgs e)
        {
            // Activated fires on every return to the form, so focus goes back to the text box each
            // time.
            transferAuthenticationTextBox.Focus();
        }

        private void LicenceTransferInLoad(object sender, EventArgs e)
        {
            LoadResourceStrings();
        }

        /// <summary>
        ///     Takes the translatable string values and assigns them to the controls.
        /// </summary>
        private void LoadResourceStrings()
        {
            Text = Resources.TransferAuthenticationDialogTitle;
            transferAuthenticationLabel.Text = Resources.TransferAuthenticationLabel;
            transferAuthenticationButton.Text = Resources.TransferAuthenticationButton;
        }

        private void TransferAuthenticationButtonClick(object sender, EventArgs e)
        {
            AuthCode = transferAuthenticationTextBox.Text;
            Close();
        }

        private void TransferAuthenticationTextBoxTextChanged(object sender, EventArgs e)
        {
            // Runs only on edits, so before the first keystroke the button keeps its designer
            // state, which is enabled.
            transferAuthenticationButton.Enabled = (transferAuthenticationTextBox.Text.Length > 0);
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
            transferAuthenticationLabel = new Label();
            transferAuthenticationTextBox = new TextBox();
            transferAuthenticationButton = new Button();
            SuspendLayout();
            // 
            // TransferAuthenticationLabel
            // 
            transferAuthenticationLabel.AutoSize = true;
            transferAuthenticationLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            transferAuthenticationLabel.Location = new System.Drawing.Point(12, 13);
            transferAuthenticationLabel.Name = "TransferAuthenticationLabel";
            transferAuthenticationLabel.Size = new System.Drawing.Size(259, 15);
            transferAuthenticationLabel.TabIndex = 0;
            transferAuthenticationLabel.Text = "Please enter your transfer authentication code:";
            // 
            // TransferAuthenticationTextBox
            // 
            transferAuthenticationTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            transferAuthenticationTextBox.Location = new System.Drawing.Point(47, 44);
            transferAuthenticationTextBox.Name = "TransferAuthenticationTextBox";
            transferAuthenticationTextBox.Size = new System.Drawing.Size(100, 21);
            transferAuthenticationTextBox.TabIndex = 0;
            transferAuthenticationTextBox.TextChanged += TransferAuthenticationTextBoxTextChanged;
            // 
            // TransferAuthenticationButton
            // 
            transferAuthenticationButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            transferAuthenticationButton.Location = new System.Drawing.Point(153, 43);
            transferAuthenticationButton.Name = "TransferAuthenticationButton";
            transferAuthenticationButton.Size = new System.Drawing.Size(75, 23);
            transferAuthenticationButton.TabIndex = 1;
            transferAuthenticationButton.Text = "Enter";
            transferAuthenticationButton.UseVisualStyleBackColor = true;
            transferAuthenticationButton.Click += TransferAuthenticationButtonClick;
            // 
            // LicenceTransferIn
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(284, 82);
            ControlBox = false;
            Controls.Add(transferAuthenticationButton);
            Controls.Add(transferAuthenticationTextBox);
            Controls.Add(transferAuthenticationLabel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Name = "LicenceTransferIn";
            Text = "Transfer Authentication";
            Activated += LicenceTransferInActivated;
            Load += LicenceTransferInLoad;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
