/*
 * Wizard that updates the dongle firmware. The first page shows the current and needed versions.
 * Entering the update page resets the dongle, waits, and runs the bundled dfu-util-static.exe on
 * an image file. It moves to the finish page only when that program exits with code zero. On load,
 * the form centers itself over its owner.
 */
using Quarolix.BLED112.CLARC;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Quarolix.KeyCab
{
    public partial class UpdateDongleWizard : Form
    {
        private string dongle_version;
        private string needed_version;

        public UpdateDongleWizard(string dongle_version, string needed_version)
        {
            this.dongle_version = dongle_version;
            this.needed_version = needed_version;
            InitializeComponent();
        }

        private void instructionPage_Initialize(object sender, AeroWizard.WizardPageInitEventArgs e)
        {
            // Only change it the first time
            if (e.PreviousPage == null)
            {
                // The label's resource text is the format string: {0} gets the dongle version and
                // {1} the needed one. After formatting, the placeholders are gone.
                label1.Text = String.Format(label1.Text, dongle_version, needed_version);
            }
        }

        private void UpdateDongleWizard_Load(object sender, EventArgs e)
        {
            // For example, an owner at X 100 with width 800 and a form of width 400 gives X = 100
            // + 400 - 200 = 300.
            if (Owner != null)
                Location = new Point(Owner.Location.X + (Owner.Width / 2) - this.Width / 2,
                                     Owner.Location.Y + (Owner.Height / 2) - this.Height / 2);
        }

        async private void updatePage_Initialize(object sender, AeroWizard.WizardPageInitEventArgs e)
        {
            CancellationTokenSource cts = new CancellationTokenSource();

            try
            {
                // A NullReferenceException from attaching or resetting is ignored, so flashing is
                // still attempted.
                using (var dongle = new CarelockAceRemoteControlDongle())
                {
                    dongle.Attach();
                    await dongle.ResetAsync(true, cts.Token);
                }
            }
            catch (NullReferenceException)
            {
            }
            await Task.Delay(2000);
            
            string path = System.Windows.Forms.Application.ExecutablePath;
            string directory = Path.GetDirectoryName(path);
            // This folder is the working directory, so the relative image path in the arguments
            // resolves against it.
            string dfu_util_path = Path.Combine(directory, @"BLE112\dfu-util\");

            using Process process = new Process();
            process.StartInfo.WorkingDirectory = dfu_util_path;
            process.StartInfo.FileName = Path.Combine(dfu_util_path, "dfu-util-static.exe");
            process.StartInfo.Arguments = @"-D ..\dongle-fw\out.bin -R";
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.Start();
            // The output is read to its end before the wait, so that the utility never blocks on
            // a full pipe.
            string output = await process.StandardOutput.ReadToEndAsync();
            process.WaitForExit();

            // A failed update shows the utility's message and stays on this page.
            if (process.ExitCode != 0)
            {
                MessageBox.Show(this, output, Text);
                return;
            }

            // The output is not parsed for progress, so the bar jumps straight to full on success.
            progressBar1.Value = progressBar1.Maximum;

            this.wizardControl1.NextPage();
        }
    }
}
