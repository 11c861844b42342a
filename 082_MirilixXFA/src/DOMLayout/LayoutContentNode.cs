/*
 * Holds the layout geometry of one placed form element and lets it be cut across content areas.
 * The constructor reads the element's keep rules and whether its width and height strings are
 * empty; an empty one makes that dimension grow with the measured text. RichTextW and RichTextH
 * feed ContentW and ContentH, which clamp against the element's min and max and add its natural
 * size to give AbsoluteW and AbsoluteH. Positions are stored relative to the parent and made
 * absolute by adding the parent's absolute position. For splitting, GetValidSplit proposes a cut
 * height and SetSplit records which piece this instance is, while a metrics helper given through
 * SetRichTextHelper maps heights to character positions.
 */
using System;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.Interfaces;

namespace Mirilix.XFA.DOMLayout
{
   // Layout node representing an occurrence of a display element part of the Form DOM.
   internal class LayoutContentNode : LayoutElement, ILayoutContentNode
   {
      #region Members
      /// <summary>
      /// Measured text height before clamping; ContentH uses it only when the height is growable,
      /// holding its sum with NaturalHeight inside the element's MinH to MaxH range.
      /// </summary>
      protected Measurement _richTextH = 0f;
      protected Measurement _richTextW = 0f;
      /// <summary>
      /// Start and stop of this piece within the text alone, with NaturalHeightTop removed; set by
      /// SetSplit and read back by AbsoluteH for rich-text pieces.
      /// </summary>
      protected Measurement _richTextStartH = 0f;
      protected Measurement _richTextStopH = 0f;

      protected Keep _keep;

      /// <summary>
      /// Marker value for the ContentW setter: instead of storing a width, it flags the node as
      /// column-growable and resets _richTextW to 0.
      /// </summary>
      protected static Measurement COLUMN_GROWABLE = -1f;

      protected LayoutContentSplitType _splitType;

      protected int _splitCharIndex;

      /// <summary>
      /// When not null, AbsoluteW returns it outright, ahead of both the growable and the fixed
      /// width.
      /// </summary>
      public Measurement AlignedW;   // Used when calculating alignment of Draw objects
      public Measurement AlignedH;   // Used when calculating alignment of Draw objects

      private bool _isRichText;
      private bool _isColWGrowable;   // true if this.absoluteW = -1 and cell is inside a growable column
      private int _splitCharStart;
      /// <summary>
      /// Stays -1 until SetSplit maps a stop height to a character index, which only happens after
      /// SetRichTextHelper.
      /// </summary>
      private int _splitCharStop = -1;

      protected bool _isWGrowable;
      protected bool _isHGrowable;
      /// <summary>
      /// Set only through SetRichTextHelper; GetValidSplit calls it, when set, if Keep.Intact is None.
      /// </summary>
      private IXFARichTextMetrics _richTextMetricsHelper; // cache helper between splits so dont keep parsing
      #endregion

      #region Property Definitions
      public virtual bool IsRoot
      {
         get
         {
            return false;
         }
      }
      public virtual Keep Keep
      {
         get
         {
            return _keep;
         }
      }
      public LayoutContentSplitType SplitType
      {
         get
         {
            return this._splitType;
         }
      }
      public int SplitCharIndex
      {
         get
         {
            return _splitCharIndex;
         }
      }

      public Measurement XOffset
      {
         get
         {
            // The parent's own absolute position, so AbsoluteX and AbsoluteY add up offsets along
            // the chain of parents.
            return ImmediateParent.AbsoluteX;
         }
      }
      public Measurement YOffset
      {
         get
         {
            return ImmediateParent.AbsoluteY;
         }
      }

      public Measurement RelativeX
      {
         get;
         set;
      }
      public Measurement RelativeY
      {
         get;
         set;
      }

      public Measurement RichTextStartH
      {
         get
         {
            return this._richTextStartH;
         }
      }
      public Measurement RichTextStopH
      {
         get
         {
            return this._richTextStopH;
         }
      }

      public int SplitCharStart
      {
         get
         {
            return _splitCharStart;
         }
      }
      public int SplitCharStop
      {
         get
         {
            return _splitCharStop;
         }
      }
      #endregion

      #region Public methods
      /// <summary>
      /// An empty width or height string marks that dimension growable, so its size comes from
      /// measured text rather than the template; column-growable starts equal to width-growable.
      /// </summary>
      public LayoutContentNode( FormDOMElement fde )
         : base( fde )
      {
         this.RelativeX = FDE_X;
         this.RelativeY = FDE_Y;

         this._isWGrowable = String.IsNullOrEmpty( FormDOMElement.Width.StringValue );
         this._isColWGrowable = this._isWGrowable;
         this._isHGrowable = String.IsNullOrEmpty( FormDOMElement.Height.StringValue );

         this._splitType = LayoutContentSplitType.SPLIT_NONE;
         this._splitCharIndex = 0;

         // Keep comes from the template Field, Draw or SubForm; an Area or any other element gets
         // a new Keep, and in every case a Default Intact is then resolved below.
         if( fde.TemplateElement is Field )
         {
            this._keep = ( fde.TemplateElement as Field ).Keep;
         }
         else if( fde.TemplateElement is Draw )
         {
            this._keep = ( fde.TemplateElement as Draw ).Keep;
         }
         else if( fde.TemplateElement is SubForm )
         {
            this._keep = ( fde.TemplateElement as SubForm ).Keep;
         }
         else if( fde.TemplateElement is DOMTemplate.Area )
         {
            this._keep = new Keep();
         }
         else
            this._keep = new Keep();

         // Must run after _keep is assigned, since it reads and replaces a Default Intact value.
         this.SetKeepIntactDefault();
      }

      /// <summary>
      /// Resolves only an Intact of Default. Text fields may split (None), other fields, draws and
      /// exclusion groups must stay in one content area, and any other element may split. An
      /// explicit Intact value is left as it is.
      /// </summary>
      protected virtual void SetKeepIntactDefault()
      {
         if( _fde.TemplateElement is Field )
         {
            if( _keep.Intact == AreaConstraint.Default )
            {
               if( ( ( IXFAFormField )_fde ).FieldType == FieldType.Text )
               {
                  _keep.Intact = AreaConstraint.None;
               }
               else
               {
                  _keep.Intact = AreaConstraint.ContentArea;
               }
            }
         }
         else if( _fde.TemplateElement is Draw )
         {
            if( _keep.Intact == AreaConstraint.Default )
            {
               _keep.Intact = AreaConstraint.ContentArea;
            }
         }
         else if( _keep.Intact == AreaConstraint.Default )
         {
            // Unknown element; inherit
            if( this._fde.TemplateElement is ExclusionGroup )
            {
               _keep.Intact = AreaConstraint.ContentArea;
            }
            else
            {
               _keep.Intact = AreaConstraint.None;
            }
         }
      }

      /// <summary>
      /// The check repeats up the chain for as long as parents are subform nodes, so any ancestor
      /// subform that must stay whole blocks splitting here.
      /// </summary>
      public bool CanSplit()
      {
         if( ( ImmediateParent is SubformLayoutContentNode ) && !( ImmediateParent as SubformLayoutContentNode ).CanSplit() )
         {
            return false;
         }

         if( _keep.Intact == AreaConstraint.None )
         {
            return true;
         }
         return false;
      }

      /// <summary>
      /// Classifies this piece from the cut range given in the whole element's coordinates. Start 0
      /// with a stop short of AbsoluteH is the top piece; a later start with a stop short of the
      /// end is a middle piece; a later start that reaches the end is the bottom piece. A range
      /// from 0 to AbsoluteH or beyond matches none of these and leaves the split type as it was.
      /// Example: AbsoluteH 300, NaturalHeightTop 10, cut 0 to 120 gives SPLIT_TOP with text range
      /// 0 to 110.
      /// </summary>
      public virtual void SetSplit( Measurement pStartH, Measurement pStopH )
      {
         if( pStartH == 0 && pStopH < AbsoluteH )
         {
            _splitType = LayoutContentSplitType.SPLIT_TOP;

            _richTextStartH = 0;
            // The top natural part is subtracted so the stored heights index the text alone.
            _richTextStopH = pStopH - _fde.NaturalHeightTop;
         }
         else if( pStartH > 0 && pStopH < AbsoluteH )
         {
            // This is a middle split, so position at 0 relative to the last page's location.
            RelativeY = 0;
            _splitType = LayoutContentSplitType.SPLIT_MIDDLE;

            _richTextStartH = pStartH - _fde.NaturalHeightTop;
            _richTextStopH = pStopH - _fde.NaturalHeightTop;
         }
         else if( pStartH > 0 && pStopH >= AbsoluteH )
         {
            // This is a bottom split, so position at 0 relative to the last page's location.
            RelativeY = 0;
            _splitType = LayoutContentSplitType.SPLIT_BOTTOM;

            _richTextStartH = pStartH - _fde.NaturalHeightTop;
            // The bottom piece runs to the end of the text, so its stop is ContentH rather than
            // pStopH.
            _richTextStopH = ContentH;
         }

         // Map splitHeight to locations in string containing text
         if( _isRichText )
         {
            // Both ends are converted to character positions against the full content height.
            // _isRichText is set only by SetRichTextHelper, so the helper is present whenever this
            // branch runs.
            int ipStart;
            _richTextMetricsHelper.FindSplitPoint( this, AbsoluteW.ValueInPoints, ContentH.ValueInPoints, pStartH.ValueInPoints, out ipStart );
            int ipStop;
            _richTextMetricsHelper.FindSplitPoint( this, AbsoluteW.ValueInPoints, ContentH.ValueInPoints, pStopH.ValueInPoints, out ipStop );

            this._splitCharStart = ipStart;
            this._splitCharStop = ipStop;
         }
      }

      /// <summary>
      /// Base content has no child boundaries to break between, so -1 means no split index; both
      /// overloads return it.
      /// </summary>
      public virtual int FindSplitStart( LayoutContentNode afterSplit, bool isNewPage )
      {
         // NOTE: subclasses should override this and return an appropriate value
         return -1;
      }

      public virtual int FindSplitStart( bool isNewPage ) // helper function to take a split with a 0 "afterSplit" node
      {
         return -1;
      }

      public override Measurement AbsoluteX
      {
         get 
         {
            return RelativeX + XOffset;
         }
      }

      /// <summary>
      /// A middle or bottom split sets RelativeY to 0, so that piece sits at the top of its new
      /// parent.
      /// </summary>
      public override Measurement AbsoluteY
      {
         get 
         {
            return RelativeY + YOffset;
         }
      }

      public bool IsColWGrowable
      {
         get
         {
            return this._isColWGrowable;
         }
      }

      /// <summary>
      /// Order matters: an alignment width wins, then a growable width is the clamped text width
      /// plus NaturalWidth, else the base width.
      /// </summary>
      public override Measurement AbsoluteW
      {
         get
         {
            if( AlignedW != null )
            {
               return AlignedW;
            }
            else if( _isWGrowable )
            {
               Measurement absW = ContentW + _fde.NaturalWidth;
               return absW;
            }
            else
            {
               return base.AbsoluteW;
            }
         }
      }

      /// <summary>
      /// Rich-text split pieces take their height from the recorded text range rather than
      /// ContentH. A top piece adds the top natural part, a middle piece is text only, and a bottom
      /// piece adds the bottom part. Example: NaturalHeightBottom 5, range 110 to 250 as a bottom
      /// piece gives 5 + 140 = 145. Unsplit or plain nodes fall through to the growable or base
      /// height.
      /// </summary>
      public override Measurement AbsoluteH
      {
         get
         {
            if( AlignedH != null )
            {
               return AlignedH;
            }
            else  // First see if it's a split instance, because ContentH.get is not used in splits
            {
               if( _isRichText )
               {
                  if( _splitType == LayoutContentSplitType.SPLIT_TOP )
                  {
                     return ( _fde.NaturalHeightTop + _richTextStopH );
                  }
                  else if( _splitType == LayoutContentSplitType.SPLIT_MIDDLE )
                  {
                     return ( _richTextStopH - _richTextStartH );
                  }
                  else if( _splitType == LayoutContentSplitType.SPLIT_BOTTOM )
                  {
                     return ( _fde.NaturalHeightBottom + _richTextStopH - _richTextStartH );
                  }
               }
            }

            if( _isHGrowable )
            {
               return ContentH + _fde.NaturalHeight;
            }
            else
            {
               return base.AbsoluteH;
            }
         }
      }
      public Measurement RichTextW
      {
         get
         {
            return this._richTextW;
         }
         set
         {
            this._richTextW = value;
         }
      }
      public Measurement RichTextH
      {
         get
         {
            return this._richTextH;
         }
         set
         {
            this._richTextH = value;
         }
      }

      /// <summary>
      /// Clamps so that content plus NaturalHeight lands in MinH to MaxH. The minimum is applied
      /// last, so it wins if MinH exceeds MaxH. Example: NaturalHeight 4, MaxH 100, text 120 gives
      /// 96. A fixed height returns the base height minus NaturalHeight.
      /// </summary>
      public Measurement ContentH
      {
         get
         {
            if( _isHGrowable )
            {
               Measurement res = _richTextH;

               if( ( res + _fde.NaturalHeight ) > _fde.MaxH )
               {
                  res = _fde.MaxH - _fde.NaturalHeight;
               }

               if( ( res + _fde.NaturalHeight ) < _fde.MinH )
               {
                  res = _fde.MinH - _fde.NaturalHeight;
               }

               return res;
            }
            else
            {
               return base.AbsoluteH - _fde.NaturalHeight;
            }
         }
      }
      public Measurement ContentW
      {
         get
         {
            if( _isWGrowable )
            {
               Measurement res = _richTextW;

               if( ( res + _fde.NaturalWidth ) > _fde.MaxW )
               {
                  res = _fde.MaxW - _fde.NaturalWidth;
               }

               if( ( res + _fde.NaturalWidth ) < _fde.MinW )
               {
                  res = _fde.MinW - _fde.NaturalWidth;
               }

               return res;
            }
            else
            {
               return base.AbsoluteW - _fde.NaturalWidth;
            }
         }
         // Any other value is a whole cell width: NaturalWidth is removed to get the text width.
         // For a fixed-width node the value also becomes AlignedW, so AbsoluteW returns it
         // directly.
         set
         {
            if( value == COLUMN_GROWABLE )
            {
               this._isColWGrowable = true;
               this._richTextW = 0;
            }
            else
            {
               this._richTextW = value - _fde.NaturalWidth;
               this._isColWGrowable = false;

               // Only do this for fixedWidth
               // This will be used for caption alignment.
               if( !this._isWGrowable )
               {
                  this.AlignedW = value;
               }
            }
         }
      }
      #endregion

      #region Internal methods
      internal virtual void Initialize()
      {
      }
      #endregion

      #region Private methods
      /// <summary>
      /// Call before SetSplit; once set, AbsoluteH takes the split-piece branch and GetValidSplit
      /// can place cuts inside the text.
      /// </summary>
      public void SetRichTextHelper( IXFARichTextMetrics pHelper )
      {
         _isRichText = true;
         _richTextMetricsHelper = pHelper;
      }
      #endregion

      /// <summary>
      /// Returns a permitted cut height in this node's coordinates, where 0 means no cut inside it.
      /// A request in the top part goes to 0, a request at or past the end returns the full height,
      /// and a request in the bottom part moves to where that part starts. Anything else is
      /// resolved by the helper. Example: AbsoluteH 200, NaturalHeightBottom 8, request 195 gives
      /// 192. Without a helper, or when Intact is not None, the result is 0.
      /// </summary>
      public virtual Measurement GetValidSplit( Measurement startHeight )
      {
         if( _keep.Intact == AreaConstraint.None )
         {
            if( startHeight <= _fde.NaturalHeightTop )
            {
               return 0f;
            }
            if( startHeight >= AbsoluteH )
            {
               return AbsoluteH;
            }
            if( startHeight >= ( AbsoluteH - _fde.NaturalHeightBottom ) )
            {
               return AbsoluteH - _fde.NaturalHeightBottom;
            }

            if( _richTextMetricsHelper == null )
            {
               return 0f;
            }

            int charIndex = 0;
            // The character index is discarded here; only the height in points is used.
            double height = _richTextMetricsHelper.FindSplitPoint( this, AbsoluteW.ValueInPoints, ContentH.ValueInPoints, startHeight.ValueInPoints, out charIndex );
            return new Measurement( height, MeasurementUnits.pt );
         }

         return 0;
      }
   }
}
