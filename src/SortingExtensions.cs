/*
 * Adds an extension that sorts a sequence by a key in a direction chosen at run time, returning
 * IOrderedEnumerable so that ThenBy calls can follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class SortingExtensions
{
	public static System.Linq.IOrderedEnumerable<TSource> OrderByDirection<TSource, TKey>(this System.Collections.Generic.IEnumerable<TSource> source, System.Func<TSource, TKey> keySelector, SortDirection direction)
	{
		// Only Ascending sorts ascending. Every other value sorts descending.
		if (direction == SortDirection.Ascending)
		{
			return source.OrderBy(keySelector);
		}
		return source.OrderByDescending(keySelector);
	}
}
