/*
 * Device type identifiers, kept as string codes for comparison with text values.
 */
namespace Quarolix.KeyCab.Tes
{
	internal class DeviceType
	{
		public const string Assa2000 = "1";
		public const string CareLockACE = "3";
	}
}
