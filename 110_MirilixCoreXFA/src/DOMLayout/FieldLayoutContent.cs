/*
 * Wraps a form Field for layout and for the UI. Value entry, events and value-change subscriptions
 * are forwarded to the field, while access, null state, displayed value and widget kind are read
 * from it. Caption sizes are trimmed so a caption cannot crowd out the field area. Subclasses
 * supply the widget border and the minimum field size, and the caption width check reads that
 * minimum. Rotated sizes are reported as the unrotated absolute sizes.
 */
using System;
using Mirilix.Core.XFA.DOMData;
using Mirilix.Core.XFA.DOMForm;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;

namespace Mirilix.Core.XFA.DOMLayout
{
    internal abstract class FieldLayoutContent : FieldDrawLayoutContent, IXFAField
    {
        /// <summary>
        /// The field this content lays out; most members read from it or forward to it.
        /// </summary>
        protected readonly Field _fieldFDE;
        /// <summary>
        /// Serialises adding and removing ValueChanged handlers on the field.
        /// </summary>
        object eventLock = new object();

        public FieldLayoutContent(Field pField) : base(pField)
        {
            _fieldFDE = pField;
        }

        public Access FieldAccess
        {
            get
            {
                // Members of an exclusion group take the group's access, so the group setting
                // overrides the field's own.
                if (_fieldFDE.parent is ExclusionGroup)
                {
                    return ((ExclusionGroup)_fieldFDE.parent).access;
                }
                else
                {
                    return _fieldFDE.access;
                }
            }
        }

        public string DisplayValue { get { return _fieldFDE.FormattedValue; } }

        public bool IsNull
        {
            get
            {
                // No bound data counts as null, and a DataValue reports its own null state. Any
                // other data element is null when the formatted display value is empty or
                // whitespace.
                if (_fieldFDE.DataElement == null)
                {
                    return true;
                }
                else if (_fieldFDE.DataElement is DataValue)
                {
                    return ((DataValue) _fieldFDE.DataElement).IsNull;
                }
                else
                {
                    return string.IsNullOrWhiteSpace(DisplayValue);
                }
            }
        }

        public override FieldType FieldType
        {
            get
            {
                // A checkbox placed inside an exclusion group is reported as a radio button; any
                // other widget keeps its UI type.
                if (_fieldFDE.Ui.FieldType == FieldType.Checkbox && _fieldFDE.parent is ExclusionGroup)
                {
                    return FieldType.Radiobutton;
                }
                else
                {
                    return _fieldFDE.Ui.FieldType;
                }
            }
        }

        /// <summary>
        /// No border by default; the widget subclasses return the border of their UI element.
        /// </summary>
        public virtual Mirilix.Core.XFA.Interfaces.IBorder WidgetBorder { get { return null; } }

        public virtual bool PassValueToXFA(string pEnteredValue)
        {
            return _fieldFDE.PassValueToXFA(pEnteredValue);
        }

        public void Event(EventActivity EventActivity)
        {
            _fieldFDE.InvokeEvent(EventActivity);
        }

        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add
            {
                lock (eventLock) { _fieldFDE.ValueChanged += value; }
            }
            remove
            {
                lock (eventLock) { _fieldFDE.ValueChanged -= value; }
            }
        }

        /// <summary>
        /// The base minimum field size is zero; the image and text subclasses raise it to 12
        /// points.
        /// </summary>
        protected virtual float FIELD_MIN_HEIGHT_PTS
        {
            get { return 0f; }
        }

        protected override Measurement CaptionHeight
        {
            get
            {
                // No caption, or a hidden caption, takes no height.
                if (_fieldFDE.Caption == null)
                {
                    return Measurement.ZERO;
                }
                if (_fieldFDE.Caption.presence == Presence.hidden)
                {
                    return Measurement.ZERO;
                }

                Measurement caption_h = base.CaptionHeight;

                // The limit for the caption is the fixed height when height cannot grow, otherwise
                // the maximum height if one is set. With neither, the caption is never dropped.
                Measurement parent_h = null;
                if (!_isHGrowable)
                {
                    parent_h = _h;
                }
                else if (_maxH.StringValue != null)
                {
                    parent_h = _maxH;
                }

                if (_fieldFDE.Caption.placement == Placement.top ||
                    _fieldFDE.Caption.placement == Placement.bottom)
                {
                    // Top or bottom captions that do not fit with the margins are dropped entirely
                    // rather than shrunk. For example, margins 2 + 2 and caption 20 against a
                    // fixed height of 18 give 24 > 18, so the height becomes zero. Left and right
                    // captions keep their height.
                    if (parent_h != null && MarginTopPts + MarginBottomPts + caption_h.ValueInPoints > parent_h.ValueInPoints)
                    {
                        caption_h = Measurement.ZERO;
                    }
                }
                return caption_h;
            }
        }

        protected virtual float FIELD_MIN_WIDTH_PTS
        {
            get { return 0f; }
        }

        protected override Measurement CaptionWidth
        {
            get
            {
                if (_fieldFDE.Caption == null)
                {
                    return Measurement.ZERO;
                }
                if (_fieldFDE.Caption.presence == Presence.hidden)
                {
                    return Measurement.ZERO;
                }

                Measurement caption_w = base.CaptionWidth;

                // The limit is chosen as for height, using the fixed width or the maximum width.
                Measurement parent_w = null;
                if (!_isWGrowable)
                {
                    parent_w = _w;
                }
                else if (_maxW.StringValue != null)
                {
                    parent_w = _maxW;
                }

                if (_fieldFDE.Caption.placement == Placement.left ||
                    _fieldFDE.Caption.placement == Placement.right)
                {
                    // Left or right captions are shrunk so the margins plus the minimum field
                    // width still fit. For example, width 100, margins 2 + 2, minimum 12 and
                    // caption 90 give 106 > 100, so the caption becomes 100 - 2 - 2 - 12 = 84
                    // points.
                    if (parent_w != null && MarginLeftPts + MarginRightPts + FIELD_MIN_WIDTH_PTS + caption_w.ValueInPoints > parent_w.ValueInPoints)
                    {
                        caption_w = new Measurement(parent_w.ValueInPoints - MarginLeftPts - MarginRightPts - FIELD_MIN_WIDTH_PTS, MeasurementUnits.pt);
                    }
                }
                return caption_w;
            }
        }
        public override Measurement RotatedW
        {
            get
            {
                return AbsoluteW;
            }
        }
        public override Measurement RotatedH
        {
            get
            {
                return AbsoluteH;
            }
        }

        public string ValidationMessage()
        {
            return _fieldFDE.ErrorText();
        }
    }
}
