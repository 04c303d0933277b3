/*
 * Wraps the server's login reply. Each property returns, as a raw string, the same-named child of
 * the first element inside the base class's data. It returns null when either element is missing.
 * Every construction, directly or through FromXml, records the instance in the static Current.
 */
using System.Linq;
using System.Xml.Linq;

namespace Quarolix.KeyCab.Tes
{
	internal class MELoginResponse : Response
	{
		public MELoginResponse(XElement xml) : base(xml) { MELoginResponse.Current = this; }
		/// <summary>
		/// Null until a response is built, then replaced by each later one, so it always holds the
		/// most recent.
		/// </summary>
		public static MELoginResponse Current { get; private set; }
		private string Field(string name)
		{
			// Only the first child of data is read; any others are ignored.
			var xelement = data.Elements().FirstOrDefault();
			if (xelement == null)
				return null;
			var elem = xelement.Element(name);
			if (elem == null)
				return null;
			return elem.Value;
		}
		public string Status { get { return Field("Status"); } }
		public string ProtocolVersion { get { return Field("ProtocolVersion"); } }
		public string MENumber { get { return Field("MENumber"); } }
		public string PersonnelID { get { return Field("PersonnelID"); } }
		public string Application { get { return Field("Application"); } }
		public string KeyLockTimeout { get { return Field("KeyLockTimeout"); } }
		public string PINCodeEnabled { get { return Field("PINCodeEnabled"); } }
		public string TimeToStoreFinishedVisits { get { return Field("TimeToStoreFinishedVisits"); } }
		public string VisitExpectedEndTime { get { return Field("VisitExpectedEndTime"); } }
		public string StartVisitButtonMode { get { return Field("StartVisitButtonMode"); } }
		public string EnableSharedVisit { get { return Field("EnableSharedVisit"); } }
		public string SttLockSupportEnabled { get { return Field("SttLockSupportEnabled"); } }
		public string LockMessageEnabled { get { return Field("LockMessageEnabled"); } }
		public string UseNotes { get { return Field("UseNotes"); } }
		public string ShowAddressInMap { get { return Field("ShowAddressInMap"); } }
		public string RequiredAppVersionAndroid { get { return Field("RequiredAppVersionAndroid"); } }
		public string RequiredAppUrlAndroid { get { return Field("RequiredAppUrlAndroid"); } }
		public string AccessRights { get { return Field("AccessRights"); } }

		internal new static Response FromXml(XElement xml)
		{
			return new MELoginResponse(xml);
		}
	}
}
