namespace Mirilix.Core.Utilities.Collections
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

	public static class CollectionExtensionMethods
	{
		#region Methods (2) 

		// Public Methods (2) 
		/// <summary>
		/// Determines whether this enumerable is null or empty.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="pEnumerable">The enumerable.</param>
		/// <returns></returns>
		public static bool IsNullOrEmpty<T>(this IEnumerable<T> pEnumerable)
		{
			return (pEnumerable == null) || (!pEnumerable.Any());
		}

		/// <summary>
		/// Splits a list into batches of lists no larger than the given size
		/// </summary>
		/// <remarks>Used for memory management</remarks>
		/// <typeparam name="T"></typeparam>
		/// <param name="pList">The p list.</param>
		/// <param name="maxCount">The max count.</param>
		/// <returns></returns>
		/// <exception cref="System.ArgumentException">pList
		/// or
		/// maxCount</exception>
		public static List<List<T>> BatchSplit<T>(this List<T> pList, int maxCount)     {
			List<List<T>> oLists = new List<List<T>>();
			if (pList == null)
				throw new ArgumentException("pList");

			if (maxCount < 1)
				throw new ArgumentException("maxCount");

			while (pList.Count > maxCount)
			{
				oLists.Add(pList.GetRange(0, maxCount));
				pList = pList.GetRange(maxCount, pList.Count - maxCount);
			}
			oLists.Add(pList);

			return oLists;
		}

		#endregion Methods
	}
}
