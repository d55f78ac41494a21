/*
 * Asks a licence server over TCP which features of one product this client may use. Validate opens
 * a new socket on each call, and Connect reads the server's greeting. SendReceive then sends the
 * product request and, if the product is accepted, the feature request. Every reply passes through
 * Receive, which reads into the shared receive buffer and cuts the text at the first zero
 * character. The socket and both buffers are instance fields, so all calls on one instance share
 * them.
 */
namespace SybeVia.Aspects.Licensing
{
    using System;
    using System.Linq;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using Configuration.Interfaces;
    using SybeVia.Aspects.Licensing.Contracts.Enumerations;
    using SybeVia.Aspects.Licensing.Contracts.Interfaces;
    using SybeVia.Aspects.Licensing.Contracts.Structures;
    using SybeVia.Aspects.Licensing.Managers;
    using SybeVia.Aspects.Logging;

    using Configuration;

    /// <summary>
    /// Validate the client's licence agaisnt the licence server
    /// </summary>
    public sealed class LicenceValidator : ILicenceValidator
    {
        /// <summary>
        /// Each reply is read into at most these 256 bytes. The buffer is cleared before every
        /// read, so bytes left from a longer earlier reply never show up in a shorter one.
        /// </summary>
        private readonly byte[] receiveBuffer = new byte[256];
        private readonly ProductManager productManager;

        /// Initializes a new instance of the <see cref="LicenceValidator"/> class.
        public LicenceValidator()
        {
            // All instances share the one product catalogue, which is built on first use.
            this.productManager = ProductManager.Value;
        }

        /// <summary>
        /// ExecutionAndPublication makes the configurator run only once, even when several threads
        /// make their first connection at the same time.
        /// </summary>
        private static readonly Lazy<ILicenceConfiguration> LicenceConfig = new Lazy<ILicenceConfiguration>(GlobalConfigurator.GetConfigurator<ILicenceConfiguration>, LazyThreadSafetyMode.ExecutionAndPublication);

        private static readonly Lazy<ProductManager> ProductManager = new Lazy<ProductManager>(() => new ProductManager(), LazyThreadSafetyMode.ExecutionAndPublication);

        private Socket mainSocket;

        private byte[] sendBuffer;

        /// <summary>
        /// Validate the client's licence agaisnt the licence server
        /// </summary>
        /// <param name="productType">The product type.</param>
        /// <returns>
        /// Licence object containing a list of component licence key
        /// </returns>
        public LicenceData Validate(ProductType productType)
        {
            // First throws when the product type is not in the catalogue. This line runs before
            // the try, so that exception reaches the caller instead of the log.
            var product = this.productManager.Products.First(p => p.Id == productType);
            // If an exception is caught below, this result is returned with ResponseCode never
            // set.
            LicenceData result = new LicenceData();

            try
            {
                this.mainSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                this.mainSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

                // Connect returns true only when the server's greeting is exactly "TDVALID999".
                if (this.Connect())
                {
                    // The request is "C" followed by the numeric enum value, so a product type
                    // whose value is 3 sends "C3".
                    var response = this.SendReceive("C" + ((int)productType));
                    if (response == "TDLICOK")
                    {
                        // The feature request "B" is sent only after the server has accepted the
                        // product.
                        response = this.SendReceive("B");
                        if (!response.StartsWith("TDF"))
                        {
                            result.ResponseCode = "TDNOTFOUND";
                        }
                        else
                        {
                            var features = response.Substring("TDF".Length);
                            // Each character after "TDF" is looked up among this product's
                            // features. For Toolkit, the reply "TDFTE" leaves "TE", which maps to
                            // Tools and Batch Engine. A character with no matching feature adds a
                            // null entry to the list.
                            result.Features = features.Select(featureCode => product.Features.FirstOrDefault(f => f.Code == featureCode)).ToList();
                            result.ResponseCode = "TDLICOK";
                        }
                    }
                    else
                    {
                        // Any other non-empty reply is passed through as the response code. An
                        // empty reply becomes "TDNOTFOUND".
                        result.ResponseCode = string.IsNullOrEmpty(response) ? "TDNOTFOUND" : response;
                    }
                }
                else
                {
                    result.ResponseCode = "TDNOCONNECT";
                }
            }
            catch (Exception ex)
            {
                TraceLogger.WriteLogEntry(ex.Message, "LicenceLog");
            }
            finally
            {
                // Runs on every path, so the socket is closed even after a failure. Shutdown is
                // called only while connected, because it throws on a socket that is not
                // connected.
                if (this.mainSocket != null)
                {
                    if (this.mainSocket.Connected)
                    {
                        this.mainSocket.Shutdown(SocketShutdown.Both);
                    }

                    this.mainSocket.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Replies are decoded from a zero-filled buffer, so they carry trailing NUL characters.
        /// The text is cut at the first one, so "OK\0\0" becomes "OK". A null or empty input is
        /// returned unchanged.
        /// </summary>
        private static string TruncateAtNull(string input)
        {
            if (!string.IsNullOrEmpty(input))
            {
                var delimiter = Convert.ToChar(0);
                var endIndex = input.IndexOf(delimiter);
                if (endIndex != -1)
                {
                    return input.Substring(0, endIndex);
                }
            }

            return input;
        }

        private bool Connect()
        {
            try
            {
                string serverHost = LicenceConfig.Value.LicenceServerName;
                var serverPort = LicenceConfig.Value.LicenceServerPort;

                // When the host or the port is missing, the method returns false without using the
                // socket.
                if (!string.IsNullOrEmpty(serverHost) && serverPort.HasValue)
                {
                    this.mainSocket.Connect(serverHost, serverPort.Value);
                    // Poll waits 10 microseconds for the socket to be writable. The result only
                    // decides whether the connection is logged.
                    var pollingResult = this.mainSocket.Poll(10, SelectMode.SelectWrite);

                    if (pollingResult)
                    {
                        TraceLogger.WriteLogEntry(string.Format("Client connected to {0} on port {1}", serverHost, serverPort), "LicenceLog");
                    }

                    // The server speaks first once the connection is made.
                    return ("TDVALID999" == this.Receive());
                }
            }
            catch (SocketException ex)
            {
                TraceLogger.WriteLogEntry(ex.Message, "LicenceLog");
            }

            // Socket errors are logged and reported as a failed connection. Other exceptions reach
            // the catch in Validate.
            return false;
        }

        private string Receive()
        {
            // The fixed 150 ms pause gives the server time to reply, because the read size below
            // is the number of bytes already waiting.
            Thread.Sleep(150);
            Array.Clear(this.receiveBuffer, 0, this.receiveBuffer.Length);
            var bytesReceived = this.mainSocket.Receive(this.receiveBuffer, this.mainSocket.Available, SocketFlags.None);
            if (bytesReceived > 0)
            {
                var result = TruncateAtNull(Encoding.UTF8.GetString(this.receiveBuffer));
                TraceLogger.WriteLogEntry(string.Format("Client received: {0}", result), "LicenceLog");
                return result;
            }

            return string.Empty;
        }

        private string SendReceive(string request)
        {
            // Write data to log.
            TraceLogger.WriteLogEntry(string.Format("Client sending: {0}", request), "LicenceLog");

            // Requests are encoded as ASCII, while replies are decoded as UTF-8.
            this.sendBuffer = Encoding.ASCII.GetBytes(request);

            this.mainSocket.Send(this.sendBuffer, this.sendBuffer.Length, SocketFlags.None);

            return this.Receive();
        }
    }
}
