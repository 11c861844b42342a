/*
 * Base for laid-out form content: each instance wraps a form node and keeps a position relative to
 * its layout parent. Absolute coordinates come from walking up ImmediateParent and adding each
 * parent's absolute offset. Initialize must run before geometry is read: it fills missing x, y, w
 * and h with zero, copies x and y into the relative position, and decides from the raw measurement
 * text whether width and height may grow. AdjustAnchor then shifts that position by the current
 * size. Split queries combine the keep settings with the parent subform's answer, while identity,
 * SOM addressing and change events come from or go to the wrapped form node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.SOM;

namespace Mirilix.Core.XFA.DOMLayout
{
    abstract class LayoutContent : LayoutElement, IXFAContent
    {
        /// <summary>
        /// Keep, margin and paragraph settings start as fresh default objects rather than null.
        /// </summary>
        protected Keep _keep = new Keep();
        protected Margin _margin = new Margin();
        protected Para _para = new Para();
        
        protected abstract void SetKeepIntactDefaults();

        protected static Measurement COLUMN_GROWABLE = (Mirilix.Core.XFA.DOMHierarchy.Measurement)(-1f);

        /// <summary>
        /// Size limits kept for derived layouts; of these, only _maxH is read in this class, where
        /// it caps NaturalHeight.
        /// </summary>
        protected Measurement _minW;
        protected Measurement _minH;
        protected Measurement _maxW;
        protected Measurement _maxH;

        protected int _colSpan;
        protected HAlign _hAlign;
        protected AnchorType _anchorType;

        protected Presence _presence;
        protected string _toolTip;
        protected Border _border;

        /// <summary>
        /// Position inside the layout parent. Initialize starts it as a copy of _x/_y and
        /// AdjustAnchor then moves it, so it can differ from the declared x and y.
        /// </summary>
        protected Measurement _relativeX;
        protected Measurement _relativeY;

        /// <summary>
        /// Set in Initialize from whether the width or height text is null or empty.
        /// </summary>
        protected bool _isWGrowable;
        protected bool _isHGrowable;

        /// <summary>
        /// Starts equal to _isWGrowable but is held as a separate flag for column width.
        /// </summary>
        protected bool _isColWGrowable;

        protected LayoutContentSplitType _splitType;


        protected Measurement _alignedW;
        protected Measurement _alignedH;

        protected IXFARichTextMetrics _richTextMetricsHelper;
        private Object eventLock = new Object();

        /// <summary>
        /// Split type starts as SPLIT_NONE; the rich text metrics helper is taken from the form
        /// that owns the form node.
        /// </summary>
        public LayoutContent(XFANode fde) : base(fde) 
        {
            _splitType  = LayoutContentSplitType.SPLIT_NONE;
            _richTextMetricsHelper = fde.XFARoot.Form.RichTextMetricsHelper;
        }

        /// <summary>
        /// The parent's absolute X, or zero when there is no parent; AbsoluteX adds RelativeX to
        /// this value.
        /// </summary>
        public Measurement XOffset
        {
            get
            {
                if (ImmediateParent != null)
                    return ImmediateParent.AbsoluteX;

                return new Measurement(0);
            }
        }

        public Measurement YOffset
        {
            get
            {
                if (ImmediateParent != null)
                    return ImmediateParent.AbsoluteY;

                return new Measurement(0);
            }
        }

        /// <summary>
        /// The base initialization runs first, then missing geometry is defaulted before anything
        /// reads it.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            if (_x == null)
                _x = new Measurement(0);

            if (_y == null)
                _y = new Measurement(0);

            // Copied after defaulting, so the relative position is never null. If Initialize runs
            // again, this also discards any earlier anchor shift.
            _relativeY = _y;
            _relativeX = _x;

            if (_w == null)
                _w = new Measurement(0);

            if (_h == null)
                _h = new Measurement(0);

            // Growability is decided from the measurement's text, not its numeric value, so an
            // empty w or h attribute marks that dimension as growable.
            _isWGrowable = string.IsNullOrEmpty(_w.StringValue);
            _isHGrowable = string.IsNullOrEmpty(_h.StringValue);
            _isColWGrowable = _isWGrowable;

        }

        /// <summary>
        /// Turns the anchor point into a top-left origin by subtracting from the relative position:
        /// the full AbsoluteW/AbsoluteH for right or bottom anchors, half for centre anchors.
        /// Example: topRight with RelativeX 100 and width 40 gives 60. topLeft and unlisted values
        /// change nothing. The result depends on the size at call time, and each further call
        /// shifts the values again because they are changed in place.
        /// </summary>
        public virtual void AdjustAnchor()
        {
            switch (_anchorType)
            {
                case AnchorType.topCenter:
                    _relativeX = _relativeX - this.AbsoluteW / 2.0f;
                    break;
                case AnchorType.topRight:
                    _relativeX = _relativeX - this.AbsoluteW;
                    break;
                case AnchorType.middleLeft:
                    _relativeY =  _relativeY - this.AbsoluteH / 2.0f;
                    break;
                case AnchorType.middleCenter:
                    _relativeX = _relativeX - this.AbsoluteW / 2.0f;
                    _relativeY = _relativeY - this.AbsoluteH / 2.0f;
                    break;
                case AnchorType.middleRight:
                    _relativeX = _relativeX - this.AbsoluteW;
                    _relativeY = _relativeY - this.AbsoluteH / 2.0f;
                    break;
                case AnchorType.bottomLeft:
                    _relativeY = _relativeY - this.AbsoluteH;
                    break;
                case AnchorType.bottomCenter:
                    _relativeX = _relativeX - this.AbsoluteW / 2.0f;
                    _relativeY = _relativeY - this.AbsoluteH;
                    break;
                case AnchorType.bottomRight:
                    _relativeX = _relativeX - this.AbsoluteW;
                    _relativeY = _relativeY - this.AbsoluteH;
                    break;
            }
        }

        /// <summary>
        /// A subform parent that refuses to split vetoes this content too, and that check recurses
        /// up through subform ancestors. Otherwise splitting is allowed only when keep intact is
        /// none.
        /// </summary>
        public virtual bool CanSplit()
        {
            if(ImmediateParent is SubformLayoutContent && !(ImmediateParent as SubformLayoutContent).CanSplit())
                return false;

            return (_keep.intact == AreaConstraint.none);
        }

        /// <summary>
        /// Both overloads return -1 in this base class; derived layouts override them.
        /// </summary>
        public virtual int FindSplitStart(LayoutContent afterSplit, bool isNewPage)
        {
            return -1;
        }

        public virtual int FindSplitStart(bool isNewPage)
        {
            return -1;
        }

        /// <summary>
        /// Recursive: RelativeX plus the parent's AbsoluteX, down to zero at the root. Example:
        /// RelativeX 10 under a parent at absolute 50 gives 60.
        /// </summary>
        public override Measurement AbsoluteX
        {
            get
            {
                return RelativeX + XOffset;
            }
        }

        public override Measurement AbsoluteY
        {
            get
            {
                return RelativeY + YOffset;
            }
        }

        /// <summary>
        /// Without rotation these just pass through to AbsoluteW/AbsoluteH, including the setter.
        /// </summary>
        public virtual Measurement RotatedW
        {
            get { return AbsoluteW; }
            set { AbsoluteW = value; }
        }

        public virtual Measurement RotatedH
        {
            get { return AbsoluteH; }
            set { AbsoluteH = value; }
        }

        public Measurement RelativeX
        {
            get { return _relativeX; }
            set { _relativeX = value; }
        }


        public Measurement RelativeY
        {
            get { return _relativeY; }
            set { _relativeY = value; }
        }

       
        public virtual Keep Keep
        {
            get
            {
                return _keep;
            }
        }

        public virtual bool IsRoot
        {
            get
            {
                return false;
            }
        }

        public HAlign HAlign
        {
            get { return _hAlign; }
        }

        public LayoutContentSplitType SplitType
        {
            get { return _splitType; }
        }

        public int ColSpan
        {
            get { return _colSpan; }
        }

        public abstract Measurement NaturalWidth
        {
            get;
        }

        protected Measurement AlignedW
        {
            get { return _alignedW; }
            set { _alignedW = value; }
        }

        protected Measurement AlignedH
        {
            get { return _alignedH; }
            set { _alignedH = value; }
        }

        /// <summary>
        /// Builds a new list on every read, keeping child order and skipping children that are not
        /// LayoutContent; the cast after the type test never yields null.
        /// </summary>
        public IReadOnlyList<LayoutContent> ChildContent
        {
            get
            {
                return ChildNodes.Where(n => n is LayoutContent).Select(n => n as LayoutContent).ToList();
            }
        }

        public abstract Measurement NaturalHeightTop
        {
            get;
        }

        public abstract Measurement NaturalHeightBottom
        {
            get;
        }

        /// <summary>
        /// Sum of top and bottom natural heights, capped at _maxH. Example: top 30 and bottom 20
        /// with _maxH 40 gives 40.
        /// </summary>
        public Measurement NaturalHeight
        {
            get 
            { 
                if(NaturalHeightTop + NaturalHeightBottom > _maxH)
                    return _maxH;

                return NaturalHeightTop + NaturalHeightBottom; 
            }
        }

        public abstract void SetSplit(Measurement pStartH, Measurement pStopH);

        public abstract Measurement GetValidSplit(Measurement startHeight);

        public abstract FieldType FieldType
        {
            get;
        }

        public IJSXFANode JSXFANode
        {
            get { return _fde; }
        }

        /// <summary>
        /// Returns the form node's name as is, which can be null, unlike LayoutElement.name, which
        /// falls back to the class name.
        /// </summary>
        public string Name
        {
            get 
            {
                return _fde.name;
            }
        }

        /// <summary>
        /// Empty string when the form node has no parent or the parent has no SOM expression.
        /// </summary>
        public string ParentUniqueName
        {
            get 
            {
                if (_fde.parent != null && _fde.parent.somExpression != null)
                    return _fde.parent.somExpression;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Null when there is no parent or the parent does not implement IXFAContent.
        /// </summary>
        public IXFAContent Parent
        {
            get 
            {
                return ImmediateParent as IXFAContent;
            }
        }

        public XFA.SOM.SOMExpression SOMExpression 
        {
            get { return _fde.SOMExpression; }
        }

        // GetMatchingFullSOMs (IXFAContent): the form nodes that the address matches from this content's form
        // node, each by its full SOM address
        public IEnumerable<ISOMExpression> GetMatchingFullSOMs(ISOMExpression som)
        {
            if (som == null)
                throw new ArgumentNullException();
            List<ISOMExpression> addresses = new List<ISOMExpression>();
            // An address from another ISOMExpression implementation is rebuilt from its raw text
            // before the form node's indexer evaluates it. Results are collected eagerly into a
            // list.
            foreach (XFATreeNode node in _fde[som as SOMExpression ?? new SOMExpression(som.RawExpressionText)])
                addresses.Add(node.SOMExpression);
            return addresses;
        }

        public AnchorType AnchorType { get { return _anchorType; } }

        /// <summary>
        /// X, Y, W and H are the absolute geometry converted to points.
        /// </summary>
        public virtual float X
        {
            get
            {
                return AbsoluteX.ValueInPoints;
            }
        }

        public virtual float Y
        {
            get
            {
                return AbsoluteY.ValueInPoints;
            }
        }

        public virtual float W
        {
            get
            {
                return AbsoluteW.ValueInPoints;
            }
        }

        public virtual float H
        {
            get
            {
                return AbsoluteH.ValueInPoints;
            }
        }

        /// <summary>
        /// Each margin getter returns 0 when the margin or that inset is missing.
        /// </summary>
        public float MarginTopPts
        {
            get
            {
                if (_margin != null && _margin.topInset != null)
                    return _margin.topInset.ValueInPoints;

                return 0;
            }
        }

        public float MarginBottomPts
        {
            get
            {
                if (_margin != null && _margin.bottomInset != null)
                    return _margin.bottomInset.ValueInPoints;

                return 0;
            }
        }

        public float MarginRightPts
        {
            get
            {
                if (_margin != null && _margin.rightInset != null)
                    return _margin.rightInset.ValueInPoints;

                return 0;
            }
        }

        public float MarginLeftPts
        {
            get
            {
                if (_margin != null && _margin.leftInset != null)
                    return _margin.leftInset.ValueInPoints;

                return 0;
            }
        }

        public string FullName
        {
            get
            {
                return SOMExpression.RawExpressionText;
            }
        }

        public IBorder Border
        {
            get
            {
                return _border;
            }
        }


        public IPara Para
        {
            get
            {
                return _para;
            }
        }

        public Presence Presence
        {
            get
            {
                return _presence;
            }
        }

        /// <summary>
        /// Subscriptions go straight to the form node's event. The lock is per layout instance, so
        /// it serializes only add and remove calls made through this wrapper.
        /// </summary>
        public event EventHandler<InvokeContentRedrawArgs> XFANodePropertyChanged
        {
            add
            {
                lock (eventLock)
                {
                    _fde.XFANodePropertyChanged += value;
                }
            }
            remove
            {
                lock (eventLock)
                {
                    _fde.XFANodePropertyChanged -= value;
                }
            }
        }

        public event EventHandler<ErrorStateChangedEventArgs> ErrorStateChanged
        {
            add
            {
                lock (eventLock)
                {
                    _fde.ErrorStateChanged += value;
                }
            }
            remove
            {
                lock (eventLock)
                {
                    _fde.ErrorStateChanged -= value;
                }
            }
        }
        public string ToolTip
        {
            get { return _toolTip; }
        }
    }
}
