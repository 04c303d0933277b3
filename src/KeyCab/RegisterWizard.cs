/*
 * Collects remote controls through a dongle and then registers each collected one over the current
 * TESConnection. While pageButtonPress is shown, its Initialize handler loops waiting for devices
 * until cts_add_buttons is cancelled by the page's Commit or by closing the form. The pageRegister
 * Initialize handler then registers the contents of list in order and moves on, or shows pageError
 * with the exception text. A connection event cancels the shared cancellationTokenSource and jumps
 * to pageError.
 */
using Quarolix.KeyCab.Tes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Quarolix.BLED112.CLARC;

namespace Quarolix.KeyCab
{
    public partial class RegisterWizard : Form
    {
        /// <summary>
        /// Replaced with a fresh source each time pageButtonPress is initialized, so an earlier
        /// cancel does not end the new wait loop.
        /// </summary>
        private CancellationTokenSource cts_add_buttons = new CancellationTokenSource();
        /// <summary>
        /// Remotes chosen for registration, filled on pageButtonPress and read by
        /// pageRegister_Initialize.
        /// </summary>
        private List<ClarcDeviceInfo> list = new List<ClarcDeviceInfo>();

        public RegisterWizard()
        {
            InitializeComponent();
        }

        private void RegisterWizard_Load(object sender, EventArgs e)
        {
            if (Owner != null)
            {
                // Centers over the owner, e.g. owner X 100 and width 800 with wizard width 400
                // gives X = 100 + 400 - 200 = 300.
                Location = new System.Drawing.Point(Owner.Location.X + Owner.Width / 2 - this.Width / 2, Owner.Location.Y + Owner.Height / 2 - this.Height / 2);
            }

            TESConnection.Current.ConnectionEvent += tes_ConnectionEvent;
        }

        private void RegisterWizard_FormClosed(object sender, FormClosedEventArgs e)
        {
            TESConnection.Current.ConnectionEvent -= tes_ConnectionEvent;
            // Ends the wait for buttons, which releases the dongle.
            cts_add_buttons.Cancel();
        }

        private void tes_ConnectionEvent(object sender, bool e)
        {
            // BeginInvoke runs the reaction on the form's UI thread.
            this.BeginInvoke(new Action(() =>
            {
                cancellationTokenSource.Cancel();
                wizardControl1.NextPage(pageError, false);
            }));
        }

        private async void pageButtonPress_Initialize(object sender, AeroWizard.WizardPageInitEventArgs e)
        {
            cts_add_buttons = new CancellationTokenSource();

            // Started once per page visit and awaited for each device; a completed task returns
            // the same list every time.
            var getRemotesTask = TESConnection.Current.GetListOfRemotesAsync(CancellationToken.None);

            using (var dongle = new CarelockAceRemoteControlDongle())
            {
                dongle.Attach();

                try
                {
                    while (!cts_add_buttons.Token.IsCancellationRequested)
                    {
                        await dongle.SetupAsync();

                        // The empty OperationCanceledException catch below lets a cancelled wait
                        // end the loop without going to pageError.
                        var device_info = await dongle.WaitForDevice(cts_add_buttons.Token);

                        var serverResponse = await getRemotesTask;
                        var matchingDevice = serverResponse.Where(r => r.SerialNumber == device_info.Serial);

                        if (matchingDevice.Any())
                        {
                            MessageBox.Show(this, lblErrorRemoteRegistered.Text);
                        }
                        else if (list.Any(di => di.Serial == device_info.Serial))
                        {
                            listBox1.SelectedItem = device_info;
                        }
                        else
                        {
                            list.Add(device_info);
                            listBox1.Items.Add(device_info);
                        }
                    }
                }
                catch (OperationCanceledException) { }
                catch (Exception x)
                {
                    wizardControl1.NextPage(this.pageError, false);
                    label2.Text = x.ToString();
                }
            }
        }

        private void pageButtonPress_Commit(object sender, AeroWizard.WizardPageConfirmEventArgs e)
        {
            // Ends the wait loop so its using block disposes the dongle.
            this.cts_add_buttons.Cancel();
        }

        private async void pageRegister_Initialize(object sender, AeroWizard.WizardPageInitEventArgs e)
        {
            try
            {
                foreach (var n in list)
                {
                    // Registered one at a time; an exception skips the remaining remotes.
                    await TESConnection.Current.RegisterRemoteAsync(n.Serial, n.BtAddr, true, cancellationTokenSource.Token);
                }

                // Follows pageRegister's NextPage, which is pageDone.
                wizardControl1.NextPage();
            }
            catch (Exception x)
            {
                wizardControl1.NextPage(this.pageError, false);
                label2.Text = x.ToString();
            }
        }
    }
}
