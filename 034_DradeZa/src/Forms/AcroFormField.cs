/*
 * Models one node of an interactive PDF form-field tree by wrapping the field's PDF dictionary and
 * linking it to a parent and a list of kid nodes. FromPDFObject reads the inherited /FT and /Ff
 * entries to pick the AcroForm factory method that builds the node, then LoadKids parses the node
 * and recurses into /Kids, so the whole subtree exists once the call returns. Values resolve
 * upward through the parent chain via GetItemInheritance, and Rebuild writes the in-memory names,
 * flags, kids and actions back into the dictionary. The class also draws fallback borders both as
 * PDF content and on screen, moves data in and out of FDF, reshapes the tree when widgets are
 * split across pages, and creates or classifies the JavaScript calculate, validate, format and
 * keystroke actions held by the trigger.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DradeZa.Util;
using Mirilix.Core.Graphics;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Actions;
using DradeZa.JavaScript;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.RichText;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Annotations;
using DradeZa.Forms.Signature;

namespace DradeZa.Forms
{
	/// <summary>
	/// Enumerating a field yields the field itself first and then every descendant in depth-first
	/// pre-order, so the sequence always has at least one element.
	/// </summary>
	public class AcroFormField : IEnumerable
	{
        #region Fields

		/// <summary>
		/// Shared by every field in the process; EditMode reads it, and Draw skips the background
		/// fill while it is true.
		/// </summary>
		public static bool editMode = false;

        public static bool EDIT_MODE
        {
            get { return AcroFormField.editMode; }
            set { AcroFormField.editMode = value; }
        }

		/// <summary>
		/// Standard PDF field dictionary keys: field type, parent reference, kids array, partial
		/// name, alternate (tooltip) name, mapping name, field flags, value, default value and
		/// additional actions.
		/// </summary>
		protected const string KEY_FT	      = "FT";
		internal const string KEY_PARENT		  = "Parent";
		protected const string KEY_KIDS	      = "Kids";
		public const string KEY_T		      = "T";
		private const string KEY_TU	      = "TU";
		private const string KEY_TM	      = "TM";
		protected const string KEY_FF	      = "Ff";
		protected const string KEY_V	      = "V";
		protected const string KEY_DV	      = "DV";
		protected const string KEY_AA	      = "AA";

		/// <summary>
		/// The /FT values that FromPDFObject switches on to choose a button, text, choice or
		/// signature field object.
		/// </summary>
		protected const string FIELD_BTN	      = "Btn";
		protected const string FIELD_TX	      = "Tx";
		protected const string FIELD_CH	      = "Ch";
		protected const string FIELD_SIG	      = "Sig";

		protected Document				m_oDoc;
		protected AcroForm				m_oAcroForm;
		/// <summary>
		/// The field's own dictionary; every read and write in this class goes through it, and its
		/// PDFXRefPtr identifies the field in Lookup and the indexers.
		/// </summary>
		internal PDFDictionary			m_oDict;
		protected AnnotationWidget		m_oWidget;
		/// <summary>
		/// Set by Parse for loaded fields, or lazily by CreateTrigger; the action properties and
		/// the Process methods delegate to it.
		/// </summary>
		internal TriggerFormField		m_oTrigger;
		protected string				m_sFT;
		protected AcroFormField			m_oParent;
		protected List<AcroFormField>	m_oKids;
		/// <summary>
		/// Cached result of Count; -1 means "not computed", and LoadKids, Rebuild and
		/// ResetCachedTotal put it back to -1.
		/// </summary>
		protected int					m_iTotalCount;
		/// <summary>
		/// Dotted path built from the ancestors' partial names, for example "address.city"; Parse
		/// and RefreshNameFull compute it.
		/// </summary>
		protected string				m_sNameFull;
		protected string				m_sNamePartial;
		protected string				m_sNameAlternate;
		protected string				m_sNameMapping;
		protected FormFieldFlagsEnum	m_eFlags;
		protected string				m_sDefaultValue;
		protected bool					m_bSettingCalculatedValue;
		/// <summary>
		/// Set by OnMouseEnter, cleared by OnMouseLeave, and read by Draw to add the mouse-over
		/// outline.
		/// </summary>
		protected bool					m_bMouseOver;

        /// <summary>
        /// Returned by GetCalculationCategory after it inspects the calculate script.
        /// </summary>
        public enum CalculationCategory
        {
            None,
            Operation,
            Simplified,
            Custom
        }

        /// <summary>
        /// Values match the /Ff bit positions, where position n in the trailing comments equals 1
        /// &lt;&lt; (n - 1); for example Multiline is position 13, value 4096. Some names share a
        /// value, so a test on one of them also succeeds for the other.
        /// </summary>
        [Flags]
        public enum FormFieldFlagsEnum
        {
            None = 0,

            ReadOnly = 1 << 0,   // Read Only
            Required = 1 << 1,   // Required
            NoExport = 1 << 2,   // No Export
            Bit4 = 1 << 3,       // 4
            Bit5 = 1 << 4,       // 5
            Bit6 = 1 << 5,       // 6
            Bit7 = 1 << 6,       // 7
            Bit8 = 1 << 7,       // 8

            Bit9 = 1 << 8,       // 9
            Bit10 = 1 << 9,      // 10
            Bit11 = 1 << 10,     // 11
            Bit12 = 1 << 11,     // 12

            Multiline = 1 << 12,       // Multiline
            Password = 1 << 13,        // Password
            NoToggleToOff = 1 << 14,   // No Toggle Off
            Radio = 1 << 15,           // Radio Button
            Pushbutton = 1 << 16,      // Button
            Combo = 1 << 17,           // Combo
            Edit = 1 << 18,            // Editable
            Sort = 1 << 19,            // Sorted
            FileSelect = 1 << 20,      // Select File        
            MultiSelect = 1 << 21,     // Multi Select
            DoNotSpellCheck = 1 << 22, // No Spell Check
            DoNotScroll = 1 << 23,     // No Scroll Text
            Comb = 1 << 24,            // Comb
            RadiosInUnison = 1 << 25,  // Radio in Unison

            RichText = 1 << 25,

            CommitOnSelChange = 1 << 26,  // Commit on select change
        }

        /// <summary>
        /// Returned by GetFormatCategory and taken by NewFormatAction and NewKeystrokeAction, which
        /// map each value to a fixed script template.
        /// </summary>
        public enum FormatCategory
        {
            None,
            Numeric,
            Percentage,
            Date,
            Time,
            Special,
            Custom
        }

        /// <summary>
        /// Returned by GetValidationCategory: Range for scripts starting with AFRange_, Custom for
        /// any other script.
        /// </summary>
        public enum ValidationCategory
        {
            None,
            Range,
            Custom
        }
        #endregion

        #region Properties
        public FormFieldFlagsEnum Flags
		{
			get {return m_eFlags;}
			set {m_eFlags = value;}
        }

        /// <summary>
        /// The base implementation moves nothing, reports zero widget rebuilds and returns success;
        /// overriding types supply the real behaviour.
        /// </summary>
        public virtual bool MoveFieldToGroup(AcroForm acroform, string groupName, out int widgetRebuildCount)
		{
			widgetRebuildCount = 0;
            return true;
        }
        #endregion

        /// <summary>
        /// Entry point for top-level fields: passes a null parent, and any exception is reported
        /// and turned into a null result.
        /// </summary>
        internal static AcroFormField FromPDFObject(Document pDoc, AcroForm pAcroForm, PDFObject pField)
		{
			try
			{
				return FromPDFObject(pDoc, pAcroForm, pField, null);
			}
			catch (Exception pEx)
			{
                PDFUtil.Report.Err(pEx);
				return null;
			}
		}
		/// <summary>
		/// Builds the right field subclass for one dictionary, and through LoadKids its whole
		/// subtree; returns null when the object does not resolve to a dictionary or anything
		/// throws.
		/// </summary>
		internal static AcroFormField FromPDFObject(Document pDoc, AcroForm pAcroForm, PDFObject pField, AcroFormField pParent)
		{
			try
			{
				PDFDictionary	lWidget;
				AcroFormField	lField	= null;
				FormFieldFlagsEnum	lFlags;
				PDFName			lFieldType;
				PDFNumber			lNumber;
				// pField may be an indirect reference; GetXRefItem resolves it, and anything that
				// is not a dictionary ends the load.
				lWidget	= pDoc.GetXRefItem(pField) as PDFDictionary;
				if (lWidget == null)
					return null;
				// With pSkipEmptyPartialName true, an /Ff on the starting dictionary counts only
				// if it also has /T; an unnamed widget's /Ff is skipped and the search goes
				// straight to its parents, whose /Ff is accepted whether or not they have /T. No
				// /Ff anywhere gives flags 0.
				lNumber	= pDoc.GetXRefItem(GetItemInheritance(pDoc, lWidget, KEY_FF, false, true)) as PDFNumber;
				lFlags		= (FormFieldFlagsEnum)(lNumber != null ? lNumber.ValueInt : 0);
				// /FT is usually on the named parent rather than on the widget, so it is looked up
				// through the parent chain.
				lFieldType	= pDoc.GetXRefItem(GetItemInheritance(pDoc, lWidget, KEY_FT)) as PDFName;
				if (lFieldType != null)
				{
					// Buttons split on the Pushbutton bit (radio buttons also go to the check box
					// class) and choices on the Combo bit, for example /FT Ch with Combo set gives
					// a combo box.
					switch (lFieldType.Value)
					{
						case FIELD_BTN:
							if ((lFlags & FormFieldFlagsEnum.Pushbutton) == FormFieldFlagsEnum.Pushbutton)
								lField	= pAcroForm.CreateAcroFormFieldButtonPushbutton(pDoc, lWidget, pParent, lFlags);
							else
								lField	= pAcroForm.CreateAcroFormFieldButtonCheckBox(pDoc, lWidget, pParent, lFlags);
							break;
						case FIELD_TX:
							lField	= pAcroForm.CreateAcroFormFieldText(pDoc, lWidget, pParent, lFlags);
							break;
						case FIELD_CH:
							if ((lFlags & FormFieldFlagsEnum.Combo) == FormFieldFlagsEnum.Combo)
								lField	= pAcroForm.CreateAcroFormFieldChoiceComboBox(pDoc, lWidget, pParent, lFlags);
							else
								lField	= pAcroForm.CreateAcroFormFieldChoiceListBox(pDoc, lWidget, pParent, lFlags);
							break;
						case FIELD_SIG:
							lField	= pAcroForm.CreateAcroFormFieldSignature(pDoc, lWidget, pParent, lFlags);
							break;
                        default:
                            break;
					}
				}
				// An unknown or absent /FT still yields a plain AcroFormField, so intermediate
				// nodes of the name hierarchy get an object too.
				if (lField == null)
				{
					lField	= pAcroForm.CreateAcroFormField(pDoc, lWidget, pParent, lFlags);
				}
				// LoadKids runs Parse and recurses, so the returned object already has its names,
				// trigger and kids.
				lField.LoadKids();
				return lField;
			}
			catch (Exception pEx)
			{
                PDFUtil.Report.Err(pEx);
				return null;
			}
		}
		/// <summary>
		/// Checks only the dictionary's own /FT, not an inherited one, so an unnamed widget below a
		/// signature field answers false.
		/// </summary>
		internal static bool IsSignature(PDFDictionary pFieldDictionary)
		{
			PDFName	lType;
			if (pFieldDictionary == null)
				return false;
			lType	= pFieldDictionary[KEY_FT] as PDFName;
			if (lType != null && lType.Value == FIELD_SIG)
				return true;
			return false;
		}
		/// <summary>
		/// Like IsSignature, looks only at the dictionary's own /FT entry.
		/// </summary>
		internal static bool IsFormField(PDFDictionary pFieldDictionary)
		{
			if (pFieldDictionary == null)
				return false;
			return (pFieldDictionary[KEY_FT] is PDFName);
		}
        internal static PDFObject GetItemInheritance(Document pDoc, PDFDictionary pFieldDict, string pKey)
		{
			return GetItemInheritance(pDoc, pFieldDict, pKey, false, false);
        }
        internal static PDFObject GetItemInheritance(Document pDoc, PDFDictionary pFieldDict, string pKey, bool pIncludeAcroForm)
		{
			return GetItemInheritance(pDoc, pFieldDict, pKey, pIncludeAcroForm, false);
		}
		/// <summary>
		/// Returns the first /pKey found walking up /Parent; the result at field level is
		/// unresolved, so callers wrap it in GetXRefItem. Example: a widget without /FT whose
		/// parent has /FT Tx returns the parent's Tx name.
		/// </summary>
		internal static PDFObject GetItemInheritance(Document pDoc, PDFDictionary pFieldDict, string pKey, bool pIncludeAcroForm, bool pSkipEmptyPartialName)
		{
			if (pFieldDict != null)
			{
				// The skip rule applies only to the starting dictionary, because the recursive
				// call uses the four-argument overload, which passes false.
				if(!pSkipEmptyPartialName || pFieldDict["T"] != null)
				{
					PDFObject	lObject		= pFieldDict[pKey];
					if (lObject != null)
						return lObject;
				}
				// When the chain runs out the recursion arrives with a null dictionary and falls
				// to the AcroForm branch below.
				return GetItemInheritance(pDoc, pDoc.GetXRefItem(pFieldDict[KEY_PARENT]) as PDFDictionary, pKey, pIncludeAcroForm);
			}
			// Only here does the search reach the document-wide AcroForm dictionary, and this
			// value is resolved before it is returned.
			if (pIncludeAcroForm)
			{
				PDFDictionary	lAcroForm;
				lAcroForm	= pDoc.GetXRefItem(pDoc.DocCatalog.Dict["AcroForm"]) as PDFDictionary;
				if (lAcroForm != null)
					return pDoc.GetXRefItem(lAcroForm[pKey]);
			}
			return null;
		}
		internal static void SetItemInheritance(Document pDoc, PDFDictionary pFieldDict, string pKey, PDFObject pValue)
		{
			SetItemInheritance(pDoc, pFieldDict, pKey, pValue, false);
		}
		/// <summary>
		/// Keeps the local entry only when it differs from what the field would inherit; otherwise
		/// removes it so inheritance supplies the same value. Example: the parent has /FT Tx and Tx
		/// is set, so the local /FT is removed.
		/// </summary>
		internal static void SetItemInheritance(Document pDoc, PDFDictionary pFieldDict, string pKey, PDFObject pValue, bool pIncludeAcroForm)
		{
			if (pFieldDict == null)
				return;
			PDFObject	lCurrentItem;
			// The comparison starts at the parent, so the field's current local value never counts
			// as "inherited".
			PDFDictionary	lParentField	= pDoc.GetXRefItem(pFieldDict[KEY_PARENT]) as PDFDictionary;
			lCurrentItem	= GetItemInheritance(pDoc, lParentField, pKey, pIncludeAcroForm);
			if (lCurrentItem != null && lCurrentItem.CompareData(pValue))
				pFieldDict.Remove(pKey);
			else
				pFieldDict[pKey]	= pValue;
		}

		#region FDF field keys
		// Generic Entries
		private string KEY_FDF_FIELD_SETFF = "SetFf";
		/// <summary>
		/// FDF entries that clear (ClrFf) or set (SetFf) field-flag bits instead of replacing them;
		/// SetFDFData uses them only when no full Ff is given.
		/// </summary>
		private string KEY_FDF_FIELD_CLRFF = "ClrFf";

		// Widget Entries
		private string KEY_FDF_FIELD_F = "F";
		/// <summary>
		/// Widget annotation flags: F replaces the flags, while SetF and ClrF set or clear bits;
		/// SetFDFData copies the result into the field dictionary's /F.
		/// </summary>
		private string KEY_FDF_FIELD_SETF = "SetF";
		private string KEY_FDF_FIELD_CLRF = "ClrF";
        #endregion

        #region Constructure
        /// <summary>
        /// Used for fields read from a file; names, type and trigger stay empty until Parse, which
        /// LoadKids calls right after the factory builds the object.
        /// </summary>
        internal AcroFormField(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags)
		{
			m_oDoc	= pDoc;
			m_oAcroForm	= pAcroForm;
			m_oDict	= pDict;
			m_oParent	= pParent;
			m_oTrigger	= null;
			m_iTotalCount	= -1;
			m_eFlags	= pFlags;
		}

		// for creating new instance
		internal AcroFormField(Document pDoc, AcroForm pAcroForm, AcroFormField pParent)
		{
			// Used for new fields: flags stay None, m_oKids stays null until AddChild, and the
			// dictionary exists only in memory.
			m_oDoc	= pDoc;
			m_oDict	= new PDFDictionary();	// not add to document file at first
			m_oAcroForm	= pAcroForm;
			m_oParent	= pParent;
			m_oTrigger	= null;
			m_iTotalCount	= -1;
        }
        #endregion

        #region Data
        /// <summary>
        /// Copies T, TU, Ff, V and DV into pDict, looking first in this field and then in the
        /// direct parent only.
        /// </summary>
        internal virtual void GetData(PDFDictionary pDict) {
			GetDataItem(pDict, KEY_T);
			GetDataItem(pDict, KEY_TU);
			GetDataItem(pDict, KEY_FF);
			GetDataItem(pDict, KEY_V);
			GetDataItem(pDict, KEY_DV);
		}

		/// <summary>
		/// Serialises the widget's data with the field keys merged in; field values overwrite
		/// widget entries of the same key. Returns null when the field has no widget.
		/// </summary>
		public string GetData()
		{
			PDFDictionary		lDict;
			if (Widget == null)
				return null;
			lDict	= PDFObject.ParseData(Widget.GetData()) as PDFDictionary;
			GetData(lDict);
			return lDict.ToPDFString();
		}
		/// <summary>
		/// The dictionary is updated first and Parse runs afterwards, so the cached names, type and
		/// trigger match the new entries.
		/// </summary>
		public void SetData(string pData)
		{
			SetData(PDFObject.ParseData(pData) as PDFDictionary);
			Parse();
		}
		/// <summary>
		/// Each of the five keys is copied when present and removed when absent, so input without a
		/// key clears that key on the field.
		/// </summary>
		internal virtual void SetData(PDFDictionary pDict) {
			SetDataItem(pDict, KEY_T);
			SetDataItem(pDict, KEY_TU);
			SetDataItem(pDict, KEY_FF);
			SetDataItem(pDict, KEY_V);
			SetDataItem(pDict, KEY_DV);
		}

		/// <summary>
		/// Returns true when the key was copied and false when it was removed.
		/// </summary>
		internal bool SetDataItem(PDFDictionary pDict, string pKey)
		{
			if (pDict[pKey] != null)
			{
                m_oDict[pKey]	= pDict[pKey];
				return true;
			}
			m_oDict.Remove(pKey);
			return false;
		}
		/// <summary>
		/// Looks only one level up; a value stored on a grandparent is not found and the method
		/// returns false.
		/// </summary>
		internal bool GetDataItem(PDFDictionary pDict, string pKey)
		{
			PDFObject	lItem	= m_oDoc.GetXRefItem(m_oDict[pKey]);
			if (lItem != null)
			{
				pDict[pKey]	= lItem;
				return true;
			}
			if (Parent != null)
			{
				lItem	= m_oDoc.GetXRefItem(Parent.Dict[pKey]);
				if (lItem != null)
				{
					pDict[pKey]	= lItem;
					return true;
				}
			}
			return false;
        }

        #endregion

        #region Group categorization

        // Primarily used for categorizing fields into groups
        protected AcroFormField GetGroupField(List<AcroFormField> fieldList, string groupName)
		{
            if (fieldList == null)
            {
                return null;
            }

            AcroFormField psField = null;

			foreach (AcroFormField kidField in fieldList)
			{
				if (kidField.NameFull == groupName)
				{
					psField = kidField;
					break;
				}

                // Check the children if you couldn't find the field in this level
                psField = GetGroupField(kidField.Kids, groupName);

                if (psField != null)
                {
					break;
				}
			}

			return psField;
        }
        #endregion

        internal DradeZa.Actions.TriggerFormField Trigger
		{
			get { return m_oTrigger; }
		}

		/// <summary>
		/// Returns at once if a trigger exists; otherwise adds an empty /AA dictionary inside an
		/// invisible transaction that requests an annotation rebuild.
		/// </summary>
		protected void CreateTrigger()
		{
			if (m_oTrigger != null)
				return;

			var lTransact = Document.TransactionStart("CreateTrigger", DocTransRebuildEnum.annot, null);
			lTransact.Visible = false;

			try
			{
				PDFDictionary	lDict;
				lDict	= new PDFDictionary();
				// The dictionary is marked as edited before /AA is written into it.
				m_oDoc.Edit(m_oDict);
				m_oDict[KEY_AA]	= lDict;

				// The widget is handed the new dictionary so the widget and field refer to the
				// same /AA.
				if (m_oWidget != null)
					m_oWidget.SynchronizeTriggerDict(lDict);

				// The inherited lookup finds the /AA that was just written, because the field's
				// own entry is checked first.
				m_oTrigger	= new TriggerFormField(m_oDoc, GetItemInheritance(m_oDoc, m_oDict, KEY_AA), this);
			}
			finally
			{
				// The transaction is closed in finally, so it also ends if building the trigger
				// throws.
				Document.TransactionEnd();
			}
		}

        public Document Document
		{
			get { return m_oDoc; }
		}
        internal PDFDictionary Dict
		{
			get { return m_oDict; }
		}
        /// <summary>
        /// Same condition BuildApperanceStream uses before drawing: a widget exists and its border
        /// or background is not transparent.
        /// </summary>
        internal virtual bool RequireAppearanceStream
		{
			get { 
				return (m_oWidget != null && (!Annotation.IsColorTransparent(m_oWidget.BorderColor) || !Annotation.IsColorTransparent(m_oWidget.BackgroundColor)));
			}
		}
		// Determines whether we have to create the down appearance stream when drawing
		// Returns false if we should not check for a down appearance stream
        internal virtual bool RequireAppearanceStreamDown
		{
			get
			{
				return false;
			}
		}
		// Determines whether we have to create the rollover appearance stream when drawing
		// Returns false if we should not check for a rollover appearance stream
        internal virtual bool RequireAppearanceStreamRollover
		{
			get
			{
				return false;
			}
		}
		// Determines whether we have to create the off appearance stream when drawing
		// Returns false if we should not check for a off appearance stream
        internal virtual bool RequireAppearanceStreamOff
		{
			get
			{
				return false; // Applies to Radio and Check box
			}
		}
		// Determines whether we can share appearance streams
        internal virtual bool CanReuseAppearanceStreams
		{
			get
			{
				return false; // Applies to Radio Groups (redundant appearance states)
			}
		}
		protected internal virtual bool SetNameIfMissing
		{
			get { return true; }
		}
        /// <summary>
        /// Base no-ops; font size, font and colour changes only have an effect in types that
        /// override them.
        /// </summary>
        internal virtual void UpdateFontSize(float pFontSize)
		{
		}
        internal virtual void UpdateFont(Fonts.Cache.FontItem.AFontItem pFontItem)
		{
		}
        internal virtual void UpdateFontColor(BBColor pColor)
		{
		}

        public virtual bool IsXFASignature
		{
			get { return false; }
		}

        public AcroFormField Parent
		{
			get { return m_oParent; }
			set { m_oParent = value; }
        }
        public string NamePartial
		{
			get { return m_sNamePartial; }
			set { m_sNamePartial = value; }
		}
        public string NameFull
		{
			get { return m_sNameFull; }
			set { m_sNameFull = value; }
		}
        public string NameAlternate
		{
			get { return m_sNameAlternate; }
			set { m_sNameAlternate = value; }
        }
        public string NameMapping
		{
			get { return m_sNameMapping; }
			set { m_sNameMapping = value; }
		}
        public virtual string DefaultValue
		{
			get { return m_sDefaultValue; }
			set { m_sDefaultValue = value; }
		}
        /// <summary>
        /// The field's own ReadOnly flag is checked before the document's security permission;
        /// either one can forbid filling.
        /// </summary>
        public bool CanFill
		{
			get
			{
				if (ReadOnly)
					return false;
				return m_oDoc.DocSecurityFlags.CanFillFormFields;
			}
		}
        public bool ReadOnly
		{
			get { return (m_eFlags & FormFieldFlagsEnum.ReadOnly) == FormFieldFlagsEnum.ReadOnly; }
			// Clearing ANDs with a mask whose bit 0 is zero, which removes ReadOnly and keeps the
			// other flag bits; only m_eFlags changes until Rebuild writes /Ff.
			set { if (value)
				m_eFlags |= FormFieldFlagsEnum.ReadOnly;
			else
				m_eFlags &= (FormFieldFlagsEnum)0x7FFFFFFE; }
		}
        public bool Required {
			get { return (m_eFlags & FormFieldFlagsEnum.Required) == FormFieldFlagsEnum.Required; }
			// Clearing ANDs with a mask whose bit 1 is zero, which removes Required; like
			// ReadOnly, the dictionary changes only at Rebuild.
			set { if (value)
				m_eFlags |= FormFieldFlagsEnum.Required;
			else
				m_eFlags &= (FormFieldFlagsEnum)0x7FFFFFFD; }
        }

        public DradeZa.Annotations.AnnotationWidget Widget
		{
			get { return m_oWidget; }
		}

		/// <summary>
		/// Parse calls this again with the current widget, so overriding types can refresh their
		/// state from the widget after a reparse.
		/// </summary>
		internal virtual void AttachWidget(DradeZa.Annotations.AnnotationWidget pWidget)
		{
			m_oWidget	= pWidget;
		}

        /// <summary>
        /// Parse must run before the kids are built, because each kid's Parse reads this field's
        /// NameFull to form its own.
        /// </summary>
        protected void LoadKids()
		{
			PDFArray	lKidsArray;
			m_iTotalCount	= -1;
			Parse();
			m_oKids	= new List<AcroFormField>();

			lKidsArray	= m_oDoc.GetXRefItem(m_oDict[KEY_KIDS]) as PDFArray;
			if (lKidsArray != null)
			{
				foreach (PDFObject lKidPtr in lKidsArray)
				{
					// A kid entry pointing to this field's own dictionary is skipped so a
					// self-referencing /Kids array cannot recurse forever; when this dictionary
					// has no pointer, no entry is skipped. Kids that fail to load are dropped.
					if (Dict.PDFXRefPtr == null || !Dict.PDFXRefPtr.Equals(lKidPtr.PDFXRefPtr))
					{
						AcroFormField	lKid;
						lKid	= FromPDFObject(m_oDoc, m_oAcroForm, lKidPtr, this);
						if (lKid != null)
							m_oKids.Add(lKid);
					}
				}
			}
		}

        /// <summary>
        /// Lazy pre-order walk: this field first, then each kid's subtree in list order.
        /// </summary>
        public System.Collections.Generic.IEnumerable<AcroFormField> EnumerateThisAndKids
		{
			get
			{
				yield return this;

				if (m_oKids != null)
					foreach (AcroFormField acroFormField in m_oKids)
						foreach (AcroFormField f in acroFormField.EnumerateThisAndKids)
							yield return f;
			}
		}

        /// <summary>
        /// Null for fields made with the second constructor until AddChild runs; loaded fields
        /// always have a list, possibly empty.
        /// </summary>
        public List<AcroFormField> Kids
		{
			get { return m_oKids;}
			}

        /// <summary>
        /// Returns an empty sequence instead of null when there are no kids.
        /// </summary>
        public IEnumerable<AcroFormField> GetKids()
		{
			if (m_oKids != null)
				foreach (AcroFormField kid in m_oKids)
					yield return kid;
		}

        /// <summary>
        /// Searches descendants only, not this field, in depth-first pre-order; a null or empty
        /// name returns null.
        /// </summary>
        internal AcroFormField FindField(string fieldFullName)
		{
			if (string.IsNullOrEmpty(fieldFullName))
				return null;

			foreach (AcroFormField kid in Kids)
			{
				// Check if this is the kid we are looking for
				if (fieldFullName == kid.NameFull)
				{
					return kid;
				}

				// This wasn't the kid we were looking for, but maybe it's one of his kids
				AcroFormField match = kid.FindField(fieldFullName);
				if (match != null)
				{
					return match;
				}
			}
			return null;
		}

        /// <summary>
        /// Example: parent "address" and partial name "city" give "address.city"; an empty partial
        /// name adds nothing, so an unnamed widget shares its parent's full name. Recursion goes
        /// top-down, so each kid reads its parent's already updated name.
        /// </summary>
        internal void RefreshNameFull()
		{
			m_sNameFull	= m_oParent == null ? m_sNamePartial : m_oParent.NameFull + (string.IsNullOrEmpty(m_sNamePartial) ? "" : "." + m_sNamePartial);
            if (m_oKids != null)
			{
				foreach (AcroFormField lKid in m_oKids)
					lKid.RefreshNameFull();
			}

        }

        protected virtual void Parse()
		{
			PDFName	lFieldType;
			// The type may come from an ancestor, while T, TU and TM below are read only from this
			// dictionary.
			lFieldType	= m_oDoc.GetXRefItem(GetItemInheritance(m_oDoc, m_oDict, KEY_FT)) as PDFName;
			m_sFT	= lFieldType != null ? lFieldType.Value : null;

			PDFString	lNameString;
			lNameString	= m_oDoc.GetXRefItem(m_oDict[KEY_T]) as PDFString;
			// PDFTextString decodes the stored string into a .NET string; a missing /T leaves the
			// partial name null.
			m_sNamePartial	= lNameString != null ? new PDFTextString(lNameString).Value : null;
			// Same rule as RefreshNameFull but without updating kids; the parent must already be
			// parsed, which LoadKids guarantees.
			m_sNameFull		= m_oParent == null ? m_sNamePartial : m_oParent.NameFull + (string.IsNullOrEmpty(m_sNamePartial) ? "" : "." + m_sNamePartial);

			lNameString		= m_oDoc.GetXRefItem(m_oDict[KEY_TU]) as PDFString;
			m_sNameAlternate= lNameString != null ? new PDFTextString(lNameString).Value : null;

			lNameString		= m_oDoc.GetXRefItem(m_oDict[KEY_TM]) as PDFString;
			m_sNameMapping  = lNameString != null ? new PDFTextString(lNameString).Value : null;

			// A new trigger is built on every parse from the inherited /AA, so a kid without its
			// own /AA gets the parent's actions.
			m_oTrigger		= new TriggerFormField(m_oDoc, GetItemInheritance(m_oDoc, m_oDict, KEY_AA), this);

			// Re-runs AttachWidget so overriding types can refresh widget-derived state after the
			// reparse.
			if(m_oWidget != null)
				AttachWidget(m_oWidget);
        }

        public void Edit()
		{
			// Marks the dictionary's root object as edited before changes are made to it.
			m_oDoc.Edit(m_oDict.PDFXRefPtrRoot);
		}

		/// <summary>
		/// Attempts to update the PDF dictionary entries based on the current entries of the object instance
		/// </summary>
		public virtual void Rebuild()
		{
			m_iTotalCount	= -1;

			// Written through SetItemInheritance, so /FT stays local only when it differs from the
			// type inherited from the parents.
			if (!string.IsNullOrEmpty(m_sFT)) SetItemInheritance(m_oDoc, m_oDict, KEY_FT, new PDFName(m_sFT));
			else m_oDict.Remove(KEY_FT);

			if (m_oParent != null)            m_oDict[KEY_PARENT] = m_oParent.m_oDict.PDFXRefPtr;
			else m_oDict.Remove(KEY_PARENT);

			// /Kids is rebuilt from m_oKids in list order, so the list, not the old array, decides
			// the order.
			if (m_oKids != null && m_oKids.Count > 0)
			{
				PDFArray	lArray	= new PDFArray();
				foreach (AcroFormField lKid in m_oKids)
				{
					lArray.Add(lKid.m_oDict.PDFXRefPtr);
                }
				m_oDict[KEY_KIDS]	= lArray;
			}
			else m_oDict.Remove(KEY_KIDS);

			// Names are encoded as PDF text strings; a null or empty name removes the key.
			if (!string.IsNullOrEmpty(m_sNamePartial)) m_oDict[KEY_T]  = new PDFTextString(m_sNamePartial).Encode();
			else m_oDict.Remove(KEY_T);

			if (!string.IsNullOrEmpty(m_sNameAlternate)) m_oDict[KEY_TU]  = new PDFTextString(m_sNameAlternate).Encode();
			else m_oDict.Remove(KEY_TU);

			if (!string.IsNullOrEmpty(m_sNameMapping)) m_oDict[KEY_TM]  = new PDFTextString(m_sNameMapping).Encode();
			else m_oDict.Remove(KEY_TM);

			Int32	lFlags	= (int)m_eFlags;
			// /Ff is written only when the flag value is positive, so None removes it.
			if (lFlags > 0) m_oDict[KEY_FF]	= new PDFNumberInt(lFlags);
			else m_oDict.Remove(KEY_FF);

			if (m_oTrigger != null)
			{
				// /AA is written only on a field whose first kid has the same runtime type as the
				// field; otherwise the existing entry is left as it is. An indirect trigger
				// dictionary is stored by reference, a direct one inline.
				if (Kids != null && Kids.Count > 0 && this.GetType() == Kids[0].GetType())
				{
					var dict = m_oTrigger.Dict;

					if (dict != null) m_oDict[KEY_AA] = dict.PDFXRefPtr != null ? (PDFObject)dict.PDFXRefPtr : dict;
					else m_oDict.Remove(KEY_AA);
				}
			}
        }
        /// <summary>
        /// Depth-first search for the field whose dictionary has this pointer, starting with this
        /// field; a null pointer returns null.
        /// </summary>
        internal AcroFormField Lookup(PDFXRefPtr pPtr)
		{
			if (pPtr == null)
				return null;
			if (pPtr.Equals(m_oDict.PDFXRefPtr))
				return this;
			if (m_oKids != null)
			{
				foreach (AcroFormField lKid in m_oKids)
				{
					AcroFormField lField  = lKid.Lookup(pPtr);
					if (lField != null)
						return lField;
				}
			}
			return null;
        }

        // This reads sets the State of the field. Based upon if the signature is valid/invalid/certified. This allows widgets to change color based upon if they are valid or not.
		internal virtual void Validate(List<DigitalSignature> signaturesList, System.Threading.CancellationToken pCancellationToken = default(System.Threading.CancellationToken))
		{
			if (m_oKids != null)
				foreach (AcroFormField lKid in m_oKids)
					lKid.Validate(signaturesList, pCancellationToken);
		}

        /// <summary>
        /// The base version only passes the call on to every kid.
        /// </summary>
        internal virtual void OnInvalidate()
		{
			if (m_oKids != null)
			{
				foreach (AcroFormField lKid in m_oKids)
					lKid.OnInvalidate();
			}

        }

        #region Events
		/// <summary>
		/// Virtual so a type can override the shared static flag; the base returns it unchanged.
		/// </summary>
		public virtual bool EditMode
		{
			get
			{
				return AcroFormField.EDIT_MODE;
			}
		}
        public virtual bool AllowEditing
		{
			get
			{
				return true;
			}
        }
        internal virtual void OnFocus()
		{
        }
        internal virtual void OnFocusLost()
		{
        }
        internal virtual void OnMouseDown()
		{
        }
        internal virtual void OnMouseUp()
		{
        }
        /// <summary>
        /// The only base event handlers with an effect: they set the flag Draw reads to add the
        /// mouse-over outline.
        /// </summary>
        internal virtual void OnMouseEnter()
		{
			m_bMouseOver	= true;
        }
        internal virtual void OnMouseLeave()
		{
			m_bMouseOver	= false;
        }
        public virtual void OnSpaceBarKey()
		{
        }
        public virtual void OnEnterKey()
		{
        }
        #endregion
        /// <summary>
        /// The alternate name (/TU) wrapped at width 60 by GraphicUtil.WordWrap; null when the
        /// field has no /TU.
        /// </summary>
        public virtual string ToolTipText
		{
			get
			{
				if(m_sNameAlternate != null)
					return GraphicUtil.WordWrap(m_sNameAlternate, 60);
				return null;
			}
		}
		// Just so we can draw the radio boxes correctly, see AcroFormFieldButtonCheckBox for details
		internal virtual int SupplementatRotation
		{
			get
			{
				return 0; // In AcroFormFieldButtonCheckBox we return matrix rotation to compose Widged rotation in our annotation.
			}
		}
		// Used in AcroFormFieldButtonPushbutton to force new appearance stream calculations for text and icons
		internal virtual bool ForceNewAppearanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance, string pKey, string pASKey)
		{
			return false;
		}
		/// <summary>
		/// The base ignores the appearance state and always returns the widget's background colour.
		/// </summary>
		internal virtual BBColor GetBackgroundColor(AnnotationWidget.AppearanceStreamEnu pAppearance)
		{
			return m_oWidget.BackgroundColor;
		}
		/// <summary>
		/// The base ignores pOff and draws without comb dividers, passing -1.
		/// </summary>
		internal virtual BBRectangleF BuildApperanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance, bool pOff, FormObject pFormObject, DradeZa.PDFGraphics.PDFContentBuilder pPCB)
		{
			return BuildApperanceStream(pAppearance, pFormObject, pPCB, -1);
		}
		internal BBRectangleF BuildApperanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance, FormObject pFormObject, DradeZa.PDFGraphics.PDFContentBuilder pPCB, int pCombBoxes)
		{
			// Nothing is drawn and Empty is returned when there is no widget or when both border
			// and background are transparent.
			if (m_oWidget != null && (!Annotation.IsColorTransparent(m_oWidget.BorderColor) || !Annotation.IsColorTransparent(m_oWidget.BackgroundColor)))
			{
                // Drawing happens in the form's own space at the origin; the rotation passed
                // combines the widget orientation with SupplementatRotation.
                BBRectangleF lRectangle	= m_oWidget.RotateRectangle(new BBRectangleF(0, 0, m_oWidget.RectangleF.Width, m_oWidget.RectangleF.Height), m_oWidget.Orientation + SupplementatRotation);
                BBPointF lPoint = new BBPointF(lRectangle.Width / 2, lRectangle.Height / 2);
				// Push and Pop bracket all drawing, so the fill colour, stroke colour, line width
				// and dash pattern set here do not affect later content.
				pPCB.Push();
				float lW	= lRectangle.Width;
				float lH	= lRectangle.Height;
				// Centres a rectangle of the rotated size on its midpoint, which places it at the
				// origin; a 100 x 20 area gives (0, 0, 100, 20).
				BBRectangleF lR	= new BBRectangleF(lPoint.X - lW / 2, lPoint.Y - lH / 2, lW, lH);
                // Taken from GetBackgroundColor so overriding types can use a different fill for
                // the down or rollover state.
                BBColor lColor = GetBackgroundColor(pAppearance);
				if (!Annotation.IsColorTransparent(lColor))
				{
					pPCB.SetFillRGB(lColor);
					pPCB.Rectangle(lR);
					pPCB.Fill();
				}
				float lWidth	= m_oWidget.BorderWidth;
				// The border is drawn for an opaque border colour, and for the Inset style even
				// when the border colour is transparent; a zero width draws nothing.
				if (!Annotation.IsColorTransparent(m_oWidget.BorderColor) || m_oWidget.BorderStyle == Annotation.BorderStyleEnu.Inset)
				{
					if (lWidth > 0)
					{
						// Inset by half the line width so the stroke stays inside: width 2 on 100
						// x 20 gives (1, 1, 98, 18).
						BBRectangleF lRect	= new BBRectangleF(lR.X + lWidth / 2, lR.Y + lWidth / 2, lR.Width - lWidth, lR.Height - lWidth);
						pPCB.SetStrokeRGB(m_oWidget.BorderColor);
						pPCB.SetLineWidth(lWidth);
						switch (m_oWidget.BorderStyle)
						{
							case Annotation.BorderStyleEnu.Dashed:
								pPCB.SetDashPattern(m_oWidget.BorderPattern, 0);
								// Dashed sets the pattern and then continues into the Solid branch
								// to draw the same rectangle.
								goto case Annotation.BorderStyleEnu.Solid;
							case Annotation.BorderStyleEnu.Solid://Always Solid
								pPCB.Rectangle(lRect);
								// Draws pCombBoxes - 1 vertical dividers at equal spacing: 5 boxes
								// on width 100 put lines at x = 20, 40, 60 and 80.
								if (pCombBoxes > 0)//Comb Box
								{
									float lBoxWidth = lRectangle.Width / pCombBoxes;//chars per pixels
									for (int i = 1; i < pCombBoxes; i++)
									{
                                        pPCB.MoveTo(new BBPointF(i * lBoxWidth, lRect.Y));
                                        pPCB.LineTo(new BBPointF(i * lBoxWidth, lRect.Y + lRect.Height));
									}
								}
								pPCB.Stroke();
								break;
							// Only the bottom edge of the inset rectangle is stroked.
							case Annotation.BorderStyleEnu.Underline:
								pPCB.MoveTo(lRect.X, lRect.Y);
								pPCB.LineTo(lRect.X + lRect.Width, lRect.Y);
								pPCB.Stroke();
								break;
							case Annotation.BorderStyleEnu.Beveled:
								{
									//Draws a ---outset border. Used when appearance isn't defined.

									pPCB.Rectangle(lRect);//Draw widget field border.
									pPCB.Stroke();


                                    // Shade for the dark band: each background channel scaled to
                                    // 0..1 minus 0.25 and clamped at 0, so 200 gives about 0.53
                                    // and 40 gives 0.
                                    float lRedLow = (float)(m_oWidget.BackgroundColor.R / 255.0 - 0.25);
                                    float lGreenLow = (float)(m_oWidget.BackgroundColor.G / 255.0 - 0.25);
                                    float lBlueLow = (float)(m_oWidget.BackgroundColor.B / 255.0 - 0.25);

									lRedLow = lRedLow < 0 ? 0 : lRedLow;
									lGreenLow = lGreenLow < 0 ? 0 : lGreenLow;
									lBlueLow = lBlueLow < 0 ? 0 : lBlueLow;

									// In the down state with Push highlighting the two bands swap
									// colours, so the raised look turns into a pressed look.
									bool pushIsDown = pAppearance == AnnotationWidget.AppearanceStreamEnu.Down &&
										m_oWidget.HightlightMode == AnnotationWidget.HighlightingModeEnu.Push;

									if (pushIsDown)
										pPCB.SetFillRGB(lRedLow, lGreenLow, lBlueLow);
									else
										pPCB.SetFillGray(1f);

									// The first polygon is the band between lWidth and 2 * lWidth
									// from the left and top edges; the second, below, covers the
									// right and bottom edges.
									pPCB.MoveTo(lWidth, lWidth);
									pPCB.LineTo(lWidth, lRect.Height - lWidth);
									pPCB.LineTo(lRect.Width - lWidth, lRect.Height - lWidth);
									pPCB.LineTo(lRect.Width - lWidth * 2, lRect.Height - lWidth * 2);
									pPCB.LineTo(lWidth * 2, lRect.Height - 2 * lWidth);
									pPCB.LineTo(lWidth * 2, lWidth * 2);
									pPCB.ClosePath();

									pPCB.Fill();

									if (pushIsDown)
										pPCB.SetFillGray(1f);
									else
										pPCB.SetFillRGB(lRedLow, lGreenLow, lBlueLow);

									pPCB.MoveTo(lWidth, lWidth);
									pPCB.LineTo(lRect.Width - lWidth, lWidth);
									pPCB.LineTo(lRect.Width - lWidth, lRect.Height - lWidth);
									pPCB.LineTo(lRect.Width - lWidth * 2, lRect.Height - lWidth * 2);
									pPCB.LineTo(lRect.Width - lWidth * 2, lWidth * 2);
									pPCB.LineTo(lWidth * 2, lWidth * 2);
									pPCB.ClosePath();

									pPCB.Fill();
                                }
								break;
							// Same two bands as Beveled, but with fixed greys, 0.5 for the left
							// and top band and 0.75 for the right and bottom band, whatever the
							// background.
							case Annotation.BorderStyleEnu.Inset:
								//Draws a ---inset border. Used when appearance isn't defined.
								pPCB.Rectangle(lRect);
								pPCB.Stroke();
								pPCB.SetFillGray(0.5f);
								pPCB.MoveTo(lWidth, lWidth);
								pPCB.LineTo(lWidth, lRect.Height - lWidth);
								pPCB.LineTo(lRect.Width - lWidth, lRect.Height - lWidth);
								pPCB.LineTo(lRect.Width - lWidth * 2, lRect.Height - lWidth * 2);
								pPCB.LineTo(lWidth * 2, lRect.Height - lWidth * 2);
								pPCB.LineTo(lWidth * 2, lWidth * 2);
								pPCB.ClosePath();
								pPCB.Fill();

								pPCB.SetFillGray(0.75f);
								pPCB.MoveTo(lWidth, lWidth);
								pPCB.LineTo(lRect.Width - lWidth, lWidth);
								pPCB.LineTo(lRect.Width - lWidth, lRect.Height - lWidth);
								pPCB.LineTo(lRect.Width - lWidth * 2, lRect.Height - lWidth * 2);
								pPCB.LineTo(lRect.Width - lWidth * 2, lWidth * 2);
								pPCB.LineTo(lWidth * 2, lWidth * 2);
								pPCB.ClosePath();
								pPCB.Fill();
								break;
						}
					}
				}
				pPCB.Pop();
				// The rotated rectangle goes back to the caller as the area the appearance covers.
				return lRectangle;
			}
			return BBRectangleF.Empty;
        }
		/// <summary>
		/// No highlight when printing, without a widget, or when the field cannot be filled;
		/// otherwise it follows the user preference, and only while the widget's activation state
		/// is None.
		/// </summary>
		internal virtual bool IsHighlight(DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics)
		{
			if (pGraphics.IsPrinting) return false;

			if (m_oWidget == null)
				return false;
			if (!CanFill)
				return false;

			return APreferences.Keg.FormsHighlight && m_oWidget.ActivationState == Annotation.ActivationStateEnu.None;
		}

		/// <summary>
		/// The preference stores the colour as an ARGB integer, so it is converted in both
		/// directions.
		/// </summary>
		public static BBColor GetHighlightColor()
		{
			return BBColor.FromArgb(APreferences.Keg.FormsHighlightColor);
		}

		public static void SetHighlightColor(BBColor c)
		{
			APreferences.Keg.FormsHighlightColor = c.ToArgb();
		}

		/// <summary>
		/// A translucent highlight (alpha below 128) gets its alpha doubled, for example 64 becomes
		/// 128; a more opaque one is passed to BBColor.Dark with 0.1 instead.
		/// </summary>
		internal static BBColor GetSelectColor()
		{
			BBColor lColor	= GetHighlightColor();
			if (lColor.A < 128)
                return BBColor.FromArgb(lColor.A * 2, lColor.R, lColor.G, lColor.B);
			else
				return BBColor.Dark(lColor, 0.1f);
		}

		/// <summary>
		/// Blends the highlight colour over white by its alpha, so alpha 255 keeps the colour and
		/// alpha 0 gives white, and then darkens the result with BBColor.Dark at 0.3.
		/// </summary>
		internal BBColor GetMouseOverColor()
		{
			BBColor lColor = GetHighlightColor();
			float lAlpha = lColor.A / 255f;
			int lSaturationR = (int)(lColor.R * (lAlpha) + (255) * (1f - lAlpha));
			int lSaturationG = (int)(lColor.G * (lAlpha) + (255) * (1f - lAlpha));
			int lSaturationB = (int)(lColor.B * (lAlpha) + (255) * (1f - lAlpha));
            return BBColor.Dark(BBColor.FromArgb(lSaturationR, lSaturationG, lSaturationB), 0.3f);	
		}

        /// <summary>
        /// Holds the border colour that SetErrorState replaced, so ResetErrorState can put it back.
        /// </summary>
        private BBColor preErrorStateBorderColor;
		
		/// <summary>
		/// Saves the current border colour and shows the field with a dark red border; does nothing
		/// without a widget.
		/// </summary>
		public void SetErrorState()
		{
			if (Widget != null)
			{
				preErrorStateBorderColor	= Widget.BorderColor;
				Widget.BorderColor			= BBColor.DarkRed;
			}
		}

		public void ResetErrorState()
		{
			if (Widget != null)
            {
				Widget.BorderColor	= preErrorStateBorderColor;
			}
		}

        internal virtual bool Draw(DradeZa.PDFGraphics.Rendering.APDFGraphics g, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pDim)
		{
			return Draw(g, pRectangle, pRotation, pScale, pBaseScale, pDim, -1);
		}
		/// <summary>
		/// Screen rendering only: with no highlight and NeedAppearances off, nothing is drawn.
		/// Returns true in every case.
		/// </summary>
		protected bool Draw(DradeZa.PDFGraphics.Rendering.APDFGraphics g, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pDim, int pCombBoxes)
		{
			bool lIsHighlight	= IsHighlight(g);
			// "Required" styling applies only while highlighting, so printing never shows the red
			// border.
			bool lIsRequired	= lIsHighlight && Required;
			if ((lIsHighlight || m_oAcroForm.NeedAppearances) && m_oWidget != null)
			{
				// A required field is drawn with a red, solid, 2-unit border whatever the widget's
				// own style.
				BBColor lBorderColor = lIsRequired ? BBColor.Red : m_oWidget.BorderColor;
                // Highlighting replaces the widget background with the highlight colour.
                BBColor lFillColor = lIsHighlight ? GetHighlightColor() : m_oWidget.BackgroundColor;

                bool lBorderIsTransparent = Annotation.IsColorTransparent(lBorderColor);
				bool lFillIsTransparent = Annotation.IsColorTransparent(lFillColor);

				Annotation.BorderStyleEnu lBorderStyle = lIsRequired ? Annotation.BorderStyleEnu.Solid : m_oWidget.BorderStyle;

                if (m_oWidget != null)
				{
					if (!lBorderIsTransparent || (lBorderStyle == Annotation.BorderStyleEnu.Inset) || !lFillIsTransparent)
					{
						BBRectangleF lWidgetRectangle	= m_oWidget.Rect;
                        // In edit mode the fill, and with it the mouse-over outline, is left out.
                        if (!lFillIsTransparent && !EditMode)
                        {
							IPDFBrush lBrush = g.CreateBrush(lFillColor);
							g.FillRectangle(lBrush, lWidgetRectangle);
							lBrush.Dispose();
							if (m_bMouseOver)
							{
								// Thick border obscures entire form and is not consistent with PDF Editor
								BBRectangleF lMouseOverRectangleF = lWidgetRectangle;
								// The outline is inflated by 1 on each side and drawn with a
								// 2-unit pen, so it sits just around the fill.
								lMouseOverRectangleF.Inflate(1,1);
								IPDFPen lMouseOverPen = g.CreatePen(GetMouseOverColor(), 2f);
								g.DrawRectangle(lMouseOverPen, lMouseOverRectangleF);
								lMouseOverPen.Dispose();
							}
						}
						float lWidth	= lIsRequired ? 2.0f : m_oWidget.BorderWidth;
                        if (!lBorderIsTransparent || lBorderStyle == Annotation.BorderStyleEnu.Inset)
						{
							if (lWidth > 0)
							{
								int lOrientation	= m_oWidget.Orientation + SupplementatRotation;
								BBPointF lCenter	= GraphicUtil.FindCenter(lWidgetRectangle);
								// Inset by half the pen width so the border stays inside the
								// widget rectangle.
								BBRectangleF lRect	= new BBRectangleF(lWidgetRectangle.X + lWidth / 2, lWidgetRectangle.Y + lWidth / 2, lWidgetRectangle.Width - lWidth, lWidgetRectangle.Height - lWidth);

								// make the rectangle consistent with pRotation and g.Transform
								int lRealOrientation	= lOrientation % 360;

                                if (lRealOrientation == 90 || lRealOrientation == 270)
								{
									float w = lWidgetRectangle.Height;
									float h = lWidgetRectangle.Width;
									lWidgetRectangle = new BBRectangleF(lCenter.X - w / 2, lCenter.Y - h / 2, w, h);
									w   = lRect.Height;
									h   = lRect.Width;
									lRect = new BBRectangleF(lCenter.X - w / 2, lCenter.Y - h / 2, w, h);
								}
								
								// The transform rotates about the widget's centre; the previous
								// transform is saved and put back after the border is drawn.
								BBMatrix lMatrix	= BBMatrix.Identity;
								lMatrix.RotateAt(lOrientation, lCenter);
								BBMatrix lOldMatrix	= g.Transform;
								g.MultiplyTransform(lMatrix);

								IPDFPen lPen	= g.CreatePen(lBorderColor, lWidth);

                                switch (lBorderStyle)
								{
                                    case Annotation.BorderStyleEnu.Dashed:
										{
											// The pattern is cloned so the widget's own array is
											// not changed, and a one-value pattern becomes equal
											// on and off lengths, for example [3] becomes [3, 3].
											float[] lPattern = (float[])m_oWidget.BorderPattern.Clone();
											if (lPattern != null && lPattern.Length == 1)
											{
												float lV = lPattern[0];
												lPattern = new float[] { lV, lV };
											}
											lPen.SetDashPattern(lPattern, 0);
											goto case Annotation.BorderStyleEnu.Solid;
										}
                                    case Annotation.BorderStyleEnu.Solid:
										g.DrawRectangle(lPen, lRect);//Always draw a complete border for Combo type.
										if (pCombBoxes > 0)
										{
											// Divider spacing uses the full (possibly swapped)
											// widget width and is offset by its X, so 4 boxes on
											// width 80 at X 10 put lines at 30, 50 and 70.
											float lBoxWidth = lWidgetRectangle.Width / pCombBoxes;//chars per pixels
											for (int i = 1; i < pCombBoxes; i++)
											{
												g.DrawLine(lPen, lWidgetRectangle.X + i * lBoxWidth, lRect.Y, lWidgetRectangle.X + i * lBoxWidth, lRect.Y + lRect.Height);
											}
										}
										break;
                                    case Annotation.BorderStyleEnu.Underline:
										g.DrawLine(lPen, lRect.X, lRect.Y, lRect.X + lRect.Width, lRect.Y);
										break;
                                    case Annotation.BorderStyleEnu.Beveled:
										//Draws a ---outset border. Used when appearance isn't defined.
										g.DrawRectangle(lPen, lRect);
										// Two six-point bands between lWidth and 2 * lWidth from
										// the edges; the first runs along the sides that start
										// from the left edge, the second along the sides that
										// start from the bottom edge.
										BBPointF[] lPointsLow = new BBPointF[]
										{
											new BBPointF(lWidgetRectangle.X + lWidth, lWidgetRectangle.Y + lWidth), 
											new BBPointF(lWidgetRectangle.X + lWidth, lWidgetRectangle.Y + lWidgetRectangle.Height - lWidth), 
											new BBPointF(lWidgetRectangle.X + lWidgetRectangle.Width - lWidth, lWidgetRectangle.Y + lWidgetRectangle.Height - lWidth),
											new BBPointF(lWidgetRectangle.X + lWidgetRectangle.Width - lWidth * 2, lWidgetRectangle.Y + lWidgetRectangle.Height - lWidth * 2),
											new BBPointF(lWidgetRectangle.X + lWidth * 2, lWidgetRectangle.Y + lWidgetRectangle.Height - lWidth * 2), 
											new BBPointF(lWidgetRectangle.X + lWidth * 2, lWidgetRectangle.Y + lWidth * 2) };

										BBPointF[] lPointsHigh = new BBPointF[]
										{
											new BBPointF(lWidgetRectangle.X + lWidth, lWidgetRectangle.Y + lWidth), 
											new BBPointF(lWidgetRectangle.X + lWidgetRectangle.Width - lWidth, lWidgetRectangle.Y + lWidth),
											new BBPointF(lWidgetRectangle.X + lWidgetRectangle.Width - lWidth, lWidgetRectangle.Y + lWidgetRectangle.Height - lWidth),
											new BBPointF(lWidgetRectangle.X + lWidgetRectangle.Width - lWidth * 2, lWidgetRectangle.Y + lWidgetRectangle.Height - lWidth * 2), 
											new BBPointF(lWidgetRectangle.X + lWidgetRectangle.Width - lWidth * 2, lWidgetRectangle.Y + lWidth * 2), 
											new BBPointF(lWidgetRectangle.X + lWidth * 2, lWidgetRectangle.Y + lWidth * 2) };
											 
										// In the Down state the point lists swap, so the white and
										// dark bands change sides.
										if (m_oWidget.AnnotationState == Annotation.AnnotationStateEnu.Down)
										{
											BBPointF[] lTmp = lPointsLow;
											lPointsLow = lPointsHigh;
											lPointsHigh = lTmp;
										}

										IPDFGraphicsPath	lGraphicsPath1	= g.CreateGraphicsPath();
										lGraphicsPath1.AddLines(lPointsLow);
										lGraphicsPath1.CloseFigure();

										IPDFBrush lBrush	= g.CreateBrush(DradeZa.PDFGraphics.Rendering.PDFColors.White);
										g.FillPath(lBrush, lGraphicsPath1);
										lBrush.Dispose();
										lGraphicsPath1.Dispose();

										IPDFGraphicsPath lGraphicsPath2	= g.CreateGraphicsPath();
										lGraphicsPath2.AddLines(lPointsHigh);
										lGraphicsPath2.CloseFigure();
										
										float lRedLow, lGreenLow, lBlueLow;
										// The dark band is the background minus 64 per channel,
										// clamped at 0: 200 gives 136 and 50 gives 0.
										lRedLow = (int)m_oWidget.BackgroundColor.R - 64;
										lGreenLow = (int)m_oWidget.BackgroundColor.G - 64;
										lBlueLow = (int)m_oWidget.BackgroundColor.B - 64;

										//It is possible to get negative numbers from this calculation
										lRedLow = lRedLow < 0 ? 0 : lRedLow;
										lGreenLow = lGreenLow < 0 ? 0 : lGreenLow;
										lBlueLow = lBlueLow < 0 ? 0 : lBlueLow;

										lBrush		= g.CreateBrush(BBColor.FromArgb((int)lRedLow, (int)lGreenLow, (int)lBlueLow));
										g.FillPath(lBrush, lGraphicsPath2);
										lBrush.Dispose();
										lGraphicsPath2.Dispose();
										break;
                                    // Inset uses the same two bands as Beveled, filled with fixed
                                    // greys 128 and 192 and not swapped by state.
                                    case Annotation.BorderStyleEnu.Inset:
										//Draws a ---inset border. Used when appearance isn't defined.
										g.DrawRectangle(lPen, lRect);

										BBPointF[] lPointsLower= new BBPointF[]
										{
											new BBPointF(lWidgetRectangle.X + lWidth, lWidgetRectangle.Y + lWidth), 
											new BBPointF(lWidgetRectangle.X + lWidth, lWidgetRectangle.Y + lWidgetRectangle.Height - lWidth), 
											new BBPointF(lWidgetRectangle.X + lWidgetRectangle.Width - lWidth, lWidgetRectangle.Y + lWidgetRectangle.Height - lWidth), 
											new BBPointF(lWidgetRectangle.X + lWidgetRectangle.Width - lWidth * 2, lWidgetRectangle.Y + lWidgetRectangle.Height - lWidth * 2), 
											new BBPointF(lWidgetRectangle.X + lWidth * 2, lWidgetRectangle.Y + lWidgetRectangle.Height - lWidth * 2), 
											new BBPointF(lWidgetRectangle.X + lWidth * 2, lWidgetRectangle.Y + lWidth * 2)};
										
										BBPointF[] lPointsHigher = new BBPointF[]
										{
											new BBPointF(lWidgetRectangle.X + lWidth, lWidgetRectangle.Y + lWidth), 
											new BBPointF(lWidgetRectangle.X + lWidgetRectangle.Width - lWidth, lWidgetRectangle.Y + lWidth), 
											new BBPointF(lWidgetRectangle.X + lWidgetRectangle.Width - lWidth, lWidgetRectangle.Y + lWidgetRectangle.Height - lWidth), 
											new BBPointF(lWidgetRectangle.X + lWidgetRectangle.Width - lWidth * 2, lWidgetRectangle.Y + lWidgetRectangle.Height - lWidth * 2),
											new BBPointF(lWidgetRectangle.X + lWidgetRectangle.Width - lWidth * 2, lWidgetRectangle.Y + lWidth * 2), 
											new BBPointF(lWidgetRectangle.X + lWidth * 2, lWidgetRectangle.Y + lWidth * 2)};
										
										IPDFGraphicsPath	lGraphicsPath3	= g.CreateGraphicsPath();
										lGraphicsPath3.AddLines(lPointsLower);
										lGraphicsPath3.CloseFigure();
										
										IPDFBrush	lBrush2	= g.CreateBrush(BBColor.FromArgb(128,128,128));
										g.FillPath(lBrush2, lGraphicsPath3);
										lGraphicsPath3.Dispose();

										lGraphicsPath3	= g.CreateGraphicsPath();
										lGraphicsPath3.AddLines(lPointsHigher);
										lGraphicsPath3.CloseFigure();
										lBrush2.Color	= BBColor.FromArgb(192,192,192);
										g.FillPath(lBrush2, lGraphicsPath3);

										lBrush2.Dispose();

										lGraphicsPath3.Dispose();
										break;
								}
								lPen.Dispose();
                                g.Transform = lOldMatrix;
							}
						}
					}
				}
			}
			return true;
        }
		/// <summary>
		/// A field counts as one terminal when it has a partial name and none of its kids has one
		/// (its kids are only widgets); otherwise the kids' counts are summed. Example: "name" with
		/// two unnamed widgets gives 1; "addr" with named kids "city" and "zip" gives 2.
		/// </summary>
		public int CountTerminal
		{
			get
			{
				if (!string.IsNullOrEmpty(m_sNamePartial))
                {
					bool lIsTerm	= true;
					foreach (AcroFormField lChild in m_oKids)
					{
						if (!string.IsNullOrEmpty(lChild.NamePartial))
						{
							lIsTerm	= false;
							break;
						}
					}
					if (lIsTerm)
						return 1;
				}
				int lCount	= 0;
				foreach (AcroFormField lChild in m_oKids)
					lCount	+= lChild.CountTerminal;
				return lCount;
			}
		}

		/// <summary>
		/// pIndex is zero-based and is decremented at each terminal in pre-order, using the same
		/// terminal test as CountTerminal; the field reached when it hits -1 is returned. Example:
		/// pIndex 1 returns the second terminal. Because it is passed by ref, the decremented value
		/// stays visible to the caller.
		/// </summary>
		public AcroFormField GetNthTerminalField(ref int pIndex)
		{
			if (!string.IsNullOrEmpty(NamePartial))
			{
				bool	lIsTerm	= true;
				foreach (AcroFormField lChild in m_oKids)
				{
					if (!string.IsNullOrEmpty(lChild.NamePartial))
					{
						lIsTerm	= false;
						break;
					}
				}
				if (lIsTerm)
				{
					pIndex	--;
					if (pIndex == -1)
						return this;
				}
			}
			foreach (AcroFormField lChild in m_oKids)
			{
                AcroFormField lValue	= lChild.GetNthTerminalField(ref pIndex);
				if (lValue != null)
					return lValue;
			}
			return null;

        }

        /// <summary>
        /// Counts this field plus every descendant and caches the total; AddChild and DeleteChild
        /// clear the cache up the ancestor chain.
        /// </summary>
        public int Count
		{
			get
			{
				if (m_iTotalCount != -1)
					return m_iTotalCount;
				int lCount	= 1;
				if (m_oKids != null)
					foreach (AcroFormField lKid in m_oKids)
						lCount	+= lKid.Count;
				m_iTotalCount = lCount;
				return lCount;
			}
		}
		public IEnumerator<AcroFormField> GetEnumerator()
		{
			// Each kid's enumerator supplies that kid and its descendants, so the order is the
			// same depth-first pre-order as EnumerateThisAndKids.
			yield return this;
			if (m_oKids != null)
				foreach (AcroFormField kid in m_oKids)
					foreach (AcroFormField item in kid)
						yield return item;
		}
		/// <summary>
		/// The non-generic enumerator yields the same sequence as the generic one.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			yield return this;
			if (m_oKids != null)
				foreach (AcroFormField kid in m_oKids)
					foreach (AcroFormField item in kid)
						yield return item;
		}

        /// <summary>
        /// Index 0 is this field and indices 1 to Kids.Count are the direct kids; anything else
        /// returns null, and grandchildren are never reached. Example with three kids: index 3
        /// returns m_oKids[2] and index 4 returns null.
        /// </summary>
        public AcroFormField this[int index]
        {
            get
            {
                if (index == 0)
                    return this;

                --index;
                if (m_oKids != null)
                {
                    // First check if the index is within the current kid bounds
                    int lMaxKidCount = m_oKids.Count;
                    if (lMaxKidCount > index)
                        return m_oKids[index];

                    index -= lMaxKidCount;
                }

                return null;
            }
        }
        /// <summary>
        /// Same depth-first search as Lookup, starting with this field.
        /// </summary>
        internal AcroFormField this[PDFXRefPtr pPtr] { get {

			if(m_oDict.PDFXRefPtr.Equals(pPtr))
				return this;

			if (m_oKids != null)
				foreach (AcroFormField lKid in m_oKids)
				{
					AcroFormField lField	= lKid[pPtr];
					if (lField != null)
						return lField;
				}

			return null;
            } }

        /// <summary>
        /// Exact full-name match first; then a ".N" suffix selects the Nth unnamed widget kid;
        /// otherwise the search goes on in the kids. Example: "phone.1" with two unnamed widget
        /// kids returns the second widget, while "phone2" starts with "phone" but lacks the dot and
        /// goes to the kids.
        /// </summary>
        internal AcroFormField this[string pName] { get {

			if(m_sNameFull == pName)
				return this;

			if(m_sNameFull != null && pName.StartsWith(m_sNameFull) && m_oKids != null)
			{
				string lIndex = pName.Substring(m_sNameFull.Length);

                // If the field text is a exactly .# store the parsed into int so we can look for the correct child.
                if (lIndex.Length > 0 && lIndex[0] == '.')
				{
					lIndex = lIndex.Substring(1);
					int i;
					if(int.TryParse(lIndex, out i))
					{
                        // Make sure all kids are terminal, i.e they have no partial names. If they are you shouldn't access kid os they don't exist.
                        bool lTerminal = true;
                        foreach (AcroFormField lKid in m_oKids)
                        {
                            if (!string.IsNullOrEmpty(lKid.NamePartial))
                            {
                                lTerminal = false;
                                break;
                            }
                        }

                        // The numeric suffix counts only when every kid is an unnamed widget and N
                        // is in range.
                        if (lTerminal && i >= 0 && i < m_oKids.Count)
                            return m_oKids[i];

						// A field without kid fields refers to itself as "field.0"
						if (i == 0 && m_oKids.Count == 0)
							return this;
					}
                }
            }

            if (m_oKids != null)
				foreach (AcroFormField lKid in m_oKids)
				{
					AcroFormField lField	= lKid[pName];
					if (lField != null)
						return lField;
				}

			return null;
            } }


        /// <summary>
        /// Returns false for missing dictionaries, and when the diff contains any of T, FT, DV, A,
        /// AA, NM or SV, or Q while pAllowQ is false; any other difference is accepted.
        /// </summary>
        internal static bool CheckCertification(PDFDictionary pNewFieldDict, PDFDictionary pOldFieldDict, bool pAllowQ = true)
		{
			if (pOldFieldDict == null || pNewFieldDict == null)
				return false;
			PDFDictionary	lDiff	= pNewFieldDict.Diff(pOldFieldDict);
			if (!pAllowQ && lDiff.ContainsKey("Q"))
				return false;
			if (lDiff.ContainsKey(KEY_T) || lDiff.ContainsKey(KEY_FT) || lDiff.ContainsKey(KEY_DV) || lDiff.ContainsKey("A") ||
				lDiff.ContainsKey(KEY_AA) || lDiff.ContainsKey("NM") ||
				lDiff.ContainsKey("SV"))
				return false;
			return true;
        }
        
        internal static bool CheckValue(PDFDictionary pNewFieldDict, PDFDictionary pOldFieldDict)
		{
			if (pOldFieldDict == null || pNewFieldDict == null)
				return false;

            // Despite the variable name, this set lists the only keys a diff may contain; any
            // other key makes the check fail.
            HashSet<string> lBadKeys = new HashSet<string>() { KEY_FF, KEY_V, "I",
				"TI",	"AS",	"AP"	};

			PDFDictionary	lDiff	= pNewFieldDict.Diff(pOldFieldDict);
            foreach(string lKey in lDiff.GetKeys())
            {
                if (!lBadKeys.Contains(lKey))
                    return false;
            }

			return true;
		}
		internal void SetFDFData(FDF.FDFDocument pFDFDocument, PDFDictionary pField)
		{
			SetFDFData(pFDFDocument, pField, true, false);
		}
		/// <summary>
		/// With pEdit, the widget (or the field if it has none) is marked as edited first. A full
		/// Ff replaces the flags; otherwise SetFf is ORed in before ClrFf is cleared, so a bit in
		/// both ends up cleared. Example: 0101 with SetFf 2 becomes 0111, then ClrFf 1 gives 0110.
		/// </summary>
		internal virtual void SetFDFData(FDF.FDFDocument pFDFDocument, PDFDictionary pField, bool pEdit, bool pRebuildWidget)
		{
			if (pEdit)
			{
				if (m_oWidget != null)
				{
					m_oWidget.Edit();
				}
				else
				{
					Edit();
				}
			}
			
			if (pField.ContainsKey(KEY_FF))
			{
				m_eFlags	= (FormFieldFlagsEnum)(pFDFDocument.GetXRefItem(pField[KEY_FF]) as PDFNumber).ValueInt;
			}
			else
			{
				if (pField.ContainsKey(KEY_FDF_FIELD_SETFF))
				{
					int lSetFlags = (pFDFDocument.GetXRefItem(pField[KEY_FDF_FIELD_SETFF]) as PDFNumber).ValueInt;
					m_eFlags		|= (FormFieldFlagsEnum)lSetFlags;
				}

				if (pField.ContainsKey(KEY_FDF_FIELD_CLRFF))
				{
					int lClrFlags = ~(pFDFDocument.GetXRefItem(pField[KEY_FDF_FIELD_CLRFF]) as PDFNumber).ValueInt;
					m_eFlags		&= (FormFieldFlagsEnum)lClrFlags;
				}
			}

			if (m_oWidget != null)
			{
				// Widget flags follow the same replace-or-set-then-clear rule, and each change is
				// copied to the field dictionary's /F.
				if (pField.ContainsKey(KEY_FDF_FIELD_F))
				{
					m_oWidget.Flags	= (uint)(pFDFDocument.GetXRefItem(pField[KEY_FDF_FIELD_F]) as PDFNumber).ValueInt;
					m_oDict[KEY_FDF_FIELD_F]	= new PDFNumberInt((int)m_oWidget.Flags);
				}
				else
				{
					if (pField.ContainsKey(KEY_FDF_FIELD_SETF))
					{
						int lSetFlags = (pFDFDocument.GetXRefItem(pField[KEY_FDF_FIELD_SETF]) as PDFNumber).ValueInt;
						m_oWidget.Flags		|= (uint)lSetFlags;
						m_oDict[KEY_FDF_FIELD_F]	= new PDFNumberInt((int)m_oWidget.Flags);
					}

					if (pField.ContainsKey(KEY_FDF_FIELD_CLRF))
                    {
						int lClrFlags = ~(pFDFDocument.GetXRefItem(pField[KEY_FDF_FIELD_CLRF]) as PDFNumber).ValueInt;
						m_oWidget.Flags		&= (uint)lClrFlags;
						m_oDict[KEY_FDF_FIELD_F]	= new PDFNumberInt((int)m_oWidget.Flags);
					}
				}
			}

			// With pRebuildWidget only the widget is rebuilt and the field's Rebuild is not
			// called; otherwise Rebuild writes the new flags into /Ff.
			if (pRebuildWidget)
			{
				if (m_oWidget != null)
				{
					m_oWidget.Rebuild();
				}
			}
			else
			{
				Rebuild();
			}
		}
		// Returns true if field is exportable
		internal virtual bool GetFDFData(FDF.FDFDocument pFDFDocument, PDFDictionary pField, bool pAddKids)
		{
            // A NoExport field writes nothing and returns false, so a parent leaves it out of its
            // /Kids.
            if (((int)m_eFlags & (int)FormFieldFlagsEnum.NoExport) > 0)
				return false;
			pField[KEY_T]	= new PDFTextString(m_sNamePartial).Encode();
			// Kids are added only when asked; each gets a new dictionary, non-exportable ones are
			// dropped, and /Kids is set only if at least one remains.
			if (pAddKids && m_oKids != null && m_oKids.Count > 0)
			{
				PDFArray	lArray	= new PDFArray();
				foreach (AcroFormField lKid in m_oKids)
				{
					PDFDictionary	lDict	= new PDFDictionary();
					if (lKid.GetFDFData(pFDFDocument, lDict, pAddKids))
						lArray.Add(lDict);
				}
				if (lArray.Length > 0)
					pField[KEY_KIDS]	= lArray;				
			}
			return true;
        }

        public void DeleteActionFieldCalculate(bool keepAction)
		{
			// Does nothing when the field has no trigger.
			if (m_oTrigger == null) return;

			m_oTrigger.DeleteActionFieldCalculate(keepAction);
		}

        public ActionJavaScript ActionFieldCalculate
		{
			get
			{
				// The nearest ancestor's action wins over the field's own, because the getter
				// recurses up the parent chain before checking the trigger.
				if (Parent != null)
				{
					ActionJavaScript actionJavaScript = Parent.ActionFieldCalculate;
					if (actionJavaScript != null)
					{
						return actionJavaScript;
					}
				}

                if (m_oTrigger == null) return null;

				return m_oTrigger.GetActionFieldCalculate();
			}
			set
			{
				if (Parent != null)
				{
					// A kid with the same runtime type as its parent (a widget of the same field)
					// stores the action on the parent; otherwise the trigger is created if needed
					// and given the value, null included.
					if (this.GetType() == Parent.GetType())
					{
						Parent.ActionFieldCalculate = value;
						return;
					}
				}

                if (m_oTrigger == null) CreateTrigger();
				m_oTrigger.SetActionFieldCalculate(value);
			}
		}

        public void DeleteActionFieldValidate(bool keepAction)
		{
			// Does nothing when the field has no trigger.
			if (m_oTrigger == null) return;
			m_oTrigger.DeleteActionFieldValidate(keepAction);
		}

		public ActionJavaScript ActionFieldValidate
		{
			get
			{
				// Same lookup order as ActionFieldCalculate: ancestors first, then the field's own
				// trigger.
				if (Parent != null)
				{
					ActionJavaScript actionJavaScript = Parent.ActionFieldValidate;
					if (actionJavaScript != null)
					{
						return actionJavaScript;
					}
				}

                if (m_oTrigger == null) return null;

				return m_oTrigger.GetActionFieldValidate();
			}
			set
			{
				if (Parent != null)
				{
					if (this.GetType() == Parent.GetType())
					{
						Parent.ActionFieldValidate = value;
						return;
					}
				}

                if (m_oTrigger == null) CreateTrigger();
				m_oTrigger.SetActionFieldValidate(value);
			}
		}

        public void DeleteActionFieldFormat(bool keepAction)
		{
			// Does nothing when the field has no trigger.
			if (m_oTrigger == null) return;
			m_oTrigger.DeleteActionFieldFormat(keepAction);
		}

		public ActionJavaScript ActionFieldFormat
		{
			get
			{
				// Ancestors are checked first; the setter uses the same forward-to-parent rule as
				// the other trigger-based actions.
				if (Parent != null)
				{
					ActionJavaScript actionJavaScript = Parent.ActionFieldFormat;
					if (actionJavaScript != null)
					{
						return actionJavaScript;
					}
				}

                if (m_oTrigger == null) return null;

				return m_oTrigger.GetActionFieldFormat();
			}
			set
			{
				if (Parent != null)
				{
					if (this.GetType() == Parent.GetType())
					{
						Parent.ActionFieldFormat = value;
						return;
					}
				}

                if (m_oTrigger == null) CreateTrigger();
				m_oTrigger.SetActionFieldFormat(value);
			}
		}

        public void DeleteActionFieldKeyStroke(bool keepAction)
		{
			// Does nothing when the field has no trigger.
			if (m_oTrigger == null) return;
			m_oTrigger.DeleteActionFieldKeyStroke(keepAction);
        }

        public ActionJavaScript ActionFieldKeyStroke
		{
			get
			{
				// Ancestors first, then the field's own trigger; the setter also forwards to a
				// parent of the same type.
				if (Parent != null)
				{
					ActionJavaScript actionJavaScript	= Parent.ActionFieldKeyStroke;
					if (actionJavaScript != null)
						return actionJavaScript;
				}

                if (m_oTrigger == null) return null;

				return m_oTrigger.GetActionFieldKeyStroke();
			}
			set
			{
				if (Parent != null)
				{
					if (this.GetType() == Parent.GetType())
					{
						Parent.ActionFieldKeyStroke = value;
						return;
					}
				}

                if (m_oTrigger == null) CreateTrigger();
				m_oTrigger.SetActionFieldKeyStroke(value);
			}
		}

        public ActionJavaScript ActionFieldMouseUp
		{
			get
			{
                // Unlike the trigger-based actions, the mouse actions live on the widget; a widget
                // action that is not JavaScript gives null.
                if (Parent != null)
                {
                    ActionJavaScript lActionJavaScript = Parent.ActionFieldMouseUp;
                    if (lActionJavaScript != null)
                    {
                        return lActionJavaScript;
                    }
                }

                if (m_oWidget != null)
					return m_oWidget.ActionClick as ActionJavaScript;
				return null;
			}
			set
			{
				if (Parent != null)
				{
					if (this.GetType() == Parent.GetType())
					{
						Parent.ActionFieldMouseUp = value;
						return;
					}
				}

                // Without a widget the value is dropped.
                if (m_oWidget != null)
					m_oWidget.ActionClick = value;
			}
		}

        public ActionJavaScript ActionFieldMouseDown
		{
			get
			{
                // Ancestors first, then the widget's mouse-down action; the setter forwards to a
                // same-type parent or writes to the widget.
                if (Parent != null)
                {
                    ActionJavaScript lActionJavaScript = Parent.ActionFieldMouseDown;
                    if (lActionJavaScript != null)
                    {
                        return lActionJavaScript;
                    }
                }
                if (m_oWidget != null)
					return m_oWidget.ActionMouseDown as ActionJavaScript;
                return null;
			}
			set
			{
				if (Parent != null)
				{
					if (this.GetType() == Parent.GetType())
					{
						Parent.ActionFieldMouseDown = value;
						return;
					}
				}

				if (m_oWidget != null)
					m_oWidget.ActionMouseDown 	= value;
			}
		}


        public ActionJavaScript ActionFieldMouseEnter
		{
			get
			{
				// Ancestors first, then the widget's mouse-enter action; without a widget the
				// setter has no effect.
				if (Parent != null)
				{
					ActionJavaScript actionJavaScript	= Parent.ActionFieldMouseEnter;
					if (actionJavaScript != null)
						return actionJavaScript;
				}
                if (m_oWidget != null)
					return m_oWidget.ActionMouseEnter as ActionJavaScript;
                return null;
			}
			set
			{
				if (Parent != null)
				{
					if (this.GetType() == Parent.GetType())
					{
						Parent.ActionFieldMouseEnter = value;
						return;
					}
				}

				if (m_oWidget != null)
					m_oWidget.ActionMouseEnter		= value;
			}
		}

        public ActionJavaScript ActionFieldMouseExit
		{
			get
			{
                // Ancestors first, then the widget's mouse-exit action; without a widget the
                // setter has no effect.
                if (Parent != null)
                {
					ActionJavaScript actionJavaScript	= Parent.ActionFieldMouseExit;
					if (actionJavaScript != null)
						return actionJavaScript;
				}
				if (m_oWidget != null)
					return m_oWidget.ActionMouseExit as ActionJavaScript;
				return null;
			}
			set
			{
				if (Parent != null)
				{
					if (this.GetType() == Parent.GetType())
					{
						Parent.ActionFieldMouseExit	= value;
						return;
					}
				}

				if (m_oWidget != null)
					m_oWidget.ActionMouseExit	= value;
			}
		}

        public ActionJavaScript ActionFieldOnFocus
		{
			get
			{
				// Ancestors first, then the widget's focus action; without a widget the setter has
				// no effect.
				if (Parent != null)
				{
					ActionJavaScript lActionJavaScript = Parent.ActionFieldOnFocus;
					if (lActionJavaScript != null)
					{
						return lActionJavaScript;
					}
				}
                if (m_oWidget != null)
					return m_oWidget.ActionOnFocus as ActionJavaScript;
				return null;
			}
			set
			{
				if (Parent != null)
				{
					if (this.GetType() == Parent.GetType())
					{
						Parent.ActionFieldOnFocus	= value;
						return;
					}
				}

				if (m_oWidget != null)
					m_oWidget.ActionOnFocus				= value;
			}
		}

        public ActionJavaScript ActionFieldOnBlur
		{
			get
			{
				// Ancestors first, then the widget's blur action; without a widget the setter has
				// no effect.
				if (Parent != null)
				{
					ActionJavaScript lActionJavaScript = Parent.ActionFieldOnBlur;
					if (lActionJavaScript != null)
					{
						return lActionJavaScript;
					}
				}
                if (m_oWidget != null)
					return m_oWidget.ActionOnBlur as ActionJavaScript;
				return null;
			}
			set
			{
				if (Parent != null)
				{
					if (this.GetType() == Parent.GetType())
					{
						Parent.ActionFieldOnBlur = value;
						return;
					}
				}

				if (m_oWidget != null)
					m_oWidget.ActionOnBlur = value;
			}
		}

        #region FDF data form (Form data format)
		/// <summary>
		/// The base returns null, so CheckRequiredValue treats a required plain field as empty.
		/// </summary>
		internal virtual string GetFDFValue()
		{
            return null;
		}

		internal virtual void ResetData()
		{
		}
        /// <summary>
        /// Unnamed nodes (widgets) pass without checks and without visiting their kids, pushbuttons
        /// are never checked themselves, and a required field fails on a null or empty FDF value;
        /// the first failing descendant makes the whole check fail.
        /// </summary>
        internal bool CheckRequiredValue()
		{
			if (m_sNamePartial != null)	// do not check terminal level
			{
				if((this is AcroFormFieldButtonPushbutton) == false)
				{
					if (((int)m_eFlags & (int)FormFieldFlagsEnum.Required) > 0)
					{
						string lStrValue	= GetFDFValue();
						if (string.IsNullOrEmpty(lStrValue))
							return false;
					}
				}

				foreach (AcroFormField lChild in m_oKids)
				{
					if (!lChild.CheckRequiredValue())
						return false;
				}
			}
			return true;
        }
        #endregion

        #region javascript methods - Text
        public virtual bool ProcessKeystroke(string pValue, IRichTextCopyItem pRichValue, CommitKeyEnu pCommitKey, bool pShift, bool pCtrl, ref string pChange, ref string pChangeEx, ref IRichTextCopyItem pRichChange, ref int pSelStart, ref int pSelEnd)
        {
            // The trigger is created if needed, which writes an /AA into the field; the ref
            // arguments come back as the trigger changed them.
            if (m_oTrigger == null) CreateTrigger();
            return m_oTrigger.ProcessKeystroke(pValue, pRichValue, pCommitKey, pShift, pCtrl, ref pChange, ref pChangeEx, ref pRichChange, ref pSelStart, ref pSelEnd);
        }
        #endregion

        #region javascript methods - Layous

        public void ProcessCalculate(AcroFormField pSource)
        {
            // Creates the trigger if needed before handing the source field to it.
            if (m_oTrigger == null) CreateTrigger();
            m_oTrigger.ProcessCalculate(pSource);
        }

        public void ProcessCalculateStamp(bool pForReal, string pStampName, Document pTarget)
        {
            // Creates the trigger if needed; the stamp arguments go to the trigger unchanged.
            if (m_oTrigger == null) CreateTrigger();
            m_oTrigger.ProcessCalculateStamp(pForReal, pStampName, pTarget);
        }
        #endregion

        //Called by PDF Execution Scope
        internal virtual void SetCalculatedValue(object pValue)
        {
        }

        /// <summary>
        /// The base returns an empty string, not null.
        /// </summary>
        internal virtual string GetCalculationValue()
        {
            return "";
        }

        /// <summary>
        /// Clears the cached counts of this field and every ancestor, then adds the child to the
        /// list and its pointer to /Kids, creating the array if there is none. The child's Parent
        /// and /Parent are left unchanged.
        /// </summary>
        public AcroFormField AddChild(AcroFormField pFormField)
		{
			ResetCachedTotal();
			if (m_oKids == null)
				m_oKids	= new List<AcroFormField>();
			m_oKids.Add(pFormField);
			PDFArray	lArray;
			lArray	= m_oDoc.GetXRefItem(m_oDict[KEY_KIDS]) as PDFArray;
			if (lArray == null)
			{
				lArray	= new PDFArray();
				m_oDict[KEY_KIDS]	= lArray;
			}
			m_oDoc.Edit(lArray.PDFXRefPtrRoot);
			lArray.Add(pFormField.Dict.PDFXRefPtr);
            return pFormField;
        }
        /// <summary>
        /// The /Kids array and the cached counts change only if the child was actually in the list;
        /// a null or unknown child does nothing.
        /// </summary>
        internal void DeleteChild(AcroFormField pField)
		{
			if (pField != null)
			{
				if (m_oKids.Remove(pField))
				{
                    PDFArray	lArray;
					lArray	= m_oDoc.GetXRefItem(m_oDict[KEY_KIDS]) as PDFArray;
					if (lArray != null)
					{
						m_oDoc.Edit(lArray.PDFXRefPtrRoot);
						lArray.Remove(pField.Dict.PDFXRefPtr);
					}
					ResetCachedTotal();
				}
			}
		}
		/// <summary>
		/// Inserts a new dictionary between this field and its parent: FT, T, V, RV, DV, TU and TM
		/// move up to it, and this field becomes an unnamed kid of it. The new dictionary is added
		/// to the document before it is loaded.
		/// </summary>
		public void AddParent()
		{
			PDFDictionary	lParent;
			lParent	= new PDFDictionary();
			m_oDoc.Add(lParent);
			m_oDoc.Edit(m_oDict.PDFXRefPtr);

			// move down original field dictionary entries
			if (m_oDict.ContainsKey(KEY_FT))
			{
				lParent[KEY_FT]	= m_oDict[KEY_FT];
				m_oDict.Remove(KEY_FT);
				m_sNamePartial	= "";
			}
			if (m_oDict.ContainsKey(KEY_T))
			{
				lParent[KEY_T]	= m_oDict[KEY_T];
				m_oDict.Remove(KEY_T);
				m_sNamePartial	= "";
			}
			if (m_oDict.ContainsKey(KEY_V))
			{
				lParent[KEY_V]	= m_oDict[KEY_V];
				m_oDict.Remove(KEY_V);
			}
			if (m_oDict.ContainsKey("RV"))
			{
				lParent["RV"]	= m_oDict["RV"];
				m_oDict.Remove("RV");
			}
			if (m_oDict.ContainsKey(KEY_DV))
			{
				lParent[KEY_DV]	= m_oDict[KEY_DV];
				m_oDict.Remove(KEY_DV);
				m_sDefaultValue	= null;
			}
			if (m_oDict.ContainsKey(KEY_TU))
			{
				lParent[KEY_TU]	= m_oDict[KEY_TU];
				m_oDict.Remove(KEY_TU);
				m_sNameAlternate= null;
			}
			if (m_oDict.ContainsKey(KEY_TM))
			{
				lParent[KEY_TM]	= m_oDict[KEY_TM];
				m_oDict.Remove(KEY_TM);
				m_sNameMapping	= null;
			}
			AcroFormField	lChild;
			// The new node is built while its /Kids is still absent, so it starts with no kids and
			// this field is appended to it by hand further down.
			lChild	= FromPDFObject(m_oDoc, m_oAcroForm, lParent, m_oParent);

			// Under a parent, the new node replaces this field in the parent's list and /Kids
			// array; at top level it replaces this field in the AcroForm's field list.
			if (m_oParent != null)
			{
				lParent[KEY_PARENT]	= m_oParent.Dict.PDFXRefPtr;
				m_oParent.m_oKids.Remove(this);
				m_oParent.m_oKids.Add(lChild);
				PDFArray	lArray	= m_oDoc.GetXRefItem(m_oParent.Dict[KEY_KIDS]) as PDFArray;
				m_oDoc.Edit(lArray.PDFXRefPtrRoot);
				lArray.Remove(m_oDict.PDFXRefPtr);
				lArray.Add(lParent.PDFXRefPtr);
			}
			else
			{
				m_oAcroForm.RemoveField(this);
				m_oAcroForm.AddField(lChild);
			}
			PDFArray	lKids	= new PDFArray();
			lKids.Add(m_oDict.PDFXRefPtr);
			lParent[KEY_KIDS]	= lKids;
			lChild.m_oKids.Add(this);
			// Finally this field's /Parent and m_oParent point to the new node.
			m_oDict[KEY_PARENT]	= lParent.PDFXRefPtr;
			m_oParent	= lChild;
		}
		/// <summary>
		/// Every ancestor's cached Count includes this field's subtree, so the reset goes up the
		/// whole chain.
		/// </summary>
		private void ResetCachedTotal()
		{
			m_iTotalCount	= -1;
			if (Parent != null)
				Parent.ResetCachedTotal();
		}
		/// <summary>
		/// Text fields give their value unless they are password fields, combo boxes give their
		/// text, list boxes give the values of the selected options, and check boxes always add
		/// their value; empty strings are skipped for all but check boxes. Other types give an
		/// empty list.
		/// </summary>
		public IList<string> GetFieldValue()
		{
			List<string>		lValue;
			lValue	= new List<string>();
			if (this is AcroFormFieldText)
			{
				AcroFormFieldText	lText	= this as AcroFormFieldText;
				if (!lText.Password)
				{
					if (!String.IsNullOrEmpty(lText.Value))
						lValue.Add(lText.Value);
				}
			}
			else if (this is AcroFormFieldChoiceComboBox)
			{
				AcroFormFieldChoiceComboBox	lCombo	= this as AcroFormFieldChoiceComboBox;
				if (lCombo.GetText(true) != null)
					if (!String.IsNullOrEmpty(lCombo.GetText(true)))
					lValue.Add(lCombo.GetText(true));
			}
			else if (this is AcroFormFieldChoiceListBox)
			{
				AcroFormFieldChoiceListBox	lList	= this as AcroFormFieldChoiceListBox;
				List<int>	lIndices	= lList.SelectedIndices;
				if (lIndices.Count > 0)
				{
					foreach (int i in lIndices)
					{
						string lStr = lList.Options[i].Value;
						if (lStr != null && !String.IsNullOrEmpty(lStr))
							lValue.Add(lStr);
					}
				}
			}
			else if (this is AcroFormFieldButtonCheckBox)
			{
				AcroFormFieldButtonCheckBox	lCheckBox	= this as AcroFormFieldButtonCheckBox;
				lValue.Add(lCheckBox.Value);
			}
			return lValue;
        }

        public override string ToString()
        {
			if(m_sNameFull != null)
				return m_sNameFull + " - " + base.ToString();

			return "null - " + base.ToString();
		}
		/// <summary>
		/// Walks /Parent up to the root, calling CheckParent at each step so each node is listed in
		/// its parent's /Kids; if a parent does not resolve, the current dictionary is returned. A
		/// null input returns null.
		/// </summary>
		internal static PDFDictionary GetTopParent(Document pDoc, PDFDictionary pFormField)
		{
			if (pFormField != null)
			{
				if (pFormField.ContainsKey(KEY_PARENT))
				{
					CheckParent(pDoc, pFormField);
					PDFDictionary lParent = pDoc.GetXRefItem(pFormField[KEY_PARENT]) as PDFDictionary;
					if (lParent == null)
						return pFormField;
					return GetTopParent(pDoc, lParent);
				}
				return pFormField;
			}
			return null;
		}
		/// <summary>
		/// Repairs one link: adds the field to the parent's /Kids if it is missing, creates /Kids
		/// if the parent has none, or removes a /Parent that does not resolve. Returns true only
		/// when something changed.
		/// </summary>
		internal static bool CheckParent(Document pDoc, PDFDictionary pFormFieldDict)
		{
			if (pFormFieldDict.ContainsKey(KEY_PARENT))
			{
				PDFDictionary	lParent	= pDoc.GetXRefItem(pFormFieldDict[KEY_PARENT]) as PDFDictionary;
				if (lParent != null)
				{
					PDFArray	lArray	= pDoc.GetXRefItem(lParent[KEY_KIDS]) as PDFArray;
					if (lArray != null)
					{
						if (!lArray.Contains(pFormFieldDict.PDFXRefPtr))
						{
							pDoc.Edit(lArray.PDFXRefPtrRoot);
							lArray.Add(pFormFieldDict.PDFXRefPtr);
							return true;
						}
					}
					else
					{
						pDoc.Edit(lParent.PDFXRefPtr);
						lArray	= new PDFArray();
						lArray.Add(pFormFieldDict.PDFXRefPtr);
						lParent[KEY_KIDS]	= lArray;
						return true;
					}
				}
				else
				{
					pDoc.Edit(pFormFieldDict.PDFXRefPtr);
					pFormFieldDict.Remove(KEY_PARENT);
					return true;
				}
			}
			return false;
        }
		// Builds list of PDFXRefPtr of fields that do not belong to page, the given pFieldDict dictionary is supposed to be at the root level.
		internal static void BuildPageExcludeList(Document pDoc, PDFDictionary pFieldDict, PDFXRefPtr pPagePtr, List<PDFXRefPtr> pExcludeList)
		{
			// Only dictionaries without /Kids are tested; one whose /P names another page is added
			// once, and one without /P is never excluded.
			if (pFieldDict != null)
			{
				PDFArray		lArray;
				lArray	= pDoc.GetXRefItem(pFieldDict[KEY_KIDS]) as PDFArray;
				if (lArray == null)	// this is a terminal field
				{
					PDFObject	lPage;
					lPage	= pFieldDict["P"];
					if (lPage != null)
					{
						if (!lPage.Equals(pPagePtr))
						{
							if (!pExcludeList.Contains(pFieldDict.PDFXRefPtr))
								pExcludeList.Add(pFieldDict.PDFXRefPtr);
						}
					}
				}
				else
				{
					foreach (PDFXRefPtr lPtr in lArray)
					{
						PDFDictionary lDict = pDoc.GetXRefItem(lPtr) as PDFDictionary;
						BuildPageExcludeList(pDoc, lDict, pPagePtr, pExcludeList);
					}
				}
			}
		}
		// Copy widget pAnnotDict which has parent level for the given page denoted by pPageDict
		internal static bool SplitCopy(Document pDoc, PDFDictionary pPageDict, PDFDictionary pAnnotDict)
		{
			// Fails when the widget is not in the page's /Annots or the document has no AcroForm.
			if (pAnnotDict != null && pDoc != null)
			{
				AcroForm		lAcroForm	= pDoc.DocCatalog.AcroForm;
				PDFArray		lWidgetArray;
				lWidgetArray	= pDoc.GetXRefItem(pPageDict["Annots"]) as PDFArray;
				if (lWidgetArray == null || lAcroForm == null)
					return false;
				int lAnnotIndex	= lWidgetArray.IndexOf(pAnnotDict.PDFXRefPtr);
				if (lAnnotIndex == -1)
					return false;
				PDFDictionary		lFieldDict;
				lFieldDict	= pDoc.GetXRefItem(pAnnotDict[KEY_PARENT]) as PDFDictionary;
				// A widget with its own /T is a merged field and widget, so AddParent first splits
				// the field part into a separate parent.
				if (pAnnotDict[KEY_T] is PDFString)
				{
					// here we need to create a new parent, because the widget is the parent itself
					pDoc.DocCatalog.AcroForm[pAnnotDict.PDFXRefPtr].AddParent();
				}
				lFieldDict	= pDoc.GetXRefItem(pAnnotDict[KEY_PARENT]) as PDFDictionary;
				if (lFieldDict == null)
					return false;
				
				AcroFormField	lParentField = null;
				if ((lParentField = pDoc.DocCatalog.AcroForm[lFieldDict.PDFXRefPtr]) != null)
				{
					PDFDictionary	lChildWidget;
					// The clone takes the original's place at the same index in /Annots, so the
					// annotation order is kept; the original widget remains in the parent's /Kids.
					lChildWidget	= pAnnotDict.Clone() as PDFDictionary;
					pDoc.Add(lChildWidget);
					pDoc.Edit(lWidgetArray.PDFXRefPtrRoot);
					lWidgetArray.RemoveAt(lAnnotIndex);
					lWidgetArray.Insert(lAnnotIndex, lChildWidget.PDFXRefPtr);
					lChildWidget["P"]	= pPageDict.PDFXRefPtr;
					lChildWidget[KEY_PARENT]	= lParentField.Dict.PDFXRefPtr;
					PDFArray	lKidsArray	= pDoc.GetXRefItem(lParentField.Dict[KEY_KIDS]) as PDFArray;
					pDoc.Edit(lKidsArray.PDFXRefPtrRoot);
					lKidsArray.Add(lChildWidget.PDFXRefPtr);
					AcroFormField	lChildField	= AcroFormField.FromPDFObject(pDoc, lAcroForm, lChildWidget, lParentField);
					lParentField.Kids.Add(lChildField);
					// add to Opt list for a radio box

					if (lChildField is AcroFormFieldButtonCheckBox && (lChildField as AcroFormFieldButtonCheckBox).Radio)
					{
						int lIndex	= lParentField.Kids.Count - 1;
						string	lOnValue	= AnnotationWidget.GetASOnValue(pDoc, lChildWidget);
						lParentField.UpdateOptArray(lIndex, lOnValue);
						AnnotationWidget.UpdateASOnValue(pDoc, lChildWidget, "" + lIndex);
					}
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Without /Opt, the array is built from every kid's on-state name; then only an index from
		/// 1 to the array length minus 1 is overwritten.
		/// </summary>
		private void UpdateOptArray(int pIndex, string pOptValue)
		{
			if (Kids != null && Kids.Count > 0)
			{
				PDFArray	lOptArray;
				lOptArray	= m_oDoc.GetXRefItem(m_oDict[AcroFormFieldButtonCheckBox.KEY_OPT]) as PDFArray;
				if (lOptArray == null)
				{
					lOptArray	= new PDFArray();
					m_oDoc.Edit(m_oDict.PDFXRefPtr);
					m_oDict[AcroFormFieldButtonCheckBox.KEY_OPT]	= lOptArray;
                    foreach (AcroFormField lKid in Kids)
					{
						string	lStateOnValue	= AnnotationWidget.GetASOnValue(m_oDoc, lKid.Dict);
						lOptArray.Add(lStateOnValue);
					}
				}
				if (pIndex > 0 && pIndex < lOptArray.Length)
				{
					m_oDoc.Edit(lOptArray.PDFXRefPtrRoot);
					lOptArray[pIndex]	= new PDFString(pOptValue);
				}
			}
		}
		// Remove widgets from split parent fields if they do not belong to this page
		internal static bool RemovePageExclude(Document pDoc, PDFDictionary pFieldDict, PDFXRefPtr pPagePtr)
		{
			// For a terminal field, returns true when its /P names another page. A parent removes
			// such kids, going backwards so RemoveAt does not shift the indexes still to be
			// visited, and returns true when no kids are left, so empty parents are removed
			// further up as well.
			if (pFieldDict != null)
			{
                PDFArray	lArray;
				lArray	= pDoc.GetXRefItem(pFieldDict[KEY_KIDS]) as PDFArray;
				if (lArray == null)	// this is a terminal field
				{
					PDFObject	lPage;
					lPage	= pFieldDict["P"];
					if (lPage != null)
					{
						if (!lPage.Equals(pPagePtr))
							return true;
					}
				}
				else
				{
					for (int i = lArray.Length - 1; i >= 0; i--)
					{
						PDFDictionary	lField;
						lField	= pDoc.GetXRefItem(lArray[i]) as PDFDictionary;
						if (RemovePageExclude(pDoc, lField, pPagePtr))
						{
							pDoc.Edit(lArray.PDFXRefPtrRoot);
							lArray.RemoveAt(i);
						}
					}
					return lArray.Length == 0;
				}
			}
			return false;
        }
		// Creates parents using names given in pParentNames array. The last name created will be parent to the pTopParent parameter
		internal static void CreateParents(Document pDoc, List<PDFDictionary> topParents, params string[] pParentNames)
		{
			// The first name becomes the topmost parent and each later name a kid of the one
			// before; the last one created becomes the parent of every dictionary in topParents.
			// Example: names "a", "b" make a field "x" into "a.b.x". The topmost parent is
			// registered in the AcroForm, which is created if needed.
			if (pDoc != null && topParents != null && topParents.Count > 0 && pParentNames != null && pParentNames.Length > 0)
			{
				PDFDictionary		lDTopmostParent	= null;
				PDFArray			lArray			= null;
				PDFDictionary		lCurrentParent	= null;

				foreach (string lName in pParentNames)
				{
					PDFDictionary lParent = new PDFDictionary();
					lParent["T"] = new PDFString(lName);
					pDoc.Add(lParent);

					if (lCurrentParent != null)
					{
						lParent[DradeZa.Forms.AcroFormField.KEY_PARENT] = lCurrentParent.PDFXRefPtr;
						lArray = new PDFArray();
						lArray.Add(lParent.PDFXRefPtr);
						lCurrentParent[KEY_KIDS] = lArray;
						lArray = null;
                    }
					else
					{
						// this is the last parent created, its child is the original form field
						// register with acro form need to be done
						lDTopmostParent = lParent;
					}
					lCurrentParent = lParent;
				}

				lArray = new PDFArray();
				foreach (var tp in topParents)
				{
					pDoc.Edit(tp.PDFXRefPtr);
					lArray.Add(tp.PDFXRefPtr);
					tp[KEY_PARENT] = lCurrentParent.PDFXRefPtr;
				}
				lCurrentParent[KEY_KIDS] = lArray;

				if(lDTopmostParent != null)
				{
					pDoc.DocCatalog.CreateAcroForm().AddField(lDTopmostParent.PDFXRefPtr, true, false);
				}
			}
		}
		// Find top level parent dictionaries (PDFDictionary) for all fields using widget pageDict
		internal static List<PDFDictionary> GetToplevelParents(Document pDoc, PDFDictionary pPageDict)
		{
			// Returns each distinct root dictionary reached from the page's Widget annotations, in
			// /Annots order; other annotation types are skipped and a page without /Annots returns
			// null.
			PDFArray	lAnnots;
			lAnnots	= pDoc.GetXRefItem(pPageDict["Annots"]) as PDFArray;
			if (lAnnots != null)
			{
                List<PDFDictionary>	lValue	= new List<PDFDictionary>();
				foreach (PDFXRefPtr lPtr in lAnnots)
				{
					PDFDictionary	lWidget;
					lWidget	= pDoc.GetXRefItem(lPtr) as PDFDictionary;
					if (lWidget != null)
					{
						if ((lWidget["Subtype"] as PDFName).Value == "Widget")
						{
							PDFDictionary	lParent	= GetTopParent(pDoc, lWidget);
							if (lParent != null)
							{
								if (!lValue.Contains(lParent))
									lValue.Add(lParent);
							}
						}
					}
				}
				return lValue;
			}
			return null;
		}
		// Update the /CO entry of AcroForm according to fields' /AA/C recusively, return true if they are different
		internal static bool UpdateCalculateOrder(Document pDoc, PDFDictionary pFieldDict)
		{
			// Each field whose /AA has a C (calculate) entry is passed to the AcroForm's
			// calculation-order update; the results of the whole subtree are ORed, with kids
			// visited from last to first.
			bool	lOrderChanged	= false;
			if (pFieldDict != null)
			{
				if (pFieldDict.ContainsKey(KEY_AA))
				{
					PDFDictionary		lAA;
					lAA	= pDoc.GetXRefItem(pFieldDict[KEY_AA]) as PDFDictionary;
					AcroForm				lAcroForm;
					lAcroForm	= pDoc.DocCatalog.AcroForm;
					if (lAA != null && lAA.ContainsKey("C") && lAcroForm != null)
						lOrderChanged	|= lAcroForm.UpdateCalculateOrder(pFieldDict.PDFXRefPtr, -1);
				}
				PDFArray	lKids;
				lKids	= pDoc.GetXRefItem(pFieldDict[KEY_KIDS]) as PDFArray;
				if (lKids != null)
				{
					for (int i = lKids.Length - 1; i >= 0; i--)
					{
						PDFDictionary	lField;
						lField	= pDoc.GetXRefItem(lKids[i]) as PDFDictionary;
						lOrderChanged	|= UpdateCalculateOrder(pDoc, lField);
					}
				}
			}
			return lOrderChanged;
        }

        /// <summary>
        /// Example: "AFRange_Validate(true, 0, false, 100);" gives from "0" and to "" because a
        /// bound whose flag is false or missing is returned empty. Anything not starting with
        /// AFRange_ leaves both empty.
        /// </summary>
        public void GetValidationRange(out string from, out string to)
        {
            from = string.Empty;
            to = string.Empty;

            string script = this.GetValidationScript();
            if (string.IsNullOrEmpty(script)) return;

            script = script.Trim();
            if (!script.StartsWith("AFRange_"))
                return;

            string gt = string.Empty;
            string lt = string.Empty;

            script = script.Trim();
            // Spaces after the commas are optional, so scripts written by NewValidationAction,
            // such as "AFRange_Validate(true, 0, true,100);", also match.
            System.Text.RegularExpressions.Regex regPatt = new System.Text.RegularExpressions.Regex("AFRange_Validate\\((?<greaterthan>(true|false))?([ ]?,)([ ]*)(?<from>(.+))([ ]?,)([ ]*)(?<lessthan>(true|false))([ ]?,)([ ]*)(?<to>(.*))\\);?");
            System.Text.RegularExpressions.MatchCollection regPattMatches = regPatt.Matches(script);
            if (regPattMatches != null && regPattMatches.Count > 0)
            {
                gt = regPattMatches[0].Groups["greaterthan"].Value;

                System.Text.RegularExpressions.Group fromGrp = regPattMatches[0].Groups["from"];
                from = fromGrp.Value;

                lt = regPattMatches[0].Groups["lessthan"].Value;

                System.Text.RegularExpressions.Group toGrp = regPattMatches[0].Groups["to"];
                to = toGrp.Value;
            }
            if ((gt.Trim().ToLower() == "false") || string.IsNullOrEmpty(gt))
                from = string.Empty;

            if ((lt.Trim().ToLower() == "false") || string.IsNullOrEmpty(lt))
                to = string.Empty;
        }

        /// <summary>
        /// Example: AFSimple_Calculate("SUM", new Array("a","b")) gives operation SUM and
        /// fieldNames "a, b"; quotes are removed and braces and commas both split the list.
        /// </summary>
        public void GetSimpleCalculationParams(out string operation, out string fieldNames)
        {
            operation = string.Empty;
            fieldNames = string.Empty;
            if (ActionFieldCalculate == null) return;

            string script = ActionFieldCalculate.Code.Script;

            System.Text.RegularExpressions.Regex regPatt = new System.Text.RegularExpressions.Regex("AFSimple_Calculate\\((?<operation>(.+))([ ]*,[ ]*new Array[ ]*\\()(?<fields>(.*))\\).*\\);?");
            System.Text.RegularExpressions.MatchCollection regPattMatches = regPatt.Matches(script);
            if (regPattMatches == null || regPattMatches.Count == 0) return;

            operation = regPattMatches[0].Groups["operation"].Value.Trim();
            operation = operation.Replace("\"", "");

            string tmp = regPattMatches[0].Groups["fields"].Value.Trim();

            char[] separator = new char[3];
            separator[0] = '{';
            separator[1] = '}';
            separator[2] = ',';

            string[] fields = tmp.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            if (fields == null) return;
            string separatorStr = string.Empty;
            foreach (string nm in fields)
            {
                fieldNames += separatorStr + nm.Replace("\"", "");
                separatorStr = ", ";
            }
        }

        public string GetCalculationSimplifiedScript()
        {
            if (ActionFieldCalculate == null) return null;

            string script = ActionFieldCalculate.Code.Script;

            System.Text.RegularExpressions.Regex regPatt = new System.Text.RegularExpressions.Regex(@"\/\*\*[ ]*BVCALC(?<script>(.+))EVCALC");
            System.Text.RegularExpressions.MatchCollection regPattMatches = regPatt.Matches(script);
            if (regPattMatches == null || regPattMatches.Count == 0) return null;
            script = regPattMatches[0].Groups["script"].Value.Trim();
            return script;
        }

        public string GetValidationScript()
        {
            // Goes through ActionFieldValidate, so a script inherited from an ancestor is returned
            // too.
            if (ActionFieldValidate == null) return null;

            return ActionFieldValidate.Code.Script;
        }

        public void ResetCalculationAction()
        {
            // Goes through the setter with null, which forwards to a same-type parent or creates a
            // trigger if needed and clears its action.
            this.ActionFieldCalculate = null;
        }

        /// <summary>
        /// The empty script makes the field's calculation category Custom.
        /// </summary>
        public void NewCalculationAction()
        {
            ActionJavaScript act = new ActionJavaScript(m_oDoc);

            act.EditJavaScriptCode(string.Empty);
            this.ActionFieldCalculate = act;
        }

        public void NewValidationAction(bool bGreaterThan, string from, bool bLessThan, string to)
        {
            string gt = bGreaterThan ? "true" : "false";
            string lt = bLessThan ? "true" : "false";

            // from and to are inserted without quoting, so they must already be valid script
            // expressions; true, "0", true, "100" gives "AFRange_Validate(true, 0, true,100);".
            string script = "AFRange_Validate(" + gt + ", " + from + ", " + lt + "," + to + ");";
            ActionJavaScript act = new ActionJavaScript(m_oDoc);

            act.EditJavaScriptCode(script, true);
            this.ActionFieldValidate = act;
        }

        public void ResetValidationAction()
        {
            this.ActionFieldValidate = null;
        }

        public void NewValidationAction(bool custom)
        {
            ActionJavaScript act = new ActionJavaScript(m_oDoc);

            string script = string.Empty;
            // A non-custom action starts as a range check with both bounds switched off.
            if (!custom)
                script = "AFRange_Validate(false, 0, false, 0);";

            act.EditJavaScriptCode(script, true);
            this.ActionFieldValidate = act;
        }

        public void NewFormatAction(FormatCategory formatCategory)
        {
            // Text fields reset their renderer first, since the format changes how the value is
            // displayed.
            if (this is AcroFormFieldText)
            {
                (this as AcroFormFieldText).ResetGDIRenderer();
            }

            ActionJavaScript act = null;
            switch (formatCategory)
            {
                case FormatCategory.Numeric:
                    act = new ActionJavaScript(m_oDoc);
                    act.EditJavaScriptCode("AFNumber_Format(2, 0, 0, 0, \"\", true);", true);
                    break;
                case FormatCategory.Percentage:
                    act = new ActionJavaScript(m_oDoc);
                    act.EditJavaScriptCode("AFPercent_Format(2, 0);", true);
                    break;
                case FormatCategory.Date:
                    act = new ActionJavaScript(m_oDoc);
                    act.EditJavaScriptCode("AFDate_FormatEx(\"mm/dd/yyyy\");", true);
                    break;
                case FormatCategory.Time:
                    act = new ActionJavaScript(m_oDoc);
                    act.EditJavaScriptCode("AFTime_Format(0);", true);
                    break;
                case FormatCategory.Special:
                    act = new ActionJavaScript(m_oDoc);
                    act.EditJavaScriptCode("AFSpecial_Format(0);", true);
                    break;
                case FormatCategory.Custom:
                    act = new ActionJavaScript(m_oDoc);
                    act.EditJavaScriptCode("", true);
                    break;
                // None stores a null action, which removes the format action through the setter.
                case FormatCategory.None:
                default:
                    act = null;
                    break;
            }
            this.ActionFieldFormat = act;
        }

        /// <summary>
        /// Same templates as NewFormatAction but with the matching keystroke functions, and no
        /// renderer reset.
        /// </summary>
        public void NewKeystrokeAction(FormatCategory formatCategory)
        {
            ActionJavaScript act = null;
            switch (formatCategory)
            {
                case FormatCategory.Numeric:
                    act = new ActionJavaScript(m_oDoc);
                    act.EditJavaScriptCode("AFNumber_Keystroke(2, 0, 0, 0, \"\", true);", true);
                    break;
                case FormatCategory.Percentage:
                    act = new ActionJavaScript(m_oDoc);
                    act.EditJavaScriptCode("AFPercent_Keystroke(2, 0);", true);
                    break;
                case FormatCategory.Date:
                    act = new ActionJavaScript(m_oDoc);
                    act.EditJavaScriptCode("AFDate_KeystrokeEx(\"mm/dd/yyyy\");", true);
                    break;
                case FormatCategory.Time:
                    act = new ActionJavaScript(m_oDoc);
                    act.EditJavaScriptCode("AFTime_Keystroke(0);", true);
                    break;
                case FormatCategory.Special:
                    act = new ActionJavaScript(m_oDoc);
                    act.EditJavaScriptCode("AFSpecial_Keystroke(0);", true);
                    break;
                case FormatCategory.Custom:
                    act = new ActionJavaScript(m_oDoc);
                    act.EditJavaScriptCode("", true);
                    break;
                case FormatCategory.None:
                default:
                    act = null;
                    break;
            }
            this.ActionFieldKeyStroke = act;
        }

        public ValidationCategory GetValidationCategory()
        {
            ActionJavaScript act = this.ActionFieldValidate;
            if (act == null)
            {
                return ValidationCategory.None;
            }

            // Only the AFRange_ prefix is recognised, after trimming; every other non-null script
            // is Custom.
            if (act.Code.Script.Trim().StartsWith("AFRange_"))
            {
                return ValidationCategory.Range;
            }
            return ValidationCategory.Custom;
        }

        public CalculationCategory GetCalculationCategory()
        {
            ActionJavaScript act = this.ActionFieldCalculate;
            if (act == null)
            {
                return CalculationCategory.None;
            }

            string script = act.Code.Script.Trim();

            // A script starting with AFSimple_Calculate is Operation; one with the BVCALC ...
            // EVCALC marker anywhere is Simplified; anything else is Custom.
            if (script.StartsWith("AFSimple_Calculate"))
            {
                return CalculationCategory.Operation;
            }

            System.Text.RegularExpressions.Regex regPatt = new System.Text.RegularExpressions.Regex(@"\*[ ]*BVCALC.+EVCALC");
            System.Text.RegularExpressions.MatchCollection regPattMatches = regPatt.Matches(script);
            if (regPattMatches != null && regPattMatches.Count > 0)
            {
                return CalculationCategory.Simplified;
            }
            return CalculationCategory.Custom;
        }

        public FormatCategory GetFormatCategory()
        {
            ActionJavaScript act = this.ActionFieldFormat;
            if (act == null)
            {
                // Falls back to the keystroke action when there is no format action, so a
                // keystroke-only field is still classified.
                act = this.ActionFieldKeyStroke;
            }

            if (act == null)
            {
                return FormatCategory.None;
            }

            // When the action came from an ancestor and this field has no trigger, this adds an
            // empty /AA to the field inside a transaction; otherwise it returns at once.
            CreateTrigger();

            if (act.Code.Script.Trim().StartsWith("AFNumber_"))
            {
                return FormatCategory.Numeric;
            }
            if (act.Code.Script.Trim().StartsWith("AFPercent_"))
            {
                return FormatCategory.Percentage;
            }
            if (act.Code.Script.Trim().StartsWith("AFDate_"))
            {
                return FormatCategory.Date;
            }
            if (act.Code.Script.Trim().StartsWith("AFTime_"))
            {
                return FormatCategory.Time;
            }
            if (act.Code.Script.Trim().StartsWith("AFSpecial_"))
            {
                return FormatCategory.Special;
            }
            return FormatCategory.Custom;
        }

        /// <summary>
        /// The base ignores the value.
        /// </summary>
        public virtual void SetValue(string newValue)
        {
        }

        public string GetDateFormat()
        {
            if (this.GetFormatCategory() == FormatCategory.Date)
            {
                ActionJavaScript act = this.ActionFieldFormat;
                if (act == null)
                {
                    act = this.ActionFieldKeyStroke;
                }
                // Takes the text between the first and the second double quote of the trimmed
                // script: AFDate_FormatEx("mm/dd/yyyy") gives mm/dd/yyyy. Without a quote, IndexOf
                // gives -1, the whole script is kept, and the missing closing quote makes the
                // result empty.
                string formatStr = act.Code.Script.Trim().Substring(act.Code.Script.Trim().IndexOf("\"") + 1);
                int lEnd = formatStr.IndexOf("\"");
                return lEnd >= 0 ? formatStr.Substring(0, lEnd) : string.Empty;
            }
            return string.Empty;
        }
    }
}
