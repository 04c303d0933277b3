/*
 * Maps every LockInfo element at any depth under DataResponse to a Lock of raw strings. DeviceType
 * is read from the LockInfo and the other fields from its TBDN child.
 */
using System.Linq;
using System.Xml.Linq;

namespace Quarolix.KeyCab.Tes
{
	class LockInfoResponse : DataResponse
	{
		public LockInfoResponse(XElement xml) : base(xml) { }
		public struct Lock
		{
			public string DeviceType;
			public string TBDNK;
			public string ValidFrom;
			public string ValidUntil;
			public string Address;
		}
		public System.Collections.Generic.IEnumerable<Lock> Locks
		{
			get
			{
				var lockinfolist = dataresponse.Descendants("LockInfo");
				// The query is lazy and runs again on each enumeration; a missing TBDN or field
				// element throws NullReferenceException at that point.
				return (from lockinfo in lockinfolist
					    select new {lockinfo = lockinfo, tbdn = lockinfo.Element("TBDN")})
					   .Select(a => new Lock {
							DeviceType = a.lockinfo.Element("DeviceType").Value,
							TBDNK = a.tbdn.Element("TBDNK").Value,
							ValidFrom = a.tbdn.Element("ValidFrom").Value,
							ValidUntil = a.tbdn.Element("ValidUntil").Value,					   
							Address = a.tbdn.Element("Address").Value
					   });
			}
		}

		internal new static Response FromXml(XElement xml)
		{
			return new LockInfoResponse(xml);
		}
	}
}
