/*
 * Represents one row of a markup list tree. A row is either backed by a live annotation or acts as
 * a group or sort header. The owning list supplies delegates that the item calls back into, to
 * find its parent and children lazily, to re-sort and to read the columns. SetData stores a column
 * value and writes it back to the annotation, then rebuilds it and raises refresh and DataUpdated
 * notifications. Header rows total their children's measurement and number columns through
 * CreateColumnSumData. Detach copies the file name, a page preview and the attachment bitmaps from
 * the annotation, then drops it, and later reads use those copies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Mirilix.Types.Core.Measurements;

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;
using DradeZa.Util.Report;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Core.Application.BatchSummary;

namespace Mirilix.Core.Application.MarkupList
{
    /// <summary>
    /// An item which is contained on the MarkupList view
    /// </summary>
    public class MarkupListItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds one entry per column key. Header rows reuse this dictionary to keep running
        /// totals, so CreateColumnSumData clears it before summing again.
        /// </summary>
        private Dictionary<string, AMarkupDataItem> _data = new Dictionary<string, AMarkupDataItem>(); // The markup's data, keyed by column name
        private AnnotationMarkup _annotation;
        private bool _selected;
        private bool _groupHeader;
        private bool _sortHeader;
        private int _sortHeaderCount;
        /// <summary>
        /// Filled on the first IsReply read and never recomputed.
        /// </summary>
        private bool? _isReplyTo;
        private bool _filtered;
        private bool _expanded = true;
        /// <summary>
        /// Null until AnnotationType is first read or Detach runs. Once set, it no longer follows
        /// changes to Annotation.
        /// </summary>
        private AnnotationTypeEnu? _type;
        /// <summary>
        /// Filled only by Detach. It is read only when Annotation is null, so the bitmaps outlive
        /// the annotation reference.
        /// </summary>
        private List<PDFBitmap> _attachments = new List<PDFBitmap>();
        private CopyItem _preview;

        private string _id;
        private string _nodePath;
        /// <summary>
        /// Cached by Level, so a later NodePath assignment does not change an already computed
        /// level.
        /// </summary>
        private int? _level;
        private MarkupListItem _parent;
        private List<MarkupListItem> _children;
        private bool _groupExpanded = true;

        /// <summary>
        /// When set, this overrides the annotation's own GroupParent in GroupParentAnnotation, and
        /// Detach clears it.
        /// </summary>
        private AnnotationMarkup _groupParentAnnotation;
        /// <summary>
        /// Raised with null event args by SetData, CreateColumnSumData and RaiseDataUpdated. It is
        /// raised even when no annotation is attached.
        /// </summary>
        public event EventHandler DataUpdated;
        /// <summary>
        /// These callbacks are set by the constructor from the owning list. RefreshView is not
        /// among them and has to be assigned separately.
        /// </summary>
        public Func<MarkupListItem, MarkupListItem> FindParent;
        public Func<MarkupListItem, List<MarkupListItem>> FindChildren;
        public Action ApplySort;
        public Func<string> GetSortProperty;
        public Func<MarkupColumnCollection> GetColumns;
        public Action RefreshView;

        public MarkupListItem TheNode
        {
            get { return this; }
        }

        /// <summary>
        /// The Markup annotation linked to this node
        /// Can be null if this is a group header node.
        /// Marckup objects don't exist in compare
        /// </summary>
        public AnnotationMarkup Annotation
        {
            get { return _annotation; }
            set { _annotation = value; }
        }

        public AnnotationTypeEnu AnnotationType
        {
            get
            {
                // The type is resolved once. An item without an annotation caches the value -1
                // cast to the enum, so it stays that way even if an annotation is assigned later.
                if (!_type.HasValue)
                {
                    if (Annotation != null)
                    {
                        _type = Annotation.TYPE;
                    }
                    else
                    {
                        _type = (AnnotationTypeEnu)(-1);
                    }
                }
                return _type.Value;
            }
        }

        /// <summary>
        /// This is the unique ID of node. This unique Id may be the same 
        /// as the Annotation's unique ID but that is not mandatory
        /// </summary>
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public bool Filtered
        {
            get { return _filtered; }
            set { _filtered = value; }
        }

        /// <summary>
        /// The row data
        /// </summary>
        public Dictionary<string, AMarkupDataItem> Data
        {
            get { return _data; }
            set { _data = value; NotifyPropertyChanged("Data"); }
        }

        public MarkupListItem ParentItem
        {
            get
            {
                // will only be null on the first access
                if (_parent == null && FindParent != null)
                {
                    _parent = FindParent(this);
                }

                return _parent;
            }
            set
            {
                _parent = value;
            }
        }

        public MarkupListItem RootItem
        {
            get
            {
                // Each step up may call FindParent for an item whose parent has not yet been
                // resolved.
                MarkupListItem item = this;

                while (item.ParentItem != null)
                {
                    item = item.ParentItem;
                }

                return item;
            }
        }

        public int Level
        {
            get
            {
                // Sort headers are checked before the path, so they report level 0 whatever their
                // NodePath holds.
                if (_sortHeader)
                {
                    return 0;
                }

                if (_level == null)
                {
                    // The level is the number of '/'-separated segments. For example, "G1/G2/X"
                    // gives 3, and an empty path splits into one element, which gives 1.
                    _level = Math.Max(1, NodePath.Split('/').Length);
                }

                return _level.Value;
            }
        }

        public CopyItem Preview
        {
            get { return _preview; }
        }

        public int AttachmentCount
        {
            get {
                // A live annotation is asked directly. After Detach, the count comes from the
                // bitmaps captured then.
                return Annotation != null ? Annotation.Attachments.Count : _attachments.Count;
            }
        }

        public PDFBitmap GetAttachmentBitmap(int index)
        {
            // With a live annotation this builds a new bitmap on every call, which the caller
            // should hand back through DisposeAttachmentBitmap. Detached items return their cached
            // bitmap instead, and an index past the end returns null.
            if (Annotation != null && Annotation.Attachments.Count > index)
            {
                return CreateBitmapForAttachment(Annotation.Attachments[index]);
            }
            else if (_attachments.Count > index)
            {
                return _attachments[index];
            }

            return null;
        }
        /// <summary>
        /// Only bitmaps built from a live annotation are per-call copies. After Detach the bitmap
        /// belongs to _attachments and is reused, so it is not disposed here.
        /// </summary>
        public void DisposeAttachmentBitmap(PDFBitmap bmp)
        {
            //In case the bitmap was cached for previous return, we should dispose it.
            if (Annotation != null)
                bmp.Dispose();
        }

        /// <summary>
        /// The root node path ... this is the unique Id of this path
        /// </summary>
        public string NodePath
        {
            get
            {
                // Built lazily from the annotation. With no annotation BuildNodePath returns an
                // empty string, so header items have to assign their path explicitly.
                if (_nodePath == null)
                {
                    _nodePath = BuildNodePath(Annotation);
                }
                return _nodePath;
            }
            set
            {
                _nodePath = value;
            }
        }

        /// <summary>
        /// The annotation may be null for header rows. The delegates may also be null, and every
        /// caller of them checks for that.
        /// </summary>
        public MarkupListItem(AnnotationMarkup annotation,
            Func<MarkupListItem, MarkupListItem> findParent,
            Func<MarkupListItem, List<MarkupListItem>> findChildren,
            Action applySort,
            Func<string> getSortProperty,
            Func<MarkupColumnCollection> getColumns)
        {
            _annotation = annotation;
            FindParent = findParent;
            FindChildren = findChildren;
            ApplySort = applySort;
            GetSortProperty = getSortProperty;
            GetColumns = getColumns;
        }

        /// <summary>
        /// Searches the GroupNestingNode tree depth-first for the node whose ID equals id, and
        /// pushes IDs onto path as the recursion unwinds, so the deepest ID is pushed first. A
        /// node's own ID is not pushed if any child examined up to and including the match has a
        /// Markup whose TreatAsGroup is false. It returns whether the id was found anywhere below
        /// node.
        /// </summary>
        private bool GetNestedPath(GroupNestingNode node, string id, Stack<string> path)
        {
            bool found = false;
            bool addedToPath = false;

            if (node == null)
                return found;

            if (node.ID == id)
            {
                found = true;
            }

            if (!found && node.ChildNodes != null)
            {
                foreach (GroupNestingNode childNode in node.ChildNodes)
                {
                    if (childNode.Markup != null && childNode.Markup.TreatAsGroup == false)
                    {
                        addedToPath = true;
                    }

                    // The assignment stores the recursive result in found, so the loop stops at
                    // the first subtree that contains the id.
                    if (found = GetNestedPath(childNode, id, path))
                    {
                        break;
                    }
                }
            }

            // The push happens after recursion, so ancestors go on the stack after their
            // descendants and pop first.
            if (found && !addedToPath)
            {
                path.Push(node.ID);
            }

            return found;
        }
        /// <summary>
        /// Builds a '/'-separated path of IDs. A reply takes its parent's path plus its own
        /// UniqueID, recursively, so reply R to top-level markup M gives "M/R". A non-reply uses
        /// its group nesting, or failing that the nesting of its InReplyToRoot, and falls back to
        /// its own UniqueID. A null annotation gives an empty string.
        /// </summary>
        private string BuildNodePath(AnnotationMarkup annotation)
        {
            string path = string.Empty;

            if (annotation != null)
            {
                if (AnnotationMarkup.IsReplyMarkup(annotation))
                {
                    path = BuildNodePath(annotation.InReplyTo);

                    if (path.Length > 0)
                    {
                        path += '/';
                    }

                    path += annotation.UniqueID;
                }
                else
                {
                    GroupNestingNode annotationGroup = annotation.GroupNesting;

                    // An annotation with no nesting of its own borrows the nesting of the root of
                    // its reply chain.
                    if (annotationGroup == null && annotation.InReplyToRoot != null)
                        annotationGroup = annotation.InReplyToRoot.GroupNesting;

                    if (annotationGroup != null)
                    {
                        Stack<string> nestedPath = new Stack<string>();

                        if (GetNestedPath(annotationGroup, annotation.UniqueID, nestedPath))
                        {
                            // The stack pops outermost-first. For a match X under G1 then G2,
                            // pushes go X, G2, G1 and the result is "G1/G2/X", less any IDs that
                            // GetNestedPath skipped.
                            while (nestedPath.Count > 0)
                            {
                                string childPath = nestedPath.Pop();

                                if (path.Length > 0)
                                {
                                    path += '/';
                                }

                                path += childPath;
                            }
                        }
                        else // this should never happen 
                        {
                            path = annotation.UniqueID;
                        }
                    }
                    else
                    {
                        path = annotation.UniqueID;
                    }
                }
            }

            return path;
        }

        /// <summary>
        /// Replaces or adds the entry, then mirrors it onto the annotation inside an Edit/Rebuild
        /// pair. Values are read back through Data[pKey], which now holds pData, and they are cast
        /// to the type each column expects.
        /// </summary>
        public void SetData(string pKey, AMarkupDataItem pData)
        {
            if (_data.ContainsKey(pKey))
            {
                _data[pKey] = pData;
            }
            else
            {
                _data.Add(pKey, pData);
            }

            // Push to the markup
            if (Annotation != null)
            {
                Annotation.Edit();

                // User-defined columns map to an annotation column slot by DisplayOrder. An order
                // outside the slot range stores the value locally only.
                if (pData.Column is MarkupListUserDefinedColumnDefinition)
                {
                    MarkupListUserDefinedColumnDefinition udColumn = pData.Column as MarkupListUserDefinedColumnDefinition;
                    if (udColumn.DisplayOrder >= 0 && udColumn.DisplayOrder < Annotation.BSIColumnData.Count)
                    {
                        switch (udColumn.ColumnType)
                        {
                            case MarkupListColumnType.CheckBox:
                                // Booleans are stored as their .NET string form, "True" or
                                // "False".
                                Annotation.SetBSIColumnData(udColumn.DisplayOrder, ((bool)Data[pKey].Data).ToString());
                                break;
                            case MarkupListColumnType.Text:
                            case MarkupListColumnType.Choice:
                                Annotation.SetBSIColumnData(udColumn.DisplayOrder, Data[pKey].Data.ToString());
                                break;

                            case MarkupListColumnType.Number:
                                Annotation.SetBSIColumnData(udColumn.DisplayOrder, Data[pKey].Data.ToString());
                                break;

                            case MarkupListColumnType.Date:
                                // Dates are kept in the column store's own encoding through
                                // BSIColumnItemDate.EncodeDate, not as ToString text.
                                Annotation.SetBSIColumnData(udColumn.DisplayOrder, BSIColumnItemDate.EncodeDate((DateTime)Data[pKey].Data));
                                break;
                        }
                    }
                }
                else
                {
                    // Built-in columns are matched by key. Any other key is kept only in Data,
                    // although the annotation is still rebuilt and the view refreshed.
                    switch (pKey)
                    {
                        case "Subject":
                            Annotation.Subject = Data["Subject"].GetSummaryString(true, true);
                            break;
                        case "Color":
                            // Free text annotations other than the FreeTextCloud9 type take the
                            // color as rich text color. All other annotations set Color directly.
                            if (Annotation is AnnotationFreeText && (Annotation as AnnotationFreeText).FreeTextType != AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9)
                            {
                                Annotation.RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, (BBColor)Data["Color"].Data);
                            }
                            else
                            {
                                Annotation.Color = (BBColor)Data["Color"].Data;
                            }
                            break;
                        case "Author":
                            Annotation.Title = Data["Author"].GetSummaryString(true, true);
                            break;
                        case "Checkmark":
                            Annotation.Checked = (bool)Data["Checkmark"].Data;
                            break;
                        case "Lock":
                            Annotation.Locked = (bool)Data["Lock"].Data;
                            break;
                        case "Depth":
                            float depth;

                            // A value that cannot convert to float is written as depth 0 instead
                            // of raising an error.
                            try
                            {
                                depth = Convert.ToSingle(Data["Depth"].Data);
                            }
                            catch
                            {
                                depth = 0;
                            }

                            Annotation.Depth = depth;
                            break;
                        default:
                            break;
                    }
                }

                // trigger markup update
                Annotation.Rebuild();

                // trigger list refresh
                if (RefreshView != null)
                {
                    RefreshView();
                }
            }

            // This event is raised whether or not an annotation received the change, so header
            // rows and detached rows notify too.
            if (DataUpdated != null)
            {
                DataUpdated(this, null);
            }
        }

        /// <summary>
        /// Add the node to the sum data
        /// </summary>
        /// <param name="childNode">Child node being added to the sum</param>
        public void AddColumnSumData(MarkupListItem childNode, MarkupColumnCollection columns, List<string> columnKeys)
        {
            foreach (MarkupListColumnDefinition column in columns)
            {
                if (columnKeys.Contains(column.Key))
                {

                    // ====================
                    // Calculate this node
                    float nodeValue = 0;
                    string nodeUnit = string.Empty;
                    MarkupMeasureDataItem templateMeasureKey = null;
                    if (childNode.Data.ContainsKey(column.Key))
                    {
                        // Nested items such as replies are skipped, so only level-1 items count
                        // toward Count.
                        if (column.Key == "Count" && childNode.Level != 1)
                        {
                            // only the first level of count is added to the total. Individual hatches,
                            // stamps, and other items should not appear in the total count.
                            continue;
                        }

                        MarkupMeasureDataItem columnKeyItem = childNode.Data[column.Key] as MarkupMeasureDataItem;
                        if (columnKeyItem != null)
                        {
                            // This column is compatable with the summation process
                            if (templateMeasureKey == null)
                            {
                                templateMeasureKey = columnKeyItem;
                            }

                            // For MeasureArea items these dimensions are multiplied by Count. For
                            // example, area 10 with count 3 contributes 30, while other types
                            // contribute the raw value.
                            if (columnKeyItem.Column.Key == "Area" || 
                                columnKeyItem.Column.Key == "Measurement Height" ||
                                columnKeyItem.Column.Key == "Measurement Width" ||
                                columnKeyItem.Column.Key == "Volume")
                            {
                                MarkupMeasureDataItem countKeyItem = childNode.Data["Count"] as MarkupMeasureDataItem;
                                if (childNode.AnnotationType == AnnotationTypeEnu.MeasureArea) // Measure Area DA calcs Count * Area
                                {
                                    nodeValue = (columnKeyItem.DecimalValue.NumericValue * (float)countKeyItem.DecimalValue.NumericValue);
                                }
                                else
                                {
                                    nodeValue = columnKeyItem.DecimalValue.NumericValue;
                                }
                            }
                            else
                                nodeValue = columnKeyItem.DecimalValue.NumericValue;

                            nodeUnit = columnKeyItem.UnitStr;
                        }
                    }


                    // ====================
                    // Add this nodes value to the sum

                    // by default we want to add this, but not if the template doesn't exist (first go around)
                    if (templateMeasureKey != null)
                    {
                        // if the accum value does exist
                        if (Data.ContainsKey(column.Key))
                        {
                            MarkupMeasureDataItem summaryMeasureKey = (MarkupMeasureDataItem)Data[column.Key];

                            if (summaryMeasureKey != null)
                            {
                                if (column.Key == "Count")
                                {
                                    summaryMeasureKey.AddValue(nodeValue);
                                }
                                else if (summaryMeasureKey.UnitStr != string.Empty)
                                {
                                    // previous existing items are there, so check that units match or are not compatable
                                    if (MeasureUnit.CompareUnits(summaryMeasureKey.UnitStr, nodeUnit) == true || summaryMeasureKey.UnitStr == null)
                                    {
                                        summaryMeasureKey.AddValue(nodeValue);
                                    }
                                    else
                                    {
                                        // reject the current node value and clear the previous value and units
                                        // but only if nodeUnit is not null or if nodeValue is not 0
                                        if (nodeUnit != null || nodeValue != 0)
                                        {
                                            // A unit mismatch clears the running total, unless the
                                            // child carries a null unit and a zero value.
                                            summaryMeasureKey.ClearValueAndUnits();
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The first contributor creates the total with its own unit and
                            // precision. A zero first value creates nothing, so the next non-zero
                            // child starts the total.
                            if (nodeValue != 0)
                            {
                                DecimalValue tmpDec = new DecimalValue(nodeValue, templateMeasureKey.DecimalValue.Unit, templateMeasureKey.DecimalValue.DecimalPrecision);
                                Data.Add(column.Key, new MarkupMeasureDataItem(tmpDec, templateMeasureKey.UnitStr, column));
                            }
                        }
                    }
                }

                // ====================
                // Try and add BSI summary. We don't want this value to be summable 
                // if the column is a formula column - we can't change it's values
                else if (column is MarkupListUserDefinedColumnDefinition)
                {
                    MarkupListUserDefinedColumnDefinition userDefColumn = column as MarkupListUserDefinedColumnDefinition;
                    if (userDefColumn.BSIColumnType != BSIColumnItem.BSIColumnItemType.Formula && userDefColumn.Totals)
                    {
                        // A missing or non-number entry contributes 0, and on the first child it
                        // still creates a zero total.
                        decimal decimalValue = new decimal();
                        if (childNode.Data.ContainsKey(column.Key))
                        {
                            MarkupNumberDataItem columnKeyItem = childNode.Data[column.Key] as MarkupNumberDataItem;
                            if (columnKeyItem != null)
                                decimalValue = columnKeyItem.GetDecimalValue();
                        }

                        if (Data.ContainsKey(column.Key))
                        {
                            // the summation item exists so add this item's value
                            ((MarkupNumberDataItem)Data[column.Key]).AddValue(decimalValue);
                        }
                        else
                        {
                            // the value doesn't exist in the array so add the first instance
                            Data.Add(column.Key, new MarkupNumberDataItem(decimalValue, column));
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Create a sum data from all of the children data
        /// </summary>
        public void CreateColumnSumData()
        {
            // These keys are summed as measurements. Count is the only one that ignores units.
            List<string> columnsKeys = new List<string>
                {
                    "Area",
                    "Count",
                    "Length",
                    "Measurement Width",
                    "Measurement Height",
                    "RiseDrop",
                    "Volume",
                    "Wall Area",
                    "Measurement"
                };

            // With no children or no column provider, the existing totals are left in place and no
            // event fires.
            if (Children.Count > 0 && GetColumns != null)
            {
                MarkupColumnCollection columns = GetColumns();

                // The totals are cleared first because AddValue accumulates; without this, each
                // recompute would add on top of the previous totals. The clear removes every
                // column key, not only the summed ones.
                ClearColumnSumData(columns);
                foreach (MarkupListItem childNode in Children)
                {
                    AddColumnSumData(childNode, columns, columnsKeys);
                }

                if (DataUpdated != null)
                {
                    DataUpdated(this, null);
                }
            }
        }

        /// <summary>
        /// Removes the entry for every column in the collection, whatever its type.
        /// </summary>
        public void ClearColumnSumData(MarkupColumnCollection columns)
        {
            foreach (MarkupListColumnDefinition column in columns)
            {
                Data.Remove(column.Key);
            }
        }

        public void RaiseDataUpdated()
        {
            if (DataUpdated != null)
            {
                DataUpdated(this, null);
            }
        }

        public bool IsSelected
        {
            get { return _selected; }
            set
            {
                // The event fires only on a real change, unlike Expanded and GroupExpanded.
                if (value != _selected)
                {
                    _selected = value; NotifyPropertyChanged();
                }
            }
        }

        public bool IsEditable
        {
            get
            {
                // Editing needs a live annotation, comment permission on its document, and the
                // annotation being neither locked nor read-only. Header rows are therefore never
                // editable.
                if(Annotation != null)
                {
                    if(Annotation.Document.DocSecurityFlags.CanComment && !Annotation.Locked && !Annotation.ReadOnly)
                    {
                        return true;
                    }
                }

                return false;
            }
        }


        public bool IsColumnReadOnly(string pColumnKey)
        {
            // A column with no entry in this row counts as read-only.
            return !Data.ContainsKey(pColumnKey) || !Data[pColumnKey].Column.Editable;
        }

        public bool IsColumnSummable(string pColumnKey)
        {
            // The fixed measure keys are always summable. Count is not in this list, so it falls
            // through to the user-defined check.
            switch (pColumnKey)
            {
                case "Length":
                case "Volume":
                case "Measurement Width":
                case "Measurement Height":
                case "RiseDrop":
                case "Area":
                case "Measurement":
                case "Wall Area":
                    return true;

                default:
                    if (GetColumns != null)
                    {
                        MarkupColumnCollection columns = GetColumns();
                        if (columns.ContainsKey(pColumnKey))
                        {
                            // Check for a user defined column of Number Type with a Total
                            if (columns[pColumnKey] is MarkupListUserDefinedColumnDefinition)
                            {
                                MarkupListUserDefinedColumnDefinition column = columns[pColumnKey] as MarkupListUserDefinedColumnDefinition;
                                // User-defined columns are summable here when Totals is on. Their
                                // column type is not checked at this point.
                                if (column.Totals == true)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    return false;

            }
        }

        public List<MarkupListItem> Children
        {
            get
            {
                // will only be null on the first access
                if (_children == null && FindChildren != null)
                {
                    _children = FindChildren(this);
                }

                // A null result from FindChildren is not cached. Each read then returns a fresh
                // empty list, so additions to it are lost.
                return _children != null ? _children : new List<MarkupListItem>();
            }
        }

        public bool HasChildren
        {
            get
            {
                // Group headers always report children. Any other item reads Annotation.Replies,
                // so it needs a live annotation.
                return (IsGroupHeader || Annotation.Replies.Length != 0);
            }
        }


        private void ChildNode_DataUpdated(object sender, EventArgs e)
        {
            // Relays a child's update as this item's own DataUpdated.
            RaiseDataUpdated();
        }

        /// <summary>
        /// Collects, depth-first, every item in this subtree that reports no children. Items
        /// reporting children are left out but their descendants are visited. For example, a header
        /// over markups A and B yields [A, B].
        /// </summary>
        public List<MarkupListItem> GetChildNodesRecursive()
        {
            List<MarkupListItem> childNodes = new List<MarkupListItem>();

            if (HasChildren != true)
            {
                childNodes.Add(this);
            }

            foreach (MarkupListItem childNode in Children)
            {
                childNodes.AddRange(childNode.GetChildNodesRecursive());
            }

            return childNodes;
        }


        public AnnotationMarkup GroupParentAnnotation
        {
            get
            {
                // The explicit value wins. Otherwise the annotation's GroupParent is used, but
                // only if it is an AnnotationMarkup.
                return _groupParentAnnotation ?? (Annotation == null ? null : Annotation.GroupParent as AnnotationMarkup);
            }

            set { _groupParentAnnotation = value; }
        }

        public GroupNestingNode GroupNesting { get; set; }

        public string GroupSubject
        {
            get
            {
                // The item's own nesting is tried first, then its parent's nesting. The annotation
                // subject comes next, then an empty string.
                var node = GroupNesting != null ? GroupNesting : (ParentItem != null ? ParentItem.GroupNesting : null);

                if (node != null && node.Subject != null)
                    return node.Subject;

                return (Annotation != null && Annotation.Subject != null) ? Annotation.Subject : string.Empty;
            }

            set
            {
                // Without its own GroupNesting the assignment is silently ignored, even though the
                // getter may read the parent's subject.
                if (GroupNesting != null)
                    GroupNesting.Subject = value;
            }
        }

        public MarkupListItem SortHeaderNode { get; set; }
        public AMarkupDataItem SortHeaderData { get; set; }
        public bool IsSortHeader
        {
            get { return _sortHeader; }
            // Setting this makes Level return 0.
            set { _sortHeader = value; }
        }

        public bool IsGroupHeader
        {
            get { return _groupHeader; }
            set { _groupHeader = value; }
        }

        public bool IsSimpleNode
        {
            get { return !IsGroupHeader; }
        }

        public bool IsSubGroupHeader
        {
            // Checking ParentItem may call FindParent, so these checks can reach back into the
            // owning list.
            get { return IsGroupHeader && ParentItem != null; }
        }

        public bool IsRootGroupHeader
        {
            get { return IsGroupHeader && ParentItem == null; }
        }

        public bool IsReply
        {
            get
            {
                if (_isReplyTo == null)
                {
                    // Computed from Annotation on the first read only. A later change of
                    // annotation, or Detach, does not update it.
                    _isReplyTo = AnnotationMarkup.IsReplyMarkup(Annotation);
                }

                return _isReplyTo.Value;
            }
        }

        public bool Expanded
        {
            get
            {
                return _expanded;
            }
            set
            {
                // The setter always re-sorts and notifies, even when the value is unchanged, so
                // that the list can show or hide the children.
                _expanded = value;
                if (ApplySort != null)
                {
                    ApplySort();
                }
                NotifyPropertyChanged();
            }
        }

        public bool GroupExpanded
        {
            get
            {
                return _groupExpanded;
            }
            set
            {
                _groupExpanded = value;
                if (ApplySort != null)
                {
                    ApplySort();
                }
                NotifyPropertyChanged();
            }
        }

        public object SortData
        {
            get
            {
                // Returns the data entry for the column the owner currently sorts by. It is null
                // when there is no provider or the row lacks that column.
                if (GetSortProperty != null)
                {
                    string sortProp = GetSortProperty();

                    if (Data.ContainsKey(sortProp))
                    {
                        return Data[sortProp];
                    }
                }
                return null;
            }
        }

        public int SortHeaderCount
        {
            get
            {
                return _sortHeaderCount;
            }
            set
            {
                _sortHeaderCount = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name when no name is passed.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string pPropertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(pPropertyName));
        }

        /// <summary>
        /// Captures what the row needs after the annotation is gone. It fixes the type, adds the
        /// file name column through SetData (which still edits, rebuilds and refreshes the live
        /// annotation), copies the page into tempDoc, builds a preview and builds the attachment
        /// bitmaps. Any exception is reported and swallowed, and the annotation is dropped either
        /// way.
        /// </summary>
        public void Detach(MultiDocMarkupList model, Document tempDoc)
        {
            if (Annotation != null)
            {
                try
                {
                    // Call AnnotationType at this point. This is because GroupHeaderMarkupListItems
                    // may not call it directly because it doesn't have an annotation. Subsequently
                    // it will be asked for when the annotation is set to null. We need the correct
                    // type to be returned to differentiate between MarkupListItems and GroupHeaderMarkupListItems.
                    _type = Annotation.TYPE;

                    SetData("File Name", new MarkupTextDataItem(Annotation.GetDocumentFileName(), model.Columns["File Name"]));

                    List<int> pageRange = new List<int>();
                    pageRange.Add(Annotation.Page.Index);
                    // The annotation's page is inserted at index 0, so the Pages[0] read below
                    // gets the page just inserted, even when tempDoc is shared across calls.
                    tempDoc.DocCatalog.Pages.Insert(0, Annotation.Document, pageRange, false, false, false, false, false, -1);

                    if (Annotation.Document.RemoteDocument != null)
                    {
                        // Remote documents also commit their markups for that page into tempDoc.
                        Annotation.Document.RemoteDocument.CommitMarkups(tempDoc, pageRange);
                    }

                    Page tempPage = tempDoc.DocCatalog.Pages[0];

                    CreateReportPreview(tempPage);

                    foreach (FileAttachment attachment in Annotation.Attachments)
                    {
                        PDFBitmap tmp = CreateBitmapForAttachment(attachment);
                        if (tmp != null)
                            _attachments.Add(tmp);
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }

                // Both references are cleared even after a failure. From here on, attachment reads
                // use _attachments and AnnotationType uses the cached _type.
                _annotation = null;
                _groupParentAnnotation = null;
            }
        }

        /// <summary>
        /// The previewer is disposed by the using block, and the preview data stream is closed. The
        /// returned bitmap may be null, and the caller then owns it.
        /// </summary>
        private PDFBitmap CreateBitmapForAttachment(FileAttachment attachment)
        {
            PDFBitmap tmp = null;
            Stream data;
            using (IFileAttachmentPreviewer previewer = new WinFileAttachmentPreviewer())
            {
                tmp = previewer.BuildPreview(attachment, out data);
                if (data != null)
                    data.Close();      //Dispose on the stream is failing for some reason. So, we are calling close
            }

            return tmp;
        }
        /// <summary>
        /// Draws the annotation onto the temporary page within its group rectangle, then wraps the
        /// page in a CopyItem. ReportBuilder collects extra adorner markups, and each one is added
        /// to the preview with the same rectangle.
        /// </summary>
        private void CreateReportPreview(Page tempPage)
        {
            List<Annotation> adornerMarkups = new List<Annotation>();

            BBRectangleF rect = Annotation.GetGroupRect(0, 1, 1);

            ReportBuilder.AddMarkup(tempPage, null, Annotation, rect, true, 0f, 0f, adornerMarkups);
            _preview = new CopyItem(tempPage);

            // If the CopyItem has not taken the page as its TempPage, the page is assigned
            // explicitly so the preview keeps it.
            if (_preview.TempPage == null)
            {
                _preview.TempPage = tempPage;
            }

            foreach (Annotation markup in adornerMarkups)
            {
                _preview.AddItem(markup, rect);
            }
        }
    }
}
