/*
 * Base of every outgoing message. It builds a Request root holding MessageID, DateTime and Data,
 * and subclasses put their payload under Data. Each construction takes the next number from a
 * static counter and stamps the local time. GetBytes serialises the tree, passes it to
 * SttCipher.EncryptMessage and frames the Base64 text between 0x02 and 0x03 bytes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Quarolix.KeyCab.Tes
{
	abstract class Request
	{
		protected XElement root;
		protected XElement data;

		public Request()
		{
			root = new XElement("Request",
				new XElement("MessageID"),
				new XElement("DateTime"),
				(data = new XElement("Data")));
			// Pre-increment gives the first request 1; CurrentMessageId reports the last number
			// handed out.
			MessageID = (++message_id).ToString();
			DateTime = System.DateTime.Now;
		}
		private static int message_id;
		public static int CurrentMessageId { get { return message_id; } }
			
		public string MessageID { set { root.Element("MessageID").Value = value; } }

		public DateTime DateTime
		{
			get { return root.Element("DateTime").Value == null ? default(DateTime) : DateTime.ParseExact(root.Element("DateTime").Value,"yyyyMMddHHmmss",CultureInfo.InvariantCulture); }
			set { root.Element("DateTime").SetValue(value.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture)); }
		}

		/// <summary>
		/// Represents a string date time in the time profile format.
		/// </summary>
		public class DateTimeFormatWrapper
		{
			private DateTime Value { get; set; }
			public override string ToString()
			{
				return Value.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			}
			public static implicit operator DateTimeFormatWrapper(DateTime dt)
			{
				return new DateTimeFormatWrapper { Value = dt };
			}
			public static implicit operator DateTime(DateTimeFormatWrapper tdt)
			{
				return tdt.Value;
			}
			/// <summary>
			/// Parses the text, then reuses the DateTime conversion above; text not in the exact
			/// pattern throws FormatException.
			/// </summary>
			public static implicit operator DateTimeFormatWrapper(string formattedString)
			{
				return System.DateTime.ParseExact(formattedString, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
			}
		}

		public override string ToString()
		{
			// Unlike GetBytes, returns the plain XML unencrypted and on one line.
			return root.ToString(SaveOptions.DisableFormatting);
		}

		public byte[] GetBytes()
		{
			var str = new MemoryStream();
			// The writer is disposed before ToArray, so its buffered output reaches the stream;
			// UTF8Encoding(false) omits a byte order mark.
			using (var xw = XmlWriter.Create(str, new XmlWriterSettings { Indent = false, Encoding = new UTF8Encoding(false) }))
				root.Save(xw);
			var bytes = str.ToArray();
			var encrypted_message = SttCipher.EncryptMessage(bytes);
			string base64_string = System.Convert.ToBase64String(encrypted_message);
			var ascii_string = Encoding.ASCII.GetBytes(base64_string);
			// Two extra bytes frame the text: for example, 8 Base64 characters give a 10-byte
			// result with 0x02 first and 0x03 last.
			var result = new byte[ascii_string.Length + 2];
			result[0] = 0x02;
			Array.Copy(ascii_string, 0, result, 1, ascii_string.Length);
			result[result.Length - 1] = 0x03;
			return result;
		}
	}
}
