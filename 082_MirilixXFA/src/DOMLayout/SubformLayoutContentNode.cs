/*
 * Builds container layout nodes for subforms and areas, grows them as children are fitted, and
 * finds where they may be split. CreateSubform picks the concrete node type from the template's
 * layout kind. Each node keeps its inner size in _currentW and _currentH: fixed when the template
 * gives a nonzero size, growing otherwise, while AbsoluteW and AbsoluteH add margins that drop on
 * the cut edges of a split piece. FitAndExpand asks the layout-specific CalculateExpansion how
 * large the node would become with a new child, refuses if a fixed size is exceeded, and passes
 * the growth up through growable subform ancestors before storing it. GetValidSplit picks a cut
 * height and FindSplitStart picks a child index, both respecting keep rules.
 */
using System;
using System.Linq;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMTemplate;

namespace Mirilix.XFA.DOMLayout
{
   // Layout node representing an occurrence of a Subform or Area part of the Form DOM.
   internal class SubformLayoutContentNode : LayoutContentNode
   {
      #region Members
      private SubForm _template;
      private bool _isRoot;
      /// <summary>
      /// Set by ForceAddContent when a child is added regardless of fit.
      /// </summary>
      private bool _hasOverflowed;
      /// <summary>
      /// Inner size without margins; it stays at template size minus margins when fixed and is
      /// grown by FitAndExpand and ForceFitAndExpand otherwise.
      /// </summary>
      protected Measurement _currentW;
      protected Measurement _currentH;
      /// <summary>
      /// Row state for flowed layouts, overwritten with CalculateExpansion output whenever that
      /// output is not -1.
      /// </summary>
      protected Measurement _rowMax = 0f;
      protected Measurement _rowWidth = 0f;
      protected Measurement _rowHeight = 0f;
      private Layout _layoutType;
      #endregion

      #region Property Definitions
      public Measurement CurrentW
      {
         get
         {
            return this._currentW;
         }
      }
      public Measurement CurrentH
      {
         get
         {
            return this._currentH;
         }
      }
      public override bool IsRoot
      {
         get
         {
            return _isRoot;
         }
      }
      public bool HasOverflowed
      {
         get
         {
            return this._hasOverflowed;
         }
      }
      public Layout LayoutType
      {
         get
         {
            return _layoutType;
         }
      }
      #endregion

      #region Public methods
      /// <summary>
      /// Position layout gives an area node when the template element is an Area, otherwise a
      /// positioned subform node; table and row kinds ignore isRoot. An element that is not a
      /// Container, or has a layout kind not listed here, throws.
      /// </summary>
      public static SubformLayoutContentNode CreateSubform( FormDOMElement fde, bool isRoot )
      {
         Container container = fde.TemplateElement as Container;
         if( null == container )
         {
            throw new InvalidOperationException();
         }

         switch( container.Layout )
         {
         case Layout.position:
            // Check for area
            DOMTemplate.Area area = fde.TemplateElement as DOMTemplate.Area;
            if( null != area )
            {
               return new AreaSubformLayoutContentNode( fde, isRoot );
            }
            else
            {
               return new PositionSubformLayoutContentNode( fde, isRoot );
            }
         case Layout.tb:
            return new TBSubformLayoutContentNode( fde, isRoot );
         case Layout.lr_tb:
            return new LRTBSubformLayoutContentNode( fde, isRoot );
         case Layout.rl_tb:
            return new RLTBSubformLayoutContentNode( fde, isRoot );
         case Layout.table:
            return new TableSubformLayoutContentNode( fde );   // isRoot should always be false
         case Layout.row:
            return new RowSubformLayoutContentNode( fde );     // isRoot should always be false
         case Layout.rl_row:
            return new RowSubformLayoutContentNode( fde );     // isRoot should always be false
         default:
            {
               throw new NotSupportedException();
            }
         }
      }

      /// <summary>
      /// A zero template width or height makes that dimension growable from 0, overriding the flags
      /// the base set from the size strings; a nonzero one fixes the inner size to template size
      /// minus margins. Example: width 200 with left and right insets of 10 gives _currentW 180.
      /// </summary>
      public SubformLayoutContentNode( FormDOMElement fde, bool isRoot )
         : base( fde )
      {
         this._isRoot = isRoot;
         DOMTemplate.Container container = ( FormDOMElement.TemplateElement as DOMTemplate.Container );
         if( null == container )
         {
            throw new InvalidOperationException();
         }
         this._layoutType = container.Layout;
         if( fde.Width.Value != 0 )
         {
            this._isWGrowable = false;
            this._currentW = fde.Width - TotalMarginW;
         }
         else
         {
            this._isWGrowable = true;
            this._currentW = 0;
         }
         if( fde.Height.Value != 0 )
         {
            this._isHGrowable = false;
            this._currentH = fde.Height - TotalMarginH;
         }
         else
         {
            this._isHGrowable = true;
            this._currentH = 0;
         }
         _template = fde.TemplateElement as DOMTemplate.SubForm;
      }

      /// <summary>
      /// Walks back from the last child for the first adjacent pair whose keep rules both allow a
      /// break, pairing the last child with afterSplit first, and returns the index of the child
      /// before the break. Example: the last child at index 2 cannot join afterSplit, but child 1
      /// and child 2 both allow a break, so the result is 1. Returns -1 when the node must stay in
      /// one content area, must stay on one page and this is a new page, has no children, or no
      /// pair allows a break.
      /// </summary>
      public override int FindSplitStart( LayoutContentNode afterSplit, bool isNewPage )
      {
         if( ( _keep.Intact == AreaConstraint.ContentArea ) ||
            ( isNewPage && _keep.Intact == AreaConstraint.PageArea ) ||
            ChildrenCount == 0
            )
         {
            return -1;
         }

         int index = ChildNodes.Count - 1;
         LayoutContentNode startContent = ChildNodes[index] as LayoutContentNode;
         LayoutContentNode stopContent = afterSplit;

         bool bContinue;
         do
         {
            bContinue = false;
            if( ( startContent.Keep.Next == AreaConstraint.None ) &&
               ( stopContent.Keep.Previous == AreaConstraint.None ) )
            {
               return index;
            }
            if( index != 0 )
            {
               // The post-decrement moves the pair one child back: the old start becomes the new
               // stop.
               stopContent = ChildNodes[index--] as LayoutContentNode;
               startContent = ChildNodes[index] as LayoutContentNode;
               bContinue = true;
            }
         }
         while( bContinue );

         return -1;
      }

      /// <summary>
      /// Same walk without a following node, so it starts from the last two children and needs at
      /// least two. With children A, B, C it tests B with C and returns 1, then A with B and
      /// returns 0.
      /// </summary>
      public override int FindSplitStart( bool isNewPage )
      {
         if( ( _keep.Intact == AreaConstraint.ContentArea ) ||
            ( isNewPage && _keep.Intact == AreaConstraint.PageArea ) ||
            ChildrenCount == 0 || ChildrenCount == 1
            )
         {
            return -1;
         }

         int index = ChildNodes.Count - 1;
         LayoutContentNode stopContent = ChildNodes[index--] as LayoutContentNode;
         LayoutContentNode startContent = ChildNodes[index] as LayoutContentNode;
         bool bContinue;
         do
         {
            bContinue = false;
            if( ( startContent.Keep.Next == AreaConstraint.None ) &&
               ( stopContent.Keep.Previous == AreaConstraint.None ) )
            {
               return index; // Valid point to split
            }
            if( index != 0 )
            {
               stopContent = ChildNodes[index--] as LayoutContentNode;
               startContent = ChildNodes[index] as LayoutContentNode;
               bContinue = true;
            }
         }
         while( bContinue );

         return -1;
      }

      /// <summary>
      /// Layout-specific hook: it rewrites w and h to this node's inner size with the child added
      /// and may give a new row maximum and row width, where -1 means unchanged. A node type that
      /// keeps this base version throws as soon as it is fitted or forced.
      /// </summary>
      protected virtual void CalculateExpansion( LayoutContentNode lcn, ref Measurement w, ref Measurement h, ref Measurement newRowMax, ref Measurement newRowWidth )
      {
         throw new InvalidOperationException();
      }
      public virtual bool IsFull()
      {
         return false;
      }

      public override void SetSplit( Measurement pStartH, Measurement pStopH )
      {
         // The base will deal with all the needed stuff, and the derived types will make their changes
         // after this function
         base.SetSplit( pStartH, pStopH );
      }

      /// <summary>
      /// Returns false and changes nothing if a fixed dimension would be exceeded. Otherwise the
      /// new size, and any row values that are not -1, are stored only after the relevant parent
      /// accepts it.
      /// </summary>
      public virtual bool FitAndExpand( LayoutContentNode lcn, Measurement expandedW, Measurement expandedH )
      {
         Measurement thisW = CurrentW;
         Measurement thisH = CurrentH;

         Measurement w = expandedW;
         Measurement h = expandedH;

         Measurement newRowMax = -1;
         Measurement newRowWidth = -1;
         CalculateExpansion( lcn, ref w, ref h, ref newRowMax, ref newRowWidth );

         if( !_isWGrowable && ( ( w ) > thisW ) )
         {
            return false;
         }
         if( !_isHGrowable && ( ( h ) > thisH ) )
         {
            return false;
         }

         // A root node whose parent is a content area grows only while its new height fits that
         // area. Under a page area no height check is made. A root node with any other parent
         // refuses.
         if( _isRoot || ImmediateParent is LayoutPageAreaNode )
         {
            if( ImmediateParent is LayoutPageAreaNode ||
                ( ImmediateParent is LayoutContentAreaNode && ( h <= ( ImmediateParent as LayoutContentAreaNode ).AbsoluteH ) ) )
            {
               if( _isWGrowable )
               {
                  _currentW = w;
               }
               if( _isHGrowable )
               {
                  _currentH = h;
               }
               if( newRowMax != -1 )
               {
                  _rowMax = newRowMax;
               }
               if( newRowWidth != -1 )
               {
                  this._rowWidth = newRowWidth;
               }
               return true;
            }
            return false;
         }

         // Ancestors grow first, recursively; if a subform parent refuses, this node keeps its old
         // size and row state. A parent that is not a subform node does not limit growth.
         if( _isWGrowable || _isHGrowable )
         {
            bool result = true;
            if( ImmediateParent != null && ( ImmediateParent is SubformLayoutContentNode ) )
            {
               result = ( ImmediateParent as SubformLayoutContentNode ).FitAndExpand( this, w, h );
            }

            if( result )
            {
               if( _isWGrowable )
               {
                  _currentW = w;
               }
               if( _isHGrowable )
               {
                  _currentH = h;
               }
               if( newRowMax != -1 )
               {
                  _rowMax = newRowMax;
               }
               if( newRowWidth != -1 )
               {
                  this._rowWidth = newRowWidth;
               }
            }
            return result;
         }

         // Fixed-size content that passed the bounds checks above fits without any change to the
         // size of this node; only its row state moves on.
         if( newRowMax != -1 )
         {
            _rowMax = newRowMax;
         }
         if( newRowWidth != -1 )
         {
            this._rowWidth = newRowWidth;
         }
         return true;
      }

      /// <summary>
      /// Same growth as FitAndExpand with every bound and parent check skipped. Only growable
      /// dimensions are written, so fixed sizes stay put. A fixed-size nested node records nothing,
      /// not even row state.
      /// </summary>
      protected void ForceFitAndExpand( LayoutContentNode lcn, Measurement expandedW, Measurement expandedH )
      {
         Measurement w = expandedW;
         Measurement h = expandedH;

         Measurement newRowMax = -1;
         Measurement newRowWidth = -1;
         CalculateExpansion( lcn, ref w, ref h, ref newRowMax, ref newRowWidth );

         if( _isRoot || ImmediateParent is LayoutPageAreaNode )
         {
            if( _isWGrowable )
            {
               _currentW = w;
            }
            if( _isHGrowable )
            {
               _currentH = h;
            }
            if( newRowMax != -1 )
            {
               _rowMax = newRowMax;
            }
            if( newRowWidth != -1 )
            {
               this._rowWidth = newRowWidth;
            }
            return;
         }

         if( _isWGrowable || _isHGrowable )
         {
            if( ImmediateParent != null )
            {
               ( ImmediateParent as SubformLayoutContentNode ).ForceFitAndExpand( this, w, h );
            }

            if( _isWGrowable )
            {
               _currentW = w;
            }
            if( _isHGrowable )
            {
               _currentH = h;
            }
            if( newRowMax != -1 )
            {
               _rowMax = newRowMax;
            }
            if( newRowWidth != -1 )
            {
               this._rowWidth = newRowWidth;
            }
         }
      }

      /// <summary>
      /// No size check happens here; the result is whatever AddChild returns.
      /// </summary>
      public virtual bool AddContent( LayoutContentNode lcn )
      {
         return AddChild( lcn );
      }

      /// <summary>
      /// Marks the node as overflowed so HasOverflowed reports that content was placed regardless
      /// of fit.
      /// </summary>
      public virtual void ForceAddContent( LayoutContentNode lcn )
      {
         _hasOverflowed = true;
         this.AddChild( lcn );
      }

      /// <summary>
      /// Indexes out of range return false before RemoveChild is reached.
      /// </summary>
      public bool RemoveContent( int pIndex )
      {
         if( ( pIndex < 0 ) || ( pIndex >= ChildNodes.Count ) )
            return false;

         if( base.RemoveChild( pIndex ) )
            return true;

         return false;
      }

      /// <summary>
      /// Only the first child equal to pContent by Equals is removed; later duplicates stay.
      /// </summary>
      public bool RemoveContent( LayoutElement pContent )
      {
         for( int i = 0; i < ChildNodes.Count; i++ )
         {
            if( ChildNodes[i].Equals( pContent ) )
            {
               return RemoveContent( i );
            }
         }

         return false;
      }
      #endregion

      #region Internal methods
      internal override void Initialize()
      {
      }
      #endregion

      #region Private methods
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
            return this.Margin.LeftInset + this.Margin.RightInset;
         }
      }
      /// <summary>
      /// Only the piece holding the node's real top edge keeps the top inset: unsplit and top
      /// pieces do, while middle and bottom pieces get 0. MarginBottomInset mirrors this for the
      /// bottom edge. Both feed TotalMarginH, so a split piece's height leaves out the margins on
      /// its cut edges.
      /// </summary>
      public Measurement MarginTopInset
      {
         get
         {
            if( this.SplitType == LayoutContentSplitType.SPLIT_MIDDLE ||
               this.SplitType == LayoutContentSplitType.SPLIT_BOTTOM )
            {
               return 0;
            }
            else if( SplitType == LayoutContentSplitType.SPLIT_TOP )
            {
               return Margin.TopInset;
            }
            else
            {
               return Margin.TopInset;
            }
         }
      }
      public Measurement MarginBottomInset
      {
         get
         {
            if( this.SplitType == LayoutContentSplitType.SPLIT_BOTTOM )
            {
               return Margin.BottomInset;
            }
            else if( SplitType == LayoutContentSplitType.SPLIT_TOP ||
               SplitType == LayoutContentSplitType.SPLIT_MIDDLE )
            {
               return 0;
            }
            else
            {
               return Margin.BottomInset;
            }
         }
      }

      public override Measurement AbsoluteW
      {
         get
         {
            if( AlignedW != null && AlignedW > 0 )
            {
               return AlignedW;
            }
            else
            {
               return CurrentW + TotalMarginW;
            }
         }
      }
      /// <summary>
      /// Here an alignment size counts only when positive. Example: CurrentH 180 with top and
      /// bottom insets of 10 gives 200 unsplit but 180 as a middle piece.
      /// </summary>
      public override Measurement AbsoluteH
      {
         get
         {
            if( AlignedH != null && AlignedH > 0 )
            {
               return AlignedH;
            }
            else
            {
               return CurrentH + TotalMarginH;
            }
         }
      }

      /// <summary>
      /// Clamps the cut to the node's edges first. Past the height it returns the full height;
      /// within the bottom margin it moves to where that margin starts; within the top margin it
      /// returns 0. Otherwise it keeps lowering the cut to each straddling child's own valid cut,
      /// shifted by that child's RelativeY, until a full pass over the children changes nothing.
      /// Example: a cut at 150 through a child at RelativeY 100 that allows 30 becomes 130, and all
      /// children are checked again at 130.
      /// </summary>
      public override Measurement GetValidSplit( Measurement splitHeight )
      {
         if( _keep.Intact == AreaConstraint.None )
         {
            if( splitHeight > this.AbsoluteH )
            {
               return AbsoluteH;
            }
            if( splitHeight > ( AbsoluteH - MarginBottomInset ) )
            {
               return AbsoluteH - MarginBottomInset;
            }
            if( splitHeight < this.MarginTopInset )
            {
               return 0;
            }

            bool splitResult = true;
            do
            {
               splitResult = true;
               foreach( LayoutElement le in this.ChildNodes )
               {
                  if( le is LayoutContentNode )
                  {
                     LayoutContentNode childNode = le as LayoutContentNode;
                     if( ( childNode.RelativeY < splitHeight ) &&
                        ( ( childNode.RelativeY + childNode.AbsoluteH ) > splitHeight ) )
                     {
                        Measurement childSplit = childNode.RelativeY + childNode.GetValidSplit( splitHeight - childNode.RelativeY );
                        // Only lower cuts are taken, so the cut can only move up. A child that
                        // reports 0 moves the cut to that child's top edge.
                        if( childSplit < splitHeight )
                        {
                           splitResult = false;
                           splitHeight = childSplit;
                        }
                     }
                  }
               }
            }
            while( splitResult != true );
            return splitHeight;
         }
         else
         {
            return 0;
         }
      }
      #endregion
   }
}
