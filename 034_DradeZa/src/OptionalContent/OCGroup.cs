/*
 * Wraps one optional content group dictionary and keeps its name, intent, usage and visibility in
 * fields. The dictionary constructor reads those fields from an existing dictionary through Parse.
 * The name constructor starts with View intent and no usage, then calls Rebuild to write a new
 * dictionary and add it to the document. The visible state is the base m_bOn, set by SetOnState,
 * unless an override taken from the usage export or print state replaces it. Name changes and
 * override changes notify the document collection.
 */
using System;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.OptionalContent
{
	/// <summary>
	/// Optional Content Group (OCG) as described in ISO/IEC 32000-1:2008 pp. 290-296<br/>
	/// An optional content group is a dictionary representing a collection of graphics that 
	/// can be made visible or invisible dynamically by users of viewer applications
	/// </summary>
	public class OCGroup : IOCGroup, IComparable<OCGroup>
	{
		/// <summary>
		/// Layered over m_bOn; Unchanged lets the base state show through On.
		/// </summary>
		private enum OCOverrideValueEnum
		{
			Unchanged = 0,
			On = 1,
			Off = 2
		}

		private const string KEY_TYPE = "Type";
		private const string KEY_NAME = "Name";
		private const string KEY_INTENT = "Intent";
		private const string KEY_USAGE = "Usage";

		private OCProperties m_oOCProperties;
		private Document m_oDoc;
		private PDFDictionary m_oDict;
		private string m_sName;
		private OCIntentEnum m_eIntent;
		private OCUsage m_oUsage;
		private bool m_bOn;
		private bool m_bLocked;
		private OCOverrideValueEnum m_eOverrideValue;

		internal OCGroup(OCProperties pOCProperties, Document pDoc, PDFDictionary pDict)
		{
			m_oOCProperties = pOCProperties;
			m_oDoc = pDoc;
			m_oDict = pDict;
			m_bOn = true;
			m_bLocked = false;
			m_eOverrideValue = OCOverrideValueEnum.Unchanged;
			// Parse needs m_oDict already assigned because it reads Name, Intent and Usage from
			// it.
			Parse();
		}

		internal OCGroup(OCProperties pOCProperties, Document pDoc, string pName)
		{
			m_oOCProperties = pOCProperties;
			m_oDoc = pDoc;
			m_oDict = null;
			m_sName = pName;
			m_bOn = true;
			m_bLocked = false;
			m_eIntent = OCIntentEnum.View;
			m_oUsage = null;
			m_eOverrideValue = OCOverrideValueEnum.Unchanged;
			// m_oDict is null here, so Rebuild creates the dictionary and adds it to the document.
			Rebuild();
		}

		public string Key
		{
			// Needs m_oDict to be set, which both constructors ensure.
			get { return m_oDoc.Key + m_oDict.Key; }
		}

		internal void Edit()
		{
			m_oDoc.Edit(m_oDict.PDFXRefPtr);
		}

		/// <summary>
		/// Return The OCProperties for this OCGroup
		/// </summary>
		public OCProperties OCProperties
		{
			get { return m_oOCProperties; }
		}

		public string Name
		{
			get { return m_sName; }
			set 
			{
				m_sName = value;
				// Only notifies listeners; the dictionary's Name entry keeps its old text until
				// Rebuild writes m_sName into it.
				this.m_oDoc.Documents.DoOptionalContentChanged(this.m_oDoc, OCChangedModeEnum.Rename);
			}
		}

		public OCIntentEnum Intent
		{
			get { return m_eIntent; }
			set { m_eIntent = value; }
		}

		public OCUsage Usage
		{
			get { return m_oUsage; }
		}

		public OCUsage CreateUsage()
		{
			// Created lazily, so repeated calls return the same instance.
			if (m_oUsage == null)
				m_oUsage = new OCUsage(m_oDoc);

			return m_oUsage;
		}

		public bool On
		{
			get
			{
				// Example: with m_bOn false and an override of On, this returns true.
				switch (m_eOverrideValue)
				{
				case OCOverrideValueEnum.Unchanged:
					return m_bOn;
				case OCOverrideValueEnum.On:
					return true;
				case OCOverrideValueEnum.Off:
					return false;
				}

				return m_bOn;
			}
		}

		public bool HasOverride
		{
			get { return m_eOverrideValue != OCOverrideValueEnum.Unchanged; }
		}

		public void SetOverrideAndOptionalContent(OCOverrideEnum pOverride)
		{
			// The change is bracketed by a before-notification and a full-refresh notification.
			m_oDoc.Documents.DoOptionalContentBeforeChanged(m_oDoc);
			SetOverride(pOverride);
			m_oDoc.Documents.DoOptionalContentChanged(m_oDoc, OCChangedModeEnum.FullRefresh);
		}

		internal void SetOverride(OCOverrideEnum pOverride)
		{
			switch (pOverride)
			{
			case OCOverrideEnum.None:
				m_eOverrideValue = OCOverrideValueEnum.Unchanged;
				break;
			case OCOverrideEnum.Export:
				// An export state of "ON" maps to On and any other value maps to Off; with no
				// usage or no export entry, the override is cleared.
				if (m_oUsage != null && m_oUsage.HasExport)
					m_eOverrideValue = (m_oUsage.ExportState == "ON") ? OCOverrideValueEnum.On : OCOverrideValueEnum.Off;
				else
					m_eOverrideValue = OCOverrideValueEnum.Unchanged;
				break;
			case OCOverrideEnum.Print:
				if (m_oUsage != null && m_oUsage.HasPrint)
					m_eOverrideValue = (m_oUsage.PrintState == "ON") ? OCOverrideValueEnum.On : OCOverrideValueEnum.Off;
				else
					m_eOverrideValue = OCOverrideValueEnum.Unchanged;
				break;
			// All forces the group on whatever its base state.
			case OCOverrideEnum.All:
				m_eOverrideValue = OCOverrideValueEnum.On;
				break;
			}
		}

		public bool Locked
		{
			get { return m_bLocked; }
		}

		public int? ID
		{
			get
			{
				var pdfXRefPtr = m_oDict.PDFXRefPtr;
				// Null when the dictionary is direct and has no cross-reference pointer.
				return pdfXRefPtr != null ? (int?) pdfXRefPtr.Index : null;
			}
		}

		internal PDFDictionary Dict
		{
			get { return m_oDict; }
		}

		private void Parse()
		{
			var oName = m_oDoc.GetXRefItem(m_oDict[KEY_NAME]) as PDFString;
			// A missing or non-string Name gives an empty name.
			m_sName = oName != null ? new PDFTextString(oName).Value : string.Empty;

			var oIntent = m_oDoc.GetXRefItem(m_oDict[KEY_INTENT]);
			m_eIntent = OCProperties.ParseIntent(oIntent);

			var oUsageObj = m_oDoc.GetXRefItem(m_oDict[KEY_USAGE]);
			var oUsage = oUsageObj as PDFDictionary;
			// Usage is kept only when the entry resolves to a dictionary.
			if (oUsage != null)
				m_oUsage = new OCUsage(m_oDoc, oUsage);
			else
				m_oUsage = null;
		}

		public void Rebuild()
		{
			bool newDict = (m_oDict == null);

			// An existing dictionary is marked as edited before any of its entries change.
			if (!newDict)
				m_oDoc.Edit(m_oDict.PDFXRefPtr);
			else
				m_oDict = new PDFDictionary();

			m_oDict[KEY_TYPE] = new PDFName("OCG");
			m_oDict[KEY_NAME] = new PDFTextString(m_sName).Encode();

			// View alone removes the Intent entry, View with Design writes an array of both names,
			// Design alone writes a single name, and neither removes the entry.
			if ((m_eIntent & OCIntentEnum.View) == OCIntentEnum.View)
			{
				if ((m_eIntent & OCIntentEnum.Design) == OCIntentEnum.Design)
				{
					var pArray = new PDFArray();
					pArray.Add(new PDFName("View"));
					pArray.Add(new PDFName("Design"));
					m_oDict[KEY_INTENT] = pArray;
				}
				else
					m_oDict.Remove(KEY_INTENT);
			}
			else if ((m_eIntent & OCIntentEnum.Design) == OCIntentEnum.Design)
			{
				m_oDict[KEY_INTENT] = new PDFName("Design");
			}
			else
			{
				m_oDict.Remove(KEY_INTENT);
			}

			if (m_oUsage != null)
			{
				m_oUsage.Rebuild();
				var oUsageDict = m_oUsage.Dict;
				// Usage is linked by reference when it has its own cross-reference pointer, and
				// embedded directly otherwise.
				var oUsageObj = oUsageDict.PDFXRefPtr != null ? (PDFObject)oUsageDict.PDFXRefPtr : oUsageDict;
				m_oDict[KEY_USAGE] = oUsageObj;
			}
			else
				m_oDict.Remove(KEY_USAGE);

			// A new dictionary is added to the document only after all its entries are filled.
			if (newDict)
				m_oDoc.Add(m_oDict);
		}

		public override string ToString()
		{
			return m_sName;
		}

		public void SetOnState(bool pOn)
		{
			m_bOn = pOn;
		}

		public void SetLockedState(bool pLocked)
		{
			m_bLocked = pLocked;
		}

		public override bool Equals(object obj)
		{
			var oCGroup = obj as OCGroup;
			if (oCGroup != null)
			{
				if (oCGroup.m_oDict == null && m_oDict == null)
					return false;

				// Two direct dictionaries are equal when their contents match.
				if (oCGroup.m_oDict.PDFXRefPtr == null && m_oDict.PDFXRefPtr == null)
					return oCGroup.m_oDict.CompareData(m_oDict);

				// Indirect dictionaries are equal when they share the document and the
				// cross-reference pointer.
				return (oCGroup.m_oDoc == m_oDoc && oCGroup.m_oDict.PDFXRefPtr == m_oDict.PDFXRefPtr);
			}

			if (obj == null)
				return false;

			throw new ArgumentException();
		}

		// ReSharper disable once NonReadonlyMemberInGetHashCode
		public override int GetHashCode()
		{
			// Hashing follows the same cases as Equals: no dictionary, a direct dictionary, or a
			// pointer.
			if (m_oDict == null)
				return m_oDoc.GetHashCode();

			if (m_oDict.PDFXRefPtr == null)
				return m_oDoc.GetHashCode() + m_oDict.GetHashCode();

			return m_oDoc.GetHashCode() + m_oDict.PDFXRefPtr.GetHashCode();
		}

		public int CompareTo(OCGroup other)
		{
			// Orders groups by name using String.CompareTo, which is culture-sensitive.
			return m_sName.CompareTo(other.m_sName);
		}

		internal OCGroup Clone(Document newDoc)
		{
			// The copy goes through the name constructor, so it gets a fresh dictionary in newDoc
			// with View intent and no usage.
			return new OCGroup(m_oOCProperties.Clone(newDoc, m_oDict), newDoc, m_sName);
		}
	}
}
