/*
 * Wraps an XML data response holding a personnel ID and its team list, reading values from the
 * inherited dataresponse element on each property access; FromXml builds it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Quarolix.KeyCab.Tes
{
    public class TeamListResponse : DataResponse
    {
        public TeamListResponse(XElement xml) 
            : base(xml)
        { }

        public string PersonnelID
        {
            get { return dataresponse.Element("PersonnelID").Value; }
        }

        public IEnumerable<Team> Teams
        {
            get 
            {
                XElement teams = dataresponse.Element("TeamList");
                // The projection is lazy, so the XML is read again on each enumeration, and a Team
                // lacking TeamID or Name throws NullReferenceException at that point.
                return teams.Elements("Team").Select(team => new Team()
                {
                    TeamID = team.Element("TeamID").Value, 
                    Name = team.Element("Name").Value
                });
            }
        }

        internal static Response FromXml(XElement xml)
        {
            return new TeamListResponse(xml);
        }

        public struct Team
        {
            public string TeamID;
            public string Name;

            /// <summary>
            /// A team converted to text shows only its name.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }
    }

}
