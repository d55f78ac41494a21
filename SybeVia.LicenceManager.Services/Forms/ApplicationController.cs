/*
 * Runs the licence manager as a single-instance tray application with a hidden form. Main takes a
 * named mutex and, only when it is newly created, builds the controller and runs the message loop
 * on it. The tray icon's Show item and double-click both open the LicenceControl that OnLoad
 * creates, while Exit ends the loop so Main can return. Dispose removes the tray icon and menu
 * when the form is torn down.
 */
namespace SybeVia.LicenceManager.Services.Forms
{
    using System;
    using System.Threading;
    using System.Windows.Forms;
    #region ApplicationController class
    public class ApplicationController : Form
    {
        private LicenceControl licenceControl;
        #region ApplicationController() method
        private ApplicationController()
        {
            InitializeComponent();

            TrayMenu = new ContextMenu();
            // Show and Exit route through OnShow and OnExit; OnShow also handles a double-click on
            // the icon.
            TrayMenu.MenuItems.Add("Show", OnShow);
            TrayMenu.MenuItems.Add("Exit", OnExit);

            // The icon is made visible here because the form itself never appears: OnLoad hides it
            // and keeps it out of the taskbar.
            TrayIcon = new NotifyIcon { Text = "SybeVia Licence Manager", Icon = Properties.Resources.Invalid, ContextMenu = TrayMenu, Visible = true };
            TrayIcon.DoubleClick += OnShow;
        }
        #endregion ApplicationController() method
        #region TrayIcon property
        public NotifyIcon TrayIcon { get; private set; }
        #endregion TrayIcon property
        #region TrayMenu property
        private ContextMenu TrayMenu { get; set; }
        #endregion TrayMenu property
        #region Main() method
        [STAThread]
        public static void Main()
        {
            // A failure outside the inner try, such as creating the mutex, ends Main without any
            // message.
            try
            {
                // With initiallyOwned set to true, newMutex comes back false when another process
                // already holds a mutex with this name, so a second launch falls through and exits
                // without showing anything.
                var mutex = new Mutex(true, "LicenceManager", out bool newMutex);

                using (mutex)
                {
                    if (newMutex)
                    {
                        Application.EnableVisualStyles();
                        // This must run before any window is created, or it throws
                        // InvalidOperationException.
                        Application.SetCompatibleTextRenderingDefault(false);

                        try
                        {
                            var applicationController = new ApplicationController();
                            // Run blocks until OnExit calls Application.Exit, and it raises Load
                            // on the form, which creates the LicenceControl.
                            Application.Run(applicationController);
                        }
                        catch (Exception exception)
                        {
                            // Errors from the constructor or from the message loop end up here and
                            // are shown with only their message text.
                            MessageBox.Show(exception.Message, Properties.Resources.ProgramTerminatedUnexpectedly,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion Main() method
        #region OnLoad() method
        protected override void OnLoad(EventArgs e)
        {
            Visible = false;
            ShowInTaskbar = false;
            // Created in OnLoad rather than the constructor, so OnShow relies on the form having
            // loaded before the tray menu is used. Mono raises Load again when ShowInTaskbar
            // recreates the handle, and a second control would listen on the same port.
            licenceControl = licenceControl ?? new LicenceControl(this);
            base.OnLoad(e);
        }
        #endregion OnLoad() method
        #region OnExit() method
        /// <summary>
        /// Ending the message loop makes Run in Main return, which then disposes the mutex.
        /// </summary>
        private static void OnExit(object sender, EventArgs e)
        {
            Application.Exit();
        }
        #endregion OnExit() method
        #region OnShow() method
        private void OnShow(object sender, EventArgs e)
        {
            licenceControl.Show();
        }
        #endregion OnShow() method
        #region Dispose() method
        protected override void Dispose(bool disposing)
        {
            // The icon and menu are not components of the form, so they are released here, or the
            // icon would stay in the notification area after Exit.
            if (disposing)
            {
                TrayIcon.Dispose();
                TrayMenu.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Dispose() method
        #region InitializeComponent() method
        /// <summary>
        /// The small client size does not matter, because the form is hidden as soon as it loads.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            ClientSize = new System.Drawing.Size(125, 10);
            Name = "ApplicationController";

            ResumeLayout(false);
        }
        #endregion InitializeComponent() method
    }
    #endregion ApplicationController class
}
