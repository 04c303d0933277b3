/*
 * Turns a password into two encoded forms: an MD5 digest as a hex string, and RSA encryption under
 * an embedded public key as Base64.
 */
using System.Security.Cryptography;
using System.Text;
using System.Runtime.Remoting.Metadata.W3cXsd2001;

namespace Quarolix.KeyCab.Tes
{
	class CryptoHelper
	{
		public static string Hash(string pwd)
		{
			var md5 = new MD5Cng();
			byte[] md5_bytes = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(pwd));
			// SoapHexBinary renders the 16 digest bytes as 32 uppercase hex characters.
			return new SoapHexBinary(md5_bytes).ToString();
		}

		const string PublicKey = "<RSAKeyValue><Modulus>wtOz2xzmk0qiu8C+x8CL9F0YmxcXoEL1rSJ3El7HLVvBY2iuNvYvRGjl2bICwC/ec+ZiI1+uRgLaemB+2+Xejw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
		public static string EncryptPwd(string pwd)
		{
			using (var rsa = new RSACryptoServiceProvider(512))
			{
				rsa.PersistKeyInCsp = false;
				rsa.FromXmlString(PublicKey);
				// false selects PKCS#1 v1.5 padding rather than OAEP, so the UTF-8 input must be
				// at least 11 bytes shorter than the key.
				var encrypted_data = rsa.Encrypt(Encoding.UTF8.GetBytes(pwd), false);
				return System.Convert.ToBase64String(encrypted_data);
			}
		}
	}
}
