/*
 * Reads a membership dictionary whose visibility depends on a set of groups. ParseData checks the
 * Type name before it constructs an instance. Parse resolves the OCGs entry into OCGroup objects
 * through the OCProperties lookup and reads the P policy. On combines the member groups' On values
 * according to that policy.
 */
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using System.Collections.Generic;

namespace DradeZa.OptionalContent
{
	/// <summary>
	/// Optional Content Membership Dictionary (OCMD) as described in ISO/IEC 32000-1:2008
	/// 	pp. 296-299.
	/// </summary>
	public class OCMembership : IOCGroup
	{
		/// <summary>
		/// Defaults to AnyOn when P is missing or has an unknown name.
		/// </summary>
		private enum OCMPolicyEnum
		{
			AllOn = 0,
			AnyOn = 1,
			AnyOff = 2,
			AllOff = 3
		}

		private const string KEY_TYPE = "Type";
		private const string KEY_OCGS = "OCGs";
		private const string KEY_P = "P";
		private const string KEY_VE = "VE";

		private OCProperties m_oOCProperties;
		private Document m_oDocument;
		private PDFDictionary m_oDict;
		private List<OCGroup> m_oOCGList;
		private OCMPolicyEnum m_eOCMPolicy;

		internal static OCMembership ParseData(OCProperties pOCProperties, Document pDoc, PDFDictionary pDict)
		{
			// Returns null unless Type resolves to the name OCMD.
			var oType = pDoc.GetXRefItem(pDict[KEY_TYPE]) as PDFName;
			if (oType != null && oType.Value == "OCMD")
				return new OCMembership(pOCProperties, pDoc, pDict);

			// Not an OCMD
			return null;
		}

		internal OCMembership(OCProperties pOCProperties, Document pDoc, PDFDictionary pDict)
		{
			m_oOCProperties = pOCProperties;
			m_oDocument = pDoc;
			m_oOCGList = new List<OCGroup>();
			Parse(pDict);
		}

		private void Parse(PDFDictionary pDict)
		{
			m_oDict = pDict;

			OCGroup oOCGroup = null;
			// OCGs may be a reference to one group dictionary, a reference to an array, or a
			// direct array.
			var pOCGsObj = m_oDict[KEY_OCGS];
			if (pOCGsObj is PDFXRefPtr)
			{
				var oXRef = m_oDocument.GetXRefItem(pOCGsObj);
				// A referenced dictionary is one group; any other referenced object replaces
				// pOCGsObj so an indirect array falls through to the array branch.
				if (oXRef is PDFDictionary)
				{
					oOCGroup = m_oOCProperties.LookupOCGroup(pOCGsObj as PDFXRefPtr) as OCGroup;
					if (oOCGroup != null)
						m_oOCGList.Add(oOCGroup);
				}
				else
					pOCGsObj = oXRef;
			}

			if (pOCGsObj is PDFArray)
			{
				foreach (PDFXRefPtr oXRef in (pOCGsObj as PDFArray))
				{
					// References that the lookup does not resolve to an OCGroup are left out.
					oOCGroup = m_oOCProperties.LookupOCGroup(oXRef) as OCGroup;
					if (oOCGroup != null)
						m_oOCGList.Add(oOCGroup);
				}
			}

			m_eOCMPolicy = OCMPolicyEnum.AnyOn;
			var oPolicyObj = m_oDocument.GetXRefItem(m_oDict[KEY_P]);
			var oPolicyPObj = oPolicyObj as PDFName;
			if (oPolicyPObj != null)
			{
				switch (oPolicyPObj.Value)
				{
				case "AllOn":
					m_eOCMPolicy = OCMPolicyEnum.AllOn;
					break;
				case "AnyOn":
					m_eOCMPolicy = OCMPolicyEnum.AnyOn;
					break;
				case "AnyOff":
					m_eOCMPolicy = OCMPolicyEnum.AnyOff;
					break;
				case "AllOff":
					m_eOCMPolicy = OCMPolicyEnum.AllOff;
					break;
				}
			}
		}

		/// <summary>
		/// Return The OCProperties for this OCMembership
		/// </summary>
		public OCProperties OCProperties
		{
			get { return m_oOCProperties; }
		}

		internal PDFDictionary Dict
		{
			get { return m_oDict; }
		}

		/// <summary>
		///  OCGs entry. This entry is manditory.
		/// </summary>
		///
		///  OCGs Explanation:
		/// 	The membership dictionary must contain the OCGs entry, which refers to either an OCG 
		///		or to an array of OCGs.
		public IReadOnlyList<OCGroup> OCGroups
		{
			get { return m_oOCGList; }
		}

		public bool On
		{
			get
			{
                // An empty group list counts as visible whatever the policy.
                if (m_oOCGList.Count == 0)
                    return true;
                bool bOn = false;
				// Example with two groups, one on and one off: AnyOn gives true, AllOn gives
				// false, AnyOff gives true and AllOff gives false.
				switch (m_eOCMPolicy)
				{
				case OCMPolicyEnum.AnyOn:
					bOn = false;
					foreach (var oOCGroup in m_oOCGList)
						bOn |= oOCGroup.On;
					break;
				case OCMPolicyEnum.AllOn:
					bOn = true;
					foreach (var oOCGroup in m_oOCGList)
						bOn &= oOCGroup.On;
					break;
				case OCMPolicyEnum.AnyOff:
					bOn = false;
					foreach (var oOCGroup in m_oOCGList)
						bOn |= !oOCGroup.On;
					break;
				case OCMPolicyEnum.AllOff:
					bOn = true;
					foreach (var oOCGroup in m_oOCGList)
						bOn &= !oOCGroup.On;
					break;
				default:
					bOn = true;
					break;
				}

                return bOn;
			}
		}
	}
}
