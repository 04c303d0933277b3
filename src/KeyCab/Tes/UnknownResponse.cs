/*
 * Response subtype that only hands its XML element to the base constructor.
 */
using System.Xml.Linq;

namespace Quarolix.KeyCab.Tes
{
    class UnknownResponse : Response
    {
        public UnknownResponse(XElement xml) : base(xml)
        {
        }
    }
}
