/*
 * Two small helpers: a decimal digit sum, and a string extension that cuts text at its first NUL
 * character.
 */
using System;

namespace SybeVia.LicenceManager.Services.Utilities
{
    public static class HelperMethods
    {
        #region Class Methods

        /// <summary>
        /// Adds decimal digits by repeated remainder and division by 10, so 1234 gives 10 and 0
        /// gives 0.
        /// </summary>
        public static long SumNumber( long number )
        {
            long sum = 0;

            while ( number != 0 )
            {
                sum = sum + (number % 10);
                number = number / 10;
            }
            return sum;
        }

        /// <summary>
        /// Null or empty input is returned unchanged; "AB\0CD" becomes "AB".
        /// </summary>
        public static string TruncateAtNull( this string input )
        {
            if ( (!string.IsNullOrEmpty( input )) )
            {
                var delimiter = Convert.ToChar( 0 );
                var endIndex = input.IndexOf( delimiter );

                if ( (endIndex != -1) )
                {
                    return input.Substring( 0, endIndex );
                }
            }

            return input;
        }

        #endregion
    }
}
