using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Text;

using Mirilix.Properties;
using Mirilix.Utilities.Redline;

using DradeZa.Annotations.Layers;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Measurement;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.Annotations
{
	/// <summary>
	/// Represents a specialized PDF polyline annotation that is used to perform perimeter measurements and calculations.
	/// </summary>
	/// <remarks>
	/// <para>This is a specialized implementation of <see cref="AnnotationPolyline">AnnotationPolyline</see> with some overridden functionality
	/// as well as other specialized functions for measurements and calculations.</para>
	/// <para>Some of the overridden functionality and added functions include:
	/// <list type="bullet">
	/// <item><see cref="TYPE">TYPE</see></item>
	/// <item><see cref="Caption">Caption</see></item>
	/// <item><see cref="ReformatMeasure">ReformatMeasure()</see></item>
	/// <item><see cref="GetPerimeter">GetPerimeter()</see></item>
	/// <item><see cref="GetPerimeterScaled">GetPerimeterScaled()</see></item>
	/// <item><see cref="MoveTo">MoveTo()</see></item>
	/// <item><see cref="MoveToBoundingBox">MoveToBoundingBox()</see></item>
	/// <item><see cref="SetData">SetData()</see></item>
	/// <item><see cref="SetSubject">SetSubject()</see></item>
	/// </list>
	/// </para>
	/// <para>For an example of how to work with an instance of this class, see the Programmers Guide.</para>
	/// </remarks>
	public class AnnotationMeasurePerimeter : AnnotationPolyline
	{
		#region Fields

		/// <summary>
		/// Constant value that represents the full name of this class.
		/// </summary>
		public const string NAME = "DradeZa.Annotations.AnnotationMeasurePerimeter";
		
		/// <summary>
		/// Constant value that represents the string "PolyLineDimension". 
		/// </summary>
		public const string KEY_POLYLINEDIMENSION = "PolyLineDimension";  

		/// <summary>
		/// The subject given to perimeter measurements.
		/// </summary>
		public static readonly string MEASUREMENT_PERIMETER_SUBJECT = Resources.MsgSubjectMeasurePerimeter;

		private string m_sRichTextDefaultStyle;
		private bool m_bShowCaption;
		private bool m_bShowAllMeasure;
		private PDFTextData m_pTextData; 
		private Region m_rgnText; 
		private PointF m_pCaptionOrigin = PointF.Empty ; 
		private SizeF m_sfCaptionSize = new SizeF() ; 
		private PointF m_pCaptionOffset = PointF.Empty ; 

		#endregion

		#region Properties

		/// <summary>
		/// Gets a value that indicates the annotation type.
		/// </summary>
		/// <value><see cref="DradeZa.Annotations.AnnotationTypeEnu.MeasurePerimeter">MeasurePerimeter</see></value>
		/// <remarks>References <see cref="Annotation.TYPE">parent property</see>.</remarks>
		public override AnnotationTypeEnu TYPE {
			get {
				return AnnotationTypeEnu.MeasurePerimeter;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the appearance data is included when exporting to FDF.
		/// </summary>
		/// <value>This property always returns true</value>
		public override bool FDFIncludeAPData {
			get {
				return true;
			}
		}

		/// <summary>
		/// Specifies whether or not this is a measurement annotation.
		/// </summary>
		/// <value>This property always returns true</value>
		/// <remarks>References <see cref="Annotation.IsMeasure">parent property</see>.</remarks>
		public override bool IsMeasure {
			get {
				return true;
			}
		}

		/// <summary>
		/// Gets a value indicating that this measurement supports a depth number format chain.
		/// </summary>
		/// <value>This property always returns true</value>
		/// <remarks>References <see cref="Annotation.SupportsDepth">parent property</see>.</remarks>
		public override bool SupportsDepth {
			get {
				return true;
			}
		}

		/// <summary>
		/// The expected number of lines used to format the contents text.
		/// </summary>
		/// <value>2 when all measurements are shown and a depth is set. Otherwise, 1.</value>
		protected override int ExpectedNumberOfContentsLines
		{
			get
			{
				// Must stay in step with ReformatMeasure, which writes a second wall-area line
				// under the same two conditions.
				if (m_bShowAllMeasure == true && m_fDepth > 0)
				{
					return 2;
				}

				return 1;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates whether or not to show the caption on the measurement.
		/// </summary>
		/// <value><b>true</b> to show the caption on the measurement. Otherwise, <b>false</b>.</value>
		public bool Caption {
			get { return m_bShowCaption; }
			set { m_bShowCaption = value; }
		}

		/// <summary>
		/// Gets or sets a value that determines if the measurement wall area should be displayed or not.
		/// </summary>
		/// <value><b>true</b> to display the measurement wall area. Otherwise, <b>false</b>.</value>
		public bool CaptionEx {
			get { return m_bShowAllMeasure; }
			set { 
				m_bShowAllMeasure = value;               
				ReformatMeasure(); 
			}
		}

		/// <summary>
		/// Gets a value that indicates whether or not this annotation support the caption rotation property.
		/// </summary>
		/// <value>This property always returns true (a perimeter measurement will always support rotation).</value>
		public override bool SupportCaptionRotation { 
			get { return true; }
		}

		/// <summary>
		/// Gets the location of where the caption is rendered on the measurement.
		/// </summary>
		public override PointF CaptionRotationPoint {
			get {
				// At least two points are needed to form the last segment the caption sits on.
				if(m_oPoints.Count < 2)
				{
					return PointF.Empty ; 
				}

				bool    bInvert = false;

				// End Points
				PointF pEnd = m_oPoints[m_oPoints.Count - 2].Point;
				PointF pBeg = m_oPoints[m_oPoints.Count - 1].Point;
          
				// Extends for Bezier
				PolyPointItem p1 = m_oPoints[m_oPoints.Count - 2];
				PolyPointItem p2 = m_oPoints[m_oPoints.Count - 1];

				// For a curved last segment the midpoint of the Bezier (t = 0.5) and its tangent
				// replace the two end points, so the caption follows the curve rather than the
				// chord.
				if(p1.HasControlPointNext || p2.HasControlPointPrev)
				{
					PointF tan1;
					PointF tan2;
					PointF tan3;
					tan2 = GraphicUtil.GetPointAndTangentOfCurve(p1.Point, p1.ControlPointNext, p2.ControlPointPrev, p2.Point, 0.5f, out tan1);
					tan3 = new PointF(tan1.X + tan2.X, tan1.Y + tan2.Y);
					pBeg = tan3;
					pEnd = GraphicUtil.GetLineIndent(tan2, tan3, GraphicUtil.LineLength(tan2, tan3));
				}

				// Math stuff
				switch (m_oPage.Rotate)
				{
					case 0:
						bInvert = pEnd.X > pBeg.X;
						break;
					case 90:
						bInvert = pEnd.Y > pBeg.Y;
						break;
					case 180:
						bInvert = pEnd.X < pBeg.X;
						break;
					case 270:
						bInvert = pEnd.Y < pBeg.Y;
						break;
				}

				if (bInvert)
				{
					PointF temp = pEnd;
					pEnd = pBeg;
					pBeg = temp;
				}

				// Put it in the middle
				float rotation = GraphicUtil.CircleATan(pEnd, pBeg);        // ATan return -PI to PI

				RectangleF rect = new RectangleF((pEnd.X + pBeg.X) / 2 - m_sfCaptionSize.Width / 2, 
					(pEnd.Y + pBeg.Y) / 2 - m_sfCaptionSize.Height / 2,
					m_sfCaptionSize.Width,
					m_sfCaptionSize.Height);

				PointF caption = GraphicUtil.FindCenter(rect);

				Matrix matrix = new Matrix();
				matrix.Translate(m_pCaptionOffset.X, m_pCaptionOffset.Y);
                
				// This threshold and branch must stay the same as the one in RebuildData,
				// otherwise the reported rotation point drifts away from where the caption is
				// actually drawn.
				if (Math.Abs(m_pCaptionOffset.X) < 20 && Math.Abs(m_pCaptionOffset.Y) < 20 && m_fCaptionRotation == CR_NOROTATION)
				{
					matrix.RotateAt(rotation * (180 / (float)Math.PI), GraphicUtil.MidPoint(pEnd, pBeg));
				}
				else
				{
					matrix.RotateAt(this.Rotation + m_oPage.Rotate, caption);
				}

				// The caption size is normally cached by RebuildData; when it is still empty the
				// text is measured here so the placement has a height to use.
				if (m_sfCaptionSize.IsEmpty == true)
				{
					PDFContentBuilder content = new PDFContentBuilder();
					ARTRenderer renderer = null;

					if (m_oRichText.Count > 0 && m_bShowCaption == true)
					{
						RectangleF boundingBox = new RectangleF(
							float.MinValue, float.MinValue,
							float.MaxValue, float.MaxValue ) ;

						renderer = new PCBRTRenderer(m_oRichText, boundingBox, content, ARTRenderer.DisplayModeEnu.LeaderLine);

						m_sfCaptionSize = renderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
					}
				}

				// This adds one more unit than the matching translate in RebuildData, so the
				// rotation point sits just past the drawn caption edge.
				matrix.Translate (0, m_sfCaptionSize.Height / 2 + m_fBorderWidth / 2 +1);

				if (m_fCaptionRotation != CR_NOROTATION)
				{
					matrix.RotateAt(-m_fCaptionRotation, caption);
				}

				PointF[] pa = {caption};
				matrix.TransformPoints(pa);
				caption = pa[0];

				// The result is brought back out of the annotation's own rotation, so it is
				// expressed in unrotated annotation space.
				if( Rotation != 0.0 )
				{
					Matrix invRotation = new Matrix();
					invRotation.RotateAt( -Rotation, RotationPoint ) ;

					PointF[] rotPA = new PointF[]{ caption } ;
					invRotation.TransformPoints( rotPA ) ;
					caption = rotPA[0] ;
				}

				return caption;
			}
		}

		/// <summary>
		/// Gets the caption midpoint.
		/// </summary>
		/// <returns><see cref="PointF">PointF</see></returns>
		/// <param name="pRotation">Rotational value.</param>
		public PointF GetCaptionMidPoint(out float pRotation)
		{
			bool vert;
			PointF p1;
			PointF p2;

			// No check on point count here; with fewer than two points the index is negative and
			// the list access throws.
			PolyPointItem it1 = m_oPoints[m_oPoints.Count - 2];
			PolyPointItem it2 = m_oPoints[m_oPoints.Count - 1];

			PointF tan1;
			PointF tan2;
			
			if (it1.HasControlPointNext || it2.HasControlPointPrev)
			{
				tan2 = GraphicUtil.GetPointAndTangentOfCurve(it1.Point, it1.ControlPointNext, it2.ControlPointPrev, it2.Point, 0.5f, out tan1);
				tan1 = new PointF(tan1.X + tan2.X, tan1.Y + tan2.Y);
				p2 = tan1;
				p1 = GraphicUtil.GetLineIndent(tan2, tan1, GraphicUtil.LineLength(tan2, tan1));
			}     
			else
			{
				p1 = it1.Point;
				p2 = it2.Point;
			}

			vert = false;
			switch (m_oPage.Rotate)
			{
				case 0:
					vert = p1.X > p2.X;
					break;
				case 90:
					vert = p1.Y > p2.Y;
					break;
				case 180:
					vert = p1.X < p2.X;
					break;
				case 270:
					vert = p1.Y < p2.Y;
					break;
			}

			// The end points are swapped so the angle always points left-to-right in page terms,
			// matching the flip used when drawing the caption.
			if (vert)
			{
				pRotation = GraphicUtil.CircleATan(p2, p1);   // Rotaion
				tan1 = p2;
				p2 = p1;
				p1 = tan1;
			}
			else
			{
				pRotation = GraphicUtil.CircleATan(p1, p2);   // Rotaion
			}

			PointF loc = GraphicUtil.MidPoint(p1, p2);
			loc.X += m_pCaptionOffset.X;
			loc.Y += m_pCaptionOffset.Y;
            
			// Unlike CaptionRotationPoint, this applies the annotation rotation forward around the
			// rectangle center.
			PointF center = GraphicUtil.FindCenter(this.Rect);
			Matrix m = new Matrix();
			m.RotateAt(this.Rotation, center);
			
			PointF[] loca = { loc };
			m.TransformPoints(loca);
			return loca[0];
		}

		/// <summary>
		/// Gets a value that indicates whether or not this polyline supports a point offset to the caption.
		/// </summary>
		/// <value>This property always returns true (a perimeter measurement will always support a point offset to the caption).</value>
        public override bool SupportCaptionOffset { 
		get { return true; }
		}

		/// <summary>
		/// Gets the point representing the offset to the caption.
		/// </summary>
		public override PointF CaptionOffset { 
		get { return m_pCaptionOffset; }
		set { m_pCaptionOffset = value; }
		}

		/// <summary>
		/// Gets the region covered by the caption text.
		/// </summary>
		public Region TextRegion {
			get { return m_rgnText; }
		}

		#endregion
		#region Construct/Destruct

		internal AnnotationMeasurePerimeter(Document pDoc, Page pParent, PDFDictionary pDict): base(pDoc, pParent, pDict)
		{
		}

		internal AnnotationMeasurePerimeter(Document pDoc, Page pParent): base(pDoc, pParent)
		{
			m_sIT = AnnotationMeasurePerimeter.KEY_POLYLINEDIMENSION;
		}
		#endregion
		#region Methods

		/// <summary>
		/// Reformats the text displayed for the perimeter and top wall area if selected of the measure.
		/// </summary>
		/// <remarks>Call this function after any change has happened to a measurement to get the updated values reformatted in the text.</remarks>
		public override void ReformatMeasure()
		{
			// An empty point list leaves Contents unchanged.
			if (m_oPoints.Count <= 0)
			{
				return;
			}

			UpdateViewportMeasure(m_oPoints[0].Point);

			// With no measure set the text is not rewritten.
			if (m_oMeasure != null)
			{
				float fDepth;

				if (m_oDepthUnit != null)
				{
					// The depth is converted from its own unit into the measure's target unit.
					// Example: a depth of 3 with a depth-unit conversion of 1 and a target
					// conversion of 12 becomes 36.
					fDepth = m_fDepth * (m_oMeasure.TargetUnitConversion / m_oDepthUnit[0].Conversion) ;
				}
				else
				{
					fDepth = m_fDepth;
				}
                
				StringBuilder buf = new StringBuilder();

				// With all measurements shown and a positive depth, the text has two lines
				// separated by '\r': wall area first, then perimeter. This must agree with
				// ExpectedNumberOfContentsLines.
				if (m_bShowAllMeasure == true)
				{                    
					if (fDepth > 0)
					{
						buf.Append(Resources.StrWallAreaFirstLetters + " = ");
						buf.Append(m_oMeasure.FormatAreaScaled(GetPerimeterScaled(), fDepth));
						buf.Append('\r');
					}

					buf.Append(Resources.StrPerimeterFirstLetter + " = ");
				}

				buf.Append(m_oMeasure.FormatDistanceScaled(GetPerimeterScaled()));
               
				this.Contents = buf.ToString();
			}
		}

		/// <summary>
		/// Gets the annotation properties enumeration value of flags that represent the supported properties for this annotation.
		/// </summary>
		/// <value>Returns the flag version of the <see cref="DradeZa.Annotations.AnnotationPropertyEnu">AnnotationPropertyEnu</see> values that represent 
		/// the supported properties of this annotation, which include <see cref="DradeZa.Annotations.AnnotationPropertyEnu.ColorFont">ColorFont</see>, 
		/// <see cref="DradeZa.Annotations.AnnotationPropertyEnu.Font">Font</see>, <see cref="DradeZa.Annotations.AnnotationPropertyEnu.FontSize">FontSize</see>, 
		/// <see cref="DradeZa.Annotations.AnnotationPropertyEnu.Mirror">Mirror</see>, <see cref="DradeZa.Annotations.AnnotationPropertyEnu.Label">Label</see>, 
		/// <see cref="DradeZa.Annotations.AnnotationPropertyEnu.ShowCaption">ShowCaption</see>, and 
		/// <see cref="DradeZa.Annotations.AnnotationPropertyEnu.ShowAllMeasurements">ShowAllMeasurements</see>.</value>
		/// <remarks>This property also removes the <see cref="DradeZa.Annotations.AnnotationPropertyEnu.LineStyleCustom">LineStyleCustom</see> flag from the 
		/// base property list inherited from the parent <see cref="Annotation.SupportedProperties">Annotation</see> class.</remarks>
		public override AnnotationPropertyEnu SupportedProperties {
			get {
				AnnotationPropertyEnu flg = base.SupportedProperties;

				flg |= AnnotationPropertyEnu.ColorFont;
				flg |= AnnotationPropertyEnu.Font;
				flg |= AnnotationPropertyEnu.FontSize;
				flg |= AnnotationPropertyEnu.Mirror;
				flg |= AnnotationPropertyEnu.Label ; 
				flg |= AnnotationPropertyEnu.ShowCaption ; 
				flg |= AnnotationPropertyEnu.ShowAllMeasurements ; 

                // The flag is cleared with XOR only after checking that it is set, because XOR on
                // an unset flag would turn it on.
                if ((flg & AnnotationPropertyEnu.LineStyleCustom) == AnnotationPropertyEnu.LineStyleCustom)
                {
                    flg ^= AnnotationPropertyEnu.LineStyleCustom;
                }

				return flg;
			}
		}


        protected override bool RichTextEmbedFonts
        {
            get
            {
                return true;
            }
        }

		/// <summary>
		/// Gets an indicator of whether to forcefully justify the caption text to the center. This will override the justification inside the caption text itself.
		/// </summary>
		/// <value>This property always returns true (a measurement will always force center justification to the text).</value>
		/// <remarks>
		///		<para>Some annotations need to force center justification on the text, or will look odd when rendered. For instance, a Perimeter Measurement
		///		caption is immediately placed at the middle of the measure action, and will look incorrect if the text is not centered.</para>
		/// </remarks>
		public override bool RichTextForceCenterJustify 
		{
			get 
			{
				return true;
			}
		}

		/// <summary>
		/// Creates the selectable region within a specified scale.
		/// </summary>
		/// <param name="pScale">The scale in which to create the selectable region.</param>
		protected override void CreateSelectableRegion(float pScale)
		{
			base.CreateSelectableRegion(pScale);

			// A zero or negative scale, or a caption that was not parsed, leaves only the base
			// polyline region selectable.
			if (pScale > 0 && m_pTextData != null)
			{
				m_rgnText = new Region();
				m_rgnText.MakeEmpty();

				APDFTextCommand textCmd = m_pTextData.FirstCommand;
				while (textCmd != null)
				{
					textCmd.Union(m_rgnText);
					textCmd = textCmd.Next;
				}
				// Text command bounds are in appearance space and are mapped through the
				// appearance matrix before merging into the selection region.
				this.ThroughTheAAMatrix(m_rgnText);
               
				if (m_oSelectRegion != null)
				{
					m_oSelectRegion.Union(m_rgnText);
				}
			}
		}

		/// <summary>
		/// Represents the default display style text in this annotation.
		/// </summary>
		protected override string RichTextDefaultStyle 
		{
			get
			{
				return m_sRichTextDefaultStyle;
			}
		}

		/// <summary>
		/// Internal method that takes the values from the parent class such as the PDF type fields and parses them out for use as .NET managed objects.
		/// </summary>
		/// <param name="pBuildStreams">true to build the streams. Otherwise, false to not build the streams.</param>
		/// <param name="pApplyUserUnitScale">true to apply the user unit scale. Otherwise, false.</param>
		protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale )
		{
			PDFObject val;

			// Rich text
			val = m_oPropDict["DS"];

			if (val != null)
			{
				m_sRichTextDefaultStyle = new PDFTextString(val as PDFString).Value;
			}
			else
			{
				// This default style applies when the dictionary has no DS entry.
				m_sRichTextDefaultStyle = "font: Helvetica,sans-serif 12.0pt; text-align:center; color:#ff0000";
			}

			// Depth
			val = m_oDoc.Resolve(m_oPropDict[KEY_DEPTH]);

			if (val is PDFNumber)
			{
				m_fDepth = (val as PDFNumber).ValueFloat;
			}
			else
			{
				m_fDepth = 0;
			}

			// Depth Unit
			val = m_oDoc.Resolve(m_oPropDict[Annotation.KEY_DEPTHUNIT]);

			if (val is PDFArray)
			{
				m_oDepthUnit = new NumberFormatChain(m_oDoc, (PDFArray)val);
			}
			else
			{
				m_oDepthUnit = null;
			}

			// Caption
			val = m_oDoc.Resolve(m_oPropDict["Cap"]);
			if (val is PDFBool)
			{
				m_bShowCaption = (val as PDFBool).Value;
			}
			else
			{
				m_bShowCaption = false;
			}

			// CaptionEx
			val = m_oDoc.Resolve(m_oPropDict["CapEx"]);
			if (val is PDFBool)
			{
				m_bShowAllMeasure = (val as PDFBool).Value;
			}
			else
			{
				m_bShowAllMeasure = false;
			}

			// Fancy caption rotation
			val = m_oDoc.Resolve(m_oPropDict[Annotation.KEY_CR]);

			if(val is PDFNumber)
			{
				m_fCaptionRotation = (val as PDFNumber).ValueFloat;
			}
			else 
			{
				m_fCaptionRotation = Annotation.CR_NOROTATION;
			}      
            
			// Caption Offset
			val = m_oDoc.Resolve(m_oPropDict["CO"]) ; 

			// The CO array is read as two numbers; fewer than two entries would fail on indexing.
			if(val is PDFArray)
			{
				float x = (val as PDFArray)[0].ToNumber().ValueFloat ; 
				float y = (val as PDFArray)[1].ToNumber().ValueFloat ; 
				m_pCaptionOffset = new PointF(x, y); 
			}
			else 
			{
				m_pCaptionOffset = PointF.Empty ; 
			}

			// The annotation's own keys are read before the base parse, because the base parse may
			// rebuild the appearance, and that rebuild depends on them.
			base.ParseData(pBuildStreams, pApplyUserUnitScale);

			// Caption text is parsed from the existing appearance only when the caption is shown;
			// the selectable region is then rebuilt to include it.
			PDFContent content = this.Appearance.Normal.Content;
			if (m_bShowCaption == true && content != null)
			{
				m_pTextData = new PDFTextData(null, PDFTextData.TextDataModeEnum.Generic);
				content.ParseTextData(m_pTextData);
				m_pTextData.MergeSingles();
			}
			else
			{
				m_pTextData = null;
			}

			this.CreateSelectableRegion( m_fCachedSelectRegionScale );
		}

		/// <summary>
		/// Sets the subject subtype of the annotation.
		/// </summary>
		/// <remarks>Reference the <see cref="Annotation.Subject">superclass property</see>.</remarks>
		public override void SetSubject()
		{            
			m_sSubject = MEASUREMENT_PERIMETER_SUBJECT;
			m_oPropDict["Subj"] = new PDFTextString(m_sSubject).Encode();
		}

		/// <summary>
		/// Moves this polyline annotation to a specified point.
		/// </summary>
		/// <param name="pPoint">The point in which to move the polyline to.</param>
		/// <param name="pMultiSelect">true to enable multi-selection when moving. Otherwise, false.</param>
		/// <param name="pMoveGroupCenter">true to move the group box. Otherwise, false.</param>
		public override void MoveTo(PointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
		{
			this.Edit();

			// A measure is created before moving so ReformatMeasure and Rebuild have a scale to
			// work with.
			if (m_oMeasure == null)
			{
				this.Measure = Measure.GetInstance(this);
			}

			// The delta is from the bounding box's top-left to the target, so pPoint becomes the
			// new top-left of the box.
			float x = m_rRectBox.X - pPoint.X;
			float y = m_rRectBox.Y - pPoint.Y;

			if (pMoveGroupCenter && this.IsGroupedParent)
			{
				m_pGroupCenter = new PointF(m_pGroupCenter.X - x, m_pGroupCenter.Y - y);
			}

			foreach (PolyPointItem pit in m_oPoints)
			{
				pit.Offset(-x, -y);
			}            

			ReformatMeasure();
			this.Rebuild();            
		}

		/// <summary>
		/// Moves this polyline annotation to a specified grouping box for multi-select.
		/// </summary>
		/// <param name="pGroupBox">The grouping box in which to move the polyline to.</param>
		/// <param name="pOffsetX">The X-length offset in locating the point and the point of this instance.</param>
		/// <param name="pOffsetY">The Y-length offset in locating the point and the point of this instance.</param>
		/// <param name="pScaleX">The X-factor scale.</param>
		/// <param name="pScaleY">The Y-factor scale.</param>
		public override void MoveToBoundingBox(RectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY)
		{
			this.Edit();

			AnnotationPolyBase.MoveToBoundingBox(pGroupBox, pOffsetX, pOffsetY, pScaleX, pScaleY, m_oPoints) ;            

			if (m_oMeasure == null)
			{
				this.Measure = Measure.GetInstance(this);
			}

			ReformatMeasure();
			this.Rebuild();
		}

		/// <summary>
		/// Move one polyline handle bar point to a specified point.
		/// </summary>
		/// <param name="pHandleBar">Control point handle bar.</param>
		/// <param name="pPoint">Polyline point to be moved.</param>
		/// <param name="pProcessSmooth">true to process smooth. Otherwise, false.</param>
		public override void MoveControlPointHandleBar( 
			ControlPointHandleBar pHandleBar, PointF pPoint, bool pProcessSmooth )
		{
			ControlPointData data = ControlPointData; 
			PointF thruPoint = this.BackThroughTheAAMatrix(pPoint);
			int polyPointIdx = data.ControlPoints.IndexOf(pHandleBar.Reference);

			if (polyPointIdx < 0)
			{
				return; 
			}
			if (this.m_oMeasure == null)
			{
				// If this is the first edit done with a unit of 'none' we need to create a valid
				// measure unit so that we can store out all of the point values otherwise rebuild will
				// complain that it cannot forward throught the AA matrix.
				this.Edit();
				this.Measure = Measure.GetInstance(this);
				Rebuild();
			}

			data.AnchorPoint = pHandleBar.Reference;
			PolyPointItem polyPoint = m_oPoints[polyPointIdx];
			// For a smooth point, the opposite handle is kept collinear through the anchor while
			// keeping its own length.
			bool smooth = pProcessSmooth && polyPoint.IsSmooth;

			this.Edit();

			switch (pHandleBar.Direction)
			{
				case ControlPointHandleBar.HandlerBarDirectionEnu.Prev : 
					polyPoint.ControlPointPrev = thruPoint;  
					if (smooth) // Maintain relationship
					{
						polyPoint.ControlPointNext = GraphicUtil.GetLineIndent(polyPoint.Point, thruPoint, 
							GraphicUtil.LineLength(polyPoint.ControlPointNext, polyPoint.Point)); 
					}
					break;  
				case ControlPointHandleBar.HandlerBarDirectionEnu.Next : 
					polyPoint.ControlPointNext = thruPoint; 
					if (smooth) // Maintain relationship
					{
						polyPoint.ControlPointPrev  = GraphicUtil.GetLineIndent(polyPoint.Point, thruPoint, 
							GraphicUtil.LineLength(polyPoint.ControlPointPrev, polyPoint.Point)); 
					}
					break; 
			}
            
			ReformatMeasure();
			Rebuild();
		}
		
		/// <summary>
		/// Moves one polyline group control point to a specified point.
		/// </summary>
		/// <param name="pControlPoint">Control point to be moved.</param>
		/// <param name="pPoint">Polyline to be moved.</param>
		public override void MoveControlPoint(ControlPoint pControlPoint, PointF pPoint)
		{
			// A group scale handle is passed to the base class unchanged.
			if(pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
			{
				base.MoveControlPoint(pControlPoint, pPoint);
				return;
			}
			if (pControlPoint is ControlPointHandleBar )
			{
				this.MoveControlPointHandleBar(pControlPoint as ControlPointHandleBar, pPoint, true); 
			}
			else
			{
				ControlPointData data = ControlPointData; 
				PointF thruPoint = this.BackThroughTheAAMatrix(pPoint);
				data.AnchorPoint = pControlPoint;
				int polyPointIdx = data.ControlPoints.IndexOf(pControlPoint);

				if (polyPointIdx < 0)
				{
					return; 
				}
				if (this.m_oMeasure == null)
				{
					// If this is the first edit done with a unit of 'none' we need to create a valid
					// measure unit so that we can store out all of the point values otherwise rebuild will
					// complain that it cannot backforward throught the AA matrix.
					this.Edit();
					this.Measure = Measure.GetInstance(this);
					Rebuild();
				}

				if (pControlPoint.BallType == ControlPoint.TypeEnum.Scale) // Resize               
				{
					ControlPoint pcpLocation = GetOppositeControlPoint(pControlPoint);
					PointF opposite = BackThroughTheAAMatrix(pcpLocation.PointF);

					RectangleF selectBox = PDFRectangle.GetRectangle(opposite, thruPoint);
					RectangleF oldSelectBox = this.BackThroughAAMatrixBox;

					float deltaX = selectBox.X - oldSelectBox.X;
					float deltaY = selectBox.Y - oldSelectBox.Y;
					float widthScale = 1.0f;
					float heightScale = 1.0f;

					// A zero-width or zero-height old box keeps a scale of 1 on that axis to avoid
					// dividing by zero.
					if (!PDFUtil.CompareFloat(oldSelectBox.Width, 0))
					{
						widthScale = selectBox.Width / oldSelectBox.Width;
					}
					if (!PDFUtil.CompareFloat(oldSelectBox.Height, 0))
					{
						heightScale = selectBox.Height / oldSelectBox.Height;
					}

					MoveToBoundingBox(oldSelectBox, deltaX, deltaY, widthScale, heightScale);
				}
				else if (pControlPoint.BallType == ControlPoint.TypeEnum.Move) // Move
				{
					PolyPointItem polyPoint = m_oPoints[polyPointIdx];

					float deltaX = thruPoint.X - polyPoint.Point.X;
					float deltaY = thruPoint.Y - polyPoint.Point.Y;
					
					this.Edit();
					polyPoint.Offset(deltaX, deltaY);            

					ReformatMeasure();
					this.Rebuild();
				}
			}
		}

		/// <summary>
		/// Returns the calculated perimeter of this annotation.
		/// </summary>
		public float GetPerimeter()
		{
			return GraphicUtil.GetLength( m_oPoints, false ) ; 
		}

		/// <summary>
		/// Returns the calculated perimeter of this annotation.
		/// </summary>
		/// <returns><see cref="System.Single">Single</see></returns>
		public float GetPerimeterScaled()
		{
			// Without a measure the scaled perimeter is 0, and so is the wall area.
			if (this.Measure == null)
			{
				return 0;
			}

			// Points are rotated by the annotation rotation around their own bounding-box center
			// before measuring, so the scaled length uses the displayed geometry.
			PointF center = GraphicUtil.FindCenter(GraphicUtil.FindBoundingBoxPoints(m_oPoints));
			
			PointF[] points = new PointF[m_oPoints.Count];

			for( int i=0; i<m_oPoints.Count; i++ ) 
			{
				points[i] = m_oPoints[i].Point ; 
			}

			Matrix matrix = new Matrix();
			matrix.RotateAt(this.Rotation, center);

			matrix.TransformPoints( points ) ; 
			return GraphicUtil.GetLengthScaled(points, false, this.Measure);
		}

		/// <summary>
		/// Returns the calculated wall area.
		/// </summary>
		/// <returns><see cref="System.Single">Single</see></returns>
		public float GetWallAreaScaled()
		{
			if (this.Measure == null)
			{
				return 0;
			}

			float fDepth;

			if (m_oDepthUnit != null)
			{
				// Same depth-unit conversion as ReformatMeasure; the two must agree, or the stored
				// text and the returned area will differ.
				fDepth = m_fDepth * (m_oMeasure.TargetUnitConversion / m_oDepthUnit[0].Conversion) ;
			}
			else
			{
				fDepth = m_fDepth;
			}
            
			// Example: a scaled perimeter of 40 with a depth of 8 gives a wall area of 320.
			return GetPerimeterScaled() * fDepth;
		}

		/// <summary>
		/// Used in writing this type as the appropriate PDF data.
		/// </summary>
		/// <param name="pDict">The dictionary in which to write to.</param>
		/// <param name="pGetDataFlgs">Flags indicating what to get from the given data.</param>
		/// <returns><see cref="System.String">String</see></returns>
		internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
		{
			RemoveRequired(pDict, "DS");
			RemoveRequired(pDict, "Cap");
			RemoveRequired(pDict, "CapEx");
			RemoveRequired(pDict, "IT");
			RemoveRequired(pDict, Annotation.KEY_DEPTH);
			RemoveRequired(pDict, "CO");

			return base.GetData(pDict, pGetDataFlgs);
		}

		/// <summary>
		/// Used in writing all of the PDF data.
		/// </summary>
		/// <param name="pDict">The dictionary in which to write to.</param>
		internal override void SetData(PDFDictionary pDict)
		{
			RemoveProhibited(pDict, "DS");
			RemoveProhibited(pDict, "Cap");
			RemoveProhibited(pDict, "CapEx");
			RemoveProhibited(pDict, "IT");
			RemoveProhibited(pDict, Annotation.KEY_DEPTH);
			RemoveProhibited(pDict, "CO");

			base.SetData(pDict);
		}

		/// <summary>
		/// Writes the measurement settings to the annotation dictionary and rebuilds the normal appearance stream.
		/// </summary>
		protected override void RebuildData()
		{
			m_oPropDict["Subtype"] = new PDFName("PolyLine", false);

			ValidateRichTextForRebuild();

			// Rich text
			if (m_oRichText != null)
			{
				m_sRichTextDefaultStyle = m_oRichText.GetDefaultStyle();
			}
			else
			{
				m_sRichTextDefaultStyle = null;
			}

			if (m_sRichTextDefaultStyle != null && m_sRichTextDefaultStyle.Length > 0)
			{
				PDFTextString style = new PDFTextString(m_sRichTextDefaultStyle);
				m_oPropDict["DS"] = style.Encode();
			}
			else
			{
				m_oPropDict.Remove("DS");
			}

			// Depth
			if (PDFNumber.Compare(m_fDepth, 0f) != 0)
			{
				m_oPropDict[KEY_DEPTH] = new PDFNumber(m_fDepth);
			}
			else
			{
				m_oPropDict.Remove(KEY_DEPTH);
			}

			// Depth Unit
			if (m_oDepthUnit != null)
			{
				m_oPropDict[KEY_DEPTHUNIT] = m_oDepthUnit.ToPDFArray();
			}
			else
			{
				m_oPropDict.Remove(KEY_DEPTHUNIT);
			}

			// Caption
			if (m_bShowCaption == true)
			{
				// False values are removed rather than written; ParseData treats a missing key as
				// false.
				m_oPropDict["Cap"] = new PDFBool(m_bShowCaption);
			}
			else
			{
				m_oPropDict.Remove("Cap");
			}

			// CaptionEx
			if (m_bShowAllMeasure == true)
			{
				m_oPropDict["CapEx"] = new PDFBool(m_bShowAllMeasure);
			}
			else
			{
				m_oPropDict.Remove("CapEx");
			}

			// Fancy caption rotation
			if (m_fCaptionRotation != CR_NOROTATION)
			{
				PDFNumber captionRotation = new PDFNumber(m_fCaptionRotation);
				m_oPropDict[KEY_CR] = captionRotation;
			}
			else
			{
				m_oPropDict.Remove(KEY_CR);
			}

			// Caption Offset
			if (!m_pCaptionOffset.IsEmpty)
			{
				PDFArray captionOffset = new PDFArray();
				captionOffset.Add(m_pCaptionOffset.X);
				captionOffset.Add(m_pCaptionOffset.Y);
				m_oPropDict["CO"] = captionOffset;
			}
			else
			{
				m_oPropDict.Remove("CO");
			}

			// Line ends
			if (m_eEndLine != Annotation.LineEndEnum.None || m_eStartLine != Annotation.LineEndEnum.None)
			{
				PDFArray lineEnds = new PDFArray();
				lineEnds.Add((PDFObject)new PDFName(LineEndEnumToStr(m_eStartLine), false));
				lineEnds.Add((PDFObject)new PDFName(LineEndEnumToStr(m_eEndLine), false));
				m_oPropDict[KEY_LINE_END] = lineEnds;
			}
			else
			{
				m_oPropDict.Remove(KEY_LINE_END);
			}

			if (!PDFUtil.CompareFloat(m_fStartLineScale, 0f) || !PDFUtil.CompareFloat(m_fEndLineScale, 0f))
			{
				PDFArray lineEndScales = new PDFArray();
				lineEndScales.Add(m_fStartLineScale);
				lineEndScales.Add(m_fEndLineScale);
				m_oPropDict[KEY_LINE_END_SCALE] = lineEndScales;
			}
			else
			{
				m_oPropDict.Remove(KEY_LINE_END_SCALE);
			}

			m_oPropDict["IT"] = new PDFName(KEY_POLYLINEDIMENSION, false);
			m_oPropDict.Remove("MIT");

			// Appearance
			bool bBlend = m_eBlendMode != default(BlendModeEnum);
			FormObject form;
			FormObject group;
			bool bNewForm;
			bool bNewGroup;
			GetAppearanceForms(bBlend, out form, out group, out bNewForm, out bNewGroup);

			PDFContentBuilder content = new PDFContentBuilder();

			// Partial opacity goes through an extended graphics state named "BBGS"; full opacity
			// writes none.
			if (m_fOpacity != 1f)
			{
				PDFExtendedGraphicsState graphicsState = GetExtendedGraphicsState(form);
				graphicsState.AlphaFill = m_fOpacity;
				graphicsState.AlphaStroke = m_fOpacity;
				content.SetGraphicsState("BBGS");
			}

			content.SetStrokeRGB(m_oColor);

			if (!Annotation.IsColorTransparent(m_oInteriorColor))
			{
				content.SetFillRGB(m_oInteriorColor);
			}

			content.SetLineWidth(m_fBorderWidth);

			int count = m_oPoints.Count;

			if (count > 1)
			{
				PointF direction;
				PolyPointItem current = m_oPoints[0];

				// The start direction for the start line-end decoration is the first outgoing
				// handle, or the next point's incoming handle, or the next point itself.
				if (current.HasControlPointNext)
				{
					direction = current.ControlPointNext;
				}
				else
				{
					PolyPointItem next = m_oPoints[1];
					if (next.HasControlPointPrev)
					{
						direction = next.ControlPointPrev;
					}
					else
					{
						direction = next.Point;
					}
				}

				PolyPointItem first = current;
				PointF firstDirection = direction;

				if (m_eBorderStyle == Annotation.BorderStyleEnu.Dashed)
				{
					content.SetDashPattern(m_fBorderPatternUnscaled, 0f);
				}

				// Path
				content.MoveTo(current.Point);

				for (int i = 1; i < m_oPoints.Count; i++)
				{
					PolyPointItem item = m_oPoints[i];

					if (current.HasControlPointNext && item.HasControlPointPrev)
					{
						content.CurveTo(current.ControlPointNext, item.ControlPointPrev, item.Point);
					}
					else if (!current.HasControlPointNext && item.HasControlPointPrev)
					{
						content.CurveTo(current.Point, item.ControlPointPrev, item.Point);
					}
					else if (current.HasControlPointNext && !item.HasControlPointPrev)
					{
						content.CurveTo(current.ControlPointNext, item.Point, item.Point);
					}
					else
					{
						content.LineTo(item.Point);
					}

					current = item;
				}

				content.Stroke();

				// Caption
				PCBRTRenderer renderer = null;
				SizeF captionSize = SizeF.Empty;

				// The measured caption size is cached in m_sfCaptionSize so CaptionRotationPoint
				// can reuse it between rebuilds.
				if (m_oRichText.Count > 0 && m_bShowCaption == true)
				{
					RectangleF boundingBox = new RectangleF(
						float.MinValue, float.MinValue,
						float.MaxValue, float.MaxValue ) ;

					renderer = new PCBRTRenderer(m_oRichText, boundingBox, content, ARTRenderer.DisplayModeEnu.LeaderLine);
					captionSize = renderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
				}

				m_sfCaptionSize = captionSize;

				// The dash pattern is reset to solid so the caption and line ends are not drawn
				// dashed.
				if (m_eBorderStyle == Annotation.BorderStyleEnu.Dashed)
				{
					content.SetDashPattern(new float[0], 0f);
				}

				if (renderer != null)
				{
					PointF pEnd;
					PointF pBeg;
					PolyPointItem p1 = m_oPoints[count - 2];
					PolyPointItem p2 = m_oPoints[count - 1];

					// Extends for Bezier
					if (p1.HasControlPointNext || p2.HasControlPointPrev)
					{
						PointF tan1;
						PointF tan2 = GraphicUtil.GetPointAndTangentOfCurve(p1.Point, p1.ControlPointNext, p2.ControlPointPrev, p2.Point, 0.5f, out tan1);
						pBeg = new PointF(tan1.X + tan2.X, tan1.Y + tan2.Y);
						pEnd = GraphicUtil.GetLineIndent(tan2, pBeg, GraphicUtil.LineLength(tan2, pBeg));
					}
					else
					{
						pEnd = p1.Point;
						pBeg = p2.Point;
					}

					bool bInvert = false;

					switch (m_oPage.Rotate)
					{
						case 0:
							bInvert = pEnd.X > pBeg.X;
							break;
						case 90:
							bInvert = pEnd.Y > pBeg.Y;
							break;
						case 180:
							bInvert = pEnd.X < pBeg.X;
							break;
						case 270:
							bInvert = pEnd.Y < pBeg.Y;
							break;
					}

					if (bInvert)
					{
						PointF temp = pEnd;
						pEnd = pBeg;
						pBeg = temp;
					}

					float rotation = GraphicUtil.CircleATan(pEnd, pBeg);

					RectangleF rect = new RectangleF((pEnd.X + pBeg.X) / 2 - captionSize.Width / 2,
						(pEnd.Y + pBeg.Y) / 2 - captionSize.Height / 2,
						captionSize.Width,
						captionSize.Height);

					// The caption transform is wrapped in push/pop so it does not affect the
					// line-end decorations drawn afterward.
					content.Push();

					m_pCaptionOrigin = GraphicUtil.FindCenter(rect);

					Matrix matrix = new Matrix();
					matrix.Translate(m_pCaptionOffset.X, m_pCaptionOffset.Y);

					// Offsets under 20 units on both axes with no caption rotation keep the
					// caption aligned to the last segment; a larger offset or a set rotation
					// switches to the annotation plus page rotation instead.
					if (Math.Abs(m_pCaptionOffset.X) < 20 && Math.Abs(m_pCaptionOffset.Y) < 20 && m_fCaptionRotation == CR_NOROTATION)
					{
						matrix.RotateAt(rotation * (180 / (float)Math.PI), GraphicUtil.MidPoint(pEnd, pBeg));
					}
					else
					{
						matrix.RotateAt(this.Rotation + m_oPage.Rotate, GraphicUtil.MidPoint(pEnd, pBeg));
					}

					matrix.Translate(0, captionSize.Height / 2 + m_fBorderWidth / 2);

					if (m_fCaptionRotation != CR_NOROTATION)
					{
						matrix.RotateAt(-m_fCaptionRotation, m_pCaptionOrigin);
					}

					PointF[] origin = { m_pCaptionOrigin };
					matrix.TransformPoints(origin);
					m_pCaptionOrigin = origin[0];

					// The transformed caption corners extend the content bounds so the appearance
					// box is not clipped around a rotated or offset caption.
					PointF[] corners = GraphicUtil.RectangleFToPointFArray(rect);
					matrix.TransformPoints(corners);

					foreach (PointF corner in corners)
					{
						content.ExtendBoundingBox(corner);
					}

					content.TransformMatrix(matrix);
					m_oRichText.Render(renderer, form, rect);
					content.Pop();
				}

				if (m_eBorderStyle == Annotation.BorderStyleEnu.Dashed)
				{
					content.SetDashPattern(new float[0], 0f);
				}

				// Line end decorations
				PointF lastDirection;

				if (current.HasControlPointPrev)
				{
					lastDirection = current.ControlPointPrev;
				}
				else
				{
					PolyPointItem previous = m_oPoints[m_oPoints.Count - 2];
					if (previous.HasControlPointNext)
					{
						lastDirection = previous.ControlPointNext;
					}
					else
					{
						lastDirection = previous.Point;
					}
				}

				// An unset line-end scale falls back to the border width; both are tripled.
				// Example: a border width of 2 gives an end size of 6.
				float startScale = m_fStartLineScale > 0 ? m_fStartLineScale * 3 : m_fBorderWidth * 3;
				float endScale = m_fEndLineScale > 0 ? m_fEndLineScale * 3 : m_fBorderWidth * 3;

				DrawLineEnd(content, first.Point, firstDirection, m_eStartLine, startScale, m_oInteriorColor);
				DrawLineEnd(content, current.Point, lastDirection, m_eEndLine, endScale, m_oInteriorColor);
			}

			RectangleF bbox = content.GetBoundingBox(m_fBorderWidth);
			// FinishAppearance may shift content to the form origin; points are moved by the
			// returned offset to stay aligned with it.
			PointF offset = FinishAppearance(form, group, bNewForm, bNewGroup, content, bbox, "N", m_eBlendMode, 1f, 1f);

			foreach (PolyPointItem item in m_oPoints)
			{
				item.Offset(offset.X, offset.Y);
			}

			BaseRebuildData();
		}
		#endregion
	}
}
