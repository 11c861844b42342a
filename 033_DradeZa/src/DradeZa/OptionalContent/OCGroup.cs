using System;

using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.OptionalContent
{
	/// <summary>
	/// Represents a layer in an Optional Content Group (OCG).
	/// </summary>
	public class OCGroup : IOCGroup, IComparable<OCGroup>
	{
		OCProperties _pOCProperties;
		Document _pDoc;
		PDFDictionary _pDict;
		string _pName;
		OCIntentEnum _pIntent;
		OCUsage _pUsage;
		bool _pOn;
		bool _pLocked;
		OCOverrideValueEnum _pOverrideValue;

		enum OCOverrideValueEnum
		{
			Unchanged = 0,
			On = 1,
			Off = 2
		}

		internal OCGroup(OCProperties pOCProperties, Document pDoc, PDFDictionary pDict)
		{
			_pOCProperties = pOCProperties;
			_pDoc = pDoc;
			_pDict = pDict;
			_pOn = true;
			_pLocked = false;
			_pOverrideValue = OCOverrideValueEnum.Unchanged;
			// A layer starts on and unlocked. The configuration applies its real state later
			// through SetOn and SetLocked.
			InitializeFromDictionary();
		}

		internal OCGroup( OCProperties pOCProperties, Document pDoc, string pName )
		{
			_pOCProperties = pOCProperties;
			_pDoc = pDoc;
			_pDict = null;
			_pName = pName;
			_pOn = true;
			_pLocked = false;
			_pIntent = OCIntentEnum.View;
			_pUsage = null;
			_pOverrideValue = OCOverrideValueEnum.Unchanged;
			// Rebuild creates the dictionary and inserts it into the document, so a layer made
			// from a name is always registered at once.
			Rebuild();
		}

		internal void DeleteFromDocument()
		{
			// Only the cached copy is dropped, so the next resolve of this reference no longer
			// returns this layer's dictionary.
			_pDoc.ClearCachedObject(_pDict.GetXRefPtr());
		}

		/// <summary>
		/// Returns the OCProperties instance this OCGroup belongs to.
		/// </summary>
		public OCProperties OCProperties => _pOCProperties;

		/// <summary>
		/// Returns the name displayed in the UI of this layer.
		/// </summary>
		public string Name
		{
			get { return _pName; }
			set { _pName = value; }
		}

		/// <summary>
		/// Gets and sets the intents for this layer.
		/// </summary>
		public OCIntentEnum Intent
		{
			get { return _pIntent; }
			set { _pIntent = value; }
		}

		/// <summary>
		/// Returns the usage dictionary for this layer.
		/// </summary>
		public OCUsage Usage => _pUsage;

		/// <summary>
		/// Creates a new usage dictionary for this layer and adds it to this layer.
		/// If a usage dictionary already exists, the existing one is returned.
		/// NOTE: changes made to the returned usage dictionary will not take effect until
		/// Rebuild() is called on this layer.
		/// </summary>
		public OCUsage CreateUsage()
		{
			// Repeated calls return the same instance, so edits made to an earlier result are
			// kept.
			if ( _pUsage == null ){
				_pUsage = new OCUsage( _pDoc );
			}
			return _pUsage;
		}

		/// <summary>
		/// Tells if this layer is enabled. This value takes into account if an
		/// override value is set for this group.
		/// </summary>
		public bool On
		{
			get
			{
				// The override wins over the stored state: Unchanged falls back to the on/off
				// value set from the configuration, while On and Off ignore it.
				switch (_pOverrideValue) {
				case OCOverrideValueEnum.Unchanged:
					return _pOn;
				case OCOverrideValueEnum.On:
					return true;
				case OCOverrideValueEnum.Off:
					return false;
				default:
					return _pOn;
				}
			}
		}

		/// <summary>
		/// Tells if an override value has been set for this group.
		/// </summary>
		public bool HasOverride => _pOverrideValue != OCOverrideValueEnum.Unchanged;

		/// <summary>
		/// Internal override setter
		/// </summary>
		internal void SetOverride(OCOverrideEnum pOverrideValue)
		{
			switch (pOverrideValue) {
			// Values not listed below leave the current override as it is.
			default:
				break;
			case OCOverrideEnum.None:
				_pOverrideValue = OCOverrideValueEnum.Unchanged;
				break;
			case OCOverrideEnum.Export:
				// An export override copies the usage export state. Only the exact text "ON"
				// counts as on and any other value as off. Without a usage dictionary or export
				// entry the layer keeps its normal state.
				_pOverrideValue = (_pUsage != null && _pUsage.HasExport) ? (_pUsage.ExportState == "ON" ? OCOverrideValueEnum.On : OCOverrideValueEnum.Off) : OCOverrideValueEnum.Unchanged;
				break;
			case OCOverrideEnum.Print:
				// A print override works the same way as export, using the usage print state.
				_pOverrideValue = (_pUsage != null && _pUsage.HasPrint) ? (_pUsage.PrintState == "ON" ? OCOverrideValueEnum.On : OCOverrideValueEnum.Off) : OCOverrideValueEnum.Unchanged;
				break;
			case OCOverrideEnum.All:
				// All forces the layer on whatever its usage says.
				_pOverrideValue = OCOverrideValueEnum.On;
				break;
			}
		}

		/// <summary>
		/// Tells if this layer is locked. Locked layers will not be shown in the
		/// UI to the end user and can not be changed by the end user.
		/// This value will always be false if the layer is part of the
		/// OCProperties/OCGs array.
		/// </summary>
		public bool Locked => _pLocked;

		/// <summary>
		/// Internal function used by the OCProperties::AddToDocument function.
		/// </summary>
		/// <returns>PDFDictionary</returns>
		internal PDFDictionary GetDictionary() { return _pDict; }

		void InitializeFromDictionary()
		{
			// If Name is missing or not a string, the name stays null.
			var pName = _pDoc.Resolve(_pDict["Name"]) as PDFString;
			if (pName != null)
				_pName = new PDFTextString(pName).Value;

			var pIntent = _pDoc.Resolve(_pDict["Intent"]);
			_pIntent = OCProperties.GetOCIntentFromPDFObject(pIntent);

			var pUsage = _pDoc.Resolve(_pDict["Usage"]) as PDFDictionary;
			// A Usage entry that does not resolve to a dictionary is treated as no usage at all.
			if (pUsage != null)
				_pUsage = new OCUsage(_pDoc, pUsage );
			else
				_pUsage = null;
		}

		/// <summary>
		/// Call this function after modifing this layer to update it's dictionary.
		/// </summary>
		public void Rebuild()
		{
			var bNew = (_pDict == null);
			if ( !bNew )
			{
				// The cached copy is cleared before rewriting, so later resolves see the new
				// entries and not a stale object.
				_pDoc.ClearCachedObject(_pDict.GetXRefPtr());
			}
			else
			{
				_pDict = new PDFDictionary();
			}

			_pDict["Type"] = new PDFName("OCG");
			_pDict["Name"] = new PDFTextString(_pName).Encode();

			// View alone removes Intent, because an absent Intent reads back as View. View plus
			// Design is written as an array and Design alone as a single name. With neither flag
			// the key is also removed, which reads back as View.
			if ( ( _pIntent & OCIntentEnum.View ) == OCIntentEnum.View)
			{
				if ( ( _pIntent & OCIntentEnum.Design ) == OCIntentEnum.Design)
				{
					var pArray = new PDFArray();
					pArray.Add(new PDFName("View"));
					pArray.Add(new PDFName("Design"));
					_pDict["Intent"] = pArray;
				}
				else
				{
					_pDict.Remove( "Intent" );
				}
			} else if ( ( _pIntent & OCIntentEnum.Design ) == OCIntentEnum.Design)
			{
				_pDict["Intent"] = new PDFName("Design");
			}
			else
			{
				_pDict.Remove( "Intent" );
			}

			if (_pUsage != null )
			{
				// The usage dictionary is rebuilt first so that the reference or dictionary stored
				// below is current.
				_pUsage.Rebuild();
				var pUsage = _pUsage.GetDictionary();

				// The usage is stored as an indirect reference when it has one, otherwise inline.
				_pDict["Usage"] = (PDFObject)pUsage.GetXRefPtr() ?? pUsage;
			}
			else
			{
				_pDict.Remove( "Usage" );
			}

			// Only a newly created dictionary is inserted; an existing one is already in the
			// document.
			if (bNew)
				_pDoc.Insert(_pDict);
		}

		/// <summary>
		/// Returns the name of this layer.
		/// </summary>
		public override string ToString() => _pName;

		/// <summary>
		/// Internal function to set this layers on/off state
		/// </summary>
		internal void SetOn(bool pOn) { _pOn = pOn; }

		/// <summary>
		/// Internal function to lock this layer from the UI.
		/// </summary>
		internal void SetLocked(bool pLocked) { _pLocked = pLocked; }

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// Throws if the object is not an OCGroup object or null.
		/// </summary>
		/// <returns>true if the specified object is equal to the current object; otherwise, false.
		/// Will return false if both the objects are null.</returns>
		/// <exception cref="ArgumentException">If obj is not of OCGroup type nor null.</exception>
		public override bool Equals(object obj)
		{
			if (obj is OCGroup other)
			{
				// Two layers without dictionaries are never equal, not even the same instance.
				if ( other._pDict == null && _pDict == null )
					return false;
				if (other._pDict.GetXRefPtr() == null && _pDict.GetXRefPtr() == null)
				{
					// Dictionaries that are not indirect objects compare by content.
					return other._pDict.CompareData(_pDict);
				}
				// Otherwise two layers are equal when they share the document and the same
				// indirect reference.
				return ((other._pDoc == _pDoc) && (other._pDict.GetXRefPtr() == _pDict.GetXRefPtr()));
			}

			if (obj == null)
				return false;

			throw new ArgumentException();
		}

	    /// <inheritdoc />
	    public override int GetHashCode()
		{
			// The hash uses the same key as equality: the reference when there is one, else the
			// dictionary.
			if ( _pDict == null )
				return _pDoc.GetHashCode() + base.GetHashCode();
			if ( _pDict.GetXRefPtr() == null )
				return _pDoc.GetHashCode() + _pDict.GetHashCode();
			return _pDoc.GetHashCode() + _pDict.GetXRefPtr().GetHashCode();
		}

		/// <inheritdoc />
		public int CompareTo(OCGroup other) => _pName.CompareTo(other._pName);
	}
}
