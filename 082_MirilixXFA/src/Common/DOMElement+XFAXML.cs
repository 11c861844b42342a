using System;
using System.Collections.Generic;

namespace Mirilix.XFA.Common
{
	/// <summary>
	/// Attribute that provide the name of the DOMObjects used by the DOMFactory
	/// to map names to DOMObjects.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class)]
	internal class DOMXFANameAttribute : Attribute
	{
		private string xfaName;

		/// <summary>
		/// The name must match the element name used in the XML, because the factory maps names to
		/// DOM classes through it.
		/// </summary>
		public DOMXFANameAttribute (string xfaName)
		{
			this.xfaName = xfaName;
		}

		public string XFAName
		{
			get { return xfaName; }
		}
	}
	
	/// <summary>
	/// Dictionary that store 2 Keys (Key1 and Key2) mapped to each other.
	/// Because KeyX are unique, each mapping is unique.
	/// </summary>
	internal class TwoKeyDictionary<TKey1, TKey2>
	{
		private Dictionary<TKey1, TKey2> Key1toKey2Dict = new Dictionary<TKey1, TKey2> ();
		private Dictionary<TKey2, TKey1> Key2toKey1Dict = new Dictionary<TKey2, TKey1> ();

		/// <summary>
		/// Add a Key1 / Key2 pair to the dictionary.
		/// </summary>
		/// <param name="key1">Unique Key1.</param>
		/// <param name="key2">Unique Key2.</param>
		public void Add (TKey1 key1, TKey2 key2)
		{
			// Null keys are refused for both sides. This also means a null result from a lookup
			// always signals a missing key for reference types.
			if (key1 == null || key2 == null)
				throw new ArgumentNullException ();
			// Both sides are checked before either insert, so a duplicate on either side leaves
			// the dictionary unchanged instead of half-added.
			if (Key1toKey2Dict.ContainsKey (key1) || Key2toKey1Dict.ContainsKey (key2))
				throw new ArgumentException ();

			Key1toKey2Dict.Add (key1, key2);
			Key2toKey1Dict.Add (key2, key1);
		}

		/// <summary>
		/// Return the Key1 mapped to the provided Key2.
		/// </summary>
		/// <param name="key2">Record with Key2 matching this parameter.</param>
		/// <returns>Key1 mapped to matching Key2. Default value otherwise.</returns>
		public TKey1 GetKey1 (TKey2 key2)
		{
			if (Key2toKey1Dict.ContainsKey (key2))
				return Key2toKey1Dict[key2];
			// A missing key returns default rather than throwing. For value-type keys, default
			// cannot be told apart from a stored default value.
			return default(TKey1);
		}

		/// <summary>
		/// Return the Key2 mapped to the provided Key1.
		/// </summary>
		/// <param name="key1">Record with Key1 matching this parameter.</param>
		/// <returns>Key2 mapped to matching Key1. Default value otherwise.</returns>
		public TKey2 GetKey2 (TKey1 key1)
		{
			if (Key1toKey2Dict.ContainsKey (key1))
				return Key1toKey2Dict[key1];
			return default(TKey2);
		}

		/// <summary>
		/// Check for any records with Key1 and Key2 mapped to the provided keys.
		/// </summary>
		/// <param name="key1">Key1 value</param>
		/// <param name="key2">Key2 value</param>
		/// <returns>
		/// True in the records mapped to the provided keys is found, 
		/// False otherwise.
		/// </returns>
		public bool ContainsKey1Key2 (TKey1 key1, TKey2 key2)
		{
			// This returns true only when key1 exists and maps to exactly key2, compared with
			// Equals.
			if (Key1toKey2Dict.ContainsKey (key1))
				return Key1toKey2Dict[key1].Equals (key2);
			return false;
		}

		/// <summary>
		/// Check if dictionnary contains a matching key1.
		/// </summary>
		/// <param name="key1">Key value we are searching</param>
		/// <returns>
		/// True in the records mapped to the provided keys is found, 
		/// False otherwise.
		/// </returns>
		public bool ContainsKey1 (TKey1 key1)
		{
			return Key1toKey2Dict.ContainsKey (key1);
		}

		/// <summary>
		/// Check if dictionnary contains a matching key.
		/// </summary>
		/// <param name="key2">Key value we are searching</param>
		/// <returns>
		/// True in the records mapped to the provided keys is found, 
		/// False otherwise.
		/// </returns>
		public bool ContainsKey2 (TKey2 key2)
		{
			return Key2toKey1Dict.ContainsKey (key2);
		}
	}
}
