/*
 * Builds the layout node for one page area from its form element. The constructor copies the
 * numbering attributes, then Initialize walks the element's children: it registers content areas
 * and turns draws, fields and nested subforms into layout children. Subform contents are filled
 * recursively through each subform's own AddContent, and rich-text nodes are sized through the
 * optional metrics helper as they are created. A stack of content-area indexes records every area
 * entered, so CurrentContentArea, GoToNextContentArea, GoToSpecifiedArea and RollBackToPrevious
 * all read or change the same history, which ContentAreaUseOrder reports oldest first.
 */
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.Interfaces;
using System;
using System.Collections.Generic;
using BlankOrNotBlank = Mirilix.XFA.DOMTemplate.BlankOrNotBlank;


namespace Mirilix.XFA.DOMLayout
{
    internal class LayoutPageAreaNode : LayoutPaginationNode
    {
        private int _initialNumber = 1;
		private int _numbered = 1;
		private List<LayoutContentAreaNode> _contentAreas;
        /// <summary>
        /// History of content-area indexes entered on this page, newest on top; an index can appear
        /// more than once because every move pushes without checking what is already there.
        /// </summary>
        private Stack<int> _usedCAIndexes;
        private int _currentCAIndex;
        private BlankOrNotBlank _blankOrNot;
        private OddOrEven _oddOrEven;
        private PagePosition _pagePosition;
        protected IXFARichTextMetrics _richTextMetricsHelper;
        internal IReadOnlyList<LayoutContentAreaNode> ContentAreas { get { return _contentAreas; } }
        /// <summary>
        /// Stack.CopyTo writes the top element first, so the array is reversed to give entry order;
        /// for pushes 0, 1, 2 the copy is [2, 1, 0] and the result is [0, 1, 2].
        /// </summary>
        internal IReadOnlyList<int> ContentAreaUseOrder
        {
            get
            {
                int[] returnArr = new int[_usedCAIndexes.Count];
                _usedCAIndexes.CopyTo(returnArr, 0);
                Array.Reverse(returnArr, 0, returnArr.Length);
                return returnArr;
            }
        }
        public LayoutPageAreaNode(FormDOMElement fde, IXFARichTextMetrics pRichTextMetrics)
            : base(fde)
        {
            // Only page-area elements are accepted; anything else throws before any field is set.
            if (!(fde.TemplateElement is PageArea))
                throw new InvalidOperationException();
            PageArea pageArea   = fde.TemplateElement as PageArea ;
            this._blankOrNot    = pageArea.BlankOrNotBlank;
			_initialNumber      = pageArea.InitialNumber.Value;
			_numbered           = pageArea.Numbered.Value;
			this._oddOrEven     = pageArea.OddOrEven;
            this._pagePosition  = pageArea.PagePosition;
            this._usedCAIndexes = new Stack<int>();
            AbsoluteX           = FDE_X;
            AbsoluteY           = FDE_Y;
            // The helper must be stored before Initialize runs, because SizeRichTextContent reads
            // it while the children are being built.
            _richTextMetricsHelper = pRichTextMetrics;
            Initialize();
		}

        private void SizeRichTextContent(LayoutContentNode pNode)
        {
            // With no helper the node keeps its own sizes and no rich-text values are set on it.
            if (_richTextMetricsHelper != null)
            {
                float getH;
                float getW = pNode.AbsoluteW.ValueInPoints;

                // A width-growable node gets both width and height from the helper; otherwise its
                // current width in points stays fixed and only the height for that width is asked
                // for.
                if (pNode.IsColWGrowable)
                {
                    _richTextMetricsHelper.GetRichTextSize(pNode, out getW, out getH);
                    pNode.RichTextW = new Measurement(getW, MeasurementUnits.pt);
                }
                else
                {
                    getH = _richTextMetricsHelper.GetRichTextHeight(pNode, getW);
                }

                pNode.RichTextH = new Measurement(getH, MeasurementUnits.pt);

                pNode.SetRichTextHelper(_richTextMetricsHelper);
            }
        }
        private void Initialize()
        {
            foreach (FormDOMElement c in FormDOMElement.Children)
            {
                // Content areas are tested on their own, so a content-area element is registered
                // through AddContentArea and then matches neither branch below.
                if (c.TemplateElement is ContentArea)
                {
                    AddContentArea(new LayoutContentAreaNode(c, this));
                }
                if (c.TemplateElement is Draw || c.TemplateElement is Field)
                {
                    LayoutContentNode child = new LayoutContentNode(c);
                    SizeRichTextContent(child);
                    AddChild(child);
                }
                else if (c.TemplateElement is SubForm || // Child SubForm
                    c.TemplateElement is XFA.DOMTemplate.Area || // Child Area
                    c.TemplateElement is ExclusionGroup) // Child ExlusionGroup
                {
                    // The subform is attached to the page before its own children are added, and
                    // InitializeSubform then places each child through the subform's AddContent.
                    SubformLayoutContentNode cSub = SubformLayoutContentNode.CreateSubform(c);
                    AddChild(cSub);
                    InitializeSubform(cSub);
                }
            }
        }
        /// <summary>
        /// Recurses depth-first, so a nested subform is filled completely before its next sibling
        /// is read.
        /// </summary>
        private void InitializeSubform(SubformLayoutContentNode pSub)
        {
            foreach (FormDOMElement c in pSub.FormDOMElement.Children)
            {
                if (c.TemplateElement is Draw || c.TemplateElement is Field)
                {
                    LayoutContentNode child = new LayoutContentNode(c);
                    SizeRichTextContent(child);
                    pSub.AddContent(child);
                }
                else if (c.TemplateElement is SubForm || // Child SubForm
                    c.TemplateElement is XFA.DOMTemplate.Area || // Child Area
                    c.TemplateElement is ExclusionGroup) // Child ExlusionGroup
                {
                    SubformLayoutContentNode cSub = SubformLayoutContentNode.CreateSubform(c);
                    pSub.AddContent(cSub);
                    InitializeSubform(cSub);
                }
            }
        }
        public bool IsBlank
        {
            get
            {
                // A page counts as blank only when none of its content areas reports IsFilled.
                foreach (LayoutContentAreaNode lcn in _contentAreas)
                {
                    if (lcn.IsFilled())
                        return false;
                }
                return true;
            }
        }
        private bool AddContentArea(LayoutContentAreaNode lcn)
        {
            // The area becomes an ordinary child as well as a list entry; the list and the current
            // index are created only when the first area arrives.
            AddChild(lcn);
            if (_contentAreas == null)
            {
                _contentAreas = new List<LayoutContentAreaNode>();
                _currentCAIndex = 0;
            }
            _contentAreas.Add(lcn);
            return true;
        }
        private bool AddContent(LayoutContentNode pContent)
        {
            return AddChild(pContent);
        }

        public bool GoToFirstChild()
        {
            // Throws when the page has no content areas; otherwise it resets to area 0 and pushes
            // it, even if 0 is already on top.
            if (_contentAreas == null || _contentAreas.Count < 1)
                throw new InvalidOperationException();
            _currentCAIndex = 0;
            _usedCAIndexes.Push(0);
            return true;
        }
		public int Numbered { get { return _numbered; } }
		public int InitialNumber { get { return _initialNumber; } }
		public LayoutContentAreaNode CurrentContentArea
        {
            get
            {
                // The first read with an empty history enters area 0 through GoToFirstChild; the
                // area returned is always the one on top of the stack.
                if (_usedCAIndexes.Count < 1)
                {
                    GoToFirstChild();
                    return _contentAreas[_usedCAIndexes.Peek()];
                }
                else
                    return _contentAreas[_usedCAIndexes.Peek()];
            }
        }
        public bool GoToNextContentArea()
        {
            // Advances only while a later area exists: with three areas and current index 2 the
            // test is 2 >= 3, so it returns false and nothing is pushed.
            if (_contentAreas.Count - 1 >= _currentCAIndex + 1)
            {    
                _currentCAIndex++;
                _usedCAIndexes.Push(_currentCAIndex);
                return true;
            }
            else
                return false;
        }
        public bool RollBackToPrevious()
        {
            // The first entry is never popped, so rolling back always leaves one area selected.
            if (_usedCAIndexes.Count <= 1)
                return false;
            // The area being left is emptied before its index is popped, and the current index is
            // then restored from the new top of the stack.
            _contentAreas[_currentCAIndex].ClearContentArea();
            _usedCAIndexes.Pop();
            _currentCAIndex = _usedCAIndexes.Peek();
            return true;
        }
        internal override bool GoToSpecifiedArea(FormDOMElement fde, bool pStartNew)
        {
            // Matches by reference in list order; with pStartNew an area already marked IsUsed is
            // skipped, so the first unused match wins, and false is returned when none qualifies.
            for (int i = 0; i < _contentAreas.Count; i++)
            {
                if (ReferenceEquals(_contentAreas[i].FormDOMElement, fde))
                {
                    if (!pStartNew || !_contentAreas[i].IsUsed)
                    {
                        _currentCAIndex = i;
                        _usedCAIndexes.Push(_currentCAIndex);
                        return true;
                    }
                }
            }
            return false;
        }
        public LayoutContentNode GetFirstLeafNode()
        {
            LayoutElement temp = this;
            // Follows the first child at each level down to a node with no children, returning it
            // only if it is a LayoutContentNode and null otherwise.
            while (temp.ChildNodes != null && temp.ChildrenCount > 0)
                temp = temp.ChildNodes[0];

            if(temp is LayoutContentNode)
                return temp as LayoutContentNode;
            

            return null;
        }
    }
}
