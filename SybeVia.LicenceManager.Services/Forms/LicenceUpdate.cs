/*
 * A Windows Forms dialog takes an update code and decrypts it to decide whether it is a transfer.
 * For a transfer it first collects an authentication code through a LicenceTransferIn dialog, then
 * passes both codes to the shared LicenceFileManager. On Load, resource strings replace the
 * designer text and the manager's reference code is appended to its label. Update stays disabled
 * until the box has text. Success closes and disposes the form; failure shows the manager's error
 * and leaves the form open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SybeVia.Aspects.Cryptography;
using SybeVia.Aspects.Cryptography.Enumerations;
using SybeVia.LicenceManager.Services.Classes;
using SybeVia.LicenceManager.Services.Properties;
using Resources = SybeVia.LicenceManager.Services.Properties.Resources;

namespace SybeVia.LicenceManager.Services.Forms
{
    /// <summary>
    /// Dialog for entering an update code. Transfer codes also collect an authentication code
    /// before the licence file is updated.
    /// </summary>
    internal class LicenceUpdate : Form
    {
        #region Fields

        /// <summary>
        /// The manager supplies the reference code shown on Load, performs the update and holds the
        /// error message shown on failure.
        /// </summary>
        private readonly LicenceFileManager _licenceFileManager;
        private Button buttonCancel;
        private Button buttonUpdate;
        private Label labelCallToAction;
        private Label labelRefCode;
        private Label labelTelephoneSupport;
        private Label labelUpdateCode;
        private TableLayoutPanel tableLayoutPanel;
        private TextBox textBoxUpdateCode;

        #endregion

        #region Constructors and Destructors

        public LicenceUpdate( LicenceFileManager licenceFileManager )
        {
            _licenceFileManager = licenceFileManager;
            this.InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only forwards to the base, which also disposes the child controls added in
        /// InitializeComponent.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            base.Dispose( disposing );
        }

        private void ButtonCancelClick( object sender, EventArgs e )
        {
            // Cancel is also the CancelButton, so pressing Esc clicks it and arrives here too.
            this.QuitDialog();
        }

        private void ButtonUpdateClick( object sender, EventArgs e )
        {
            // we need the update code
            // we may need to determine the transfer authentication code
            // we need to pass both codes to the licence manager

            string updateCode = this.textBoxUpdateCode.Text;
            // Stays empty unless the code is a transfer, so non-transfer updates pass an empty
            // authentication code.
            var authenticationCode = String.Empty;

            if ( (updateCode.Length > 0) )
            {
                // A code whose decrypted form ends with the transfer delimiter is a transfer, so
                // the authentication dialog must run before the update.
                if ( LicenceCryptography.Operation( updateCode, 2, CryptographyOperation.Decrypt, EncryptionSet.Machine ).EndsWith( Constants.TransferDelimiter ) )
                {
                    using ( var transferInDialog = new LicenceTransferIn { Owner = this, ShowInTaskbar = false } )
                    {
                        // ShowDialog blocks until the transfer dialog closes, and AuthCode is read
                        // before the using block disposes it.
                        transferInDialog.ShowDialog();
                        authenticationCode = transferInDialog.AuthCode;
                    }
                }

                // On failure the dialog stays open so the code can be corrected, and the manager's
                // ErrorMessage is shown.
                if ( _licenceFileManager.UpdateLicence( updateCode, authenticationCode ) )
                {
                    MessageBox.Show( Resources.LicencesUpdatedSuccessfully );
                    this.QuitDialog();
                }
                else
                {
                    MessageBox.Show( _licenceFileManager.ErrorMessage );
                }
            }
            else
            {
                // Update starts disabled and TextChanged keeps it so on empty text, so this branch
                // is only a fallback.
                MessageBox.Show( Resources.LicenceUpdateNoUpdateCode );
            }
        }

        /// <summary>
        /// Lays out a four-row table of 34, 22, 22 and 22 percent holding the instructions, support
        /// line, reference code and code entry, with Update as AcceptButton and Cancel as
        /// CancelButton. Texts set here are replaced by LoadResourceStrings on Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonUpdate = new Button();
            this.buttonCancel = new Button();
            this.labelRefCode = new Label();
            this.tableLayoutPanel = new TableLayoutPanel();
            this.textBoxUpdateCode = new TextBox();
            this.labelUpdateCode = new Label();
            this.labelTelephoneSupport = new Label();
            this.labelCallToAction = new Label();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Enabled = false;
            this.buttonUpdate.Font = new Font( "Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.buttonUpdate.Location = new Point( 161, 233 );
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new Size( 87, 27 );
            this.buttonUpdate.TabIndex = 3;
            this.buttonUpdate.Text = "Update";
            this.buttonUpdate.UseVisualStyleBackColor = true;
            this.buttonUpdate.Click += new EventHandler( this.ButtonUpdateClick );
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Font = new Font( "Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.buttonCancel.Location = new Point( 255, 233 );
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size( 87, 27 );
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler( this.ButtonCancelClick );
            // 
            // labelRefCode
            // 
            this.labelRefCode.Anchor = AnchorStyles.None;
            this.labelRefCode.AutoSize = true;
            this.labelRefCode.CausesValidation = false;
            this.tableLayoutPanel.SetColumnSpan( this.labelRefCode, 2 );
            this.labelRefCode.Font = new Font( "Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.labelRefCode.Location = new Point( 115, 126 );
            this.labelRefCode.Name = "labelRefCode";
            this.labelRefCode.Size = new Size( 99, 15 );
            this.labelRefCode.TabIndex = 0;
            this.labelRefCode.Text = "Reference Code:";
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.CausesValidation = false;
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add( new ColumnStyle() );
            this.tableLayoutPanel.ColumnStyles.Add( new ColumnStyle() );
            this.tableLayoutPanel.Controls.Add( this.textBoxUpdateCode, 1, 3 );
            this.tableLayoutPanel.Controls.Add( this.labelUpdateCode, 0, 3 );
            this.tableLayoutPanel.Controls.Add( this.labelTelephoneSupport, 0, 1 );
            this.tableLayoutPanel.Controls.Add( this.labelCallToAction, 0, 0 );
            this.tableLayoutPanel.Controls.Add( this.labelRefCode, 0, 2 );
            this.tableLayoutPanel.Font = new Font( "Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.tableLayoutPanel.Location = new Point( 14, 14 );
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 4;
            this.tableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Percent, 34F ) );
            this.tableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Percent, 22F ) );
            this.tableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Percent, 22F ) );
            this.tableLayoutPanel.RowStyles.Add( new RowStyle( SizeType.Percent, 22F ) );
            this.tableLayoutPanel.Size = new Size( 329, 202 );
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // textBoxUpdateCode
            // 
            this.textBoxUpdateCode.Anchor = AnchorStyles.None;
            this.textBoxUpdateCode.Font = new Font( "Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.textBoxUpdateCode.Location = new Point( 104, 168 );
            this.textBoxUpdateCode.Name = "textBoxUpdateCode";
            this.textBoxUpdateCode.Size = new Size( 208, 21 );
            this.textBoxUpdateCode.TabIndex = 1;
            this.textBoxUpdateCode.TextChanged += new EventHandler( this.TextBoxUpdateCodeTextChanged );
            // 
            // labelUpdateCode
            // 
            this.labelUpdateCode.Anchor = AnchorStyles.None;
            this.labelUpdateCode.AutoSize = true;
            this.labelUpdateCode.CausesValidation = false;
            this.labelUpdateCode.Font = new Font( "Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.labelUpdateCode.Location = new Point( 3, 171 );
            this.labelUpdateCode.Name = "labelUpdateCode";
            this.labelUpdateCode.Size = new Size( 82, 15 );
            this.labelUpdateCode.TabIndex = 0;
            this.labelUpdateCode.Text = "Update Code:";
            this.labelUpdateCode.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // labelTelephoneSupport
            // 
            this.labelTelephoneSupport.Anchor = AnchorStyles.None;
            this.labelTelephoneSupport.AutoSize = true;
            this.labelTelephoneSupport.CausesValidation = false;
            this.tableLayoutPanel.SetColumnSpan( this.labelTelephoneSupport, 2 );
            this.labelTelephoneSupport.Font = new Font( "Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.labelTelephoneSupport.Location = new Point( 96, 82 );
            this.labelTelephoneSupport.Name = "labelTelephoneSupport";
            this.labelTelephoneSupport.Size = new Size( 136, 15 );
            this.labelTelephoneSupport.TabIndex = 0;
            this.labelTelephoneSupport.Text = "labelTelephoneSupport";
            // 
            // labelCallToAction
            // 
            this.labelCallToAction.Anchor = AnchorStyles.None;
            this.labelCallToAction.CausesValidation = false;
            this.tableLayoutPanel.SetColumnSpan( this.labelCallToAction, 2 );
            this.labelCallToAction.Font = new Font( "Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.labelCallToAction.Location = new Point( 6, 0 );
            this.labelCallToAction.Name = "labelCallToAction";
            this.labelCallToAction.Size = new Size( 316, 67 );
            this.labelCallToAction.TabIndex = 0;
            this.labelCallToAction.Text = "labelCallToAction";
            this.labelCallToAction.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // LicenceUpdate
            // 
            this.AcceptButton = this.buttonUpdate;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size( 357, 275 );
            this.ControlBox = false;
            this.Controls.Add( this.tableLayoutPanel );
            this.Controls.Add( this.buttonCancel );
            this.Controls.Add( this.buttonUpdate );
            this.Font = new Font( "Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ( (byte) ( 0 ) ) );
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenceUpdate";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Update Licences";
            this.Load += new EventHandler( this.LicenceUpdateLoad );
            this.tableLayoutPanel.ResumeLayout( false );
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout( false );
        }

        private void LicenceUpdateLoad( object sender, EventArgs e )
        {
            this.LoadResourceStrings();
            // Must run after LoadResourceStrings, which overwrites this label. Appending first
            // would lose the reference code.
            this.labelRefCode.Text = this.labelRefCode.Text + _licenceFileManager.ReferenceCode;
        }

        /// <summary>
        /// Replaces the designer text of every label and both buttons, including the call-to-action
        /// and telephone labels, whose designer text is only their control names.
        /// </summary>
        private void LoadResourceStrings()
        {
            this.labelCallToAction.Text = Resources.LicenceUpdateCallToAction;
            this.labelTelephoneSupport.Text = Properties.Resources.TelephoneSupportLabel;
            this.labelRefCode.Text = Resources.ReferenceCodeLabel;
            this.labelUpdateCode.Text = Properties.Resources.UpdateCodeLabel;
            this.buttonUpdate.Text = Resources.UpdateButtonCaption;
            this.buttonCancel.Text = Resources.CancelButtonCaption;
        }

        /// <summary>
        /// Closes and disposes the form, so nothing should touch its controls after this call.
        /// </summary>
        private void QuitDialog()
        {
            // Close runs first so the form's closing events fire, then Dispose releases the form
            // and its controls.
            this.Close();
            this.Dispose();
        }

        private void TextBoxUpdateCodeTextChanged( object sender, EventArgs e )
        {
            // Keeps Update disabled while the box is empty, so pressing Enter through AcceptButton
            // does nothing on empty input.
            this.buttonUpdate.Enabled = (this.textBoxUpdateCode.Text.Length > 0);
        }

        #endregion
    }
}
