using DradeZa.Acroforms;
using DradeZa.Actions;
using DradeZa.Columns;
using DradeZa.Fonts;
using DradeZa.Forms;
using DradeZa.Internal;
using DradeZa.Legacy.Acroforms;
using DradeZa.Measurement.Vector;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.Model;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Util;
using System;
using System.Collections.Generic;

namespace DradeZa.Annotations
{
	/// <summary>Annotation.</summary>
	/// <remarks>All annotations are stored in a document's <see cref="T:DradeZa.Page" /> objects.</remarks>
	/// <seealso cref="T:DradeZa.Page" />
	public partial class Annotation : DocObject
	{
		internal virtual void SetData(PDFDictionary pDict)
		{
			this.CopyKey(pDict, "NM");
			this.CopyKey(pDict, "Subtype");
			this.CopyKey(pDict, "Rect");
			this.CopyKey(pDict, "Contents");
			this.CopyKey(pDict, "F");
			// Stays true unless a click action is copied, so a stale action from earlier data is
			// removed instead of kept.
			bool flag = true;
			PDFDictionary pDFDictionary = pDict["A"] as PDFDictionary;
			PDFDictionary pDFDictionary2;
			if (pDFDictionary != null)
			{
				// The action is rebuilt against this document's global resources rather than
				// copied as is; a null result counts as no action.
				pDFDictionary2 = AAction.ᐁ(this.m_oGlobalResIDTable, "A", this.m_oDoc, pDFDictionary);
				if (pDFDictionary2 != null)
				{
					this.bmc["A"] = this.m_oDoc.ᐂ(pDFDictionary2).ᐂ();
					flag = false;
				}
			}
			if (flag)
			{
				this.bmc.Remove("A");
			}
			this.CopyKey(pDict, "C");
			this.CopyKey(pDict, "BS");
			this.CopyKey(pDict, "Border");
			this.CopyKey(pDict, "BE");
			// The optional content group arrives by name; with edit rights the group is created if
			// needed, with comment-only rights an existing group is looked up and never created.
			PDFString pDFString = pDict["OC"] as PDFString;
			if (pDFString != null)
			{
				PDFTextString pDFTextString = new PDFTextString(pDFString);
				if (this.m_oDoc.DocSecurityFlags.CanEdit)
				{
					OCGroup oCGroup = this.m_oDoc.DocCatalog.CreateOCProperties().CreateOCGroup(pDFTextString.Value, true, true, false, true);
					if (oCGroup != null)
					{
						this.bmc["OC"] = oCGroup.ᐁ().ᐂ();
					}
				}
				else
				{
					if (this.m_oDoc.DocSecurityFlags.CanComment)
					{
						if (this.m_oDoc.DocCatalog.OCProperties != null)
						{
							OCGroup oCGroup2 = this.m_oDoc.DocCatalog.OCProperties.ᐁ(pDFTextString.Value);
							if (oCGroup2 != null)
							{
								this.bmc["OC"] = oCGroup2.ᐁ().ᐂ();
							}
						}
					}
				}
			}
			else
			{
				// Only when the source has no group name is the current group cleared; a name that
				// cannot be resolved leaves the old entry in place.
				if (this.bmc.ᐁ("OC"))
				{
					this.bmc.Remove("OC");
					this.SetOptionalContentGroup(null);
				}
			}
			this.CopyKey(pDict, "BSIColumnData");
			// Unlike the keys above, a missing M leaves the existing value instead of removing it.
			this.CopyKeyIfPresent(pDict, "M");
		}

		/// <summary>
		/// Copies the key only when the source has it; returns false and leaves this annotation's
		/// own value alone otherwise.
		/// </summary>
		internal bool CopyKeyIfPresent(PDFDictionary pSource, string pKey)
		{
			PDFObject pDFObject = pSource[pKey];
			bool result;
			if (pDFObject != null)
			{
				this.bmc[pKey] = pSource[pKey];
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Makes this annotation's key mirror the source: present values are copied, absent ones
		/// are removed.
		/// </summary>
		internal bool CopyKey(PDFDictionary pSource, string pKey)
		{
			PDFObject pDFObject = pSource[pKey];
			bool result;
			if (pDFObject != null)
			{
				this.bmc[pKey] = pSource[pKey];
				result = true;
			}
			else
			{
				this.bmc.Remove(pKey);
				result = false;
			}
			return result;
		}

		internal bool SetGlobalResource(PDFDictionary pSource, string pKey)
		{
			PDFString pDFString = pSource[pKey] as PDFString;
			bool result;
			if (pDFString != null)
			{
				string value = pDFString.Value;
				string current;
				// A resource is only looked up again when the ID is new or has changed; an
				// unchanged ID returns false and leaves the entry untouched.
				if (!this.m_oGlobalResIDTable.TryGetValue(pKey, out current) || current != value)
				{
					this.m_oGlobalResIDTable[pKey] = value;
					this.bmc[pKey] = this.m_oDoc.Documents.GlobalPDFRes.ᐁ(value);
					result = true;
					return result;
				}
			}
			else
			{
				// With no string ID in the source, the entry is dropped here but the ID table
				// still keeps any earlier ID under this key.
				this.bmc.Remove(pKey);
			}
			result = false;
			return result;
		}

		internal bool ImportGlobalResources(PDFDictionary pSource, string pKey)
		{
			bool result;
			if (pSource.ᐁ(pKey))
			{
				PDFObject pDFObject;
				HashSet<string> hashSet = this.m_oDoc.Documents.GlobalPDFRes.ᐃ(this.m_oDoc, pSource[pKey], out pDFObject);
				int num = 0;
				foreach (string current in hashSet)
				{
					// Each imported ID is stored under the key plus a running counter (key0, key1,
					// ...), so several IDs from one entry stay apart; the order follows the set's
					// enumeration.
					this.m_oGlobalResIDTable[pKey + num.ToString()] = current;
					num++;
				}
				this.bmc[pKey] = pDFObject;
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// This method returns a list of all the markup annotation's global resource
		/// IDs that are being used.
		/// </summary>
		/// <returns>List of all the global resource IDs being used.</returns>
		public List<string> GlobalResList
		{
			get
			{
				List<string> list = new List<string>();
				foreach (string current in this.m_oGlobalResIDTable.Values)
				{
					list.Add(current);
				}
				return list;
			}
		}

		/// <summary>
		/// If this annotation supports it; this will provide access to get and set it's
		/// different vector data.
		/// </summary>
		/// <value>The vector data.</value>
		public PDFVectorData VectorData
		{
			get
			{
				if (this.EnsureVectorData())
				{
					return this.bon;
				}
				return null;
			}
		}

		/// <summary>
		/// Vector data is built once and kept while the loaded flag holds; if no content is
		/// available it is rebuilt on every call and null is returned.
		/// </summary>
		private bool EnsureVectorData()
		{
			if (!this.ᐃ())
			{
				this.bon = new PDFVectorData(this);
				PDFContent pDFContent = this.GetContentManager().ᐁ();
				if (pDFContent != null)
				{
					this.ᐃ(pDFContent.ᐁ(this.bon));
				}
			}
			return this.ᐃ();
		}

		private void ReleaseVectorData()
		{
			this.ᐃ(false);
			this.bon = null;
		}

		internal List<PDFFont> GetContentFonts()
		{
			List<PDFFont> result = null;
			PDFContent pDFContent = this.GetContentManager().ᐁ();
			if (pDFContent != null && this.boo != null && this.boo.TryGetValue(pDFContent, out result))
			{
				return result;
			}
			return null;
		}

		internal void CacheContentFonts(PDFContent pContent)
		{
			if (pContent != null)
			{
				PDFContent value = pContent;
				PDFContent pDFContent;
				// Fonts are read from the mapped content when one exists, but the list is cached
				// under the content that was passed in, which is the key GetContentFonts looks up.
				if (this.ᐁ(pContent, out pDFContent))
				{
					value = pDFContent;
				}
				List<PDFFont> list = new List<PDFFont>();
				PDFDictionary pDFDictionary = value.DocObject.okb(RES_KEY_FONT);
				if (pDFDictionary != null)
				{
					List<string> list2 = new List<string>(pDFDictionary.GetKeys());
					foreach (string current in list2)
					{
						PDFFont pDFFont = this.m_oDoc.FontCatalog.ᐁ(value.DocObject, current, false);
						if (pDFFont != null)
						{
							list.Add(pDFFont);
						}
					}
				}
				if (this.boo == null)
				{
					this.boo = new Dictionary<PDFContent, List<PDFFont>>();
				}
				this.boo[pContent] = list;
			}
		}

		/// <summary>
		/// Indicated to the the document's render process to force all text to be centered
		/// and justified.  This is only used for callout boxes.
		/// </summary>
		/// <value><c>true</c> if force center justify; otherwise, <c>false</c>.</value>
		public virtual bool RichTextForceCenterJustify
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the annotation's sub type.  This usually has a direct relationship with the
		/// <see cref="T:DradeZa.Legacy.LegacyAnnotationTypeEnu" />.
		/// </summary>
		/// <value>The sub type.</value>
		public string SubType
		{
			get
			{
				PDFName pDFName = this.bmc["Subtype"] as PDFName;
				if (pDFName != null)
				{
					return pDFName.Value;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets a set of <see cref="T:DradeZa.Annotations.AnnotationPropertyEnu" /> flags that indicate which
		/// annotation properties this annotation exposes.
		/// </summary>
		/// <value>The supported properties.</value>
		public virtual AnnotationPropertyEnu SupportedProperties
		{
			get
			{
				return AnnotationPropertyEnu.None;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance allows simple selection by
		/// PDFInterface.Select().
		/// </summary>
		/// <value><c>true</c> if allow simple selection; otherwise, <c>false</c>.</value>
		public virtual bool AllowSimpleSelection
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// When sending comments to SharePoint using P2XFDF, some comments will require
		/// their AP data to be included.  If that is required, this flag will be true.  This
		/// usually occurs if the annotation does not have floating point data in it to
		/// generate an image.  As of now, the following annotations always return false; as
		/// their data is always floating point: Line, Polyline, Polygon, Highlight,
		/// Underline, StrikeOut, Squiggly, Rect, Circle, Stamp, Ink, Text, FreeText,
		/// Widget, Drawing.
		/// </summary>
		/// <value><c>true</c> if FDF include ap data; otherwise, <c>false</c>.</value>
		public virtual bool FDFIncludeAPData
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance should be dimmed.  Typically this
		/// value is true when either <see cref="P:DradeZa.Annotations.Annotation.Filtered" /> or
		/// <see cref="P:DradeZa.Annotations.Annotation.Moving" /> is true and
		/// <see cref="F:DradeZa.Annotations.Annotation.FORCE_NODIMMING" /> is false.
		/// </summary>
		/// <value><c>true</c> if dim; otherwise, <c>false</c>.</value>
		public bool Dim
		{
			get
			{
				return (this.Filtered || this.Moving) && !Annotation.FORCE_NODIMMING;
			}
		}

		/// <summary>
		/// Gets the activation state of the annotation.
		/// </summary>
		/// <value>The activation state.</value>
		public Annotation.ActivationStateEnu ActivationState
		{
			get
			{
				return this.bol;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance can be focused on (such as widget
		/// annotations).
		/// </summary>
		/// <value><c>true</c> if this instance can be focused on; otherwise, <c>false</c>.</value>
		public virtual bool CanFocus
		{
			get
			{
				return false;
			}
		}

		internal void EnsureControlPointData()
		{
			if (this.boh == null)
			{
				this.boh = new ControlPointData(this);
				this.DefineControlPoints(this.boh, true);
			}
		}

		/// <summary>Gets the control point data.</summary>
		/// <value>The control point data.</value>
		public ControlPointData ControlPointData
		{
			get
			{
				if (this.boh == null)
				{
					this.boh = new ControlPointData(this);
					this.DefineControlPoints(this.boh, true);
				}
				return this.boh;
			}
		}

		internal TriggerAnnotation GetTrigger()
		{
			if (this.boj == null)
			{
				PDFObject pDFObject = this.bmc["AA"];
				this.boj = new TriggerAnnotation(this.m_oDoc, pDFObject, this);
				pDFObject = this.bmc["A"];
				this.boj.ᐁ(pDFObject);
				this.PostTriggerLoad(this.boj);
			}
			return this.boj;
		}

		internal virtual void PostTriggerLoad(TriggerAnnotation pTrigger)
		{
		}

		/// <summary>Release control point data.</summary>
		protected virtual void ControlPointDataRelease()
		{
			if (this.boh != null)
			{
				this.boh.oli();
				this.boh = null;
			}
		}

		internal PDFContentManager GetContentManager()
		{
			if (this.boi == null)
			{
				this.boi = new PDFContentManager();
				this.RebuildPDFContentManager();
			}
			return this.boi;
		}

		/// <summary>Pdf content manager release.</summary>
		protected void PDFContentManagerRelease()
		{
			this.boi = null;
		}

		/// <summary>Begin batch update.</summary>
		public void BeginBatchUpdate()
		{
			this.ᐁ(true);
		}

		/// <summary>End batch update.</summary>
		public void EndBatchUpdate()
		{
			this.ᐁ(false);
		}

		/// <summary>Gets or sets the action click.</summary>
		/// <value>The action click.</value>
		/// <remarks>
		/// This method will return null when no action is active.
		/// </remarks>
		public AAction ActionClick
		{
			get
			{
				return this.GetTrigger().oqo();
			}
			set
			{
				if (value == null)
				{
					this.bmc.Remove("A");
				}
				else
				{
					this.bmc["A"] = value.ᐁ();
				}
				this.GetTrigger().ᐁ(value);
			}
		}

		/// <summary>Gets or sets the action mouse down.</summary>
		/// <value>The action mouse down.</value>
		/// <remarks>
		/// This method will return null when no action is active.
		/// </remarks>
		public AAction ActionMouseDown
		{
			get
			{
				return this.GetTrigger().ᐂ();
			}
			set
			{
				this.GetTrigger().ᐂ(value);
			}
		}

		/// <summary>Gets or sets the action mouse enter.</summary>
		/// <value>The action mouse enter.</value>
		/// <remarks>
		/// This method will return null when no action is active.
		/// </remarks>
		public AAction ActionMouseEnter
		{
			get
			{
				return this.GetTrigger().ᐃ();
			}
			set
			{
				this.GetTrigger().ᐃ(value);
			}
		}

		/// <summary>Gets or sets the action mouse exit.</summary>
		/// <value>The action mouse exit.</value>
		/// <remarks>
		/// This method will return null when no action is active.
		/// </remarks>
		public AAction ActionMouseExit
		{
			get
			{
				return this.GetTrigger().ᐄ();
			}
			set
			{
				this.GetTrigger().ᐄ(value);
			}
		}

		/// <summary>Gets or sets the action on focus.</summary>
		/// <value>The action on focus.</value>
		/// <remarks>
		/// This method will return null when no action is active.
		/// </remarks>
		public AAction ActionOnFocus
		{
			get
			{
				return this.GetTrigger().ᐅ();
			}
			set
			{
				this.GetTrigger().ᐅ(value);
			}
		}

		/// <summary>Gets or sets the action on blur.</summary>
		/// <value>The action on blur.</value>
		/// <remarks>
		/// This method will return null when no action is active.
		/// </remarks>
		public AAction ActionOnBlur
		{
			get
			{
				return this.GetTrigger().ᐆ();
			}
			set
			{
				this.GetTrigger().ᐆ(value);
			}
		}

		/// <summary>
		/// Gets the columns associated with this annotation or null if no columns are
		/// associated.
		/// </summary>
		/// <value>The BSI column data.</value>
		public List<string> BSIColumnData
		{
			get
			{
				return this.GetBSIColumnData(this.m_oDoc.DocCatalog.BSIColumns);
			}
		}

		/// <summary>
		/// Gets the columns associated with this annotation or null if the columns argument
		/// is null.
		/// </summary>
		/// <returns>The BSI column data.</returns>
		/// <param name="pColumns">BSI columns.</param>
		public List<string> GetBSIColumnData(BSIColumns pColumns)
		{
			// Returns one string per column in column order; a column whose data slot is past the
			// end or not a string yields "", so the list length always equals the column count.
			if (pColumns == null)
			{
				return null;
			}
			PDFArray pDFArray = this.bmc["BSIColumnData"] as PDFArray;
			if (pDFArray == null)
			{
				return null;
			}
			List<string> list = new List<string>();
			int count = pColumns.Count;
			int length = pDFArray.Length;
			for (int i = 0; i < count; i++)
			{
				BSIColumnItem bSIColumnItem = pColumns[i];
				int index = bSIColumnItem.ᐁ();
				if (index < length)
				{
					PDFString pDFString = pDFArray[index] as PDFString;
					if (pDFString != null)
					{
						PDFTextString pDFTextString = new PDFTextString(pDFString);
						list.Add(pDFTextString.Value);
					}
					else
					{
						list.Add("");
					}
				}
				else
				{
					list.Add("");
				}
			}
			return list;
		}

		/// <summary>
		/// Sets the specified item value for this comment.
		/// </summary>
		/// <param name="pIndex">Index of the data item to assign.</param>
		/// <param name="pData">Data that is the value of this item.</param>
		/// <exception cref="T:System.ArgumentException">
		/// If data is null or if the index is outside the range of the columns.
		/// </exception>
		/// <exception cref="T:System.InvalidOperationException">
		/// If the annotation's document does not have any columns yet.
		/// </exception>
		public void SetBSIColumnData(int pIndex, string pData)
		{
			this.SetBSIColumnData(this.m_oDoc.DocCatalog.BSIColumns, pIndex, pData);
		}

		/// <summary>
		/// Sets the specified item value for this comment.
		/// </summary>
		/// <param name="pColumns">The columns to use to reference the index.</param>
		/// <param name="pIndex">
		/// Index of the data item to assign (relative to the columns).
		/// </param>
		/// <param name="pData">Data that is the value of this item.</param>
		/// <exception cref="T:System.ArgumentException">
		/// If data is null or if the index is outside the range of the columns.
		/// </exception>
		/// <exception cref="T:System.InvalidOperationException">
		/// If the annotation's document does not have any columns yet.
		/// </exception>
		public void SetBSIColumnData(BSIColumns pColumns, int pIndex, string pData)
		{
			if (pData == null)
			{
				throw new ArgumentException(Properties.Resources.ErrMsgDataCannotBeNull);
			}
			if (pColumns == null)
			{
				throw new InvalidOperationException(Properties.Resources.ErrMsgColumnsHaveNotYetBeenCreated);
			}
			int count = pColumns.Count;
			if (pIndex < 0 || pIndex >= count)
			{
				throw new ArgumentException(Properties.Resources.ErrMsgIndexOutOfRange);
			}
			this.Edit();
			PDFArray pDFArray = this.bmc["BSIColumnData"] as PDFArray;
			if (pDFArray == null)
			{
				pDFArray = new PDFArray();
				this.bmc["BSIColumnData"] = pDFArray;
			}
			int length = pDFArray.Length;
			// Pads the column array out to the larger of the requested index and the columns'
			// storage size; the slot actually written is the column's own data index, which can
			// differ from pIndex.
			int num = Math.Max(pIndex, pColumns.ᐁ());
			if (length < num)
			{
				for (int i = length; i < num; i++)
				{
					pDFArray.Add(new PDFString("", PDFStringEncodeEnum.Default));
				}
			}
			// The value is stored at the column's data index, not at pIndex; pIndex only picks the
			// column within pColumns.
			int dataIndex = pColumns[pIndex].ᐁ();
			PDFTextString pDFTextString = new PDFTextString(pData);
			pDFArray[dataIndex] = pDFTextString.Encode();
			this.Rebuild();
		}

		/// <summary>Evaluates all the formula columns and sets their data.</summary>
		public void ProcessBSIColumns()
		{
			// Temporary documents and documents without columns are skipped; the whole pass is
			// also skipped when no column is a formula or has a default value.
			if (this.m_oDoc.IsTemp)
			{
				return;
			}
			BSIColumns bSIColumns = this.m_oDoc.DocCatalog.BSIColumns;
			if (bSIColumns == null)
			{
				return;
			}
			int num = bSIColumns.ᐁ();
			bool flag = true;
			for (int i = 0; i < bSIColumns.Count; i++)
			{
				BSIColumnItem bSIColumnItem = bSIColumns[i];
				if (bSIColumnItem is BSIColumnItemFormula)
				{
					flag = false;
					break;
				}
				if (bSIColumnItem.HasDefaultValue)
				{
					flag = false;
					break;
				}
			}
			if (flag)
			{
				return;
			}
			PDFArray pDFArray = this.bmc["BSIColumnData"] as PDFArray;
			if (pDFArray == null)
			{
				pDFArray = new PDFArray();
				this.bmc["BSIColumnData"] = pDFArray;
			}
			int length = pDFArray.Length;
			// Pads the data array to the columns' storage size so every data index used below
			// exists.
			for (int j = length; j < num; j++)
			{
				pDFArray.Add(new PDFString(string.Empty, PDFStringEncodeEnum.Default));
			}
			for (int k = 0; k < bSIColumns.Count; k++)
			{
				BSIColumnItem bSIColumnItem2 = bSIColumns[k];
				int dataIndex = bSIColumnItem2.ᐁ();
				if (bSIColumnItem2 is BSIColumnItemFormula)
				{
					BSIColumnItemFormula bSIColumnItemFormula = bSIColumnItem2 as BSIColumnItemFormula;
					ExpressionEvaluator evaluator = bSIColumnItemFormula.Evaluator;
					// A formula that failed to parse, or one that throws while evaluating, writes
					// the error text into its slot; missing or non-numeric inputs leave it empty
					// instead.
					if (bSIColumnItemFormula.InvalidExpression)
					{
						pDFArray[dataIndex] = new PDFTextString(Properties.Resources.StrError).Encode();
					}
					else
					{
						try
						{
							Dictionary<string, decimal> dictionary;
							if (this.TryGetFormulaVariables(bSIColumns, pDFArray, evaluator.Variables, out dictionary))
							{
								decimal variable = evaluator.Evaluate(dictionary);
								pDFArray[dataIndex] = new PDFTextString(bSIColumnItemFormula.EncodeNumberForPDF(variable)).Encode();
							}
							else
							{
								pDFArray[dataIndex] = new PDFString(string.Empty, PDFStringEncodeEnum.Default);
							}
						}
						catch (Exception e)
						{
							pDFArray[dataIndex] = new PDFTextString(Properties.Resources.StrError).Encode();
							PDFUtil.Report.Err(e);
						}
					}
				}
				else
				{
					AnnotationMarkup annotationMarkup = this as AnnotationMarkup;
					BSIColumnItemNumber bSIColumnItemNumber = bSIColumnItem2 as BSIColumnItemNumber;
					if (bSIColumnItemNumber != null)
					{
						// Numbers outside the column limits are clamped: with Min 0 and Max 100,
						// "150" becomes "100" and "-5" becomes "0". Text that does not parse is
						// left as it is.
						string value = (pDFArray[dataIndex] as PDFString).Value;
						decimal num2;
						if (!string.IsNullOrEmpty(value) && decimal.TryParse(value, System.Globalization.NumberStyles.Number, PDFUtil.NFI, out num2))
						{
							decimal? num3 = default(decimal?);
							if (bSIColumnItemNumber.HasMin && num2 < bSIColumnItemNumber.Min)
							{
								num3 = new decimal?(bSIColumnItemNumber.Min);
							}
							else
							{
								if (bSIColumnItemNumber.HasMax && num2 > bSIColumnItemNumber.Max)
								{
									num3 = new decimal?(bSIColumnItemNumber.Max);
								}
							}
							if (num3.HasValue)
							{
								pDFArray[dataIndex] = new PDFString(num3.Value.ToString(PDFUtil.NFI), PDFStringEncodeEnum.Default);
							}
						}
					}
					BSIColumnItemChoice bSIColumnItemChoice = bSIColumnItem2 as BSIColumnItemChoice;
					string text;
					if (bSIColumnItemChoice != null && annotationMarkup != null)
					{
						text = bSIColumnItemChoice.GetDefaultValue(annotationMarkup.Subject);
					}
					else
					{
						BSIColumnItemDate bSIColumnItemDate = bSIColumnItem2 as BSIColumnItemDate;
						if (bSIColumnItemDate != null && bSIColumnItemDate.DefaultStyle == BSIColumnItemDate.BSIColumnItemDateDefaultStyle.Current)
						{
							text = BSIColumnItemDate.EncodeDate(DateTime.Now);
						}
						else
						{
							text = bSIColumnItem2.DefaultValue;
						}
					}
					if (!string.IsNullOrEmpty(text))
					{
						string text2 = new PDFTextString(pDFArray[dataIndex] as PDFString).Value;
						// For a choice column that disallows custom text, a value not in the list
						// for this subject counts as empty, so the default replaces it.
						if (bSIColumnItemChoice != null && !bSIColumnItemChoice.AllowCustomText && annotationMarkup != null)
						{
							List<string> list;
							List<string> list2;
							bSIColumnItemChoice.GetItems(annotationMarkup.Subject, out list, out list2);
							if (!list.Contains(text2))
							{
								text2 = string.Empty;
							}
						}
						// A default only fills an empty slot; values already entered are never
						// overwritten.
						if (string.IsNullOrEmpty(text2))
						{
							pDFArray[dataIndex] = new PDFTextString(text).Encode();
						}
					}
				}
			}
		}

		/// <summary>
		/// Resolves each formula variable once: first by column name, then by measurement name.
		/// Returns false as soon as a value cannot be read, so the formula is left empty.
		/// </summary>
		private bool TryGetFormulaVariables(BSIColumns pColumns, PDFArray pData, List<string> pVariables, out Dictionary<string, decimal> pValues)
		{
			pValues = new Dictionary<string, decimal>();
			foreach (string variable in pVariables)
			{
				if (!pValues.ContainsKey(variable))
				{
					bool flag = false;
					for (int i = 0; i < pColumns.Count; i++)
					{
						BSIColumnItem bSIColumnItem = pColumns[i];
						if (bSIColumnItem.Name == variable)
						{
							PDFString pDFString = pData[bSIColumnItem.ᐁ()] as PDFString;
							if (pDFString != null)
							{
								decimal num = new decimal(0);
								BSIColumnItemChoice bSIColumnItemChoice = bSIColumnItem as BSIColumnItemChoice;
								if (bSIColumnItemChoice != null)
								{
									if (!bSIColumnItemChoice.TryGetNumber(pDFString.Value, out num))
									{
										return false;
									}
									flag = true;
								}
								else
								{
									// An empty column value counts as 0, so a blank input does not
									// block the formula.
									if (string.IsNullOrEmpty(pDFString.Value))
									{
										num = new decimal(0);
										flag = true;
									}
									else
									{
										if (!BSIColumnItemNumeric.TryParse(pDFString.Value, out num))
										{
											return false;
										}
										flag = true;
									}
								}
								if (flag)
								{
									pValues.Add(variable, num);
									break;
								}
							}
						}
					}
					if (!flag)
					{
						string unit = null;
						float value = 0f;
						int num2 = 0;
						string measureName = variable;
						if (measureName != null)
						{
							if (!(measureName == "Measurement"))
							{
								if (!(measureName == "Length"))
								{
									if (!(measureName == "Area"))
									{
										if (!(measureName == "Volume"))
										{
											if (measureName == "Count")
											{
												MarkupData.GetMeasureCount(this, out unit, out value, out num2);
											}
										}
										else
										{
											MarkupData.GetMeasureVolume(this, out unit, out value, out num2);
										}
									}
									else
									{
										MarkupData.GetMeasureArea(this, out unit, out value, out num2);
									}
								}
								else
								{
									MarkupData.GetMeasureLength(this, out unit, out value, out num2);
								}
							}
							else
							{
								MarkupData.GetMeasure(this, out unit, out value, out num2);
							}
						}
						// Measurement values are rounded to the precision reported with them; for
						// example 12.3456 with precision 2 gives 12.35. No unit means no
						// measurement, which fails the lookup.
						if (unit != null)
						{
							decimal num3 = Math.Round((decimal)value, num2);
							pValues.Add(variable, num3);
						}
						else
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		internal virtual void DeleteAllChildren()
		{
		}

		/// <summary>
		/// This will remove the annotation from its current group: will ungroup if only two
		/// members; will change the primary's group data, etc.  If two annotations are
		/// grouped; they will become separate.
		/// </summary>
		/// <returns>The item from group.</returns>
		/// <param name="pAnnMarkup">The annotation to remove from a group.</param>
		public static AnnotationMarkup DeleteItemFromGroup(AnnotationMarkup pAnnMarkup)
		{
			// Works from the group's parent, whether the parent itself or a child is passed; null
			// is returned when the annotation is not grouped.
			AnnotationMarkup annotationMarkup = null;
			if (pAnnMarkup.IsGroupedParent)
			{
				annotationMarkup = pAnnMarkup;
			}
			else
			{
				annotationMarkup = (pAnnMarkup.GroupParent as AnnotationMarkup);
			}
			if (annotationMarkup == null)
			{
				return null;
			}
			AnnotationMarkup result = null;
			List<AnnotationMarkup> groupChildren = annotationMarkup.GroupChildren;
			int count = groupChildren.Count;
			if (count == 0)
			{
				return null;
			}
			// A group of a parent with one child dissolves entirely when either member is removed;
			// the return value is the annotation that remains.
			if (count == 1)
			{
				if (pAnnMarkup == annotationMarkup)
				{
					result = groupChildren[0];
					annotationMarkup.UngroupAnnotations();
				}
				else
				{
					List<Annotation> list = new List<Annotation>();
					list.Add(annotationMarkup);
					list.Add(pAnnMarkup);
					result = annotationMarkup;
					annotationMarkup.GroupChildren.Clear();
					annotationMarkup.GroupNesting = null;
					annotationMarkup.Edit();
					annotationMarkup.GroupRotation = 0f;
					annotationMarkup.Rebuild();
					result.Document.Documents.ᐂ(list);
				}
			}
			else
			{
				// Removing the parent promotes the first child: it takes over the nesting data and
				// parent role, the other children are re-attached to it, and the old group
				// rotation is carried over.
				if (annotationMarkup == pAnnMarkup)
				{
					float groupRotation = pAnnMarkup.GroupRotation;
					annotationMarkup = groupChildren[0];
					annotationMarkup.ᐈ();
					annotationMarkup.Edit();
					if (pAnnMarkup.GroupNesting != null)
					{
						annotationMarkup.GroupNesting = pAnnMarkup.GroupNesting;
						pAnnMarkup.GroupNesting = null;
						annotationMarkup.GroupNesting.RemoveChild(pAnnMarkup);
						annotationMarkup.GroupNesting.TrimGroupNodes(null);
					}
					annotationMarkup.Rebuild();
					// Re-attaching children runs inside a batch update so it is applied as one
					// change.
					annotationMarkup.BeginBatchUpdate();
					for (int i = 0; i < groupChildren.Count; i++)
					{
						groupChildren[i].ᐃ(annotationMarkup);
					}
					annotationMarkup.EndBatchUpdate();
					annotationMarkup.Edit();
					annotationMarkup.ᐁ(groupRotation);
					annotationMarkup.Rebuild();
				}
				else
				{
					annotationMarkup.Edit();
					annotationMarkup.GroupChildren.Remove(pAnnMarkup);
					if (annotationMarkup.GroupNesting != null)
					{
						annotationMarkup.GroupNesting.RemoveChild(pAnnMarkup);
						annotationMarkup.GroupNesting.TrimGroupNodes(null);
					}
					annotationMarkup.Rebuild();
				}
				result = annotationMarkup;
				annotationMarkup.DefineControlPoints(annotationMarkup.ControlPointData, true);
			}
			// The removed annotation is deleted from its page in every grouping case handled
			// above.
			pAnnMarkup.Page.DeleteAnnotation(pAnnMarkup);
			return result;
		}

		/// <summary>
		/// Group the markup annotations in the list and create an associated
		/// GroupNestingItem that describes the group formed.  Must be more than one
		/// annotation, and can only group <see cref="T:DradeZa.Annotations.AnnotationMarkup" />
		/// -based subtypes.
		/// </summary>
		/// <param name="pAnnotations">Annotations.</param>
		public static void GroupAnnotations(List<Annotation> pAnnotations)
		{
			if (pAnnotations.Count > 1)
			{
				AnnotationMarkup annotationMarkup = null;
				List<AnnotationMarkup> list = new List<AnnotationMarkup>();
				string text = ((AnnotationMarkup)pAnnotations[0]).Subject;
				// Every item is cast to AnnotationMarkup, so a list with any other annotation type
				// throws; CanGroup checks this beforehand.
				foreach (AnnotationMarkup annotationMarkup2 in pAnnotations)
				{
					if (annotationMarkup2.IsGroupedParent)
					{
						bool flag = false;
						for (int i = 0; i < list.Count; i++)
						{
							// Existing group parents are kept ordered by child count, largest
							// first, so the biggest existing group becomes the new parent.
							if (annotationMarkup2.GroupChildren.Count > list[i].GroupChildren.Count)
							{
								list.Insert(i, annotationMarkup2);
								flag = true;
								break;
							}
						}
						if (!flag)
						{
							list.Add(annotationMarkup2);
						}
					}
					// The shared subject is kept only while all members agree; one difference
					// clears it for good.
					if (!(text == "") && !annotationMarkup2.Subject.Equals(text))
					{
						text = "";
					}
				}
				if (list.Count > 0)
				{
					annotationMarkup = list[0];
				}
				if (annotationMarkup == null)
				{
					annotationMarkup = (pAnnotations[0] as AnnotationMarkup);
				}
				if (annotationMarkup != null)
				{
					annotationMarkup.Document.ᐁ(1.6f);
					annotationMarkup.Page.BringToFront(pAnnotations, false);
					annotationMarkup.Edit();
					annotationMarkup.BeginBatchUpdate();
					GroupNestingNode groupNestingNode;
					// A single existing group is extended in place; several groups are nested as
					// children of a new node.
					if (list.Count == 1)
					{
						groupNestingNode = annotationMarkup.GroupNesting;
					}
					else
					{
						groupNestingNode = new GroupNestingNode();
						for (int j = 0; j < list.Count; j++)
						{
							groupNestingNode.AddChild(list[j].GroupNesting);
						}
					}
					if (!annotationMarkup.IsGrouped)
					{
						groupNestingNode.AddChild(annotationMarkup);
					}
					foreach (Annotation annotation in pAnnotations)
					{
						if (annotation != annotationMarkup)
						{
							AnnotationMarkup annotationMarkup3 = annotation as AnnotationMarkup;
							if (annotationMarkup3 != null)
							{
								if (!annotationMarkup3.IsGrouped)
								{
									groupNestingNode.AddChild(annotationMarkup3);
								}
								annotationMarkup3.ᐃ(annotationMarkup);
							}
						}
					}
					// The default group subject is replaced only when every member had the same
					// subject.
					if (text != "" && groupNestingNode.NodeSubject == Properties.Resources.MsgSubjectGroup)
					{
						groupNestingNode.NodeSubject = text;
					}
					annotationMarkup.GroupNesting = groupNestingNode;
					annotationMarkup.Rebuild();
					annotationMarkup.EndBatchUpdate();
					annotationMarkup.DefineControlPoints(annotationMarkup.ControlPointData, true);
					annotationMarkup.Document.Documents.ᐈ(annotationMarkup);
				}
			}
		}

		/// <summary>Determines if the list annotations only contain a single grouped parent and its children.</summary>
		/// <returns><c>true</c> if is group only; otherwise, <c>false</c>.</returns>
		/// <param name="pAnnotations">A list of annotations.</param>
		/// <param name="pPrimary">the grouped primary.</param>
		/// <param name="pChildren">the list of children in the grouped parent.</param>
		public static bool IsGroupOnly(List<Annotation> pAnnotations, out Annotation pPrimary, out List<AnnotationMarkup> pChildren)
		{
			if (pAnnotations == null || pAnnotations.Count == 0)
			{
				pPrimary = null;
				pChildren = null;
				return false;
			}
			pPrimary = pAnnotations[0];
			pChildren = null;
			AnnotationMarkup annotationMarkup = pPrimary as AnnotationMarkup;
			if (annotationMarkup != null)
			{
				pChildren = annotationMarkup.GroupChildren;
				if (pChildren.Count == 0)
				{
					AnnotationMarkup annotationMarkup2 = annotationMarkup.GroupParent as AnnotationMarkup;
					if (annotationMarkup2 != null)
					{
						pPrimary = annotationMarkup2;
						pChildren = annotationMarkup2.GroupChildren;
					}
				}
			}
			if (pChildren == null)
			{
				pChildren = new List<AnnotationMarkup>();
			}
			// True only when the set is exactly the parent plus all its children; for example a
			// parent with 3 children needs 4 items.
			return pChildren.Count > 0 && pChildren.Count + 1 == pAnnotations.Count;
		}

		/// <summary>Determines if the hashset only contains a single grouped parent and its children.</summary>
		/// <returns><c>true</c> if is group only; otherwise, <c>false</c>.</returns>
		/// <param name="pAnnotations">A set of annotations.</param>
		/// <param name="pPrimary">the grouped primary.</param>
		/// <param name="pChildren">the list of children in the grouped parent.</param>
		public static bool IsGroupOnly(HashSet<Annotation> pAnnotations, out Annotation pPrimary, out List<AnnotationMarkup> pChildren)
		{
			pPrimary = null;
			pChildren = null;
			if (pAnnotations == null || pAnnotations.Count == 0)
			{
				return false;
			}
			// Only the first grouped parent found is used; any other parent in the set makes the
			// count check fail.
			foreach (Annotation annotation in pAnnotations)
			{
				if (annotation.IsGroupedParent)
				{
					AnnotationMarkup annotationMarkup = annotation as AnnotationMarkup;
					if (annotationMarkup == null)
					{
						break;
					}
					pPrimary = annotationMarkup;
					pChildren = annotationMarkup.GroupChildren;
					break;
				}
			}
			if (pPrimary == null)
			{
				return false;
			}
			return pChildren.Count > 0 && pChildren.Count + 1 == pAnnotations.Count;
		}

		/// <summary>Determines if the provided list of annotations can be grouped.</summary>
		/// <returns><c>true</c> if can group the specified pAnnotations; otherwise, <c>false</c>.</returns>
		/// <param name="pAnnotations">A list of annotations.</param>
		/// <remarks>
		/// both annotations are markup, if they have 3d annotations or views they match,
		/// and they are on the same page.
		/// </remarks>
		public static bool CanGroup(List<Annotation> pAnnotations)
		{
			// All items must be markups on the first item's page with the same 3D annotation and
			// view as the first item.
			if (pAnnotations.Count == 0)
			{
				return false;
			}
			Page page = pAnnotations[0].Page;
			Annotation3D annotation3D = null;
			View3D view3D = null;
			if (pAnnotations[0] is AnnotationMarkup)
			{
				annotation3D = (pAnnotations[0] as AnnotationMarkup).Annotation3D;
				if (annotation3D != null)
				{
					view3D = (pAnnotations[0] as AnnotationMarkup).View3D;
				}
			}
			using (List<Annotation>.Enumerator enumerator = pAnnotations.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Annotation current = enumerator.Current;
					if (current.Page != page)
					{
						return false;
					}
					AnnotationMarkup annotationMarkup = current as AnnotationMarkup;
					if (annotationMarkup == null)
					{
						return false;
					}
					if (annotationMarkup.Annotation3D != annotation3D || annotationMarkup.View3D != view3D)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Gets the parent <see cref="T:DradeZa.Page" />.  It is possible that this method will
		/// return <c>null</c> if this annotation is not contained in a page object.
		/// </summary>
		/// <returns>The page.</returns>
		public Page Page
		{
			get
			{
				return this.m_oPage;
			}
		}

		internal void SetPage(Page pPage)
		{
			this.m_oPage = pPage;
		}

		/// <summary>Gets a value indicating whether this instance has action/trigger data (AA).</summary>
		/// <value><c>true</c> if has AA; otherwise, <c>false</c>.</value>
		public bool HasAA
		{
			get
			{
				return this.bmc.ᐁ("AA");
			}
		}

		/// <summary>Clears the action/trigger data associated with this instance.</summary>
		public void AAClear()
		{
			// The action data is handed to the document before the key is removed, so the order
			// matters.
			if (this.bmc.ᐁ("AA"))
			{
				this.m_oDoc.ᐁ(this.bmc);
				this.bmc.Remove("AA");
			}
		}

		/// <summary>Gets the control point for the bottom left.</summary>
		/// <value>The control point data lower left.</value>
		public ControlPoint ControlPointLowerLeft
		{
			get
			{
				return this.ControlPointData.ControlPointLowerLeft;
			}
		}

		/// <summary>Gets the control point data for the upper right.</summary>
		/// <value>The control point data upper right.</value>
		public ControlPoint ControlPointUpperRight
		{
			get
			{
				return this.ControlPointData.ControlPointUpperRight;
			}
		}

		/// <summary>Gets the control point data for the lower right.</summary>
		/// <value>The control point data lower right.</value>
		public ControlPoint ControlPointLowerRight
		{
			get
			{
				return this.ControlPointData.ControlPointLowerRight;
			}
		}

		/// <summary>Gets the control point data for the upper left.</summary>
		/// <value>The control point data upper left.</value>
		public ControlPoint ControlPointUpperLeft
		{
			get
			{
				return this.ControlPointData.ControlPointUpperLeft;
			}
		}

		/// <summary>Gets the control point for the middle left.</summary>
		/// <value>The control point data for the middle left.</value>
		public ControlPoint ControlPointStretchLeft
		{
			get
			{
				return this.ControlPointData.ControlPointStretchLeft;
			}
		}

		/// <summary>Gets the control point for the middle right.</summary>
		/// <value>The control point data for the the middle right.</value>
		public ControlPoint ControlPointStretchRight
		{
			get
			{
				return this.ControlPointData.ControlPointStretchRight;
			}
		}

		/// <summary>Gets the control point for the middle top.</summary>
		/// <value>The control point data middle top.</value>
		public ControlPoint ControlPointStretchTop
		{
			get
			{
				return this.ControlPointData.ControlPointStretchTop;
			}
		}

		/// <summary>Gets the control pointier for the middle bottom.</summary>
		/// <value>The control point data for the middle bottom.</value>
		public ControlPoint ControlPointStretchBottom
		{
			get
			{
				return this.ControlPointData.ControlPointStretchBottom;
			}
		}

		/// <summary>Gets the control point for rotation.</summary>
		/// <value>The control point for rotation.</value>
		public ControlPoint ControlPointRotation
		{
			get
			{
				return this.ControlPointData.ControlPointRotation;
			}
		}

		/// <summary>Gets the control point for group rotation.</summary>
		/// <value>The control point group rotation.</value>
		public ControlPoint ControlPointRotationGroup
		{
			get
			{
				if (this.ControlPointData.ControlPointsGroup == null)
				{
					return null;
				}
				// The group rotation handle is the fifth group point; any other point count means
				// there is none.
				if (this.ControlPointData.ControlPointsGroup.Count != 5)
				{
					return null;
				}
				return this.ControlPointData.ControlPointsGroup[4];
			}
		}

		/// <summary>
		/// Gets or sets the anchor point control.  Set makes no change unless the control
		/// belongs to the control data of this.
		/// </summary>
		/// <value>The control point anchor.</value>
		public ControlPoint ControlPointAnchor
		{
			get
			{
				return this.ControlPointData.AnchorPoint;
			}
			set
			{
				// ControlPointsGroup may be null, in which case only the normal points are
				// considered.
				if (this.ControlPointData.ControlPoints.Contains(value) || (this.ControlPointData.ControlPointsGroup != null && this.ControlPointData.ControlPointsGroup.Contains(value)))
				{
					this.ControlPointData.AnchorPoint = value;
				}
			}
		}

		/// <summary>Gets the control points.</summary>
		/// <value>The control points.</value>
		public List<ControlPoint> ControlPoints
		{
			get
			{
				return this.ControlPointData.ControlPoints;
			}
		}

		/// <summary>Gets the control points group.</summary>
		/// <value>the control points group.</value>
		public List<ControlPoint> ControlPointsGroup
		{
			get
			{
				return this.ControlPointData.ControlPointsGroup;
			}
		}
	}
}
