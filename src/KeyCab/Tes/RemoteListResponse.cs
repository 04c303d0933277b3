/*
 * Reads the list of remotes from a data response. The constructor keeps DataResponse's RemoteList
 * child, and RemoteInfoList lazily maps each RemoteInfo child to a RemoteInfo value.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Quarolix.KeyCab.Tes
{
	class RemoteListResponse : DataResponse
	{
		public RemoteListResponse(XElement xml)
			: base(xml)
		{
			remote_list = dataresponse.Element("RemoteList");
		}
		XElement remote_list;

		public struct RemoteInfo
		{
			public string SerialNumber;
			public bool IsBlocked;
			public DateTime? LastCheckedOut;
			public string LastCheckedOutBy;
			/// <summary>
			/// Returning the serial number makes list controls display it.
			/// </summary>
			public override string ToString() { return SerialNumber; }
		}
		public System.Collections.Generic.IEnumerable<RemoteInfo> RemoteInfoList
		{
			get
			{
				// Convert.ToBoolean accepts only True or False, in any case, so an IsBlocked of 1
				// throws FormatException; a missing child throws NullReferenceException.
				return remote_list.Elements("RemoteInfo").Select(remote_info => new RemoteInfo
				{
					SerialNumber = remote_info.Element("SerialNumber").Value,
					IsBlocked = Convert.ToBoolean(remote_info.Element("IsBlocked").Value),
					LastCheckedOut = TryGetDate(remote_info.Element("LastCheckedOut").Value),
					LastCheckedOutBy = remote_info.Element("LastCheckedOutBy").Value
				});
			}
		}

		/// <summary>
		/// Returns null for empty or malformed text instead of throwing; only exact 14-digit
		/// yyyyMMddHHmmss text parses.
		/// </summary>
		public static DateTime? TryGetDate(string datestring)
		{
			DateTime dt;
			var ok = DateTime.TryParseExact(datestring, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt); 
			if (!ok)
				return null;
			return dt;
		}
		internal new static Response FromXml(XElement xml)
		{
			return new RemoteListResponse(xml);
		}
	}
}
