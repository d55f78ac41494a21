/*
 * Parses one product segment of a decrypted update code. The first character is the product code,
 * and the rest is a set of commands separated by "Z", each a one-letter key followed by its value.
 * For example, "5D30ZU3Y" becomes product 5 with commands D = "30" and U = "3".
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SybeVia.LicenceManager.Services.Classes
{
    public class ProductUpdate
    {
        private readonly string _productUpdate;

        public ProductUpdate(string productUpdate)
        {
            this.Commands = new Dictionary<string, string>();

            this._productUpdate = productUpdate;

            // An optional trailing "Y" is removed before parsing.
            if (this._productUpdate.EndsWith('Y'.ToString(CultureInfo.InvariantCulture)))
            {
                this._productUpdate = this._productUpdate.Substring(0, this._productUpdate.Length - 1);
            }

            // Only a single digit is read, so product codes run from 0 to 9.
            this.ProductCode = Convert.ToInt32(this._productUpdate.Substring(0, 1));
            this._productUpdate = this._productUpdate.Substring(1);

            foreach (var commandPair in this._productUpdate.Split("Z".ToCharArray()))
            {
                string commandKey = commandPair.Substring(0, 1);
                string commandValue = commandPair.Substring(1);
                // Dictionary.Add throws if the same command letter appears twice in one segment.
                this.Commands.Add(commandKey, commandValue);
            }
        }

        public Dictionary<string, string> Commands { get; private set; }

        public int ProductCode { get; private set; }
    }
}
