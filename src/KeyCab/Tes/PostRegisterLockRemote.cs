/*
 * Builds a Post that registers a remote. The properties read and write SerialNumber, Bluetooth,
 * PersonnelID and Event children of a RegisterLockRemote element under Data.
 */
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Quarolix.KeyCab.Tes
{
	class PostRegisterLockRemote : Post
	{
		XElement register_lock_remote;
		public PostRegisterLockRemote()
		{
			data.Add(register_lock_remote = new XElement("RegisterLockRemote"));
		}
		private string Get([CallerMemberName] string name = null) {
			var elem = register_lock_remote.Element(name);
			// A property that was never set reads as null.
			if (elem == null)
				return null;
			return elem.Value;
		}
		private void Set(string value, [CallerMemberName] string name = null) {
			register_lock_remote.SetElementValue(name,value);
		}

		public string SerialNumber { get { return Get(); } set { Set(value); } }
		public string Bluetooth { get { return Get(); } set { Set(value); } }
		public string PersonnelID { get { return Get(); } set { Set(value); } }
		public string Event { get { return Get(); } set { Set(value); } }
	}
}
