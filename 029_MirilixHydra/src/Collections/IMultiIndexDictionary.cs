/*
 * Declares a dictionary contract whose keys are ordered lists of index values, given either as one
 * IList or as separate arguments, on top of IDictionary and ICloneable.
 */
using System;
using System.Collections;

namespace Mirilix.Hydra.Collections
{
	internal interface IMultiIndexDictionary : ICloneable, IDictionary
	{
		object this[IList index]{ get; set; }
		object this[params object[] indexer]{ get; set; }

		void Add(IList index, object data);
		void Remove(IList index);
		void Remove(params object[] index);


		bool Contains(IList	index);
		IEnumerable GetMatchingPairs(IMultiIndexDictionary other);
	}
}
