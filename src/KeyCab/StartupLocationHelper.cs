using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Quarolix.KeyCab.Properties;

namespace Quarolix.KeyCab
{
	/// <summary>
	/// Encapsulates startup location restoration and storage logic.<br/>
	/// </summary>
	internal class StartupLocationHelper
	{
		/// <summary>
		/// Restores a form to the last saved location.<br/>
		/// If there is no saved location, or the saved location is no longer accessible, 
		/// the form is centered on the primary screen at 40% of its height.<br/>
		/// </summary>
		/// <param name="form">The form to be moved.</param>
		public static void RestoreLocation(Form form)
		{
			var location = Settings.Default.StartupLocation;
			// Only a 35-pixel strip at the saved top-left is tested, so the saved spot is kept
			// whenever part of the caption area touches any screen.
			var window_caption = new Rectangle(location, new Size(form.Width, 35));
			var on_screen = Screen.AllScreens.Any(s => s.Bounds.IntersectsWith(window_caption));
			if (!on_screen)
			{
				var working_area = Screen.PrimaryScreen.WorkingArea;
				// Example: a working area at 0,0 of 1920x1040 gives the point (960, 416), and a
				// 400x300 form then lands at (760, 266).
				var point_center = new Point(working_area.Left + working_area.Width / 2, (int)(working_area.Top + working_area.Height * 0.4));
				location = new Point(point_center.X - form.Width / 2, point_center.Y - form.Height / 2);
				// This clamp keeps the caption of a tall form from going above the working area.
				if (location.Y < working_area.Top)
					location.Y = working_area.Top;
			}
			form.Location = location;
		}

		/// <summary>
		/// Stores a form location for later restoration.<br/>
		/// If the form is not in the normal window state, does nothing.<br/>
		/// </summary>
		/// <param name="form">The form whose location will be stored.</param>
		public static void SaveLocation(Form form)
		{
			if (form.WindowState == FormWindowState.Normal)
			{
				Settings.Default.StartupLocation = form.Location;
				Settings.Default.Save();
			}
		}
	}
}
