/*
 * Presents the text style of a group of count measurement annotations as one editable style. Each
 * getter reads only from the primary count, so the toolbar shows that count's values. Each setter
 * compares the new value with the primary count's current one and, if they differ, opens a batch
 * on the document, writes the value into the text style of each count in the collection, and
 * closes the batch with End, or with Cancel if a write throws. It then raises PropertyChanged for
 * that property name. All nine style setters follow this same order: Begin, loop, End or Cancel,
 * then notify.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Fonts;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    /// <summary>
    /// Class representing an object
    /// that encompasses text style model
    /// for CountAnnotationDynamicPropertyToolbar
    /// model.
    /// </summary>
    public class CountAnnotationDynamicPropertieToolbarTextStyleModel : WeakPropertyChangedNotifier, ITextStyleModel
    {
        #region Fields (4)

        /// <summary>
        /// Every count whose text style a setter writes. It is enumerated again on each change, so
        /// a lazily built sequence is evaluated once per set.
        /// </summary>
        private readonly IEnumerable<IAnnotationMeasureCountModel> _counts;
        /// <summary>
        /// Count whose text style backs every getter and every change check. Setters write to it
        /// only if it is also part of _counts.
        /// </summary>
        private readonly IAnnotationMeasureCountModel _primaryCount;
        /// <summary>
        /// Groups the per-count writes of one property change into a single batch on _document,
        /// opened with Begin and closed with End or Cancel.
        /// </summary>
        private readonly IBatchDataManager _batchManager;
        /// <summary>
        /// Document that is passed to every Begin, End and Cancel call, so all three calls of one
        /// change address the same batch.
        /// </summary>
        private readonly IDocumentModel _document;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of 
        /// the CountAnnotationDynamicPropertieToolbarTextStyleModel class.
        /// </summary>
        /// <param name="primaryCount">Primary count.</param>
        /// <param name="counts">Counts.</param>
        /// <param name="batchManager">Batch Manager.</param>
        /// <param name="document">Document</param>
        public CountAnnotationDynamicPropertieToolbarTextStyleModel(IAnnotationMeasureCountModel primaryCount, IEnumerable<IAnnotationMeasureCountModel> counts, IBatchDataManager batchManager, IDocumentModel document)
        {
            // The references are stored as given, with no null checks. A null primaryCount or
            // batchManager fails only on the first get or set that uses it.
            _primaryCount = primaryCount;
            _counts = counts;
            _batchManager = batchManager;
            _document = document;
        }

        #endregion Constructors

        /// <inheritdoc />
        public IFontItem FontItem
        {
            // Returns the primary count's font, even when other counts in the group use a
            // different one.
            get
            {
                return _primaryCount.TextStyle.FontItem;
            }

            // The change test compares only FamilyName, so the value must not be null. A font with
            // the same family but other settings is ignored. For example, if the primary count
            // uses Arial and the value is another Arial item, no count is written and no
            // notification is raised.
            set
            {
                if (!Equals(_primaryCount.TextStyle.FontItem.FamilyName, value.FamilyName))
                {
                    // The batch is labelled with the localized StrEditX format filled with the
                    // localized count subject. Every setter in this class uses the same label.
                    _batchManager.Begin(_document, string.Format(Mirilix.Core.Localization.CoreLoc.Translated.StrEditX, Mirilix.Core.Localization.CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        // Setting the font on each count inside the open batch makes the whole
                        // group one batched change rather than one change per count.
                        foreach (var count in _counts)
                        {
                            count.TextStyle.FontItem = value;
                        }

                        // End is reached only if every count took the value. It must stay inside
                        // the try block so that a throw skips it and Cancel runs instead.
                        _batchManager.End(_document);
                    }
                    catch
                    {
                        // The catch does not rethrow, so the setter still goes on to raise the
                        // notification below.
                        _batchManager.Cancel(_document);
                    }
                    
                    // Raised after the batch is closed, whether it closed through End or Cancel.
                    // Listeners that re-read FontItem then see whatever the primary count now
                    // holds.
                    this.RaisePropertyChanged("FontItem");
                }
            }
        }
        /// <inheritdoc />
        public float? Size
        {
            // Reads only the primary count's size. A null value passes straight through.
            get
            {
                return _primaryCount.TextStyle.Size;
            }

            set
            {
                // object.Equals on the nullable values treats two nulls as equal. If the primary
                // size is 12 and the value is 12, nothing happens. If the value is null,
                // Equals(12, null) is false, so null is written to every count.
                if (!Equals(_primaryCount.TextStyle.Size, value))
                {
                    _batchManager.Begin(_document, string.Format(Mirilix.Core.Localization.CoreLoc.Translated.StrEditX, Mirilix.Core.Localization.CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        foreach (var count in _counts)
                        {
                            count.TextStyle.Size = value;
                        }

                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                    }
                    
                    // As with the font, the notification follows whichever of End or Cancel ran.
                    this.RaisePropertyChanged("Size");
                }
            }
        }

        /// <inheritdoc />
        public BBColor? Color
        {
            get
            {
                // Color is taken only from the primary count.
                return _primaryCount.TextStyle.Color;
            }

            set
            {
                // The test uses BBColor's own equality through object.Equals, and a null color
                // counts as different from any set color.
                if (!Equals(_primaryCount.TextStyle.Color, value))
                {
                    _batchManager.Begin(_document, string.Format(Mirilix.Core.Localization.CoreLoc.Translated.StrEditX, Mirilix.Core.Localization.CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        foreach (var count in _counts)
                        {
                            count.TextStyle.Color = value;
                        }

                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                    }

                    // Listeners are told that Color changed after the batch has closed.
                    this.RaisePropertyChanged("Color");
                }
            }
        }

        /// <inheritdoc />
        public bool? IsBold
        {
            get
            {
                // Returns the primary count's bold flag, which may be null.
                return _primaryCount.TextStyle.IsBold;
            }

            set
            {
                // With a nullable bool, null, false and true are three distinct values. Changing
                // null to false opens a batch and writes false to every count.
                if (!Equals(_primaryCount.TextStyle.IsBold, value))
                {
                    _batchManager.Begin(_document, string.Format(Mirilix.Core.Localization.CoreLoc.Translated.StrEditX, Mirilix.Core.Localization.CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        foreach (var count in _counts)
                        {
                            count.TextStyle.IsBold = value;
                        }

                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                    }

                    // The notification is raised after the batch closes, on the success path and
                    // the failure path alike.
                    this.RaisePropertyChanged("IsBold");
                }
            }
        }

        /// <inheritdoc />
        public bool? IsItalic
        {
            get
            {
                return _primaryCount.TextStyle.IsItalic;
            }

            set
            {
                // Uses the same three-state comparison against the primary count as IsBold.
                if (!Equals(_primaryCount.TextStyle.IsItalic, value))
                {
                    _batchManager.Begin(_document, string.Format(Mirilix.Core.Localization.CoreLoc.Translated.StrEditX, Mirilix.Core.Localization.CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        foreach (var count in _counts)
                        {
                            count.TextStyle.IsItalic = value;
                        }

                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                    }

                    // Raised after End or Cancel.
                    this.RaisePropertyChanged("IsItalic");
                }
            }
        }

        /// <inheritdoc />
        public bool? IsStrikeThrough
        {
            get
            {
                return _primaryCount.TextStyle.IsStrikeThrough;
            }

            set
            {
                // Only the primary count is checked. If it already holds the value, counts that
                // differ from it are left as they are.
                if (!Equals(_primaryCount.TextStyle.IsStrikeThrough, value))
                {
                    _batchManager.Begin(_document, string.Format(Mirilix.Core.Localization.CoreLoc.Translated.StrEditX, Mirilix.Core.Localization.CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        foreach (var count in _counts)
                        {
                            count.TextStyle.IsStrikeThrough = value;
                        }

                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                    }

                    // Listeners refresh IsStrikeThrough once the batch is closed.
                    this.RaisePropertyChanged("IsStrikeThrough");
                }
            }
        }

        /// <inheritdoc />
        public bool? IsUnderline
        {
            get
            {
                return _primaryCount.TextStyle.IsUnderline;
            }

            set
            {
                // Follows the same Begin, write to each count, End or Cancel, notify order as the
                // other style setters.
                if (!Equals(_primaryCount.TextStyle.IsUnderline, value))
                {
                    _batchManager.Begin(_document, string.Format(Mirilix.Core.Localization.CoreLoc.Translated.StrEditX, Mirilix.Core.Localization.CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        foreach (var count in _counts)
                        {
                            count.TextStyle.IsUnderline = value;
                        }

                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                    }

                    // Notification for IsUnderline, raised after the batch closes.
                    this.RaisePropertyChanged("IsUnderline");
                }
            }
        }

        /// <inheritdoc />
        public bool? IsSubscript
        {
            get
            {
                return _primaryCount.TextStyle.IsSubscript;
            }

            set
            {
                // Subscript is set on each count independently of IsSuperScript. This setter does
                // not clear the superscript flag.
                if (!Equals(_primaryCount.TextStyle.IsSubscript, value))
                {
                    _batchManager.Begin(_document, string.Format(Mirilix.Core.Localization.CoreLoc.Translated.StrEditX, Mirilix.Core.Localization.CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        foreach (var count in _counts)
                        {
                            count.TextStyle.IsSubscript = value;
                        }

                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                    }

                    // Raised once per effective change, not once per count.
                    this.RaisePropertyChanged("IsSubscript");
                }
            }
        }

        /// <inheritdoc />
        public bool? IsSuperScript
        {
            get
            {
                return _primaryCount.TextStyle.IsSuperScript;
            }

            set
            {
                // Superscript is likewise set without touching IsSubscript on any count.
                if (!Equals(_primaryCount.TextStyle.IsSuperScript, value))
                {
                    _batchManager.Begin(_document, string.Format(Mirilix.Core.Localization.CoreLoc.Translated.StrEditX, Mirilix.Core.Localization.CoreLoc.Translated.MsgSubjectCount));
                    try
                    {
                        foreach (var count in _counts)
                        {
                            count.TextStyle.IsSuperScript = value;
                        }

                        _batchManager.End(_document);
                    }
                    catch
                    {
                        _batchManager.Cancel(_document);
                    }

                    // Listeners refresh IsSuperScript once the batch is closed.
                    this.RaisePropertyChanged("IsSuperScript");
                }
            }
        }

        /// <inheritdoc />
        public bool IsEditable
        {
            // Always returns true, so this style model reports itself as editable whatever the
            // state of the counts.
            get { return true; }
        }
    }
}
