/*
 * Runs a TCP licence server behind a small Windows Forms window that starts, pauses and resets it.
 * The IsListening property is the single switch: setting it opens or closes the listening socket,
 * swaps the Start and Pause buttons, enables the licence menus and updates the tray icon. Each
 * accepted client gets a session slot in sessionList and a receive loop (WaitForData,
 * OnDataReceived, ProcessClientRequest) that runs on socket callback threads. Replies depend on
 * the LicenceFileManager, and user counts shown in the text box are refreshed through
 * DisplayLicenceDetails, which moves the work onto the UI thread.
 */
namespace SybeVia.LicenceManager.Services.Forms
{
   using System;
   using System.Collections;
   using System.Configuration;
   using System.Diagnostics.CodeAnalysis;
   using System.Drawing;
   using System.Globalization;
   using System.IO;
   using System.Net;
   using System.Net.Sockets;
   using System.Text;
   using System.Threading;
   using System.Windows.Forms;
   using Classes;
   using Properties;
   using Structures;
   using Utilities;

   [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
   internal class LicenceControl : Form
   {
      /// <summary>
      /// Owner of the tray icon; its TrayIcon icon and text are changed here to reflect listening,
      /// stopped and error states.
      /// </summary>
      private readonly ApplicationController controllerInstance;

      private readonly LicenceFileManager licenceFileManager;
      private readonly int port;
      /// <summary>
      /// Synchronized because accept and receive callbacks add to and update it from pool threads.
      /// A client numbered n lives at index n - 1, and a disconnected client's slot is set to null
      /// rather than removed, so later slots never shift.
      /// </summary>
      private readonly ArrayList sessionList = ArrayList.Synchronized(new ArrayList());
      /// <summary>
      /// Incremented with Interlocked on each accept; the value after incrementing becomes the new
      /// client's 1-based client number.
      /// </summary>
      private int clientCount;
      private string helpLocation;
      private bool isListening;
      private Socket mainSocket;
      /// <summary>
      /// Created once by WaitForData and reused for every BeginReceive call.
      /// </summary>
      private AsyncCallback workerCallBack;

      private ToolStripMenuItem helpAboutMenu;
      private ToolStripMenuItem helpContentsMenu;
      private ToolStripMenuItem helpMenu;
      private Button hideButton;
      private ToolStripMenuItem licenceExamineMenu;
      private ToolStripMenuItem licenceMenu;
      private ToolStripMenuItem licenceTransferMenu;
      private ToolStripMenuItem licenceUpdateMenu;
      private TextBox licencesTextBox;
      private Button pauseButton;
      private Label portLabel;
      private TextBox portTextBox;
      private Button resetButton;
      private Button startButton;
      private MenuStrip stripMenu;

      /// <summary>
      /// Takes the port from the DefaultPortNumber app setting, then loads the licence files and
      /// goes online if they are valid. Any failure is shown as a fatal message instead of being
      /// thrown.
      /// </summary>
      public LicenceControl(ApplicationController controllerInstance)
      {
         this.InitializeComponent();
         this.HelpLocation = Application.StartupPath + @"\DqLicenceServer.chm";

         // TryParse leaves port at 0 for a missing or unparsable setting, so the check below
         // covers both cases as well as an explicit zero.
         int.TryParse(ConfigurationManager.AppSettings["DefaultPortNumber"], out this.port);
         if (this.port == 0)
         {
            this.port = 2174;
         }

         this.portTextBox.Text = this.port.ToString(CultureInfo.InvariantCulture);

         this.controllerInstance = controllerInstance;


         try
         {
            this.licenceFileManager = new LicenceFileManager();

            if (!this.licenceFileManager.IsValid)
            {
               this.StopListening();
               this.UpdateLicencesTextBox("No valid and accessible licences could be found. Please contact your system administrator.", true);
            }
            else
            {
               this.IsListening = true;
            }
         }
         catch (Exception e)
         {
            this.UpdateLicencesTextBox(e.Message, true);
            // isListening is still false here, so this assignment changes nothing and the setter's
            // tray-icon code, which reads licenceFileManager, does not run.
            this.IsListening = false;
         }
      }

      /// <summary>
      /// Stores the path only if the file exists; otherwise it stores an empty string and disables
      /// the Contents menu, which HelpContentsMenuClick relies on.
      /// </summary>
      private string HelpLocation
      {
         get { return this.helpLocation; }

         set
         {
            if (File.Exists(value))
            {
               this.helpLocation = value;
               this.helpContentsMenu.Enabled = true;
            }
            else
            {
               this.helpLocation = string.Empty;
               this.helpContentsMenu.Enabled = false;
            }
         }
      }

      private bool IsListening
      {
         get { return this.isListening; }

         set
         {
            // Re-assigning the current value does nothing, so sockets are never opened or closed
            // twice. Because of this, the assignment in LicenceControlLoad only acts if the state
            // differs from what the constructor set.
            if (this.isListening != value)
            {
               this.isListening = value;
               this.startButton.Enabled = !value;
               this.startButton.Visible = !value;
               this.pauseButton.Enabled = value;
               this.pauseButton.Visible = value;

               this.licenceUpdateMenu.Enabled = !value;
               this.licenceTransferMenu.Enabled = !value;

               this.portTextBox.ReadOnly = value;
               this.portTextBox.Enabled = !value;

               if (value)
               {
                  // The warning variant of the icon is chosen when more than one licence file is
                  // loaded; for example, two files give OnlineWarning.
                  this.controllerInstance.TrayIcon.Icon = this.licenceFileManager.LicenceFiles.Count > 1 ? Resources.OnlineWarning : Resources.Online;
                  this.controllerInstance.TrayIcon.Text = "SybeVia Licence Manager - Online";

                  this.DisplayLicenceDetails();
                  this.StartListening();
               }
               else
               {
                  this.StopListening();

                  this.controllerInstance.TrayIcon.Icon = this.licenceFileManager.LicenceFiles.Count > 1 ? Resources.OfflineWarning : Resources.Offline;
                  this.controllerInstance.TrayIcon.Text = "SybeVia Licence Manager - Offline";
               }
            }
         }
      }

      protected override void OnLoad(EventArgs e)
      {
         this.ShowInTaskbar = false;

         base.OnLoad(e);
      }

      /// <summary>
      /// Releases the seat the client was counted against, refreshes the display, closes the
      /// client's socket and empties its slot so the client number is not reused for a lookup.
      /// </summary>
      private void DisconnectClient(int clientNumber)
      {
         var clientSession = (ClientSession)this.sessionList[clientNumber - 1];
         int productCode = clientSession.CountedProductCode;

         this.licenceFileManager.DecrementUserCount(productCode);
         this.DisplayLicenceDetails();

         if (clientSession.WorkerSocket != null)
         {
            clientSession.WorkerSocket.Close();
         }

         // Nulling instead of removing keeps every other client's index equal to its number minus
         // one.
         this.sessionList[clientNumber - 1] = null;
      }

      /// <summary>
      /// Can be called from socket callback threads; there the update is posted to the UI thread
      /// with BeginInvoke and runs later, without waiting for it.
      /// </summary>
      private void DisplayLicenceDetails()
      {
         if (this.InvokeRequired)
         {
            this.licencesTextBox.BeginInvoke(new UpdateDetailsCallback(this.OnUpdateDetails));
         }
         else
         {
            this.OnUpdateDetails();
         }
      }

      private void HelpAboutMenuClick(object sender, EventArgs e)
      {
         var form = new AboutBox { ShowInTaskbar = false };
         form.ShowDialog();
      }

      private void HelpContentsMenuClick(object sender, EventArgs e)
      {
         if (!string.IsNullOrEmpty(this.HelpLocation))
         {
            Help.ShowHelp(this, this.HelpLocation);
         }
      }

      private void HideFormButtonClick(object sender, EventArgs e)
      {
         this.Hide();
      }

      /// <summary>
      /// Feeds every released key to KonamiSequence.IsCompletedBy and opens the DebugInfo dialog
      /// when it returns true. KeyPreview on the form lets it see keys before the focused control
      /// does.
      /// </summary>
      private void LicenceControlKeyUp(object sender, KeyEventArgs e)
      {
         if (KonamiSequence.IsCompletedBy(e.KeyCode))
         {
            new DebugInfo(this.licenceFileManager).ShowDialog();
         }

         // Every key release is marked handled, not only the ones that complete the sequence.
         e.Handled = true;
      }

      private void LicenceControlLoad(object sender, EventArgs e)
      {
         this.LoadResourceStrings();
         // A null manager means construction failed, so the result is false and the form stays
         // offline.
         this.IsListening = this.licenceFileManager != null && this.licenceFileManager.IsValid;

         this.SetFeatureToAllControls(this.Controls);
      }

      /// <summary>
      /// Walks the whole control tree recursively so that every nested control, not just top-level
      /// ones, hooks ControlPreviewKeyDown.
      /// </summary>
      private void SetFeatureToAllControls(IEnumerable controls)
      {
         if (controls != null)
         {
            foreach (Control control in controls)
            {
               control.PreviewKeyDown += this.ControlPreviewKeyDown;

               this.SetFeatureToAllControls(control.Controls);
            }
         }
      }

      /// <summary>
      /// Marking arrow keys as input keys stops WinForms from using them for focus navigation, so
      /// they reach the form's KeyUp handler.
      /// </summary>
      private void ControlPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
      {
         if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
         {
            e.IsInputKey = true;
         }
      }

      private void LicenceExamineMenuClick(object sender, EventArgs e)
      {
         var form = new LicenceExamine(this.licenceFileManager) { Owner = this, ShowInTaskbar = false };
         form.ShowDialog();
      }

      private void LicenceTransferMenuClick(object sender, EventArgs e)
      {
         var form = new LicenceTransferOut(this.licenceFileManager) { Owner = this, ShowInTaskbar = false };
         form.ShowDialog();
      }

      private void LicenceUpdateMenuClick(object sender, EventArgs e)
      {
         var form = new LicenceUpdate(this.licenceFileManager) { Owner = this, ShowInTaskbar = false };
         form.ShowDialog();
      }

      private void LoadResourceStrings()
      {
         this.Text = string.Format("SybeVia {0} v{1}", Resources.ApplicationName, Application.ProductVersion);

         this.licenceMenu.Text = Resources.LicenceMenu;
         this.licenceUpdateMenu.Text = Resources.LicenceUpdateMenu;
         this.licenceExamineMenu.Text = Resources.LicenceExamineMenu;
         this.licenceTransferMenu.Text = Resources.LicenceTransferMenu;
         this.helpMenu.Text = Resources.HelpMenu;
         this.helpContentsMenu.Text = Resources.HelpContentsMenu;
         this.helpAboutMenu.Text = Resources.HelpAboutMenu;

         this.startButton.Text = Resources.StartButton;
         this.pauseButton.Text = Resources.PauseButton;
         this.resetButton.Text = Resources.ResetButton;
         this.hideButton.Text = Resources.HideButton;
      }

      /// <summary>
      /// Runs on a pool thread for each accepted connection: it registers a session, sends the
      /// greeting, starts that client's receive loop and then re-arms the accept so the next client
      /// can connect.
      /// </summary>
      private void OnClientConnect(IAsyncResult result)
      {
         try
         {
            Socket clientSocket = this.mainSocket.EndAccept(result);

            Interlocked.Increment(ref this.clientCount);

            // Appended at index clientCount - 1. The list is never shrunk, so the n-th accepted
            // client sits at index n - 1.
            var session = new ClientSession { ClientHandle = clientSocket.Handle.ToInt32(), WorkerSocket = clientSocket };
            this.sessionList.Add(session);

            // The greeting goes out before the first receive is posted, so the client gets it
            // before any request is read.
            this.SendResponseToClient("TDVALID999", this.clientCount);
            this.WaitForData(clientSocket, this.clientCount);

            // Each completed accept posts the next one. Closing mainSocket in StopListening ends
            // this chain through the ObjectDisposedException below.
            this.mainSocket.BeginAccept(this.OnClientConnect, null);
         }
         catch (ObjectDisposedException)
         {
            // here to stop infinite loop when listen calls exit
         }
         catch (SocketException exception)
         {
            MessageBox.Show(exception.Message);
         }
      }

      /// <summary>
      /// Completes one receive for a client, decodes it, answers it and posts the next receive. A
      /// client's loop ends when it disconnects or when an exception is caught here.
      /// </summary>
      private void OnDataReceived(IAsyncResult asyncResult)
      {
         var socketData = (SocketPacket)asyncResult.AsyncState;

         try
         {
            int bytesReceived = socketData.CurrentSocket.EndReceive(asyncResult);
            // One more character than the bytes received, so the decoded text is followed by a
            // null character; the result is then passed through HelperMethods.TruncateAtNull.
            var chars = new char[bytesReceived + 1];

            System.Text.Decoder characterDecoder = Encoding.UTF8.GetDecoder();
            characterDecoder.GetChars(socketData.DataBuffer, 0, bytesReceived, chars, 0);
            string receivedData = HelperMethods.TruncateAtNull(new string(chars));

            // An empty request is taken as the client having gone, and its counted seat is
            // released.
            if (string.IsNullOrEmpty(receivedData))
            {
               this.DisconnectClient(socketData.ClientNumber);
            }
            else
            {
               string responseData = this.ProcessClientRequest(receivedData, socketData.ClientNumber);

               if (!string.IsNullOrEmpty(responseData))
               {
                  byte[] responseToClient = Encoding.ASCII.GetBytes(responseData);
                  socketData.CurrentSocket.Send(responseToClient);
               }

               this.WaitForData(socketData.CurrentSocket, socketData.ClientNumber);
            }
         }
         catch (SocketException exception)
         {
            // Only a connection reset releases the session. Other socket errors end this client's
            // receive loop without releasing its seat.
            if (exception.SocketErrorCode == SocketError.ConnectionReset)
            {
               this.DisconnectClient(socketData.ClientNumber);
            }
         }
         catch (Exception)
         {
         }
      }

      /// <summary>
      /// Goes offline first, closing all sockets, then checks licence expiry and writes the licence
      /// file. Exceptions are left to the calling button handler.
      /// </summary>
      private void OnServerPause()
      {
         this.IsListening = false;
         this.licenceFileManager.CheckLicenceExpiry();
         this.licenceFileManager.WriteFile();
      }

      /// <summary>
      /// Only checks that the port box is not empty. The port used by StartListening is the value
      /// read in the constructor.
      /// </summary>
      private void OnServerStart()
      {
         try
         {
            if (this.portTextBox.Text == string.Empty)
            {
               MessageBox.Show("Please enter a Port Number");
            }
            else
            {
               this.licenceFileManager.ValidateLicenceFile();

               this.DisplayLicenceDetails();
               this.IsListening = true;
            }
         }
         catch (SocketException exception)
         {
            MessageBox.Show(exception.Message);
         }
      }

      /// <summary>
      /// Builds one line per product licence as name, tab, current users, slash, allowed users; for
      /// example, 3 of 10 users gives "Name\t3/10".
      /// </summary>
      private void OnUpdateDetails()
      {
         if (this.licenceFileManager.IsValid)
         {
            string updateString = string.Empty;
            foreach (var productLicence in this.licenceFileManager.ProductLicences)
            {
               updateString += string.Format("{0}\t{1}/{2}{3}", LicenceFileManager.GetProductName(productLicence.Value.ProductNumber), productLicence.Value.ConcurrentUserCount, productLicence.Value.ConcurrentUsersAllowed, Environment.NewLine);
            }

            this.UpdateLicencesTextBox(updateString);
         }
         else
         {
            this.UpdateLicencesTextBox("Invalid licence file!", true);
         }
      }

      private void PauseButtonClick(object sender, EventArgs e)
      {
         try
         {
            this.OnServerPause();
         }
         catch (UnauthorizedAccessException)
         {
            this.UpdateLicencesTextBox("No valid and accessible licences could be found. Please contact your system administrator.", true);
         }
         catch (Exception exception)
         {
            this.UpdateLicencesTextBox(exception.Message, true);
         }
      }
 
      /// <summary>
      /// Dispatches on the first character of the request and returns the text to send back,
      /// possibly empty. Product codes come from the second character, so only single digits 0 to 9
      /// can be named.
      /// </summary>
      private string ProcessClientRequest(string receivedData, int clientNumber)
      {
         var session = (ClientSession)this.sessionList[clientNumber - 1];
         int productCode = session.ProductCode;

         string response = string.Empty;
         switch (receivedData.Substring(0, 1))
         {
            // Uses the product code stored by an earlier C request; before any C it is the
            // session's initial ProductCode.
            case "B":
               string features = this.licenceFileManager.GetLicenceFeatures(productCode);
               response = string.Format("{0}{1}", "TDF", features);
               break;

            // Checks out a seat: for example "C3" sets the session's product to 3. If the product
            // is not found, an evaluation licence is added and checked again. Only a TDLICOK
            // result increments the user count.
            case "C":
               if (!int.TryParse(receivedData.Substring(1, 1), out productCode))
               {
                  response = "TDBADPROD";
               }
               else
               {
                  session.ProductCode = productCode;
                  response = this.licenceFileManager.ValidateLicence(productCode);

                  if (response == "TDNOTFOUND")
                  {
                     this.licenceFileManager.AddEvaluationLicence(productCode);
                     this.DisplayLicenceDetails();
                     response = this.licenceFileManager.ValidateLicence(productCode);
                  }

                  if (response == "TDLICOK")
                  {
                     this.licenceFileManager.IncrementUserCount(productCode);
                     // Recorded so DisconnectClient decrements the same product's count when the
                     // client leaves.
                     session.CountedProductCode = productCode;
                     this.DisplayLicenceDetails();
                  }
               }

               break;

            // Validates a product without storing it on the session or counting a user.
            case "F":
               if (!int.TryParse(receivedData.Substring(1, 1), out productCode))
               {
                  response = "TDBADPROD";
               }
               else
               {
                  response = this.licenceFileManager.ValidateLicence(productCode);
               }

               break;

            case "I":
               session.InTransaction = true;
               break;

            case "J":
               session.InTransaction = false;
               break;

            case "M":
               response = "TDV0";
               break;
         }

         // Writes the session back into its slot. If ClientSession is a value type, the cast above
         // yields a copy, and the changes would be lost without this line.
         this.sessionList[clientNumber - 1] = session;
         return response;
      }

      /// <summary>
      /// When online, pauses first, which saves the licence file and closes all sockets, and then
      /// starts again. When offline, it only starts.
      /// </summary>
      private void ResetButtonClick(object sender, EventArgs e)
      {
         try
         {
            if (this.IsListening)
            {
               this.OnServerPause();
            }

            this.OnServerStart();
         }
         catch (UnauthorizedAccessException)
         { 
            this.UpdateLicencesTextBox("No valid and accessible licences could be found. Please contact your system administrator.", true);
         }
         catch (Exception exception)
         {
            this.UpdateLicencesTextBox(exception.Message, true);
         }
      }

      /// <summary>
      /// Sends synchronously on the caller's thread, using the client number to find the socket in
      /// its session slot.
      /// </summary>
      private void SendResponseToClient(string response, int clientNumber)
      {
         var client = (ClientSession)this.sessionList[clientNumber - 1];
         Socket clientSocket = client.WorkerSocket;

         byte[] responseToClient = Encoding.ASCII.GetBytes(response);
         clientSocket.Send(responseToClient);
      }

      private void StartButtonClick(object sender, EventArgs e)
      {
         try
         {
            this.OnServerStart();
         }
         catch (UnauthorizedAccessException)
         {
            this.UpdateLicencesTextBox("No valid and accessible licences could be found. Please contact your system administrator.", true);
         }
         catch (Exception exception)
         {
            this.UpdateLicencesTextBox(exception.Message, true);
         }
      }

      /// <summary>
      /// Binds to every IPv4 address on the configured port, allows up to 100 pending connections
      /// and starts the accept chain handled by OnClientConnect.
      /// </summary>
      private void StartListening()
      {
         try
         {
            var serverAddress = new IPEndPoint(IPAddress.Any, this.port);

            this.mainSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // ReuseAddress lets the socket bind again to the same port after Pause or Reset has
            // closed the previous one.
            this.mainSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            this.mainSocket.Bind(serverAddress);
            this.mainSocket.Listen(100);
            this.mainSocket.BeginAccept(this.OnClientConnect, null);
         }
         catch (SocketException)
         {
         }
         catch (Exception)
         {
         }
      }

      /// <summary>
      /// Shuts down and closes every client socket still held, skipping null slots, and then closes
      /// the listening socket. The slots stay in the list, so new clients continue numbering from
      /// clientCount.
      /// </summary>
      private void StopListening()
      {
         if (this.sessionList != null && this.sessionList.Count > 0)
         {
            // The synchronized wrapper does not protect enumeration, so the list is locked on its
            // SyncRoot while it is being walked.
            lock (this.sessionList.SyncRoot)
            {
               foreach (object obj in this.sessionList)
               {
                  if (obj != null)
                  {
                     var session = (ClientSession)obj;
                     if (session.WorkerSocket != null)
                     {
                        session.WorkerSocket.Shutdown(SocketShutdown.Both);
                        session.WorkerSocket.Close();
                     }
                  }
               }
            }
         }

         if (this.mainSocket != null)
         {
            this.mainSocket.Close();
         }
      }

      /// <summary>
      /// Fatal messages turn the box red and switch the tray icon to the error state. Non-fatal
      /// ones only restore the background colour; the foreground colour set by a fatal message
      /// stays.
      /// </summary>
      private void UpdateLicencesTextBox(string message, bool fatal = false)
      {
         this.licencesTextBox.Text = message;
         if (fatal)
         {
            this.controllerInstance.TrayIcon.Icon = Resources.Invalid;
            this.controllerInstance.TrayIcon.Text = "SybeVia Licence Manager - Error Condition";

            this.licencesTextBox.BackColor = Color.IndianRed;
            this.licencesTextBox.ForeColor = Color.Black;
         }
         else
         {
            this.licencesTextBox.BackColor = SystemColors.Control;
         }
      }

      /// <summary>
      /// Posts one asynchronous receive for a client. The SocketPacket passed as state carries the
      /// socket, the client number and the buffer to OnDataReceived.
      /// </summary>
      private void WaitForData(Socket socket, int clientNumber)
      {
         try
         {
            if (this.workerCallBack == null)
            {
               this.workerCallBack = this.OnDataReceived;
            }

            var socketPacket = new SocketPacket(socket, clientNumber);
            socket.BeginReceive(socketPacket.DataBuffer, 0, socketPacket.DataBuffer.Length, SocketFlags.None, this.workerCallBack, socketPacket);
         }
         catch (SocketException exception)
         {
            MessageBox.Show(exception.Message);
         }
         catch (Exception exception)
         {
            MessageBox.Show(exception.Message);
         }
      }

      protected override void Dispose(bool disposing)
      {
         base.Dispose(disposing);
      }

      /// <summary>
      /// The Start and Pause buttons share one position, and only one is shown at a time once the
      /// IsListening setter runs. Start, Pause, and the Update and Transfer menus begin disabled
      /// until that setter enables them.
      /// </summary>
      private void InitializeComponent()
      {
         this.stripMenu = new MenuStrip();
         this.licenceMenu = new ToolStripMenuItem();
         this.licenceUpdateMenu = new ToolStripMenuItem();
         this.licenceExamineMenu = new ToolStripMenuItem();
         this.licenceTransferMenu = new ToolStripMenuItem();
         this.helpMenu = new ToolStripMenuItem();
         this.helpContentsMenu = new ToolStripMenuItem();
         this.helpAboutMenu = new ToolStripMenuItem();
         this.startButton = new Button();
         this.resetButton = new Button();
         this.licencesTextBox = new TextBox();
         this.pauseButton = new Button();
         this.portLabel = new Label();
         this.portTextBox = new TextBox();
         this.hideButton = new Button();
         this.stripMenu.SuspendLayout();
         this.SuspendLayout();

         // stripMenu
         this.stripMenu.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
         this.stripMenu.Items.AddRange(new ToolStripItem[] { this.licenceMenu, this.helpMenu });
         this.stripMenu.Location = new Point(0, 0);
         this.stripMenu.Name = "stripMenu";
         this.stripMenu.Padding = new Padding(7, 2, 0, 2);
         this.stripMenu.Size = new Size(348, 24);
         this.stripMenu.TabIndex = 0;
         this.stripMenu.Text = "menuStrip1";

         // licenceMenu
         this.licenceMenu.DropDownItems.AddRange(new ToolStripItem[] { this.licenceUpdateMenu, this.licenceExamineMenu, this.licenceTransferMenu });
         this.licenceMenu.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
         this.licenceMenu.Name = "licenceMenu";
         this.licenceMenu.Size = new Size(68, 20);
         this.licenceMenu.Text = "Licences";

         // licenceUpdateMenu
         this.licenceUpdateMenu.Enabled = false;
         this.licenceUpdateMenu.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
         this.licenceUpdateMenu.Name = "licenceUpdateMenu";
         this.licenceUpdateMenu.Size = new Size(132, 22);
         this.licenceUpdateMenu.Text = "Update...";
         this.licenceUpdateMenu.Click += this.LicenceUpdateMenuClick;

         // licenceExamineMenu
         this.licenceExamineMenu.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
         this.licenceExamineMenu.Name = "licenceExamineMenu";
         this.licenceExamineMenu.Size = new Size(132, 22);
         this.licenceExamineMenu.Text = "Examine...";
         this.licenceExamineMenu.Click += this.LicenceExamineMenuClick;

         // licenceTransferMenu
         this.licenceTransferMenu.Enabled = false;
         this.licenceTransferMenu.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
         this.licenceTransferMenu.Name = "licenceTransferMenu";
         this.licenceTransferMenu.Size = new Size(132, 22);
         this.licenceTransferMenu.Text = "Transfer...";
         this.licenceTransferMenu.Click += this.LicenceTransferMenuClick;

         // helpMenu
         this.helpMenu.DropDownItems.AddRange(new ToolStripItem[] { this.helpContentsMenu, this.helpAboutMenu });
         this.helpMenu.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
         this.helpMenu.Name = "helpMenu";
         this.helpMenu.Size = new Size(45, 20);
         this.helpMenu.Text = "Help";

         // helpContentsMenu
         this.helpContentsMenu.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
         this.helpContentsMenu.Name = "helpContentsMenu";
         this.helpContentsMenu.Size = new Size(122, 22);
         this.helpContentsMenu.Text = "Contents";
         this.helpContentsMenu.Click += this.HelpContentsMenuClick;

         // helpAboutMenu
         this.helpAboutMenu.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
         this.helpAboutMenu.Name = "helpAboutMenu";
         this.helpAboutMenu.Size = new Size(122, 22);
         this.helpAboutMenu.Text = "About...";
         this.helpAboutMenu.Click += this.HelpAboutMenuClick;

         // startButton
         this.startButton.Enabled = false;
         this.startButton.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
         this.startButton.Location = new Point(15, 31);
         this.startButton.Name = "startButton";
         this.startButton.Size = new Size(87, 27);
         this.startButton.TabIndex = 0;
         this.startButton.Text = "Start";
         this.startButton.UseVisualStyleBackColor = true;
         this.startButton.Click += this.StartButtonClick;

         // resetButton
         this.resetButton.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
         this.resetButton.Location = new Point(108, 31);
         this.resetButton.Name = "resetButton";
         this.resetButton.Size = new Size(87, 27);
         this.resetButton.TabIndex = 1;
         this.resetButton.Text = "Reset";
         this.resetButton.UseVisualStyleBackColor = true;
         this.resetButton.Click += this.ResetButtonClick;

         // licencesTextBox
         this.licencesTextBox.BackColor = SystemColors.Control;
         this.licencesTextBox.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
         this.licencesTextBox.Location = new Point(15, 64);
         this.licencesTextBox.Multiline = true;
         this.licencesTextBox.Name = "licencesTextBox";
         this.licencesTextBox.ReadOnly = true;
         this.licencesTextBox.Size = new Size(319, 152);
         this.licencesTextBox.TabIndex = 0;
         this.licencesTextBox.TabStop = false;

         // pauseButton
         this.pauseButton.Enabled = false;
         this.pauseButton.Location = new Point(15, 31);
         this.pauseButton.Name = "pauseButton";
         this.pauseButton.Size = new Size(87, 27);
         this.pauseButton.TabIndex = 1;
         this.pauseButton.Text = "Pause";
         this.pauseButton.UseVisualStyleBackColor = true;
         this.pauseButton.Click += this.PauseButtonClick;

         // portLabel
         this.portLabel.AutoSize = true;
         this.portLabel.Location = new Point(215, 37);
         this.portLabel.Name = "portLabel";
         this.portLabel.Size = new Size(32, 15);
         this.portLabel.TabIndex = 0;
         this.portLabel.Text = "Port:";

         // portTextBox
         this.portTextBox.Location = new Point(254, 34);
         this.portTextBox.Name = "portTextBox";
         this.portTextBox.Size = new Size(80, 21);
         this.portTextBox.TabIndex = 2;

         // hideButton
         this.hideButton.Location = new Point(247, 226);
         this.hideButton.Name = "hideButton";
         this.hideButton.Size = new Size(87, 27);
         this.hideButton.TabIndex = 3;
         this.hideButton.Text = "Hide";
         this.hideButton.UseVisualStyleBackColor = true;
         this.hideButton.Click += this.HideFormButtonClick;

         // LicenceControl
         this.AutoScaleDimensions = new SizeF(7F, 15F);
         this.AutoScaleMode = AutoScaleMode.Font;
         this.ClientSize = new Size(348, 265);
         this.ControlBox = false;
         this.Controls.Add(this.hideButton);
         this.Controls.Add(this.portTextBox);
         this.Controls.Add(this.portLabel);
         this.Controls.Add(this.startButton);
         this.Controls.Add(this.licencesTextBox);
         this.Controls.Add(this.resetButton);
         this.Controls.Add(this.stripMenu);
         this.Controls.Add(this.pauseButton);
         this.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
         this.FormBorderStyle = FormBorderStyle.FixedDialog;
         this.KeyPreview = true;
         this.MainMenuStrip = this.stripMenu;
         this.MaximizeBox = false;
         this.Name = "LicenceControl";
         this.StartPosition = FormStartPosition.CenterScreen;
         this.Text = "SybeVia Licence Manager";
         this.Load += this.LicenceControlLoad;
         this.KeyUp += this.LicenceControlKeyUp;
         this.stripMenu.ResumeLayout(false);
         this.stripMenu.PerformLayout();
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      #region Nested type: UpdateDetailsCallback

      /// <summary>
      /// Signature used to post OnUpdateDetails to the UI thread from DisplayLicenceDetails.
      /// </summary>
      private delegate void UpdateDetailsCallback();

      #endregion
   }
}
