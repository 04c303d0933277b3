using System.Drawing;
using System.Windows.Forms;
using Quarolix.KeyCab.Properties;
using Xunit;

namespace Quarolix.KeyCab.Tests
{
	public class FormTests
	{
		[Fact]
		public void EachFormConstructsWithItsResources()
		{
			var forms = new (Form form, string title)[]
			{
				(new MainForm(), "KeyCab"),
				(new CheckOutWizard(), "Check out a Remote Control"),
				(new CheckInWizard(), "Check in a Remote Control"),
				(new RegisterWizard(), "Register Remote Controls"),
				(new UpdateFirmwareWizard(), "Update Remote Control firmware"),
				(new UpdateDongleWizard("1.3.1.30", MainForm.DongleFirmwareVersion), "Update the dongle")
			};
			foreach (var (form, title) in forms)
			{
				Assert.Equal(title, form.Text);
				Assert.True(form.ClientSize.Width >= 384, title);
				form.Dispose();
			}
		}

		[Fact]
		public void StartupLocationComesBackOnScreen()
		{
			using (var form = new Form { Size = new Size(300, 200) })
			{
				Settings.Default.StartupLocation = new Point(1000000, 1000000);
				StartupLocationHelper.RestoreLocation(form);
				Assert.True(Screen.PrimaryScreen.WorkingArea.Contains(form.Location), form.Location.ToString());

				// A place that is still on a screen is kept.
				Settings.Default.StartupLocation = new Point(40, 30);
				StartupLocationHelper.RestoreLocation(form);
				Assert.Equal(new Point(40, 30), form.Location);
			}
		}
	}
}
