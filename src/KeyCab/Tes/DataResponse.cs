/*
 * Routes a parsed reply to a typed response class. FromXml requires a Response root holding a
 * non-empty Data, which holds a non-empty DataResponse. It then picks the subclass by the name of
 * that element's first child. Any failed check or unknown name yields UnknownResponse.
 */
using System.Linq;
using System.Xml.Linq;

namespace Quarolix.KeyCab.Tes
{
	public class DataResponse : Response
	{
		protected XElement dataresponse;
		public DataResponse(XElement xml) : base(xml)
		{
			dataresponse = data.Element("DataResponse");
		}
		internal new static Response FromXml(XElement xml)
		{
			if (xml.Name != "Response") return new UnknownResponse(xml);
			var dataelement = xml.Element("Data");
			if (dataelement == null) return new UnknownResponse(xml);
			if (!dataelement.Elements().Any())  return new UnknownResponse(xml);
			var dataresponseelement = dataelement.Element("DataResponse");
			if (dataresponseelement == null) return new UnknownResponse(xml);
			if (!dataresponseelement.Elements().Any()) return new UnknownResponse(xml);
			// Only the first child decides, and the chosen subclass receives the whole Response
			// element. PersonInfoList and LockInfoList both map to LockInfoResponse.
			var xelement = dataresponseelement.Elements().First();
			if (xelement.Name == "TeamList") return TeamListResponse.FromXml(xml);
			if (xelement.Name == "PersonInfoList") return LockInfoResponse.FromXml(xml);
			if (xelement.Name == "LockInfoList") return LockInfoResponse.FromXml(xml);
			if (xelement.Name == "RemoteList") return RemoteListResponse.FromXml(xml);
			return new UnknownResponse(xml);
		}
	}
}
