using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Mirilix.Core.Utilities.UI.Support;


namespace Mirilix.Plugins.UI.WinForms.TreeListView
{
	/// <summary>
	///	Represents a color for a tree list view sub-item.
	/// </summary>
    public class TLSubItemColor : ATLSubItem
    {
        #region Members

        /// <summary>
        /// Size of the color square, diamond, circle, etc. Don't allow this to be
        /// overridden.
        /// </summary>
        public static readonly int COLOR_SIZE = FormsUtil.ScaleUIHiRes(12);

        private Color m_oColor;
        private ColorShapeEnum m_eShape;

        #endregion


        #region Constructors

        /// <summary>
        ///	Constructor.
        /// </summary>
        public TLSubItemColor(Color pColor)
        {
            m_oColor = pColor;
            m_eShape = ColorShapeEnum.Square;
        }

        #endregion


        #region Properties

        /// <summary>
		///	Gets the color.
		/// </summary>
		public Color Color
		{
			get
			{
				return m_oColor;
			}
		}
		

		/// <summary>
		///	Gets or sets the shape of the color icon.
		/// </summary>
		public ColorShapeEnum Shape
		{
			get
			{
				return m_eShape;
			}
			set
			{
				m_eShape = value;
			}
		}

		/// <summary>
		///    This sub-item needs to be clipped when being drawn.  Due to some weird problems with
		///    multiple column widths, we need to be able to clip and resize this sub-item.
		/// </summary>
		protected internal override bool ClipWhenDrawing
		{
			get
			{
				return true;
			}
		}
		

		/// <summary>
		///	Gets the Height of the sub item.
		/// </summary>
		/// <value>Gets the Height of the sub item.</value>
		public override int Height
		{
			get
			{
				return m_oParent.StandardHeight;
			}
		}

        #endregion Properties


        #region Methods

        /// <summary>
        ///	Paints the sub item in a tree list view.
        /// </summary>
        public override void Paint(Graphics g, bool pActive)
		{
			DoPaint(g, Rectangle);
		}


		/// <summary>
		///	Paints the sub item in a tree list view popup.
		/// </summary>
		public override void PaintPopup(Graphics g,	Rectangle pRectangle, Color pForeColor,	bool pActive, bool pAllowMultiline)
		{
			DoPaint(g, pRectangle);
		}


		/// <summary>
		///	Actually paint the item.
		/// </summary>
		private void DoPaint(Graphics g, Rectangle pRectangle)
		{
            // Half the swatch size; every shape is built around the cell centre within a box of
            // COLOR_SIZE across.
            float fRadius = COLOR_SIZE / 2.0f;
            PointF oCenter = new PointF(pRectangle.X + (pRectangle.Width / 2.0f), pRectangle.Y + (pRectangle.Height / 2.0f));
			GraphicsPath path = new GraphicsPath();
			SmoothingMode oldMode = g.SmoothingMode;

            switch (m_eShape)
			{
				case ColorShapeEnum.Square:
                    // Square edges are axis-aligned, so smoothing is left off to keep them crisp.
                    path.AddRectangle(new Rectangle((int)(oCenter.X - fRadius), (int)(oCenter.Y - fRadius), (int) (fRadius * 2), (int) (fRadius * 2)));
                    break;

                case ColorShapeEnum.Circle:
                    path.AddEllipse(new Rectangle((int)(oCenter.X - fRadius), (int)(oCenter.Y - fRadius), (int)(fRadius * 2), (int)(fRadius * 2)));
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    break;

                case ColorShapeEnum.Triangle:
					PointF[] aoPoints = new PointF[3];
					// Angles 270, 150 and 30 degrees give an upward-pointing equilateral triangle,
					// since screen Y grows downward.
					double[] aoAngles = new double[] {3.0 * Math.PI / 2.0, Math.PI - Math.PI / 6.0, Math.PI / 6.0};
					for (int i = 0; i < 3; i ++)
					{
						double oAngle = aoAngles[i];
						float x = (float) (fRadius * Math.Cos( oAngle));
						float y = (float) (fRadius * Math.Sin( oAngle));
						aoPoints[i] = new PointF(oCenter.X + x, oCenter.Y + y);
					}

                    // FillPath closes the open three-point figure, so the third side need not be
                    // added.
                    path.AddLines(aoPoints);
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    break;

                case ColorShapeEnum.Diamond:
                    path.AddLine(oCenter.X,	oCenter.Y - fRadius,	oCenter.X +	fRadius, oCenter.Y);
                    path.AddLine(oCenter.X +	fRadius,	oCenter.Y,	oCenter.X,	oCenter.Y + fRadius);
                    path.AddLine(oCenter.X,	oCenter.Y +	fRadius,	oCenter.X -	fRadius, oCenter.Y);
                    path.AddLine(oCenter.X -	fRadius,	oCenter.Y,	oCenter.X,	oCenter.Y - fRadius);
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    break;

				case ColorShapeEnum.Checkmark:
					PointF[] aoCheckPoints = new PointF[6];

                    // Fixed multipliers of the radius trace the check outline so it scales with
                    // COLOR_SIZE.
                    aoCheckPoints[0] = new PointF(oCenter.X - fRadius, oCenter.Y + fRadius * 0.020412179F);
                    aoCheckPoints[1] = new PointF(oCenter.X - fRadius * 0.7735472F, oCenter.Y - fRadius * 0.20604035F);
                    aoCheckPoints[2] = new PointF(oCenter.X - fRadius * 0.2715433F, oCenter.Y + fRadius * 0.29646426F);
                    aoCheckPoints[3] = new PointF(oCenter.X + fRadius * 0.7730459F, oCenter.Y - fRadius * 0.7486262F);
                    aoCheckPoints[4] = new PointF(oCenter.X + fRadius, oCenter.Y - fRadius * 0.52267355F);
                    aoCheckPoints[5] = new PointF(oCenter.X - fRadius * 0.27093855F, oCenter.Y + fRadius * 0.7486262F);

                    path.AddLines(aoCheckPoints);
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    break;

				// Custom adds nothing to the path, so nothing is drawn.
				case ColorShapeEnum.Custom:
					break;
			}

            // Every branch but Square switches to smoothing; the saved mode is restored after
            // filling so later drawing on the same Graphics is unaffected.
            Brush oFillBrush = new SolidBrush(m_oColor);

            g.FillPath(oFillBrush, path);

            oFillBrush.Dispose();
            path.Dispose();
			g.SmoothingMode = oldMode;
		}


		/// <summary>
		///	Returns whether obj equals current object.
		/// </summary>
		public override bool Equals(Object obj)
		{
			TLSubItemColor oColor = obj as TLSubItemColor;
			if (oColor == null)
				return false;

			// Color equality also compares alpha and named-colour state, not only the RGB shown.
			return	(oColor.Color == m_oColor);
		}


		/// <summary>
		///	Get hash code.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}


		/// <summary>
		///	Gets string representation of this object.
		/// </summary>
		public override string ToString()
		{
			// Gives the signed ARGB integer, unlike the hex form used for summary and copy.
			return m_oColor.ToArgb().ToString();
		}


		/// <summary>
		///	Returns summary string which will be used to sort, search, and group.
		/// </summary>
		public override string GetSummaryString(bool pIncludeFormatting = true)
		{
			// Alpha is dropped: R=255, G=128, B=0 gives "#FF8000".
			return "#" + BitConverter.ToString(new[]{ m_oColor.R, m_oColor.G, m_oColor.B }).Replace("-", "");
		}


		/// <summary>
		///	Returns string which will be copied to clipboard when user copies cell.
		/// </summary>
		public override string GetCopyString(bool pIncludeFormatting = true)
		{
			return GetSummaryString();
		}


		/// <summary>
		///	Gets preferred width of the sub item.
		/// </summary>
		public override int GetPreferredWidth()
		{
            return COLOR_SIZE + 4;
		}


		/// <summary>
		/// Clone this object.
		/// </summary>
		public override ATLSubItem Clone()
		{
			TLSubItemColor oRetVal = new TLSubItemColor(m_oColor);
			oRetVal.m_eShape = m_eShape;
			oRetVal.m_oTLView = m_oTLView;
			oRetVal.m_oParent = null;
			oRetVal.m_oLocation = m_oLocation;
			oRetVal.m_iWidth = m_iWidth;
			oRetVal.m_bReadOnly = m_bReadOnly;
			oRetVal.m_oColumn = m_oColumn;
			return oRetVal;
		}

        #endregion Methods


        #region Enums

        /// <summary>
        ///	Possible shapes for the color square.
        /// </summary>
        public enum ColorShapeEnum
        {
            /// <summary>
            /// Square shape.
            /// </summary>
            Square,

            /// <summary>
            /// Circle shape.
            /// </summary>
            Circle,

            /// <summary>
            /// Triangle shape.
            /// </summary>
            Triangle,

            /// <summary>
            /// Diamond shape.
            /// </summary>
            Diamond,

            /// <summary>
            /// Checkmark shape.
            /// </summary>
            Checkmark,

            /// <summary>
            /// Custom shape.
            /// </summary>
            Custom
        }

        #endregion Enums
    }
}
