using System;
using System.Collections.Generic;

using DradeZa.PDFTypes;

namespace DradeZa.OptionalContent
{
	/// <summary>
	/// Class to represent an Optional Content Membership Dictionary.
	/// See PDF spec 8.11.2.2.
	/// </summary>
	public class OCMembership : IOCGroup
	{
		OCProperties _pOCProperties;
		Document _pDoc;
		PDFDictionary _pDict;
		List<OCGroup> _pOCGs;
		OCMPolicyEnum _pPolicy;

		enum OCMPolicyEnum
		{
			AllOn = 0,
			AnyOn = 1,
			AnyOff = 2,
			AllOff = 3,
		}

		internal static OCMembership FromPDFDictionary( OCProperties pOCProperties, Document pDoc, PDFDictionary pDict )
		{
			// Any dictionary whose Type is not OCMD gives null rather than a membership.
			var pType = pDoc.Resolve(pDict["Type"]) as PDFName;
			if (pType != null && pType.Value == "OCMD")
			{
				return new OCMembership(pOCProperties, pDoc, pDict );
			}
			return null;
		}

		internal OCMembership( OCProperties pOCProperties, Document pDoc, PDFDictionary pDict )
		{
			_pOCProperties = pOCProperties;
			_pDoc = pDoc;
		    _pOCGs = new List<OCGroup>();
			InitializeFromDictionary( pDict );
		}

		void InitializeFromDictionary( PDFDictionary pDictionary )
		{
			_pDict = pDictionary;
			OCGroup pGroup;

			// If OCGs exist
			var pOCG = _pDict["OCGs"];
			// with one XRPtr, that will resolve into a PDF Dictionary
			if ( pOCG is PDFXRefPtr prOCG )
			{
				// A single reference that resolves to a dictionary is one layer. Any other
				// resolved value replaces pOCG, so a referenced array falls through to the array
				// case below.
				var pDicOCG = _pDoc.Resolve( pOCG );
				if ( pDicOCG is PDFDictionary )
				{
					// References that the properties do not map to a layer are skipped.
					pGroup = _pOCProperties.GetObjectFromXRef( prOCG ) as OCGroup;
					if ( pGroup != null)
						_pOCGs.Add(pGroup);
				}
				else
				{
					pOCG = pDicOCG;
				}
			}

			// or an array of XRefs
			if ( pOCG is PDFArray pOCGArray )
			{
				// Each array element is cast to a reference, and elements that match no layer are
				// skipped.
				foreach ( PDFXRefPtr pXRef in pOCGArray )
				{
					pGroup = _pOCProperties.GetObjectFromXRef( pXRef ) as OCGroup;
					if ( pGroup != null )
						_pOCGs.Add( pGroup );
				}
			}

			// AnyOn is the policy when P is absent or has an unrecognised name.
			_pPolicy = OCMPolicyEnum.AnyOn;
			var pp = _pDoc.Resolve( _pDict["P"] );
			if ( pp is PDFName pName)
			{
				switch (pName.Value)
				{
				case "AllOn":
					_pPolicy = OCMPolicyEnum.AllOn;
					break;
				case "AnyOn":
					_pPolicy = OCMPolicyEnum.AnyOn;
					break;
				case "AnyOff":
					_pPolicy = OCMPolicyEnum.AnyOff;
					break;
				case "AllOff":
					_pPolicy = OCMPolicyEnum.AllOff;
					break;
				}
			}
		}

		/// <summary>
		/// Returns the OCProperties instance this OCGroup belongs to.
		/// </summary>
		public OCProperties OCProperties => _pOCProperties;

		/// <summary>
		/// Returns the dictionary for this membership.
		/// </summary>
		internal PDFDictionary GetDictionary() => _pDict;

		/// <summary>
		/// Returns the list of OCGroups for this OCMembership object.
		/// </summary>
		internal List<OCGroup> GetOCGroup() => _pOCGs;

		/// <summary>
		/// Tells if this membership is enabled. This is determined using the policy of the
		/// membership and the list of OCGroup values.
		/// </summary>
		public bool On
		{
			get
			{
				// A membership with no layers always counts as on.
				if (_pOCGs.Count == 0)
					return true;

				var on = false;
				// For example, with layers on, off, on: AnyOn gives true, AllOn false, AnyOff true
				// and AllOff false. Each layer's On already includes its override.
				switch (_pPolicy)
				{
				case OCMPolicyEnum.AnyOn:
					on = false;
					foreach ( var pGroup in _pOCGs )
						on |= pGroup.On;
					return on;
				case OCMPolicyEnum.AllOn:
					on = true;
					foreach ( var pGroup in _pOCGs )
						on &= pGroup.On;
					return on;
				case OCMPolicyEnum.AnyOff:
					on = false;
					foreach ( var pGroup in _pOCGs )
						on |= !pGroup.On;
					return on;
				case OCMPolicyEnum.AllOff:
					on = true;
					foreach ( var pGroup in _pOCGs )
						on &= !pGroup.On;
					return on;
				default:
					return true;
				}
			}
		}
	}
}
