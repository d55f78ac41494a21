/*
 * Builds a dialog that lists the current product licences held by a LicenceFileManager in a
 * five-column table: product name, status, features, maximum users and maximum days. The
 * constructor runs the designer layout first. It then builds the table in code only when the
 * manager reports a valid licence file. The number of table rows comes from the count of current
 * licences. The Ok button and the form height are then moved so they sit below however many rows
 * were added. Load swaps in resource strings for the title and button, and the Ok button closes
 * and disposes the form.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using SybeVia.LicenceManager.Services.Classes;
using SybeVia.LicenceManager.Services.Properties;

namespace SybeVia.LicenceManager.Services.Forms
{
    internal class LicenceExamine : Form
    {
        /// <summary>
        /// Supplies the validity flag, the licence collection and product-name lookups; it is held
        /// for the form's lifetime.
        /// </summary>
        private readonly LicenceFileManager _licenceFileManager;
        private Label labelHeader;
        private Button okButton;

        public LicenceExamine(LicenceFileManager licenceFileManager)
        {
            _licenceFileManager = licenceFileManager;
            // Must run before AddComponents, because AddComponents repositions okButton, which the
            // designer code creates.
            InitializeComponent();
            // For an invalid file only the designer's header label and the Ok button appear, at
            // their designer positions and client size.
            if (_licenceFileManager.IsValid) AddComponents();
        }

        private void AddComponents()
        {
            // Row 0 headers: these five labels differ only in name and text and all use the bold
            // font, while data cells use the regular font.
            var header = new Label
                             {
                                 Dock = DockStyle.Fill,
                                 Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte) (0))),
                                 Location = new Point(0, 0),
                                 Margin = new Padding(6, 0, 3, 0),
                                 Name = "labelProductHeader",
                                 Size = new Size(100, 15),
                                 TabIndex = 0,
                                 Text = "Product Name",
                                 TextAlign = ContentAlignment.MiddleLeft
                             };
            var statusHeader = new Label
                                   {
                                       Dock = DockStyle.Fill,
                                       Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte) (0))),
                                       Location = new Point(0, 0),
                                       Margin = new Padding(6, 0, 3, 0),
                                       Name = "labelStatusHeader",
                                       Size = new Size(100, 15),
                                       TabIndex = 0,
                                       Text = "Status",
                                       TextAlign = ContentAlignment.MiddleLeft
                                   };
            var featuresHeader = new Label
                                     {
                                         Dock = DockStyle.Fill,
                                         Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte) (0))),
                                         Location = new Point(0, 0),
                                         Margin = new Padding(6, 0, 3, 0),
                                         Name = "labelFeaturesHeader",
                                         Size = new Size(100, 15),
                                         TabIndex = 0,
                                         Text = "Features",
                                         TextAlign = ContentAlignment.MiddleLeft
                                     };
            var userHeader = new Label
                                 {
                                     Dock = DockStyle.Fill,
                                     Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte) (0))),
                                     Location = new Point(0, 0),
                                     Margin = new Padding(6, 0, 3, 0),
                                     Name = "labelMaxUsersHeader",
                                     Size = new Size(100, 15),
                                     TabIndex = 0,
                                     Text = "Max Users",
                                     TextAlign = ContentAlignment.MiddleLeft
                                 };
            var dateAllowedHeader = new Label
                                        {
                                            Dock = DockStyle.Fill,
                                            Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte) (0))),
                                            Location = new Point(0, 0),
                                            Margin = new Padding(6, 0, 3, 0),
                                            Name = "labelMaxDaysHeader",
                                            Size = new Size(100, 15),
                                            TabIndex = 0,
                                            Text = "Max Days",
                                            TextAlign = ContentAlignment.MiddleLeft
                                        };
            var tableLayout = new TableLayoutPanel
                                  {
                                      AutoSize = true,
                                      BorderStyle = BorderStyle.Fixed3D,
                                      ColumnCount = 5                                      
                                  };
            // The percentages add up to 100, giving the product name column the widest share.
            tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40)); //prod
            tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15)); //stat
            tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15)); //feat
            tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15)); //users
            tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15)); //days
            tableLayout.Location = new Point(10, 35); //spacing
            tableLayout.Name = "tableLayoutPanel";
            // One header row, one row per current licence and one more; for example, three current
            // licences give a RowCount of 5.
            tableLayout.RowCount = _licenceFileManager.ProductLicences.Count(l => l.Value.IsCurrent) + 2;
            // Allots 15 pixels per row to match the 15-pixel label height, so five rows give 700
            // by 75; AutoSize is also set, so this is a starting size.
            tableLayout.Size = new Size(700, 15*tableLayout.RowCount);
            tableLayout.TabIndex = 0;
            // RowStyle() with no arguments is auto-sized, so each row fits its labels.
            for (var i = 0; i < tableLayout.RowCount; i++)
                tableLayout.RowStyles.Add(new RowStyle());
            tableLayout.Controls.Add(header, 0, 0);
            tableLayout.Controls.Add(statusHeader, 1, 0);
            tableLayout.Controls.Add(featuresHeader, 2, 0);
            tableLayout.Controls.Add(userHeader, 3, 0);
            tableLayout.Controls.Add(dateAllowedHeader, 4, 0);

            // Uses the same IsCurrent filter as the row count, so the data rows fit the rows
            // reserved above; the array lets index i give both the table row and the label name.
            var licenceList = _licenceFileManager.ProductLicences.Where(l => l.Value.IsCurrent).ToArray();
            for (var i = 0; i < licenceList.Length; i++)
            {
                var product = licenceList[i];
                // k is the column index, and each switch case fills one column.
                for (var k = 0; k < 5; k++)
                {
                    var labelData = new Label
                                         {
                                             Dock = DockStyle.Fill,
                                             Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0))),
                                             Location = new Point(0, 0),
                                             Margin = new Padding(6, 0, 3, 0),
                                             Name = string.Format("labelProductHeader{0}{1}", i, k),
                                             Size = new Size(100, 15),
                                             TabIndex = 0
                                         };
                    switch (k)
                    {
                        case 0:
                            // The display name comes from a static lookup on the product number,
                            // not from the dictionary key.
                            labelData.Text = LicenceFileManager.GetProductName(product.Value.ProductNumber);
                            break;
                        case 1:
                            labelData.Text = product.Value.IsCurrent ? "Active" : "Disabled";
                            break;
                        case 2:
                            labelData.Text = product.Value.LicenceFeatures;
                            break;
                        case 3:
                            // Invariant culture keeps the number free of locale-specific
                            // formatting.
                            labelData.Text = product.Value.ConcurrentUsersAllowed.ToString(CultureInfo.InvariantCulture);
                            break;
                        case 4:
                            // A DaysAllowed of exactly 1 is shown as "Unlimited"; any other value
                            // is printed as its number.
                            labelData.Text = product.Value.DaysAllowed == 1 ? "Unlimited" : product.Value.DaysAllowed.ToString(CultureInfo.InvariantCulture);
                            break;
                    }
                    labelData.TextAlign = ContentAlignment.MiddleLeft;
                    // The row is i + 1 because row 0 holds the headers.
                    tableLayout.Controls.Add(labelData, k, i + 1);
                }
            }

            Controls.Add(tableLayout);

            // Places the button 15 pixels below the table; e.g. table Top 35 and Height 75 put the
            // button at 125.
            okButton.Top = tableLayout.Top + tableLayout.Height + 15;
            // Continuing the example, 125 plus the 23-pixel button plus 45 gives a form Height of
            // 193.
            Height = okButton.Top + okButton.Height + 45;
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            Close();
            // Dispose after Close releases the form's controls and fonts once the dialog is
            // dismissed.
            Dispose();
        }

        private void LicenceExamineLoad(object sender, EventArgs e)
        {
            LoadResourceStrings();
        }

        /// <summary>
        ///     Takes the translatable string values and assigns them to the controls.
        /// </summary>
        private void LoadResourceStrings()
        {
            // Load runs after InitializeComponent, so these resource strings replace the
            // designer's English title and button text.
            Text = Resources.ExamineLicences;
            okButton.Text = Resources.OkButton;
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
            okButton = new Button();
            labelHeader = new Label();
            SuspendLayout();
            // 
            // OkButton
            // 
            okButton.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            okButton.Location = new Point(665, 238);
            okButton.Name = "OkButton";
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 0;
            okButton.Text = "Ok";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += ButtonOkClick;
            //
            // labelHeader
            // 
            labelHeader.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            labelHeader.Location = new Point(12, 9);
            labelHeader.Name = "labelHeader";
            labelHeader.Size = new Size(137, 18);
            labelHeader.TabIndex = 0;
            labelHeader.Text = "Licences available:";
            // 
            // LicenceExamine
            // 
            AutoScaleDimensions = new SizeF(7, 15);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(757, 273);
            ControlBox = false;
            Controls.Add(labelHeader);
            Controls.Add(okButton);
            Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "LicenceExamine";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Examine Licences";
            Load += LicenceExamineLoad;
            ResumeLayout(false);
        }

        #endregion
    }
}
