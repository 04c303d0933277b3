/*
 * Builds a Post carrying a LockMessage element under Data. Each property reads or writes the child
 * named after it via CallerMemberName. LockTime is stored as yyyyMMddHHmmss text in the invariant
 * culture.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Quarolix.KeyCab.Tes
{
	class PostLockMessage : Post
	{
		XElement lock_message;
		public PostLockMessage()
		{
			data.Add(lock_message = new XElement("LockMessage"));
		}

		private string Get([CallerMemberName] string name = null) 
		{
			var elem = lock_message.Element(name);
			if (elem == null)
				return null;
			return elem.Value;
		}

		private void Set(string value, [CallerMemberName] string name = null) 
		{
			// A null value removes the child, so its getter then returns null.
			lock_message.SetElementValue(name,value);
		}

		public string PersonnelID { get { return Get(); } set { Set(value); } }
		/// <summary>
		/// Reading LockTime before it is set passes null to ParseExact, which throws
		/// ArgumentNullException; text not in the exact 14-digit pattern throws FormatException.
		/// </summary>
		public DateTime LockTime { get { return DateTime.ParseExact(Get(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture); } set { Set(value.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture)); } }
		public string DeviceAddress { get { return Get(); } set { Set(value); } }
		public string Event { get { return Get(); } set { Set(value); } }
		public string Result { get { return Get(); } set { Set(value); } }
		public string ResultCode { get { return Get(); } set { Set(value); } }
		public string BatteryStatus { get { return Get(); } set { Set(value); } }
		public string BatteryCode { get { return Get(); } set { Set(value); } }
		public string CurrentDraw { get { return Get(); } set { Set(value); } }
		public string Temperature { get { return Get(); } set { Set(value); } }		
	}
}
