/*
 * Models a link annotation whose clickable area is either its rectangle or, when quad points are
 * present, a set of four-corner quads. ParseData reads the quads from the dictionary twice: as
 * absolute points and as copies shifted by the rectangle's origin. RebuildData writes the absolute
 * quads back, together with the border array and a batch query string. Having any quad disables
 * moving, control-point scaling and the layout properties, and switches hit testing to the quads.
 * The Dest entry becomes an "A" action in GetData, goes to the trigger in PostTriggerLoad, and is
 * dropped in RebuildData when it holds a null.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Brand;
using Mirilix.Core.Logger;
using DradeZa.Actions;
using DradeZa.Dependencies;
using DradeZa.JavaScript;
using DradeZa.PDFTypes;
using DradeZa.Properties;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using DradeZa.Annotations.DrawInfo;
using System.Windows;

namespace DradeZa.Annotations
{
    public class AnnotationHyperlink : Annotation
    {
        public const string NAME = "DradeZa.Annotations.AnnotationHyperlink";

        #region Members

        /// <summary>
        /// Absolute quads, four corners each. ParseData or the first AddQuadPoint creates the list,
        /// and the Count checks in GetHitTester, MoveTo, DefineControlPoints, SupportedProperties
        /// and RebuildData need one of them to have run.
        /// </summary>
        private List<BBPointF[]> m_oQuadPoints;
        /// <summary>
        /// The same quads minus the rectangle's X and Y. Only ParseData fills this list, and
        /// GetAnnotationDrawInfo draws from it.
        /// </summary>
        private List<BBPointF[]> m_oQuadPointsNormalized;

        private const string KEY_DEST = "Dest";
        private const string KEY_H = "H";
        private const string KEY_PA = "PA";
        private const string KEY_QUADPOINTS = "QuadPoints";
        private const string KEY_BSIBATCHQUERY = "BSIBatchQuery";

        public static bool SHOW_OUTLINE_MODE = false;

        #endregion

        public override AnnotationTypeEnu TYPE { get { return AnnotationTypeEnu.Link; } }

        /// <summary>
        /// Read from and written to the BSIBatchQuery key; when it is null, RebuildData removes
        /// that key.
        /// </summary>
        public string BatchQuery { get; set; }

        #region Construction

        internal AnnotationHyperlink(Page pParent, PDFDictionary pDict) : base(pParent, pDict) { }

        internal AnnotationHyperlink(Page pParent) : base(pParent) { }

        #endregion

        /// <summary>
        /// Removes the Dest entry before the base class clears the rest.
        /// </summary>
        public override void DeleteAllChildren()
        {
            if (m_oDict.ContainsKey(KEY_DEST))
            {
                m_oDict.Remove(KEY_DEST);
            }

            base.DeleteAllChildren();
        }

        public override string DisplayText
        {
            get { return Resources.MsgDisplayTextHyperlink; }
        }

        protected override bool Invisible 
        {
            get { return false; }
        }

        /// <summary>
        /// Access to the QuadPoints
        /// </summary>
        /// <remarks>returns null if no QuadPoints set</remarks>
        public List<BBPointF[]> QuadPoints
        {
            get { return m_oQuadPoints; }
        }

        /// <summary>
        /// Builds one quad around the start–end line through GetNormalFromLine. Corners 0 and 3 sit
        /// at pStartPoint and corners 1 and 2 at pEndPoint; 0 and 1 are offset by pDescent, 2 and 3
        /// by pAscent. The normalized list is not updated.
        /// </summary>
        public void AddQuadPoint(BBPointF pStartPoint, BBPointF pEndPoint, float pAscent, float pDescent)
        {
            if (m_oQuadPoints == null)
            {
                m_oQuadPoints = new List<BBPointF[]>();
            }

            BBPointF[] lPoints = new BBPointF[4];
            lPoints[0] = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -pDescent);
            lPoints[1] = GraphicUtil.GetNormalFromLine(pEndPoint, pStartPoint, pDescent);
            lPoints[2] = GraphicUtil.GetNormalFromLine(pEndPoint, pStartPoint, pAscent);
            lPoints[3] = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, -pAscent);

            m_oQuadPoints.Add(lPoints);
        }

        /// <summary>
        /// Appends pPoints as given, with no check that it holds four points; RebuildData writes
        /// every point it holds, two numbers per point.
        /// </summary>
        public void AddQuadPoint(BBPointF[] pPoints)
        {
            if (m_oQuadPoints == null)
            {
                m_oQuadPoints = new List<BBPointF[]>();
            }

            m_oQuadPoints.Add(pPoints);
        }

        /// <summary>
        /// Dest is resolved through the cross-reference table and turned into an action dictionary.
        /// That dictionary is stored as "A" in the outgoing pDict, not in m_oDict, and nothing is
        /// set when no action results.
        /// </summary>
        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            PDFObject lDestObject = m_oDoc.GetXRefItem(m_oDict[KEY_DEST]);
            if (lDestObject != null)
            {
                PDFDictionary lActionDict = AAction.FromObject(m_oDoc, lDestObject).GetData(m_oGlobalResIDTable, "A");
                if (lActionDict != null) pDict["A"] = lActionDict;
            }

            return base.GetData(pDict, pGetDataFlgs);
        }

        internal override void SetData(PDFDictionary pDict)
        {
            base.SetData(pDict);
        }

        public override IHitTester GetHitTester(int pDocRotation, float pScale, float pBaseScale)
        {
            // When any quads exist, they replace the base rectangle hit test.
            if (m_oQuadPoints.Count > 0)
            {
                return WinHitTestFactory.CreateQuadPointsHitTester(m_oQuadPoints, false);
            }
            else
            {
                return base.GetHitTester(pDocRotation, pScale, pBaseScale);
            }
        }

        public override void MoveTo(BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {
            // Links with quads ignore moves; only rectangle links reach base.MoveTo.
            if (m_oQuadPoints.Count > 0)
            {
                return;
            }
            base.MoveTo(pPoint, pMultiSelect, pMoveGroupCenter);
        }

        internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            // Scale handles are allowed only for rectangle links, though the rectangle is passed
            // in both cases.
            bool lAllowScale = m_oQuadPoints.Count == 0;
            pCPD.DefineRectangularControlPoints(m_rRectBox, lAllowScale, lAllowScale, true);

            base.DefineControlPoints(pCPD, pResetAnchor);
        }

        public override void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
        {
            // Edit runs before m_rRectBox changes, and Rebuild runs after it.
            Edit();
            m_rRectBox = this.CalculateNewRectangle(pControlPoint, pPoint);
            Rebuild();
        }

        protected override void CreateDefault()
        {
            base.CreateDefault();
            m_oDict[KEY_SUBTYPE] = new PDFName("Link");
        }

        /// <summary>
        /// Sets m_rRectBox directly, without the Edit and Rebuild calls that MoveControlPoint
        /// makes.
        /// </summary>
        public BBRectangleF RectangleF
        {
            set { m_rRectBox = value; }
            get { return m_rRectBox; }
        }

        protected override bool RemoveBorderArrayOnRebuild 
        {
            get { return false; }
        }

        internal override void PostTriggerLoad(TriggerAnnotation pTrigger)
        {
            base.PostTriggerLoad(pTrigger);

            // Unlike GetData, this passes the raw Dest entry on without resolving it through the
            // cross-reference table.
            PDFObject lDestObject = m_oDict[KEY_DEST];
            if (lDestObject != null)
            {
                pTrigger.SetClickAction(lDestObject);
            }
        }

        protected override void ParseData(bool pBuildSreams, bool pApplyUserUnitScale)
        {
            base.ParseData(pBuildSreams, pApplyUserUnitScale);

            // Both lists start empty on every parse, so earlier quads are discarded and the lists
            // are non-null afterwards.
            m_oQuadPoints = new List<BBPointF[]>();
            m_oQuadPointsNormalized = new List<BBPointF[]>();

            //* Keep our data in the instantiated copy if we rebuild
            // if there's any quadpoints, store them, otherwise don't keep the element
            PDFArray lQuadPointsArray = m_oDoc.GetXRefItem(m_oDict[KEY_QUADPOINTS]) as PDFArray;
            // A missing key or a value that is not an array leaves both lists empty.
            if (lQuadPointsArray != null)
            {
                // With 20 numbers the loop reads quads at indexes 0 and 8, then stops at i = 16
                // because 24 > 20, so the last four numbers are dropped.
                int lLength = lQuadPointsArray.Length;

                // Each quad takes eight numbers: four x,y pairs. A trailing group shorter than
                // eight numbers is ignored. A quad with any entry that is not a number is
                // skipped.
                for (int i = 0; i + 8 <= lLength; i += 8)
                {
                    BBPointF[] lPoints = new BBPointF[4];
                    BBPointF[] lNormalizedPoints = new BBPointF[4];
                    bool lValid = true;
                    for (int j = 0; j < 4; j++)
                    {
                        int lIndex = j * 2 + i;
                        PDFNumber lXNumber = lQuadPointsArray[lIndex] as PDFNumber;
                        PDFNumber lYNumber = lQuadPointsArray[lIndex + 1] as PDFNumber;
                        if (lXNumber == null || lYNumber == null)
                        {
                            lValid = false;
                            break;
                        }
                        float lX = lXNumber.ValueFloat;
                        float lY = lYNumber.ValueFloat;
                        lPoints[j] = new BBPointF(lX, lY);
                        // The normalized corner is the absolute one minus the rectangle origin, as
                        // m_rRectBox stands after base.ParseData: with the box at (100, 200),
                        // point (110, 205) becomes (10, 5).
                        lNormalizedPoints[j] = new BBPointF(lX - m_rRectBox.X,lY - m_rRectBox.Y);
                    }

                    if (!lValid)
                    {
                        continue;
                    }

                    // Both lists gain an entry only for valid quads, so their indexes stay
                    // aligned.
                    m_oQuadPoints.Add(lPoints);
                    m_oQuadPointsNormalized.Add(lNormalizedPoints);
                }
            }

            PDFString lBatchQuery = m_oDoc.GetXRefItem(m_oDict[KEY_BSIBATCHQUERY]) as PDFString;
            // A BSIBatchQuery that is absent or not a string leaves BatchQuery null.
            this.BatchQuery = (lBatchQuery != null) ? lBatchQuery.Value : null;
        }

        public override void PositionNormalized(BBPointF pPoint, bool pMultiSelect)
        {
            base.PositionNormalized(pPoint, pMultiSelect);
            // Base positioning runs first, then MoveToAdjustRotation runs with the same point.
            this.MoveToAdjustRotation(pPoint);
        }

        protected override BBColor DefaultColor { get { return BBColor.Black; } }

        public override AnnotationDrawInfo GetAnnotationDrawInfo(PageDrawInfo pageInfo, IPDFGraphicsFactory pGraphicsFactory, IAnnotationRenderer pRenderer)
        {
            // The draw info gets the rectangle-relative quads, not the absolute ones.
            return new HyperlinkDrawInfo(this, m_oQuadPointsNormalized, pageInfo, pRenderer);
        }

        public override string ToolTipText
        {
            get { return Trigger.TextDescription; }
        }

        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                // With no quads the result is Color | LayoutLocation | LayoutSize | LineWidth;
                // with quads it is Color | LineWidth.
                AnnotationPropertyEnu props = AnnotationPropertyEnu.Color;

                // only allow these if linkmouseup type (no quadpoints)
                if (m_oQuadPoints.Count == 0)
                {
                    props |= AnnotationPropertyEnu.LayoutLocation;
                    props |= AnnotationPropertyEnu.LayoutSize;
                }

                // always allow basic border width changes
                props |= AnnotationPropertyEnu.LineWidth;

                return props;
            }
        }

        protected override void RebuildData()
        {
            m_oDict[KEY_SUBTYPE] = new PDFName("Link");

            // The border array is rebuilt from the current width and style. Width 2 with a dashed
            // pattern of 3 and 2 gives [0 0 2 [3 2]]; any other style gives [0 0 2].
            PDFArray lBorder = new PDFArray();
            lBorder.Add(new PDFNumberFloat(0f));
            lBorder.Add(new PDFNumberFloat(0f));
            lBorder.Add(new PDFNumberFloat(m_fBorderWidth));

            if (m_eBorderStyle == BorderStyleEnu.Dashed)
            {
                PDFArray lDashes = new PDFArray();
                foreach (var dash in m_fBorderPattern)
                {
                    lDashes.Add(new PDFNumberFloat(dash));
                }
                lBorder.Add(lDashes);
            }

            m_oDict[KEY_BORDER] = lBorder;

            // Quads are flattened into x,y pairs in corner order, eight numbers per four-point
            // quad. With no quads the key is removed, so an old array isn't kept.
            if (m_oQuadPoints.Count > 0)
            {
                PDFArray lQuadPoints = new PDFArray();
                foreach (BBPointF[] lPoints in m_oQuadPoints)
                {
                    foreach (BBPointF lPoint in lPoints)
                    {
                        lQuadPoints.Add(new PDFNumberFloat(lPoint.X));
                        lQuadPoints.Add(new PDFNumberFloat(lPoint.Y));
                    }
                }
                m_oDict[KEY_QUADPOINTS] = lQuadPoints;
            }
            else
            {
                m_oDict.Remove(KEY_QUADPOINTS);
            }

            if (null != this.BatchQuery)
            {
                // Written with PDFStringEncodeEnum.NONE; a null BatchQuery removes the key
                // instead.
                m_oDict[KEY_BSIBATCHQUERY] = new PDFString(this.BatchQuery, PDFStringEncodeEnum.NONE);
            }
            else
            {
                m_oDict.Remove(KEY_BSIBATCHQUERY);
            }

            // the Dest object is supposed to a be a [page ref ...] while our annotation action dest object
            // is [pref gotor.remotepageno ..].
            PDFArray lDestObject = m_oDoc.GetXRefItem(m_oDict[KEY_DEST]) as PDFArray;
            // Only an array Dest that contains a null is dropped; any other Dest value is kept.
            if (lDestObject != null && lDestObject.Contains(PDFNull.PDF_NULL))
            {
                m_oDict.Remove(KEY_DEST);
            }

            base.RebuildData();
        }

        internal override void Delete(bool pWillReAdd)
        {
            // When the catalog has BSIActions, they process the deletion before base.Delete runs.
            BSIActions lBSIActions = m_oDoc.DocCatalog.BSIActions;
            if (lBSIActions != null)
            {
                lBSIActions.ProcessDelete(this);
            }

            base.Delete(pWillReAdd);
        }
    }
}
