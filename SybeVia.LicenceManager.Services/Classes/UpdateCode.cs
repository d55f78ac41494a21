/*
 * Decrypts an update code and splits it into a reference code and product segments. It records a
 * transfer authentication code when the code ends in "T". For example, a decrypted
 * "?123X5D30X2FTE" gives reference "123" and segments "5D30" and "2FTE", each parsed by
 * ProductUpdate.
 */
using System.Collections.Generic;
using System.Globalization;
using SybeVia.Aspects.Cryptography;
using SybeVia.Aspects.Cryptography.Enumerations;

namespace SybeVia.LicenceManager.Services.Classes
{
    public class UpdateCode
    {
        private readonly string[] _elements;
        private readonly string _updateCode;

        public UpdateCode(string updateCode)
        {
            this.ProductUpdates = new List<ProductUpdate>();
            this._updateCode = LicenceCryptography.Operation(updateCode, 2, CryptographyOperation.Decrypt);

            if (this._updateCode.EndsWith("T"))
            {
                // The authentication code is computed from the full string, including the trailing
                // "T", before that "T" is removed.
                this.TransferAuthCode = LicenceFileManager.GenerateAuthCode(this._updateCode);
                this._updateCode = this._updateCode.Substring(0, this._updateCode.Length - 1);
            }

            if (this._updateCode.EndsWith('X'.ToString(CultureInfo.InvariantCulture)))
            {
                // A trailing "X" is dropped so the split does not yield an empty last segment,
                // which ProductUpdate could not parse.
                this._updateCode = this._updateCode.Substring(0, this._updateCode.Length - 1);
            }

            this._elements = this._updateCode.Split('X');
            // The first character of the first element is skipped; the rest must equal
            // LicenceFileManager.ReferenceCode for the update to be accepted.
            this.ReferenceCode = this._elements[0].Substring(1);

            for (int index = 1; index < this._elements.Length; ++index)
            {
                var productUpdate = new ProductUpdate(this._elements[index]);
                this.ProductUpdates.Add(productUpdate);
            }
        }

        #region Public Properties

        public bool IsTransfer { get; set; }

        public List<ProductUpdate> ProductUpdates { get; private set; }

        public string ReferenceCode { get; private set; }

        public long TransferAuthCode { get; private set; }

        #endregion
    }
}
