using System.Linq;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using System.Xml.Linq;
using Mirilix.Core.XFA.Interfaces;

namespace Mirilix.Core.XFA.DOMLayout
{
	/// <summary>
	/// An XFA layout content node that represents a 'draw' node.
	/// </summary>
	internal abstract class FieldDrawLayoutContent : LayoutContent, IXFAFieldDraw
	{
		#region Protected Members
		protected RotateAngle _rotate;
		protected Caption _caption;
		protected Font _font;
		protected Ui _ui;
		private Measurement _innerNatWidth;
		private Measurement _innerNatHeightTop;
		private Measurement _innerNatHeightBottom;
		private Measurement _naturalWidth = new Measurement( 0f );
		private Measurement _naturalHeightTop = new Measurement( 0f );
		private Measurement _naturalHeightBottom = new Measurement( 0f );
		private Measurement _captionWidth = new Measurement( 0f );
		private Measurement _captionHeight = new Measurement( 0f );

		#region Value
		/// <summary>
		/// Get the <see cref="Value"/>, if any, of the field.
		/// </summary>
		protected Value _value {
			// Only Draw and Field nodes carry a Value; any other node type yields null, so every
			// caller must handle a missing value.
			get {
				if( _fde is Draw ) {
					return ( _fde as Draw ).Value;
				}
				else if( _fde is Field ) {
					return ( _fde as Field ).Value;
				}

				return null;
			}
		}
		#endregion
		#endregion

		#region Constructors
		/// <summary>
		/// Basic constructor - set flow values from the <paramref name="pDraw"/>.
		/// </summary>
		/// <param name="pDraw">The <see cref="Draw"/> node to copy relevant flow properties from.</param>
		public FieldDrawLayoutContent( Draw pDraw )
			: base( pDraw ) {
			_w = pDraw.w;
			_h = pDraw.h;
			_x = pDraw.x;
			_y = pDraw.y;
			_minW = pDraw.minW;
			_minH = pDraw.minH;
			_maxW = pDraw.maxW;
			_maxH = pDraw.maxH;
			_colSpan = pDraw.colSpan;
			_rotate = pDraw.rotate;
			_anchorType = pDraw.anchorType;

			_presence = pDraw.presence;

			_toolTip = ( ( pDraw.Assist != null && pDraw.Assist.ToolTip != null ) ? pDraw.Assist.ToolTip.PCData : null );

			if( pDraw.Margin != null ) {
				_margin = pDraw.Margin;
			}

			if( pDraw.Keep != null ) {
				_keep = pDraw.Keep;
			}

			if( pDraw.Para != null ) {
				_para = pDraw.Para;
			}

			if( pDraw.Border != null ) {
				_border = pDraw.Border;
			}

			_caption = pDraw.Caption;

			_font = pDraw.Font;

			_ui = pDraw.Ui;

			_hAlign = pDraw.hAlign;
		}

		/// <summary>
		/// Basic constructor - set flow values from the <paramref name="pField"/>.
		/// </summary>
		/// <param name="pField">The <see cref="Field"/> node to copy relevant flow properties from.</param>
		public FieldDrawLayoutContent( Field pField )
			: base( pField ) {
			_w = pField.w;
			_h = pField.h;
			_x = pField.x;
			_y = pField.y;
			_minW = pField.minW;
			_minH = pField.minH;
			_maxW = pField.maxW;
			_maxH = pField.maxH;
			_colSpan = pField.colSpan;
			_rotate = pField.rotate;
			_anchorType = pField.anchorType;

			_presence = pField.presence;

			_toolTip = ( ( pField.Assist != null && pField.Assist.ToolTip != null ) ? pField.Assist.ToolTip.PCData : null );

			if( pField.Margin != null ) {
				_margin = pField.Margin;
			}

			if( pField.Keep != null ) {
				_keep = pField.Keep;
			}

			if( pField.Para != null ) {
				_para = pField.Para;
			}

			if( pField.Border != null ) {
				_border = pField.Border;
			}

			_caption = pField.Caption;

			_font = pField.Font;

			_ui = pField.Ui;

			_hAlign = pField.hAlign;
		}
		#endregion

		#region Public Override Methods
		/// <summary>
		/// Execute whatever initialization operations are needed to set up the flow/layout related
		/// properties and variables in preparation for laying out to the page.
		/// </summary>
		/// <remarks>
		/// This should generally just be called once, although multiple calls won't do any
		/// harm if some rare situation requires it.
		/// </remarks>
		public override void Initialize() {
			// Call the base implementation to do basic set up.
			base.Initialize();

			SetKeepIntactDefaults();
		}
		#endregion

		#region Protected Override Methods
		protected override void SetKeepIntactDefaults() {
			if( _keep.intact == AreaConstraint.Default ) {
				_keep.intact = AreaConstraint.contentArea;
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Get the minimum width that is needed to fit the caption.
		/// </summary>
		/// <remarks>
		/// The reserve is only used if the caption is placed to the left or right of the value.
		/// </remarks>
		protected virtual Measurement CaptionWidth {
			get {
				// The width is cached once it is positive. A caption that measures zero is
				// measured again on every read.
				if( _captionWidth > 0 ) {
					return _captionWidth;
				}

				float height = 0;
				float width = 0;

				if( _caption != null ) {
					// The reserve stands in for the measured width only when the caption sits left
					// or right and the reserve is positive. For top or bottom captions the width
					// comes from the measured caption text.
					if( _caption.reserve != null && ( _caption.placement == Placement.left || _caption.placement == Placement.right ) && _caption.reserve > 0 ) {
						width = _caption.reserve.ValueInPoints;
					} else {
						_richTextMetricsHelper.GetCaptionSize( _caption, out width, out height );
					}
				}
				_captionWidth = new Measurement( width, MeasurementUnits.pt );
				return _captionWidth;
			}
		}

		/// <summary>
		/// Get the minimum height that is needed to fit the caption.
		/// </summary>
		/// <remarks>
		/// The reserve is only used if the caption is placed top or bottom of the value.
		/// </remarks>
		protected virtual Measurement CaptionHeight {
			get {
				// The height is cached only once it is positive, the same as CaptionWidth. A
				// zero-height caption is measured again on every call.
				if( _captionHeight > 0 ) {
					return _captionHeight;
				}

				float height = 0;
				float width = 0;

				if( _caption != null ) {
					// The reserve counts only for top or bottom placement. A left or right caption
					// reports its measured text height here.
					if( _caption.reserve != null && ( _caption.placement == Placement.top || _caption.placement == Placement.bottom ) && _caption.reserve > 0 ) {
						height = _caption.reserve.ValueInPoints;
					} else {
						_richTextMetricsHelper.GetCaptionSize( _caption, out width, out height );
					}
				}
				_captionHeight = new Measurement( height, MeasurementUnits.pt );
				return _captionHeight;
			}
		}

		/// <summary>
		/// Get the minimum width for the inner contents (which are within the margin),
		/// as determined by the natural inset (edit margins, etc.)
		/// </summary>
		public Measurement InnerNaturalWidth {
			get {
				// Null, not zero, marks this as not yet computed, so a computed width of zero is
				// still cached. The same value stays cached even if _ui or _para change later.
				if( _innerNatWidth != null ) {
					return _innerNatWidth;
				}

				_innerNatWidth = 0f;
				Margin margin;
				if( _ui != null && _ui.TextEdit != null && _ui.TextEdit.Margin != null ) {
					margin = _ui.TextEdit.Margin;
					_innerNatWidth += margin.leftInset + margin.rightInset;
				}

				// Add in paragraph borders
				if( _para != null ) {
					// Paragraph left and right margins add to the text-edit insets. For example,
					// insets of 2pt and 2pt plus paragraph margins of 3pt and 3pt give 10pt.
					_innerNatWidth += _para.marginLeft + _para.marginRight;
				}

				return _innerNatWidth;
			}
		}

		/// <summary>
		/// Get the natural width of this layout content node.
		/// </summary>
		/// <remarks>
		/// This just considers the caption width and the margins, and doesn't try to
		/// factor in the width of the value object itself - that logic is handled
		/// each respective layout node or a descendent of this class.
		/// </remarks>
		public override Measurement NaturalWidth {
			get {
				// The natural width will need calculated at least once.
				if( _naturalWidth > 0 ) {
					return _naturalWidth;
				}

				// Start with whatever natural width is determined by the
				// 'margin' node, if any of it's insets are set.
				if( _margin != null ) {
					_naturalWidth += _margin.leftInset;
					_naturalWidth += _margin.rightInset;
				}

				// Add in whatever natural width may come from a caption,
				// based on it's placement / size
				if( _caption != null ) {
					if( _caption.placement == Placement.left || _caption.placement == Placement.right ) {
						_naturalWidth += CaptionWidth;
						// The cap applies only after a side caption is added. Margin insets alone
						// are never clamped to _maxW.
						if( _naturalWidth > _maxW ) {
							_naturalWidth = _maxW;
						}
					}
				}

				return _naturalWidth;
			}
		}

		/// <summary>
		/// Get the height that is a result of the insets from the 'margins', text margins, paragraph margins, etc.
		/// </summary>
		public Measurement InnerNaturalHeight {
			get {
				return InnerNaturalHeightTop + InnerNaturalHeightBottom;
			}
		}

		/// <summary>
		/// Get the <see cref="Measurement"/> of the height inner natural height that should be above the value
		/// (i.e. top margins, paragraph margins, etc.)
		/// </summary>
		/// <see cref="NaturalHeight"/>
		public Measurement InnerNaturalHeightTop {
			get {
				if( _innerNatHeightTop != null ) {
					return _innerNatHeightTop;
				}

				_innerNatHeightTop = 0f;
				Margin margin;
				if( _ui != null && _ui.TextEdit != null && _ui.TextEdit.Margin != null ) {
					margin = _ui.TextEdit.Margin;
					_innerNatHeightTop += margin.topInset;
				}

				// Add in paragraph borders
				if( _para != null ) {
					_innerNatHeightTop += _para.spaceAbove;
				}

				return _innerNatHeightTop;
			}
		}

		/// <summary>
		/// Get the natural height above the primary content area.
		/// </summary>
		/// <remarks>
		/// This just considers the caption heights and the top natural insets, and
		/// doesn't try to factor in the height of the value object itself - that logic
		/// is handled in each respective layout node or a descendent of this class.
		/// </remarks>
		public override Measurement NaturalHeightTop {
			get {
				// The natural height top will have to be calculated at least once.
				if( _naturalHeightTop > 0 ) {
					return _naturalHeightTop;
				}

				if( _margin != null ) {
					_naturalHeightTop += _margin.topInset;
				}

				// Only a top caption adds height above the value. A caption at any other placement
				// adds nothing here.
				if( _caption != null && _caption.placement == Placement.top ) {
					_naturalHeightTop += CaptionHeight;
				}

				return _naturalHeightTop;
			}
		}

		/// <summary>
		/// Get the <see cref="Measurement"/> of the height inner natural height that should be below the value
		/// (i.e. bottom margins, paragraph margins, etc.)
		/// </summary>
		/// <see cref="NaturalHeightBottom"/>
		public Measurement InnerNaturalHeightBottom {
			get {
				if( _innerNatHeightBottom != null ) {
					return _innerNatHeightBottom;
				}

				_innerNatHeightBottom = 0f;
				Margin margin;
				if( _ui != null && _ui.TextEdit != null && _ui.TextEdit.Margin != null ) {
					margin = _ui.TextEdit.Margin;
					_innerNatHeightBottom += margin.bottomInset;
				}

				// Add in paragraph borders
				if( _para != null ) {
					_innerNatHeightBottom += _para.spaceBelow;
				}

				return _innerNatHeightBottom;
			}
		}

		/// <summary>
		/// Get the natural height below the primary content area.
		/// </summary>
		/// <remarks>
		/// This just considers the caption heights and the bottom natural insets, and
		/// doesn't try to factor in the height of the value object itself - that logic
		/// is handled in each respective layout node or a descendent of this class.
		/// </remarks>
		public override Measurement NaturalHeightBottom {
			get {
				// The natural height bottom will have to be calculated at least once.
				if( _naturalHeightBottom > 0 ) {
					return _naturalHeightBottom;
				}

				if( _margin != null ) {
					_naturalHeightBottom += _margin.bottomInset;
				}

				// Only a bottom caption adds height below the value.
				if( _caption != null && _caption.placement == Placement.bottom ) {
					_naturalHeightBottom += CaptionHeight;
				}

				return _naturalHeightBottom;
			}
		}

		/// <summary>
		/// Get unrotated absolute width.
		/// </summary>
		/// <value>The width.</value>
		public override Measurement AbsoluteW {
			get {
				if( _alignedW != null ) {
					return _alignedW;
				}

				// A growable width is content plus natural width, capped at _maxW. For example,
				// content of 80pt plus natural width of 30pt with _maxW of 100pt gives 100pt. A
				// width set by alignment takes priority over both.
				return ( _isWGrowable ?
					( ContentW + NaturalWidth > _maxW ? _maxW : ContentW + NaturalWidth ) :
					_w );
			}
			set {
				// COLUMN_GROWABLE is a sentinel. It only marks the column as growable and leaves
				// _w, _maxW and the aligned width unchanged.
				if( value == COLUMN_GROWABLE ) {
					_isColWGrowable = true;
				} else {
					_maxW = value;
					_w = value;
					_isColWGrowable = false;
					AlignedW = value;
				}
			}
		}

		/// <summary>
		/// Get unrotated absolute height.
		/// </summary>
		/// <value>The height.</value>
		public override Measurement AbsoluteH {
			get {
				if( _alignedH != null ) {
					return _alignedH;
				}

				return ( _isHGrowable ?
					( ContentH + NaturalHeight > _maxH ? _maxH : ContentH + NaturalHeight ) :
					_h );
			}
			set {
				AlignedH = value;
			}
		}

		/// <summary>
		/// Get the rotated width.
		/// </summary>
		/// <value>The width.</value>
		public override Measurement RotatedW {
			get {
				if( ( _rotate == RotateAngle._0 ) || ( _rotate == RotateAngle._180 ) ) {
					return AbsoluteW;
				}
				return AbsoluteH;
			}

			set {
				// At 90 and 270 degrees the rotated width is the unrotated height. At those angles
				// the new value is written to the height fields instead.
				if( ( _rotate == RotateAngle._0 ) || ( _rotate == RotateAngle._180 ) ) {
					AbsoluteW = value;
				} else {
					// A COLUMN_GROWABLE sentinel is ignored at 90 and 270 degrees.
					if( !( value == COLUMN_GROWABLE ) ) {
						_maxH = value;
						_h = value;
						_isColWGrowable = false;
						AlignedH = value;
					}
				}
			}
		}

		/// <summary>
		/// Get the rotated height.
		/// </summary>
		/// <value>The height.</value>
		public override Measurement RotatedH {
			get {
				if( ( _rotate == RotateAngle._0 ) || ( _rotate == RotateAngle._180 ) ) {
					return AbsoluteH;
				}
				return AbsoluteW;
			}

			set {
				if( ( _rotate == RotateAngle._0 ) || ( _rotate == RotateAngle._180 ) ) {
					AlignedH = value;
				} else {
					AlignedW = value;
				}
			}
		}

		public override float X {
			get {
				if( ( _rotate == RotateAngle._0 ) || ( _rotate == RotateAngle._180 ) ) {
					return base.X;
				}
				// Under a quarter turn the box is rotated about its centre, so X shifts by half
				// the difference between height and width. For example, W=100 and H=40 give base.X
				// - 30.
				return ( base.X + ( .5f * ( AbsoluteH.ValueInPoints - AbsoluteW.ValueInPoints ) ) );
			}
		}

		public override float Y {
			get {
				if( ( _rotate == RotateAngle._0 ) || ( _rotate == RotateAngle._180 ) ) {
					return base.Y;
				}
				// This is the mirror of the X shift. With W=100 and H=40, Y moves down by 30.
				return ( base.Y + ( .5f * ( AbsoluteW.ValueInPoints - AbsoluteH.ValueInPoints ) ) );
			}
		}

		/// <summary>
		/// Get the available vertical space left after insets are considered.
		/// </summary>
		public virtual Measurement ContentH {
			get { return 0f; }
		}

		/// <summary>
		/// Get the available horizontal space left after insets are considered.
		/// </summary>
		public virtual Measurement ContentW {
			get { return 0f; }
		}

		#endregion

		#region Split Related
		/// <summary>
		/// Field and draw content is never split across areas, so split bounds are ignored.
		/// </summary>
		public override void SetSplit( Measurement pStartH, Measurement pStopH ) {
			// Do nothing.
		}

		public override bool CanSplit() {
			// Any rotation, including 180 degrees, rules out splitting. Only unrotated content
			// defers to the base rule.
			if( _rotate != RotateAngle._0 ) {
				return false;
			}
			return base.CanSplit();
		}

		public override Measurement GetValidSplit( Measurement startHeight ) {
			// Zero means there is no usable split point within the content.
			return 0;
		}
		#endregion
		#region AdjustAnchor
		/// <summary>
		/// Shift the relative position according to the anchor type, taking the rotation into account.
		/// </summary>
		public override void AdjustAnchor() {
			// This converts the anchor point into the top-left of the placed box. Each rotation
			// swaps which unrotated extent, W or H, runs along each page axis. The offsets are
			// subtracted, so calling this twice shifts the box twice.
			switch( _anchorType ) {
			case AnchorType.topLeft:
				switch( _rotate ) {
				case RotateAngle._0:
					//nothing;
					break;
				// At 90 degrees a top-left anchor ends up at the bottom of the footprint, so Y
				// moves up by the unrotated width.
				case RotateAngle._90:
					_relativeY -= AbsoluteW;
					break;
				case RotateAngle._180:
					_relativeY -= AbsoluteH;
					_relativeX -= AbsoluteW;
					break;
				case RotateAngle._270:
					_relativeX -= AbsoluteH;
					break;
				}
				break;

			case AnchorType.topCenter:
				switch( _rotate ) {
				case RotateAngle._0:
					_relativeX -= ( AbsoluteW / 2.0f );
					break;
				case RotateAngle._90:
					_relativeY -= ( AbsoluteW / 2.0f );
					break;
				case RotateAngle._180:
					_relativeX -= ( AbsoluteW / 2.0f );
					_relativeY -= AbsoluteH;
					break;
				case RotateAngle._270:
					_relativeX -= AbsoluteH;
					_relativeY -= ( AbsoluteW / 2.0f );
					break;
				}
				break;

			case AnchorType.topRight:
				switch( _rotate ) {
				case RotateAngle._0:
					_relativeX -= AbsoluteW;
					break;
				case RotateAngle._90:
					//nothing
					break;
				case RotateAngle._180:
					_relativeY -= AbsoluteH;
					break;
				case RotateAngle._270:
					_relativeX -= AbsoluteH;
					_relativeY -= AbsoluteW;
					break;
				}
				break;

			case AnchorType.middleLeft:
				switch( _rotate ) {
				case RotateAngle._0:
					_relativeY -= ( AbsoluteH / 2.0f );
					break;
				case RotateAngle._90:
					_relativeX -= ( AbsoluteH / 2.0f );
					_relativeY -= AbsoluteW;
					break;
				case RotateAngle._180:
					_relativeX -= AbsoluteW;
					_relativeY -= ( AbsoluteH / 2.0f );
					break;
				case RotateAngle._270:
					_relativeX -= ( AbsoluteH / 2.0f );
					break;
				}
				break;

			case AnchorType.middleCenter:
				switch( _rotate ) {
				case RotateAngle._0:
				// A centred anchor gives the same result at 0 and 180 degrees, and again at 90 and
				// 270 degrees. Only the half extents swap between the two pairs.
				case RotateAngle._180:
					_relativeX -= ( AbsoluteW / 2.0f );
					_relativeY -= ( AbsoluteH / 2.0f );
					break;
				case RotateAngle._90:
				case RotateAngle._270:
					_relativeX -= ( AbsoluteH / 2.0f );
					_relativeY -= ( AbsoluteW / 2.0f );
					break;
				}
				break;

			case AnchorType.middleRight:
				switch( _rotate ) {
				case RotateAngle._0:
					_relativeX -= AbsoluteW;
					_relativeY -= ( AbsoluteH / 2.0f );
					break;
				case RotateAngle._90:
					_relativeX -= ( AbsoluteH / 2.0f );
					break;
				case RotateAngle._180:
					_relativeY -= ( AbsoluteH / 2.0f );
					break;
				case RotateAngle._270:
					_relativeX -= ( AbsoluteH / 2.0f );
					_relativeY -= AbsoluteW;
					break;
				}
				break;

			case AnchorType.bottomLeft:
				switch( _rotate ) {
				case RotateAngle._0:
					_relativeY -= AbsoluteH;
					break;
				case RotateAngle._90:
					_relativeX -= AbsoluteH;
					_relativeY -= AbsoluteW;
					break;
				case RotateAngle._180:
					_relativeX -= AbsoluteW;
					break;
				case RotateAngle._270:
					//nothing
					break;
				}
				break;

			case AnchorType.bottomCenter:
				switch( _rotate ) {
				case RotateAngle._0:
					_relativeX -= ( AbsoluteW / 2.0f );
					_relativeY -= AbsoluteH;
					break;
				case RotateAngle._90:
					_relativeX -= AbsoluteH;
					_relativeY -= ( AbsoluteW / 2.0f );
					break;
				case RotateAngle._180:
					_relativeX -= ( AbsoluteW / 2.0f );
					break;
				case RotateAngle._270:
					_relativeY -= ( AbsoluteW / 2.0f );
					break;
				}
				break;

			case AnchorType.bottomRight:
				switch( _rotate ) {
				case RotateAngle._0:
					_relativeX -= AbsoluteW;
					_relativeY -= AbsoluteH;
					break;
				case RotateAngle._90:
					_relativeX -= AbsoluteH;
					break;
				case RotateAngle._180:
					//nothing
					break;
				case RotateAngle._270:
					_relativeY -= AbsoluteW;
					break;
				}
				break;
			}
		}
		#endregion

		#region Rich Text Considerations
		public virtual bool IsWGrowable {
			// This reads the column-growable flag set through AbsoluteW, not _isWGrowable, which
			// AbsoluteW itself checks.
			get { return _isColWGrowable; }
		}

		public virtual bool IsHGrowable {
			get { return _isHGrowable; }
		}

		public virtual float TextWPts {
			get { return 0f; }
		}

		public virtual float TextHPts {
			get { return 0f; }
		}

		public IFont Font {
			get { return _font; }
		}

		public ICaption Caption {
			get { return _caption; }
		}

		public virtual bool IsRichText {
			get { return false; }
		}

		public virtual int SplitCharStart {
			get { return 0; }
		}

		public virtual int SplitCharStop {
			// A stop of -1 together with a start of 0 stands for unsplit text that runs to its
			// end.
			get { return -1; }
		}

		public virtual bool IsSplit {
			get { return false; }
		}
		#endregion
		#region lht...
		#region Default Value and Picture Content
		/// <summary>
		/// Overridable property to get the field value.
		/// </summary>
		public virtual string DefaultValueFlatText {
			get {
				// A draw with no value yields an empty string. A field returns RawValue directly,
				// whether or not it has a Value node.
				if( _fde is Draw ) {
					if( _value != null ) {
						return _value.OneOfChildPCData;
					}
				} else if( _fde is Field ) {
					return ( _fde as Field ).RawValue;
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Overridable property to get the field value.
		/// </summary>
		public virtual string DefaultValueRawRichText {
			get {
				if( _fde is Draw ) {
					// Only an exData child counts as rich text for a draw. Any other value type
					// yields null rather than an empty string.
					if( _value != null && _value.OneOfChild is ExData ) {
						return ( _value.OneOfChild as ExData ).PCData;
					}
				} else if( _fde is Field ) {
					return ( _fde as Field ).RawValue;
				}

				return null;
			}
		}
		#endregion

		public float CaptionReservePts {
			get {
				// This requires a caption; _caption is read without a null check. A left or right
				// caption reports its width and any other placement reports its height.
				return ( _caption.placement == Placement.left ||
					_caption.placement == Placement.right ) ?
					CaptionWidth.ValueInPoints : CaptionHeight.ValueInPoints;
			}
		}

		public int Rotation {
			get {
				switch( _rotate ) {
				case RotateAngle._0:
					return 0;
				case RotateAngle._90:
					return 90;
				case RotateAngle._180:
					return 180;
				case RotateAngle._270:
					return 270;
				// An unknown angle is treated as unrotated.
				default:
					return 0;
				}
			}
		}
		#endregion
	}
}
