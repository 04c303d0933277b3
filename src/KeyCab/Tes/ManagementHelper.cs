using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Quarolix.KeyCab.Tes
{
	/// <summary>This machine's identity, which the login request carries.</summary>
	class ManagementHelper
	{
		/// <summary>The hardware address of this machine's first network adapter that has one, as hex.</summary>
		public static string Mac
		{
			get
			{
				return NetworkInterface.GetAllNetworkInterfaces()
					.Select(adapter => adapter.GetPhysicalAddress().ToString())
					.FirstOrDefault(address => address.Length > 0) ?? "";
			}
		}

		/// <summary>A hash of this machine's name and network address.</summary>
		public static string Hash
		{
			get { return CryptoHelper.Hash(Environment.MachineName + Mac); }
		}
	}
}
