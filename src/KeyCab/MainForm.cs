using Quarolix.BLED112;
using Quarolix.KeyCab.Tes;
using System;
using System.Windows.Forms;

namespace Quarolix.KeyCab
{
    public partial class MainForm : Form
    {
        /// <summary>The BLED112 firmware this program needs; a dongle with another one is updated.</summary>
        public const string DongleFirmwareVersion = "1.4.2.43";

        private readonly UIState uiState = new UIState();
        private DeviceEnumeration deviceEnumeration;
        private bool loggedIn;

        public MainForm()
        {
            InitializeComponent();
            // The login button's Enabled follows uiState.LoginEnabled, which tes_ConnectionEvent
            // sets from the TES connection state.
            var loginEnabled = btnLogin.DataBindings.Add("Enabled", uiState, "LoginEnabled");
            // Mono's binding does not follow PropertyChanged, so each change is read in.
            uiState.PropertyChanged += (s, e) => loginEnabled.ReadValue();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // StartPosition is Manual, so the location restored here is the one the form opens at.
            StartupLocationHelper.RestoreLocation(this);

            // The handler is attached before Start so that an event raised as the connection comes
            // up is not missed.
            TESConnection.Current.ConnectionEvent += tes_ConnectionEvent;
            TESConnection.Current.Start();

            // DeviceEnumeration raises its events off the UI thread.
            deviceEnumeration = new DeviceEnumeration();
            // A newly attached dongle also gets its firmware checked; a removed one only changes
            // the label.
            deviceEnumeration.DongleConnected += (s, a) => BeginInvoke(new Action(CheckDongle));
            deviceEnumeration.DongleRemoved += (s, a) => BeginInvoke(new Action(ShowDongle));
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // This runs on Shown rather than Load, so an update wizard opens over a visible main
            // form.
            CheckDongle();
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            StartupLocationHelper.SaveLocation(this);
            // TESConnection.Current outlives this form, and BeginInvoke on a disposed form throws.
            TESConnection.Current.ConnectionEvent -= tes_ConnectionEvent;
            deviceEnumeration.Dispose();
        }

        private void tes_ConnectionEvent(object sender, bool connected)
        {
            BeginInvoke(new Action(() => uiState.LoginEnabled = connected));
        }

        private async void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                // A false result means the credentials were refused; an IOException message is
                // shown as it stands.
                if (await TESConnection.Current.Login(txtUser.Text, txtPassword.Text))
                {
                    // loggedIn must be set before the tab changes, or tabControl1_Selecting
                    // cancels the switch to the menu.
                    loggedIn = true;
                    // The password does not stay in the box after a successful login.
                    txtPassword.Clear();
                    tabControl1.SelectedTab = tabMenu;
                }
                else
                {
                    MessageBox.Show(this, "The user name or password is not correct.", Text);
                }
            }
            catch (System.IO.IOException x)
            {
                MessageBox.Show(this, x.Message, Text);
            }
        }

        private void tabControl1_Selecting(object sender, TabControlCancelEventArgs e)
        {
            // The page headings show under Mono, so the menu stays shut until a login is accepted.
            e.Cancel = e.TabPage == tabMenu && !loggedIn;
        }

        private void btnCheckOut_Click(object sender, EventArgs e)
        {
            CheckOutWizard.ShowDialogWrap(this);
        }

        private void btnCheckIn_Click(object sender, EventArgs e)
        {
            using (var wizard = new CheckInWizard())
                wizard.ShowDialog(this);
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            using (var wizard = new RegisterWizard())
                wizard.ShowDialog(this);
        }

        private void btnUpdateFirmware_Click(object sender, EventArgs e)
        {
            using (var wizard = new UpdateFirmwareWizard())
                wizard.ShowDialog(this);
        }

        private void ShowDongle()
        {
            lblDongle.Text = deviceEnumeration.ComPorts.Count > 0 ? "Dongle attached" : "No dongle attached";
        }

        /// <summary>Shows whether a dongle is attached, and updates its firmware when it is not the one needed.</summary>
        private async void CheckDongle()
        {
            ShowDongle();
            if (deviceEnumeration.ComPorts.Count == 0)
                return;

            string version;
            // The dongle is disposed before any wizard opens, so the port is not held while the
            // wizard runs.
            using (var dongle = new BLEDongle())
            {
                dongle.Attach();
                version = await dongle.GetVersionAsync();
            }
            // This is an exact string match: any other version, older or newer, opens the update
            // wizard.
            if (version != DongleFirmwareVersion)
            {
                using (var wizard = new UpdateDongleWizard(version, DongleFirmwareVersion))
                    wizard.ShowDialog(this);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // A second start of the program asks the running one to show itself.
            if (m.Msg == NativeMethods.WM_SHOWME)
            {
                Show();
                // Show alone does not restore a minimized window.
                if (WindowState == FormWindowState.Minimized)
                    WindowState = FormWindowState.Normal;
                Activate();
            }
            // WM_SHOWME still goes on to the default handling.
            base.WndProc(ref m);
        }
    }
}
