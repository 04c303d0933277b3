/*
 * Builds a Post with a LockRemoteEvent element under Data. Each string property reads or writes
 * the child of the same name. A getter returns null when its child is absent, and setting null
 * removes the child.
 */
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Quarolix.KeyCab.Tes
{
	class PostLockRemoteEvent : Post
	{
		XElement lock_remote_event;
		public PostLockRemoteEvent() {
			
			data.Add(lock_remote_event = new XElement("LockRemoteEvent"));
		}
		private string Get([CallerMemberName] string name = null) {
			var elem = lock_remote_event.Element(name);
			if (elem == null)
				return null;
			return elem.Value;
		}

		private void Set(string value, [CallerMemberName] string name = null) {
			// Children are appended in the order first set; later sets update them in place.
			lock_remote_event.SetElementValue(name, value);
		}
		public string SerialNumber { get { return Get(); } set { Set(value); } }
		public string Event { get { return Get(); } set { Set(value); } }
		public string Result { get { return Get(); } set { Set(value); } }
		public string PersonnelID { get { return Get(); } set { Set(value); } }
		public string BatteryStatus { get { return Get(); } set { Set(value); } }
		public string BatteryLevel { get { return Get(); } set { Set(value); } }
	}
}
