/*
 * Models a PDF popup annotation, the window that belongs to a markup annotation.
 * BuildPopupStructure resolves the Parent reference among the page's annotations and points that
 * markup's Popup back at this object. RebuildData writes the parent link and the Open flag back to
 * the dictionary. ParseData reads only Open, so BuildPopupStructure has to run once the page's
 * annotations can be searched. Hit testing and on-screen rectangles are adjusted for zoom and for
 * page rotation.
 */
using Mirilix.Core.Graphics;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.Properties;
using DradeZa.Security;

namespace DradeZa.Annotations
{
    public class AnnotationPopup : DradeZa.Annotations.Annotation
    {
        public const string NAME = "DradeZa.Annotations.AnnotationPopup";

        private const string KEY_PARENT = "Parent";
        private const string KEY_OPEN = "Open";
        /// <summary>
        /// Grab margin around the popup for hit testing; it is divided by the zoom scale before
        /// use.
        /// </summary>
        public const int POPUP_RESIZE_RADIUS = 6;

        private AnnotationMarkup m_oPopupParent;
        private bool m_bOpen;

        public override AnnotationTypeEnu TYPE
        {
            get { return AnnotationTypeEnu.Popup; }
        }
        internal AnnotationPopup(Page pParent, PDFDictionary pDict)
            : base(pParent, pDict)
        {
        }

        internal AnnotationPopup(Page pParent)
            : base(pParent)
        {

        }

        /// <summary>
        /// In a remote document, the popup is writable only when it has a parent markup created by
        /// the current user and the base allows editing. A PhantomDocument is always read-only.
        /// </summary>
        public override bool ReadOnly
        {
            get
            {
                if (m_oDoc.IsRemote)
                {
                    return m_oPopupParent == null || !m_oPopupParent.RemoteMarkup.CreatedByMe || base.ReadOnly;
                }

                if (m_oDoc is PhantomDocument)
                {
                    return true;
                }

                return base.ReadOnly;
            }
        }
        public AnnotationMarkup PopupParent
        {
            get
            {
                return m_oPopupParent;
            }
            set
            {
                m_oPopupParent = value;
            }
        }

        public bool Open
        {
            get
            {
                return m_bOpen;
            }
            set
            {
                m_bOpen = value;
            }
        }

        public BBRectangleF Rectangle
        {
            get
            {
                return m_rRectBox;
            }
            set
            {
                m_rRectBox = value;
            }
        }

        /// <summary>
        /// Moves the popup without calling Edit; the hit tester is invalidated first so it is not
        /// left testing the old position.
        /// </summary>
        public void MoveToNoEdit(BBPointF pPoint)
        {
            this.ControlPointData.InvalidateHitTester();
            m_rRectBox.Location = pPoint;
        }

        public override string DisplayText { get { return Resources.MsgDisplayPopup; } }

        protected override bool Invisible { get { return false; } }

        internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
        {
            GetDataItem(pDict, KEY_OPEN);
            return base.GetData(pDict, pGetDataFlgs);
        }
        internal override void SetData(PDFDictionary pDict)
        {
            SetDataItem(pDict, KEY_OPEN);
            base.SetData(pDict);
        }
        protected override void CreateDefault()
        {
            base.CreateDefault();
            m_oDict[KEY_SUBTYPE] = new PDFName("Popup", false);
        }
        /// <summary>
        /// The rectangle grows by 6 / pScale on every side, so at scale 2 it gains 3 units all
        /// round.
        /// </summary>
        public override IHitTester GetHitTester(int pDocRotation, float pScale, float pBaseScale)
        {
            BBRectangleF hitRect = this.GetRect(pDocRotation, pScale, pBaseScale);
            float resizeWidth = POPUP_RESIZE_RADIUS / pScale;
            hitRect.Inflate(resizeWidth, resizeWidth);

            return WinHitTestFactory.CreateRectangleHitTester(hitRect);
        }
        /// <summary>
        /// Width and height are divided by pScale / pBaseScale, so the popup keeps the same
        /// on-screen size when zooming: a factor of 2 turns 200x100 into 100x50. The corner is then
        /// moved for the combined page and document rotation, and width and height swap at 90 and
        /// 270.
        /// </summary>
        protected override BBRectangleF GetRect(BBRectangleF pRect, int pDocRotation, float pScale, float pBaseScale)
        {
            BBRectangleF rect = pRect;
            float factor = pScale / pBaseScale;
            rect.Height = rect.Height / factor;
            rect.Width = rect.Width / factor;
            switch ((this.m_oPage.Rotate + pDocRotation) % 360)
            {
                case 90:
                    {
                        rect.Y = rect.Y + (rect.Height * factor);
                        rect = new BBRectangleF(rect.X, rect.Y, rect.Height, rect.Width);
                        break;
                    }
                case 180:
                    {
                        rect.X = rect.X - rect.Width;
                        rect.Y = rect.Y + (rect.Height * factor);
                        break;
                    }
                case 270:
                    {
                        rect.X = rect.X - rect.Height;
                        rect.Y = rect.Y + (rect.Height * factor) - rect.Width;
                        rect = new BBRectangleF(rect.X, rect.Y, rect.Height, rect.Width);
                        break;
                    }
                default:
                    {
                        // With no rotation, Height 50 after division and factor 2, Y rises by 50 *
                        // 2 - 50 = 50.
                        rect.Y = rect.Y + (rect.Height * factor) - rect.Height;
                        break;
                    }

            }
            return rect;
        }
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            base.ParseData(pBuildStreams, pApplyUserUnitScale);
            // Open is read only when the entry is a direct boolean; anything else counts as
            // closed.
            PDFBool open = m_oDict[KEY_OPEN] as PDFBool;
            m_bOpen = (open != null) ? open.Value : false;
        }

        protected override void RebuildData()
        {
            if (m_oPopupParent == null)
            {
                m_oDict.Remove(KEY_PARENT);
            }
            else
            {
                m_oDict[KEY_PARENT] = m_oPopupParent.PDFXRefPtr;
            }
            // A closed popup drops the Open entry instead of writing false.
            if (!m_bOpen)
            {
                m_oDict.Remove(KEY_OPEN);
            }
            else
            {
                m_oDict[KEY_OPEN] = new PDFBool(m_bOpen);
            }
            base.RebuildData();
        }

        internal void BuildPopupStructure()
        {
            PDFXRefPtr pptr = m_oDict[KEY_PARENT] as PDFXRefPtr;
            if (pptr != null)
            {
                // If the reference does not match a markup annotation on the page, the assignment
                // leaves m_oPopupParent null and no back-link is set.
                if ((this.m_oPopupParent = m_oPage.Annotations.Find(pptr) as AnnotationMarkup) != null)
                {
                    m_oPopupParent.Popup = this;
                }
            }
            else
            {
                m_oPopupParent = null;
            }
        }

        public override AnnotationDrawInfo GetAnnotationDrawInfo(PageDrawInfo pageInfo, IPDFGraphicsFactory pGraphicsFactory, IAnnotationRenderer pRenderer)
        {
            return new PopupDrawInfo(this, pageInfo, pRenderer);
        }

    }
}
