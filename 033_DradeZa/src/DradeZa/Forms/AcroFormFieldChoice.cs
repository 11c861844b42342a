namespace DradeZa.Forms
{
	/// <summary>
	/// Represents an AcroForm Choice field.
	/// </summary>
	public abstract class AcroFormFieldChoice : AcroFormField
	{
		#region Constructors

		internal AcroFormFieldChoice(Document pDoc, AcroForm pAcroForm, PDFTypes.PDFDictionary pDict, AcroFormField pParent,
			FormFieldFlagsEnum pFlags)
			: base(pDoc, pAcroForm, pDict, pParent, pFlags)
		{
			m_sFT = FIELD_CH;
			m_sCustomText = null;
			m_oKids = new System.Collections.Generic.List<AcroFormField>();
		}

		#endregion

		#region Member Variables

		/// <summary>
		/// Choice options
		/// </summary>
		/// <remarks>
		/// A ChoiceOptionItem consists of an export value or null, and the option string
		/// </remarks>
		protected System.Collections.Generic.List<ChoiceOptionItem> m_oOptions;

		/// <summary>
		/// The selected options
		/// </summary>
		protected System.Collections.Generic.List<ChoiceOptionItem> m_oSelectedItems;

		/// <summary>
		/// A custom string for combobox choices
		/// </summary>
		protected string m_sCustomText;

		/// <summary>
		/// Whether the options can be committed from Javascript
		/// </summary>
		protected bool m_bCommitOnSelChange;

		/// <summary>
		/// The default values
		/// </summary>
		private System.Collections.Generic.List<string> m_oDV;

		#endregion

		#region Keys

		/// <summary>
		/// Key for "Indices"
		/// </summary>
		protected const string KEY_I = "I";
		
		#endregion

		#region Public Properties

		/// <summary>
		/// The options in this choice
		/// </summary>
		public System.Collections.Generic.List<ChoiceOptionItem> Options
		{
			get { return m_oOptions; }
			set
			{
				m_oOptions = value;
			}
		}

		/// <summary>
		/// The selected options
		/// </summary>
		public System.Collections.Generic.List<ChoiceOptionItem> SelectedItems
		{
			get { return m_oSelectedItems; }
			set
			{
				m_oSelectedItems = value;
			}
		}

		/// <summary>
		/// Custom text entered in a combobox choice
		/// </summary>
		public string CustomText
		{
			get { return m_sCustomText; }
		}

		/// <summary>
		/// Whether this choice commits when the selected values change
		/// </summary>
		/// <remarks>
		/// If set to true, the choice commits as soon as the user selects a new choice,
		/// instead of waiting for the user to click somewhere else in the form.
		/// <para>
		/// Setting this will not affect how the OnFocus event handler executes, unless
		/// "this" is used as the event target. In this case the event target will not be set
		/// until the user clicks somewhere else on the form.
		/// </para>
		/// </remarks>
		public bool CommitOnSelChange
		{
			get { return m_bCommitOnSelChange; }
			set
			{
				m_bCommitOnSelChange = value;
				if (m_bCommitOnSelChange)
					m_eFlags |= FormFieldFlagsEnum.CommitOnSelChange;
				else
					m_eFlags &= (FormFieldFlagsEnum)(int.MaxValue & ~(int)FormFieldFlagsEnum.CommitOnSelChange);
			}
		}

		#endregion


		#region Public Methods

		/// <summary>
		/// Set the options in the choice item
		/// </summary>
		/// <param name="pOptions">Options</param>
		/// <returns>True if the options are set successfully</returns>
		/// <remarks>
		/// This will not call anything related to the Commit or Calculation events
		/// </remarks>
		internal bool SetOptions(System.Collections.Generic.List<ChoiceOptionItem> pOptions)
		{
			// A null or empty list is refused, so this method never leaves the field with no
			// options.
			if (pOptions == null || pOptions.Count == 0)
				return false;

			m_oOptions = pOptions;
			// Selecting index 0 goes through SetValue, so replacing the options also starts a
			// transaction, rebuilds the widget and recalculates.
			SelectedIndex = 0;

			return true;
		}

		/// <summary>
		/// Adds an option to the arrays of options to be embedded in the Opt field.
		/// It is up to the user to deal with the ValueIndices field as necessary
		/// </summary>
		/// <param name="pOption">Option to be added</param>
		/// <param name="pExport">Export value to be added.  This is can be null</param>
		/// <param name="pIndex">Index specifying where the option should be added in the options arrays</param>
		/// <returns>True if option was added successfully</returns>
		public bool AddOption(string pOption, string pExport, int pIndex)
		{
			//First, see if this option already exists
			foreach (ChoiceOptionItem coi in m_oOptions)
			{
				//Option exists already, we're done
				if (coi.Option == pOption && pExport == null)
					return false;

				//Both the export and option already exist. Error.
				if (coi.Option == pOption && coi.Export == pExport)
					return false;
			}
			
			//If we've made it this far, we need to create a new option
			ChoiceOptionItem oCOI = new ChoiceOptionItem(pExport, pOption);

			//Check index against valid entry range
			if (pIndex < 0)
				return false;

			// pIndex equal to Count appends. Any larger index is refused, after the duplicate
			// check has already run.
			if (pIndex > m_oOptions.Count)
				return false;

			if (pIndex == m_oOptions.Count)
				m_oOptions.Add(oCOI);
			else
				m_oOptions.Insert(pIndex, oCOI);

			return true;
		}

		/// <summary>
		/// Deletes an option from the arrays of options to be embedded in the Opt field.
		/// It is up to the user to deal with the ValueIndicies field as necessary
		/// </summary>
		/// <param name="pIndex">Index of the option that is to be deleted</param>
		/// <returns>True if the option was deleted successfully</returns>
		public bool DeleteOption(int pIndex)
		{
			//Make sure that the index is valid
			if (pIndex < 0)
				return false;

			if (pIndex >= m_oOptions.Count)
				return false;

			ChoiceOptionItem oCOI = m_oOptions[pIndex];
			m_oOptions.RemoveAt(pIndex);
				
			//Make sure that the option is selected
			if (m_oSelectedItems.Contains(oCOI))
			{
				// The removed option was selected, so the selection is cleared. Setting
				// SelectedIndex to -1 already does the edit and rebuild through SetValue.
				SelectedIndex = -1;
			}
			else if (m_oWidget != null)
			{
				// Otherwise only the Opt array changed, so the dictionary is rebuilt directly,
				// with no transaction and no recalculation.
				m_oWidget.Edit();
				m_oWidget.Rebuild();
			}
			else
			{
				Edit();
				Rebuild();
			}

			return true;
		}
		
		/// <summary>
		/// Get this field's data from the PDF
		/// </summary>
		/// <param name="pDict">Field dictionary</param>
		internal override void GetData(PDFTypes.PDFDictionary pDict)
		{
			//Get Base Field information
			base.GetData(pDict);

			CopyDictionaryValue(pDict, "Opt");
			CopyDictionaryValue(pDict, KEY_I);
		}

		/// <summary>
		/// Set this field's data in the PDF
		/// </summary>
		/// <param name="pDict">Field dictionary</param>
		internal override void SetData(PDFTypes.PDFDictionary pDict)
		{
			base.SetData(pDict);

			SetValue(pDict, "Opt");
			SetValue(pDict, KEY_I);
		}

		/// <summary>
		/// Removes all options from this choice field.
		/// </summary>
		public void ClearOptions()
		{
			m_oOptions.Clear();
			SelectedIndex = -1;
		}

		/// <summary>
		/// Sets the user-entered text for combobox choice fields
		/// </summary>
		/// <param name="pCommitKey">Which operation caused the custom text to be set</param>
		/// <param name="pText">User-entered text</param>
		/// <returns>True if the text was set successfully</returns>
		/// <remarks>
		/// Modified Javascript engine is not used by this function
		/// </remarks>
		public bool SetCustomText(Mirilix.JavaScript.CommitKeyEnu pCommitKey, string pText)
		{
			m_sCustomText = pText;
			System.Collections.Generic.List<string> oValue = 
				new System.Collections.Generic.List<string>();

			if (pText != null)
				oValue.Add(pText);

			return SetValue(pCommitKey, oValue, true, false);
		}

		/// <summary>
		/// The index of the currently selected option, or -1 if none are selected
		/// </summary>
		public int SelectedIndex
		{
			get
			{
				// Only the first selected item is reported. It gives -1 if that item is no longer
				// in the options list.
				if (m_oSelectedItems.Count > 0)
					return m_oOptions.IndexOf(m_oSelectedItems[0]);
				else
					return -1;
			}
			set
			{
				m_oSelectedItems.Clear();
				m_sCustomText = null;

				//Get the relevant option's text
				string sValue = null;
				// An index out of range, including -1, sends a single null entry. It matches no
				// option except one whose Option is null, so the selection usually ends up empty.
				if (value >= 0 && value < m_oOptions.Count)
					sValue = m_oOptions[value].Option;

				System.Collections.Generic.List<string> oValue =
					new System.Collections.Generic.List<string>();
				oValue.Add(sValue);

				SetValue(Mirilix.JavaScript.CommitKeyEnu.CommittedMouse, oValue, true, false);
			}
		}

		/// <summary>
		/// The default value for the list.  If multiple default values are present,
		/// only the first value will be returned
		/// </summary>
		/// <value>The default value.</value>
		public override string DefaultValue
		{
			get
			{
				if (m_oDV == null)
					return null;

				// Only the first default is reported. A list default of ["A", "B"] reads as "A".
				if (m_oDV.Count > 0)
					return m_oDV[0];

				return null;
			}
			set
			{
				if (m_oDV == null)
					m_oDV = new System.Collections.Generic.List<string>();

				// Setting the default replaces the whole list, and null leaves it empty, which
				// makes Rebuild remove DV.
				m_oDV.Clear();

				if (value != null)
					m_oDV.Add(value);
			}
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Sets the value of this choice
		/// </summary>
		/// <param name="pCommitKey">Which operation caused the value to be set</param>
		/// <param name="pValue">New value</param>
		/// <param name="pProcessIndicies">Whether to process the values array</param>
		/// <param name="pCascaded">This method is being called after editing a parent field.  
		/// This should not be used in public functions.  It causes widget rebuilds and
		/// recalculations to be skipped</param>
		/// <returns>True if the value was set successfully</returns>
		/// <remarks>
		/// Modified Javascript engine is not used by this function
		/// </remarks>
		internal virtual bool SetValue(Mirilix.JavaScript.CommitKeyEnu pCommitKey,
			System.Collections.Generic.List<string> pValue, bool pProcessIndicies, bool pCascaded)
		{
			return SetValue(pCommitKey, pValue, pProcessIndicies, pCascaded, false);
		}

		/// <summary>
		/// Full overload. pCalculated true skips the AcroForm.Calculate step, so a value set by a
		/// calculation does not start another recalculation of dependents. pCascaded true skips the
		/// transaction and parent redirection, and is used when a parent pushes its value into
		/// nameless kids.
		/// </summary>
		internal virtual bool SetValue(Mirilix.JavaScript.CommitKeyEnu pCommitKey,
			System.Collections.Generic.List<string> pValue, bool pProcessIndicies, bool pCascaded, bool pCalculated)
		{
			//If this is a kid field and the field's name is empty,
			//then the parent should handle the operation
			if (!pCascaded && string.IsNullOrEmpty(m_sNamePartial) && m_oParent != null)
				return (m_oParent is AcroFormFieldChoice) ? ((AcroFormFieldChoice)m_oParent).SetValue(pCommitKey, pValue, true, pCascaded, pCalculated) : false;

			try
			{
				//If this is a parent/standalone field we can begin a transaction
				if (!pCascaded)
				{
					// Builds the undo description. One value is shown bare, and several are shown
					// as "[a, b, c]". An empty list also takes the bracket path and shows "[]".
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					if (pValue.Count == 1)
					{
						sb.Append(pValue[0]);
					}
					else
					{
						sb.Append('[');
						for (int i = 0; i < pValue.Count; i++)
						{
							sb.Append(pValue[i]);
							if (i < pValue.Count - 1)
								sb.Append(", ");
						}
						sb.Append(']');
					}
					// The transaction is ended in the finally block, so an exception thrown while
					// editing, rebuilding or calculating still closes it.
					m_oDoc.Documents.StartTransaction(m_oDoc, string.Format(Mirilix.Properties.Resources.StrFieldTransaction, NameFull, sb.ToString()), false);
				}

				//Start the edit operation
				if (m_oWidget != null)
					m_oWidget.Edit();
				else
					Edit();

				//Set the value
				SetValueRaw(pValue, pProcessIndicies, false);

				//End edit operation
				if (m_oWidget != null)
					m_oWidget.Rebuild();
				else
					Rebuild();

				//Recalculate dependent fields
				if (!pCalculated)
					m_oAcroForm.Calculate(this);

				//cascade the value change to the kids
				foreach (AcroFormField oField in m_oKids)
				{
					// Only nameless choice kids mirror this value. Named kids hold their own
					// values and are left alone.
					if (oField is AcroFormFieldChoice && string.IsNullOrEmpty(oField.NamePartial))
						((AcroFormFieldChoice)oField).SetValue(pCommitKey, pValue, true, true, pCalculated);

				}
			}
			finally
			{
				//End the transaction
				if (!pCascaded)
					m_oDoc.Documents.EndTransaction(m_oDoc);
			}

			// Always true once past the parent redirection. A value that matches no option is
			// dropped by SetValueRaw and does not cause a false return.
			return true;
		}

		/// <summary>
		/// Sets the value of this field without binding it to the widget. 
		/// It is up to the user to make sure the widget's rebuilt
		/// </summary>
		/// <param name="pValue">Value.</param>
		/// <param name="pProcessIndicies">Whether to process the update the indices array</param>
		/// <param name="pValidate">Whether to check the value against the options list</param>
		/// <returns>True if the value was set successfully</returns>
		protected virtual bool SetValueRaw(System.Collections.Generic.List<string> pValue,
			bool pProcessIndicies, bool pValidate)
		{
			// Selection and custom text are both cleared first, so an entry that matches nothing
			// leaves the field empty, not holding the old value.
			m_oSelectedItems.Clear();
			m_sCustomText = null;

			if (pValue != null)
			{
				foreach (string sEntry in pValue)
				{
					//Find the matching option.
					ChoiceOptionItem oItem = FindOption(sEntry);

					//Valid option, add it
					if (oItem != null)
					{
						m_oSelectedItems.Add(oItem);
					}
					else if ((m_eFlags & FormFieldFlagsEnum.Edit) == FormFieldFlagsEnum.Edit
						|| m_bSettingCalculatedValue)  //Custom text. Note this exception is in place for combobox calcs
					{
						m_sCustomText = sEntry;
					}
				}
			}

			// pValidate is not read here, and the method always returns true.
			return true;
		}

		#endregion

		#region Protected Functions

		/// <summary>
		/// Reads data from the PDF document
		/// </summary>
		/// <remarks>
		/// This is necessary because PDFTextString and PDFString are different
		/// </remarks>
		protected override void Parse()
		{
			base.Parse();

			//Commit on change flag
			m_bCommitOnSelChange = (m_eFlags & FormFieldFlagsEnum.CommitOnSelChange) == FormFieldFlagsEnum.CommitOnSelChange;

			//Build the m_Options list
			m_oOptions = new System.Collections.Generic.List<ChoiceOptionItem>();
			PDFTypes.PDFArray oOpts = m_oDoc.Resolve(GetFieldAttribute(m_oDoc, m_oDict, "Opt")) as PDFTypes.PDFArray;
			if (oOpts != null)
			{
				for (int i = 0; i < oOpts.Length; i++)
				{
					string sExport = null, sOption = null;

					PDFTypes.PDFObject oOpt = oOpts[i];
					// A plain string option has no export value, so its Value falls back to the
					// display text.
					if (oOpt is PDFTypes.PDFString)
						sOption = new PDFTypes.Extended.PDFTextString(oOpt as PDFTypes.PDFString).Value;
					else if (oOpt is PDFTypes.PDFArray)
					{
						PDFTypes.PDFArray arr = oOpt as PDFTypes.PDFArray;
						// A pair is read as [export, display]. Elements that are not strings are
						// passed through as null PDFString casts.
						sExport = new PDFTypes.Extended.PDFTextString(arr[0] as PDFTypes.PDFString).Value;
						sOption = new PDFTypes.Extended.PDFTextString(arr[1] as PDFTypes.PDFString).Value;
					}

					ChoiceOptionItem oCOI = new ChoiceOptionItem(sExport, sOption);
					m_oOptions.Add(oCOI);
				}
			}

			//Build the m_SelectedV list
			m_oSelectedItems = new System.Collections.Generic.List<ChoiceOptionItem>();
			m_sCustomText = null;
			PDFTypes.PDFObject oV = m_oDoc.Resolve(GetFieldAttribute(m_oDoc, m_oDict, "V"));
			// A single V string that matches no option is kept as custom text only for editable
			// fields. Unmatched entries in a V array are dropped.
			if (oV is PDFTypes.PDFString)
			{
				string sOption = new PDFTypes.Extended.PDFTextString(oV as PDFTypes.PDFString).Value;

				ChoiceOptionItem oItem = FindOption(sOption);
				if (oItem != null)
					m_oSelectedItems.Add(oItem);
				else if ((m_eFlags & FormFieldFlagsEnum.Edit) == FormFieldFlagsEnum.Edit)  //Custom text
					m_sCustomText = sOption;
			}
			else if (oV is PDFTypes.PDFArray)
			{
				PDFTypes.PDFArray arr = oV as PDFTypes.PDFArray;
				foreach (PDFTypes.PDFObject oVal in arr)
				{
					PDFTypes.PDFString oStr = oVal as PDFTypes.PDFString;
					if (oStr != null)
					{
						string sOption = new PDFTypes.Extended.PDFTextString(oStr).Value;
						
						ChoiceOptionItem oItem = FindOption(sOption);
						if (oItem != null)
							m_oSelectedItems.Add(oItem);
					}
				}
			}

			//Get the default value array
			m_oDV = new System.Collections.Generic.List<string>();
			PDFTypes.PDFObject oDV = m_oDoc.Resolve(GetFieldAttribute(m_oDoc, m_oDict, KEY_DV));
			if (oDV is PDFTypes.PDFString)
			{
				PDFTypes.Extended.PDFTextString oVal = new PDFTypes.Extended.PDFTextString(oDV as PDFTypes.PDFString);
				m_oDV.Add(oVal.Value);
			}
			else if (oDV is PDFTypes.PDFArray)
			{
				PDFTypes.PDFArray oArr = oDV as PDFTypes.PDFArray;
				foreach (PDFTypes.PDFObject oObj in oArr)
				{
					PDFTypes.Extended.PDFTextString oVal = new PDFTypes.Extended.PDFTextString(oObj as PDFTypes.PDFString);
					m_oDV.Add(oVal.Value);
				}
			}
		}

		/// <summary>
		/// Write this field's data into the PDF
		/// </summary>
		public override void Rebuild()
		{
			//Export/Option array --> Opt
			int iCount = (m_oOptions != null) ? m_oOptions.Count : 0;

			// With no options the Opt key is removed, not written as an empty array.
			if (iCount > 0)
			{
				PDFTypes.PDFArray oOpt = new PDFTypes.PDFArray();

				foreach (ChoiceOptionItem cOption in m_oOptions)
				{
					if (cOption.Export == null)
					{
						//Add the option as a string
						oOpt.Add(new PDFTypes.Extended.PDFTextString(cOption.Option).Encode());
					}
					else
					{
						//Create a subarray of [Export Option]
						PDFTypes.PDFArray oSubArray = new PDFTypes.PDFArray();
						oSubArray.Add(new PDFTypes.Extended.PDFTextString(cOption.Export).Encode());
						oSubArray.Add(new PDFTypes.Extended.PDFTextString(cOption.Option).Encode());

						oOpt.Add(oSubArray);
					}
				}

				SetFieldAttribute(m_oDoc, m_oDict, "Opt", oOpt);
			}
			else
			{
				m_oDict.Remove("Opt");
			}

			//Custom text
			if (m_sCustomText != null)
			{
				PDFTypes.Extended.PDFTextString sString =
					new PDFTypes.Extended.PDFTextString(m_sCustomText);
				SetFieldAttribute(m_oDoc, m_oDict, "V", sString.Encode());
			}
			else
			{
				//Value array --> V
				iCount = (m_oSelectedItems != null) ? m_oSelectedItems.Count : 0;

				if (iCount > 0)
				{
					// One selection is written as a string and several as an array. This matches
					// what Parse accepts back.
					if (iCount == 1)
					{
						//Single selection, treat as a string
						PDFTypes.Extended.PDFTextString sString =
							new PDFTypes.Extended.PDFTextString(m_oSelectedItems[0].Value);
						// V holds Value, which is the export value when there is one, not the
						// display text.
						SetFieldAttribute(m_oDoc, m_oDict, "V", sString.Encode()); 
					}
					else
					{
						//Multiple selections, build an array
						PDFTypes.PDFArray oV = new PDFTypes.PDFArray();

						foreach (ChoiceOptionItem cOption in m_oSelectedItems)
						{
							PDFTypes.Extended.PDFTextString sString =
								new PDFTypes.Extended.PDFTextString(cOption.Value);
							oV.Add(sString.Encode());
						}

						SetFieldAttribute(m_oDoc, m_oDict, "V", oV); 
					}
				}
				else
				{
					m_oDict.Remove("V");
				}				
			}

			//Default value array
			iCount = (m_oDV == null) ? 0 : m_oDV.Count;
			if (iCount > 0)
			{
				PDFTypes.PDFObject oDV = null;

				if (m_oDV.Count == 1)
				{
					oDV = new PDFTypes.Extended.PDFTextString(m_oDV[0]).Encode();
				}
				else
				{
					PDFTypes.PDFArray oArr = new PDFTypes.PDFArray();
					foreach (string sValue in m_oDV)
					{
						oArr.Add((PDFTypes.PDFObject)new PDFTypes.Extended.PDFTextString(sValue).Encode());
					}

					oDV = oArr;
				}

				SetFieldAttribute(m_oDoc, m_oDict, KEY_DV, oDV);
			}
			else
			{
				m_oDict.Remove(KEY_DV);
			}

			//Now let the base class do its thing
			base.Rebuild();
		}

		/// <summary>
		/// Sets field data using an FDFField entry
		/// </summary>
		/// <param name="pFDFDocument">FDFDocument that contains this field</param>
		/// <param name="pField">FDFField dictionary</param>
		/// <param name="pEdit">Edit the field</param>
		/// <param name="pRebuildWidget">Whether to perform the widget rebuild/edit operation</param>
		/// <remarks>
		/// Modified Javascript engine is not used with this function
		/// </remarks>
		internal override void SetFDFData(FDF.FDFDocument pFDFDocument, PDFTypes.PDFDictionary pField, bool pEdit, bool pRebuildWidget)
		{
			// The edit begins before SetValueRaw. On an early return there is no matching rebuild
			// here.
			if (m_oWidget != null)
				m_oWidget.Edit();
			else
				Edit();

			System.Collections.Generic.List<string> sValues = new System.Collections.Generic.List<string>();

			//Handle value
			if (pField.HasKey("V"))
			{
				PDFTypes.PDFObject oValue = pField["V"];
				if (oValue is PDFTypes.PDFString)
				{
					PDFTypes.Extended.PDFTextString oVal = new PDFTypes.Extended.PDFTextString(oValue as PDFTypes.PDFString);
					sValues.Add(oVal.Value);
				}
				else if (oValue is PDFTypes.PDFArray)
				{
					PDFTypes.PDFArray oArr = oValue as PDFTypes.PDFArray;
					foreach (PDFTypes.PDFObject oObj in oArr)
					{
						PDFTypes.Extended.PDFTextString oVal = new PDFTypes.Extended.PDFTextString(oObj as PDFTypes.PDFString);
						sValues.Add(oVal.Value);
					}
				}

				//Set the value
				if (SetValueRaw(sValues, true, true) == false)
					return;
			}

			//Base function does the rest
			base.SetFDFData(pFDFDocument, pField, false, (m_oWidget != null) ? true : false);

			//If there are kids, apply the values to their fields
			if (m_oKids != null && m_oKids.Count > 0)
			{
				foreach (AcroFormField oField in m_oKids)
				{
					// Kids get the values read from the FDF. If V was absent, they get an empty
					// list, which clears their selection.
					if (oField is AcroFormFieldChoice && string.IsNullOrEmpty(oField.NamePartial))
						((AcroFormFieldChoice)oField).SetValue(Mirilix.JavaScript.CommitKeyEnu.CommittedMouse, sValues, true, true);
				}
			}
		}

		/// <summary>
		/// Gets an FDFField entry representing this field
		/// </summary>
		/// <param name="pFDFDocument">FDFDocument that contains this field</param>
		/// <param name="pField">FDFField dictionary (optional. If null, a new one is created)</param>
		/// <param name="pAddKids">Whether to add that kid fields to the FDF</param>
		/// <returns>True if the FDFField was populated successfully</returns>
		internal override bool GetFDFData(FDF.FDFDocument pFDFDocument, PDFTypes.PDFDictionary pField, bool pAddKids)
		{
			//Make sure field is valid to export
			if (((int)m_eFlags & (int)FormFieldFlagsEnum.NoExport) > 0)
				return false;

			//If this field is a kid and has no name, it shares its data
			//with its parent. No need to include it.
			if (m_oParent != null && string.IsNullOrEmpty(m_sNamePartial))
				return false;

			//Do not export empty values
			int iCount = m_oSelectedItems.Count;
			// A field with no selection and no custom text is left out of the FDF entirely.
			if (iCount == 0 && m_sCustomText == null)
				return false;
			
			if (iCount > 0)
			{
				if (iCount == 1)
				{
					pField["V"] = new PDFTypes.Extended.PDFTextString(m_oSelectedItems[0].Value).Encode();
				}
				else
				{
					PDFTypes.PDFArray oValues = new PDFTypes.PDFArray();
					foreach (ChoiceOptionItem cItem in m_oSelectedItems)
					{
						oValues.Add(new PDFTypes.Extended.PDFTextString(cItem.Value).Encode());
					}
					pField["V"] = oValues;
				}
			}
			else
			{
				pField["V"] = new PDFTypes.Extended.PDFTextString(m_sCustomText).Encode(); 
			}
			return base.GetFDFData(pFDFDocument, pField, pAddKids);
		}

		/// <summary>
		/// Gets the value of this field as a string
		/// </summary>
		/// <returns>Value of this field as a string, else null</returns>
		internal override string GetFDFValue()
		{
			//Make sure field is valid to export
			if (((int)m_eFlags & (int)FormFieldFlagsEnum.NoExport) > 0)
				return null;

			//If this field is a kid and has no name, it shares its data
			//with its parent, which is exported in the FDF
			if (m_oParent != null && string.IsNullOrEmpty(m_sNamePartial))
				return null;

			//Return empty values are export will consider them for importing
			if (m_oSelectedItems.Count > 0)
				return m_oSelectedItems[0].Value;
			// Only the first selected value is returned, even for multi-select fields.
			if (m_sCustomText != null)
				return m_sCustomText;

			return null;
		}

		/// <summary>
		/// Resets the field's value in the PDF
		/// </summary>
		internal override void ResetData()
		{
			//Start edit operation
			if (m_oWidget != null)
				m_oWidget.Edit();
			else
				Edit();

			//Set the value
			if (m_oDV != null && m_oDV.Count > 0)
				SetValueRaw(m_oDV, true, true);
			else
				SetValueRaw(new System.Collections.Generic.List<string>(), true, true);

			//If there are kids, set their values as well
			if (m_oKids != null && m_oKids.Count > 0)
			{
				foreach (AcroFormField oField in m_oKids)
				{
					if (oField is AcroFormFieldChoice && string.IsNullOrEmpty(oField.NamePartial))
						((AcroFormFieldChoice)oField).SetValue(Mirilix.JavaScript.CommitKeyEnu.CommittedMouse, m_oDV, true, true);
				}
			}

			//Finish edit operation
			if (m_oWidget != null)
				m_oWidget.Rebuild();
			else
				Rebuild();

		}

		/// <summary>
		/// Finds an option in the options list that matches pOption
		/// </summary>
		/// <param name="pOption">Option string to find in the options list</param>
		/// <returns>null if not found in the options list, else a ChoiceOptionItem if found</returns>
		protected ChoiceOptionItem FindOption(string pOption)
		{
			foreach (ChoiceOptionItem oItem in m_oOptions)
			{
				//First, check the export value
				if (oItem.Export != null && oItem.Export == pOption)
					return oItem;

				//Check against the option value
				if (oItem.Option == pOption)
					return oItem;
			}

			return null;
		}
		
		#endregion

		#region Structures
		
		/// <summary>
		/// A KVP class for list box options - essentially,
		/// this is an abstraction of the Opt array.
		/// </summary>
		/// <remarks>
		/// If there is one entry, Export is null and Option is the text.
		/// If there are two entries, Export is the export value and
		/// Option is the text.
		/// </remarks>
		public class ChoiceOptionItem
		{
			public ChoiceOptionItem(string pExport, string pOption)
			{
				m_sExport = pExport;
				m_sOption = pOption;
			}

			private string m_sExport;

			public string Export
			{
				get { return m_sExport; }
				set { m_sExport = value; }
			}

			private string m_sOption;

			public string Option
			{
				get { return m_sOption; }
				set { m_sOption = value; }
			}

			/// <summary>
			/// Value that is used when setting the field's V entry:
			/// Export if not null, else, Option.
			/// </summary>
			public string Value
			{
				get
				{
					// Value is the export value when one is set, else the display text. For ("1",
					// "One") it is "1", and for (null, "One") it is "One".
					if (m_sExport != null)
						return m_sExport;
					
					return m_sOption;
				}
			}

			/// <summary>
			/// Exports this choice option item as a PDFObject
			/// </summary>
			/// <returns>PDF object representing this choice option item</returns>
			internal PDFTypes.PDFObject Encode()
			{
				// Encodes as an [export option] pair when there is an export value, else as a
				// plain text string, in the same shape Rebuild writes into Opt.
				if (m_sExport != null)
					return new PDFTypes.PDFArray()
					{
						new PDFTypes.Extended.PDFTextString(m_sExport).Encode(),
						new PDFTypes.Extended.PDFTextString(m_sOption).Encode()
					};
				else
					return new PDFTypes.Extended.PDFTextString(m_sOption).Encode();
			}
		}

		#endregion
	}
}
