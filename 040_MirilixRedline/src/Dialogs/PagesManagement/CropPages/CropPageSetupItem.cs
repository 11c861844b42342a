/*
 * Holds the editable crop state for one page. It keeps the media box in points and, for each of
 * the crop, trim, bleed and art boxes, a MediaOffsets that stores margins in inches from the media
 * box edges, oriented as the page is displayed. BuildBoxes reads the page's boxes and turns them
 * into margins according to the page rotation. The Get methods turn margins back into scaled
 * display rectangles or page-frame rectangles, and the Set methods turn edited rectangles back
 * into margins clamped to 0..200. SetMediaBoxPageSize resizes the media box and either shifts or
 * rescales all four boxes. SelectedBoxType decides which box the overloads without a box type act
 * on.
 */
using System.Drawing;

using Mirilix.Framework.Dialogs.PagesManagement;

namespace Mirilix.Redline.Dialogs.PagesManagement.CropPages
{
    using BBMath = Mirilix.Core.Graphics.BBMath;
    using BBRectangleF = Mirilix.Core.Graphics.BBRectangleF;
    using PDF = DradeZa;
    using PageSizeItem = Mirilix.Framework.Dialogs.PagesManagement.PageSizeItem;
    using Redline = Mirilix.Framework.Redline;

	public class CropPageSetupItem
	{
		private PageRangeDocItem m_oCurrentDocItem;
		private BoxOffsetType m_eBoxType;
		/// <summary>
		/// The media box as BuildBoxes read it. SetMediaBoxPageSize divides by it to get the
		/// auto-scale factor, and nothing else in this class changes it.
		/// </summary>
		private RectangleF m_oScaledMediaBox;
		/// <summary>
		/// In points. SetMediaBoxPageSize multiplies its inch input by 72.
		/// </summary>
		private RectangleF m_oMediaBox;
		private MediaOffsets m_oCropOffsets;
		private MediaOffsets m_oTrimOffsets;
		private MediaOffsets m_oBleedOffsets;
		private MediaOffsets m_oArtOffsets;

		private PageSizeItem m_oPageSize;
		private bool m_bShowAllBoxes;
        private bool m_bRemoveHiddenContent;
        /// <summary>
        /// Current contents scale, starting at 1. Auto-scaling in SetMediaBoxPageSize replaces it,
        /// and the next auto-scale uses it as the old scale.
        /// </summary>
        private float m_fPageScale;
        private float m_fPageRotation;
        private PointF m_oPageOffset;

		/// <summary>
		/// Defaults are the crop box selected, all boxes shown, scale 1, no rotation and no offset.
		/// The boxes are then read from the current page.
		/// </summary>
		public CropPageSetupItem(PageRangeDocItem pCurrentDocItem)
		{
            m_eBoxType = BoxOffsetType.Crop;
			m_oPageSize = null;
            m_bRemoveHiddenContent = false;
            m_bShowAllBoxes = true;
            m_fPageScale = 1.0f;
            m_fPageRotation = 0;
            m_oPageOffset = PointF.Empty;

			BuildBoxes(pCurrentDocItem);
		}

		/// <summary>
		/// Calling this again re-reads the page and creates new MediaOffsets objects. That discards
		/// any edited margins, resets each box's saved values, and resets the auto-scale reference
		/// size.
		/// </summary>
		public void BuildBoxes(PageRangeDocItem pCurrentDocItem)
		{
			m_oCurrentDocItem = pCurrentDocItem;
			DradeZa.Page _Page = m_oCurrentDocItem.CurrentPage;
			
			m_oMediaBox = _Page.MediaBox.ToGDI();
			m_oScaledMediaBox = m_oMediaBox;

			m_oCropOffsets = new MediaOffsets(m_oMediaBox, _Page.CropBox.ToGDI(), _Page.Rotate);
			m_oTrimOffsets = new MediaOffsets(m_oMediaBox, _Page.TrimBox.ToGDI(), _Page.Rotate);
            m_oBleedOffsets = new MediaOffsets(m_oMediaBox, _Page.BleedBox.ToGDI(), _Page.Rotate);
			m_oArtOffsets = new MediaOffsets(m_oMediaBox, _Page.ArtBox.ToGDI(), _Page.Rotate);
		}

		public BoxOffsetType SelectedBoxType
		{
			get { return m_eBoxType; }
			set { m_eBoxType = value; }
		}

		/// <summary>
		/// Any value outside the four cases falls back to the crop box.
		/// </summary>
		public MediaOffsets SelectedBox
		{
			get
			{
				switch (m_eBoxType)
				{
					case CropPageSetupItem.BoxOffsetType.Crop:
						return m_oCropOffsets;
					case CropPageSetupItem.BoxOffsetType.Trim:
						return m_oTrimOffsets;
                    case CropPageSetupItem.BoxOffsetType.Bleed:
                        return m_oBleedOffsets;
					case CropPageSetupItem.BoxOffsetType.Art:
						return m_oArtOffsets;
				}
				return m_oCropOffsets;
			}
		}

		public RectangleF MediaBox
		{
			get
			{
				return m_oMediaBox;
			}
		}

        /// <summary>
        /// Adding 360 and taking the remainder maps -90 to 270. At 90 or 270 the axes swap: a
        /// 612x792 media box at 90 with scale 0.5 gives width 396 and height 306. Rotations that
        /// are not multiples of 90 use the unrotated form.
        /// </summary>
        public RectangleF GetMediaBoxDisplay(int pPageRotation, float pScale)
        {
            int _PageRotation = (pPageRotation + 360) % 360;

            switch (_PageRotation)
            {
                case 90:
                case 270:
                    return new RectangleF(m_oMediaBox.Y * pScale, m_oMediaBox.X * pScale,
                        m_oMediaBox.Height * pScale, m_oMediaBox.Width * pScale);
            }

            return new RectangleF(m_oMediaBox.X * pScale, m_oMediaBox.Y * pScale,
                m_oMediaBox.Width * pScale, m_oMediaBox.Height * pScale);
        }

		/// <summary>
		/// Points to inches: 612x792 becomes 8.5x11.
		/// </summary>
		public RectangleF MediaBoxPageSize
		{
			get
			{
				return new RectangleF(m_oMediaBox.X / 72.0f, m_oMediaBox.Y / 72.0f,
						m_oMediaBox.Width / 72.0f, m_oMediaBox.Height / 72.0f);
			}
		}

		/// <summary>
		/// pRect is in inches. Auto-scaling only runs when it is requested, the old media box is
		/// not empty, and the size actually changed. It then sets the contents scale to the smaller
		/// of the new-to-original width and height ratios, never below 0.1. Example: original
		/// 612x792 and new 306x792 give ratios 0.5 and 1, so the scale is 0.5. Otherwise, and only
		/// if pRefreshOtherBoxes is set, every box margin is shifted by the change in size.
		/// </summary>
		public void SetMediaBoxPageSize(RectangleF pRect, bool pRefreshOtherBoxes, int pRotation, bool pAutoScale)
		{
            // The previous media box is kept so the margin updates can measure against both the
            // old and new sizes.
            RectangleF _OldMedia = m_oMediaBox;
			m_oMediaBox = new RectangleF(pRect.X * 72.0f, pRect.Y * 72.0f,
					pRect.Width * 72.0f, pRect.Height * 72.0f);

            float _NewContentsScale = 1.0f;

            if (pAutoScale && !_OldMedia.IsEmpty)
            {
                if (!BBMath.CompareFloat(_OldMedia.Width, m_oMediaBox.Width) ||
                    !BBMath.CompareFloat(_OldMedia.Height, m_oMediaBox.Height))
                {
                    // The ratios use the size BuildBoxes read, not the previous size, so repeated
                    // resizes do not compound the scale.
                    float _FullScaleW = m_oMediaBox.Width / m_oScaledMediaBox.Width;
                    float _FullScaleH = m_oMediaBox.Height / m_oScaledMediaBox.Height;
                    if (_FullScaleH < _FullScaleW)
                        _NewContentsScale = _FullScaleH;
                    else
                        _NewContentsScale = _FullScaleW;
                    
                    // Cannot shrink 10x!
                    if (_NewContentsScale < 0.1f) _NewContentsScale = 0.1f;
                    
                    // Every box is rescaled using the previous m_fPageScale as its old scale.
                    if (pRefreshOtherBoxes)
                    {
                        m_oCropOffsets.AutoScaled(_OldMedia, m_oMediaBox, m_fPageScale, _NewContentsScale, pRotation);
                        m_oTrimOffsets.AutoScaled(_OldMedia, m_oMediaBox, m_fPageScale, _NewContentsScale, pRotation);
                        m_oBleedOffsets.AutoScaled(_OldMedia, m_oMediaBox, m_fPageScale, _NewContentsScale, pRotation);
                        m_oArtOffsets.AutoScaled(_OldMedia, m_oMediaBox, m_fPageScale, _NewContentsScale, pRotation);
                    }

                    // Scale the page offset to the new scale
                    m_oPageOffset = new PointF(m_oPageOffset.X / m_fPageScale * _NewContentsScale,
                                               m_oPageOffset.Y / m_fPageScale * _NewContentsScale);

                    // This must come after the AutoScaled calls and the offset rescale, which both
                    // divide by the previous scale. Example: offset (20,10) going from scale 1 to
                    // 0.5 becomes (10,5).
                    m_fPageScale = _NewContentsScale;

                    // Returning here means the auto-scaled path never also applies
                    // MediaBoxChanged.
                    return;
                }
            }

            if (pRefreshOtherBoxes)
            {
                m_oCropOffsets.MediaBoxChanged(_OldMedia, m_oMediaBox, pRotation);
                m_oTrimOffsets.MediaBoxChanged(_OldMedia, m_oMediaBox, pRotation);
                m_oBleedOffsets.MediaBoxChanged(_OldMedia, m_oMediaBox, pRotation);
                m_oArtOffsets.MediaBoxChanged(_OldMedia, m_oMediaBox, pRotation);
            }
		}

        /// <summary>
        /// MediaOffsets is a class, so these getters hand out the live objects, and changes made
        /// through them alter this item.
        /// </summary>
        public MediaOffsets CropBoxOffsets
		{
			get
			{
				return m_oCropOffsets;
			}
		}

        public MediaOffsets TrimBoxOffsets
		{
			get
			{
				return m_oTrimOffsets;
			}
		}

        public MediaOffsets BleedBoxOffsets
		{
			get
			{
				return m_oBleedOffsets;
			}
		}

        public MediaOffsets ArtBoxOffsets
		{
			get
			{
				return m_oArtOffsets;
			}
		}

		public PageSizeItem PageSizeItem
		{
			get { return m_oPageSize; }
		}

		public bool ShowAllBoxes
		{
			get { return m_bShowAllBoxes; }
			set { m_bShowAllBoxes = value; }
		}

        public bool RemoveHiddenContent
        {
            get { return m_bRemoveHiddenContent; }
            set { m_bRemoveHiddenContent = value; }
        }

        public float PageContentsScale
        {
            get { return m_fPageScale; }
            set { m_fPageScale = value; }
        }

        public float PageContentsRotation
        {
            get { return m_fPageRotation; }
            set { m_fPageRotation = value; }
        }

        public PointF PageContentsOffset
        {
            get { return m_oPageOffset; }
            set { m_oPageOffset = value; }
        }

        #region internal methods

        /// <summary>
        /// Acts on whichever box SelectedBoxType currently picks.
        /// </summary>
        internal RectangleF GetOffsetBoxRectDisplay(int pRotation, float pScale)
		{
			return SelectedBox.GetBoxRectDisplay(m_oMediaBox, pRotation, pScale);
		}

		/// <summary>
		/// An unknown box type falls back to the crop box.
		/// </summary>
		internal RectangleF GetOffsetBoxRectDisplay(BoxOffsetType pBoxType, int pRotation, float pScale)
		{
            switch (pBoxType)
            {
                case CropPageSetupItem.BoxOffsetType.Crop:
                    return m_oCropOffsets.GetBoxRectDisplay(m_oMediaBox, pRotation, pScale);
                case CropPageSetupItem.BoxOffsetType.Trim:
                    return m_oTrimOffsets.GetBoxRectDisplay(m_oMediaBox, pRotation, pScale);
                case CropPageSetupItem.BoxOffsetType.Bleed:
                    return m_oBleedOffsets.GetBoxRectDisplay(m_oMediaBox, pRotation, pScale);
                case CropPageSetupItem.BoxOffsetType.Art:
                    return m_oArtOffsets.GetBoxRectDisplay(m_oMediaBox, pRotation, pScale);
            }

            return m_oCropOffsets.GetBoxRectDisplay(m_oMediaBox, pRotation, pScale);
		}

		/// <summary>
		/// Unlike GetOffsetBoxRectDisplay, this maps the margins back into the unrotated media
		/// frame, with separate handling for 0, 90, 180 and 270.
		/// </summary>
		internal RectangleF GetBoxPageDisplay(BoxOffsetType pBoxType, int pRotation, float pScale)
		{
			switch (pBoxType)
			{
				case CropPageSetupItem.BoxOffsetType.Crop:
                    return m_oCropOffsets.GetBoxRectPageDisplay(m_oMediaBox, pRotation, pScale);
				case CropPageSetupItem.BoxOffsetType.Trim:
					return m_oTrimOffsets.GetBoxRectPageDisplay(m_oMediaBox, pRotation, pScale);
				case CropPageSetupItem.BoxOffsetType.Bleed:
					return m_oBleedOffsets.GetBoxRectPageDisplay(m_oMediaBox, pRotation, pScale);
				case CropPageSetupItem.BoxOffsetType.Art:
					return m_oArtOffsets.GetBoxRectPageDisplay(m_oMediaBox, pRotation, pScale);
			}

			return m_oCropOffsets.GetBoxRectPageDisplay(m_oMediaBox, pRotation, pScale);
		}

		/// <summary>
		/// The box as the page stores it, in page points at full scale, ready to be set on a page
		/// whose rotation is pRotation.
		/// </summary>
		internal BBRectangleF GetBoxFinished(BoxOffsetType pBoxType, int pRotation)
		{
			return GetBoxPageDisplay(pBoxType, pRotation, 1f).ToBB();
		}


		/// <summary>
		/// pDisplayRect must be in unscaled points. SetBoxRect subtracts the media box from it
		/// directly and never divides by a scale.
		/// </summary>
		internal void SetOffsetBoxRectDisplay(RectangleF pDisplayRect, int pRotation)
		{
			SelectedBox.SetBoxRect(m_oMediaBox, pDisplayRect, pRotation);
		}

        internal void SetOffsetBoxRectDisplay(BoxOffsetType pBoxType, RectangleF pDisplayRect, int pRotation)
		{
            switch (pBoxType)
            {
                case CropPageSetupItem.BoxOffsetType.Crop:
                default:
                    m_oCropOffsets.SetBoxRect(m_oMediaBox, pDisplayRect, pRotation);
                    break;
                case CropPageSetupItem.BoxOffsetType.Trim:
                    m_oTrimOffsets.SetBoxRect(m_oMediaBox, pDisplayRect, pRotation);
                    break;
                case CropPageSetupItem.BoxOffsetType.Bleed:
                    m_oBleedOffsets.SetBoxRect(m_oMediaBox, pDisplayRect, pRotation);
                    break;
                case CropPageSetupItem.BoxOffsetType.Art:
                    m_oArtOffsets.SetBoxRect(m_oMediaBox, pDisplayRect, pRotation);
                    break;
            }
		}

        /// <summary>
        /// Keeps the box's current size and moves its origin to (pScale, pExtraScale). The two
        /// values are swapped when the page is at 90 or 270.
        /// </summary>
        internal void SetOffsetBoxRectDisplay(BoxOffsetType pBoxType, int pRotation, float pScale, float pExtraScale)
		{
            switch (pBoxType)
            {
                case CropPageSetupItem.BoxOffsetType.Crop:
                default:
                    m_oCropOffsets.SetBoxRect(m_oMediaBox, pRotation, pScale, pExtraScale);
                    break;
                case CropPageSetupItem.BoxOffsetType.Trim:
                    m_oTrimOffsets.SetBoxRect(m_oMediaBox, pRotation, pScale, pExtraScale);
                    break;
                case CropPageSetupItem.BoxOffsetType.Bleed:
                    m_oBleedOffsets.SetBoxRect(m_oMediaBox, pRotation, pScale, pExtraScale);
                    break;
                case CropPageSetupItem.BoxOffsetType.Art:
                    m_oArtOffsets.SetBoxRect(m_oMediaBox, pRotation, pScale, pExtraScale);
                    break;
            }
		}

		/// <summary>
		/// Copies the chosen box's margins onto all four boxes, including the chosen box itself. An
		/// unknown type copies from the crop box.
		/// </summary>
		internal void SetBoxToMediaBox(BoxOffsetType pOtherBoxType)
		{
			MediaOffsets _BoxToCopy = null;

			switch (pOtherBoxType)
			{
				case CropPageSetupItem.BoxOffsetType.Crop:
				default:
                    _BoxToCopy = m_oCropOffsets;
					break;
				case CropPageSetupItem.BoxOffsetType.Trim:
					_BoxToCopy = m_oTrimOffsets;
					break;
				case CropPageSetupItem.BoxOffsetType.Bleed:
					_BoxToCopy = m_oBleedOffsets;
					break;
				case CropPageSetupItem.BoxOffsetType.Art:
					_BoxToCopy = m_oArtOffsets;
					break;
			}

			if (_BoxToCopy != null)
			{
				m_oCropOffsets.CopyOffsets(_BoxToCopy);
				m_oTrimOffsets.CopyOffsets(_BoxToCopy);
				m_oBleedOffsets.CopyOffsets(_BoxToCopy);
				m_oArtOffsets.CopyOffsets(_BoxToCopy);
			}
		}

		/// <summary>
		/// All margins become zero, so every box equals the media box.
		/// </summary>
		internal void SetToMediaBox()
		{
			m_oCropOffsets.SetToMediaBox();
			m_oTrimOffsets.SetToMediaBox();
			m_oBleedOffsets.SetToMediaBox();
			m_oArtOffsets.SetToMediaBox();
		}

        /// <summary>
        /// Each box returns to the margins it had when its MediaOffsets was created.
        /// </summary>
        internal void SetToSavedBox()
        {
            m_oCropOffsets.Revert();
			m_oTrimOffsets.Revert();
			m_oBleedOffsets.Revert();
			m_oArtOffsets.Revert();
        }

		#endregion

		#region nested class

		/// <summary>
		/// Four margins in inches from the media box edges, named as the page is displayed after
		/// rotation. The saved rectangle holds the margins captured at construction for Revert and
		/// IsRevertable.
		/// </summary>
		public class MediaOffsets
		{
			private RectangleF m_oSavedRect;

			public float Top;
			public float Bottom;
			public float Left;
			public float Right;

			public MediaOffsets(RectangleF pMediaRect, RectangleF pBox, int pPageRotation)
			{
				UpdateOffsets(pMediaRect, pBox, pPageRotation);

                // The rectangle only packs four numbers. RectangleF Left and Top read back X and
                // Y, and Right and Bottom read back X+Width and Y+Height, so Revert recovers Left,
                // Top, Right and Bottom exactly.
                m_oSavedRect = new RectangleF(Left, Top, Right - Left, Bottom - Top);
			}

			public bool IsZero
			{
				get
                {
                    return (BBMath.CompareFloat(Top, 0) &&
                            BBMath.CompareFloat(Bottom, 0) &&
                            BBMath.CompareFloat(Left, 0) &&
                            BBMath.CompareFloat(Right, 0));
                }
			}

            /// <summary>
            /// True as soon as any margin differs from its saved value.
            /// </summary>
            public bool IsRevertable
            {
                get
                {
                    return (!BBMath.CompareFloat(Top, m_oSavedRect.Top) ||
                            !BBMath.CompareFloat(Bottom, m_oSavedRect.Bottom) ||
                            !BBMath.CompareFloat(Left, m_oSavedRect.Left) ||
                            !BBMath.CompareFloat(Right, m_oSavedRect.Right));
                }
            }

            public void Revert()
            {
                Top = m_oSavedRect.Top;
                Bottom = m_oSavedRect.Bottom;
                Left = m_oSavedRect.Left;
                Right = m_oSavedRect.Right;
            }

			internal void SetToMediaBox()
			{
                Top = 0;
                Bottom = 0;
                Left = 0;
                Right = 0;
			}

            /* display box is in display units, meaning it might be rotated */
			internal RectangleF GetBoxRectDisplay(RectangleF pMediaRect, int pPageRotation, float pScale)
			{
				float X = 0, Y = 0;
				float w = 0, h = 0;

				// Normalises negative rotations down to -360, so -90 is treated as 270.
				int _Rotation = (pPageRotation + 360) % 360;

				switch (_Rotation)
				{
					case 0:
					case 180:
					default:
                        // Example at rotation 0: media 0,0,612,792 with Left and Right at 1, Top
                        // and Bottom at 0.5, and scale 1 gives X 72, Y 36, width 468 and height
                        // 720. 180 is laid out the same way.
                        X = (pMediaRect.Left + this.Left * 72) * pScale;
                        Y = (pMediaRect.Top + this.Top * 72) * pScale;
                        w = (pMediaRect.Width - (this.Left + this.Right) * 72) * pScale;
                        h = (pMediaRect.Height - (this.Top + this.Bottom) * 72) * pScale;
						break;
					case 90:
					case 270:
                        // This X is the
                        // media origin's Y in the rotated view, plus the left margin in points.
                        X = (pMediaRect.Top + this.Left * 72) * pScale;
                        Y = (pMediaRect.Left + this.Top * 72) * pScale;
                        // At 90 or 270 the media height becomes the display width. The same
                        // margins give a width of 792-144=648 and a height of 612-72=540.
                        w = (pMediaRect.Height - (this.Left + this.Right) * 72) * pScale;
                        h = (pMediaRect.Width - (this.Top + this.Bottom) * 72) * pScale;
						break;
				}

				RectangleF _OutputRect = new RectangleF(X, Y, w, h);

				return _OutputRect;
			}

            /* display box is in display units, meaning it could be rotated.
             * media box is not rotated, so will need to rotated in the opposite
             * direction to counter */
			internal RectangleF GetBoxRectPageDisplay(RectangleF pMediaRect, int pPageRotation, float pScale)
			{
				float X = 0, Y = 0;
				float w = 0, h = 0;
				RectangleF _OutputRect;

				// At scale 1, for margins that needed no clamping, each case reverses the matching
				// case of UpdateOffsets, so the page's own box comes back. Example at 0: crop
				// 36,72,540,648 on media 612x792 gives margins Top 1, Bottom 1, Left 0.5, Right
				// 0.5, and those rebuild 36,72,540,648.
				int _Rotation = (pPageRotation + 360) % 360;

				switch (_Rotation)
				{
					case 0:
					default:
                        X = (pMediaRect.Left + this.Left * 72) * pScale;
                        // At rotation 0 the Bottom margin sets the Y origin, because UpdateOffsets
                        // derives Bottom from the box's Top.
                        Y = (pMediaRect.Top + this.Bottom * 72) * pScale;
                        w = (pMediaRect.Width - (this.Left + this.Right) * 72) * pScale;
                        h = (pMediaRect.Height - (this.Top + this.Bottom) * 72) * pScale;
						break;
					case 90:
                        X = (pMediaRect.Left + this.Top * 72) * pScale;
                        Y = (pMediaRect.Top + this.Left * 72) * pScale;
                        h = (pMediaRect.Height - (this.Left + this.Right) * 72) * pScale;
                        w = (pMediaRect.Width - (this.Top + this.Bottom) * 72) * pScale;
						break;
					case 180:
                        X = (pMediaRect.Left + this.Right * 72) * pScale;
                        Y = (pMediaRect.Top + this.Top * 72) * pScale;
                        w = (pMediaRect.Width - (this.Left + this.Right) * 72) * pScale;
                        h = (pMediaRect.Height - (this.Top + this.Bottom) * 72) * pScale;
						break;
					case 270:
                        X = (pMediaRect.Left + this.Bottom * 72) * pScale;
                        Y = (pMediaRect.Top + this.Right * 72) * pScale;
                        h = (pMediaRect.Height - (this.Left + this.Right) * 72) * pScale;
                        w = (pMediaRect.Width - (this.Top + this.Bottom) * 72) * pScale;
						break;
				}

				_OutputRect = new RectangleF(X, Y, w, h);

				return _OutputRect;
			}

            internal void SetBoxRect(RectangleF pMediaRect, RectangleF pDisplayRect, int pPageRotation)
            {
                int _Rotation = (pPageRotation + 360) % 360;

                switch (_Rotation)
                {
                    case 0:
                    case 180:
                    default:
                        // At 0 and 180 this reverses GetBoxRectDisplay at scale 1. Example:
                        // 72,36,468,720 on media 612x792 gives Top 0.5, Bottom 0.5, Left 1 and
                        // Right 1.
                        this.Top = (pDisplayRect.Top - pMediaRect.Top) / 72;
                        this.Bottom = (pMediaRect.Bottom - pDisplayRect.Bottom) / 72;
                        this.Left = (pDisplayRect.Left - pMediaRect.Left) / 72;
                        this.Right = (pMediaRect.Right - pDisplayRect.Right) / 72;
                        break;
                    case 90:
                    case 270:
                        this.Left = (pDisplayRect.Top - pMediaRect.Top) / 72;
                        this.Right = (pMediaRect.Bottom - pDisplayRect.Bottom) / 72;
                        this.Top = (pDisplayRect.Left - pMediaRect.Left) / 72;
                        this.Bottom = (pMediaRect.Right - pDisplayRect.Right) / 72;
                        break;
				}

				// Clamping runs after every edit, so margins typed or dragged outside 0..200 are
				// pulled back in.
				ConstrainOffsets(pMediaRect);
			}

            internal void SetBoxRect(RectangleF pMediaRect, int pPageRotation, float pScale, float pScaleExtra)
			{
				// The current size is read at scale 1, and only the origin is replaced below.
				RectangleF _Rect = GetBoxRectDisplay(pMediaRect, pPageRotation, 1);

				if (((pPageRotation + 360) % 180) == 90)
				{
					_Rect.X = pScaleExtra;
					_Rect.Y = pScale;
					float _Height = _Rect.Height;
					_Rect.Height = _Rect.Width;
					_Rect.Width = _Height;
				}
				else
				{
					_Rect.X = pScale;
					_Rect.Y = pScaleExtra;
				}

				SetBoxRect(pMediaRect, _Rect, pPageRotation);
			}

            /// <summary>
            /// Each margin is clamped on its own to 0..200: -0.2 becomes 0 and 250 becomes 200.
            /// </summary>
            private void ConstrainOffsets(RectangleF pMediaRect)
            {
                if (this.Top < 0)
                {
                    this.Top = 0;
                }

                if (this.Bottom < 0)
                {
                    this.Bottom = 0;
                }

                if (this.Left < 0)
                {
                    this.Left = 0;
                }

                if (this.Right < 0)
                {
                    this.Right = 0;
                }

                if (this.Top > 200)
                {
                    this.Top = 200;
                }

                if (this.Bottom > 200)
                {
                    this.Bottom = 200;
                }

                if (this.Left > 200)
                {
                    this.Left = 200;
                }

                if (this.Right > 200)
                {
                    this.Right = 200;
                }
            }

            internal void UpdateOffsets(RectangleF pMediaRect, RectangleF pBox, int pPageRotation)
            {
                // Turns a page box in points into margins in inches, naming the margins by their
                // edges after rotation. Example at 0: box 36,72,540,648 on media 0,0,612,792 gives
                // Top (792-720)/72=1, Bottom 72/72=1, Left 0.5 and Right 0.5. Rotations other than
                // 90, 180 and 270 use the 0 case.
                int _Rotation = (pPageRotation + 360) % 360;

                switch (_Rotation)
                {
                    case 0:
                    default:
                        this.Top = (pMediaRect.Bottom - pBox.Bottom) / 72;
                        this.Bottom = (pBox.Top - pMediaRect.Top) / 72;
                        this.Left = (pBox.Left - pMediaRect.Left) / 72;
                        this.Right = (pMediaRect.Right - pBox.Right) / 72;
                        break;
                    case 90:
                        this.Left = (pBox.Top - pMediaRect.Top) / 72;
                        this.Right = (pMediaRect.Bottom - pBox.Bottom) / 72;
                        this.Top = (pBox.Left - pMediaRect.Left) / 72;
                        this.Bottom = (pMediaRect.Right - pBox.Right) / 72;
                        break;
                    case 180:
                        this.Top = (pBox.Top - pMediaRect.Top) / 72;
                        this.Bottom = (pMediaRect.Bottom - pBox.Bottom) / 72;
                        this.Left = (pMediaRect.Right - pBox.Right) / 72;
                        this.Right = (pBox.Left - pMediaRect.Left) / 72;
                        break;
                    case 270:
                        this.Left = (pMediaRect.Bottom - pBox.Bottom) / 72;
                        this.Right = (pBox.Top - pMediaRect.Top) / 72;
                        this.Top = (pMediaRect.Right - pBox.Right) / 72;
                        this.Bottom = (pBox.Left - pMediaRect.Left) / 72;
                        break;
                }

                ConstrainOffsets(pMediaRect);
            }

			internal void MediaBoxChanged(RectangleF pOldMedia, RectangleF pMediaRect, int pPageRotation)
			{
                // These hold the growth in inches, not old sizes. Widening 612 to 684 points gives
                // 1.
                float _OldWidth = (pMediaRect.Width - pOldMedia.Width) / 72;
                float _OldHeight = (pMediaRect.Height - pOldMedia.Height) / 72;

                // Growth goes into Right and Bottom, or the swapped pair at 90 or 270. Top and
                // Left stay put and the displayed size stays the same until clamping. A shrink
                // subtracts, and may clamp to 0.
                if (((pPageRotation + 360) % 180) == 90)
                {
                    Bottom += _OldWidth;
                    Right += _OldHeight;
                }
                else
                {
                    Bottom += _OldHeight;
                    Right += _OldWidth;
                }

                ConstrainOffsets(pMediaRect);
			}

			/// <summary>
			/// Only the four margins are copied. The saved values stay, so Revert still returns
			/// this box to its own original margins.
			/// </summary>
			internal void CopyOffsets(MediaOffsets pOffsets)
			{
				this.Top = pOffsets.Top;
				this.Bottom = pOffsets.Bottom;
				this.Left = pOffsets.Left;
				this.Right = pOffsets.Right;
			}

            internal void AutoScaled(RectangleF pOldMediaBox, RectangleF pMediaBox, float pOldScale, float pNewScale, int pPageRotation)
            {
                // Top and Left scale by the new-to-old ratio. Right and Bottom are rebuilt so the
                // box's extent in the old media box scales by that ratio, and the rest of the new
                // media box becomes the margin. Example at 0: old width 612, Right 0.5, scale 1
                // going to 0.5, and new width 306 give an extent of 288 and a Right of 0.25. No
                // clamping is applied here.
                Top *= pNewScale / pOldScale;
                Left *= pNewScale / pOldScale;

                if (((pPageRotation + 360) % 180) == 90)
                {
                    float _Width = (pOldMediaBox.Height / pOldScale - Right / pOldScale * 72) * pNewScale;
                    Right = (pMediaBox.Height - _Width) / 72;

                    float _Height = (pOldMediaBox.Width / pOldScale - Bottom / pOldScale * 72) * pNewScale;
                    Bottom = (pMediaBox.Width - _Height) / 72;
                }
                else
                {
                    float _Width = (pOldMediaBox.Width / pOldScale - Right / pOldScale * 72) * pNewScale;
                    Right = (pMediaBox.Width - _Width) / 72;

                    float _Height = (pOldMediaBox.Height / pOldScale - Bottom / pOldScale * 72) * pNewScale;
                    Bottom = (pMediaBox.Height - _Height) / 72;
                }
            }


		}

		#endregion

		/// <summary>
		/// Each value selects one of the four MediaOffsets in every switch above.
		/// </summary>
		public enum BoxOffsetType
		{
			Crop,
			Trim,
			Bleed,
			Art
		}

		/// <summary>
		/// Sets the selected box from a rectangle in page points, measured in the media box's frame
		/// as the page's own boxes are in BuildBoxes; the offsets are kept between 0 and 200 inches.
		/// </summary>
		internal void SetMediaBoxPageSizeOffset(RectangleF pBox, int pPageRotation)
		{
			SelectedBox.UpdateOffsets(m_oMediaBox, pBox, pPageRotation);
		}
	}
}
