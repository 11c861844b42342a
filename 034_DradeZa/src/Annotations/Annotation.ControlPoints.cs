using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Core.Graphics;
using DradeZa.Actions;
using DradeZa.Columns;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Util;

using DateTime = System.DateTime;
using Decimal = System.Decimal;
using Exception = System.Exception;
using Single = System.Single;
using Int32 = System.Int32;
using StringComparison = System.StringComparison;
using Type = System.Type;

using DradeZa.Measurement;

namespace DradeZa.Annotations
{
    /// <summary>
    /// This is an abstract super class for all markup and non-markup annotations
    /// </summary>
    public partial class Annotation : DocObject, IPDFRichTextHost
    {
        private List<Fonts.PDFFont> LoadFontsHelper(DocObject pObject, HashSet<int> pVisitedXrefs)
        {
            List<Fonts.PDFFont> list = new List<Fonts.PDFFont>();
            // Collects the fonts named in this object's font resources, then walks its form
            // XObjects and adds their fonts too. pVisitedXrefs holds the xref indices already
            // walked, so a form that is reached twice, or that refers back to itself, is read only
            // once and the recursion ends.
            PDFDictionary fonts = pObject.GetResources(RES_KEY_FONT);

            // Mark this object before looking at its children, so that a child pointing back to it
            // is seen as already visited.
            pVisitedXrefs.Add(pObject.PDFXRefPtr.Index);

            if (fonts != null)
            {
                // The keys are copied into a list first, so the loop runs over a fixed set of keys
                // even while fonts are loaded from the same resources.
                foreach (string key in new List<string>(fonts.GetKeys()))
                {
					// Keys that give no font are skipped. The result holds only the fonts that
					// loaded.
					Fonts.PDFFont pdfFont = m_oDoc.FontCatalog.Load(pObject, key, false, false);
					if (pdfFont != null)
					{
						list.Add(pdfFont);
					}
                }
            }

            PDFDictionary xObject = pObject.GetResources(RES_KEY_XOBJECT);
            if (xObject != null)
            {
                foreach (string key in new List<string>(xObject.GetKeys()))
                {
                    // Only stream entries can be form objects. Any other kind of XObject resource
                    // is skipped.
                    PDFStream resource = pObject.GetResource(RES_KEY_XOBJECT, key) as PDFStream;
					if (resource != null)
					{
						FormObject formObj = new FormObject(pObject, resource);
						// Forms that inherit their resources from the parent are not walked,
						// because their fonts come from resources already read at this level.
						if(!formObj.IsResourcesInherited && !pVisitedXrefs.Contains(formObj.PDFXRefPtr.Index))
						    list.AddRange(LoadFontsHelper(formObj, pVisitedXrefs));
					}
                }
            }
            return list;
        }
        internal void LoadFonts(AppearanceStream pAppearanceStream)
        {
            if (pAppearanceStream != null)
            {
                // Fonts are read from the inner form object when there is one, and from the outer
                // form otherwise.
                FormObject stream = pAppearanceStream.InnerFormObject != null ? pAppearanceStream.InnerFormObject : pAppearanceStream.FormObject;

				if (m_oFonts == null)
				{
					m_oFonts = new Dictionary<AppearanceStream, List<Fonts.PDFFont>>();
				}

				// There is one font list per appearance stream. Loading the same stream again
				// replaces its earlier list, and every walk starts with an empty visited set.
				m_oFonts[pAppearanceStream] = LoadFontsHelper(stream, new HashSet<int>());
			}
        }

        /// <summary>
        /// If true, forces the rich text to be centered on the page, even if it is a smart object
        /// </summary>
        public virtual bool RichTextForceCenterJustify { get { return false; } }

        public string SubType
        {
            get {
                // When the subtype entry is missing or is not a name, the result is null.
                PDFName n = m_oDict[KEY_SUBTYPE] as PDFName;
                return (n == null) ? null : n.Value;
            }
        }

        /** Properties supported by the annotation */
        public virtual AnnotationPropertyEnu SupportedProperties
        {
            get { return AnnotationPropertyEnu.None; }
        }

        /// <summary>
        /// Returns true if simple selections (clicks on annotation) are supported.
        /// </summary>
        public virtual bool AllowSimpleSelection { get { return false; } }

        /// <summary>
        /// True if AP data is included in FDF.
        /// </summary>
        public virtual bool FDFIncludeAPData { get { return false; } }

        /// <summary>
        /// Determines the state of the annotation during tablet pressure events. (i.e. off, pressed, hover)
        /// </summary>
        public ActivationStateEnu ActivationState { get { return m_eActivationState; } }

        public virtual bool CanFocus { get { return false; } }

        internal void EnsureControlPointsLoaded()
        {
            // Builds the control points only once. DefineControlPoints is called with pResetAnchor
            // set to true, so a newly built set never starts with an anchor left over from before.
            if (m_oPrivate_ControlPointData == null)
            {
                m_oPrivate_ControlPointData = new ControlPointData(this);
                DefineControlPoints(m_oPrivate_ControlPointData, true);
            }
        }

        /** Only used internally. Provides direct access to ControlPointData instead of calling the sub method. */
        public ControlPointData ControlPointData {
            get
            {
                // This does the same lazy build as EnsureControlPointsLoaded. The first read
                // creates the data, and later reads return the cached instance until
                // ControlPointDataRelease clears it.
                if (m_oPrivate_ControlPointData == null)
                {
                    m_oPrivate_ControlPointData = new ControlPointData(this);
                    DefineControlPoints(m_oPrivate_ControlPointData, true);
                }
                return m_oPrivate_ControlPointData;
            }
        }

		internal TriggerAnnotation Trigger
		{
			get
			{
				// The trigger is built once, from the additional-actions entry and the separate
				// "A" click entry, and is then cached. Later changes to the dictionary reach it
				// only through the action setters below.
				if (m_oPrivate_Trigger == null)
				{
					PDFObject aa = m_oDict[KEY_AA];
					m_oPrivate_Trigger = new TriggerAnnotation(m_oDoc, aa, this);

                    PDFObject click = m_oDict["A"];
                    m_oPrivate_Trigger.SetClickAction(click);
                    // This hook runs after both the additional actions and the click action are in
                    // place, so an override sees the complete trigger.
                    PostTriggerLoad(m_oPrivate_Trigger);
				}
				return m_oPrivate_Trigger;
			}
		}

        internal virtual void PostTriggerLoad(TriggerAnnotation pTrigger)
        {
            
        }

        /** Releases the control point data, if it was loaded */
        protected virtual void ControlPointDataRelease()
        {
            // The data is disposed and the field is cleared, so the next access to
            // ControlPointData builds a fresh set.
            if (m_oPrivate_ControlPointData != null)
            {
                m_oPrivate_ControlPointData.Dispose();
                m_oPrivate_ControlPointData = null;
            }
        }

        /// <summary>
        /// Returns true if there are no up/down or hover states, i.e. only 1 A.S.
        /// </summary>
        public bool IsSimpleAppearance
        {
            get {
                // Reading this property builds the appearance stream manager if it has not been
                // built yet.
                return !this.AppearanceStreamManager.HasDownGroup &&
                    !this.AppearanceStreamManager.HasRolloverGroup;
            }
        }

        /** 
         *  Gets the appearance stream manager. If not already defined, it will be created.
         * 
         *  NEVER access m_oPrivate_AppearanceStreamManager directly. If you do it will fail 
         *  on certain operations since you will bypass the loading internals in this
         *  function
         */
        internal AppearanceStreamManager AppearanceStreamManager
        {
            get
            {
                if (m_oPrivate_AppearanceStreamManager == null)
                {
                    // The field is assigned before RebuildAppearanceStreamManager runs. A rebuild
                    // that reads this property again then gets this instance and does not recurse.
                    m_oPrivate_AppearanceStreamManager = new AppearanceStreamManager();
                    RebuildAppearanceStreamManager();
                }

                return m_oPrivate_AppearanceStreamManager;
            }
        }

        /** Removes all appearance streams from the manager and releases it */
        protected void ReleaseAppearanceStreamManager()
        {
            // The streams are removed before the reference is dropped. The next access then
            // creates a new manager and rebuilds it from the dictionary.
            m_oPrivate_AppearanceStreamManager?.RemoveAll();
            m_oPrivate_AppearanceStreamManager = null;
        }

        /// <summary>
        /// Allows batch editing of annotations to be performed easily, while only requiring one layer of 
        /// undo and the bare minimum of markup rebuilding operations during batch editing.
        /// 
        /// Can be used for 2 to many property changes, new vertex point insertion, moves/COPYS &
        /// resizing when resizing was be previewed without resizing the actual annotations.
        /// 
        /// -Use BeginBatchUpdate when an editing operation is being started or about to be performed.
        /// -Use EndBatchUpdate when the editing operation has been FINISHED.
        /// 
        /// </summary>
        public void BeginBatchUpdate()
        {
            BatchUpdating = true;
        }

        /// <summary>
        /// Allows batch editing of annotations to be performed easily, while only requiring one layer of 
        /// undo and the bare minimum of markup rebuilding operations during batch editing.
        /// 
        /// Can be used for 2 to many property changes, new vertex point insertion, moves/COPYS &
        /// resizing when resizing was be previewed without resizing the actual annotations.
        /// 
        /// -Use BeginBatchUpdate when an editing operation is being started or about to be performed.
        /// -Use EndBatchUpdate when the editing operation has been FINISHED.
        /// 
        /// </summary>
        public void EndBatchUpdate()
        {
            BatchUpdating = false;
        }

        /** Gets/sets the action associated with this annotation as a result of a normal mouse click */
        public AAction ActionClick
        {
            get { return Trigger.GetClickAction(); }
            set
            {
                // An action with no xref cannot be stored as a reference, so the "A" entry is
                // removed. The trigger is still given the value, which means the in-memory click
                // action and the stored entry can differ.
                if(value == null || value.PDFXRefPtr == null)
                    m_oDict.Remove("A");
                else
                    m_oDict["A"] = value.PDFXRefPtr;

                Trigger.SetClickAction(value);
            }
        }

        /** Gets/sets the action associated with this annotation when the mouse button is down */
        public AAction ActionMouseDown
        {
            get { return Trigger.GetMouseDownAction(); }
            set { Trigger.SetMouseDownAction(value); }
        }

        /** Gets/sets the action associated with this annotation when the mouse cursor enters it */
        public AAction ActionMouseEnter
        {
            get { return Trigger.GetMouseEnterAction(); }
            set { Trigger.SetMouseEnterAction(value); }
        }

        /** Gets/sets the action associated with this annotation when the mouse cursor exits it */
        public AAction ActionMouseExit
        {
            get { return Trigger.GetMouseExitAction(); }
            set { Trigger.SetMouseExitAction(value); }
        }

        /** Gets/sets the action that should be taken when this annotation receives focus */
        public AAction ActionOnFocus
        {
            get { return Trigger.GetOnFocusAction(); }
            set { Trigger.SetOnFocusAction(value); }
        }

        /** Gets/sets the action that should be taken when this annotation loses focus */
        public AAction ActionOnBlur
        {
            get { return Trigger.GetOnBlurAction(); }
            set { Trigger.SetOnBlurAction(value); }
        }

        /// <summary>
        /// The document's custom columns as they were before a change of them, set while the
        /// annotation is rebuilt after the change: a markup's label then takes its column references
        /// over to the columns as they are now. Null otherwise.
        /// </summary>
        public List<BSIColumnItem> PrevBsiColumnItems { get; set; }

        /** gets the BSI column data as strings, NULL if there are no columns at all */
        public List<string> BSIColumnData
        {
            // When the document catalog is null, the columns passed on are null and the result is
            // null.
            get { return GetBSIColumnData(m_oDoc.DocCatalog?.BSIColumns); }
        }
        public List<string> GetBSIColumnData(BSIColumns pColumns)
        {
            // A null result means either that no columns are defined or that this annotation has
            // no column data array. It is different from a list of empty strings.
            if (pColumns == null)
                return null;

            PDFArray dataArray = m_oDict[KEY_BSICOLUMNDATA] as PDFArray;
            if (dataArray == null)
                return null;

            // The result has exactly one entry per column, in column order. RealIndex picks the
            // slot in the stored array, so the list index and the storage index can differ.
            List<string> ret = new List<string>();
            int count = pColumns.Count;
            int dataLength = dataArray.Length;
            for (int i = 0; i < count; i++)
            {
                BSIColumnItem current = pColumns[i];
                int idx = current.RealIndex;
                // Slots past the end of the stored array, and slots that do not hold a string,
                // both read as "".
                if (idx < dataLength)
                {
                    PDFString pStr = dataArray[idx] as PDFString;
                    if(pStr != null)
                    {
                        PDFTextString text = new PDFTextString(pStr);
                        ret.Add(text.Value);
                    }
                    else
                        ret.Add("");
                }
                else
                {
                    ret.Add("");
                }
            }

            return ret;
        }

        /** sets the BSI column data (as a string), does not check for illegal characters */
        public void SetBSIColumnData(int pIndex, string pData)
        {
            SetBSIColumnData(m_oDoc.DocCatalog.BSIColumns, pIndex, pData);
        }
        public void SetBSIColumnData(BSIColumns pColumns, int pIndex, string pData)
        {
            // Validation happens before Edit, so a rejected call leaves the annotation unedited.
            if (pData == null)
                throw new ArgumentException(Resources.ErrMsgDataCannotBeNull);

            if (pColumns == null)
                throw new InvalidOperationException(Resources.ErrMsgColumnsHaveNotYetBeenCreated);

            int columnsCount = pColumns.Count;
            if (pIndex < 0 || pIndex >= columnsCount)
                throw new ArgumentException(Resources.ErrMsgIndexOutOfRange);

            // The order is Edit, then write, then Rebuild. The change is made inside an edit, and
            // the appearance is regenerated from the new value.
            Edit();
            SetBSIColumnDataUnsafe(pColumns, pIndex, pData);
            Rebuild();
        }

        /// <summary>
        /// Sets the BSI column data as the three-argument form does; with pReformatMeasure the
        /// measurement is then formatted again and rebuilt, so a label that shows the column's
        /// value shows the new one.
        /// </summary>
        public void SetBSIColumnData(BSIColumns pColumns, int pIndex, string pData, bool pReformatMeasure)
        {
            SetBSIColumnData(pColumns, pIndex, pData);
            if (pReformatMeasure)
                EditReformatMeasureRebuild();
        }

        internal void SetBSIColumnDataUnsafe(int pIndex, string pData)
        {
            SetBSIColumnDataUnsafe(m_oDoc.DocCatalog.BSIColumns, pIndex, pData);
        }

        /// <summary>
        /// This performs no range check and no Edit or Rebuild. Callers must already be in an edit
        /// and must pass an index that is valid for pColumns.
        /// </summary>
        internal void SetBSIColumnDataUnsafe(BSIColumns pColumns, int pIndex, string pData)
        {
            PDFArray dataArray = m_oDict[KEY_BSICOLUMNDATA] as PDFArray;
            if (dataArray == null)
            {
                dataArray = new PDFArray();
                m_oDict[KEY_BSICOLUMNDATA] = dataArray;
            }

            int currentDataCount = dataArray.Length;
            // The array is padded to at least the number of stored columns, RealCount, and to at
            // least pIndex. New slots are filled with empty strings. For example, with 2 stored
            // slots and RealCount 5, three "" entries are appended.
            int columnCount = Math.Max(pIndex, pColumns.RealCount);

            if (currentDataCount < columnCount)
            {
                for (int i = currentDataCount; i < columnCount; i++)
                {
                    dataArray.Add(new PDFString("", 0));
                }
            }

            // The write goes to the column's storage slot, found through RealIndex, not to pIndex.
            int idx = pColumns[pIndex].RealIndex;
            PDFTextString text = new PDFTextString(pData);
            dataArray[idx] = text.Encode();
        }

        /** This will apply any BSI columns that are formulas / choices to annotation column data */
        public void ProcessBSIColumns()
        {
            // Temporary documents never get computed or default column values.
            if (m_oDoc.IsTemp)
                return;

            BSIColumns columns = m_oDoc.DocCatalog.BSIColumns;
            if (columns == null)
                return;

            // RealCount sizes the storage array. Count is the number of columns looped over below.
            int count = columns.RealCount;

            // check if there are any columns we actually need to process
            bool foundCols = true;
            for(int i = 0; i < columns.Count; i++)
            {
                BSIColumnItem item = columns[i];
                // Processing is needed only if at least one column is a formula or has a default
                // value. Clamping number columns on its own does not force a pass.
                if (item is BSIColumnItemFormula || item.HasDefaultValue)
                {
                    foundCols = false;
                    break;
                }
            }

            // if we don't actually have any cols to process, just bail out now
            if (foundCols)
                return;

            // warning, we won't be wrapped under an edit when we call this function,
            // but that's a-okay since if need be we'll create an extremely temporary
            // copy of the dict (i.e. don't try to edit stuff)
            PDFArray arr = m_oDict[KEY_BSICOLUMNDATA] as PDFArray;
            if (arr == null)
            {
                // if there's no data yet, just create the string entries
                arr = new PDFArray();
                // This runs without an Edit, so the array is created and padded directly in the
                // dictionary.
                m_oDict[KEY_BSICOLUMNDATA] = arr;
            }

            // ensure we have the right number of columns
            for (int i = arr.Length; i < count; i++)
                arr.Add(new PDFString(string.Empty, 0));

            // check which columns we need to process
            for (int i = 0; i < columns.Count; i++)
            {
                BSIColumnItem item = columns[i];
                int idx = item.RealIndex;
                if (item is BSIColumnItemFormula)
                {
                    BSIColumnItemFormula column = (BSIColumnItemFormula)item;
                    ExpressionEvaluator eval = column.Evaluator;
                    // A formula that failed to parse is written as the error text instead of being
                    // evaluated.
                    if (column.InvalidExpression)
                    {
                        // set the col as an error
                        arr[idx] = new PDFTextString(Resources.StrError).Encode();
                    }
                    else
                    {
                        try
                        {
                            Dictionary<string, Decimal> variables;
                            // Every variable must resolve, either to a column value or to a
                            // measurement. If any one cannot, the cell is left blank instead of
                            // being computed from partial input.
                            if (TryGetVariableHash(columns, arr, eval.Variables, out variables))
                            {
                                decimal value = eval.Evaluate(variables);

                                // set the col as the eval'd value
                                arr[idx] = new PDFTextString(column.EncodeNumberForPDF(value)).Encode();
                            }
                            else
                            {
                                // a variable value could not be obtained, use the default
                                arr[idx] = new PDFString(string.Empty, 0);
                            }
                        }
                        catch (Exception ex)
                        {
                            // something bad, set to error
                            arr[idx] = new PDFTextString(Resources.StrError).Encode();
                            // Any exception thrown during evaluation turns into the error text in
                            // the cell and is reported. Other columns are still processed.
                            PDFUtil.Report.Err(ex);
                        }
                    }
                }
                else
                {
                    // calling GetDefaultValue if a markup subject isn't applicable allows defaults to 
                    //      be applied REGARDLESS of subject, instead of only checking subject / re-applying it every edit
                    AnnotationMarkup markup = this as AnnotationMarkup;
                    BSIColumnItemNumber common = item as BSIColumnItemNumber;
                    if (common != null)
                    {
                        // Number columns are clamped to their limits. For example, with a minimum
                        // of 0 and a maximum of 10, the stored "12" becomes "10" and "-3" becomes
                        // "0". Empty or unparsable text is left alone.
                        string cellText = ((PDFString)arr[idx]).Value;
                        decimal number;
                        if (!string.IsNullOrEmpty(cellText) && decimal.TryParse(cellText, System.Globalization.NumberStyles.Number, PDFUtil.NFI, out number))
                        {
                            decimal? setTo = null;
                            if (common.HasMin && number < common.Min)
                                setTo = common.Min;
                            else if (common.HasMax && number > common.Max)
                                setTo = common.Max;

                            // if setting (min or max)
                            if (setTo != null)
                                arr[idx] = new PDFString(setTo.Value.ToString(PDFUtil.NFI), 0);
                        }
                    }

                    string defaultVal;
                    // Choice defaults depend on the markup's subject, so they apply only to
                    // markups. For other annotations, a choice column falls through to the plain
                    // DefaultValue.
                    if (item is BSIColumnItemChoice && markup != null)
                    {
                        defaultVal = ((BSIColumnItemChoice)item).GetDefaultValue(markup.Subject);
                    }
                    else if (item is BSIColumnItemDate && ((BSIColumnItemDate)item).DefaultStyle == BSIColumnItemDate.BSIColumnItemDateDefaultStyle.Current)
                    {
                        // A date column set to default to "current" gets the time at which this
                        // pass runs, not the time the annotation was created.
                        defaultVal = BSIColumnItemDate.EncodeDate(DateTime.Now);
                    }
                    else
                        defaultVal = item.DefaultValue;

                    // A default is written only into an empty cell. Existing values are kept on
                    // every pass, so edits made by the user are not overwritten.
                    if (!string.IsNullOrEmpty(defaultVal))
                    {
                        // only set if it has a default, and if the column is currently empty
                        string value = new PDFTextString((PDFString)arr[idx]).Value;

                        // When a choice column does not allow custom text, any value that is not
                        // in the list for the markup's subject is treated as empty, and the
                        // default replaces it.
                        if (item is BSIColumnItemChoice && !((BSIColumnItemChoice)item).AllowCustomText)
                        {
                            if (markup != null)
                            {
                                // if we don't allow custom text, check the values are valid
                                List<string> tvalue, tname;
                                ((BSIColumnItemChoice)item).GetItems(markup.Subject, out tvalue, out tname);

                                // if the value is not in our list, clear the value
                                if (!tvalue.Contains(value))
                                    value = string.Empty;
                            }
                        }

                        if (string.IsNullOrEmpty(value))
                        {
                            arr[idx] = new PDFTextString(defaultVal).Encode();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the value for each distinct variable name. A name is first matched against the
        /// column names, and if no column supplies a value it is matched against the known
        /// measurement names. The method returns false as soon as any variable cannot be given a
        /// number.
        /// </summary>
        private bool TryGetVariableHash(BSIColumns pBSIColumns, PDFArray pColumnData,
            List<string> pVariables, out Dictionary<string, decimal> pVariableHash)
        {
            pVariableHash = new Dictionary<string, decimal>();
            foreach (string variable in pVariables)
            {
                // A variable that appears more than once is resolved only once.
                if (!pVariableHash.ContainsKey(variable))
                {
                    bool foundValue = false;
                    for (int i = 0; i < pBSIColumns.Count; i++)
                    {
                        BSIColumnItem item = pBSIColumns[i];
                        // The first column whose name matches and whose slot holds a string
                        // supplies the value.
                        if (item.Name == variable)
                        {
                            // we need to use the index of the column data array, if we done have it (because of an undefined col, etc) then we can't get a value
                            PDFString cellString = pColumnData[item.RealIndex] as PDFString;
                            if (cellString != null)
                            {
                                // if we're dealing with numeric for the value, work with it, otherwise use the value
                                string data = new PDFTextString(cellString).Value;
                                Decimal val = 0;
                                BSIColumnItemChoice choice = item as BSIColumnItemChoice;
                                if (choice != null)
                                {
                                    // A choice column must map its text to a number. If it cannot,
                                    // the whole lookup fails, and the column is not treated as 0.
                                    if (choice.TryGetNumber(data, out val))
                                        foundValue = true;
                                    else
                                        return false;
                                }
                                else if (string.IsNullOrEmpty(data))
                                {
                                    // An empty non-choice column counts as 0, so a blank input
                                    // does not stop the formula.
                                    val = 0;// no data
                                    foundValue = true;
                                }
                                else
                                {
                                    // is numerical column
                                    if (BSIColumnItemNumeric.TryParse(data, out val))
                                        foundValue = true;
                                    else
                                        return false;
                                }

                                if (foundValue)
                                {
                                    pVariableHash.Add(variable, val);
                                    break;
                                }
                            }
                        }
                    }

                    // if the value couldn't be found as a col, then check the only other case, a measurement
                    if (!foundValue)
                    {
                        // see if it's a measurement we want; if so generate it
                        AnnotationMarkup annoM = null;
                        string targetUnits = null; float val = 0; int prec = 0;
                        // These names are matched exactly, including case and spaces. A name that
                        // matches no case leaves targetUnits null, and the lookup fails.
                        switch (variable)
                        {
                            case "Measurement":
                                MarkupData.GetMeasure(this, out targetUnits, out val, out prec);
                                break;
                            case "Length":
                                MarkupData.GetMeasureLength(this, out targetUnits, out val, out prec);
                                break;
                            case "Measurement Width":
                                MarkupData.GetMeasureWidthOrHeight(this, true, out targetUnits, out val, out prec);
                                break;
                            case "Measurement Height":
                                MarkupData.GetMeasureWidthOrHeight(this, false, out targetUnits, out val, out prec);
                                break;
                            case "Area":
                                MarkupData.GetMeasureArea(this, out targetUnits, out val, out prec);
                                break;
                            case "Wall Area":
                                MarkupData.GetMeasureWallArea(this, out targetUnits, out val, out prec);
                                break;
                            case "Depth":
                                annoM = this as AnnotationMarkup;
                                if (annoM == null)
                                    break;
                                // Depth, RiseDrop and Slope count only when the markup supports
                                // them and has a Measure. Without a Measure the units stay null,
                                // and the variable cannot be resolved.
                                UpdateValuePrecisionAndUnits(annoM.SupportsDepth, annoM.Depth, ref val, ref prec, ref targetUnits);
                                break;
                            case "RiseDrop":
                                annoM = this as AnnotationMarkup;
                                if (annoM == null)
                                    break;
                                UpdateValuePrecisionAndUnits(annoM.SupportsRiseDrop, annoM.RiseDrop, ref val, ref prec, ref targetUnits);
                                break;
                            case "Slope":
                                annoM = this as AnnotationMarkup;
                                if (annoM == null)
                                    break;
                                UpdateValuePrecisionAndUnits(annoM.SupportsSlope, annoM.Slope, ref val, ref prec, ref targetUnits);
                                break;
                            case "Volume":
                                MarkupData.GetMeasureVolume(this, out targetUnits, out val, out prec);
                                break;
                            case "Count":
                                MarkupData.GetMeasureCount(this, out targetUnits, out val, out prec);
                                break;
                        }

                        if (targetUnits != null)
                        {
                            // The value is rounded to the measurement's display precision, so the
                            // formula uses the number the user sees and not the raw float.
                            Decimal roundedValue = Measure.Round(val, prec);
                            pVariableHash.Add(variable, roundedValue);
                        }
                        else
                            return false; // not something we can calc
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the value only when this is a markup and the property is supported. Precision and
        /// units are set only when a Measure exists. Otherwise the ref values are left unchanged.
        /// </summary>
        private void UpdateValuePrecisionAndUnits(bool pSupportsProperty, float pValue, ref float refVal, ref int refPrec, ref string refUnits)
        {
            AnnotationMarkup annoM = this as AnnotationMarkup;
            if (annoM != null & pSupportsProperty)
            {
                refVal = pValue;
                if (annoM.Measure != null)
                {
                    refPrec = annoM.Measure.RawDistancePrecision;
                    refUnits = annoM.Measure.TargetDisplayUnit;
                }
            }
        }

        /// <summary>
        /// warning : Modification must be done in edit.
        /// this method is used instead of the Remove() method to delete annotations containing
        /// large children count. This method is also used when reAssigning child annotation to a parent.
        /// </summary>
        public virtual void DeleteAllChildren() { }

        /// <summary>
        /// method makes list of passed annotations as group.
        /// all the parameter annotations must be in same page.
        /// </summary>
        public static void GroupAnnotations(List<Annotation> pAnnotations)
        {
            // Fewer than two annotations leaves everything unchanged. Every item is cast to
            // AnnotationMarkup, so a list that passes CanGroup is expected here.
            if (pAnnotations.Count > 1)
            {
                AnnotationMarkup parent = null;
                // existing groups are ordered by their number of children, largest first
                
                List<AnnotationMarkup> groupedMarkups = new List<AnnotationMarkup>();
                string groupSubject = ((AnnotationMarkup)pAnnotations[0]).Subject;
                foreach (AnnotationMarkup markup in pAnnotations)
                {
                    // we need to collect all markup in groups
                    // need to create group in order
                    if (markup.IsGroupedParent)
                    {
                        bool added = false;
                        // Keeps the existing groups ordered by their number of children, largest
                        // first. For example, groups with 3, 5 and 2 children end up ordered 5, 3,
                        // 2. When counts are equal, the group that came first in the list stays
                        // first.
                        for (int i = 0; i < groupedMarkups.Count; i++)
                        {
                            if (markup.GroupChildrenCount > groupedMarkups[i].GroupChildrenCount)
                            {
                                groupedMarkups.Insert(i, markup);
                                added = true;
                                break;
                            }
                        }

                        if (!added)
                            groupedMarkups.Add(markup);
                    }

                    string markupSubject = markup.Subject;
                    // Blank subjects are ignored when comparing. A single differing non-blank
                    // subject makes the group subject blank.
                    if (!string.IsNullOrEmpty(groupSubject) && !string.IsNullOrEmpty(markupSubject) 
                        && !markupSubject.Equals(groupSubject))
                    {
                        // if subjects are different then group subject becomes blank
                        groupSubject = "";
                    }
                }
                if (groupedMarkups.Count > 0)
                {
                    // The largest existing group becomes the parent, so the most children keep
                    // their current parent.
                    parent = groupedMarkups[0];
                }

                if (parent == null)
                {
                    parent = pAnnotations[0] as AnnotationMarkup;
                }
                if (parent != null)
                {
                    // Grouped markup needs at least PDF version 1.6.
                    parent.Document.SetVersion(1.6f);
                    // The members are brought to the front before the parent is edited and before
                    // any regrouping, so all of them end up together in the z-order.
                    parent.Page.Annotations.BringToFront(pAnnotations, false);
                    parent.Edit();

                    parent.BeginBatchUpdate();
                    GroupNestingNode root;
                    // With a single existing group, its tree is reused. With several, a new root
                    // is made and each group's tree is added as a child of it, so the nesting is
                    // kept.
                    if (groupedMarkups.Count == 1)
                    {
                       root = parent.GroupNesting;
                    }
                    else
                    {
                        root = new GroupNestingNode();
                        for (int i = 0; i < groupedMarkups.Count; i++)
                        {     
                            root.AddChild(groupedMarkups[i].GroupNesting);
                        }
                    }

                    // Ungrouped members are added to the root directly. Members that already
                    // belong to a group arrive through that group's tree, so they are not added
                    // twice.
                    if (!parent.IsGrouped)
                        root.AddChild(parent);

                    foreach (Annotation annotation in pAnnotations)
                    {
                        if (annotation != parent)
                        {
                            AnnotationMarkup markup = annotation as AnnotationMarkup;
                            if (markup != null)
                            {
                                if (!markup.IsGrouped)
                                    root.AddChild(markup);
                                markup.SetGroupTo(parent);
                            }
                        }
                    }

                    // The group's own subject is replaced only while it still has the generic
                    // group subject.
                    if (groupSubject != "" && root.NodeSubject == Resources.MsgSubjectGroup)
                        root.NodeSubject = groupSubject;

                    parent.GroupNesting = root;
                    parent.Rebuild();
                    // The batch update ends after Rebuild. Control points are then redefined with
                    // the anchor reset so that they cover the whole group.
                    parent.EndBatchUpdate();
                    parent.DefineControlPoints(parent.ControlPointData, true);
                    parent.Document.Documents.DoAnnotationGroup(parent);
                }
            }
        }

        /// <summary>
        /// method returns true if passed annotations are eligible
        /// to be grouped, false otherwise.
        /// </summary>
        public static bool CanGroup(List<Annotation> pAnnotations)
        {
            // An empty list cannot be grouped.
            if (pAnnotations.Count == 0) return false;

            Page annotPage = pAnnotations[0].Page;
            Annotation3D annotation3D = null;
            View3D view3D = null;
            if (pAnnotations[0] is AnnotationMarkup)
            {
                annotation3D = (pAnnotations[0] as AnnotationMarkup).Annotation3D;
                // The view is read only when the first item has a 3D annotation. Every item must
                // match both of these, and a null matches only null.
                if (annotation3D != null)
                    view3D = (pAnnotations[0] as AnnotationMarkup).View3D;
            }
            
            foreach(Annotation anno in pAnnotations)
            {
                // All items must be on the same page and must all be markups.
                if (anno.Page != annotPage)
                    return  false;
                AnnotationMarkup markup = anno as AnnotationMarkup;
                if (markup == null)
                    return false;
                if (markup.Annotation3D != annotation3D || markup.View3D != view3D)
                    return false;
            }
            return true;
        }

        public Page Page { get { return m_oPage; } }

        internal void SetPage(Page pPage)
        {
            m_oPage = pPage;
            // The unique id is cleared so that it is derived again for the new page.
            m_sUniqueID = null;
        }

        /** Tests whether the annotation is currently on the specified page. Note that this allows
         *  comparison against both the real page and its phantom, and thus is somewhat similar to
         *  ==, but handles a couple of additional cases.
         */
        public bool IsOnPage(Page pPage)
        {
            // A match is either the page itself or its phantom page.
            return m_oPage == pPage || m_oPage == pPage.PhantomPage;
        }

        /** Checks if the annotation has additional-actions set */
        public bool HasAA { get { return m_oDict.ContainsKey(KEY_AA); } }

        /** Clears any additional-actions set for the annotation */
        public void AAClear()
        {
            if (m_oDict.ContainsKey(KEY_AA))
            {
                // The dictionary is edited only when there is an entry to remove.
                m_oDoc.Edit(m_oDict);
                m_oDict.Remove(KEY_AA);
            }
        }

        #region Properties / Functions for accessing / adding Control Points

        /// <summary>
        /// Used to receive the lower left corner of the bounding rectangle of a markup. The lower-left is a normal
        /// control point, but can be moved normally. The use of the anchor is the fixed control point; so the annotation
        /// resizing considers the upper right corner as fixed, and moves the lower left corner, etc. Rotation and
        /// resizing must be done elsewhere
        /// </summary>
        public ControlPoint ControlPointLowerLeft { get { return ControlPointData.ControlPointLowerLeft; } }

        /// <summary>
        /// Used to receive the upper right corner of the bounding rectangle of a markup. The upper-right is a normal 
        /// control point, but can be moved normally. The use of the anchor is the fixed control point; so the annotation
        /// resizing considers the lower left corner as fixed, and moves the upper right corner, etc. Rotation and
        /// resizing must be done elsewhere
        /// </summary>
        public ControlPoint ControlPointUpperRight { get { return ControlPointData.ControlPointUpperRight; } }

        /// <summary>
        /// Used to receive the lower-right corner of the bounding rectangle of a markup. The lower-right is a normal 
        /// control point, but can be moved normally. The use of the anchor is the fixed control point; so the annotation
        /// resizing considers the upper left corner as fixed, and moves the lower right corner, etc. Rotation and
        /// resizing must be done elsewhere
        /// </summary>
        public ControlPoint ControlPointLowerRight { get { return ControlPointData.ControlPointLowerRight; } }

        /// <summary>
        /// Used to receive the upper-left corner of the bounding rectangle of a markup. The upper-left is a normal 
        /// control point, but can be moved normally. The use of the anchor is the fixed control point; so the annotation
        /// resizing considers the lower right corner as fixed, and moves the lower right corner, etc. Rotation and
        /// resizing must be done elsewhere
        /// </summary>
        public ControlPoint ControlPointUpperLeft { get { return ControlPointData.ControlPointUpperLeft; } }

        /// <summary>
        /// Used to receive the side of a bounding rectangle. We only bother making it for the left side. Stretching 
        /// will preserve the position on the right, but pull the entire angle with the cursor as measured from the
        /// right edge.
        /// </summary>
        public ControlPoint ControlPointStretchLeft { get { return ControlPointData.ControlPointStretchLeft; } }

        /// <summary>
        /// Used to receive the side of a bounding rectangle. We only bother making it for the right side. Stretching 
        /// will preserve the position on the left, but pull the entire angle with the cursor as measured from the
        /// left edge.
        /// </summary>
        public ControlPoint ControlPointStretchRight { get { return ControlPointData.ControlPointStretchRight; } }
                
        /// <summary>
        /// Used to receive the side of a bounding rectangle. We only bother making it for the top side. Stretching 
        /// will preserve the position on the bottom, but pull the entire angle with the cursor as measured from the
        /// bottom edge. We stretch on only the top or left sides, since down or right sides has same total change.
        /// </summary>
        public ControlPoint ControlPointStretchTop { get { return ControlPointData.ControlPointStretchTop; } }
        
        /// <summary>
        /// Used to receive the side of a bounding rectangle. We only bother making it for the top side. Stretching 
        /// will preserve the position on the Top, but pull the entire angle with the cursor as measured from the
        /// Top edge. We stretch on only the top or left sides, since down or right sides has same total change.
        /// </summary>
        public ControlPoint ControlPointStretchBottom { get { return ControlPointData.ControlPointStretchBottom; } }
        /// <summary>
        /// Used to receive the top center of the bounding rectangle of a markup. The upper-center is a normal 
        /// control point, but can be moved normally.
        /// </summary>
        public ControlPoint ControlPointRotation { get { return ControlPointData.ControlPointRotation; } }

        public ControlPoint ControlPointRotationGroup { get { return ControlPointData.ControlPointRotationGroup; } }

        /// <summary>
        /// anchor point is considered as a frozen control point during the resizing and due that anchor point property is 
        /// assigned externally. so this is a property and getter is public and setter is internal(plugins) 
        /// </summary>
        public ControlPoint ControlPointAnchor
        {
            // the anchor point may have changed from general resizing operations if the anchor was not part of the
            // bonding box. Resize all control points relative to the new anchor instead of the old.
            get { return ControlPointData.AnchorPoint; }
            set
            {
                // Values that are not in either control point list are ignored, so the anchor is
                // always one of the known points.
                if (ControlPointData.ControlPoints.Contains(value) || (ControlPointData.ControlPointsGroup != null && ControlPointData.ControlPointsGroup.Contains(value)))
                {
                    ControlPointData.AnchorPoint = value;
                }
            }
        }

        /// <summary>
        /// called when during some operation control points are needed to be adjusted
        /// 
        /// Note that this will not include the Rotation and Stretch control points for
        /// markup. See ControlPointData.ControlPointsGroup
        /// </summary>
        public List<ControlPoint> ControlPoints { get { return ControlPointData.ControlPoints; } }

        /// <summary>
        /// During resize actions, the anchor should ALWAYS be one of these;
        /// i.e. here rather than the main ControlPoint group
        /// </summary>
        public IReadOnlyList<ControlPoint> ControlPointsGroup { get { return ControlPointData.ControlPointsGroup; } }

        public virtual List<ControlPointHandleBar> ControlPointsHandlebar { get { return null; } }

        public virtual ControlPoint ControlPointDefaultAnchor
        {
            // This is null-safe, although reading ControlPointData builds the data when it does
            // not exist yet.
            get { return ControlPointData?.ControlPointDefaultAnchorAnnotation; }
        }

        public virtual ControlPoint GetNearestControlPoint(BBPointF pPoint)
        {
            // If there are no points of the Normal type, the default anchor is returned.
            ControlPoint ret = ControlPointDefaultAnchor;
            float above = float.MaxValue;

            // Just search through all the control points
            foreach (ControlPoint cp in ControlPointData.ControlPoints)
            {
                // Only points of the Normal type are considered, so rotation and other special
                // handles are never chosen.
                if (cp.BallType == ControlPoint.TypeEnum.Normal)
                {
                    float pDistance = DradeZa.Util.GraphicUtil.LineLength(pPoint, cp.PointF);
                    if (pDistance < above)
                    {
                        ret = cp;
                        above = pDistance;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// internal and default implementation of <see cref="GetOppositeControlPoint"/>
        /// without the ability for plugins to hook into it. Included because of the
        /// default implementation found in the super class
        /// </summary>
        internal ControlPoint GetOppositeControlPointAnnotation(ControlPoint pCp)
        {
            // Corners map to the diagonally opposite corner. Stretch handles map to a corner on
            // the far side. For example, the left stretch handle maps to the upper-right corner.
            if (pCp == ControlPointLowerLeft)
                return ControlPointUpperRight;
            else if (pCp == ControlPointLowerRight)
                return ControlPointUpperLeft;
            else if (pCp == ControlPointUpperLeft)
                return ControlPointLowerRight;
            else if (pCp == ControlPointUpperRight)
                return ControlPointLowerLeft;
            else if (pCp == ControlPointStretchLeft)
                return ControlPointUpperRight;
            else if (pCp == ControlPointStretchRight)
                return ControlPointUpperLeft;
            else if (pCp == ControlPointStretchTop)
                return ControlPointLowerLeft;
            else if (pCp == ControlPointStretchBottom)
                return ControlPointUpperLeft;
            else
                return null;
        }

        /// <summary>
        /// Used to get the opposite control points in the control point data.
        /// Currently, each kind of control point has exactly one opposite.
        /// Defaults to the bounding rectangle control points. Override this to 
        /// change this behaviour, (i.e. for caret which only has a rotation control)
        /// </summary>
        /// <param name="pCp">The control point we wish to get the opposite of</param>
        /// <returns>The opposite</returns>
        public virtual ControlPoint GetOppositeControlPoint(ControlPoint pCp)
        {
            return GetOppositeControlPointAnnotation(pCp);
        }

        /// <summary>
        /// default implementation of <see cref="GetAdjacentControlPoint"/>.
        /// Included because of the default implementation found in the super class
        /// </summary>
        public virtual ControlPoint GetAdjacentControlPointAnnotation(ControlPoint pCp)
        {
            // Steps counterclockwise: lower-left, upper-left, upper-right, lower-right, then back
            // to lower-left. Handles that are not corners return null.
            if (pCp == ControlPointLowerLeft)
                return ControlPointUpperLeft;
            else if (pCp == ControlPointUpperLeft)
                return ControlPointUpperRight;
            else if (pCp == ControlPointUpperRight)
                return ControlPointLowerRight;
            else if (pCp == ControlPointLowerRight)
                return ControlPointLowerLeft;
            else
                return null;
        }

        /// <summary>
        /// Used to get the adjacent control points in the control point data.
        /// Each corner has two adjacents, one in each direction. Here, we choose
        /// to have counterclockwise be the positive axis. (i.e. BL->UL->UR->BR->BL)
        /// Defaults to the bounding rectangle control points. Override this to 
        /// change this behaviour, (i.e. for caret which only has a rotation control)
        /// </summary>
        /// <param name="pCp">The control point we wish to get the adjacent of</param>
        /// <returns>The next adjacent in the counterclockwise sense</returns>
        public virtual ControlPoint GetAdjacentControlPoint(ControlPoint pCp)
        {
            return GetAdjacentControlPointAnnotation(pCp);
        }

        internal virtual void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            // allows the anchor to be reset if possible to ensure valid control points
            if (pResetAnchor)
                pCPD.AnchorPoint = null; // reset anchor
        }
        #endregion
    }

}
