/*
 * Splits a sequence into consecutive chunks of up to batchSize items, all reading one shared
 * enumerator, so each chunk must be fully enumerated before the next is requested.
 */
using System.Collections.Generic;

namespace Quarolix
{
	public static class LinqExtensions
	{
		public static IEnumerable<IEnumerable<T>> Batch<T>(this IEnumerable<T> source, int batchSize)
		{
			using (var enumerator = source.GetEnumerator())
				while (enumerator.MoveNext())
					yield return YieldBatchElements(enumerator, batchSize - 1);
		}

		private static IEnumerable<T> YieldBatchElements<T>(IEnumerator<T> source, int batchSize)
		{
			yield return source.Current;

			for (int i = 0; i < batchSize && source.MoveNext(); i++)
				yield return source.Current;
		}
	}
}
