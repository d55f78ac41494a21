/*
 * Reads Windows machine details: a special-folder path through a shell32 call, and a volume serial
 * number through WMI. GetDriveSerialNumber takes the root of the given path, trims it to a device
 * id such as "C:", queries that logical disk and parses its hexadecimal serial into a uint. Any
 * failure along the way is rethrown as an ApplicationException carrying the original message.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Management;
using System.IO;

namespace SybeVia.LicenceManager.Services.Utilities
{
    public static class HardwareInfo
    {
        #region Shell Functions

        [DllImport( "shell32.dll" )]
        private static extern bool SHGetSpecialFolderPath( IntPtr hwndOwner, [Out] StringBuilder lpszPath, int folder, bool create );

        #endregion

        #region Class Properties

        public static string SystemDirectory
        {
            get
            {
                var allUserPath = new StringBuilder( 260 ); //MAX_PATH=260
                // Passing false for create means the folder is only looked up and never created.
                SHGetSpecialFolderPath( IntPtr.Zero, allUserPath, 0x0029 /* CSIDL_SYSTEMX86 */, false );

                return allUserPath.ToString();
            }
        }

        #endregion

        #region Class Methods

        public static uint GetDriveSerialNumber( string filePath )
        {
            try
            {
                var hdRoots = Path.GetPathRoot( filePath );

                // GetPathRoot turns "C:\data\x.lic" into "C:\"; the trailing backslash is removed
                // because the WMI device id is "C:".
                if ( (hdRoots != null) && (hdRoots.EndsWith( "\\" )) )
                {
                    hdRoots = hdRoots.Substring( 0, (hdRoots.Length - 1) );
                }

                var disk = new ManagementObject( $"win32_logicaldisk.deviceid=\"{hdRoots}\"" );
                disk.Get();

                // Parsing as int and then casting keeps all 32 bits, so "FFFFFFFF" parses to -1
                // and the cast turns that into 4294967295.
                var volumeSerial = (uint) int.Parse( disk[ "VolumeSerialNumber" ].ToString(), System.Globalization.NumberStyles.HexNumber );

                return volumeSerial;
            }
            catch ( Exception ex )
            {
                // Only the message text is kept; the caught exception is not attached as the inner
                // exception.
                throw new ApplicationException( $"Failed to identify volume information. System error message is: {ex.Message}" );
            }
        }

        #endregion
    }
}
