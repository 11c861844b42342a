using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Mirilix.Core.XFA.DOMRoots;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMForm;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Core.XFA.SOM;

namespace Mirilix.Core.XFA.DOMLayout
{
    /// <summary>
    /// Layout content for a subform, an exclusion group (radio-button group) or an area. It tracks
    /// the current inner size, excluding margins, and pushes growth up through parent subforms. It
    /// also picks split points for page breaks and forwards radio values and events to the
    /// underlying form node.
    /// </summary>
    internal abstract class SubformLayoutContent : LayoutContent, IXFAExclusionGroup, IXFAContent
    {
        protected Mirilix.Core.XFA.DOMHierarchy.Layout _layout;
        private Mirilix.Core.XFA.DOMHierarchy.Access _access;
        private bool _isRoot = false;
        private bool _hasOverflowed = false;
        protected Measurement _currentW;
        protected Measurement _currentH;
        protected Measurement _rowMax = new Measurement(0);
        protected Measurement _rowWidth = new Measurement(0);
        protected Measurement _rowHeight = new Measurement(0);

        #region Constructor
        public SubformLayoutContent(SubForm pSubform, bool isRoot) : base(pSubform)
        {
            _isRoot = isRoot;
            _w = pSubform.w;
            _h = pSubform.h;
            _x = pSubform.x;
            _y = pSubform.y;
            _minW = pSubform.minW;
            _minH = pSubform.minH;
            _maxW = pSubform.maxW;
            _maxH = pSubform.maxH;
            _colSpan = pSubform.colSpan;
            _layout = pSubform.layout;
            _anchorType = pSubform.anchorType;
            _presence = pSubform.presence;
            if (pSubform.Margin != null) _margin = pSubform.Margin;
            if (pSubform.Keep != null) _keep = pSubform.Keep;
            if (pSubform.Para != null) _para = pSubform.Para;
            if (pSubform.Border != null) _border = pSubform.Border;
            _access = pSubform.access;
            _hAlign = pSubform.hAlign;
            Initialize();
        }

        public SubformLayoutContent(Mirilix.Core.XFA.DOMHierarchy.ExclusionGroup pExclGroup, bool isRoot) : base(pExclGroup)
        {
            _isRoot = isRoot;
            _w = pExclGroup.w;
            _h = pExclGroup.h;
            _x = pExclGroup.x;
            _y = pExclGroup.y;
            _minW = pExclGroup.minW;
            _minH = pExclGroup.minH;
            _maxW = pExclGroup.maxW;
            _maxH = pExclGroup.maxH;
            _colSpan = pExclGroup.colSpan;
            _layout = pExclGroup.layout;
            _anchorType = pExclGroup.anchorType;
            _presence = pExclGroup.presence;
            if (pExclGroup.Margin != null) _margin = pExclGroup.Margin;
            if (pExclGroup.Para != null) _para = pExclGroup.Para;
            if (pExclGroup.Border != null) _border = pExclGroup.Border;
            _access = pExclGroup.access;
            _hAlign = pExclGroup.hAlign;
            Initialize();
        }

        public SubformLayoutContent(Area pArea, bool isRoot) : base(pArea)
        {
            _isRoot = isRoot;
            _w = null;
            _h = null;
            _x = pArea.x;
            _y = pArea.y;
            _minW = new Measurement(0);
            _minH = new Measurement(0);
            _maxW = new Measurement(0);
            _maxH = new Measurement(0);
            _colSpan = pArea.colSpan;
            _anchorType = Mirilix.Core.XFA.DOMHierarchy.AnchorType.topLeft;
            _presence = Mirilix.Core.XFA.DOMHierarchy.Presence.visible;
            _layout = Mirilix.Core.XFA.DOMHierarchy.Layout.position;
            Initialize();
        }
        #endregion

        public override Mirilix.Core.XFA.FieldType FieldType
        {
            get { if (_fde is ExclusionGroup) return Mirilix.Core.XFA.FieldType.ExclusionGroup; else return Mirilix.Core.XFA.FieldType.Subform; }
        }

        public Mirilix.Core.XFA.DOMHierarchy.Layout LayoutType
        {
            get { return _layout; }
        }

        public override bool IsRoot
        {
            get { return _isRoot; }
        }

        public bool HasOverflowed
        {
            get { return _hasOverflowed; }
        }

        public Measurement CurrentW
        {
            get { return _currentW; }
        }

        // GetLayoutLocationH: every layout kind overrides it and LayoutProcessor calls it, but its declaration was lost
        public abstract Measurement GetLayoutLocationH(LayoutContent pNewContent);

        public Measurement CurrentH
        {
            get { return _currentH; }
        }

        /// <summary>
        /// Called when layouter is first receiving the SubformLayoutContent object
        /// Must be called by all implementing classes!
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Keep-intact defaults must be set before the size is computed, because later split
            // and fit logic reads _keep.
            SetKeepIntactDefaults();
            // The current size is the inner box, so margins are taken off the declared size. For
            // example, w = 100 with left and right insets of 5 each gives _currentW = 90. A null
            // or zero size means the box starts empty and grows with its content.
            if (_w != null && _w.Value != 0.0f) _currentW = new Measurement((float)_w - (float)TotalMarginW);
            else _currentW = new Measurement(0.0f);
            if (_h != null && _h.Value != 0.0f) _currentH = new Measurement((float)_h - (float)TotalMarginH);
            else _currentH = new Measurement(0.0f);
        }

        public override int FindSplitStart(LayoutContent afterSplit, bool isNewPage)
        {
            // This returns -1 when the subform must stay whole: it is kept intact to its content
            // area, or kept intact to its page while already on a new page, or it has no children
            // to split between.
            if (_keep.intact == Mirilix.Core.XFA.DOMHierarchy.AreaConstraint.contentArea || (isNewPage && _keep.intact == Mirilix.Core.XFA.DOMHierarchy.AreaConstraint.pageArea) || ChildrenCount == 0) return -1;
            int lidx = ChildNodes.Count - 1;
            LayoutContent lcn = ChildNodes[lidx] as LayoutContent;
            // The walk starts with the pair formed by the last existing child and the incoming
            // piece. It then moves left one pair at a time.
            LayoutContent rcn = afterSplit;
            while (true)
            {
                // A break is allowed only where neither side asks to stay with its neighbour. The
                // index returned is that of the left child of the pair, so the split falls after
                // it.
                if (lcn.Keep.next == Mirilix.Core.XFA.DOMHierarchy.AreaConstraint.none
                    && rcn.Keep.previous == Mirilix.Core.XFA.DOMHierarchy.AreaConstraint.none)
                    return lidx;
                if (lidx == 0) break;
                //keep left walking left
                //some subform keep rules are ignored for findsplit (not breaking subforms unless necessary)
                rcn = ChildNodes[lidx--] as LayoutContent;
                lcn = ChildNodes[lidx] as LayoutContent;
            }
            return -1;
        }

        /// <summary>
        /// No content split
        /// Find the break between existing content that is unnecessary to break between
        /// </summary>
        /// <returns></returns>
        public override int FindSplitStart(bool isNewPage)
        {
            // With fewer than two children there is no gap between existing content, so no split
            // exists.
            if (_keep.intact == Mirilix.Core.XFA.DOMHierarchy.AreaConstraint.contentArea || (isNewPage && _keep.intact == Mirilix.Core.XFA.DOMHierarchy.AreaConstraint.pageArea) || ChildrenCount == 0 || ChildrenCount == 1) return -1;
            int lidx = ChildNodes.Count - 1;
            // The last two children form the first pair checked. lidx ends on the left one.
            LayoutContent rcn = ChildNodes[lidx--] as LayoutContent;
            LayoutContent lcn = ChildNodes[lidx] as LayoutContent;
            while (true)
            {
                if (lcn.Keep.next == Mirilix.Core.XFA.DOMHierarchy.AreaConstraint.none
                    && rcn.Keep.previous == Mirilix.Core.XFA.DOMHierarchy.AreaConstraint.none)
                    return lidx;
                if (lidx == 0) break;
                //keep left walking left
                //some subform keep rules are ignored for findsplit (not breaking subforms unless necessary)
                rcn = ChildNodes[lidx--] as LayoutContent;
                lcn = ChildNodes[lidx] as LayoutContent;
            }
            return -1;
        }

        /// <summary>
        /// Calculates the width of the subform when built-in layout is TB or LR-TB etc.
        /// </summary>
        /// <param name="lcn">The child attempting to expand us</param>
        /// <param name="w">Width of the child</param>
        /// <param name="h">Height of the child</param>
        /// <param name="newRowMax">The width of the tallest child in the current subform's'row</param>
        /// <param name="newRowWidth">The width of the entire row</param>
        protected virtual void CalculateExpansion(LayoutContent lcn, ref Measurement w, ref Measurement h,
            ref Measurement newRowMax, ref Measurement newRowWidth)
        {
            throw new InvalidOperationException(); //Implementations override this
        }

        /// <summary>
        /// Cannot fit more content, default for subform is FALSE since they are infinitely expandable by default
        /// </summary>
        /// <returns></returns>
        public virtual bool IsFull()
        {
            return false;
        }

        public bool IsFlowed
        {
            get { return _layout == Mirilix.Core.XFA.DOMHierarchy.Layout.lr_tb || _layout == Mirilix.Core.XFA.DOMHierarchy.Layout.rl_tb || _layout ==Mirilix.Core.XFA.DOMHierarchy.Layout.tb; }
        }

        /// <summary>
        /// This resolves a leader or trailer reference. An XML ID is looked up locally first, then
        /// across the whole form. Otherwise a SOM expression or an explicit address is used, and
        /// the first match wins. Only a SubForm or SubFormSet is returned. Any other match, or no
        /// match, gives null.
        /// </summary>
        private XFANode GetLayoutTarget(LayoutTarget pLayoutTarget, ref int pInstances, out bool pMaxReached)
        {
            pMaxReached = false;
            if (pLayoutTarget == null)
                return null;

            XFANode retVal = null;

            var target = pLayoutTarget.Target;
            if (pLayoutTarget.IsXMLID)
            {
                retVal = _fde.FindElementByID(pLayoutTarget.XMLID);

                if(retVal == null)
                {
                    retVal = _fde.XFARoot.FindElementByID(pLayoutTarget.XMLID);
                }
            }
            else if (pLayoutTarget.IsSOMExpression && !string.IsNullOrWhiteSpace(pLayoutTarget.SOMExpressionPart))
            {
                var foundNodes = _fde[new SOMExpression(pLayoutTarget.SOMExpressionPart)];
                if (foundNodes != null && foundNodes.Count() > 0)
                {
                    retVal = (foundNodes.First() as XFANode);
                }
            }
            else if (pLayoutTarget.IsExplicitAddressing)
            {
                var foundNodes = _fde[new SOMExpression(pLayoutTarget.ExplicitAddress)];
                if (foundNodes != null && foundNodes.Count() > 0)
                {
                    retVal = (foundNodes.First() as XFANode);
                }
            }

            if(retVal != null)
            {
                if(retVal is SubForm || retVal is SubFormSet)
                {
                    if (retVal is SubForm)
                    {
                        // A MaxInstances of -1 means no limit. Each successful lookup counts one
                        // more use through pInstances, so the caller must store the count back.
                        if ((retVal as SubForm).MaxInstances == -1 || pInstances < (retVal as SubForm).MaxInstances)
                        {
                            pInstances++;
                            return retVal;
                        }
                        else
                        {
                            // This reports that the limit is reached rather than returning the
                            // node, so the caller can move off this target.
                            pMaxReached = true;
                        }
                    }
                    else if(retVal is SubFormSet)
                    {
                        if ((retVal as SubFormSet).MaxInstances == -1 || pInstances < (retVal as SubFormSet).MaxInstances)
                        {
                            pInstances++;
                            return retVal;
                        }
                        else
                        {
                            pMaxReached = true;
                        }
                    }
                }
            }

            return null;
        }

        public XFANode OverflowLeader
        {
            get
            {
                if (!(_fde is SubForm))
                    return null;

                Overflow of = null;
                XFANode lead = null;
                of = (_fde as SubForm).Overflow;
                if (of != null && of.LayoutLeader!=null)
                {
                    var inst = (_fde as SubForm).LeaderInstances;
                    bool maxReached;
                    lead = GetLayoutTarget(of.LayoutLeader, ref inst, out maxReached);
                    // Once the current leader has been used its maximum number of times, it is
                    // removed from the overflow and the lookup is retried with the count reset to
                    // zero. The count is then saved on the subform, so later calls continue from
                    // it.
                    if (maxReached)
                    {
                        of.RemoveLayoutLeader();
                        inst = 0;
                        lead = GetLayoutTarget(of.LayoutLeader, ref inst, out maxReached);
                    }
                    (_fde as SubForm).LeaderInstances = inst;
                }
                return lead;
            }
        }

        public void MarkOverflowTrailerUnused()
        {
            if (!(_fde is SubForm))
                return;

            // This gives back one trailer use that was counted but not placed. The count never
            // goes below zero.
            if((_fde as SubForm).TrailerInstances>0)
                (_fde as SubForm).TrailerInstances--;
        }

        public XFANode OverflowTrailer
        {
            get
            {
                if (!(_fde is SubForm))
                    return null;

                Overflow of = null;
                XFANode trailer = null;

                of = (_fde as SubForm).Overflow;
                if (of != null && of.LayoutTrailer != null)
                {
                    var inst = (_fde as SubForm).TrailerInstances;
                    bool maxReached;
                    trailer = GetLayoutTarget(of.LayoutTrailer, ref inst, out maxReached);
                    // This works the same way as the leader: an exhausted trailer is removed, and
                    // counting restarts for whatever target the lookup now gives.
                    if (maxReached)
                    {
                        of.RemoveLayoutTrailer();
                        inst = 0;
                        trailer = GetLayoutTarget(of.LayoutTrailer, ref inst, out maxReached);
                    }
                    (_fde as SubForm).TrailerInstances = inst;
                }
                return trailer;
            }
        }

        /// <summary>
        /// This is a trial fit only. expand is false, so no sizes change on this subform or its
        /// parents.
        /// </summary>
        public bool TestAddTrailer(LayoutContent pContent)
        {
            Measurement saveW = null;
            Measurement saveH = null;
            saveW = pContent.RotatedW;
            saveH = pContent.RotatedH;
            return FitAndExpand(pContent, saveW, saveH, false);
        }

        public void ResizeHierarchy()
        {
            // Passing zero sizes lets CalculateExpansion recompute from existing content, and the
            // result propagates up the parent chain. This only happens when height can grow.
            if(_isHGrowable)
                FitAndExpand(null, new Measurement(0), new Measurement(0), true);
        }

        /// <summary>
        /// Called by children of this element to let us know that they've expanded into us
        /// </summary>
        /// <param name="lcn">The child content attempting to fit & expand into this element</param>
        /// <param name="expandedW">>Total new width requirement of this parent element (parent.current_w)</param>
        /// <param name="expandedH">Total new height requirement of this parent element (parent.current_h)</param>
        /// <returns>True if the fit and expansion is successful. Expansions can fail if there is not enough room in the area we are
        ///     attempting to put this parent element into</returns>
        public virtual bool FitAndExpand(LayoutContent lcn, Measurement expandedW, Measurement expandedH, bool expand = true)
        {
            // This is the pre-growth size. A fixed dimension is compared against it, and the fit
            // fails if the child would exceed it.
            var saveW = CurrentW;
            var saveH = CurrentH;
            Measurement newW = expandedW;
            Measurement newH = expandedH;
            // The value -1 is a sentinel meaning CalculateExpansion left the row values untouched.
            // Only values it actually set are committed.
            Measurement rowMax = new Measurement(-1);
            Measurement rowWidth = new Measurement(-1);
            CalculateExpansion(lcn, ref newW, ref newH, ref rowMax, ref rowWidth);
            if (!_isWGrowable && newW > saveW) return false; //Can't expand and we're already wider
            if (!_isHGrowable && newH > saveH) return false; //Can't expand and we're already taller

            //Check to see if parent goes too tall using total of:
            //   Our expanded height       -- newH
            //   Our margins               -- TotalMarginH
            Measurement checkH = newH + TotalMarginH;
            // A split piece carries only its share of the margins. The top piece has no bottom
            // margin, the bottom piece has no top margin, and a middle piece has neither.
            if (_splitType == LayoutContentSplitType.SPLIT_BOTTOM)
                checkH = new Measurement((float)checkH - (float)MarginTopInset); //margin is split between split pieces for this subform, not in split
            else if (_splitType == LayoutContentSplitType.SPLIT_MIDDLE) checkH = new Measurement((float)checkH - (float)TotalMarginH);
            else if (_splitType == LayoutContentSplitType.SPLIT_TOP) checkH = new Measurement((float)checkH - (float)MarginBottomInset);

            // The root subform, or one placed directly on a page area, ends the upward chain.
            // Below a page area the fit always succeeds. Below a content area it succeeds only if
            // the height, margins included, fits the area's usable height.
            if (_isRoot || ImmediateParent is LayoutPageArea)
            {
                //Terminate only if we do in indeed have a page area as parent
                if (ImmediateParent is LayoutPageArea || (ImmediateParent is LayoutContentArea && Measurement.LTE_BasedOnPoints(checkH, GetAbsoluteH())))
                {
                    // When expand is false, the call only reports whether the content would fit.
                    if (expand)
                    {
                        if (_isWGrowable) _currentW = newW;
                        if (_isHGrowable) _currentH = newH;
                        if (rowMax != -1) _rowMax = rowMax;
                        if (rowWidth != -1) _rowWidth = rowWidth;
                    }
                    return true; //We are the root subform, we will terminate the search here
                }

                return false; //We are a subform bound to a page (TB), cannot exceed page size
            }

            if (_isWGrowable || _isHGrowable)
            {
                Boolean shouldExpand = true;
                // The parent receives checkH, which is the height including this subform's own
                // margins, so each level adds its own insets. Sizes here are committed only after
                // every ancestor has accepted the growth, so a refusal higher up leaves this level
                // unchanged.
                if (ImmediateParent is SubformLayoutContent) shouldExpand = (ImmediateParent as SubformLayoutContent).FitAndExpand(this, newW, checkH, expand);
                if (shouldExpand && expand) //Only expand if our parents all expanded properly
                {
                    if (_isWGrowable) _currentW = newW;
                    if (_isHGrowable) _currentH = newH;
                    if (rowMax != -1) _rowMax = rowMax;
                    if (rowWidth != -1) _rowWidth = rowWidth;
                }
                return shouldExpand;
            }

            // A subform that is fixed in both dimensions but already large enough accepts the
            // child without changing any sizes; only its row state moves on.
            if (expand)
            {
                if (rowMax != -1) _rowMax = rowMax;
                if (rowWidth != -1) _rowWidth = rowWidth;
            }
            return true;
        }

        /// <summary>
        /// This is the usable height of the parent content area. On a portrait page, if the area
        /// would reach the page's long side, its offset from the top is subtracted. For example, a
        /// height of 700 at y = 100 on a 792 pt page reaches 800 ≥ 792, so 600 is used.
        /// </summary>
        private Measurement GetAbsoluteH()
        {
            float abs = (float)(ImmediateParent as LayoutContentArea).AbsoluteH;
            if (ImmediateParent?.ImmediateParent is LayoutPageArea)
            {
                LayoutPageArea page = ImmediateParent.ImmediateParent as LayoutPageArea;
                float pageH = page.LongSidePts;
                if (page.PageOrientation == DOMHierarchy.Orientation.portrait
                    && (abs + (ImmediateParent as LayoutContentArea).AbsoluteY >= new Measurement(pageH, MeasurementUnits.pt)))
                    return new Measurement(abs - (float)(ImmediateParent as LayoutContentArea).AbsoluteY);
            }
                return new Measurement(abs);
        }

        /// <summary>
        /// Forcibly expand with page full settings
        /// </summary>
        /// <param name="lcn"></param>
        /// <param name="expandedW"></param>
        /// <param name="expandedH"></param>
        public void ForceFitAndExpand(LayoutContent lcn, Measurement expandedW, Measurement expandedH)
        {
            // Unlike FitAndExpand, there is no fit check and no refusal, so growth always applies
            // here and at each ancestor.
            Measurement newW = expandedW;
            Measurement newH = expandedH;
            Measurement rowMax = new Measurement(-1);
            Measurement rowWidth = new Measurement(-1);
            CalculateExpansion(lcn, ref newW, ref newH, ref rowMax, ref rowWidth);

            if (_isRoot || ImmediateParent is LayoutPageArea)
            {
                //Terminate at root or if we are bound to a page
                if (_isWGrowable) _currentW = newW;
                if (_isHGrowable) _currentH = newH;
                if (rowMax != -1) _rowMax = rowMax;
                if (rowWidth != -1) _rowWidth = rowWidth;
                return;
            }

            if (_isWGrowable || _isHGrowable)
            {
                if (ImmediateParent != null)
                {
                    (ImmediateParent as SubformLayoutContent).ForceFitAndExpand(this, newW, newH + TotalMarginH);
                }
                if (_isWGrowable) _currentW = newW;
                if (_isHGrowable) _currentH = newH;
                if (rowMax != -1) _rowMax = rowMax;
                if (rowWidth != -1) _rowWidth = rowWidth;
            }
        }

        /// <summary>
        /// Main layouter call to this class to attempt to add content
        /// </summary>
        /// <param name="lcn">Content to add to layout</param>
        /// <returns>True if content fits in supplied layout cell, false if it does not fit</returns>
        public virtual bool AddContent(LayoutContent lcn)
        {
            return AddChild(lcn);
        }

        /// <summary>
        /// Lets whoever called us JUST DO the add child and ignore size and fit
        /// </summary>
        /// <param name="lcn"></param>
        /// <param name="anchorAdjusted"></param>
        public virtual void ForceAddContent(LayoutContent lcn, bool anchorAdjusted = false)
        {
            // Forced content bypasses the fit check, so the subform is flagged as overflowed.
            _hasOverflowed = true;
            AddChild(lcn);
        }

        /// <summary>
        /// Lets whoever called us JUST DO the add child and ignore size and fit for split stuff
        /// </summary>
        /// <param name="lcn"></param>
        /// <param name="anchorAdjusted"></param>
        public virtual void AddSplitContent(LayoutContent lcn, bool anchorAdjusted = false)
        {
            ForceAddContent(lcn, anchorAdjusted);
        }

        /// <summary>
        /// Removes the child node (another layout content) that is at the supplied index
        /// </summary>
        /// <param name="pIndex"></param>
        public bool RemoveContent(int pIndex)
        {
            if (pIndex < 0 || pIndex >= ChildNodes.Count) return false;
            if (base.RemoveChild(pIndex)) return true;
            return false;
        }

        /// <summary>
        /// Removes the last instance of a layout content in this subform's childnodes
        /// treats same objects (don't need actual reference), same xfanode, cannot have subform and qsubform with same node
        /// </summary>
        /// <param name="pContent"></param>
        /// <returns></returns>
        public bool RemoveContent(LayoutElement pContent)
        {
            // The search runs from the end, so the last match is the one removed. A match is
            // decided by Equals, not by reference.
            for (int i = ChildNodes.Count - 1; i >= 0; i--)
            {
                if (this.ChildNodes[i].Equals(pContent))
                {
                    return RemoveContent(i);
                }
            }
            return false;
        }

        public override void SetSplit(Measurement pStartH, Measurement pStopH)
        {
            // A piece that starts at 0 and stops short of the full height is the top piece. A
            // later start with a stop short of the end is the middle, and one that reaches the end
            // is the bottom. Continuation pieces restart at relative y 0. A start of 0 whose stop
            // reaches the full height leaves the split type unchanged.
            if (pStartH == 0 && pStopH < AbsoluteH)
                _splitType = LayoutContentSplitType.SPLIT_TOP; //start of subform to the middle
            else if (pStartH > 0 && pStopH < AbsoluteH)
            {
                _relativeY = 0;
                _splitType = LayoutContentSplitType.SPLIT_MIDDLE; //Middle of subform
            }
            else if (pStartH > 0 && pStopH >= AbsoluteH)
            {
                _relativeY = 0;
                _splitType = LayoutContentSplitType.SPLIT_BOTTOM; //Middle of subform to the bottom of it
            }
        }

        protected Measurement TotalMarginH
        {
            get
            {
                return MarginTopInset + MarginBottomInset;
            }
        }

        protected Measurement TotalMarginW
        {
            get
            {
                return _margin.leftInset + _margin.rightInset;
            }
        }

        /// <summary>
        /// Return MarginTop or 0 if a split occured
        /// </summary>
        public Measurement MarginTopInset
        {
            get
            {
                switch (SplitType)
                {
                    case LayoutContentSplitType.SPLIT_MIDDLE:
                    case LayoutContentSplitType.SPLIT_BOTTOM:
                        return new Measurement(0);
                    case LayoutContentSplitType.SPLIT_TOP:
                        return _margin.topInset;
                    case LayoutContentSplitType.SPLIT_NONE:
                    default:
                        return _margin.topInset;
                }
            }
        }

        /// <summary>
        /// Return bottominset or 0 if a split occured
        /// </summary>
        public Measurement MarginBottomInset
        {
            get
            {
                switch (SplitType)
                {
                    case LayoutContentSplitType.SPLIT_BOTTOM:
                        return _margin.bottomInset;
                    case LayoutContentSplitType.SPLIT_TOP:
                    case LayoutContentSplitType.SPLIT_MIDDLE:
                        return new Measurement(0);
                    case LayoutContentSplitType.SPLIT_NONE:
                    default:
                        return _margin.bottomInset;
                }
            }
        }
        
        public override Measurement AbsoluteW
        {
            get
            {
                // An alignment value set by the layouter overrides the size computed from content
                // plus margins.
                if (AlignedW != null) return AlignedW;
                return _currentW + TotalMarginW;
            }
            set
            {
                AlignedW = value;
            }
        }

        public override Measurement AbsoluteH
        {
            get
            {
                // An alignment value overrides the height in the same way as AlignedW does for
                // width.
                if (AlignedH != null) return AlignedH;
                return _currentH + TotalMarginH;
            }
            set
            {
                AlignedH = value;
            }
        }

        public override Measurement GetValidSplit(Measurement splitHeight)
        {
            // Only subforms with no intact constraint can be split. Any other constraint returns
            // 0, which means no valid split inside this subform.
            if (_keep.intact == Mirilix.Core.XFA.DOMHierarchy.AreaConstraint.none) //no intact constraint
            {
                // A split below the subform's end means it fits whole. A split within the bottom
                // margin is pulled back to exclude it. A split within the top margin gives 0.
                if (splitHeight > AbsoluteH)
                {
                    return AbsoluteH;
                }
                else if (splitHeight > new Measurement((float)AbsoluteH - (float)MarginBottomInset))
                {
                    return new Measurement((float)AbsoluteH - (float)MarginBottomInset);
                }
                else if (splitHeight < MarginTopInset)
                {
                    return new Measurement(0);
                }
                bool validate = true;
                // A child that straddles the split line may move the split earlier to its own
                // valid break. A change can make another child straddle the new line, so the scan
                // repeats until a full pass changes nothing. The height only ever decreases, so
                // the loop ends.
                do
                {
                    validate = true;
                    foreach (LayoutElement le in this.ChildNodes)
                    {
                        if (le is LayoutContent)
                        {
                            LayoutContent lcn = le as LayoutContent;
                            if (lcn.RelativeY < splitHeight && (lcn.RelativeY + lcn.RotatedH) > splitHeight)
                            {
                                // The child works in its own coordinates, so the height is passed
                                // relative to the child's top and the result is converted back.
                                Measurement newsplit = lcn.RelativeY + lcn.GetValidSplit(new Measurement((float)splitHeight - (float)lcn.RelativeY));
                                if (newsplit < splitHeight)
                                {
                                    validate = false;
                                    splitHeight = newsplit;
                                }
                            }
                        }

                    }
                }
                while (!validate);

                return splitHeight;
            }
            //some intact constraint, don't split content
            return new Measurement(0);
        }

        public override Measurement NaturalWidth
        {
            get
            {
                return _margin.leftInset + _margin.rightInset;
            }
        }

        public override Measurement NaturalHeightTop
        {
            get
            {
                return _margin.topInset;
            }
        }

        public override Measurement NaturalHeightBottom
        {
            get
            {
                return _margin.bottomInset;
            }
        }

        #region IXFAExclusionGroup
        /// <summary>
        /// Only exclusion groups take radio values. For a plain subform this returns false.
        /// </summary>
        bool Mirilix.Core.XFA.DOMLayout.Interfaces.IXFAExclusionGroup.PassValueToXFA(string pValue)
        {
            if (_fde is ExclusionGroup)
            {
                return (_fde as ExclusionGroup).PassValueToXFA(pValue);
            }
            return false;
        }

        /// <summary>
        /// This is null for anything other than an exclusion group.
        /// </summary>
        string Mirilix.Core.XFA.DOMLayout.Interfaces.IXFAExclusionGroup.RadioValue
        {
            get
            {
                if (_fde is ExclusionGroup)
                {
                    return (_fde as ExclusionGroup).RadioValue;
                }
                return null;
            }
        }

        void Mirilix.Core.XFA.DOMLayout.Interfaces.IXFAExclusionGroup.ResetValue()
        {
        }

        Access Mirilix.Core.XFA.DOMLayout.Interfaces.IXFAExclusionGroup.FieldAccess
        {
            get { return _access; }
        }

        /// <summary>
        /// The event goes to whichever form node backs this content. Areas receive nothing.
        /// </summary>
        public void Event(Mirilix.Core.XFA.EventActivity pEventActivity)
        {
            if(_fde is ExclusionGroup)
            {
                (_fde as ExclusionGroup).InvokeEvent(pEventActivity);
            }
            else if(_fde is SubForm)
            {
                (_fde as SubForm).InvokeEvent(pEventActivity);
            }
        }

        private object eventLock = new object();
        #region ValueChangedEvent
        /// <summary>
        /// Handlers attach to the exclusion group's own event, so value changes are raised by the
        /// form node. For subforms, add and remove do nothing. The lock makes add and remove run
        /// one at a time.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add
            {
                lock(eventLock)
                {
                    if (_fde is ExclusionGroup)
                    {
                        (_fde as ExclusionGroup).ValueChanged += value;
                    }
                }
            }
            remove
            {
                lock (eventLock)
                {
                    if (_fde is ExclusionGroup)
                    {
                        (_fde as ExclusionGroup).ValueChanged -= value;
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
