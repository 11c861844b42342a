/*
 * Stacks content top to bottom: each new item goes at the left inset directly under the previous
 * one. CalculateExpansion reports the size the node would take with a candidate item, using the
 * widest item for the width and the summed heights for the height.
 */
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMLayout;
using Mirilix.XFA.DOMTemplate;

namespace Mirilix.XFA
{
    namespace DOMLayout
    {
        internal class TBSubformLayoutContentNode : SubformLayoutContentNode
        {

            public TBSubformLayoutContentNode(FormDOMElement fde, bool isRoot)
                : base(fde, isRoot)
            {
            }
            /// <summary>
            /// Default becomes None; an explicitly set keep value is left alone.
            /// </summary>
            override protected void SetKeepIntactDefault()
            {
                if (_keep.Intact == AreaConstraint.Default)
                    _keep.Intact = AreaConstraint.None;
            }
            public override bool AddContent(LayoutContentNode pContent)
            {
                Measurement contentW = null;
                Measurement contentH = null;

                contentW = pContent.AbsoluteW;
                contentH = pContent.AbsoluteH;
                if (!FitAndExpand(pContent, contentW, contentH))
                    return false;

                pContent.RelativeX = Margin.LeftInset;
                // AbsoluteH is read after the fit has grown the node, so the item lands at the
                // bottom. For example, height 5in, a 2in item and a 0.25in bottom inset give y
                // 2.75in.
                pContent.RelativeY = ((float)AbsoluteH) - contentH - MarginBottomInset;
                return base.AddContent(pContent);
            }
            public override void ForceAddContent(LayoutContentNode pContent)
            {
                Measurement contentW = null;
                Measurement contentH = null;

                contentW = pContent.AbsoluteW;
                contentH = pContent.AbsoluteH;
                ForceFitAndExpand(pContent, contentW, contentH);

                pContent.RelativeX = Margin.LeftInset;
                pContent.RelativeY = ((float)AbsoluteH) - contentH - MarginBottomInset;
                base.AddContent(pContent);
            }
            /// <summary>
            /// For lcn the proposed size replaces its own, and when lcn is not yet a child its size
            /// is added at the end. Example: a growable node with items of 3x1 and 2x2 plus a 4x1
            /// candidate yields w 4, h 4. newRowMax and newRowWidth are never written.
            /// </summary>
            protected override void CalculateExpansion(LayoutContentNode lcn, ref Measurement w, ref Measurement h, ref Measurement newRowMax, ref Measurement newRowWidth)
            {
                Measurement aw = 0;
                Measurement ah = 0;
                Measurement currentW = 0;
                Measurement currentH = 0;
                bool useNewVals = true;

                foreach (LayoutElement le in ChildNodes)
                {
                    if (object.ReferenceEquals(le, lcn))
                    {
                        aw = w;
                        ah = h;
                        useNewVals = false;
                    }
                    else
                    {
                        aw = le.AbsoluteW;
                        ah = le.AbsoluteH;
                    }

                    if (_isWGrowable)
                    {
                        if (aw > currentW)
                            currentW = aw;
                    }
                    else
                    {
                        currentW = CurrentW;
                    }
                    if (_isHGrowable)
                        currentH += ah;
                    else
                        currentH = CurrentH;

                }

                if (useNewVals)
                {
                    if (_isWGrowable)
                    {
                        if (w > currentW)
                            currentW = w;
                    }
                    else
                    {
                        currentW = CurrentW;
                    }
                    currentH += h;
                }

                w = currentW;
                h = currentH;
            }
            /// <summary>
            /// The next item's vertical location is the height already filled.
            /// </summary>
            public override Measurement GetLayoutLocationH(LayoutContentNode pNewContent)
            {
                return _currentH;
            }

        }
    }
}
