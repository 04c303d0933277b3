/*
 * Runs a device check-in in a three-page wizard dialog and shows its progress. Opening the
 * button-press page starts CheckInProcess.CheckIn with this form as its progress sink. Each
 * reported state picks a page, and the reported number drives the progress bar. The Cancel button,
 * closing the form and any connection event all cancel one shared token.
 */
using Quarolix.KeyCab.Tes;
using System;
using System.Windows.Forms;
using System.Threading;
using System.Xml.Linq;
using Quarolix.KeyCab.Properties;
using System.ComponentModel;

namespace Quarolix.KeyCab
{
    public class CheckInWizard : Form, IProgress<CheckInProcess.CheckInProgress>
    {
        private IContainer components;
        private AeroWizard.WizardControl wizardControl1;
        private AeroWizard.WizardPage pageButtonPress;
        private ProgressBar progressBar1;
        private Label label1;
        private AeroWizard.WizardPage pageError;
        private Label label3;
        private AeroWizard.WizardPage pageDone;

        /// <summary>
        /// Created once and never replaced, so after the first cancel every token taken from it is
        /// already cancelled.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        public CheckInWizard()
        {
            InitializeComponent();
        }


        private void CheckInWizard_Load(object sender, EventArgs e)
        {
            if (Owner != null)
            {
                // Centers the dialog over its owner; e.g. owner X 100 and width 800 with dialog
                // width 400 gives X = 100 + 400 - 200 = 300.
                Location = new System.Drawing.Point(
                    Owner.Location.X + (Owner.Width / 2) - (this.Width / 2),
                    Owner.Location.Y + (Owner.Height / 2) - (this.Height / 2)
                );
            }

            TESConnection.Current.ConnectionEvent += tes_ConnectionEvent;
        }



        private void CheckInWizard_FormClosed(object sender, FormClosedEventArgs e)
        {
            TESConnection.Current.ConnectionEvent -= tes_ConnectionEvent;
            // Ends a check-in still running, which releases the dongle.
            cancellationTokenSource.Cancel();
        }


        private void tes_ConnectionEvent(object sender, bool e)
        {
            // The bool is ignored, so any connection change aborts the check-in; BeginInvoke runs
            // this on the thread that owns the form's controls.
            BeginInvoke(new Action(() =>
            {
                cancellationTokenSource.Cancel();
                wizardControl1.NextPage(pageError, false);
            }));
        }


        private void wizardControl1_Cancelling(object sender, CancelEventArgs e)
        {
            cancellationTokenSource.Cancel();
        }


        /// <summary>
        /// DownloadingLogs only changes the label, and unlisted states leave the current page as it
        /// is.
        /// </summary>
        public void Report(CheckInProcess.CheckInProgress value)
        {
            switch (value.state)
            {
                case CheckInProcess.CheckInState.WaitingForButton:
                    wizardControl1.NextPage(pageButtonPress, false);
                    break;
                case CheckInProcess.CheckInState.DownloadingLogs:
                    label1.Text = "Retrieving logs from Remote Control...";
                    break;
                case CheckInProcess.CheckInState.Erasing:
                    wizardControl1.NextPage(pageButtonPress, false);
                    break;
                case CheckInProcess.CheckInState.Uploading:
                    wizardControl1.NextPage(pageButtonPress, false);
                    break;
                case CheckInProcess.CheckInState.Error:
                    wizardControl1.NextPage(pageError, false);
                    break;
                case CheckInProcess.CheckInState.Done:
                    wizardControl1.NextPage(pageDone, false);
                    break;
                default:
                    break;
            }

            // -1 marks unknown progress and shows a marquee; any other value must lie within the
            // bar's Minimum and Maximum, or setting Value throws.
            if (value.progress == -1)
            {
                progressBar1.Style = ProgressBarStyle.Marquee;
            }
            else
            {
                progressBar1.Style = ProgressBarStyle.Blocks;
                progressBar1.Value = value.progress;
            }
        }


        /// <summary>
        /// This page is first in the wizard's page list, and the check-in runs from its Initialize
        /// event.
        /// </summary>
        async private void pageButtonPress_Initialize(object sender, AeroWizard.WizardPageInitEventArgs e)
        {
            try
            {
                // The Cancel button, closing and connection changes cancel this same token.
                // Cancellation, like any other failure, lands on the error page.
                await CheckInProcess.CheckIn(this, cancellationTokenSource.Token);
            }
            catch (Exception)
            {
                wizardControl1.NextPage(pageError, false);
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// The button-press page disallows Next, so only code moves on from it; the done page
        /// disallows Cancel and the error page hides Next.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CheckInWizard));
            this.wizardControl1 = new AeroWizard.WizardControl();
            this.pageButtonPress = new AeroWizard.WizardPage();
            this.progressBar1 = new ProgressBar();
            this.label1 = new Label();
            this.pageDone = new AeroWizard.WizardPage();
            this.pageError = new AeroWizard.WizardPage();
            this.label3 = new Label();
            ((ISupportInitialize)(this.wizardControl1)).BeginInit();
            this.pageButtonPress.SuspendLayout();
            this.pageError.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizardControl1
            // 
            resources.ApplyResources(this.wizardControl1, "wizardControl1");
            this.wizardControl1.Name = "wizardControl1";
            this.wizardControl1.Pages.Add(this.pageButtonPress);
            this.wizardControl1.Pages.Add(this.pageError);
            this.wizardControl1.Pages.Add(this.pageDone);
            this.wizardControl1.Cancelling += new CancelEventHandler(this.wizardControl1_Cancelling);
            // 
            // pageButtonPress
            // 
            resources.ApplyResources(this.pageButtonPress, "pageButtonPress");
            this.pageButtonPress.AllowNext = false;
            this.pageButtonPress.Controls.Add(this.progressBar1);
            this.pageButtonPress.Controls.Add(this.label1);
            this.pageButtonPress.Name = "pageButtonPress";
            this.pageButtonPress.NextPage = this.pageDone;
            this.pageButtonPress.Initialize += new EventHandler<AeroWizard.WizardPageInitEventArgs>(this.pageButtonPress_Initialize);
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Style = ProgressBarStyle.Marquee;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pageDone
            // 
            resources.ApplyResources(this.pageDone, "pageDone");
            this.pageDone.AllowCancel = false;
            this.pageDone.IsFinishPage = true;
            this.pageDone.Name = "pageDone";
            // 
            // pageError
            // 
            resources.ApplyResources(this.pageError, "pageError");
            this.pageError.Controls.Add(this.label3);
            this.pageError.Name = "pageError";
            this.pageError.ShowNext = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // CheckInWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.wizardControl1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "CheckInWizard";
            this.FormClosed += new FormClosedEventHandler(this.CheckInWizard_FormClosed);
            this.Load += new EventHandler(this.CheckInWizard_Load);
            ((ISupportInitialize)(this.wizardControl1)).EndInit();
            this.pageButtonPress.ResumeLayout(false);
            this.pageButtonPress.PerformLayout();
            this.pageError.ResumeLayout(false);
            this.pageError.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
