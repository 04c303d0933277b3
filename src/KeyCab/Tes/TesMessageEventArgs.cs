using System;
using System.Xml;
using System.Xml.Linq; // Needs a reference to System.Xml.Linq

namespace Quarolix.KeyCab.Tes
{
    /// <summary>
    /// Declares no members, so it carries nothing beyond what EventArgs has.
    /// </summary>
    class TesMessageEventArgs : EventArgs
    {
        public TesMessageEventArgs() : base()
        {
        }
    }
}
