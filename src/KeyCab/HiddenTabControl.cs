/*
 * Outside design mode, message 0x1328 is answered with 1 instead of reaching TabControl; all other
 * messages pass through.
 */
using System;
using System.Windows.Forms;

namespace Quarolix.KeyCab
{
    /// <summary>Assists with hiding the page headings.</summary>
    class HiddenTabControl : TabControl
    {
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x1328 && !this.DesignMode) m.Result = (IntPtr)1;
            else base.WndProc(ref m);
        }
    }
}
