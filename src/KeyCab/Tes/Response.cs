/*
 * Wraps an XML reply element and picks a typed response class from its shape. FromXml maps an Ack
 * root to Ack, and a Response root to DataResponse or MELoginResponse, chosen by the first child
 * of Data; anything else, or any exception, gives UnknownResponse. Every subclass goes through the
 * single constructor, so the static Current always holds the most recently built reply.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Quarolix.KeyCab.Tes
{
	public class Response
	{
		public static Response Current { get; private set; }

		protected XElement root;
		protected XElement data;
		protected XElement date_time;

		public Response(XElement xml)
		{
			root = xml;
			data = root.Element("Data");
			date_time = root.Element("DateTime");
			Current = this;
		}

		/// <summary>
		/// Throws if the DateTime element is missing or its text is not exactly the 14-digit
		/// yyyyMMddHHmmss form.
		/// </summary>
		public DateTime Time { get { return DateTime.ParseExact(date_time.Value, "yyyyMMddHHmmss", CultureInfo.InvariantCulture); } }

		internal static Response FromXml(XElement xml)
		{
			try
			{
				if (xml.Name == "Ack")
					return new Ack(xml);

				if (xml.Name == "Response")
				{
					XElement data = xml.Element("Data");
					if (data == null) return new UnknownResponse(xml);

					if (!data.Elements().Any()) return new UnknownResponse(xml);

					XName responseType = data.Elements().First().Name;

					if (responseType == "DataResponse")
						return DataResponse.FromXml(xml);

					if (responseType == "MELoginResponse")
						return MELoginResponse.FromXml(xml);
				}
				return new UnknownResponse(xml);
			}
			catch (Exception)
			{
				return new UnknownResponse(xml);
			}
		}
	}

	class Ack : Response
	{
		public Ack(XElement xml) : base(xml) { }
	}
}
