/*
 * Runs the key checkout as a wizard: the first page downloads the team groups and lists them all
 * checked, and Next moves to the button-press page, which starts CheckOutProcess.CheckOut with the
 * checked groups. The form itself is the IProgress target, so Report moves the wizard between the
 * download, firmware, transfer, done and error pages as the checkout's state changes. A single
 * cancellation token links the group download and the checkout to the wizard's Cancel button, to
 * closing the form and to TES connection events. Any TES connection event sends the wizard to the
 * error page.
 */
using AeroWizard;
using Quarolix.KeyCab.Tes;
using Quarolix.KeyCab.Driver;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;


namespace Quarolix.KeyCab
{
    public partial class CheckOutWizard : Form, IProgress<CheckOutProcess.Progress>
    {
        /// <summary>
        /// The only assignment is this initializer, so once the source is cancelled it stays
        /// cancelled for the rest of this form's life.
        /// </summary>
        CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        public CheckOutWizard()
        {
            try
            {
                InitializeComponent();

                // The captions come from lblNext and lblCancel, whose text is set from the form's
                // resource file like every other caption.
                wizardControl1.NextButtonText = lblNext.Text;
                wizardControl1.CancelButtonText = lblCancel.Text;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Write-only: true shows label2 and the marquee bar, hides the list and both select links,
        /// and disables Next; false does the reverse.
        /// </summary>
        bool LoadingGroups
        {
            set
            {
                pageSelectGroups.AllowNext = !value;
                label2.Visible = value;
                progressBar2.Visible = value;
                groupCheckList.Visible = !value;
                btnSelectAllGroups.Visible = !value;
                btnSelectNoGroups.Visible = !value;
            }
        }

        void CheckOutWizard_Load(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    // Centres on the owner: with the owner at X=100 and 800 wide and this form 400
                    // wide, X = 100 + 400 - 200 = 300.
                    this.Location = new Point(Owner.Location.X + Owner.Width / 2 - Width / 2, Owner.Location.Y + Owner.Height / 2 - Height / 2);
                }
                // Removed again in CheckOutWizard_FormClosed, so the static connection does not
                // keep calling a closed form.
                TESConnection.Current.ConnectionEvent += tes_ConnectionEvent;
            }
            catch (Exception) { }
        }

        private void CheckOutWizard_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                TESConnection.Current.ConnectionEvent -= tes_ConnectionEvent;
                // Ends a download or checkout still running, which releases the dongle.
                cancellationTokenSource.Cancel();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The bool argument is ignored, so every connection event cancels the work. BeginInvoke
        /// queues the cancel and the page change onto the form's thread.
        /// </summary>
        void tes_ConnectionEvent(object sender, bool e)
        {
            try
            {
                this.BeginInvoke(new Action(() =>
                {
                    cancellationTokenSource.Cancel();
                    wizardControl1.NextPage(pageError, false);
                }));
            }
            catch (Exception) { }
        }

        void wizardControl1_Cancelling(object sender, CancelEventArgs e)
        {
            try
            {
                // Stops a group download or checkout still awaiting the token.
                cancellationTokenSource.Cancel();
            }
            catch (Exception) { }
        }

        async void pageSelectGroups_Initialize(object sender, WizardPageInitEventArgs e)
        {
            try
            {
                LoadingGroups = true;
                // If this await fails, the wizard moves to the error page; a cancelled download
                // has already left this page or closed the wizard.
                var teams = await CheckOutProcess.DownloadGroups(cancellationTokenSource.Token);

                // Clearing first leaves the list holding only this download's teams.
                groupCheckList.Items.Clear();
                foreach (var team in teams)
                {
                    // Each team is added checked, so every group is selected by default.
                    groupCheckList.Items.Add(team, true);
                }
                LoadingGroups = false;
            }
            catch (OperationCanceledException) { }
            catch (Exception)
            {
                wizardControl1.NextPage(pageError, false);
            }
        }

        void pageSelectGroups_Commit(object sender, WizardPageConfirmEventArgs e)
        {
        }

        /// <summary>
        /// A non-negative value fills the bar in block style, for example 40 sets Value to 40. A
        /// negative value such as -1 switches to the marquee. A value outside the bar's Minimum to
        /// Maximum makes the Value setter throw, and the catch leaves the bar unchanged.
        /// </summary>
        private void ApplyReportProgress(ProgressBar bar, int progress)
        {
            try
            {
                if (progress >= 0)
                {
                    bar.Value = progress;
                    bar.Style = ProgressBarStyle.Blocks;
                }
                else
                {
                    bar.Style = ProgressBarStyle.Marquee;
                }
            }
            catch (Exception) { }
        }

        public void Report(CheckOutProcess.Progress report)
        {
            try
            {
                switch (report.state)
                {
                    case CheckOutProcess.State.WaitingForButton:
                        {
                            ApplyReportProgress(progressBar1, report.progress);
                            break;
                        }
                    case CheckOutProcess.State.FirmwareUpdate:
                        {
                            // Only this state checks the current page; the other states call
                            // NextPage on every report.
                            if (wizardControl1.SelectedPage != pageFirmwareUpdate)
                            {
                                wizardControl1.NextPage(pageFirmwareUpdate, false);
                            }
                            ApplyReportProgress(progressBar4, report.progress);
                            break;
                        }
                    case CheckOutProcess.State.DownloadingKeys:
                        {
                            wizardControl1.NextPage(pageDownloadKeys, false);
                            ApplyReportProgress(progressBar3, report.progress);
                            break;
                        }
                    case CheckOutProcess.State.LoggingCheckout:
                    // Both states share the transfer page and its bar.
                    case CheckOutProcess.State.TransferingKeys:
                        {
                            wizardControl1.NextPage(pageTransferKeys, false);
                            ApplyReportProgress(progressBarTransfer, report.progress);
                            break;
                        }
                    case CheckOutProcess.State.Done:
                        {
                            wizardControl1.NextPage(pageDone, false);
                            break;
                        }
                    case CheckOutProcess.State.ErrorAlreadyCheckedOut:
                        {
                            wizardControl1.NextPage(pageErrorCheckin, false);
                            break;
                        }
                    case CheckOutProcess.State.ErrorBlocked:
                        {
                            // Shows the hidden label's text in a message box and stays on the
                            // current page; ErrorUnknown below does the same with its own label.
                            MessageBox.Show(this, lblErrorBlocked.Text);
                            break;
                        }
                    case CheckOutProcess.State.ErrorUnknown:
                        {
                            MessageBox.Show(this, lblErrorUnknown.Text);
                            break;
                        }
                    case CheckOutProcess.State.Error:
                        {
                            wizardControl1.NextPage(pageError, false);
                            break;
                        }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The checked groups are read once, on entering this page. If the checkout is cancelled,
        /// it ends quietly and the page keeps Next disabled; any other failure ends on the error page.
        /// </summary>
        async void pageButtonPress_Initialize(object sender, WizardPageInitEventArgs e)
        {
            try
            {
                // The list's items are the Team objects added in pageSelectGroups_Initialize,
                // which is why this cast matches them.
                var groups = groupCheckList.CheckedItems.Cast<TeamListResponse.Team>();
                try
                {
                    // Passing this as the progress target lets Report switch pages while the
                    // checkout runs.
                    await CheckOutProcess.CheckOut(groups, this, cancellationTokenSource.Token);
                }
                catch (OperationCanceledException) { }
                catch (Exception)
                {
                    wizardControl1.NextPage(pageError, false);
                }
            }
            catch (Exception) { }
        }

        void btnSelectAllGroups_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Checking each item by index; Select none below clears them the same way.
                for (int i = 0; i < groupCheckList.Items.Count; i++)
                {
                    groupCheckList.SetItemChecked(i, true);
                }
            }
            catch (Exception) { }
        }

        void btnSelectNoGroups_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                for (int i = 0; i < groupCheckList.Items.Count; i++)
                {
                    groupCheckList.SetItemChecked(i, false);
                }
            }
            catch (Exception) { }
        }

        public static void ShowDialogWrap(Form owner)
        {
            try
            {
                // ShowDialog blocks until the wizard closes, and the using declaration then
                // disposes it. The owner is also used by CheckOutWizard_Load to centre the form.
                using var form = new CheckOutWizard();
                form.ShowDialog(owner);
            }
            catch (Exception) { }
        }
    }
}
