/*
 * Implements the annotation base class's resizing geometry, the parsing of its dictionary into
 * fields, and the handling of its appearance streams. During an interactive resize,
 * GetNearestControlPoint picks a handle, CalculateNewRectangle turns the drag into a new rectangle
 * and records the anchor, and the opposite and adjacent lookups give the fixed corners. ParseData
 * must run after the dictionary is loaded: it fills subtype, rectangle, contents, flags, colour,
 * border and optional-content fields, then rebuilds the content manager and the border pattern.
 * The remaining helpers read, create, collapse or replace entries of the AP dictionary and the
 * FormObjects that hold each appearance state.
 */
using DradeZa.Actions;
using DradeZa.Content;
using DradeZa.Document;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Rendering;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using System.Linq;
namespace DradeZa.Annotations
{
	/// <summary>
	/// This is the base class for all annotations
	/// </summary>
	public partial class Annotation : DocObject 
	{
        /// <summary>
        /// The base class has no handlebars and returns null, so callers must handle null unless a
        /// derived class overrides this.
        /// </summary>
        public virtual List<ControlPointHandleBar> ControlPointsHandlebar
        {
            get
            {
                return null;
            }
        }

        public virtual ControlPoint ControlPointDefaultAnchor
        {
            get
            {
                return ControlPointData.GetAnchorControlPoint();
            }
        }

        /// <summary>
        /// Scans every control point but measures only those whose BallType is Normal. It starts
        /// from the default anchor at distance float.MaxValue, so the anchor comes back when no
        /// Normal point exists, and the strict comparison keeps the earlier point on a tie. For
        /// example, from (0,0) with Normal points at (3,4) and (6,8), the distances are 5 and 10
        /// and the first point wins.
        /// </summary>
        public virtual ControlPoint GetNearestControlPoint(PointF pPoint)
        {
            ControlPoint lCP = ControlPointDefaultAnchor;
            float lDistance = float.MaxValue;
            foreach (ControlPoint cp in ControlPointData.ControlPoints)
            {
                switch (cp.BallType)
                {
                    case ControlPoint.TypeEnum.Normal:
                        {
                            float lThisDistance = GraphicUtil.LineLength(pPoint, cp.PointF);
                            if (lThisDistance < lDistance)
                            {
                                lCP = cp;
                                lDistance = lThisDistance;
                            }
                            break;
                        }
                }
            }
            return lCP;
        }

        /// <summary>
        /// Maps each corner to the diagonally opposite corner and each stretch handle to a corner
        /// on the far side. Left maps to upper right, right and bottom to upper left, and top to
        /// lower left, which are the same pairs CalculateNewRectangle sets as anchors. Any other
        /// point yields null.
        /// </summary>
        internal ControlPoint GetOppositeControlPointInternal(ControlPoint pCp)
        {
            if (pCp == ControlPointLowerLeft)
                return this.ControlPointUpperRight;
            if (pCp == ControlPointLowerRight)
                return this.ControlPointUpperLeft;
            if (pCp == ControlPointUpperLeft)
                return this.ControlPointLowerRight;
            if (pCp == ControlPointUpperRight)
                return this.ControlPointLowerLeft;
            if (pCp == ControlPointStretchLeft)
                return this.ControlPointUpperRight;
            if (pCp == ControlPointStretchRight)
                return this.ControlPointUpperLeft;
            if (pCp == ControlPointStretchTop)
                return this.ControlPointLowerLeft;
            if (pCp == ControlPointStretchBottom)
                return this.ControlPointUpperLeft;
            return null;
        }

        /// <summary>
        /// Derived classes can override this, while the internal method keeps the base mapping
        /// reachable.
        /// </summary>
        public virtual ControlPoint GetOppositeControlPoint(ControlPoint pCp)
        {
            return GetOppositeControlPointInternal(pCp);
        }

        /// <summary>
        /// Steps around the four corners in a fixed cycle: lower left, upper left, upper right,
        /// lower right, then back to lower left. Stretch handles and any other point return null.
        /// </summary>
        public virtual ControlPoint GetAdjacentControlPointAnnotation(ControlPoint pCp)
        {
            if (pCp == ControlPointLowerLeft)
                return this.ControlPointUpperLeft;
            if (pCp == ControlPointUpperLeft)
                return this.ControlPointUpperRight;
            if (pCp == ControlPointUpperRight)
                return this.ControlPointLowerRight;
            if (pCp == ControlPointLowerRight)
                return this.ControlPointLowerLeft;
            return null;
        }

        public virtual ControlPoint GetAdjacentControlPoint(ControlPoint pCp)
        {
            return GetAdjacentControlPointAnnotation(pCp);
        }

        /// <summary>
        /// The base only clears the anchor when asked, so the next CalculateNewRectangle call
        /// chooses it again from the dragged handle.
        /// </summary>
        internal virtual void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            if(pResetAnchor)
                pCPD.AnchorPoint = null;
        }
        
		/// <summary>
		/// Builds three reference points, all in the space reached through BackThroughTheAAMatrix:
		/// P1 is the lower-left corner, P2 gives the right edge and P3 gives the top edge. The
		/// dragged handle replaces the coordinates it controls, and the opposite side is kept. As a
		/// side effect the handle's anchor is stored in ControlPointData. For example, with
		/// LL=(0,0), UL=(0,10) and LR=(20,0), dragging UpperRight to (30,15) gives P1=(0,0),
		/// P2=(30,0) and P3=(0,15), so the rectangle spans 0..30 by 0..15.
		/// </summary>
		public virtual RectangleF CalculateNewRectangle(ControlPoint pControlPoint, PointF pPoint)
		{
            ControlPointData lCPD = ControlPointData;
            PointF lPPointF1 = PointF.Empty;
            PointF lPPointF2 = PointF.Empty;
            PointF lPPointF3 = PointF.Empty;
            
            // The track point and the corners are mapped into the same space so that their
            // coordinates can be mixed. The upper-right corner is never needed, because P1, P2 and
            // P3 fix all four edges.
            PointF lTrackPoint = BackThroughTheAAMatrix(pPoint);
            PointF lLL = BackThroughTheAAMatrix( lCPD.ControlPointLowerLeft.PointF);
            PointF lUL = BackThroughTheAAMatrix(lCPD.ControlPointUpperLeft.PointF);
            PointF lLR = BackThroughTheAAMatrix(lCPD.ControlPointLowerRight.PointF);

            if (pControlPoint == lCPD.ControlPointLowerLeft)
            {
                lPPointF1 = lTrackPoint;
                lPPointF3 = new PointF(lTrackPoint.X, lUL.Y);
                lPPointF2 = new PointF(lLR.X, lTrackPoint.Y);
                lCPD.AnchorPoint = lCPD.ControlPointUpperRight;
            }
            else if (pControlPoint == lCPD.ControlPointLowerRight)
            {
                lPPointF2 = lTrackPoint;
                lPPointF1 = new PointF(lLL.X, lTrackPoint.Y);
                lPPointF3 = lUL;
                lCPD.AnchorPoint = lCPD.ControlPointUpperLeft;
            }
            else if (pControlPoint == lCPD.ControlPointUpperLeft)
            {
                lPPointF3 = lTrackPoint;
                lPPointF1 = new PointF(lTrackPoint.X, lLL.Y);
                lPPointF2 = lLR;
                lCPD.AnchorPoint = lCPD.ControlPointLowerRight;
            }
            else if (pControlPoint == lCPD.ControlPointUpperRight)
            {
                lPPointF2 = new PointF(lTrackPoint.X, lLR.Y);
                lPPointF3 = new PointF(lUL.X, lTrackPoint.Y);
                lPPointF1 = lLL;
                lCPD.AnchorPoint = lCPD.ControlPointLowerLeft;
            }
            else if (pControlPoint == lCPD.ControlPointStretchLeft)
            {
                lPPointF1 = new PointF(lTrackPoint.X, lLL.Y);
                lPPointF3 = new PointF(lTrackPoint.X, lUL.Y);
                lPPointF2 = lLR;
                lCPD.AnchorPoint = lCPD.ControlPointUpperRight;
            }
            else if (pControlPoint == lCPD.ControlPointStretchRight)
            {
                lPPointF1 = lLL;
                lPPointF3 = lUL;
                lPPointF2 = new PointF(lTrackPoint.X, lLR.Y);
                lCPD.AnchorPoint = lCPD.ControlPointUpperLeft; 
            }

            else if (pControlPoint == lCPD.ControlPointStretchTop)
            {
                lPPointF1 = lLL;
                lPPointF3 = new PointF(lUL.X, lTrackPoint.Y);
                lPPointF2 = lLR;
                lCPD.AnchorPoint = lCPD.ControlPointLowerLeft;
            }
            else if (pControlPoint == lCPD.ControlPointStretchBottom)
            {
                lPPointF1 = new PointF(lLL.X, lTrackPoint.Y);
                lPPointF3 = lUL;
                lPPointF2 = new PointF(lLR.X, lTrackPoint.Y);
                lCPD.AnchorPoint = lCPD.ControlPointUpperLeft;
            }
            // Min and max let a handle dragged past the opposite edge flip the rectangle instead
            // of giving a negative size. Dragging LowerLeft to (25,5) with LR.X=20 and UL.Y=10
            // gives L=20, T=5, R=25, B=10. If the handle matched no branch, all three points stay
            // PointF.Empty, so the result is an empty rectangle at the origin and the anchor is
            // left unchanged.
            RectangleF lTempRect = RectangleF.FromLTRB(Math.Min(lPPointF1.X, lPPointF2.X), Math.Min(lPPointF1.Y, lPPointF3.Y), Math.Max(lPPointF1.X, lPPointF2.X), Math.Max(lPPointF1.Y, lPPointF3.Y));            
            return lTempRect;
        }


        /// <summary>
        /// Writes the minimum entries of a fresh annotation: the Annot type, a missing page
        /// pointer, the flags and a red colour. The flag value 4 is the Print bit of the PDF
        /// annotation flags.
        /// </summary>
        protected virtual void CreateDefault()
        {
            //Type
            this.m_oDictionary[KEY_TYPE] = new PDFName("Annot", false);

            //P (page)
            this.m_oDictionary["P"] = m_oDoc.PDFXRefPtrMissing;

            //F (flags)
            this.m_iFlags = 4;
            // The field and the dictionary entry are set together, so that reads of either agree.
            this.m_oDictionary["F"] = new PDFNumber(4);

            m_oColor = Color.Red;
            this.m_oDictionary["C"] = ColorArrayFromColor(m_oColor);
        }

        /// <summary>
        /// Reads the dictionary into fields. Subtype must be present and must be a name; otherwise
        /// the cast or the access to Value throws.
        /// </summary>
        protected virtual void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
		{
            //Subtype
            m_sSubType = ((PDFName)this.m_oDictionary["Subtype"]).Value;

            //Rectangle
            m_rRectBox = PDFRectangle.ArrayToRectangleF(m_oDoc.Lookup(this.m_oDictionary["Rect"]) as PDFArray, RectangleF.Empty);
            // Only the rectangle is scaled by UserUnit here, and the other geometry is left as
            // read.
            if (pApplyUserUnitScale)
                m_rRectBox = PDFRectangle.ScaleRectangle(m_rRectBox, UserUnit);

            //Contents
            PDFObject lObj = this.m_oDictionary[KEY_CONTENTS];
            InitContentEncoding();
            
            if (lObj != null)
			{
				// Text strings are decoded through PDFTextString. Both string and name forms have
				// their line feeds turned into carriage returns, so the contents use '\r' as the
				// line break. Any other object type leaves m_sContents as it was.
				if(lObj is PDFString)
				{
					PDFTextString lTextString = new PDFTextString(lObj as PDFString);
					m_sContents = lTextString.Value;
					m_sContents = m_sContents.Replace('\n', '\r');
				}
				else if(lObj is PDFName)
				{
					m_sContents = ((PDFName)lObj).Value;
					m_sContents = m_sContents.Replace('\n', '\r');
				}
			}
			else
				m_sContents = null;

            //NameID
            lObj = this.m_oDictionary["NM"];
			// NM is cast directly to a string. When it is absent, EnsureNameID generates an ID in
			// the field only and does not write it back to the dictionary.
			m_sNameID = lObj != null ? ((PDFString)lObj).Value : null;
            EnsureNameID();

            //Modify Date
            lObj = this.m_oDictionary["M"];
			m_sModDate = lObj != null ? ((PDFString)lObj).Value : null;
			
			//Flags
            lObj = this.m_oDictionary["F"];
            // The flags are resolved through Lookup, so an indirect reference works, and they
            // default to 0 when F is absent.
            m_iFlags = lObj != null ? (uint)((PDFNumber)m_oDoc.Lookup(lObj)).ValueInt : 0;


			// Build PDF Content of the object
            if (pBuildStreams)
            {
                // The content manager is rebuilt first because the Down and Rollover steps test
                // the DownExists and RolloverExists values of PDFContentN, and each step is asked
                // to create only when its state is missing.
                RebuildPDFContentManager();
                CreateDownIfNeeded(!PDFContentN.DownExists);
                CreateRolloverIfNeeded(!PDFContentN.RolloverExists);
            }

			// The appearance bounding box comes from the normal form when there is one. Otherwise
			// it falls back to the annotation rectangle.
			PDFContent lPDFContentN = PDFContentNormal;
            if (lPDFContentN != null)
            {
                FormObject lO = lPDFContentN.DocObject as FormObject;
                m_rAPBBox = lO.BBox;
            }
            else
            {
                m_rAPBBox = m_rRectBox;
            }


            // Actions
            if (m_oTrigAnnot != null)
            {
                // The trigger annotation is rebuilt only when one already existed.
                // ShowDownAppearance is saved first and copied onto the new instance so the
                // rebuild does not lose it.
                lObj = this.m_oDictionary["AA"];
                bool iShowDown = m_oTrigAnnot.ShowDownAppearance;
                m_oTrigAnnot = new TriggerAnnotation(m_oDoc, lObj, this);
                m_oTrigAnnot.ShowDownAppearance = iShowDown;

                //Action
                lObj = this.m_oDictionary["A"];
                m_oTrigAnnot.PDFObjectA = lObj;

                PostTriggerLoad(m_oTrigAnnot);
            }

			//Border Color
            lObj = this.m_oDictionary["C"];
            if (lObj != null)
            {
                PDFArray lArray = lObj as PDFArray;
                // Components at or below 1 are treated as fractions and scaled by 255. Larger
                // values are taken as already scaled and clamped to 255. For example, 0.5 becomes
                // 127 (127.5 truncated), 200 stays 200 and 300 becomes 255. Arrays of a length
                // other than 3 or 0 leave m_oColor unchanged.
                if (lArray.Length == 3) //RGB			
                {
                    float r = ((PDFNumber)m_oDoc.Lookup(lArray[0])).ValueFloat;
                    float g = ((PDFNumber)m_oDoc.Lookup(lArray[1])).ValueFloat;
                    float b = ((PDFNumber)m_oDoc.Lookup(lArray[2])).ValueFloat;
                    int iR = (int)(r <= 1 ? r * 255f : Math.Min(255, r));
                    int iG = (int)(g <= 1 ? g * 255f : Math.Min(255, g));
                    int iB = (int)(b <= 1 ? b * 255f : Math.Min(255, b));
                    m_oColor = Color.FromArgb(iR, iG, iB);
                }
                else if(lArray.Length == 0)
                {
                    m_oColor = DefaultColor;
                }
            
            }
            else
                m_oColor = DefaultColor;

			//Border Style
            lObj = m_oDoc.Lookup(this.m_oDictionary[KEY_BS]);
            if (lObj != null)
            {
                m_eBorderMode = BorderModeEnu.BS;
                m_eBorderStyle = BorderStyleEnu.Solid;

                PDFDictionary lBorderDict = lObj as PDFDictionary;
                lObj = lBorderDict["W"];
                m_fBorderWidth = lObj != null ? ((PDFNumber)m_oDoc.Lookup(lObj)).ValueFloat : 1;

                lObj = lBorderDict["S"];
                if (lObj != null)
                {
                    PDFName lBorderStyleName = lObj as PDFName;
                    switch (lBorderStyleName.Value)
                    {
                        case "S":
                            m_eBorderStyle = BorderStyleEnu.Solid;
                            break;
                        case "D":
                            m_eBorderStyle = BorderStyleEnu.Dashed;
                            break;
                        case "B":
                            m_eBorderStyle = BorderStyleEnu.Beveled;
                            break;
                        case "I":
                            m_eBorderStyle = BorderStyleEnu.Inset;
                            break;
                        case "U":
                            m_eBorderStyle = BorderStyleEnu.Underline;
                            break;
                    }
                }

                // A dash array is read only for the Dashed style, and its entries are cast without
                // Lookup. When D is absent, the pattern defaults to a single length of 3.
                if (m_eBorderStyle == BorderStyleEnu.Dashed)
                {
                    lObj = lBorderDict["D"];
                    if (lObj != null)
                    {
                        PDFArray lDArray = lObj as PDFArray;
                        m_fBorderPatternUnscaled = new float[lDArray.Length];
                        for (int i = 0; i < lDArray.Length; i++)
                        {
                            m_fBorderPatternUnscaled[i] = ((PDFNumber)lDArray[i]).ValueFloat;
                        }
                    }
                    else
                    {
                        m_fBorderPatternUnscaled = new float[] { 3 };
                    }
                }
            }
            else
            {
                //Border
                PDFArray lBorderArray = m_oDoc.Lookup(m_oDictionary[KEY_BORDER]) as PDFArray;
                // A Border array needs at least three entries, and a fourth entry must be a dash
                // array. Any other fourth entry resets the border to mode None, width 1 and Solid.
                if (lBorderArray != null && lBorderArray.Length > 2)
                {
                    m_eBorderMode = BorderModeEnu.Border;
                    // The width is taken from the third entry of the Border array.
                    m_fBorderWidth = ((PDFNumber)lBorderArray[2]).ValueFloat;

                    if (lBorderArray.Length > 3)
                    {
                        PDFArray lArray = (lBorderArray as PDFArray)[3] as PDFArray;
                        if (lArray != null)
                        {
                            m_fBorderPatternUnscaled = new float[lArray.Length];
                            for (int i = 0; i < lArray.Length; i++)
                            {
                                m_fBorderPatternUnscaled[i] = ((PDFNumber)lArray[i]).ValueFloat;
                            }
                        }
                        else
                        {
                            m_eBorderMode = BorderModeEnu.None; //Invalid
                            m_fBorderWidth = 1;
                            m_eBorderStyle = BorderStyleEnu.Solid;
                        }
                    }
                }
                else
                {
                    // No Border

					m_fBorderWidth = DefaultBorderWidth;
                    m_eBorderStyle = BorderStyleEnu.Solid;
                    m_eBorderMode = BorderModeEnu.None;
                }
            }

            // Must come after the width is final, because the scaled pattern is divided by
            // m_fBorderWidth.
            UpdateBorderPattern();
            
			//Border Effect
            lObj = m_oDoc.Lookup(this.m_oDictionary[KEY_BORDER_EFFECT]);
            if (lObj is PDFDictionary)
            {
                PDFDictionary lBorderEffectDict = lObj as PDFDictionary;
                PDFName lBorderEffectStyle = lBorderEffectDict["S"] as PDFName;
                if (lBorderEffectStyle != null)
                {
                    switch (lBorderEffectStyle.Value)
                    {
                        case "C":
                            m_eBorderEffect = BorderEffectEnum.Cloudy;
                            break;
                        default:
                            m_eBorderEffect = BorderEffectEnum.None;
                            break;
                    }
                }
                else
                {
                    m_eBorderEffect = BorderEffectEnum.None;
                }
                PDFNumber lInt = lBorderEffectDict["I"] as PDFNumber;
                if (lInt != null)
                {
                    m_fBorderEffectIntensity = lInt.ValueFloat;
                }
                else
                {
                    m_eBorderEffect = BorderEffectEnum.None;
                    m_fBorderEffectIntensity = 0;
                }
                PDFBool lInv = lBorderEffectDict[KEY_BORDER_EFFECT_INVERT] as PDFBool;
                if (lInv != null)
                {
                    m_bBorderEffectInverted = lInv.Value;
                }
                else
                {
                    m_bBorderEffectInverted = false;
                }
            }
            else
            {
                m_eBorderEffect = BorderEffectEnum.None;
                m_fBorderEffectIntensity = 0;
                m_bBorderEffectInverted = false;
            }

            // Optional Content Groups
            PDFXRefPtr lOCptr = this.m_oDictionary["OC"] as PDFXRefPtr;
            // Only an indirect reference is honoured. When OC is absent or direct, m_rDocOCMask
            // keeps its previous value.
            if (lOCptr != null)
                m_rDocOCMask = this.m_oDoc.DocCatalog.GetOCMask(lOCptr);

			if(m_lApTracking != null)
				m_lApTracking.Clear();

            // The normal content is propagated first. The down content is propagated when the
            // normal content holds a down state, and the normal content is propagated again when
            // the down content holds a normal state.
            PropagatePDFContentToSubContents(PDFContentNormal);
            if (this.PDFContentNormal.ContainsDownState)
            {
                PropagatePDFContentToSubContents(this.PDFContentDown);
            }
            if (this.PDFContentDown.ContainsNormalState)
            {
                PropagatePDFContentToSubContents(this.PDFContentNormal);
            }
        }

        /// <summary>
        /// This colour is used when C is missing or is an empty array.
        /// </summary>
        protected virtual Color DefaultColor
        {
            get { return Color.Transparent; }
        }

        /// <summary>
        /// This width is used only when the annotation has neither BS nor a usable Border array.
        /// </summary>
        protected virtual float DefaultBorderWidth
        {
            get { return 1; }
        }

		/// <summary>
		/// Call this method after you have intentionally changed the annoation data so the appearance streams will be will regenerated
		/// </summary>
		public void RebuildPDFContent()
		{
            RebuildPDFContentManager();
		}

        protected void RebuildPDFContentManager()
        {
            // The existing manager is reused and emptied, so no stale state content survives. The
            // content is then recomputed from AP and from AS, which must be a name or is passed as
            // null.
            if (m_oContentManager == null)
                m_oContentManager = new PDFContentManager();
            else
                m_oContentManager.ClearContent();

            ComputePDFContent(m_oDoc.Lookup(m_oDictionary["AP"]), m_oDoc.Lookup(this.m_oDictionary["AS"]) as PDFName);
        }

		/// <summary>
		/// Both annotations are serialised into fresh dictionaries with identical flags, and those
		/// dictionaries are compared, so only data that GetData emits counts. Drawing data takes
		/// part only when pIncludeDrawingData is true.
		/// </summary>
		public virtual bool CompareData(Annotation pAnnotation, bool pIncludeDrawingData)
		{
			PDFDictionary lA = new PDFDictionary();
            PDFDictionary lB = new PDFDictionary();


            GetDataFlgs lFlgs = GetDataFlgs.ForCompare;
            if(pIncludeDrawingData)
                lFlgs |= GetDataFlgs.IncludeDrawingData;

			this.GetData(lA, lFlgs);
			pAnnotation.GetData(lB, lFlgs);

			return lA.CompareData(lB);
		}

        /// <summary>
        /// Updates the field and the NM entry together, unlike EnsureNameID, which touches only the
        /// field.
        /// </summary>
        internal void SetAnnotName(string pID)
        {
            m_sNameID = pID;
            m_oDictionary["NM"] = new PDFString(m_sNameID, PDFStringEncodeEnum.None);
        }

        private void EnsureNameID()
        {
            if (string.IsNullOrEmpty(m_sNameID))
                m_sNameID = PDFUtil.BuildUniqueID();
        }

        /// <summary>
        /// Updates m_fBorderPatternScaled.
        /// </summary>
        protected void UpdateBorderPattern()
        {
            if (m_fBorderPatternUnscaled != null && m_fBorderPatternUnscaled.Length > 0)
            {
                m_fBorderPatternScaled = (float[])m_fBorderPatternUnscaled.Clone();
                if (m_fBorderPatternScaled.Length == 1)
                {
                    if (PDFUtil.CompareFloat(m_fBorderPatternUnscaled[0], 0f))
                    {
                        m_fBorderPatternScaled = null;
                        return;
                    }
                    m_fBorderPatternScaled = new float[] { m_fBorderPatternScaled[0], m_fBorderPatternScaled[0] };
                }
                for (int i = 0; i < m_fBorderPatternScaled.Length; i++)
                {
                    m_fBorderPatternScaled[i] = m_fBorderPatternScaled[i] / m_fBorderWidth;
                }
            }
            else
            {
                m_fBorderPatternScaled = null;
            }
        }
                
        /// <summary>
        /// Looks up AP[pAPName]. If that entry is a state dictionary and pASName is given, the
        /// named state is taken instead. The PDFStream exclusion is needed because a stream also
        /// counts as a PDFDictionary here. A found stream is trimmed to its length before it is
        /// returned; otherwise the result is null.
        /// </summary>
        internal PDFStream GetPDFContentStream(string pAPName, string pASName)
        {
            //AP
            PDFObject lObj = m_oDoc.Lookup(this.m_oDictionary["AP"]);
            if (lObj != null && lObj is PDFDictionary)
            {
                PDFDictionary lDict = lObj as PDFDictionary;

                lObj = m_oDoc.Lookup(lDict[pAPName]);
                if(lObj is PDFDictionary && !(lObj is PDFStream) && pASName != null)
                    lObj = m_oDoc.Lookup(((PDFDictionary)lObj)[pASName]);

                if (lObj != null && lObj is PDFStream)
                {
                    PDFStream lStream = (PDFStream)lObj;
                    lStream.TrimToLength(m_oDoc, false);
                    return lStream;
                }
            }
            return null;
        }


        /// <summary>
        /// Collects the streams found directly under AP and those one level down in state
        /// dictionaries, in the order of GetKeys. The continue keeps a state dictionary from also
        /// being tested as a stream.
        /// </summary>
        internal List<PDFStream> GetPDFContentStreams()
        {
            List<PDFStream> lStreams = new List<PDFStream>();

            //AP
            PDFObject lObj = m_oDoc.Lookup(this.m_oDictionary["AP"]);
            if (lObj != null && lObj is PDFDictionary)
            {
                PDFDictionary lDict = lObj as PDFDictionary;
                foreach (string lKey in lDict.GetKeys())
                {
                    lObj = m_oDoc.Lookup(lDict[lKey]);
                    if (lObj is PDFDictionary && !(lObj is PDFStream))
                    {
                        PDFDictionary lSubDict = (PDFDictionary)lObj;
                        foreach (string lKeyS in lSubDict.GetKeys())
                        {
                            lObj = m_oDoc.Lookup(lSubDict[lKeyS]);
                            if (lObj != null && lObj is PDFStream)
                            {
                                PDFStream lStreamS = (PDFStream)lObj;
                                lStreamS.TrimToLength(m_oDoc, false);
                                lStreams.Add(lStreamS);
                            }
                        }
                        continue;
                    }
                    if (lObj != null && lObj is PDFStream)
                    {
                        PDFStream lStream = (PDFStream)lObj;
                        lStream.TrimToLength(m_oDoc, false);
                        lStreams.Add(lStream);
                    }
                }
            }
            return lStreams;
        }

        internal bool HasAppearanceStreamN()
        {
            // The wildcard state means any N entry that is a dictionary, and a stream qualifies
            // too because it is a PDFDictionary.
            return HasPDFContentByAPASKeys("N", "*");
        }

        /// <summary>
        /// The wildcard rules are as follows. A pAPName of "*" checks only that AP is non-empty,
        /// and a pASName of "*" checks that the entry is a dictionary or stream. A named state must
        /// be a key of a state dictionary, and a null or empty state requires a direct stream. A
        /// named state asked of a direct stream returns false.
        /// </summary>
        internal bool HasPDFContentByAPASKeys(string pAPName, string pASName)
        {
            //AP
            PDFObject lObj = m_oDoc.Lookup(this.m_oDictionary["AP"]);
            if (lObj != null && lObj is PDFDictionary)
            {
                PDFDictionary lDict = lObj as PDFDictionary;
                if (pAPName == "*")
                    return lDict.Count() > 0;

                lObj = m_oDoc.Lookup(lDict[pAPName]);
                if(pASName == "*")
                    return lObj is PDFDictionary;

                if (!string.IsNullOrEmpty(pASName))
                {
                    if (lObj is PDFDictionary && !(lObj is PDFStream))
                        return ((PDFDictionary)lObj).ContainsKey(pASName);
                }
                else
                {
                    return lObj is PDFStream;
                }
            }

            return false;
        }

        /// <summary>
        /// Collapses AP to a single N stream. From a state dictionary it prefers On, then Off, then
        /// the first key, and a direct N stream is kept as is. All objects under AP are deleted and
        /// the dictionary is cleared before a duplicate of the chosen stream is added back. The
        /// result is true whenever AP was a dictionary, even if no stream was found.
        /// </summary>
        internal bool DeleteAppearanceStreamSubsN()
        {
            PDFObject lObj = m_oDoc.Lookup(m_oDictionary["AP"]);
            if (lObj != null && lObj is PDFDictionary)
            {
                PDFDictionary lDict = lObj as PDFDictionary;

                // Appearance, N
                lObj = m_oDoc.Lookup(lDict["N"]);
                if (lObj is PDFDictionary && !(lObj is PDFStream))
                {
                    if (((PDFDictionary)lObj).ContainsKey("On"))
                        lObj = m_oDoc.Lookup(((PDFDictionary)lObj)["On"]);
                    else if (((PDFDictionary)lObj).ContainsKey("Off"))
                        lObj = m_oDoc.Lookup(((PDFDictionary)lObj)["Off"]);
                    else
                    {
                        List<string> lKeys = new List<string>(((PDFDictionary)lObj).GetKeys());
                        if (lKeys.Count > 0)
                            lObj = m_oDoc.Lookup(((PDFDictionary)lObj)[lKeys[0]]);
                    }
                }
                
                m_oDoc.DeleteObjects(lDict.PDFXRefPtrRoot);
                lDict.Clear();
             
                if (lObj != null && lObj is PDFStream)
                {
                    lDict.Add("N", lObj.Duplicate());
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the current normal form, or a new one sized to the annotation rectangle.
        /// pNewContent reports whether the form was just created.
        /// </summary>
        internal FormObject PDFContentNormalCreateIfNeeded(out bool pNewContent)
        {
            FormObject lForm = null;
            pNewContent = false;

            PDFContent lPDFContent = PDFContentNormal;
            if (lPDFContent != null)
            {
                lForm = lPDFContent.DocObject as FormObject;
            }
            else
            {
                lForm = new FormObject(this.m_oDoc, this, new PDFRectangle(m_rRectBox));
                pNewContent = true;
            }

            return lForm;
        }

        /// <summary>
        /// Provides a base form and, when pExists is true, a child form. If the normal content
        /// already has the wrapper shape found by DocObjectIsBaseForBordered, the held inner
        /// content becomes the base and the current form becomes the child. Otherwise the current
        /// form is the base and a new child is built inside it. With no normal content, both forms
        /// are new. The two flags report which forms were created.
        /// </summary>
        internal void PDFContentCreateIfNeeded(bool pExists, out FormObject pFormBase, out FormObject pFormChild, out bool pNewBaseFormContent, out bool pNewChildFormContent)
        {
            pNewBaseFormContent = false;
            pNewChildFormContent = false;
            pFormBase = null;
            pFormChild = null;

            PDFContent lPDFContent = this.PDFContentNormal;
            if (lPDFContent != null)
            {
                FormObject lForm = lPDFContent.DocObject as FormObject;

                PDFContent lPDFContentHold;
                if (DocObjectIsBaseForBordered(lPDFContent, out lPDFContentHold))
                {
                    pFormBase = lPDFContentHold.DocObject as FormObject;
                    pNewBaseFormContent = false;
                    if (pExists)
                    {
                        pFormChild = lForm;
                        pNewChildFormContent = false;
                    }
                }
                else
                {
                    pFormBase = lForm;
                    pNewBaseFormContent = false;
                    if (pExists)
                    {
                        pFormChild = new FormObject(this.m_oDoc, lForm, new PDFRectangle(m_rRectBox));
                        pNewChildFormContent = true;
                    }
                }
            }
            else
            {
                pFormBase = new FormObject(this.m_oDoc, this, new PDFRectangle(m_rRectBox)); ;
                pNewBaseFormContent = true;
                if (pExists)
                {
                    pFormChild = new FormObject(this.m_oDoc, pFormBase, new PDFRectangle(m_rRectBox));
                    pNewChildFormContent = true;
                }
            }
        }

        /// <summary>
        /// Recognises a specific form shape: exactly one ExtGState, exactly one XObject with the
        /// fixed key "MWFOForm" that resolves to a dictionary, and a PageContentDraw command. The
        /// first such command's first data item is returned as the held content. Any failed check
        /// returns false with a null out value.
        /// </summary>
        internal bool DocObjectIsBaseForBordered(PDFContent pPDFContent, out PDFContent pPDFContentHold)
        {
            pPDFContentHold = null;

            FormObject lFormObject = pPDFContent.DocObject as FormObject;
            if (lFormObject == null)
                return false;

            PDFDictionary lExtGState = lFormObject.ResourceDictionaryContains(RES_KEY_EXTGSTATE);
            if (lExtGState == null || lExtGState.Count() != 1)
                return false;

            PDFDictionary lXObject = lFormObject.ResourceDictionaryContains(RES_KEY_XOBJECT);
            if (lXObject == null || lXObject.Count() != 1)
                return false;

            List<string> lXObjectKeys = new List<string>(lXObject.GetKeys());
            string lXObjKey = lXObjectKeys[0];
            if (lXObjKey != "MWFOForm")
                return false;

            PDFDictionary lFormDict = m_oDoc.Lookup(lXObject[lXObjKey]) as PDFDictionary;
            if (lFormDict == null)
                return false;

            foreach (ParseCommandItems.GCommand lItem in pPDFContent.CommandList)
            {
                if (lItem.CommandEnum == ParseCommandItems.GCommandEnum.PageContentDraw)
                {
                    pPDFContentHold = lItem.CommandData[0] as PDFContent;
                    return true;
                }
            }
            return false;
        }

        internal FormObject GetDocObjectN()
        {
            PDFContent lPDFContent = this.PDFContentNormal;
            if (lPDFContent != null)
            {
                return lPDFContent.DocObject as FormObject;
            }
            else
            {
                return null;
            }
        }

        internal FormObject CreatePDFContentIfNeeded(out bool pCreated, string pDocObject)
        {
            // The appearance state defaults to the current ASKey of PDFContentN.
            return CreatePDFContentIfNeeded(out pCreated, pDocObject, PDFContentN.ASKey);
        }

        /// <summary>
        /// "N" and any unrecognised key share the default branch. "D" looks up existing content
        /// only when PDFContentN.RolloverExists is true, and "R" only when DownExists is true;
        /// otherwise a new form sized to the rectangle is made. With pNoCreate, null is returned
        /// instead of creating, and pCreated is true only for a new form.
        /// </summary>
        internal FormObject CreatePDFContentIfNeeded(out bool pCreated, string pDocObject, string pASName, bool pNoCreate = false)
        {
            FormObject lForm = null;
            pCreated = false;

            switch (pDocObject)
            {
                case "N":
                default:
                {
                    PDFContent lPDFContent = PDFContentN.GetPDFContent(pDocObject, pASName);
                    if (lPDFContent != null)
                    {
                        lForm = lPDFContent.DocObject as FormObject;
                    }
                    else
                    {
                        if (pNoCreate)
                            return null;
                        lForm = new FormObject(this.m_oDoc, this, new PDFRectangle(m_rRectBox));
                        pCreated = true;
                    }
                    break;
                }
                case "D":
                {
                    if (PDFContentN.RolloverExists)
                    {
                        PDFContent lPDFContent = PDFContentN.GetPDFContent(pDocObject, pASName);
                        if (lPDFContent != null)
                        {
                            lForm = lPDFContent.DocObject as FormObject;
                        }
                        else
                        {
                            if (pNoCreate)
                                return null;
                            lForm = new FormObject(this.m_oDoc, this, new PDFRectangle(m_rRectBox));
                            pCreated = true;
                        }
                    }
                    else
                    {
                        if (pNoCreate)
                            return null;
                        lForm = new FormObject(this.m_oDoc, this, new PDFRectangle(m_rRectBox));
                        pCreated = true;
                    }
                    break;
                }
                case "R":
                {
                    if (PDFContentN.DownExists)
                    {
                        PDFContent lPDFContent = PDFContentN.GetPDFContent(pDocObject, pASName);
                        if (lPDFContent != null)
                        {
                            lForm = lPDFContent.DocObject as FormObject;
                        }
                        else
                        {
                            if (pNoCreate)
                                return null;
                            lForm = new FormObject(this.m_oDoc, this, new PDFRectangle(m_rRectBox));
                            pCreated = true;
                        }
                    }
                    else
                    {
                        if (pNoCreate)
                            return null;
                        lForm = new FormObject(this.m_oDoc, this, new PDFRectangle(m_rRectBox));
                        pCreated = true;
                    }
                    break;
                }
            }
            return lForm;
        }

        internal void DefineFormObject(FormObject pForm, System.IO.Stream pContentStream, PDFArray pMatrix, bool pMatrixExists, RectangleF pRect)
        {
            // Defaults to the normal appearance key "N".
            DefineFormObject(pForm, pContentStream, pMatrix, pMatrixExists, pRect, "N");
        }

        internal void DefineFormObject(FormObject pForm, System.IO.Stream pContentStream, PDFArray pMatrix, bool pMatrixExists, RectangleF pRect, string pDocObject)
        {
            // With a matrix, the Matrix, BBox and content are written into the given form before
            // it is registered. Without one, the existing direct stream for pDocObject is fetched
            // with no state and passed with the new content, matrix and rectangle to the other
            // SetPDFContentStream overload, and that stream may be null.
            if (pMatrixExists)
            {
                pForm.FormDictionary["Matrix"] = pMatrix;
                pForm.FormDictionary["BBox"] = PDFRectangle.RectangleFToArray(pRect);
                pForm.SetContentStream(pContentStream);
                SetPDFContentStream(pDocObject, pForm);
            }
            else
            {
                PDFStream lPDFStream = GetPDFContentStream(pDocObject, null);
                SetPDFContentStream(lPDFStream, pDocObject, pContentStream, pMatrix, pRect);
            }
        }

    }
}
