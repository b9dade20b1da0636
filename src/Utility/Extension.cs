/*
 * Adds Each extensions that run an action on every item of a sequence, with one overload also
 * passing the item's zero-based position.
 */
using System;
using System.Collections.Generic;

namespace SVIUpdate.Utility
{
	public static class Extension
	{
		public static void Each<TSource>(this IEnumerable<TSource> source, Action<TSource> action)
		{
			foreach (var item in source)
				action(item);
		}
		public static void Each<TSource>(this IEnumerable<TSource> source, Action<TSource, int> action)
		{
			var index = 0;
			foreach (var item in source)
			{
				action(item, index);
				index += 1;
			}
		}
	}
}
