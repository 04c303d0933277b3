/*
 * Builds a data request: a RequestData element holding a RequestList under Data, with Request
 * entries of Type, Key and Value.
 */
using System.Xml.Linq;

namespace Quarolix.KeyCab.Tes
{
    class RequestData : Request
    {
        protected XElement requestdata;
        protected XElement requestlist;

        public RequestData()
        {
            data.Add(requestdata = new XElement("RequestData"));
            requestdata.Add(requestlist = new XElement("RequestList"));
        }

        /// <summary>
        /// These properties act only on the first Request entry, creating it on the first set;
        /// reads return null until then.
        /// </summary>
        public string Type { get { return Get("Type"); } set { Set("Type", value); } }
        public string Key { get { return Get("Key"); } set { Set("Key", value); } }
        public string Value { get { return Get("Value"); } set { Set("Value", value); } }

		string Get(string name)
		{
			var request = requestlist.Element("Request");
			if (request == null)
				return null;
			var elem = request.Element(name);
			if (elem == null)
				return null;
			return elem.Value;
		}

		void Set(string name, string value)
		{
			var elem = requestlist.Element("Request");
			if (elem == null)
				requestlist.Add(elem = new XElement("Request"));
			elem.SetElementValue(name, value);
		}

		/// <summary>
		/// Always appends a new entry, so afterwards the properties still address the first entry,
		/// which may be one that Add created.
		/// </summary>
		public void Add(string type, string key, string value)
		{
			XElement element;
			requestlist.Add(element = new XElement("Request"));
			element.SetElementValue("Type", type);
			element.SetElementValue("Key", key);
			element.SetElementValue("Value", value);
		}
    }
}
