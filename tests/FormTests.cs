/*
 * Tests the forms' construction, the restore of the saved window position, and how wizards behave
 * when the dongle or TES is missing or when they are closed while they wait. Wizards are driven
 * through WizardRun, which pumps messages while it waits and closes any message box.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quarolix.KeyCab.Properties;
using Xunit;

namespace Quarolix.KeyCab.Tests
{
	[Collection("stand-ins")]
	public class FormTests
	{
		private readonly StandIns standIns;
		public FormTests(StandIns standIns) { this.standIns = standIns; }

		/// <summary>
		/// The firmware file is looked up in a CLARC folder beside the test assembly.
		/// </summary>
		private static readonly string FirmwareFile = Path.Combine(Path.GetDirectoryName(typeof(FormTests).Assembly.Location), "CLARC", "CareLock ACE Remote Control 1.3.0.bin");

		private static void ChooseGroups(WizardRun run)
		{
			// Next is only pressed once the page allows it, that is once the groups page is ready.
			run.Until(() => run.Wizard.SelectedPage.AllowNext);
			run.Wizard.NextPage();
		}

		private static void ChooseFirmware(WizardRun run)
		{
			// The text box is searched for by name through all nested controls and must exist
			// exactly once.
			run.Form.Controls.Find("txtHexFile", true).Single().Text = FirmwareFile;
			run.Wizard.NextPage();
		}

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
				// A client width of at least 384 for each form serves as a check that its
				// resources loaded.
				Assert.True(form.ClientSize.Width >= 384, title);
				form.Dispose();
			}
		}

		[Fact]
		public void StartupLocationComesBackOnScreen()
		{
			using (var form = new Form { Size = new Size(300, 200) })
			{
				// A position far off every screen must be moved into the primary screen's working
				// area.
				Settings.Default.StartupLocation = new Point(1000000, 1000000);
				StartupLocationHelper.RestoreLocation(form);
				Assert.True(Screen.PrimaryScreen.WorkingArea.Contains(form.Location), form.Location.ToString());

				// A place that is still on a screen is kept.
				Settings.Default.StartupLocation = new Point(40, 30);
				StartupLocationHelper.RestoreLocation(form);
				Assert.Equal(new Point(40, 30), form.Location);
			}
		}

		[Fact]
		public void WizardsWithoutADongleSaySoInsteadOfWaiting()
		{
			standIns.WithoutDongle(() =>
			{
				using (var run = new WizardRun(new CheckInWizard()))
					run.Until(() => run.Page == "Check-in failed");

				using (var run = new WizardRun(new CheckOutWizard()))
				{
					ChooseGroups(run);
					run.Until(() => run.Page == "Check-out failed");
				}

				using (var run = new WizardRun(new UpdateFirmwareWizard()))
				{
					ChooseFirmware(run);
					// The wizard's message box is closed by WizardRun, which keeps its caption for
					// the check below.
					run.Until(() => run.MessageBoxes.Count > 0);
					Assert.Equal("Update Remote Control firmware", run.MessageBoxes.Single());
				}
			});
		}

		[Fact]
		public void WizardsWithoutTesEndOnTheirErrorPage()
		{
			standIns.WithoutTes(() =>
			{
				using (var run = new WizardRun(new CheckOutWizard()))
					run.Until(() => run.Page == "Check-out failed");

				using (var run = new WizardRun(new RegisterWizard()))
				{
					// The button is pressed only once the wizard has the dongle open and waits for
					// it; the registration then fails because TES is down.
					run.Until(standIns.DongleOpen);
					standIns.Press("CLARC0006");
					run.Until(() => run.Page == "Registration failed");
				}
			});
		}

		[Fact]
		public void ClosingAWizardThatWaitsForAButtonReleasesTheDongle()
		{
			var wizards = new (Form form, Action<WizardRun> toButton)[]
			{
				(new RegisterWizard(), run => { }),
				(new CheckInWizard(), run => { }),
				(new CheckOutWizard(), ChooseGroups),
				(new UpdateFirmwareWizard(), ChooseFirmware)
			};
			foreach (var (form, toButton) in wizards)
			{
				using (var run = new WizardRun(form))
				{
					toButton(run);
					// DongleOpen checks this process's open file descriptors for the dongle's
					// terminal.
					run.Until(standIns.DongleOpen);
					run.Form.Close();
					// After Close, the terminal must be released within 5 s.
					run.Until(() => !standIns.DongleOpen(), 5000);
				}
			}
		}
	}
}
