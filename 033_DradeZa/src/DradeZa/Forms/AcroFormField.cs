using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Mirilix.JavaScript;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.FDF;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.RichText;
using DradeZa.Forms.Signature;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.Forms
{
	/// <summary>
	/// Abstract Acrobat form fields
	/// </summary>
	public class AcroFormField : IEnumerable
	{
		/// <summary>
		/// An indication of whether this field is in EDITOR mode.
		/// </summary>
		public static bool editMode;

		#region KEYS
		/// <summary>
		/// "KIDS"
		/// </summary>
		protected const string KEY_KIDS = "Kids";
		/// <summary>
		/// "T"
		/// </summary>
		protected const string KEY_T = "T";
		/// <summary>
		/// "V"
		/// </summary>
		protected const string KEY_V = "V";
		/// <summary>
		/// "DV"
		/// </summary>
		protected const string KEY_DV = "DV";
		/// <summary>
		/// "AA"
		/// </summary>
		protected const string KEY_AA = "AA";
		/// <summary>
		/// Form Field Button
		/// </summary>
		protected const string FIELD_BTN = "Btn";
		/// <summary>
		/// Form Field Text
		/// </summary>
		protected const string FIELD_TX = "Tx";
		/// <summary>
		/// Form Field Chocie
		/// </summary>
		protected const string FIELD_CH = "Ch";
		/// <summary>
		/// Form Field Signature
		/// </summary>
		protected const string FIELD_SIG = "Sig";
		#endregion KEYS

		/// <summary>
		/// An indication of whether this field is in EDITOR mode.
		/// </summary>
		public static bool EDIT_MODE
		{
			get
			{
				return editMode;
			}
			set
			{
				editMode = value;
			}
		}
		/// <summary>
		/// The Document that this Form Field relates to
		/// </summary>
		protected Document m_oDoc;
		/// <summary>
		/// AcroFormField Parent
		/// </summary>
		protected AcroFormField m_oParent;
		/// <summary>
		/// The AcroForm(Acrobat Form) that this field belongs to
		/// </summary>
		protected AcroForm m_oAcroForm;
		/// <summary>
		/// The dictionary that defines this field
		/// </summary>
		internal PDFDictionary m_oField;
		/// <summary>
		/// AcroFormWidget
		/// </summary>
		protected DradeZa.Annotations.AnnotationWidget m_oWidget;
		/// <summary>
		/// TriggerFormField
		/// </summary>
		internal TriggerFormField m_oAATrigger;
		/// <summary>
		/// Field Type(Btn, Tx, Ch, Sig)
		/// </summary>
		protected string m_sFT;
		/// <summary>
		/// List of AcroFormField that are grouped within this field. 
		/// <para>Groups typically denote subform items and should therefore not be considered to be distinct items. 
		/// Distict items are the child items.</para>
		/// </summary>
		protected List<AcroFormField> m_oKids;

		/// <summary>
		/// Indicates the number of fields this field is composed of (count recursively down)
		/// </summary>
		protected int m_iTotalCount;

		#region BASE_INFORMATION
		//	/FT	name	(Required; inheritable) The type of field that this dictionary describes:
		//	Btn		Button
		//	Tx		Text
		//	Ch		Choice
		//	Sig		(PDF 1.3) Signature
		//	This entry may be present only in a field dictionary, not in a merged field/widget dictionary, and it shall not be inherited from a parent field.

		//	/Parent	dictionary	(Required if this field is the child of another in the field hierarchy; absent otherwise) The field that is the immediate parent of this one (the field, if any, whose Kids array includes this field). A field can have at most one parent; that is, it can be included in the Kids array of at most one other field.

		//	/T	text string	(Optional) The partial field name (see Section 8.6.2, “Field Names”).

		//	/TU	text string	(Optional; PDF 1.3) An alternate field name, to be used in place of the actual field name wherever the field must be identified in the user interface (such as in error or status messages referring to the field). This text is also useful when extracting the document’s contents in support of accessibility to users with disabilities or for other purposes (see Section 10.8.2, “Language, and Alternate Text”).
		//
		//	/TM	text string	(Optional) The mapping name to be used when exporting interactive form field data from the document (see Section 12.7.5.2, “Exporting Interactive Form Field Data”).

		//	/Kids	array	(Optional) An array containing all the WIDGET and non-WIDGET kids of this field.
		//	/Lock dictionary (Optional; PDF 1.7) A lock dictionary that spccifies a set of document actions that individual form fields use to lock the document.

		//	/SV	dictionary	(Optional; PDF 1.7) A seed value dictionary containing information that constrains the properties of a digital signature that is applied to the field.

		#endregion BASE_INFORMATION
		/// <summary>
		/// Fully Qualified Field Name
		/// </summary>
		protected string m_sNameFull;
		/// <summary>
		/// Partial Field Name
		/// </summary>
		protected string m_sNamePartial;
		/// <summary>
		/// Alternate Field Name
		/// </summary>
		protected string m_sNameAlternate;
		/// <summary>
		/// Mapping Name
		/// </summary>
		protected string m_sNameMapping;

		/// <summary>
		/// A set of bit flags specifying various characteristics of the field.
		/// </summary>
		/// <remarks>
		/// <para>In Acrobat™ 3.0 (PDF 1.2), the flag to deal with bit 1 is known as the 
		/// <b>New Fields for Acrobat 3.0 flag</b>, and protects old 
		/// Acrobat versions from trying to process new field types. 
		/// The flag to deal with bit 19 is known as the <b>MultiLine Flag</b>, and applies 
		/// only to text field types (this is actually bit 13 
		/// of the field's flag entry).</para>
		/// <para>For Acrobat™ 6 (PDF 1.5), field access has not changed very much, 
		/// but flag bit 23 has been added. This flag is 
		/// known as the <b>Commit on Selection Change flag</b>, and applies only to choice 
		/// fields.</para>
		/// </remarks>
		protected FormFieldFlagsEnum m_eFlags;

		/// <summary>
		/// (Optional; inheritable) The default value to which the field reverts when a reset-form 
		/// action is executed. The format of this value is the same as that of V.
		/// </summary>
		protected string m_sDefaultValue;

		/// <summary>
		/// Indicates if the mouse is currently over the field.
		/// </summary>
		protected bool m_bMouseOver;

		/// <summary>
		/// Description
		/// </summary>
		[CategoryAttribute("Design"),
		DescriptionAttribute("A set of bit flags specifying various characteristics of the field.")]
		public FormFieldFlagsEnum Flags
		{
			get { return m_eFlags; }
			set { m_eFlags = value; }
		}

		internal static AcroFormField Create(Document pDoc, AcroForm pAcroForm, PDFObject pObject)
		{
			try
			{
				return AcroFormField.Create(pDoc, pAcroForm, pObject, null);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				return null;
			}
		}

		/// <summary>
		/// Creates the field of the proper type for the given field dictionary and loads its kids.
		/// </summary>
		/// <param name="pDoc">Document that the field relates to</param>
		/// <param name="pAcroForm">Acrobat Form that the field belongs to</param>
		/// <param name="pObject">Object defining the field</param>
		/// <param name="pParent">Parent field</param>
		/// <returns>The new field or null on error</returns>
		internal static AcroFormField Create(Document pDoc, AcroForm pAcroForm, PDFObject pObject, AcroFormField pParent)
		{
			try
			{
				PDFDictionary pdField = pDoc.Resolve(pObject) as PDFDictionary;
				if (pdField == null)
					return null;

				AcroFormField oField = null;
				// Flags are read with pNamedOnly set, so a nameless widget dictionary defers to
				// its parent field's /Ff. A missing /Ff means no flags.
				PDFNumber pdnFlags = pDoc.Resolve(GetField(pDoc, pdField, "Ff", false, true)) as PDFNumber;
				FormFieldFlagsEnum eFlags = (FormFieldFlagsEnum)(pdnFlags != null ? pdnFlags.ValueInt : 0);
				PDFName pdnType = pDoc.Resolve(GetField(pDoc, pdField, "FT")) as PDFName;
				if (pdnType != null && pdnType.Value != null)
				{
					switch (pdnType.Value)
					{
						case FIELD_BTN:
							// Buttons and choices share one /FT value each. The Pushbutton and
							// Combo flag bits decide which concrete class is built. Radio buttons
							// fall into the check-box class.
							if ((eFlags & FormFieldFlagsEnum.Pushbutton) == FormFieldFlagsEnum.Pushbutton)
								oField = pAcroForm.CreateAcroFormFieldButtonPushbutton(pDoc, pdField, pParent, eFlags);
							else
								oField = pAcroForm.CreateAcroFormFieldButtonCheckBox(pDoc, pdField, pParent, eFlags);
							break;
						case FIELD_TX:
							oField = pAcroForm.CreateAcroFormFieldText(pDoc, pdField, pParent, eFlags);
							break;
						case FIELD_CH:
							if ((eFlags & FormFieldFlagsEnum.Combo) == FormFieldFlagsEnum.Combo)
								oField = pAcroForm.CreateAcroFormFieldChoiceComboBox(pDoc, pdField, pParent, eFlags);
							else
								oField = pAcroForm.CreateAcroFormFieldChoiceListBox(pDoc, pdField, pParent, eFlags);
							break;
						case FIELD_SIG:
							oField = pAcroForm.CreateAcroFormFieldSignature(pDoc, pdField, pParent, eFlags);
							break;
					}
				}

				// a group or an unknown field type
				if (oField == null)
					oField = pAcroForm.CreateAcroFormField(pDoc, pdField, pParent, eFlags);

				// Kids are loaded only after the concrete field exists, because each kid takes
				// this field as its parent. If a step throws, the whole subtree is reported and
				// null is returned.
				oField.LoadKids();
				return oField;
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				return null;
			}
		}

		/// <summary>
		/// Determines if the given dictionary is a signature field.
		/// </summary>
		/// <param name="pDict">Field dictionary</param>
		/// <returns>True if the field type is a signature</returns>
		internal static bool IsSignatureField(PDFDictionary pDict)
		{
			if (pDict == null)
				return false;

			PDFName pdnType = pDict["FT"] as PDFName;
			if (pdnType != null && pdnType.Value != null && pdnType.Value == FIELD_SIG)
				return true;

			return false;
		}

		/// <summary>
		/// Retrieves the (inheritable) value of the given key from the field or its parents.
		/// </summary>
		internal static PDFObject GetField(Document pDoc, PDFDictionary pDict, string pKey)
		{
			return GetField(pDoc, pDict, pKey, false, false);
		}

		/// <summary>
		/// Retrieves the (inheritable) value of the given key from the field or its parents.
		/// </summary>
		/// <param name="pCheckAcroForm">True to fall back on the AcroForm dictionary</param>
		internal static PDFObject GetField(Document pDoc, PDFDictionary pDict, string pKey, bool pCheckAcroForm)
		{
			return GetField(pDoc, pDict, pKey, pCheckAcroForm, false);
		}

		/// <summary>
		/// Retrieves the (inheritable) value of the given key from the field or its parents.
		/// </summary>
		/// <param name="pCheckAcroForm">True to fall back on the AcroForm dictionary</param>
		/// <param name="pNamedOnly">True to only take the value from the given dictionary if it has a name</param>
		internal static PDFObject GetField(Document pDoc, PDFDictionary pDict, string pKey, bool pCheckAcroForm, bool pNamedOnly)
		{
			// This tracks the dictionaries already visited so that a /Parent chain that loops back
			// on itself ends the walk instead of spinning forever.
			List<PDFDictionary> visited = new List<PDFDictionary>();
			bool bNamedOnly = pNamedOnly;
			while (pDict != null && !ContainsField(visited, pDict))
			{
				visited.Add(pDict);
				// When pNamedOnly is set, the starting dictionary is only consulted if it has a
				// /T. A nameless dictionary is treated as a widget whose value belongs to its
				// parent. Create uses this for /Ff, so that a widget's own flags are not taken for
				// the field's flags.
				if (!bNamedOnly || pDict["T"] != null)
				{
					PDFObject pdoValue = pDict[pKey];
					if (pdoValue != null)
						return pdoValue;
				}

				// parents are always checked regardless of their name
				bNamedOnly = false;
				pDict = pDoc.Resolve(pDict["Parent"]) as PDFDictionary;
			}

			// The AcroForm dictionary is consulted only after the whole parent chain has come up
			// empty. Its value is resolved, whereas values found on a field are returned
			// unresolved.
			if (pCheckAcroForm)
			{
				PDFDictionary pdAcroForm = pDoc.Resolve(pDoc.DocCatalog.Dictionary["AcroForm"]) as PDFDictionary;
				if (pdAcroForm != null)
					return pDoc.Resolve(pdAcroForm[pKey]);
			}
			return null;
		}

		/// <summary>
		/// Determines if the given dictionary (or its reference) is already in the list.
		/// </summary>
		private static bool ContainsField(List<PDFDictionary> pList, PDFDictionary pDict)
		{
			// Two dictionaries count as the same either when they are the same instance or when
			// they share an indirect reference. This catches a dictionary that was resolved twice
			// into separate objects. Dictionaries without a reference can only match by identity.
			PDFXRefPtr pXref = pDict.PDFXRefPtrAtWatermark;
			foreach (PDFDictionary d in pList)
			{
				if (object.ReferenceEquals(d, pDict) || (pXref != null && pXref.Equals(d.PDFXRefPtrAtWatermark)))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Determines if the given dictionary defines this field or one of its parents.
		/// </summary>
		private bool IsInFieldPath(PDFDictionary pDict)
		{
			List<PDFDictionary> path = new List<PDFDictionary>();
			for (AcroFormField af = this; af != null; af = af.m_oParent)
			{
				if (af.m_oField != null)
					path.Add(af.m_oField);
			}
			return ContainsField(path, pDict);
		}

		/// <summary>
		/// Sets the value of the given key, removing it when the value is already inherited.
		/// </summary>
		internal static void SetField(Document pDoc, PDFDictionary pDict, string pKey, PDFObject pValue)
		{
			SetField(pDoc, pDict, pKey, pValue, false);
		}

		/// <summary>
		/// Sets the value of the given key, removing it when the value is already inherited.
		/// </summary>
		internal static void SetField(Document pDoc, PDFDictionary pDict, string pKey, PDFObject pValue, bool pCheckAcroForm)
		{
			if (pDict == null)
				return;

			// The lookup starts at the parent, not at pDict itself, so the dictionary's own
			// current entry does not count as inherited. When the parent chain already supplies an
			// equal value, the key is removed from pDict so that it keeps inheriting, instead of
			// storing a duplicate.
			PDFObject pdoInherited = GetField(pDoc, pDoc.Resolve(pDict["Parent"]) as PDFDictionary, pKey, pCheckAcroForm);
			if (pdoInherited != null && pdoInherited.CompareData(pValue))
			{
				pDict.Remove(pKey);
				return;
			}

			pDict[pKey] = pValue;
		}

		/// <summary>
		/// Moves the form field to a new group, or creates the new group if one doesn't already exist.
		/// </summary>
		/// <param name="acroform">The form fields AcroForm.</param>
		/// <param name="groupName">The name of the new group that this form field will be moved to.</param>
		/// <param name="widgetRebuildCount">
		/// Set this to the instance of widgets that need to be rebuilt.
		/// </param>
		public virtual bool MoveFieldToGroup(AcroForm acroform, string groupName, out int widgetRebuildCount)
		{
			widgetRebuildCount = 0;
			return true;
		}
		
		private string skSetFf = "SetFf";
		private string skClrFf = "ClrFf";
		private string skF = "F";
		private string skSetF = "SetF";
		private string skClrF = "ClrF";
		/// <param name="pDoc">Document that the field relates to</param>
		/// <param name="pAcroForm">Acrobat Form that the field belongs to</param>
		/// <param name="pDict">Dictionary defining the field</param>
		/// <param name="pParent">Parent field</param>
		/// <param name="pFlags">Flags</param>
		internal AcroFormField(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags)
		{
			m_oDoc = pDoc;
			m_oAcroForm = pAcroForm;
			m_oField = pDict;
			m_oParent = pParent;
			m_oAATrigger = null;
			// -1 marks the cached total count as not yet computed.
			m_iTotalCount = -1;
			m_eFlags = pFlags;
		}

		/// <param name="pDoc">Document that the field relates to</param>
		/// <param name="pAcroForm">Acrobat Form that the field belongs to</param>
		/// <param name="pParent">Parent field</param>
		internal AcroFormField(Document pDoc, AcroForm pAcroForm, AcroFormField pParent)
		{
			m_oDoc = pDoc;
			// This constructor starts with an empty dictionary and does not set the AcroForm or
			// the flags.
			m_oField = new PDFDictionary();

			m_oParent = pParent;
			m_oAATrigger = null;
			
			m_iTotalCount = -1;
		}

		/// <summary>
		/// Gets the data from the AcroFormField. <see cref="GetData()"/>
		/// </summary>
		/// <param name="pDict">Dictionary to fill with the field data</param>
		internal virtual void GetData(PDFDictionary pDict)
		{
			GetData(pDict, KEY_T);
			GetData(pDict, "TU");
			GetData(pDict, "Ff");
			GetData(pDict, KEY_V);
			GetData(pDict, KEY_DV);
		}

		/// <summary>
		/// Returns the field state in the form of a dictionary string. To apply the changes
		/// <see cref="SetData(string)"/>
		/// </summary>
		/// <returns></returns>
		public string GetData()
		{
			if (m_oWidget == null)
				return null;

			// obtain the data for the widget in a dictionary
			string sWidgetData = m_oWidget.GetData();
			// The widget's data is the base, and the field keys are laid over it, so the field's
			// values win on shared keys.
			PDFDictionary pdfdWData = PDFObject.ParseData(sWidgetData) as PDFDictionary;

			// get the data for this field
			GetData(pdfdWData);
			string sDict = pdfdWData.ToPDFString();
			return sDict;
		}

		/// <summary>
		/// Set the state of the field by passing in the dictionary. Typically, this dictionary
		/// is obtained from a "GetData"
		/// </summary>
		/// <param name="pData">Dictionary data string</param>
		public void SetData(string pData)
		{
			SetData(PDFObject.ParseData(pData) as PDFDictionary);
			// The class fields are parsed again after the dictionary changes, so the names and
			// trigger match the new data.
			Parse();
		}

		/// <summary>
		/// Sets the internal acroform field storage.
		/// </summary>
		/// <param name="pDict">Dictionary that holds the new values</param>
		internal virtual void SetData(PDFDictionary pDict)
		{
			SetData(pDict, KEY_T);
			SetData(pDict, "TU");
			SetData(pDict, "Ff");
			SetData(pDict, KEY_V);
			SetData(pDict, KEY_DV);
		}

		/// <summary>
		/// Sets the specified key-value in the 'm_oField' dictionary.
		/// </summary>
		/// <param name="pSource">Dictionary containing the data for the specific key</param>
		/// <param name="pKey">Key</param>
		/// <returns>True if the key was found and set</returns>
		internal bool SetData(PDFDictionary pSource, string pKey)
		{
			// A key missing from the source is removed from the field, so SetData replaces the
			// field's state with the given dictionary instead of merging into it.
			PDFObject oJSON = pSource[pKey];
			if (oJSON != null)
			{
				this.m_oField[pKey] = pSource[pKey];
				return true;
			}
			else
			{
				this.m_oField.Remove(pKey);
				return false;
			}
		}

		/// <summary>
		/// Retrieves the specified key. The value will come from the field itself, if it exists. 
		/// Otherwise, it will come from the parent field.
		/// </summary>
		/// <param name="pTarget">Dictionary to add the field to</param>
		/// <param name="pKey">Key to retrieve</param>
		/// <returns>True if the key was found</returns>
		internal bool GetData(PDFDictionary pTarget, string pKey)
		{
			// This falls back only to the direct parent, not to further ancestors.
			PDFObject oJSON = this.m_oDoc.Resolve(this.m_oField[pKey]);
			if (oJSON != null)
			{
				pTarget[pKey] = oJSON;
				return true;
			}
			else if (this.Parent != null)
			{
				oJSON = this.m_oDoc.Resolve(this.Parent.m_oField[pKey]);
				if (oJSON != null)
				{
					pTarget[pKey] = oJSON;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Retrieves the User Group Field with the given name from the given field list if any of the
		/// User Groups included in the list have a match.
		/// </summary>
		/// <param name="fieldList">
		/// The collection of User Groups to consider when retrieving the field named by
		/// <paramref name="groupName"/>.
		/// </param>
		/// <param name="groupName">The name of the User Group field to retrieve from the list.</param>
		/// <returns>
		/// The User Group field with the given name from the given collection of User Groups  if the
		/// given name has a match in the list; <i>otherwise, <b>null</b>.</i>
		/// </returns>
		protected AcroFormField GetGroupField(List<AcroFormField> fieldList, string groupName)
		{
			// If the given group list is nullified, return null.
			if (fieldList == null)
				return null;

			// Iterate through all User Groups in the given list.
			AcroFormField groupField = null;
			// The search is depth-first. A field whose full name matches is returned before its
			// kids are searched.
			foreach (AcroFormField field in fieldList)
			{
				// See if the current User Group is the one whose name defines "groupName".
				if (field.NameFull == groupName)
				{
					// The current User Group can be determined to be the Group whose name matches that of
					// "groupName", thus set the group field to return to the current User Group and break out of
					// the loop.
					groupField = field;
					break;
				}

				// Determine that the loop has not yet found the User Group whose name maches "groupName".
				// Advance on to the next User Group in the hierarchy.
				groupField = GetGroupField(field.Kids, groupName);
				if (groupField != null)
					break;
			}

			// Return the resulting group field.
			return groupField;
		}

		/// <summary>
		/// Trigger for actions on the field
		/// </summary>
		internal TriggerFormField Trigger
		{
			get { return m_oAATrigger; }
		}

		/// <summary>
		/// Creates the additional actions trigger for the field (if it doesn't exist yet).
		/// </summary>
		protected void CreateTrigger()
		{
			// This only creates the trigger once. Later calls return without touching the
			// document.
			if (m_oAATrigger != null)
				return;

			// The new /AA is recorded in a hidden transaction so that it is part of the undo state
			// without showing up to the user. TransactionEnd runs in the finally block so that the
			// transaction is closed even if a step throws.
			var trans = Document.TransactionStart("CreateTrigger", DocTransRebuildEnum.annot, null);
			trans.Visible = false;
			try
			{
				PDFDictionary pdAA = new PDFDictionary();
				// The field is marked modified before /AA is replaced. The widget gets the same
				// dictionary instance, so both see later edits.
				m_oDoc.MarkModified(m_oField);
				m_oField[KEY_AA] = pdAA;
				if (m_oWidget != null)
					m_oWidget.SetAdditionalActions(pdAA);
				// This reads /AA back through GetField, which returns the dictionary just stored
				// on this field.
				m_oAATrigger = new TriggerFormField(m_oDoc, GetField(m_oDoc, m_oField, KEY_AA), this);
			}
			finally
			{
				Document.TransactionEnd();
			}
		}

		/// <summary>
		/// Document that the field relates to
		/// </summary>
		public Document Document
		{
			get { return m_oDoc; }
		}

		/// <summary>
		/// Dictionary defining the field
		/// </summary>
		internal PDFDictionary FieldDictionary
		{
			get { return m_oField; }
		}

		/// <summary>
		/// 
		/// </summary>
		internal virtual bool RequireAppearanceStream
		{
			get
			{
				return (m_oWidget != null &&
					(!Annotation.IsColorTransparent(m_oWidget.BorderColor)
					|| !Annotation.IsColorTransparent(m_oWidget.BackgroundColor)));
			}
		}

		/// <summary>
		/// 
		/// </summary>
		internal virtual bool RequireAppearanceStreamDown
		{
			get { return false; }
		}

		/// <summary>
		/// 
		/// </summary>
		internal virtual bool RequireAppearanceStreamRollover
		{
			get { return false; }
		}

		/// <summary>
		/// 
		/// </summary>
		internal virtual bool RequireAppearanceStreamOff
		{
			get { return false; }
		}

		/// <summary>
		/// Override properties to change what can be reused.
		/// </summary>
		internal virtual bool CanReuseAppearanceStreams
		{
			get { return false; }
		}

		/// <summary>
		/// Override to indicate whether or not to set the /T field when this field is not already
		/// given a name.
		/// </summary>
		internal protected virtual bool SetNameIfMissing
		{
			get { return true; }
		}

		internal virtual void UpdateFontSize(float pFontSize) { }
		internal virtual void UpdateFont(FontItem.AFontItem pFontItem) { }
		internal virtual void UpdateFontColor(System.Drawing.Color pColor) { }

		/// <summary>
		/// Gets the partial name of the parent field.
		/// </summary>
		public AcroFormField Parent
		{
			get { return m_oParent; }
			set { m_oParent = value; }
		}

		/// <summary>
		/// Gets/Sets name of the field. This value should not include the full qualified name.
		/// </summary>
		public string NamePartial
		{
			get { return m_sNamePartial; }
			set { m_sNamePartial = value; }
		}

		/// <summary>
		/// Gets/Sets the full qualified name for this particular field. Full Name is
		/// built internally by adding names of all the parent fields.
		/// </summary>
		public string NameFull
		{
			get { return m_sNameFull; }
			set { m_sNameFull = value; }
		}

		/// <summary>
		/// Gets/Sets alternate name for the field. This name should be displayed in the UI of the field.
		/// </summary>
		public string NameAlternate
		{
			get { return m_sNameAlternate; }
			set { m_sNameAlternate = value; }
		}

		/// <summary>
		/// Gets/Sets the mapping name to be used when exporting interactive form field data from the document.
		/// </summary>
		public string NameMapping
		{
			get { return m_sNameMapping; }
			set { m_sNameMapping = value; }
		}

		/// <summary>
		/// Description
		/// </summary>
		public virtual string DefaultValue
		{
			get { return m_sDefaultValue; }
			set { m_sDefaultValue = value; }
		}

		/// <summary>
		/// Indicates if the field can be changed
		/// </summary>
		public bool CanFill
		{
			get
			{
				// Read-only fields are never fillable, whatever the document's security settings
				// allow.
				if (this.ReadOnly)
					return false;

				return (m_oDoc.DocSecurityFlags.CanFillFormFields);
			}
		}

		/// <summary>
		/// Indicates if the field is read only.
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return ((m_eFlags & FormFieldFlagsEnum.ReadOnly) == FormFieldFlagsEnum.ReadOnly);
			}
			set
			{
				if (value)
				{
					m_eFlags |= FormFieldFlagsEnum.ReadOnly;
				}
				else
				{
					m_eFlags &= ~FormFieldFlagsEnum.ReadOnly;
				}
			}
		}

		/// <summary>
		/// Indicates if the field is required.
		/// </summary>
		public bool Required
		{
			get
			{
				return ((m_eFlags & FormFieldFlagsEnum.Required) == FormFieldFlagsEnum.Required);
			}
			set
			{
				if (value)
				{
					m_eFlags |= FormFieldFlagsEnum.Required;
				}
				else
				{
					m_eFlags &= ~FormFieldFlagsEnum.Required;
				}
			}
		}

		/// <summary>
		/// Gets the related widget annotation
		/// </summary>
		public AnnotationWidget Widget
		{
			get { return m_oWidget; }
		}

		/// <summary>
		/// Attaches the WIDGET to the field widget.
		/// </summary>
		/// <param name="pWidget"></param>
		internal virtual void AttachWidget(AnnotationWidget pWidget)
		{
			m_oWidget = pWidget;
		}

		/// <summary>
		/// Loads all of the KIDS in the Kids array of the field
		/// dictionary
		/// </summary>
		protected void LoadKids()
		{
			// The cached Count is reset because the kid list is rebuilt below. Parse runs first so
			// that NameFull is known before the kids build their own full names from it.
			m_iTotalCount = -1;
			Parse();

			m_oKids = new List<AcroFormField>();
			PDFArray pdaKids = m_oDoc.Resolve(m_oField[KEY_KIDS]) as PDFArray;
			if (pdaKids != null)
			{
				AcroFormField kid;
				foreach (PDFObject pdoKid in pdaKids)
				{
					PDFDictionary pdKid = m_oDoc.Resolve(pdoKid) as PDFDictionary;
					// A kid that is this field or one of its ancestors is skipped, which stops a
					// cyclic /Kids array from recursing without end. Duplicate entries that are
					// not ancestors are still loaded twice.
					if (pdKid != null && IsInFieldPath(pdKid))
						continue;
					kid = Create(m_oDoc, m_oAcroForm, pdoKid, this);
					if (kid != null)
						m_oKids.Add(kid);
				}
			}
		}

		/// <summary>
		/// Gets the list of kids fields under it.
		/// </summary>
		public List<AcroFormField> Kids
		{
			get { return m_oKids; }
		}
		
		/// <summary>
		/// Returns the field (recursively) that has a matching name. <see cref="NameFull"/>
		/// </summary>
		/// <param name="pName">Name to find</param>
		/// <returns>Field</returns>
		internal AcroFormField GetField(string pName)
		{
			if (string.IsNullOrEmpty(pName))
				return null;

			AcroFormField oField;
			foreach (AcroFormField oChild in this.Kids)
			{
				if (pName == oChild.NameFull)
					return oChild;	// found it!
				oField = oChild.GetField(pName);
				if (oField != null)
					return oField;
			}

			return null;
		}
		
		/// <summary>
		/// Rebuilds the full name of the field.
		/// </summary>
		internal void Rebuild_FullName()
		{
			// The full name is the parent's full name plus ".partial". A nameless field takes the
			// parent's full name unchanged. For example, the parent "a.b" with the partial "c"
			// gives "a.b.c", and with no partial gives "a.b". Kids are rebuilt after this field,
			// because each kid reads the new parent name.
			m_sNameFull = (m_oParent == null ? m_sNamePartial
				: m_oParent.NameFull + (string.IsNullOrEmpty(m_sNamePartial) ? "" : "." + m_sNamePartial));

			if (m_oKids != null)
			{
				foreach (AcroFormField child in m_oKids)
					child.Rebuild_FullName();
			}
		}
		/// <summary>
		/// Parses the dictionary and populates the class variables with the appropriate values.
		/// </summary>
		protected virtual void Parse()
		{
			// get the type
			PDFName pdnType = m_oDoc.Resolve(GetField(m_oDoc, m_oField, "FT")) as PDFName;
			m_sFT = (pdnType == null ? null : pdnType.Value);

			// get partial field name
			PDFString pdsName = m_oDoc.Resolve(m_oField[KEY_T]) as PDFString;
			m_sNamePartial = pdsName == null ? null : new PDFTextString(pdsName).Value;
			// This follows the same naming rule as Rebuild_FullName. The parent must already be
			// parsed for the result to be right.
			m_sNameFull = (m_oParent == null ? m_sNamePartial
				: m_oParent.NameFull + (string.IsNullOrEmpty(m_sNamePartial) ? "" : "." + m_sNamePartial));

			// alternative name (tool tip)
			PDFString pdsAlternatePartial = m_oDoc.Resolve(m_oField["TU"]) as PDFString;
			m_sNameAlternate = pdsAlternatePartial == null ? null 
				: new PDFTextString(pdsAlternatePartial).Value;

			// mapping name
			PDFString pdsNameMapping = m_oDoc.Resolve(m_oField["TM"]) as PDFString;
			m_sNameMapping = pdsNameMapping == null ? null
				: new PDFTextString(pdsNameMapping).Value;

			// Aditional actions, if any
			m_oAATrigger = new TriggerFormField(m_oDoc, GetField(m_oDoc, m_oField, KEY_AA), this);

			// Annotation/Widget, if any
			if (m_oWidget != null)
				AttachWidget(m_oWidget);
		}

		/// <summary>
		/// Provides the means through which editor can edit the dictionary of this item.
		/// </summary>
		public void Edit()
		{
			m_oDoc.MarkModified(m_oField.PDFXRefPtrRoot);
		}

		/// <summary>
		/// Regenerates the dictionary for the current field.
		/// </summary>
		public virtual void Rebuild()
		{
			m_iTotalCount = -1;

			// always ensure the FT in the field dictionary
			if (!string.IsNullOrEmpty(m_sFT))
			{
				SetField(m_oDoc, m_oField, "FT", new PDFName(m_sFT, false));
			}
			else
			{
				m_oField.Remove("FT");
			}

			// populate the parent and child
			if (m_oParent != null)
				m_oField["Parent"] = m_oParent.m_oField.PDFXRefPtrAtWatermark;
			else
				m_oField.Remove("Parent");
			if (m_oKids != null && m_oKids.Count > 0)
			{
				PDFArray pdaKids = new PDFArray();
				foreach (AcroFormField child in m_oKids)
					pdaKids.Add(child.m_oField.PDFXRefPtrAtWatermark);
				m_oField[KEY_KIDS] = pdaKids;
			}
			else
			{
				m_oField.Remove(KEY_KIDS);
			}

			// replace the partial field name with the new value
			if (!string.IsNullOrEmpty(m_sNamePartial))
				m_oField["T"] = new PDFTextString(m_sNamePartial).Encode();
			else
				m_oField.Remove("T");

			// replace the alternate name of the field (used as a tooltip)
			if (!string.IsNullOrEmpty(m_sNameAlternate))
				m_oField["TU"] = new PDFTextString(m_sNameAlternate).Encode();
			else
				m_oField.Remove("TU");

			// replace the mapping name of the field
			if (!string.IsNullOrEmpty(m_sNameMapping))
				m_oField["TM"] = new PDFTextString(m_sNameMapping).Encode();
			else
				m_oField.Remove("TM");

			// replace the flags for the field
			int iFlags = (int)m_eFlags;
			// Zero or negative flags remove /Ff, so a cleared field inherits its parent's flags
			// instead of storing 0.
			if (iFlags > 0)
				m_oField["Ff"] = new PDFNumber(iFlags);
			else
				m_oField.Remove("Ff");

			// if the kids of this field are of the same type and the aa trigger
			// has a dictionary, then go ahead and populate the aa in the
			// field's dictionary
			if (m_oAATrigger != null && this.m_oKids != null && this.m_oKids.Count > 0
				&& this.GetType() == this.m_oKids[0].GetType())
			{
				PDFDictionary pdAA = m_oAATrigger.Dict;
				if (pdAA != null)
					m_oField[KEY_AA] = (pdAA.PDFXRefPtrAtWatermark == null ? pdAA : pdAA.PDFXRefPtrAtWatermark);
				else
					m_oField.Remove(KEY_AA);
			}
		}

		/// <summary>
		/// Finds pdDict inside its structure
		/// </summary>
		/// <param name="pXref">Reference of the dictionary to find</param>
		/// <returns>Field that has that dictionary</returns>
		internal AcroFormField GetFieldRef(PDFXRefPtr pXref)
		{
			if (pXref == null)
				return null;

			if (pXref.Equals(m_oField.PDFXRefPtrAtWatermark))
				return this;
			if (m_oKids != null)
			{
				AcroFormField af;
				foreach (AcroFormField child in m_oKids)
				{
					af = child.GetFieldRef(pXref);
					if (af != null)
						return af;
				}
			}
			return null;
		}

		/// <summary>
		/// Performs necessary verifications on the field and it's updated state for whether the
		/// field needs to be invalidated so that Signatures can be invalidated.
		/// </summary>
		/// <param name="pPermDocMDP">
		/// The signature holding the current permissions. This can be used to
		/// determine any Signatures that need to have their validity checked.
		/// </param>
		internal virtual void Validate(DigitalSignature pPermDocMDP)
		{
			if (m_oKids != null)
			{
				foreach (AcroFormField child in m_oKids)
					child.Validate(pPermDocMDP);
			}
		}

		/// <summary>
		/// Performs an action when the the document's state was changed in a way that could
		/// invalidate the signature of this object.
		/// </summary>
		internal virtual void OnInvalidate()
		{
			if (m_oKids != null)
			{
				foreach (AcroFormField child in m_oKids)
					child.OnInvalidate();
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual bool EditMode
		{
			get { return EDIT_MODE; }
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual bool AllowEditing
		{
			get { return true; }
		}

		/// <summary>
		/// 
		/// </summary>
		internal virtual void OnFocus() { }

		/// <summary>
		/// 
		/// </summary>
		internal virtual void OnFocusLost() { }

		/// <summary>
		/// 
		/// </summary>
		internal virtual void OnMouseDown() { }

		/// <summary>
		/// 
		/// </summary>
		internal virtual void OnMouseUp() { }

		/// <summary>
		/// 
		/// </summary>
		internal virtual void OnMouseEnter()
		{
			m_bMouseOver = true;
		}

		/// <summary>
		/// 
		/// </summary>
		internal virtual void OnMouseLeave()
		{
			m_bMouseOver = false;
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual void OnSpaceBarKey() { }

		/// <summary>
		/// 
		/// </summary>
		public virtual void OnEnterKey() { }

		/// <summary>
		/// Returns the default tooltip for the AcroField item in the viewer.
		/// </summary>
		public virtual string ToolTipText
		{
			get {
				// Tooltips are wrapped at 60 characters. Fields without an alternate name have no
				// tooltip.
				if (m_sNameAlternate != null)
					return GraphicUtil.WordWrap(m_sNameAlternate, 60);
				else
					return null; 
			}
		}

		/// <summary>
		/// Returns the number of degrees (0, 90, 180, 270) the AcroForm item is rotated 
		/// relative to its parent AcroForm item.
		/// </summary>
		internal virtual int SupplementatRotation { get { return 0; } }

		/// <summary>
		/// Indicates if the appearance stream should be regenerated regardless of whether
		/// it already exists.
		/// </summary>
		/// <param name="pAppearance">What appearance stream is being generated.</param>
		/// <param name="pKey">The key in the AS dictionary (if it exists).</param>
		/// <param name="pASKey">The key to the value in the AS dictionary.</param>
		/// <returns>True if a new appearance stream should be generated.</returns>
		internal virtual bool ForceNewAppearanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance, string pKey, string pASKey)
		{
			return false;
		}

		/// <summary>
		/// Tells what the background color is for the given appearance stream. Override this if
		/// something individual appearance streams require will have a carried-over background
		/// color.
		/// </summary>
		/// <param name="pAppearance">What appearance stream is being generated.</param>
		/// <returns>The background color to be used.</returns>
		internal virtual System.Drawing.Color GetBackgroundColor(AnnotationWidget.AppearanceStreamEnu pAppearance)
		{
			// This expects a widget to be attached.
			return m_oWidget.BackgroundColor;
		}

		/// <summary>
		/// Builds the default appearance stream (N) only when it doesn't exist.
		/// </summary>
		/// <param name="pAppearance">Appearance stream to create.</param>
		/// <param name="pOff">Determines if the appearance stream is for the Off state.</param>
		/// <param name="pFormObject">
		/// Object to fill with the contents of the appearance stream.
		/// </param>
		/// <param name="pPCB"></param>
		/// <returns>
		/// Rectangle bounding area for the appearance stream (origin is always at 0,0)
		/// </returns>
		internal virtual RectangleF BuildApperanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance,
			bool pOff, FormObject pFormObject,  PDFContentBuilder pPCB)
		{
			return BuildApperanceStream(pAppearance, pFormObject, pPCB, -1);
		}

		internal RectangleF BuildApperanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance,
			FormObject pFormObject,  PDFContentBuilder pPCB, int pCombBoxes)
		{
			if (m_oWidget != null)
			{
				// create the default appearance stream to handle showing the widget outline (if required)
				if (!Annotation.IsColorTransparent(m_oWidget.BorderColor) ||
					!Annotation.IsColorTransparent(m_oWidget.BackgroundColor))
				{
					// this has to account for any rotation in the widget itself (it is different from the
					// supplementary rotation needed for the buttons and nonterminal form fields).
					RectangleF oR = m_oWidget.RotateRectangle(
						new RectangleF(0, 0, m_oWidget.RectangleF.Width, m_oWidget.RectangleF.Height),
						(m_oWidget.Orientation + this.SupplementatRotation));
					PointF oCenter = new PointF(oR.Width / 2, oR.Height / 2);

					pPCB.Push();

					float fW = oR.Width;
					float fH = oR.Height;
					RectangleF oFillR = new RectangleF(oCenter.X - fW / 2, oCenter.Y - fH / 2, fW, fH);

					// paint in the background first so we can then draw the outline
					Color cBackground = GetBackgroundColor(pAppearance);
					if (!Annotation.IsColorTransparent(cBackground))
					{
						pPCB.SetFillRGB(cBackground);
						pPCB.Rectangle(oFillR);
						pPCB.Fill();
					}

					float fBorderWidth = m_oWidget.BorderWidth;
					if (!Annotation.IsColorTransparent(m_oWidget.BorderColor) || 
						m_oWidget.BorderStyle == Annotation.BorderStyleEnu.Inset)
					{
						if (fBorderWidth > 0)
						{
							// The stroke is centred on the path, so the rectangle is inset by half
							// the line width to keep the whole line inside the box. A 2-unit
							// border on a 100 × 20 box is stroked at 1, 1, 98, 18.
							RectangleF oBorderRect = new RectangleF(
								oFillR.X + fBorderWidth / 2,
								oFillR.Y + fBorderWidth / 2,
								oFillR.Width - fBorderWidth,
								oFillR.Height - fBorderWidth);

							pPCB.SetStrokeRGB(m_oWidget.BorderColor);
							pPCB.SetLineWidth(fBorderWidth);

							switch (m_oWidget.BorderStyle)
							{
								case Annotation.BorderStyleEnu.Dashed:		// (D)
								case Annotation.BorderStyleEnu.Solid:		// (S)
									if (m_oWidget.BorderStyle == Annotation.BorderStyleEnu.Dashed)
										pPCB.SetDashPattern(m_oWidget.BorderPattern, 0);

									// draw an outlined rectangle
									pPCB.Rectangle(oBorderRect);

									if (pCombBoxes > 0)
									{
										// vertical lines to draw comb boxes
										float fBoxWidth = oR.Width / pCombBoxes;
										for (int cb = 1; cb < pCombBoxes; cb++)
										{
											pPCB.MoveTo(new PointF(cb * fBoxWidth, oBorderRect.Y));
											pPCB.LineTo(new PointF(cb * fBoxWidth, oBorderRect.Y + oBorderRect.Height));
										}
									}

									pPCB.Stroke();
									break;
								case Annotation.BorderStyleEnu.Underline:	// (U)
									pPCB.MoveTo(oBorderRect.X, oBorderRect.Y);
									pPCB.LineTo(oBorderRect.X + oBorderRect.Width, oBorderRect.Y);
									pPCB.Stroke();
									break;
								case Annotation.BorderStyleEnu.Beveled:		// (B)
									// outlined rectangle
									pPCB.Rectangle(oBorderRect);
									pPCB.Stroke();

									// light bevel
									float fLR = m_oWidget.BackgroundColor.R / 255.0f - 0.25f;
									float fLG = m_oWidget.BackgroundColor.G / 255.0f - 0.25f;
									float fLB = m_oWidget.BackgroundColor.B / 255.0f - 0.25f;
									fLR = fLR < 0 ? 0 : fLR;
									fLG = fLG < 0 ? 0 : fLG;
									fLB = fLB < 0 ? 0 : fLB;

									// A Push-mode widget in its Down appearance swaps the light
									// and dark bevels, which makes it look pressed.
									bool bDown = (pAppearance ==
										AnnotationWidget.AppearanceStreamEnu.Down &&
										m_oWidget.HightlightMode == AnnotationWidget.HighlightingModeEnu.Push);
									if (bDown)
										pPCB.SetFillRGB(fLR, fLG, fLB);
									else
										pPCB.SetFillGray(1);

									// The light polygon covers the left and top edges of the
									// bevel, between the outer inset of one border width and the
									// inner inset of two border widths.
									pPCB.MoveTo(fBorderWidth, fBorderWidth);
									pPCB.LineTo(fBorderWidth, oR.Height - fBorderWidth);
									pPCB.LineTo(oR.Width - fBorderWidth, oR.Height - fBorderWidth);
									pPCB.LineTo(oR.Width - fBorderWidth * 2, oR.Height - fBorderWidth * 2);
									pPCB.LineTo(fBorderWidth * 2, oR.Height - 2 * fBorderWidth);
									pPCB.LineTo(fBorderWidth * 2, fBorderWidth * 2);
									pPCB.ClosePath();

									pPCB.Fill();

									// dark bevel
									if (bDown)
										pPCB.SetFillGray(1);
									else
										pPCB.SetFillRGB(fLR, fLG, fLB);

									pPCB.MoveTo(fBorderWidth, fBorderWidth);
									pPCB.LineTo(oR.Width - fBorderWidth, fBorderWidth);
									pPCB.LineTo(oR.Width - fBorderWidth, oR.Height - fBorderWidth);
									pPCB.LineTo(oR.Width - fBorderWidth * 2, oR.Height - fBorderWidth * 2);
									pPCB.LineTo(oR.Width - fBorderWidth * 2, fBorderWidth * 2);
									pPCB.LineTo(fBorderWidth * 2, fBorderWidth * 2);
									pPCB.ClosePath();

									pPCB.Fill();
									break;
								case Annotation.BorderStyleEnu.Inset:		// (I)
									// outlined rectangle
									pPCB.Rectangle(oBorderRect);
									pPCB.Stroke();

									// gray inset
									pPCB.SetFillGray(0.5f);
									pPCB.MoveTo(fBorderWidth, fBorderWidth);
									pPCB.LineTo(fBorderWidth, oR.Height - fBorderWidth);
									pPCB.LineTo(oR.Width - fBorderWidth, oR.Height - fBorderWidth);
									pPCB.LineTo(oR.Width - fBorderWidth * 2, oR.Height - fBorderWidth * 2);
									pPCB.LineTo(fBorderWidth * 2, oR.Height - fBorderWidth * 2);
									pPCB.LineTo(fBorderWidth * 2, fBorderWidth * 2);
									pPCB.ClosePath();
									pPCB.Fill();

									pPCB.SetFillGray(0.75f);
									pPCB.MoveTo(fBorderWidth, fBorderWidth);
									pPCB.LineTo(oR.Width - fBorderWidth, fBorderWidth);
									pPCB.LineTo(oR.Width - fBorderWidth, oR.Height - fBorderWidth);
									pPCB.LineTo(oR.Width - fBorderWidth * 2, oR.Height - fBorderWidth * 2);
									pPCB.LineTo(oR.Width - fBorderWidth * 2, fBorderWidth * 2);
									pPCB.LineTo(fBorderWidth * 2, fBorderWidth * 2);
									pPCB.ClosePath();
									pPCB.Fill();
									break;
							}
						}
					}

					pPCB.Pop();
					return oR;
				}
			}

			// An empty rectangle tells the caller that nothing was drawn. That happens when there
			// is no widget or when both colors are transparent.
			return RectangleF.Empty;	// indicates error
		}

		#region Drawing
		/// <summary>
		/// Is the field in a mode such that it should highlight.
		/// </summary>
		/// <param name="pGraphics"></param>
		/// <returns></returns>
		internal virtual bool IsHighlight(APDFGraphics pGraphics)
		{
			// Highlighting never appears in print output or on fields the user cannot fill.
			if (pGraphics.IsPrinting)
				return false;

			if (m_oWidget == null)
				return false;

			if (!this.CanFill)
				return false;

			// only when highlighting
			return PreferenceKeg.FormsHighlight && m_oWidget.ActivationState == Annotation.ActivationStateEnu.None;
		}

		/// <summary>
		/// Returns the highlight color for currently configured preferences.
		/// </summary>
		/// <returns></returns>
		internal static System.Drawing.Color GetHighlightColor()
		{
			return Color.FromArgb(PreferenceKeg.FormsHighlightColor);
		}

		/// <summary>
		/// Sets the highlight color for the current user.
		/// </summary>
		internal static void SetHighlightColor(System.Drawing.Color pColor)
		{
			PreferenceKeg.FormsHighlightColor = pColor.ToArgb();
		}

		/// <summary>
		/// Returns the colors used when drawing widgets (button down state) when 
		/// highlighting is enabled
		/// </summary>
		internal static System.Drawing.Color GetHighlightColorDown()
		{
			Color original = AcroFormField.GetHighlightColor();
			// A translucent highlight gets stronger by doubling its alpha, so 100 becomes 200.
			// Values below 128 cannot overflow 255 this way. Opaque colors are darkened by 10%
			// instead.
			if (original.A < 128)
			{
				return Color.FromArgb(original.A * 2, original.R, original.G, original.B);
			}
			else
			{
				return System.Windows.Forms.ControlPaint.Dark(original, 0.1f); // return a stronger highlight
			}
		}

		/// <summary>
		/// Returns the colors used when drawing widgets when highlighting is enabled
		/// </summary>
		internal System.Drawing.Color GetHighlightColorActiveBorder()
		{
			Color original = AcroFormField.GetHighlightColor();
			// The highlight is blended over white by its alpha and then darkened by 30%. With
			// alpha 128 and red 0, the red channel is about 0 × 0.5 + 255 × 0.5 = 127 before
			// darkening.
			float fPercent = original.A / 255.0f;
			int iNR = (int)(original.R * fPercent + 255.0f * (1 - fPercent));
			int iNG = (int)(original.G * fPercent + 255.0f * (1 - fPercent));
			int iNB = (int)(original.B * fPercent + 255.0f * (1 - fPercent));
			return System.Windows.Forms.ControlPaint.Dark(Color.FromArgb(iNR, iNG, iNB), 0.3f);
		}

		/// <summary>
		/// Renders the field (not including subwidgets)
		/// </summary>
		/// <param name="g">Graphics to draw with</param>
		/// <param name="pRectangle">Rectangle of the rendering</param>
		/// <param name="pRotation">Rotation of the widget (0,90,180,270)</param>
		/// <param name="pScale">Scale of the viewport</param>
		/// <param name="pBaseScale">Base scale of the viewport</param>
		/// <param name="pPaintActiveBorder">True to draw to active border (if widget allows)</param>
		/// <param name="pDim">True to dim that widget</param>
		/// <returns>false to draw subwidgets</returns>
		internal virtual bool Draw(APDFGraphics g, RectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pPaintActiveBorder, bool pDim)
		{
			return Draw(g, pRectangle, pRotation, pScale, pBaseScale, pPaintActiveBorder, pDim, -1);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="g"></param>
		/// <param name="pRectangle"></param>
		/// <param name="pRotation"></param>
		/// <param name="pScale"></param>
		/// <param name="pBaseScale"></param>
		/// <param name="pPaintActiveBorder"></param>
		/// <param name="pDim"></param>
		/// <param name="pCombBoxes"></param>
		/// <returns></returns>
		protected bool Draw(APDFGraphics g, RectangleF pRectangle, int pRotation,
			float pScale, float pBaseScale, bool pPaintActiveBorder, bool pDim, int pCombBoxes)
		{
			bool bIsHighlight = this.IsHighlight(g);
			// A Required field is only marked while highlighting is active. It then gets a solid
			// red border 2 wide.
			bool bRequired = bIsHighlight && this.Required;

			// Highlight the field?
			if ((m_oDoc.DocCatalog.AcroForm.NeedAppearances || bIsHighlight) && m_oWidget != null)
			{
				System.Drawing.Color cBorder = bRequired ? Color.Red : this.m_oWidget.BorderColor;
				System.Drawing.Color cBackground = bIsHighlight
					? AcroFormField.GetHighlightColor() : m_oWidget.BackgroundColor;

				bool bTransparent = Annotation.IsColorTransparent(cBorder);
				bool bBGTransparent = Annotation.IsColorTransparent(cBackground);

				Annotation.BorderStyleEnu eBorderStyle =
					(bRequired ? Annotation.BorderStyleEnu.Solid : m_oWidget.BorderStyle);

				if (m_oWidget != null)
				{
					// only when there is someting to draw
					if (!bTransparent || eBorderStyle == Annotation.BorderStyleEnu.Inset || !bBGTransparent)
					{
						// BorderSizes
						RectangleF rBorder = m_oWidget.Rect;

						// any highlighting?
						if (!bBGTransparent && !EditMode)
						{
							using (IPDFBrush pdfBrush = g.CreateBrush(cBackground))
							{
								g.FillRectangle(pdfBrush, rBorder);
							}

							// drag-over effect?
							if (m_bMouseOver)
							{
								// The hover frame is grown by one unit on each side, so it sits
								// just outside the field.
								RectangleF rActiveBorder = rBorder;
								rActiveBorder.Inflate(1, 1);
								using (IPDFPen pdfPen = g.CreatePen(
										this.GetHighlightColorActiveBorder(),
									2))
								{
									g.DrawRectangle(pdfPen, rActiveBorder);
								}
							}
						}

						// border width
						float fBorderWidth = (bRequired ? 2 : m_oWidget.BorderWidth);

						if (!bTransparent || eBorderStyle == Annotation.BorderStyleEnu.Inset)
						{
							if (fBorderWidth > 0)
							{
								int iWidgetOrientation = m_oWidget.Orientation + this.SupplementatRotation;
								PointF ptCenter = GraphicUtil.FindCenter(rBorder);

								// the outline is drawn inside the widget rectangle
								RectangleF rOutline = new RectangleF(
									rBorder.X + fBorderWidth / 2,
									rBorder.Y + fBorderWidth / 2,
									rBorder.Width - fBorderWidth,
									rBorder.Height - fBorderWidth);

								// rotate about the center of the widget (but if orientation is 90 or 270, inclusive, then the widget's
								// dimensions are also swapped.)
								if (((iWidgetOrientation % 360) == 90) || ((iWidgetOrientation % 360) == 270))
								{
									float f = rBorder.Height;
									float f2 = rBorder.Width;
									rBorder = new RectangleF(ptCenter.X - f / 2, ptCenter.Y - f2 / 2, f, f2);
									f = rOutline.Height;
									f2 = rOutline.Width;
									rOutline = new RectangleF(ptCenter.X - f / 2, ptCenter.Y - f2 / 2, f, f2);
								}

								Matrix transform = new Matrix();
								transform.RotateAt(iWidgetOrientation, ptCenter);

								// The current transform is saved and restored after drawing so
								// that the rotation does not leak into later drawing.
								Matrix mOriginal = g.Transform;
								g.MultiplyTransform(transform);

								try
								{
								using (IPDFPen pdfPen = g.CreatePen(
									cBorder,
									fBorderWidth))
								{
									switch (eBorderStyle)
									{
										case Annotation.BorderStyleEnu.Dashed:		// (D)
										case Annotation.BorderStyleEnu.Solid:		// (S)
											{
												if (eBorderStyle == Annotation.BorderStyleEnu.Dashed)
												{
													// the pattern is divided by the line width because the pen scales
													// the dash pattern by its width
													float[] pPattern = (float[])m_oWidget.BorderPattern.Clone();
													if (fBorderWidth > 0)
													{
														for (int clone = 0; clone < pPattern.Length; clone++)
															pPattern[clone] /= fBorderWidth;
													}

													if (pPattern != null && pPattern.Length == 1)
													{
														float fPattern = pPattern[0];
														pPattern = new float[] { fPattern, fPattern };
													}
													pdfPen.DashPattern = pPattern;
												}

												// draw an outlined rectangle
												g.DrawRectangle(pdfPen, rOutline);
												if (pCombBoxes > 0)
												{
													// vertical lines to draw comb boxes
													float fBoxWidth = rBorder.Width / pCombBoxes;
													for (int cb = 1; cb < pCombBoxes; cb++)
														g.DrawLine(pdfPen, rBorder.X + cb * fBoxWidth, rOutline.Y, rBorder.X + cb * fBoxWidth, rOutline.Y + rOutline.Height);
												}
												break;
											}
										case Annotation.BorderStyleEnu.Underline:	// (U)
											{
												g.DrawLine(pdfPen, rOutline.X, rOutline.Y, rOutline.X + rOutline.Width, rOutline.Y);
												break;
											}
										case Annotation.BorderStyleEnu.Beveled:		// (B)
											{
												// outline the rectangle
												g.DrawRectangle(pdfPen, rOutline);

												PointF[] fillVert1 = new PointF[]
												{
													new PointF(rBorder.X + fBorderWidth, rBorder.Y + fBorderWidth),
													new PointF(rBorder.X + fBorderWidth, rBorder.Y + rBorder.Height - fBorderWidth),
													new PointF(rBorder.X + rBorder.Width - fBorderWidth, rBorder.Y + rBorder.Height - fBorderWidth),
													new PointF(rBorder.X + rBorder.Width  - fBorderWidth * 2, rBorder.Y + rBorder.Height - fBorderWidth * 2),
													new PointF(rBorder.X + fBorderWidth * 2, rBorder.Y + rBorder.Height - fBorderWidth * 2),
													new PointF(rBorder.X + fBorderWidth * 2, rBorder.Y + fBorderWidth * 2)
												};
												PointF[] fillVert2 = new PointF[]
												{
													new PointF(rBorder.X + fBorderWidth, rBorder.Y + fBorderWidth),
													new PointF(rBorder.X + rBorder.Width - fBorderWidth, rBorder.Y + fBorderWidth),
													new PointF(rBorder.X + rBorder.Width - fBorderWidth, rBorder.Y + rBorder.Height - fBorderWidth),
													new PointF(rBorder.X + rBorder.Width  - fBorderWidth * 2, rBorder.Y + rBorder.Height - fBorderWidth * 2),
													new PointF(rBorder.X + rBorder.Width  - fBorderWidth * 2, rBorder.Y + fBorderWidth * 2),
													new PointF(rBorder.X + fBorderWidth * 2, rBorder.Y + fBorderWidth * 2)
												};

												// switch the fill colors if this is the down state
												if (m_oWidget.AnnotationState == Annotation.AnnotationStateEnu.Down)
												{
													PointF[] ptTemp = fillVert1;
													fillVert1 = fillVert2;
													fillVert2 = ptTemp;
												}

												IPDFGraphicsPath pPath = g.CreateGraphicsPath();
												pPath.AddLines(fillVert1);
												pPath.CloseFigure();
												using (IPDFBrush pdfBrush = g.CreateBrush(PDFColors.White))
												{
													g.FillPath(pdfBrush, pPath);
												}
												pPath.Dispose();

												pPath = g.CreateGraphicsPath();
												pPath.AddLines(fillVert2);
												pPath.CloseFigure();
												using (IPDFBrush pdfBrush = g.CreateBrush(
													Color.FromArgb(
														m_oWidget.BackgroundColor.R - 64 < 0 ? 0 : m_oWidget.BackgroundColor.R - 64,
														m_oWidget.BackgroundColor.G - 64 < 0 ? 0 : m_oWidget.BackgroundColor.G - 64,
														m_oWidget.BackgroundColor.B - 64 < 0 ? 0 : m_oWidget.BackgroundColor.B - 64)))
												{
													g.FillPath(pdfBrush, pPath);
												}
												pPath.Dispose();

												break;
											}
										case Annotation.BorderStyleEnu.Inset:		// (I)
											{
												// outline the rectangle
												g.DrawRectangle(pdfPen, rOutline);

												PointF[] fillVert1 = new PointF[]
												{
													new PointF(rBorder.X + fBorderWidth, rBorder.Y + fBorderWidth),
													new PointF(rBorder.X + fBorderWidth, rBorder.Y + rBorder.Height - fBorderWidth),
													new PointF(rBorder.X + rBorder.Width - fBorderWidth, rBorder.Y + rBorder.Height - fBorderWidth),
													new PointF(rBorder.X + rBorder.Width  - fBorderWidth * 2, rBorder.Y + rBorder.Height - fBorderWidth * 2),
													new PointF(rBorder.X + fBorderWidth * 2, rBorder.Y + rBorder.Height - fBorderWidth * 2),
													new PointF(rBorder.X + fBorderWidth * 2, rBorder.Y + fBorderWidth * 2)
												};
												PointF[] fillVert2 = new PointF[]
												{
													new PointF(rBorder.X + fBorderWidth, rBorder.Y + fBorderWidth),
													new PointF(rBorder.X + rBorder.Width - fBorderWidth, rBorder.Y + fBorderWidth),
													new PointF(rBorder.X + rBorder.Width - fBorderWidth, rBorder.Y + rBorder.Height - fBorderWidth),
													new PointF(rBorder.X + rBorder.Width  - fBorderWidth * 2, rBorder.Y + rBorder.Height - fBorderWidth * 2),
													new PointF(rBorder.X + rBorder.Width  - fBorderWidth * 2, rBorder.Y + fBorderWidth * 2),
													new PointF(rBorder.X + fBorderWidth * 2, rBorder.Y + fBorderWidth * 2)
												};
												IPDFGraphicsPath pPath = g.CreateGraphicsPath();
												pPath.AddLines(fillVert1);
												pPath.CloseFigure();
												using (IPDFBrush pdfBrush = g.CreateBrush(Color.FromArgb(0x80, 0x80, 0x80)))
												{
													g.FillPath(pdfBrush, pPath);
												}
												pPath.Dispose();

												pPath = g.CreateGraphicsPath();
												pPath.AddLines(fillVert2);
												pPath.CloseFigure();
												using (IPDFBrush pdfBrush = g.CreateBrush(Color.FromArgb(0xc0, 0xc0, 0xc0)))
												{
													g.FillPath(pdfBrush, pPath);
												}
												pPath.Dispose();
												break;
											}
									}
								}

								}
								finally
								{
									g.Transform = mOriginal;
									transform.Dispose();
								}
							}
						}
					}
				}
			}
			return true;
		}
		#endregion Drawing

		/// <summary>
		/// Counts the terminal fields in the field structure (recursively).
		/// </summary>
		public int CountTerminal
		{
			get
			{
				// A named field whose kids are all nameless is one terminal field, because its
				// kids are only widgets. A named kid makes it a group, and the count comes from
				// its kids. A nameless field is never counted itself.
				if (!string.IsNullOrEmpty(m_sNamePartial))
				{
					bool bGroup = false;
					foreach (AcroFormField field in m_oKids)
					{
						if (!string.IsNullOrEmpty(field.NamePartial))
						{
							bGroup = true;
							break;
						}
					}

					if (!bGroup)
						return 1;
				}

				int result = 0;
				foreach (AcroFormField child in this.m_oKids)
					result += child.CountTerminal;

				return result;
			}
		}

		/// <summary>
		/// Retrieves the most nested field object using foot first (recursiveley) 
		/// </summary>
		/// <param name="pIndex">The Nth item to be retreived</param>
		/// <returns>AcroFormField</returns>
		public AcroFormField GetNthTerminalField(ref int pIndex)
		{
			if (!string.IsNullOrEmpty(m_sNamePartial))
			{
				bool bGroup = false;
				foreach (AcroFormField field in m_oKids)
				{
					if (!string.IsNullOrEmpty(field.NamePartial))
					{
						bGroup = true;
						break;
					}
				}

				if (!bGroup)
				{
					// pIndex is counted down across the whole walk and shared by reference between
					// recursive calls. The field reached when it drops to -1 is the one returned.
					// Starting with 0 returns the first terminal field in depth-first order.
					--pIndex;
					if (pIndex == -1)
						return this;
				}
			}

			AcroFormField oField;
			foreach (AcroFormField child in this.m_oKids)
			{
				oField = child.GetNthTerminalField(ref pIndex);
				if (oField != null)
					return oField;
			}

			return null;
		}

		/// <summary>
		/// Gets the total number of objects in the (recursiveley)
		/// </summary>
		/// <returns>number of objects</returns>
		public int Count
		{
			get
			{
				// -1 marks the cached count as stale. Any change to the kids has to reset it here
				// and in every ancestor, which InvalidateTotalCount does.
				if (m_iTotalCount != -1)
					return m_iTotalCount;

				// The count includes this field itself. A field with two leaf kids gives 1 + 1 + 1
				// = 3.
				int iSize = 1;
				if (m_oKids != null)
				{
					foreach (AcroFormField af in m_oKids)
						iSize += af.Count;
				}
				m_iTotalCount = iSize;
				return iSize;
			}
		}

		/// <summary>
		/// Gets an enumerator for the fields (recursviely)
		/// </summary>
		/// <returns>AcroFormField enumerator</returns>
		public IEnumerator<AcroFormField> GetEnumerator()
		{
			// The enumeration is pre-order and depth-first, starting with this field.
			yield return this;

			if (m_oKids != null)
			{
				foreach (AcroFormField child in m_oKids)
				{
					foreach (AcroFormField field in child)
						yield return field;
				}
			}
		}

		/// <summary>
		/// Gets an enumerator for the fields
		/// </summary>
		/// <returns>System.Collections.IEnumerator enumerator</returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			yield return this;

			if (m_oKids != null)
			{
				foreach (AcroFormField child in m_oKids)
				{
					foreach (AcroFormField field in child)
						yield return field;
				}
			}
		}

		/// <summary>
		/// Gets fields using an index
		/// </summary>
		public AcroFormField this[int index]
		{
			get
			{
				// Index 0 is this field, and 1..n are its direct kids. Deeper descendants cannot
				// be reached through this indexer, unlike the enumerator, and larger indexes give
				// null.
				if (index == 0)
					return this;

				--index;
				if (m_oKids != null)
				{

					int iCount = m_oKids.Count;
					if (iCount > index)
						return m_oKids[index];

					index -= iCount;
				}

				return null;
			}
		}

		/// <summary>
		/// Retrieves the AcroFormField, recursively, that has a matching PDFXRefPtr.
		/// </summary>
		/// <param name="pXref">Xref to search for</param>
		/// <returns>The requested AcroFormField or null if not found</returns>
		internal AcroFormField GetFieldByXRef(PDFXRefPtr pXref)
		{
			if (m_oField.PDFXRefPtrAtWatermark.Equals(pXref))
				return this;
			if (m_oKids != null)
			{
				AcroFormField af;
				foreach (AcroFormField kid in m_oKids)
				{
					af = kid.GetFieldByXRef(pXref);
					if (af != null)
						return af;
				}
			}
			return null;
		}

		/// <summary>
		/// Retrieves the AcroFormField of a given name. If no AcroFormField has a mataching name,
		/// then null is returned.
		/// </summary>
		/// <param name="pName">The name of the AcroFormField to retrieve.</param>
		/// <returns>
		/// The requested AcroFormField, or null if no AcroFormField has a matching name.
		/// </returns>
		internal AcroFormField GetFieldByName(string pName)
		{
			// See if this is the AcroFormField matched by the given name.
			if (m_sNameFull == pName)
				return this;

			// This handles names such as "group.2", where the suffix is a kid index rather than a
			// partial name. That pattern is used for radio widgets that have no names of their
			// own.
			if (m_sNameFull != null && pName.StartsWith(m_sNameFull) &&
				m_oKids != null)
			{
				// Check if the name is a child name of this one, in the case
				// of radio buttons - remove the group name
				string temp = pName.Substring(m_sNameFull.Length);

				// Need to have a "." between the two
				if (temp.Length > 0 && temp[0] == '.')
				{
					temp = temp.Substring(1);
					int index = 0;
					if (int.TryParse(temp, out index))
					{
						// In the situation where there are a select number of widgets in the document which
						// do not have the same field name as the widgets, this can return a radio widget
						// instead of the exact widget requested. This check ensures that the widget
						// requested has the same field name as this button if it is not a radio button.
						bool match = true;
						foreach (AcroFormField result in m_oKids)
						{
							if (!string.IsNullOrEmpty(result.NamePartial))
							{
								match = false;
								break;
							}
						}

						// The possibility of having a field name index that doesn't match anything is
						// most likely a result of radio button groups. Every child in the radio button
						// group will have ".index" in them. As such, this must be the group field if this
						// button is a radio button. If the button is not a radio button, it is preferable
						// to return null to indicate an error occurred rather than returning the radio
						// group field.
						if (match && index >= 0 && index < m_oKids.Count)
						{
							// This is likely the child radio button in a group of such items.
							return m_oKids[index];
						}
						else if (index == 0 && m_oKids.Count == 0)
						{
							return this;
						}
					}
				}
			}

			// If no match is found for the given name, see if it's a child's name.
			if (m_oKids != null)
			{
				foreach (AcroFormField kid in m_oKids)
				{
					// Iteratively call the function in order to locate the AcroFormField dictionary holding
					// the field whose name matches.
					AcroFormField thisField = kid.GetFieldByName(pName);
					if (thisField != null)
						return thisField;
				}
			}

			// No matching field was found, return null.
			return null;
		}

		/// <summary>
		/// Determines if the given dictionary is from a field as opposed
		/// to a widget.
		/// </summary>
		/// <param name="pWidget"></param>
		/// <param name="pField"></param>
		/// <returns></returns>
		internal static bool IsFieldDictionary(PDFDictionary pWidget, PDFDictionary pField)
		{
			if (pField == null || pWidget == null)
				return false;

			// This only looks at keys where the widget differs from the field. If none of those
			// differences are field-level keys, the widget dictionary is treated as the field's
			// own dictionary, as in a merged field and widget.
			PDFDictionary oResult = pWidget.Difference(pField);
			return (!oResult.ContainsKey(KEY_T)
				&& !oResult.ContainsKey("FT")
				&& !oResult.ContainsKey(KEY_DV)
				&& !oResult.ContainsKey("A")
				&& !oResult.ContainsKey(KEY_AA)
				&& !oResult.ContainsKey("Lock")
				&& !oResult.ContainsKey("SV"));
		}

		/// <summary>
		/// Sets the data from the FDFDocument for the specified field (and widget).
		/// </summary>
		/// <param name="pFDFDocument"></param>
		/// <param name="pField"></param>
		internal void SetFDFData(FDFDocument pFDFDocument, PDFDictionary pField)
		{
			SetFDFData(pFDFDocument, pField, true, false);
		}

		/// <summary>
		/// Sets the FDF data to the field (if we're editing the field and the new data
		/// has different information).
		/// </summary>
		/// <param name="pFDFDocument">Containing document</param>
		/// <param name="pField">Field dictionary that holds the new values</param>
		/// <param name="pEdit">If we're editing the field, otherwise just set the data.</param>
		/// <param name="pRebuildWidget">
		/// True is a way to signal that the widget should be rebuilt after the new data is set
		/// on the field.
		/// </param>
		internal virtual void SetFDFData(FDFDocument pFDFDocument, PDFDictionary pField, bool pEdit, bool pRebuildWidget)
		{
			if (pEdit)
			{
				if (m_oWidget != null)
					m_oWidget.Edit();
				else
					Edit();
			}

			// flags
			if (pField.ContainsKey("Ff"))
			{
				// An explicit /Ff replaces every flag. Otherwise /SetFf bits are ORed in before
				// /ClrFf bits are masked out, so a bit present in both ends up cleared.
				m_eFlags = (FormFieldFlagsEnum)((pFDFDocument.Resolve(pField["Ff"]) as PDFNumber).ValueInt);
			}
			else
			{
				if (pField.ContainsKey(skSetFf))
				{
					int iNewFlags = (pFDFDocument.Resolve(pField[skSetFf]) as PDFNumber).ValueInt;
					m_eFlags = (FormFieldFlagsEnum)((int)m_eFlags | iNewFlags);
				}
				if (pField.ContainsKey(skClrFf))
				{
					int iRemoveFlags = ~(pFDFDocument.Resolve(pField[skClrFf]) as PDFNumber).ValueInt;
					m_eFlags = (FormFieldFlagsEnum)((int)m_eFlags & iRemoveFlags);
				}
			}

			// annotation flags
			if (m_oWidget != null && pField.ContainsKey(skF))
			{
				m_oWidget.ManualFlagsSet((uint)(pFDFDocument.Resolve(pField[skF]) as PDFNumber).ValueInt);
				m_oField[skF] = new PDFNumber((int)m_oWidget.Flags);
			}
			else if (m_oWidget != null)
			{
				if (pField.ContainsKey(this.skSetF))
				{
					int iNewFlags = (pFDFDocument.Resolve(pField[skSetF]) as PDFNumber).ValueInt;
					m_oWidget.ManualFlagsSet(m_oWidget.Flags | (uint)iNewFlags);
					m_oField[skF] = new PDFNumber((int)m_oWidget.Flags);
				}
				if (pField.ContainsKey(skClrF))
				{
					int iRemoveFlags = ~(pFDFDocument.Resolve(pField[skClrF]) as PDFNumber).ValueInt;
					m_oWidget.ManualFlagsSet(m_oWidget.Flags & (uint)iRemoveFlags);
					m_oField[skF] = new PDFNumber((int)m_oWidget.Flags);
				}
			}

			// Only one of the two rebuilds runs, chosen by pRebuildWidget.
			if (pRebuildWidget)
				m_oWidget.Rebuild();
			else
				this.Rebuild();
		}

		/// <summary>
		/// Gets the FDF data for the current field.
		/// </summary>
		/// <param name="pFDFDocument">FDF document to get the data into</param>
		/// <param name="pField">Field to write the data into</param>
		/// <param name="pAddKids">Tells whether the values of the kid fields are to be
		/// added to this field's FDF data.</param>
		/// <returns>True if we should include this field</returns>
		internal virtual bool GetFDFData(FDFDocument pFDFDocument, PDFDictionary pField, bool pAddKids)
		{
			// don't export fields that are flagged as 'no export'
			if (((int)m_eFlags & (int)FormFieldFlagsEnum.NoExport) > 0)
				return false;

			// indicate that we're going to override the output
			pField["T"] = new PDFTextString(m_sNamePartial).Encode();

			// get the KIDS
			if (pAddKids && m_oKids != null && m_oKids.Count > 0)
			{
				PDFArray pdaKids = new PDFArray();
				// Kids excluded by NoExport are dropped. If all of them are dropped, no /Kids
				// entry is written at all rather than an empty array.
				foreach (AcroFormField kid in m_oKids)
				{
					PDFDictionary pdKid = new PDFDictionary();
					if (kid.GetFDFData(pFDFDocument, pdKid, pAddKids))
						pdaKids.Add(pdKid);
				}
				if (pdaKids.Length > 0)
					pField[KEY_KIDS] = pdaKids;
			}

			return true;
		}

		/// <summary>
		/// Deletes an existing field calulation action (any existing AFSimple_Calculate())
		/// </summary>
		/// <param name="keepAction"></param>
		public void DeleteActionFieldCalculate(bool keepAction)
		{
			if (m_oAATrigger == null)
				return;

			m_oAATrigger.DeleteCalcAction(keepAction);
		}

		/// <summary>
		/// Sets/Retrieves the field calculation action
		/// </summary>
		public ActionJavaScript ActionFieldCalculate
		{
			get
			{
				// get the parent's action (if it has one)
				if (Parent != null && Parent.ActionFieldCalculate != null)
					return Parent.ActionFieldCalculate;
				
				if (m_oAATrigger == null)
					return null;
				
				return m_oAATrigger.ActionFieldCalculate;
			}
			set
			{
				// set it on the parent always
				if (Parent != null && GetType() == Parent.GetType())
				{
					Parent.ActionFieldCalculate = value;
					return;
				}

				// The trigger is created on first write, inside its own hidden transaction.
				if (m_oAATrigger == null)
					CreateTrigger();
				
				m_oAATrigger.EditFieldCalculationJavaScriptCode(value);
			}
		}

		/// <summary>
		/// Deletes an existing field validation action (any existing AFRange_Validate())
		/// </summary>
		/// <param name="keepAction"></param>
		public void DeleteActionFieldValidate(bool keepAction)
		{
			if (m_oAATrigger == null)
				return;

			m_oAATrigger.DeleteValidateAction(keepAction);
		}

		/// <summary>
		/// Sets/Retrieves the field validation (any existing AFRange_Validate code)
		/// </summary>
		public ActionJavaScript ActionFieldValidate
		{
			get
			{
				// get the parent's action (if it has one)
				if (Parent != null && Parent.ActionFieldValidate != null)
					return Parent.ActionFieldValidate;

				if (m_oAATrigger == null)
					return null;

				return m_oAATrigger.ActionFieldValidate;
			}
			set
			{
				// set it on the parent always
				if (Parent != null && GetType() == Parent.GetType())
				{
					Parent.ActionFieldValidate = value;
					return;
				}

				if (m_oAATrigger == null)
					CreateTrigger();

				m_oAATrigger.EditFieldValidateJavaScriptCode(value);
			}
		}

		/// <summary>
		/// Deletes an existing field format action (any existing AFFormat_Format() code)
		/// </summary>
		/// <param name="keepAction"></param>
		public void DeleteActionFieldFormat(bool keepAction)
		{
			if (m_oAATrigger == null)
				return;

			m_oAATrigger.DeleteFieldFormatAction(keepAction);
		}

		/// <summary>
		/// Sets/Retrieves the field format action
		/// </summary>
		public ActionJavaScript ActionFieldFormat
		{
			get
			{
				// get the parent's action (if it has one)
				if (Parent != null && Parent.ActionFieldFormat != null)
					return Parent.ActionFieldFormat;

				if (m_oAATrigger == null)
					return null;

				return m_oAATrigger.ActionFieldFormat;
			}
			set
			{
				// set it on the parent always
				if (Parent != null && GetType() == Parent.GetType())
				{
					Parent.ActionFieldFormat = value;
					return;
				}

				if (m_oAATrigger == null)
					CreateTrigger();

				m_oAATrigger.EditFieldFormatJavaScriptCode(value);
			}
		}

		/// <summary>
		/// Deletes an existing field key-stroke action
		/// </summary>
		/// <param name="keepAction"></param>
		public void DeleteActionFieldKeyStroke(bool keepAction)
		{
			if (m_oAATrigger == null)
				return;

			m_oAATrigger.DeleteKeyStrokeFormatAction(keepAction);
		}

		/// <summary>
		/// Sets/Retrieves the field key-stroke action
		/// </summary>
		public ActionJavaScript ActionFieldKeyStroke
		{
			get
			{
				// get the parent's action (if it has one)
				if (Parent != null && Parent.ActionFieldKeyStroke != null)
					return Parent.ActionFieldKeyStroke;

				if (m_oAATrigger == null)
					return null;

				return m_oAATrigger.ActionFieldKeyStroke;
			}
			set
			{
				// set it on the parent always
				if (Parent != null && GetType() == Parent.GetType())
				{
					Parent.ActionFieldKeyStroke = value;
					return;
				}

				if (m_oAATrigger == null)
					CreateTrigger();

				m_oAATrigger.EditFieldKeyStrokeJavaScriptCode(value);
			}
		}

		/// <summary>
		/// Sets/Retrieves the field MouseUp action
		/// </summary>
		public ActionJavaScript ActionFieldMouseUp
		{
			get
			{
				// get the parent's action (if it has one)
				if (Parent != null && Parent.ActionFieldMouseUp != null)
					return Parent.ActionFieldMouseUp;

				if (m_oWidget == null)
					return null;

				return m_oWidget.ActionClick as ActionJavaScript;
			}
			set
			{
				// set it on the parent always
				if (Parent != null && GetType() == Parent.GetType())
				{
					Parent.ActionFieldMouseUp = value;
					return;
				}

				if (m_oWidget != null)
					m_oWidget.ActionClick = value;
			}
		}

		/// <summary>
		/// Sets/Retrieves the field MouseDown action
		/// </summary>
		public ActionJavaScript ActionFieldMouseDown
		{
			get
			{
				// get the parent's action (if it has one)
				if (Parent != null && Parent.ActionFieldMouseDown != null)
					return Parent.ActionFieldMouseDown;

				if (m_oWidget == null)
					return null;

				return m_oWidget.ActionMouseDown as ActionJavaScript;
			}
			set
			{
				// set it on the parent always
				if (Parent != null && GetType() == Parent.GetType())
				{
					Parent.ActionFieldMouseDown = value;
					return;
				}

				if (m_oWidget != null)
					m_oWidget.ActionMouseDown = value;
			}
		}

		/// <summary>
		/// Sets/Retrieves the field MouseEnter action
		/// </summary>
		public ActionJavaScript ActionFieldMouseEnter
		{
			get
			{
				// get the parent's action (if it has one)
				if (Parent != null && Parent.ActionFieldMouseEnter != null)
					return Parent.ActionFieldMouseEnter;

				if (m_oWidget == null)
					return null;

				return m_oWidget.ActionMouseEnter as ActionJavaScript;
			}
			set
			{
				// set it on the parent always
				if (Parent != null && GetType() == Parent.GetType())
				{
					Parent.ActionFieldMouseEnter = value;
					return;
				}

				if (m_oWidget != null)
					m_oWidget.ActionMouseEnter = value;
			}
		}

		/// <summary>
		/// Sets/Retrieves the field MouseExit action
		/// </summary>
		public ActionJavaScript ActionFieldMouseExit
		{
			get
			{
				// get the parent's action (if it has one)
				if (Parent != null && Parent.ActionFieldMouseExit != null)
					return Parent.ActionFieldMouseExit;

				if (m_oWidget == null)
					return null;

				return m_oWidget.ActionMouseExit as ActionJavaScript;
			}
			set
			{
				// set it on the parent always
				if (Parent != null && GetType() == Parent.GetType())
				{
					Parent.ActionFieldMouseExit = value;
					return;
				}

				if (m_oWidget != null)
					m_oWidget.ActionMouseExit = value;
			}
		}

		/// <summary>
		/// Sets/Retrieves the field OnFocus action
		/// </summary>
		public ActionJavaScript ActionFieldOnFocus
		{
			get
			{
				// get the parent's action (if it has one)
				if (Parent != null && Parent.ActionFieldOnFocus != null)
					return Parent.ActionFieldOnFocus;

				if (m_oWidget == null)
					return null;

				return m_oWidget.ActionOnFocus as ActionJavaScript;
			}
			set
			{
				// set it on the parent always
				if (Parent != null && GetType() == Parent.GetType())
				{
					Parent.ActionFieldOnFocus = value;
					return;
				}

				if (m_oWidget != null)
					m_oWidget.ActionOnFocus = value;
			}
		}

		/// <summary>
		/// Sets/Retrieves the field Onblur action
		/// </summary>
		public ActionJavaScript ActionFieldOnBlur
		{
			get
			{
				// get the parent's action (if it has one)
				if (Parent != null && Parent.ActionFieldOnBlur != null)
					return Parent.ActionFieldOnBlur;

				if (m_oWidget == null)
					return null;

				return m_oWidget.ActionOnBlur as ActionJavaScript;
			}
			set
			{
				// set it on the parent always
				if (Parent != null && GetType() == Parent.GetType())
				{
					Parent.ActionFieldOnBlur = value;
					return;
				}

				if (m_oWidget != null)
					m_oWidget.ActionOnBlur = value;
			}
		}

		/// <summary>
		/// Gets the string that represents the state of this field and is used
		/// in FDF output (for checkbox, radiobutton, listbox, etc)
		/// </summary>
		/// <returns>May return null</returns>
		internal virtual string GetFDFValue() { return null; }

		/// <summary>
		/// Resets the data in this field (but not recursively)
		/// </summary>
		internal virtual void ResetData() { }

		/// <summary>
		/// Gets whether or not all the required fields in this field and its Kids have values.
		/// </summary>
		internal bool HasAllRequiredData()
		{
			if (m_sNamePartial != null)
			{
				// Push buttons carry no value, so they are exempt from the Required check. Kids
				// are only checked below a named field, and nameless subtrees always pass.
				if (!(this is AcroFormFieldButtonPushbutton) && ((int)m_eFlags & (int)FormFieldFlagsEnum.Required) > 0
					&& string.IsNullOrEmpty(GetFDFValue()))
				{
					return false;
				}

				foreach (AcroFormField af in m_oKids)
				{
					if (!af.HasAllRequiredData())
						return false;
				}
			}
			return true;
		}
#region AcroFormField_JavaScriptActions
		/// <summary>
		/// Sub-classes should override this to provide support for A:J:JavaScript keystroke actions
		/// </summary>
		/// <param name="pValue">Value in the field after the keystroke event</param>
		/// <param name="pCommitKey">What key was pressed to invoke this event.</param>
		/// <param name="pChange">
		/// String to compare with TextSelection range SelStart (keystroke event).
		/// </param>
		/// <param name="pChangeEx">
		/// Change in textbox value. (keystroke event).
		/// </param>
		/// <param name="pSelStart">
		/// The zero-based character index of the current selection in the input text box 
		/// According to the specifications the last valid index for selection is a -1 from the number 
		/// of characters, therefore for an input box with no characters this should be a 0.
		/// </param>
		/// <param name="pSelEnd">
		/// The character index of the character immediately after the last character selected 
		/// in the input text box (same as event.selStart if no characters are selected). 
		/// Keystroke events only.
		/// </param>
		/// <param name="pShift">
		/// Is the SHIFT key down?
		/// </param>
		/// <param name="pCtrl">
		/// Is the CTRL key down?
		/// </param>
		public virtual bool ProcessKeystroke(string pValue, RichTextCopyItem pRichValue, CommitKeyEnu pCommitKey, bool pShift, bool pCtrl, ref string pChange, ref string pChangeEx, ref RichTextCopyItem pRichChange, ref int pSelStart, ref int pSelEnd)
		{
			// A trigger is created on demand so that keystroke, calculate and stamp processing
			// always have an object to run against, even for fields without /AA.
			if (m_oAATrigger == null)
				CreateTrigger();

			return m_oAATrigger.Keystroke(pValue, pRichValue, pCommitKey, 
				pShift, pCtrl, ref pChange, ref pChangeEx, ref pRichChange,
				ref pSelStart, ref pSelEnd);
		}

		/// <summary>
		/// Sub-classes should override this to provide support for A:C:JavaScript keystroke actions
		/// </summary>
		/// <param name="pSource">Indicates the source from which the calculation should come.</param>
		public void ProcessCalculate(AcroFormField pSource)
		{
			if (m_oAATrigger == null)
				CreateTrigger();

			m_oAATrigger.Calculate(pSource);
		}

		/// <summary>
		/// Sub-classes should override this to provide support for A:C:JavaScript keystroke actions
		/// </summary>
		/// <param name="pForReal">
		/// A boolean value that specifies whether or not the submission of the PDF document 
		/// should actually result in sending its data to the target destination. If the value is false, 
		/// the submission should be a dummy run in which no data is actually sent to the destination
		/// </param>
		/// <param name="pStampName">
		/// The name of the stamp (usually "Approved", "Revised", "Final", etc...)
		/// </param>
		/// <param name="pTarget">
		/// The document that contains this field.
		/// </param>
		public void ProcessCalculateStamp(bool pForReal, string pStampName, Document pTarget)
		{
			if (this.m_oAATrigger == null)
				this.CreateTrigger();

			m_oAATrigger.Calculate(pForReal, pStampName, pTarget);
		}

		/// <summary>
		/// Set the calculated value for display in form fields (should only be called within 
		/// the calculation sequence).
		/// </summary>
		/// <param name="pValue">The value to be set/displayed in the AcroForm field.</param>
		internal virtual void SetCalculatedValue(object pValue) { }

		/// <summary>
		/// Gets the value to feed into a calculation event
		/// </summary>
		internal virtual string GetCalculationValue() { return string.Empty; }

		/// <summary>
		/// Indicates if the next 'setting in' of the field value is because of a calculation event.
		/// If it is, then this value is set, but we don't regenerate all the appearance streams.
		/// </summary>
		protected bool m_bSettingCalculatedValue = false;

#endregion AcroFormField_JavaScriptActions

		#region Serialization
		/// <summary>
		/// Adds the specified form field as a child and sets this object
		/// as the parent.
		/// </summary>
		/// <param name="pFormField"></param>
		/// <returns></returns>
		public AcroFormField AddChild(AcroFormField pFormField)
		{
			// The cached count is reset on this field and on its ancestors, as in
			// RemoveChild. The kid is added both to the object list and to the /Kids array, which
			// keeps the two in step.
			InvalidateTotalCount();
			if (m_oKids == null)
				m_oKids = new List<AcroFormField>();

			m_oKids.Add(pFormField);
			pFormField.m_oParent = this;

			// add it to this current dictionary
			PDFArray pdaKids = m_oDoc.Resolve(m_oField[KEY_KIDS]) as PDFArray;
			if (pdaKids == null)
			{
				pdaKids = new PDFArray();
				m_oField[KEY_KIDS] = pdaKids;
			}

			// The array is marked modified before it is changed so that the edit is recorded
			// against the object holding it.
			m_oDoc.MarkModified(pdaKids.PDFXRefPtrRoot);
			pdaKids.Add(pFormField.FieldDictionary.PDFXRefPtrAtWatermark);
			m_oDoc.MarkModified(pFormField.FieldDictionary.PDFXRefPtrAtWatermark);
			pFormField.FieldDictionary["Parent"] = m_oField.PDFXRefPtrAtWatermark;
			pFormField.Rebuild_FullName();

			return pFormField;
		}

		/// <summary>
		/// Removes the specified form field as a child.
		/// </summary>
		/// <param name="pFormField"></param>
		internal void RemoveChild(AcroFormField pFormField)
		{
			if (pFormField == null)
				return;

			// The /Kids array is changed only when the kid really was in the list, so removing an
			// unknown field has no effect.
			if (m_oKids.Remove(pFormField))
			{
				PDFArray pdaKids = m_oDoc.Resolve(m_oField[KEY_KIDS]) as PDFArray;
				if (pdaKids != null)
				{
					m_oDoc.MarkModified(pdaKids.PDFXRefPtrRoot);
					pdaKids.Remove(pFormField.FieldDictionary.PDFXRefPtrAtWatermark);
				}

				// child value(s) changed
				InvalidateTotalCount();
			}
		}

		/// <summary>
		/// Puts a parent field in this field's place in the hierarchy;
		/// creates a field for the new parent.
		/// </summary>
		public void AddParent()
		{
			//----- create a new dictionary to be the parent
			PDFDictionary pdParent = new PDFDictionary();

			// (1) obtain a reference
			m_oDoc.AddIndirect(pdParent);

			// check all of the field keys that are registered to 'Field' and move
			// them to the parent.

			m_oDoc.MarkModified(m_oField.PDFXRefPtrAtWatermark);
			// The name, type, value and default value keys move up, so that the field becomes a
			// nameless widget under the new parent. Other keys such as /Ff and /AA stay on this
			// dictionary.
			if (m_oField.ContainsKey("FT"))
			{
				pdParent["FT"] = m_oField["FT"];
				m_oField.Remove("FT");
				m_sNamePartial = string.Empty;
			}
			if (m_oField.ContainsKey(KEY_T))
			{
				pdParent[KEY_T] = m_oField[KEY_T];
				m_oField.Remove(KEY_T);
				m_sNamePartial = string.Empty;
			}
			if (m_oField.ContainsKey(KEY_V))
			{
				pdParent[KEY_V] = m_oField[KEY_V];
				m_oField.Remove(KEY_V);
			}
			if (m_oField.ContainsKey("RV"))
			{
				pdParent["RV"] = m_oField["RV"];
				m_oField.Remove("RV");
			}
			if (m_oField.ContainsKey(KEY_DV))
			{
				pdParent[KEY_DV] = m_oField[KEY_DV];
				m_oField.Remove(KEY_DV);
				m_sDefaultValue = null;
			}

			if (m_oField.ContainsKey("TU"))
			{
				pdParent["TU"] = m_oField["TU"];
				m_oField.Remove("TU");
				m_sNameAlternate = null;
			}
			if (m_oField.ContainsKey("TM"))
			{
				pdParent["TM"] = m_oField["TM"];
				m_oField.Remove("TM");
				m_sNameMapping = null;
			}

			// add to heirarchy (change to Kid and then add to Parent)
			AcroFormField afParent = Create(m_oDoc, m_oAcroForm, pdParent, m_oParent);
			if (m_oParent != null)
			{
				// Under an existing parent, the new field takes this field's place in both the
				// object list and the parent's /Kids array. At the top level, the AcroForm's field
				// list is updated instead.
				pdParent["Parent"] = m_oParent.FieldDictionary.PDFXRefPtrAtWatermark;
				m_oParent.m_oKids.Remove(this);
				m_oParent.m_oKids.Add(afParent);

				PDFArray pdaParentKids = m_oDoc.Resolve(
					m_oParent.FieldDictionary[KEY_KIDS]) as PDFArray;
				m_oDoc.MarkModified(pdaParentKids.PDFXRefPtrRoot);
				pdaParentKids.Remove(m_oField.PDFXRefPtrAtWatermark);
				pdaParentKids.Add(pdParent.PDFXRefPtrAtWatermark);
			}
			else
			{
				m_oAcroForm.RemoveFlatten(this);
				m_oAcroForm.AddField(afParent);
			}
			
			PDFArray pdaKids = new PDFArray();
			pdaKids.Add(m_oField.PDFXRefPtrAtWatermark);
			pdParent[KEY_KIDS] = pdaKids;

			//----- add this field to the parent (heirarchy)
			afParent.m_oKids.Add(this);

			//----- change this field to be a kid
			m_oField["Parent"] = pdParent.PDFXRefPtrAtWatermark;
			
			//----- connect this field to the new parent
			m_oParent = afParent;
		}
		private void InvalidateTotalCount()
		{
			m_iTotalCount = -1;
			if (Parent != null)
			{
				Parent.InvalidateTotalCount();
			}
		}
		#endregion Serialization

		/// <summary>
		/// Returns the fully qualified name for this particular field
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			if (m_sNameFull != null)
				return (m_sNameFull + " - " + base.ToString());
			return ("null - " + base.ToString());
		}

		#region FDOverhaul
		/// <summary>
		/// Retrieves the top field structure of a given field, following the /Parent entries.
		/// On the way up, each field is registered in its parent's kids.
		/// </summary>
		/// <param name="doc">Document that owns the field</param>
		/// <param name="pdField">Field Dictionary to search within.</param>
		/// <returns>
		/// The top level dictionary or null if no dictionary was given.
		/// </returns>
		internal static PDFDictionary GetRoot(Document doc, PDFDictionary pdField)
		{
			if (pdField != null)
			{
				List<PDFDictionary> visited = new List<PDFDictionary>();
				// The visited list stops a cyclic /Parent chain. Each step also repairs the
				// parent's /Kids through MoveToNewParent, so walking to the root can modify the
				// document.
				while (pdField.ContainsKey("Parent") && !ContainsField(visited, pdField))
				{
					visited.Add(pdField);
					MoveToNewParent(doc, pdField);

					PDFDictionary pdParent = doc.Resolve(pdField["Parent"]) as PDFDictionary;
					// A /Parent that does not resolve to a dictionary ends the walk at the current
					// field.
					if (pdParent == null)
						return pdField;

					pdField = pdParent;
				}
				return pdField;
			}
			return null;
		}

		/// <summary>
		/// Ensures that the given field is listed in the kids of its parent field. If the parent
		/// can't be found, the /Parent entry is removed.
		/// </summary>
		/// <param name="doc">The document that owns the field</param>
		/// <param name="pdField">The field to check</param>
		/// <returns>true if the field structure was changed</returns>
		internal static bool MoveToNewParent(Document doc, PDFDictionary pdField)
		{
			if (pdField.ContainsKey("Parent"))
			{
				PDFDictionary pdParent = doc.Resolve(pdField["Parent"]) as PDFDictionary;
				if (pdParent != null)
				{
					// now we have a parent -- add the existing field as one
					// of its kids
					PDFArray pdaKids = doc.Resolve(pdParent[KEY_KIDS]) as PDFArray;
					if (pdaKids != null)
					{
						// The field is added only when it is missing, so repeated calls do not
						// duplicate it in /Kids.
						if (!pdaKids.Contains(pdField.PDFXRefPtrAtWatermark))
						{
							doc.MarkModified(pdaKids.PDFXRefPtrRoot);
							pdaKids.Add(pdField.PDFXRefPtrAtWatermark);
							return true;
						}
					}
					else
					{
						doc.MarkModified(pdParent.PDFXRefPtrAtWatermark);
						pdaKids = new PDFArray();
						pdaKids.Add(pdField.PDFXRefPtrAtWatermark);
						pdParent[KEY_KIDS] = pdaKids;
						return true;
					}
				}
				else
				{
					// A dangling /Parent is removed, which makes this field a root.
					doc.MarkModified(pdField.PDFXRefPtrAtWatermark);
					pdField.Remove("Parent");
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Collects, recursively, the terminal fields that are placed on a page other than the given one.
		/// </summary>
		/// <param name="doc">Document</param>
		/// <param name="pdField">Field</param>
		/// <param name="pXref">Reference of the current page</param>
		/// <param name="pFields">Receives the references of the fields found</param>
		internal static void GetAllFieldsWithReference(Document doc, PDFDictionary pdField, 
			PDFXRefPtr pXref, List<PDFXRefPtr> pFields)
		{
			GetAllFieldsWithReference(doc, pdField, pXref, pFields, new List<PDFDictionary>());
		}

		private static void GetAllFieldsWithReference(Document doc, PDFDictionary pdField,
			PDFXRefPtr pXref, List<PDFXRefPtr> pFields, List<PDFDictionary> pPath)
		{
			if (pdField != null && !ContainsField(pPath, pdField))
			{
				PDFArray pdaKids = doc.Resolve(pdField[KEY_KIDS]) as PDFArray;
				if (pdaKids != null)
				{
					pPath.Add(pdField);
					// Kids are expected to be indirect references. The path list holds only the
					// current chain of ancestors, so a dictionary reached through two separate
					// branches is visited twice, while a cycle is cut.
					foreach (PDFXRefPtr o in pdaKids)
					{
						GetAllFieldsWithReference(doc, doc.ResolveXRef(o) as PDFDictionary, pXref, pFields, pPath);
					}
					pPath.RemoveAt(pPath.Count - 1);
				}
				else
				{
					PDFObject pdoPageXref = pdField["P"];
					// Only leaves that carry a /P pointing somewhere other than the given page are
					// collected. Leaves without /P are ignored. Each reference is recorded once.
					if (pdoPageXref != null && !pdoPageXref.Equals(pXref))
					{
						if (!pFields.Contains(pdField.PDFXRefPtrAtWatermark))
							pFields.Add(pdField.PDFXRefPtrAtWatermark);
					}
				}
			}
		}

		/// <summary>
		/// Makes a copy of the given widget on the page a new kid of its parent field.
		/// </summary>
		/// <param name="doc"></param>
		/// <param name="pdPage"></param>
		/// <param name="pdWidget"></param>
		internal static bool CreateFields(Document doc, PDFDictionary pdPage, PDFDictionary pdWidget)
		{
			if (pdWidget != null && doc != null)
			{
				AcroForm pdfAcroForm = doc.DocCatalog.AcroForm;
				PDFArray pdaAnnots = doc.Resolve(pdPage["Annots"]) as PDFArray;
				if (pdaAnnots == null || pdfAcroForm == null)
					return false;

				int iInd = pdaAnnots.PDFIndexOf(pdWidget.PDFXRefPtrAtWatermark);
				if (iInd == -1)
					return false;

				PDFString pdsName = pdWidget["T"] as PDFString;

				// We need to make sure that the field's name is a PDFString or any other objects
				// that have T (not real Fields)
				AcroFormField temp;
				// A widget that has its own /T is first moved under a new parent field, so that
				// the copy made below can become its sibling.
				if (pdsName != null)
				{
					// The widget is itself a named field; wrap it in a new parent field
					temp = doc.DocCatalog.AcroForm.GetFieldByXRef(pdWidget.PDFXRefPtrAtWatermark);
					temp.AddParent();
				}

				// The field has to have children with them as well
				PDFDictionary pdParent = doc.Resolve(pdWidget["Parent"]) as PDFDictionary;
				if (pdParent == null)
					return false;

				AcroFormField pdfParent = doc.DocCatalog.AcroForm.GetFieldByXRef(pdParent.PDFXRefPtrAtWatermark);
				if (pdfParent != null)
				{
					// The copy replaces the original at the same position in /Annots, which keeps
					// the annotation order, and it becomes a new kid of the parent field.
					PDFDictionary pdChild = pdWidget.Clone() as PDFDictionary;
					doc.AddIndirect(pdChild);

					// Replace the widget in the annots with the copy
					doc.MarkModified(pdaAnnots.PDFXRefPtrRoot);
					pdaAnnots.RemoveAt(iInd);
					pdaAnnots.Insert(iInd, pdChild.PDFXRefPtrAtWatermark);

					// add a new field to this structure
					pdChild["P"] = pdPage.PDFXRefPtrAtWatermark;
					pdChild["Parent"] = pdfParent.FieldDictionary.PDFXRefPtrAtWatermark;

					// go through the new parent's kids array and add this field
					PDFArray pdaKids = doc.Resolve(pdfParent.FieldDictionary[KEY_KIDS]) as PDFArray;
					doc.MarkModified(pdaKids.PDFXRefPtrRoot);
					pdaKids.Add(pdChild.PDFXRefPtrAtWatermark);

					AcroFormField af = AcroFormField.Create(doc, pdfAcroForm, pdChild, pdfParent);
					pdfParent.m_oKids.Add(af);

					if (af is AcroFormFieldButtonCheckBox)
					{
						AcroFormFieldButtonCheckBox cb = af as AcroFormFieldButtonCheckBox;
						// For a radio kid, the parent's option list records the copy's state name
						// at its index, and the copy's appearance state key is renamed to that
						// index.
						if (cb.Radio)
						{
							int index = pdfParent.m_oKids.Count - 1;
							string sState = DradeZa.Annotations.AnnotationWidget.GetStateName(doc, pdChild);
							pdfParent.SetRadioOption(index, sState);
							DradeZa.Annotations.AnnotationWidget.RemoveStateNameDictionary(doc, pdChild, index.ToString());
						}
					}

					return true;
				}
			}

			return false;
		}

		private void SetRadioOption(int pIndex, string pState)
		{
			if (m_oKids == null || m_oKids.Count <= 0)
				return;

			PDFArray pdaOptions = m_oDoc.Resolve(m_oField[AcroFormFieldButtonCheckBox.KEY_Opt]) as PDFArray;
			if (pdaOptions == null)
			{
				// did not find an options dictionary, so we need to create one
				pdaOptions = new PDFArray();
				m_oDoc.MarkModified(m_oField.PDFXRefPtrAtWatermark);
				m_oField[AcroFormFieldButtonCheckBox.KEY_Opt] = pdaOptions;

				foreach (AcroFormField af in m_oKids)
				{
					string pdsState
						= DradeZa.Annotations.AnnotationWidget.GetStateName(m_oDoc, af.FieldDictionary);
					pdaOptions.Add(pdsState);
				}
			}

			if (pIndex > 0 && pIndex < pdaOptions.Length)
			{
				m_oDoc.MarkModified(pdaOptions.PDFXRefPtrRoot);
				pdaOptions[pIndex] = new PDFString(pState, PDFStringEncodeEnum.Default);
			}
		}

		/// <summary>
		/// Removes, recursively, the widgets of the field structure that are not on the given page.
		/// </summary>
		/// <param name="doc">Document</param>
		/// <param name="pdField">Field</param>
		/// <param name="pXref">Reference of the current page</param>
		/// <returns>True if the given field should be removed.</returns>
		internal static bool RemoveFieldsNotOnPage(Document doc, PDFDictionary pdField, 
			PDFXRefPtr pXref)
		{
			return RemoveFieldsNotOnPage(doc, pdField, pXref, new List<PDFDictionary>());
		}

		private static bool RemoveFieldsNotOnPage(Document doc, PDFDictionary pdField,
			PDFXRefPtr pXref, List<PDFDictionary> pPath)
		{
			if (pdField != null && !ContainsField(pPath, pdField))
			{
				PDFArray pdaKids = doc.Resolve(pdField[KEY_KIDS]) as PDFArray;
				if (pdaKids != null)
				{
					pPath.Add(pdField);
					// Kids are walked from the end so that RemoveAt does not shift the indexes
					// still to be visited.
					for (int i = pdaKids.Length - 1; i >= 0; i--)
					{
						if (RemoveFieldsNotOnPage(doc, doc.Resolve(pdaKids[i]) as PDFDictionary, pXref, pPath))
						{
							doc.MarkModified(pdaKids.PDFXRefPtrRoot);
							pdaKids.RemoveAt(i);
						}
					}
					pPath.RemoveAt(pPath.Count - 1);

					// a group without kids can go as well
					return pdaKids.Length == 0;
				}
				else
				{
					PDFObject pdoPageXref = pdField["P"];
					// A leaf without /P is kept.
					if (pdoPageXref != null && !pdoPageXref.Equals(pXref))
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Creates a chain of group fields with the given names and moves the given fields
		/// under the innermost group.
		/// </summary>
		/// <param name="pDoc">Document</param>
		/// <param name="fields">Fields to move</param>
		/// <param name="fieldNames">Names of the nested groups (outermost first)</param>
		internal static void CreateGroupFields(Document pDoc, List<PDFDictionary> fields, params string[] fieldNames)
		{
			if (pDoc == null || fields == null || fields.Count <= 0 || fieldNames == null ||
				fieldNames.Length <= 0)
			{
				return;
			}

			PDFDictionary topLevel = null, parent = null, field = null;

			// Each name creates a group nested in the one before. For ("a","b") that gives a > b,
			// and the given fields become kids of b, so their full names start with "a.b.".
			foreach (string s in fieldNames)
			{
				field = new PDFDictionary();
				field["T"] = new PDFString(s, PDFStringEncodeEnum.Default);
				pDoc.AddIndirect(field);

				if (parent != null)
				{
					field["Parent"] = parent.PDFXRefPtrAtWatermark;

					// the new field is the only kid of the previous group
					PDFArray kids = new PDFArray();
					kids.Add(field.PDFXRefPtrAtWatermark);
					parent[KEY_KIDS] = kids;
				}
				else
				{
					topLevel = field;
				}
				parent = field;
			}

			if (parent != null)
			{
				PDFArray pdaKids = new PDFArray();
				foreach (PDFDictionary oldField in fields)
				{
					pDoc.MarkModified(oldField.PDFXRefPtrAtWatermark);
					pdaKids.Add(oldField.PDFXRefPtrAtWatermark);
					oldField["Parent"] = parent.PDFXRefPtrAtWatermark;
				}

				parent[KEY_KIDS] = pdaKids;
			}

			// Only the outermost group is inserted into the form's field list. The inner groups
			// are reached through /Kids.
			if (topLevel != null)
				pDoc.DocCatalog.CreateAcroForm().InsertFlatten(topLevel.PDFXRefPtrAtWatermark, true, false);
		}
		#endregion FDOverhaul

		#region Mobile Draw
		internal static List<PDFDictionary> GetFieldsForPage(Document doc, PDFDictionary pdPage)
		{
			PDFArray pdaAnnots = doc.Resolve(pdPage["Annots"]) as PDFArray;
			if (pdaAnnots != null)
			{
				List<PDFDictionary> result = new List<PDFDictionary>();
				foreach (PDFXRefPtr pdxRef in pdaAnnots)
				{
					PDFDictionary pdWidget = doc.ResolveXRef(pdxRef) as PDFDictionary;
					if (pdWidget != null)
					{
						PDFName pdnSub = pdWidget["Subtype"] as PDFName;
						// Only widget annotations are followed to their root field. Each root
						// appears once in the result, even when it has several widgets on the
						// page.
						if (pdnSub.Value == "Widget")
						{
							PDFDictionary pdField = GetRoot(doc, pdWidget);
							if (pdField != null && !result.Contains(pdField))
								result.Add(pdField);
						}
					}
				}

				return result;
			}
			return null;
		}
		#endregion Mobile Draw

		/// <summary>
		/// Removes, recursively, the fields with a calculation action from the calculation order.
		/// </summary>
		/// <param name="doc">Document</param>
		/// <param name="pdField">Field</param>
		/// <returns>True if the calculation order was changed</returns>
		internal static bool RemoveFromCalculationOrder(Document doc, PDFDictionary pdField)
		{
			return RemoveFromCalculationOrder(doc, pdField, new List<PDFDictionary>());
		}

		private static bool RemoveFromCalculationOrder(Document doc, PDFDictionary pdField, List<PDFDictionary> pPath)
		{
			bool bChanged = false;
			if (pdField != null && !ContainsField(pPath, pdField))
			{
				if (pdField.ContainsKey(KEY_AA))
				{
					PDFDictionary pdAA = doc.Resolve(pdField[KEY_AA]) as PDFDictionary;
					AcroForm pdfAcroForm = doc.DocCatalog.AcroForm;
					// A field leaves the calculation order only when it has a /C entry in its /AA.
					// Passing -1 as the position is how it is removed.
					if (pdAA != null && pdAA.ContainsKey("C") && pdfAcroForm != null)
						bChanged |= pdfAcroForm.SetCalculationOrder(pdField.PDFXRefPtrAtWatermark, -1);
				}

				PDFArray pdaKids = doc.Resolve(pdField[KEY_KIDS]) as PDFArray;
				if (pdaKids != null)
				{
					pPath.Add(pdField);
					// The result accumulates across the whole subtree, so one removal anywhere
					// reports a change.
					for (int i = pdaKids.Length - 1; i >= 0; i--)
						bChanged |= RemoveFromCalculationOrder(doc, doc.Resolve(pdaKids[i]) as PDFDictionary, pPath);
					pPath.RemoveAt(pPath.Count - 1);
				}
			}
			return bChanged;
		}

		#region GetValidationRange
		/// <summary>
		/// 
		/// </summary>
		/// <param name="from"></param>
		/// <param name="to"></param>
		public void GetValidationRange(out string from, out string to)
		{
			from = string.Empty;
			to = string.Empty;

			string script = GetValidationScript();

			if (string.IsNullOrEmpty(script))
				return;

			script = script.Trim();
			// Only range scripts are parsed. Any other script leaves both bounds empty.
			if (!script.StartsWith("AFRange_"))
				return;

			script = script.Trim();
			
			// and greater than check
			string greaterThan = string.Empty;
			string lessThan = string.Empty;

			// The pattern expects four comma-separated arguments in order: an optional true/false,
			// the lower bound, a required true/false, and the upper bound. For
			// "AFRange_Validate(true, 0, false, 100);" the groups are greaterthan="true",
			// from="0", lessthan="false" and to="100". The "from" group is greedy, so extra commas
			// in the bound text are taken into it rather than into "to".
			string AFValidation =
				@"AFRange_Validate\(" +
				@"(?<greaterthan>(true|false))?" +
				@"([ ]?,)([ ]*)" +
				@"(?<from>(.+))([ ]?,)([ ]*)" +
				@"(?<lessthan>(true|false))([ ]?,)([ ]*)" +
				@"(?<to>(.*))" +
				@"\);?";

			Regex regexAFValidation = new Regex(AFValidation);
			MatchCollection AFValidationMatches = regexAFValidation.Matches(script);
			if (AFValidationMatches != null && AFValidationMatches.Count > 0)
			{
				Group greaterThanGroup = AFValidationMatches[0].Groups["greaterthan"];
				greaterThan = greaterThanGroup.Value;
				Group fromGroup = AFValidationMatches[0].Groups["from"];
				from = fromGroup.Value;
				Group lessThanGroup = AFValidationMatches[0].Groups["lessthan"];
				lessThan = lessThanGroup.Value;
				Group toGroup = AFValidationMatches[0].Groups["to"];
				to = toGroup.Value;

				// A bound whose flag is false or missing is reported as empty, so callers can tell
				// an unused bound from a real one. With the example above, "from" stays "0" and
				// "to" becomes empty.
				if (greaterThan.Trim().ToLower() == "false" || string.IsNullOrEmpty(greaterThan))
					from = string.Empty;

				if (lessThan.Trim().ToLower() == "false" || string.IsNullOrEmpty(lessThan))
					to = string.Empty;
			}
		}
		#endregion GetValidationRange

		#region GetCalculationParams
		/// <summary>
		/// 
		/// </summary>
		/// <param name="operation"></param>
		/// <param name="fieldNames"></param>
		public void GetSimpleCalculationParams(out string operation, out string fieldNames)
		{
			operation = string.Empty;
			fieldNames = string.Empty;

			if (ActionFieldCalculate == null)
				return;

			string script = ActionFieldCalculate.Code.Script;

			// Matches scripts such as AFSimple_Calculate("SUM", new Array("a", "b")). The
			// operation is everything before the ", new Array(" text, and the field list is
			// everything inside its parentheses.
			string AFSimpleCalculation =
				@"AFSimple_Calculate\(" +
				@"(?<operation>(.+))([ ]*,[ ]*new Array[ ]*\()" +
				@"(?<fields>(.*))" +
				@"\).*\);?";

			Regex regexAFSimpleCaculation = new Regex(AFSimpleCalculation);
			MatchCollection AFSimpleCalculationMatches = regexAFSimpleCaculation.Matches(script);
			if (AFSimpleCalculationMatches == null || AFSimpleCalculationMatches.Count == 0)
				return;

			operation = AFSimpleCalculationMatches[0].Groups["operation"].Value.Trim();
			// The quotes around the operation are removed, so "SUM" is returned as SUM.
			operation = operation.Replace("\"", "");

			// Field names may be written as a JavaScript array or as a braced list, so braces and
			// commas both act as separators. Quotes are stripped from each name afterwards. For
			// {"a","b"} the result is "a, b".
			string fields = AFSimpleCalculationMatches[0].Groups["fields"].Value.Trim();
			char[] delimiters = new char[] { '{', '}', ',' };
			string[] names = fields.Split(delimiters,
				StringSplitOptions.RemoveEmptyEntries);
			// Split never returns null, so an empty list gives empty field names.
			if (names == null)
				return;

			string separator = string.Empty;
			foreach (string name in names)
			{
				fieldNames += separator + name.Replace("\"", "");
				separator = ", ";
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public string GetCalculationSimplifiedScript()
		{
			if (ActionFieldCalculate == null)
				return null;

			string script = ActionFieldCalculate.Code.Script;

			string AFSimplifiedScript =
				@"\/\*\*[ ]*BVCALC" +
				@"(?<script>(.+))" +
				@"EVCALC";

			Regex regexAFSimpleScript = new Regex(AFSimplifiedScript);
			MatchCollection AFSimpleScriptMatches = regexAFSimpleScript.Matches(script);
			if (AFSimpleScriptMatches == null || AFSimpleScriptMatches.Count == 0)
				return null;

			script = AFSimpleScriptMatches[0].Groups["script"].Value.Trim();

			return script;
		}
		#endregion GetCalculationParams

		#region Validation
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public string GetValidationScript()
		{
			if (ActionFieldValidate == null)
				return null;

			return ActionFieldValidate.Code.Script;
		}

		/// <summary>
		/// 
		/// </summary>
		public void ResetCalculationAction()
		{
			ActionFieldCalculate = null;
		}

		/// <summary>
		/// 
		/// </summary>
		public void NewCalculationAction()
		{
			ActionJavaScript code = new ActionJavaScript(m_oDoc);
			code.EditJavaScriptCode(string.Empty);
			ActionFieldCalculate = code;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="bGreaterThan"></param>
		/// <param name="from"></param>
		/// <param name="bLessThan"></param>
		/// <param name="to"></param>
		public void NewValidationAction(bool bGreaterThan, string from, bool bLessThan, string to)
		{
			string greaterThan = bGreaterThan ? "true" : "false";
			string lessThan = bLessThan ? "true" : "false";

			// The bounds are inserted as raw script text, not as quoted strings, so they have to
			// be valid JavaScript expressions. There is no space after the second comma.
			// GetValidationRange tolerates that because it allows zero or more spaces there.
			string script = "AFRange_Validate(" + greaterThan + ", " + from + ", " +
				lessThan + "," + to + ");";

			ActionJavaScript code = new ActionJavaScript(m_oDoc);
			code.EditJavaScriptCode(script, true);
			ActionFieldValidate = code;
		}

		/// <summary>
		/// 
		/// </summary>
		public void ResetValidationAction()
		{
			ActionFieldValidate = null;
		}

		/// <summary>
		/// 
		/// </summary>
		public void NewValidationAction(bool custom)
		{
			ActionJavaScript code = new ActionJavaScript(m_oDoc);
			string script = string.Empty;
			if (!custom)
			{
				// A non-custom validation starts with both bounds switched off, so
				// GetValidationRange reports empty bounds until they are edited.
				script = "AFRange_Validate(false, 0, false, 0);";
			}
			code.EditJavaScriptCode(script, true);
			ActionFieldValidate = code;
		}
		#endregion Validation

		#region Format
		/// <summary>
		/// Sets a new format action for the field based on the given format category.
		/// </summary>
		public void NewFormatAction(FormatCategory formatCategory)
		{
			// Text fields drop their cached renderer so that the new format takes effect when they
			// are next drawn.
			if (this is AcroFormFieldText)
				((AcroFormFieldText)this).ResetGDIRenderer();

			ActionJavaScript code = null;
			switch (formatCategory)
			{
				case FormatCategory.Numeric:
					code = new ActionJavaScript(m_oDoc);
					code.EditJavaScriptCode("AFNumber_Format(2, 0, 0, 0, \"\", true);", true);
					break;

				case FormatCategory.Percentage:
					code = new ActionJavaScript(m_oDoc);
					code.EditJavaScriptCode("AFPercent_Format(2, 0);", true);
					break;

				case FormatCategory.Date:
					code = new ActionJavaScript(m_oDoc);
					code.EditJavaScriptCode("AFDate_FormatEx(\"mm/dd/yyyy\");", true);
					break;

				case FormatCategory.Time:
					code = new ActionJavaScript(m_oDoc);
					code.EditJavaScriptCode("AFTime_Format(0);", true);
					break;

				case FormatCategory.Special:
					code = new ActionJavaScript(m_oDoc);
					code.EditJavaScriptCode("AFSpecial_Format(0);", true);
					break;

				case FormatCategory.Custom:
					code = new ActionJavaScript(m_oDoc);
					code.EditJavaScriptCode("", true);
					break;

				case FormatCategory.None:
				default:
					code = null;
					break;
			}

			ActionFieldFormat = code;
		}

		/// <summary>
		/// Sets a new keystroke action for the field based on the given format category.
		/// </summary>
		public void NewKeystrokeAction(FormatCategory formatCategory)
		{
			ActionJavaScript code = null;
			switch (formatCategory)
			{
				case FormatCategory.Numeric:
					code = new ActionJavaScript(m_oDoc);
					code.EditJavaScriptCode("AFNumber_Keystroke(2, 0, 0, 0, \"\", true);", true);
					break;

				case FormatCategory.Percentage:
					code = new ActionJavaScript(m_oDoc);
					code.EditJavaScriptCode("AFPercent_Keystroke(2, 0);", true);
					break;

				case FormatCategory.Date:
					code = new ActionJavaScript(m_oDoc);
					code.EditJavaScriptCode("AFDate_KeystrokeEx(\"mm/dd/yyyy\");", true);
					break;

				case FormatCategory.Time:
					code = new ActionJavaScript(m_oDoc);
					code.EditJavaScriptCode("AFTime_Keystroke(0);", true);
					break;

				case FormatCategory.Special:
					code = new ActionJavaScript(m_oDoc);
					code.EditJavaScriptCode("AFSpecial_Keystroke(0);", true);
					break;

				case FormatCategory.Custom:
					code = new ActionJavaScript(m_oDoc);
					code.EditJavaScriptCode("", true);
					break;

				case FormatCategory.None:
				default:
					code = null;
					break;
			}

			ActionFieldKeyStroke = code;
		}

		/// <summary>
		/// 
		/// </summary>
		public ValidationCategory GetValidationCategory()
		{
			ActionJavaScript fieldValidation = ActionFieldValidate;
			if (fieldValidation == null)
				return ValidationCategory.None;

			if (fieldValidation.Code.Script.Trim().StartsWith("AFRange_"))
				return ValidationCategory.Range;

			return ValidationCategory.Custom;
		}

		/// <summary>
		/// 
		/// </summary>
		public CalculationCategory GetCalculationCategory()
		{
			ActionJavaScript fieldCalculation = ActionFieldCalculate;
			if (fieldCalculation == null)
				return CalculationCategory.None;

			string script = fieldCalculation.Code.Script.Trim();
			if (script.StartsWith("AFSimple_Calculate"))
			{
				return CalculationCategory.Operation;
			}

			// This is a looser test than the one in GetCalculationSimplifiedScript. Only a "*" is
			// required before BVCALC, so a script can be classed as Simplified even when that
			// method returns null for it.
			Regex regexAFSimplifiedScriptBegin = new Regex(
				@"\*[ ]*BVCALC.+EVCALC");

			MatchCollection scriptMatches
				= regexAFSimplifiedScriptBegin.Matches(script);
			if (scriptMatches != null && scriptMatches.Count > 0)
				return CalculationCategory.Simplified;

			return CalculationCategory.Custom;
		}

		/// <summary>
		/// 
		/// </summary>
		public FormatCategory GetFormatCategory()
		{
			ActionJavaScript fieldFormat = ActionFieldFormat;
			if (fieldFormat == null)
				fieldFormat = ActionFieldKeyStroke;

			if (fieldFormat == null)
				return FormatCategory.None;

			// This call returns at once when a trigger already exists.
			CreateTrigger();

			if (fieldFormat.Code.Script.Trim().StartsWith("AFNumber_"))
				return FormatCategory.Numeric;

			if (fieldFormat.Code.Script.Trim().StartsWith("AFPercent_"))
				return FormatCategory.Percentage;

			if (fieldFormat.Code.Script.Trim().StartsWith("AFDate_"))
				return FormatCategory.Date;

			if (fieldFormat.Code.Script.Trim().StartsWith("AFTime_"))
				return FormatCategory.Time;

			if (fieldFormat.Code.Script.Trim().StartsWith("AFSpecial_"))
				return FormatCategory.Special;

			return FormatCategory.Custom;
		}
		#endregion Format

		/// <summary>
		/// 
		/// </summary>
		/// <param name="newValue"></param>
		public virtual void SetValue(string newValue)
		{
		}

		#region nested types
		/// <summary>
		/// Specifies characteristics of form fields
		/// </summary>
		[FlagsAttribute]
		public enum FormFieldFlagsEnum : int
		{
			/// <summary>
			/// Not a form field
			/// </summary>
			None = 0,

			/// <summary>
			/// ReadOnly
			/// </summary>
			ReadOnly = 1,

			/// <summary>
			/// Required
			/// </summary>
			Required = 2,

			/// <summary>
			/// NoExport
			/// </summary>
			NoExport = 4,

			/// <summary>
			/// Kids are only non-terminal fields
			/// </summary>
			Bit4 = 8,

			/// <summary>
			/// 
			/// </summary>
			Bit5 = 16,

			/// <summary>
			/// 
			/// </summary>
			Bit6 = 32,

			/// <summary>
			/// 
			/// </summary>
			Bit7 = 64,

			/// <summary>
			/// Kids use same J-list
			/// </summary>
			Bit8 = 128,

			/// <summary>
			/// Kids use same V and DV
			/// </summary>
			Bit9 = 256,

			/// <summary>
			/// Index option is important
			/// </summary>
			Bit10 = 512,

			/// <summary>
			/// Don't need the index option
			/// </summary>
			Bit11 = 1024,

			/// <summary>
			/// 
			/// </summary>
			Bit12 = 2048,

			/// <summary>
			/// Multiline Text field. If set, the field may contain multiple lines of texrt;if clear the field’s text shall be one line.
			/// </summary>
			Multiline = 4096,

			/// <summary>
			/// Password, if set, the field is a password field and its contents shall be displayed as asterisks or bullets or something similar to conceal the actual characters.
			/// </summary>
			Password = 8192,

			/// <summary>
			/// No Toggle to Off Only meaningful of field has a non-null value of N.
			/// </summary>
			NoToggleToOff = 16384,

			/// <summary>
			/// 
			/// </summary>
			Radio = 32768,

			/// <summary>
			/// 
			/// </summary>
			Pushbutton = 65536,

			/// <summary>
			/// 
			/// </summary>
			Combo = 131072,

			/// <summary>
			/// 
			/// </summary>
			Edit = 262144,

			/// <summary>
			/// Sort
			/// </summary>
			Sort = 524288,

			/// <summary>
			/// Select a file (File field)
			/// </summary>
			FileSelect = 1048576,

			/// <summary>
			/// Multiple choices in one list box
			/// </summary>
			MultiSelect = 2097152,

			/// <summary>
			/// Don't do spell check on the text
			/// </summary>
			DoNotSpellCheck = 4194304,

			/// <summary>
			/// Don't scroll
			/// </summary>
			DoNotScroll = 8388608,

			/// <summary>
			/// Create boxes for each character in field while typing. Comb must have MaxLen set.
			/// </summary>
			Comb = 16777216,

			/// <summary>
			/// 
			/// </summary>
			RadiosInUnison = 33554432,

			/// <summary>
			/// 
			/// </summary>
			RichText = 33554432,

			/// <summary>
			/// Commit on Selection Change Must use RadiosInUnison if there is more than one widget with the same export value.
			/// </summary>
			CommitOnSelChange = 67108864,
		}

		/// <summary>
		/// Indicates the current calculation category (if any)
		/// </summary>
		public enum CalculationCategory
		{
			/// <summary>
			/// No calculations specified
			/// </summary>
			None,

			/// <summary>
			/// The operation calculation category (Product, Min, Max, etc...)
			/// </summary>
			Operation,

			/// <summary>
			/// A simplified script with the BVCALC and EVCALC tags (see documentation) 
			/// </summary>
			Simplified,

			/// <summary>
			/// A custom calculation script
			/// </summary>
			Custom
		}

		/// <summary>
		/// Indicatest the current format category (if any)
		/// </summary>
		public enum FormatCategory
		{
			/// <summary>
			/// No format specified
			/// </summary>
			None,

			/// <summary>
			/// The numeric format category
			/// </summary>
			Numeric,

			/// <summary>
			/// The percentage format category
			/// </summary>
			Percentage,

			/// <summary>
			/// The date formtat category
			/// </summary>
			Date,

			/// <summary>
			/// The time format category
			/// </summary>
			Time,

			/// <summary>
			/// The special format category
			/// </summary>
			Special,

			/// <summary>
			/// The custom format category
			/// </summary>
			Custom
		}

		/// <summary>
		/// Indicates the current validation category (if any)
		/// </summary>
		public enum ValidationCategory
		{
			/// <summary>
			/// No validation specified
			/// </summary>
			None, 

			/// <summary>
			/// The range validation category
			/// </summary>
			Range,

			/// <summary>
			/// The custom validation category
			/// </summary>
			Custom
		}
		#endregion nested types
	}
}
