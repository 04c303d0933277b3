using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Quarolix.KeyCab.Tes
{
	class PostRegisterLockRemote : Post
	{
		XElement lock_message;
		public PostRegisterLockRemote()
		{
			data.Add(lock_message = new XElement("RegisterLockRemote"));
		}
		private string Get([CallerMemberName] string name = null) {
			var elem = lock_message.Element(name);
			if (elem == null)
				return null;
			return elem.Value;
		}
		private void Set(string value, [CallerMemberName] string name = null) {
			lock_message.SetElementValue(name,value);
		}

		public string SerialNumber { get { return Get(); } set { Set(value); } }
		public string Bluetooth { get { return Get(); } set { Set(value); } }
		public string PersonnelID { get { return Get(); } set { Set(value); } }
		public string Event { get { return Get(); } set { Set(value); } }
	}
}
