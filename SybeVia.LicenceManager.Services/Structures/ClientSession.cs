/*
 * Mutable per-client record that pairs a socket with a handle, two product codes and a transaction
 * flag. Being a struct, it is copied on assignment, so changes made to a copy do not reach the
 * original.
 */
using System.Net.Sockets;

namespace SybeVia.LicenceManager.Services.Structures
{
    public struct ClientSession
    {
        #region Fields

        public int ClientHandle
        {
            get;
            set;
        }

        public int CountedProductCode
        {
            get;
            set;
        }

        public bool InTransaction
        {
            get;
            set;
        }

        public int ProductCode
        {
            get;
            set;
        }

        public Socket WorkerSocket
        {
            get;
            set;
        }

        #endregion
    }
}
