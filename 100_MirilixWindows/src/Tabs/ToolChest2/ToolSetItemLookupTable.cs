using System.Collections.Generic;
using DradeZa.Annotations;
using System.Xaml;
using Mirilix.Windows.View.Input;
using Mirilix.Framework.View.Input;

namespace Mirilix.Windows.Tabs.ToolChest2
{
	/// <summary>
	/// Simple class for finding tools with a key.
	/// This lookup table takes advantage of the fact that the dictionary
	/// value is a class reference, so as long as we don't create
	/// new instances of class everytime we register items
	/// we won't end up with duplicated items.
	/// </summary>
	class ToolSetItemLookupTable
	{
		internal class Item
		{
			public Item(AToolSetItemModel pToolSetItem,
				BBCopyItemItem pCopyItemItem)
			{
				_toolSetItem = pToolSetItem;
				_copyItemItem = pCopyItemItem;
			}
			public AToolSetItemModel ToolSetItem { get { return _toolSetItem; } }
			public BBCopyItemItem CopyItemItem { get { return _copyItemItem; } }
			public Annotation Annotation { get { return _copyItemItem.Annotation; } }

			private AToolSetItemModel _toolSetItem;
			private BBCopyItemItem _copyItemItem;
		}

		public ToolSetItemLookupTable()
		{
			_tblByNameID = new Dictionary<string, Item>();
			_tblByKey = new Dictionary<string, Item>();
		}

		/// <summary>
		/// Gets an annotation by its key. This annotation instance is the default annotation for a given tool instance.
		/// This is used to find the annotation used in the preview, as opposed to modifying a single annotation
		/// or annotations in the tool's tile.
		/// </summary>
		/// <param name="key">The Annotation's key.</param>
		/// <returns>The annotation if found, otherwise null.</returns>
		public Annotation GetAnnotationByKey(string key)
		{
			Item tcli = null;
			// A null key throws from Dictionary.
			_tblByKey.TryGetValue(key, out tcli);
			return tcli?.Annotation;
		}

		/// <summary>
		/// Registers the item in the look up table. The pNames take precendence, 
		/// but in theory each name will map to each annotation in the copyItemItem.
		/// </summary>
		public void RegisterItems(AToolSetItemModel pToolSetItem,
			params string[] pNames)
		{
			int n = pToolSetItem.CopyItem.CopyItemItems.Count;
			// Registers nothing unless there is exactly one name per CopyItemItem; a mismatch is
			// silently ignored.
			if (n == pNames.Length)
			{
				for (int i = 0; i < n; i++)
				{
					var ci = pToolSetItem.CopyItem.CopyItemItems[i];
					Item tcli = new Item(pToolSetItem, ci);
					// The given name and the annotation's NameID share one Item instance. Remove
					// relies on this by matching entries by reference. A repeated key overwrites
					// the earlier entry.
					_tblByNameID[pNames[i]] = tcli;
					_tblByNameID[ci.Annotation.NameID] = tcli;
					_tblByKey[ci.Annotation.Key] = tcli;
				}
			}
		}

		/// <summary>
		/// Registers all annotations in the ToolSetItem's CopyItemItems with the lookup table.
		/// </summary>
		public void RegisterItems(AToolSetItemModel pToolSetItem)
		{
			// A null tool set item or a missing CopyItem is ignored.
			if (pToolSetItem?.CopyItem != null)
			{
				foreach (var ci in pToolSetItem.CopyItem.CopyItemItems)
				{
					Item tcli = new Item(pToolSetItem, ci);
					_tblByNameID[ci.Annotation.NameID] = tcli;
					_tblByKey[ci.Annotation.Key] = tcli;
				}
			}
		}
		internal bool TryGetValueByNameID(string nameID, out Item tcli)
		{
			return _tblByNameID.TryGetValue(nameID, out tcli);
		}

		internal bool TryGetValueByKey(string pKey, out Item tcli)
		{
			return _tblByKey.TryGetValue(pKey, out tcli);
		}

		/// <summary>
		/// Every name entry pointing at the Item found by NameID is dropped, but only the
		/// annotation's own Key entry is removed. DeleteItem runs only if the NameID was found.
		/// </summary>
		internal void Remove(Annotation pAnnotation, bool pDeleteItem)
		{
			Item tcli = null;
			// Dictionaries don't have a way to lookup by value or
			// remove by value so we have to do this hunt and peck bullshit.
			if (_tblByNameID.TryGetValue(pAnnotation.NameID, out tcli))
			{
				foreach (var ci in new List<string>(_tblByNameID.Keys))
				{
					if (_tblByNameID[ci] == tcli)
					{
						_tblByNameID.Remove(ci);
					}
				}
			}
			if (_tblByKey.ContainsKey(pAnnotation.Key))
			{
				_tblByKey.Remove(pAnnotation.Key);
			}
			if (tcli != null && pDeleteItem)
			{
				tcli.ToolSetItem.DeleteItem();
			}
		}

		private Dictionary<string, Item> _tblByNameID;
		private Dictionary<string, Item> _tblByKey;
	}
}
