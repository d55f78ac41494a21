/*
 * Holds per-client receive state: the socket, the client's number and a fresh 1024-byte buffer for
 * incoming data.
 */
using System.Net.Sockets;

namespace SybeVia.LicenceManager.Services.Classes
{
    public class SocketPacket
    {
        private const int BufferSize = 1024;

        public SocketPacket(Socket socket, int clientNumber)
        {
            this.CurrentSocket = socket;
            this.ClientNumber = clientNumber;
            this.DataBuffer = new byte[BufferSize];
        }

        public int ClientNumber { get; private set; }

        public Socket CurrentSocket { get; private set; }

        public byte[] DataBuffer { get; private set; }
    }
}
