/*
 * Maps tool chest entries to lookup Items by name ID and by annotation key, so an annotation can
 * be found either way. Registration builds one Item per copy-item entry of a ToolChestItem and
 * stores it under every name it answers to. Remove drops all names pointing at that Item and can
 * delete the owning tool chest item.
 */
using System.Collections.Generic;
using Mirilix.Windows.View.Input;
using Mirilix.Framework.View.Input;

namespace Mirilix.Windows.Tabs.ToolChest
{
	class ToolChestLookupTable
	{
		Dictionary<string, Item> _tblByNameID;
		Dictionary<string, Item> _tblByKey;

		public ToolChestLookupTable()
		{
			_tblByNameID = new Dictionary<string, Item>();
			_tblByKey = new Dictionary<string, Item>();
		}

		public DradeZa.Annotations.Annotation GetAnnotationByKey(string key)
		{
			Item i;
			_tblByKey.TryGetValue(key, out i);
			return i?.Annotation;
		}

		public void RegisterItems(ToolChestItem tci, params string[] pNames)
		{
			// Names pair with entries by position, so a length mismatch registers nothing; e.g. 3
			// entries with 2 names is silently ignored.
			int count = tci.CopyItem.CopyItemItems.Count;
			if (count == pNames.Length)
			{
				for (int i = 0; i < count; i++)
				{
					BBCopyItemItem cii = tci.CopyItem.CopyItemItems[i];
					Item itm = new Item(tci, cii);
					// Indexer assignment lets a repeated name or key overwrite the earlier Item
					// instead of throwing.
					_tblByNameID[pNames[i]] = itm;
					_tblByNameID[cii.Annotation.NameID] = itm;
					_tblByKey[cii.Annotation.Key] = itm;
				}
			}
		}

		public void RegisterItems(ToolChestItem tci)
		{
			foreach (BBCopyItemItem cii in tci.CopyItem.CopyItemItems)
			{
				Item itm = new Item(tci, cii);
				_tblByNameID[cii.Annotation.NameID] = itm;
				_tblByKey[cii.Annotation.Key] = itm;
			}
		}

		internal bool TryGetValue(string nameID, out Item tcli)
		{
			return _tblByNameID.TryGetValue(nameID, out tcli);
		}
		internal void Remove(DradeZa.Annotations.Annotation pAnnotation, bool pDeleteItem)
		{
			Item remItem = null;
			if (_tblByNameID.TryGetValue(pAnnotation.NameID, out remItem))
			{
				// Keys are copied first because removing entries while enumerating the live key
				// collection would throw.
				foreach (string nameID in new List<string>( _tblByNameID.Keys))
				{
					// Reference comparison also catches caller-supplied extra names that point at
					// the same Item.
					if (ReferenceEquals(_tblByNameID[nameID], remItem))
					{
						_tblByNameID.Remove(nameID);
					}
				}
			}

			if (_tblByKey.ContainsKey(pAnnotation.Key))
			{
				_tblByKey.Remove(pAnnotation.Key);
			}

			if (remItem != null && pDeleteItem)
			{
				remItem.ToolChestItem.DeleteItem();
			}
		}

		internal class Item
		{
			ToolChestItem m_oToolChestItem;
			BBCopyItemItem m_oCopyItemItem;

			public Item(ToolChestItem pToolChestItem, BBCopyItemItem pCopyItemItem)
			{
				m_oToolChestItem = pToolChestItem;
				m_oCopyItemItem = pCopyItemItem;
			}

			public ToolChestItem ToolChestItem
			{
				get { return m_oToolChestItem; }
			}

			public BBCopyItemItem CopyItemItem
			{
				get { return m_oCopyItemItem; }
			}

			public DradeZa.Annotations.Annotation Annotation
			{
				get { return m_oCopyItemItem.Annotation; }
			}
		}
	}
}
