/*
 * Detects a fixed seven-key sequence typed one key at a time, keeping progress in a static offset
 * shared by all callers.
 */
using System.Windows.Forms;

namespace SybeVia.LicenceManager.Services.Utilities
{
    public static class KonamiSequence
    {
        #region Fields

        private static readonly Keys[] Code;
        private static readonly int Length;
        private static readonly int Target;
        private static int offset;

        #endregion

        #region Constructors and Destructors

        static KonamiSequence()
        {
            Code = new[]
                   {
                       Keys.D, Keys.Q, Keys.D, Keys.Q, Keys.Space, Keys.Space, Keys.Space
                   };
            // Length is the last index and Target the key count, so a match completes once offset
            // passes the last index.
            Length = Code.Length - 1;
            Target = Code.Length;
        }

        #endregion

        #region Class Methods

        public static bool IsCompletedBy( Keys key )
        {
            // Wrapping by Target clears progress after a completed match, so the next key starts a
            // new attempt.
            offset = offset % Target;

            if ( key == Code[ offset ] )
            {
                offset++;
            }
            else if ( key == Code[ 0 ] )
            {
                // A mismatched key that equals the first code key restarts progress: D after D,Q,D
                // leaves offset at 1.
                offset = 1;
            }

            return offset > Length;
        }

        #endregion
    }
}
