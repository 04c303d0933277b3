/*
 * Runs a firmware update wizard. The user picks an image file, and the button-press page reads it,
 * pads it to whole 1024-byte blocks and passes it to DoUpdate. DoUpdate waits for the device,
 * writes the image while reporting to the second progress bar, then reboots the device and waits
 * for it again. The wizard moves between pages from inside DoUpdate, so it advances only as the
 * device responds. One cancellation source, cancelled when the form closes, is shared by every
 * wait.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Quarolix.BLED112.CLARC;

namespace Quarolix.KeyCab
{
    public partial class UpdateFirmwareWizard : Form
    {
        /// <summary>
        /// Created once with the form and never replaced, so after the form closes any later wait
        /// that uses its token ends at once.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        public UpdateFirmwareWizard()
        {
            InitializeComponent();
        }

        private void UpdateFirmwareWizard_Load(object sender, EventArgs e)
        {
            // Center this window in relation to parent window
            if (Owner != null)
            {
                Location = new System.Drawing.Point(
                    Owner.Location.X + Owner.Width / 2 - Width / 2,
                    Owner.Location.Y + Owner.Height / 2 - Height / 2);
            }
        }

        private void UpdateFirmwareWizard_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Ends the wait for the remote, which releases the dongle.
            cancellationTokenSource.Cancel();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (openHexFileDialog.ShowDialog(this) == DialogResult.OK)
                txtHexFile.Text = openHexFileDialog.FileName;
        }

        private void txtHexFile_TextChanged(object sender, EventArgs e)
        {
            // Next is enabled only while the text names an existing file; an empty box disables
            // it.
            pageSelectFile.AllowNext = File.Exists(txtHexFile.Text);
        }

        private async void pageButtonPress_Initialize(object sender, AeroWizard.WizardPageInitEventArgs e)
        {
            // Cancellation from closing the form is swallowed silently, since no message is wanted
            // then.
            try
            {
                string path = txtHexFile.Text;
                byte[] bytes = File.ReadAllBytes(path);

                // Pad image to nearest 1024
                int totalBlocks = (bytes.Length + 1023) / 1024;
                // For example, 1500 bytes give (1500 + 1023) / 1024 = 2 blocks, so a 2048-byte
                // buffer whose last 548 bytes stay zero.
                byte[] hwBlob = new byte[totalBlocks * 1024];
                Array.Copy(bytes, hwBlob, bytes.Length);

                await DoUpdate(hwBlob, cancellationTokenSource.Token);
            }
            catch (OperationCanceledException) { }
            catch (Exception x)
            {
                // A failed read or update shows its message; the wizard stays where it is.
                MessageBox.Show(this, x.Message, Text);
            }
        }

        private async Task DoUpdate(byte[] blob, CancellationToken cancellationToken)
        {
            CarelockAceRemoteControlDongle usb = new CarelockAceRemoteControlDongle();
            KeycabService service = null;
            try
            {
                // Next stays disabled on the updating page because DoUpdate moves on itself with
                // NextPage.
                pageUpdating.AllowNext = false;

                KeycabService.crc16_compute(blob, 0xFFFF);

                usb.Attach();

                await usb.SetupAsync();

                // Wait for device to appear in bootloader mode
                await usb.WaitForDevice(cancellationToken);

                // Move to the "Updating, Please wait..." page
                wizardControl1.NextPage();

                // The Progress is built on the UI thread, so ReportProgress runs there and may
                // touch the bar.
                Progress<int> progress = new Progress<int>(ReportProgress);

                service = await KeycabService.CreateAsync(usb);
                bool success = await service.UpdateFirmware(blob, cancellationToken, progress);

                await service.Reboot();

                await usb.SetupAsync();

                // Wait for device to re-appear after bootload
                await usb.WaitForDevice(cancellationToken);

                // On failure the wizard stays on the updating page, with the bar reset to its
                // minimum.
                if (success)
                {
                    await service.Reboot();

                    // Move to the "Update successful" page
                    wizardControl1.NextPage();
                }
                else
                {
                    // Update failed
                    progressBar2.Value = progressBar2.Minimum;
                }
            }
            finally
            {
                if (usb != null)
                    usb.Dispose();
            }
        }

        private void pageUpdating_Initialize(object sender, AeroWizard.WizardPageInitEventArgs e)
        {
        }

        /// <summary>
        /// Out-of-range values are dropped rather than throwing; the Maximum itself is also
        /// skipped.
        /// </summary>
        private void ReportProgress(int i)
        {
            // Make sure it is in range
            if (i >= progressBar2.Minimum && i < progressBar2.Maximum)
                progressBar2.Value = i;
        }


    }
}
