/*
 * Builds the login request body: a MELoginRequest element under the base request's Data. It is
 * filled by string properties whose names match the element names. The constructor sets protocol,
 * application, model and OS values, plus two values from ManagementHelper. Children appear in the
 * order they are first set.
 */
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Quarolix.KeyCab.Tes
{
	class MELoginRequest : Request
	{
		protected XElement meloginrequest;

		public MELoginRequest()
		{
			root.Element("Data").Add(meloginrequest = new XElement("MELoginRequest"));
			ProtocolVersion = "2";
			ApplicationVersion = System.Windows.Forms.Application.ProductVersion;
			PhoneModel = "KeyCab";
			OSVersion = System.Environment.OSVersion.ToString();
			MENumber = ManagementHelper.Mac;
			IMEI = ManagementHelper.Hash;
		}
		/// <summary>
		/// CallerMemberName supplies the calling property's name; an element that was never set
		/// reads as null.
		/// </summary>
		private string Get([CallerMemberName] string name = null)
		{
			var elem = meloginrequest.Element(name);
			if (elem == null)
				return null;
			return elem.Value;
		}
		private void Set(string value, [CallerMemberName] string name = null)
		{
			// SetElementValue removes the child when the value is null.
			meloginrequest.SetElementValue(name,value);
		}
		public string Username { get { return Get(); } set { Set(value); } }
		/// <summary>
		/// Write-only; writes two children: Password holds the MD5 hex of the text, and Pwd2 holds
		/// its RSA-encrypted Base64.
		/// </summary>
		public string Password { set { Set(CryptoHelper.Hash(value)); Set(CryptoHelper.EncryptPwd(value),"Pwd2"); } }
		public string MENumber { get { return Get(); } set { Set(value); } }
		public string ApplicationVersion { get { return Get(); } set { Set(value); } }
		public string ProtocolVersion { get { return Get(); } set { Set(value); } }
		public string OSVersion { get { return Get(); } set { Set(value); } }
		public string IMEI { get { return Get(); } set { Set(value); } }
		public string IMSI { get { return Get(); } set { Set(value); } }
		public string PhoneModel { get { return Get(); } set { Set(value); } }
		public string Manufacturer { set { Set(value); } get { return Get(); } }
		public string SIMCardOperator { get { return Get(); } set { Set(value); } }

		public XDeviceSettings DeviceSettings
		{
			get
			{
				// The cast finds existing settings only when they are an XDeviceSettings object;
				// otherwise a new one is created and appended.
				var elem = meloginrequest.Element("DeviceSettings") as XDeviceSettings;
				if (elem == null)
				{
					elem = new XDeviceSettings();
					meloginrequest.Add(elem);
				}
				return elem;
			}
			set
			{
				var elem = meloginrequest.Element("DeviceSettings");
				if (elem != null)
					elem.Remove();
				// XContainer.Add ignores null, so assigning null just removes the settings.
				meloginrequest.Add(value);
			}
		}

		public class XDeviceSettings : XElement
		{
			public XDeviceSettings() : base("DeviceSettings") { }
			/// <summary>
			/// Each getter throws NullReferenceException until its child has been set.
			/// </summary>
			public string ServerAddress { get { return Element("ServerAddress").Value; } set { SetElementValue("ServerAddress", value); } }
			public string SecondaryServerAddress { get { return Element("SecondaryServerAddress").Value; } set { SetElementValue("SecondaryServerAddress", value); } }
			public string PhoneName { get { return Element("PhoneName").Value; } set { SetElementValue("PhoneName", value); } }
		}
	}
}
