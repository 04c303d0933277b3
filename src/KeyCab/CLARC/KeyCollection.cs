/*
 * Wraps a sequence of key entries. Count includes only entries whose IsValid is true, but
 * ToByteArray concatenates the bytes of every entry, valid or not.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Quarolix.KeyCab.CLARC
{
	public class KeyCollection
	{
		IEnumerable<KeyEntry> keys;

		public KeyCollection(IEnumerable<KeyEntry> keys)
		{
			this.keys = keys;
		}

		public int Count { get { return keys.Where(k => k.IsValid).Count(); } }

		public byte[] ToByteArray()
		{
			return keys.SelectMany(key => key.ToByteArray()).ToArray();
		}

	}
}
