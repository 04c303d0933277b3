using System.Windows.Forms;

namespace Quarolix.KeyCab
{
    /// <summary>A LinkLabel that acts as a button in the wizards.</summary>
    public class BetterLinkLabel : LinkLabel
    {
    }
}
