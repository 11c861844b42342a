using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Utilities.Redline;
using DradeZa.PDFGraphics;
using DradeZa.Data;
using DradeZa.Actions;
using DradeZa.Remote;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Framework.View.BB3D;
using Mirilix.NORTEVEX.U3D.Algorithms;
using Mirilix.Framework.View;
using Mirilix.NORTEVEX.U3D;
using Mirilix.Framework.View.BB3D.Renderers;
using Mirilix.Framework.View.BB3D.GlyphProvider;
using Mirilix.Framework.View.BB3D.Algorithms;

namespace DradeZa.Annotations
{
    /// <summary>
    /// The 3D Annotation
    /// </summary>
    public class Annotation3D : Annotation
    {
        /// <summary>
        /// Options for navigating the 3D model.
        /// </summary>
        public enum BB3DNavigateType
        {
            /// <summary>
            /// Use Rotate mode for Left mouse button mode.
            /// </summary>
            Rotate = 0,

            /// <summary>
            /// Use Spin 360 mode for Left mouse button mode.
            /// </summary>
            Spin = 1,

            /// <summary>
            /// Use Pan mode for Left mouse button mode.
            /// </summary>
            Pan = 2,

            /// <summary>
            /// Use Zoom mode for Left mouse button mode.
            /// </summary>
            Zoom = 3,

            /// <summary>
            /// Use Camera mode for Left mouse button mode.
            /// </summary>
            Camera = 4,

            /// <summary>
            /// Use Select mode for Left mouse button mode.
            /// </summary>
            Select = 5
        };

        /// <summary>
        ///  Name of this annotation.
        /// </summary>
        public const string NAME = "DradeZa.Annotations.Annotation3D";

        /// <summary>
        /// This is used for debugging.
        /// When set to true this draws the annotation as a box filled with the selection color.
        /// </summary>
        public static bool SHOW_OUTLINE_MODE = false;

        /// <summary>
        /// View 3D close button flag. It's used for some sort
        /// of UPDATE released versions where the close button can not be shown yet.
        /// </summary>
        public static bool SHOW_CLOSE_BUTTON = true;

        private bool m_b3DI;
        private RectangleF m_r3DB;
        private int m_nViewCount;
        private Activation3D m_oActivation3D;
        private Stream3D m_o3DData;
        private View3D m_o3DDefaultView;
        private Image m_image3D;
        private CommandCenter3D m_oCommandCenter;
        private List<Light3D> m_oLights;
        private BB3DNavigateType m_BB3DNavigateType;

        private bool m_bGoToDefaultView;
        private bool m_bUsingPreview;
        /// <summary>
        /// Used to make sure we don't mess up the docobject again when we do an internal edit to the m_oDict dictionary.
        /// </summary>
        protected bool m_bDontGoToDefaultView;

        private bool m_bIsLoadingIFC;

        /// <summary>
        /// Returns the enumerated type of this markup.
        /// </summary>
        public override AnnotationTypeEnu TYPE
        {
            get
            {
                return AnnotationTypeEnu.ThreeD;
            }
        }

        /// <summary>
        /// The Command Center for the current 3D annotation.
        /// </summary>
        public CommandCenter3D CommandCenter
        {
            get
            {
                // The command center is created lazily. SetModelData disposes it and may leave it
                // null, and this getter then builds a new one.
                if (m_oCommandCenter == null)
                {
                    m_oCommandCenter = new CommandCenter3D(this);
                }
                return m_oCommandCenter;
            }
        }

        /// <summary>
        /// Gets the Stream of the U3D/PRC file.
        /// </summary>
        public Stream3D Stream3D
        {
            get { return m_o3DData; }
        }

        /// <summary>
        /// Returns whether or not you are using the preview mode.
        /// Preview mode is where you see the current screenshot.
        /// </summary>
        public bool UsingPreview
        {
            get { return m_bUsingPreview; }
        }

        /// <summary>
        /// Returns true when we are loading a model through the conversion process.
        /// </summary>
        public bool IsLoadingIFC
        {
            get { return m_bIsLoadingIFC; }
            private set { m_bIsLoadingIFC = value; }
        }

        /// <summary>
        /// Set whether or not markup on this annotation prints.
        /// </summary>
        public override bool Print
        {
            // Printing is always reported as on, whatever value was last set.
            get
            {
                return true;
            }
            set
            {
                base.Print = value;
            }
        }

        internal Annotation3D(Document pDoc, Page pParent, PDFDictionary pDict)
            : base(pDoc, pParent, pDict)
        {
            m_oLights = null;
            m_image3D = null;
            m_bUsingPreview = false;
            InitializeInternalVariables();
        }

        internal Annotation3D(Document pDoc, Page pParent)
            : base(pDoc, pParent, false)
        {
            m_oLights = null;
            m_image3D = null;
            m_oActivation3D = new Activation3D(this);
            m_o3DData = null;
            m_o3DDefaultView = null;
            m_bUsingPreview = false;
            InitializeInternalVariables();
        }

        protected override TriggerReturnEnu ProcessTrigger(TriggerItem pTrigger, int pDocRotation, float pScaleX, float pScaleY, float pBaseScaleX, float pBaseScaleY, bool pControlPointsOnly, bool pSHIFTDown, bool pCTRLDown, bool pALTDown, bool pFireActions)
        {
            // Page trigger handling is only active in the outline debug mode. Otherwise the 3D
            // control receives the input.
            if (!SHOW_OUTLINE_MODE)
            {
                return TriggerReturnEnu.None;
            }

            return base.ProcessTrigger(pTrigger, pDocRotation, pScaleX, pScaleY, pBaseScaleX, pBaseScaleY, pControlPointsOnly, pSHIFTDown, pCTRLDown, pALTDown, pFireActions);
        }

        private void InitializeInternalVariables()
        {
            if (IsMicroStationDocument())
            {
                //Default the navigation style to "Spin" for MicroStation 3D
                m_BB3DNavigateType = BB3DNavigateType.Spin;
            }
            else
            {
                // Preference values other than 0 or 1 leave the field untouched, so it keeps its
                // default of Rotate (enum value 0).
                switch (PreferenceKeg.Annotation3DDefaultInteraction)
                {
                    case 0: //Rotate
                        m_BB3DNavigateType = BB3DNavigateType.Rotate;
                        break;
                    case 1: //Spin
                        m_BB3DNavigateType = BB3DNavigateType.Spin;
                        break;
                }
            }
        }
        internal bool IsMicroStationDocument()
        {
            // Ordinal, case-sensitive prefix test on the first 12 characters of Creator, which is
            // exactly the length of "MicroStation". A missing document or document info yields
            // false.
            return (m_oDoc != null && m_oDoc.DocumentInfo != null && string.CompareOrdinal(m_oDoc.DocumentInfo.GetInfo(DocumentInfo.DocumentInfoStandardEnu.Creator), 0, "MicroStation", 0, 12) == 0);
        }

        /// <summary>
        /// Gets or sets the navigation style that is currently active.
        /// </summary>
        public BB3DNavigateType BB3DNavigate
        {
            get
            {
                return m_BB3DNavigateType;
            }
            set
            {
                m_BB3DNavigateType = value;
            }
        }

        /// <summary>
        /// Gets the tool tip text.
        /// </summary>
        public override string ToolTipText
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the display text.
        /// </summary>
        public override string DisplayText
        {
            get { return Properties.Resources.MsgDisplayText3D; }
        }
        /// <summary>
        /// Returns whether or not this annotation can be seen on screen.
        /// </summary>
        protected override bool Invisible
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the ID as seen in the .pdf.
        /// </summary>
        public int ID
        {
            get
            {
                PDFXRefPtr oTemp = m_oDict.GetCurrent();

                if (oTemp != null)
                {
                    return oTemp.Index;
                }
                else
                {
                    // When no current cross-reference exists, the root reference's index is used.
                    return m_oDict.PDFXRefPtrRoot.Index;
                }
            }
        }

        /// <summary>
        /// Provides a list of AnnotationProperty enumeration values.
        /// </summary>
        public override AnnotationPropertyEnu SupportedProperties
        {
            get
            {
                return AnnotationPropertyEnu.Color | AnnotationPropertyEnu.LayoutLocation | AnnotationPropertyEnu.LayoutSize;
            }
        }

        /// <summary>
        /// Gets or sets whether or not the background of this markup is transparent.
        /// </summary>
        public bool TranparentBackground
        {
            get
            {
                // Missing activation data reads as not transparent, and the setter then does
                // nothing.
                return m_oActivation3D != null && m_oActivation3D.Transparent;
            }
            set
            {
                if (m_oActivation3D != null)
                {
                    m_oActivation3D.Transparent = value;
                }
            }
        }

        /// <summary>
        /// Method called when creating a blank Annotation3D object.
        /// </summary>
        protected override void CreateDefault()
        {
            base.CreateDefault();

            m_oDict["Subtype"] = new PDFName("3D", false);
        }

        /// <summary>
        /// Called on object creation.  Reads values from the dictionary.
        /// </summary>
        /// <param name="pBuildStreams">Whether or not to build image streams.</param>
        /// <param name="pApplyUserUnitScale">Whether or not to apply the user unit scale - if any.</param>
        protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
        {
            base.ParseData(pBuildStreams, pApplyUserUnitScale);

            PDFObject m3DD = m_oDoc.Dereference(m_oDict["3DD"]);
            if (m3DD is PDFStream)
            {
                m_o3DData = new Stream3D(this, m3DD as PDFStream);
            }
            else if (m3DD is PDFDictionary)
            {
                m_o3DData = ReferenceDictionary3D.Create(this, m3DD as PDFDictionary);
            }

            //Before looking for the default view, make sure that we have the file views loaded.
            m_o3DData.LoadFileViews();

            PDFObject m3DV = m_oDoc.Dereference(m_oDict["3DV"]);

            if (m3DV is PDFDictionary)
            {
                m_o3DDefaultView = new View3D(this, m3DV as PDFDictionary);
            }
            else if (m3DV is PDFNumber)
            {
                m_o3DDefaultView = m_o3DData.GetView3D((m3DV as PDFNumber).ValueInt);
            }
            else if (m3DV is PDFString)
            {
                m_o3DDefaultView = m_o3DData.GetView3D((m3DV as PDFString).Value);
            }
            else if (m3DV is PDFName)
            {
                m_o3DDefaultView = m_o3DData.GetView3D((m3DV as PDFName).Value);
            }
            else
            {
                //The spec doesn't actually specify that the initial view should be the default view.
                //Adobe just happens to do this. I don't see any other "default" view in the model
                //so it seems reasonable to make the initial view the default.
                m_o3DDefaultView = m_o3DData.DefaultView;
            }

            // 3DA is not required
            PDFObject m3DA = m_oDoc.Dereference(m_oDict["3DA"]);
            if (m3DA is PDFDictionary)
            {
                m_oActivation3D = new Activation3D(this, m3DA as PDFDictionary);
            }

            // 3DI is not required
            m_b3DI = true;//default value
            PDFObject m3DI = m_oDoc.Dereference(m_oDict["3DI"]);
            if (m3DI is PDFBool)
            {
                m_b3DI = (m3DI as PDFBool).Value;
            }

            // 3DB
            PDFObject o3DB = m_oDoc.Dereference(m_oDict["3DB"]);
            if (o3DB is PDFArray)
            {
                m_r3DB = DradeZa.PDFTypes.Extended.PDFRectangle.ArrayToRectangleF(o3DB as PDFArray);
                // A 3DB box anchored at the origin is recentred so the model's view box straddles
                // it. For example, 200 wide and 100 high becomes X = -100, Y = -50.
                if (m_r3DB.X == 0 && m_r3DB.Y == 0)
                {
                    m_r3DB.X = (-m_r3DB.Width) / 2.0f;
                    m_r3DB.Y = (-m_r3DB.Height) / 2.0f;
                }

                if (pApplyUserUnitScale)
                {
                    m_r3DB = DradeZa.PDFTypes.Extended.PDFRectangle.ApplyGraphicsScale(m_r3DB, UserUnit);
                }
            }
            else
            {
                // Without a 3DB entry the view box is derived from the annotation rectangle and
                // centred on the origin. A 300 x 150 Rect gives (-150, -75, 300, 150).
                m_r3DB = new RectangleF(-m_rRectBox.Width / 2.0f, -m_rRectBox.Height / 2.0f, m_rRectBox.Width, m_rRectBox.Height);
            }
        }

        internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
        {
            pCPD.Translate(m_rRectBox);

            base.DefineControlPoints(pCPD, pResetAnchor);
        }

        /// <summary>
        /// This method moves this object's control point to the new location pPoint.  Some interaction
        /// here is expected, and in the vase of some shapes, so should their points.  This method
        /// must call the the Rebuild() method.
        /// </summary>
        /// <param name="pControlPoint">Control point being moved.</param>
        /// <param name="pPoint">The new location for the control point.</param>
        public override void MoveControlPoint(ControlPoint pControlPoint, PointF pPoint)
        {
            Edit();

            this.m_rRectBox = CalculateNewRectangle(pControlPoint, pPoint);

            Rebuild();

            m_oDoc.Documents.SetModified(this, false);
        }

        /// <summary>
        /// Changes the center to be pPoint.
        /// </summary>
        /// <param name="pPoint">The new center.</param>
        /// <param name="pMultiSelect">Whether or not the markup is part of a multiselect</param>
        /// <param name="pMoveGroupCenter">When group-selected, whether to move every individual annotations or only the annotation group set.</param>
        public override void MoveTo(PointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
        {
            // The flag brackets the base move so the internal dictionary edit it triggers does not
            // send the model back to its default view. It must be cleared afterwards or later
            // edits would never reset the view.
            m_bDontGoToDefaultView = true;
            base.MoveTo(pPoint, pMultiSelect, pMoveGroupCenter);
            m_bDontGoToDefaultView = false;

            m_oDoc.Documents.SetModified(this, false);
        }

        /// <summary>
        /// Custom 3D drawing code.
        /// </summary>
        public override bool Draw(APDFGraphics g, RectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pPaintActiveBorder, bool pDim, bool pNoSmoothing)
        {
            try
            {
                g.InitializeGS(pScale);

                m_bUsingPreview = false;

                RectangleF rDim = m_rRectBox;
                // The live area is inset by the border width on every side, so a 2-point border
                // shrinks the box by 4 points in each dimension.
                if (BorderWidth > 0.0F)
                {
                    rDim.Inflate(-BorderWidth, -BorderWidth);
                }

                RectangleF rTrans = PDFRectangle.TransformRectangle(g.Transform, rDim);

                // The control is fetched before the flag is cleared, so a pending request to show
                // the default view is handed over exactly once.
                BB3DControl control3D = g.Get3DControl(this, rTrans, m_bGoToDefaultView);
                
                // One-shot flag: SetModelData raises it, and the first draw consumes it.
                m_bGoToDefaultView = false;

                DrawNormalAppearance(g, null, pRectangle, pRotation, pScale, pBaseScale);

                RectangleF rect = new RectangleF(0, 0, m_rRectBox.Width, m_rRectBox.Height);
                if (BorderWidth > 0.0F)
                {
                    rect.Inflate(-BorderWidth, -BorderWidth);
                }

                if (g.IsThumbnail)
                {
                    // The thumbnail image is cached after the first successful capture. With an
                    // active control it is only taken once loading reports Ready, otherwise a
                    // static offscreen capture is used.
                    if (m_image3D == null)
                    {
                        DocumentContext dt = Framework.Redline.Core.ActiveDocumentContext;
                        Framework.View.BB3DControl oControl = dt == null ? null : dt.DocumentCanvas.TryGet3DControl(this);

                        if ((dt != null) && (oControl != null))
                        {
                            if (oControl.LoadStatus == A3DRenderer.Load3DStatus.Ready)
                            {
                                m_image3D = oControl.CreateScreenShot(this, oControl.DisplayRectangle, true, false);
                            }
                        }
                        else
                            //This is to make sure this doesn't cause a crash due to CPP code spawning multiple threads (BB3DControl.OnPaint())
                            m_image3D = Framework.View.BB3DControl.CreateScreenShot(this, new RectangleF(0, 0, rTrans.Width*2, rTrans.Height*2), true);
                    }

                    if (m_image3D != null)
                    {
                        //I'm drawing the image here instead of in DrawNormalAppearance because there was 
                        //a strange looking border around the image when drawing here.

                        PointF[] p = rect.Rotate(this.Page.Rotate);
                        g.DrawImage(m_image3D, p);
                    }
                }
                else if (g.IsPrinting || g.IsPresentation)
                {
                    if (!g.IsPrintAlphaTest)
                    {
                        // Print and presentation captures are rendered at twice the on-screen size
                        // for extra resolution. Each capture is disposed right after drawing,
                        // because a new one is made per pass.
                        Image img = Framework.View.BB3DControl.CreateScreenShot(this, new RectangleF(0, 0, rTrans.Width * 2, rTrans.Height * 2), true);
                        if (img != null)
                        {
                            //I'm drawing the image here instead of in DrawNormalAppearance because the image was interfering
                            //with printing the dash marks when a file is being dragged and dropped into a file tab.

                            PointF[] p = rect.Rotate(this.Page.Rotate);
                            g.DrawImage(img, p);

                            img.Dispose();
                            img = null;
                        }
                    }
                }
                else
                {
                    if (SHOW_OUTLINE_MODE)
                    {
                        if (control3D != null)
                        {
                            m_bUsingPreview = true;

                            // It's totally possible this will be disposed or changed by the time the callback is made. To fix that, we'd either want to dispose the Image in the Renderer after calling RenderState or a lock.
                            var oTemp2 = rect.Rotate(this.Page.Rotate);
                            control3D.GetScreenShot((p) =>
                            {
                                g.DrawImage(p, oTemp2);
                            });
                        }

                        using (PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBrush oTempBrush = g.CreateBrush(GraphicUtil.SELECT_COLOR))
                        {
                            g.FillRectangle(oTempBrush, 0, 0, m_rRectBox.Width, m_rRectBox.Height);
                        }
                    }
                    else
                    {
                        // A live render is only used when the control already holds a document.
                        // When no control exists, the area is filled with the background colour
                        // instead.
                        if (control3D != null && control3D.HasDocument())
                        {
                            m_bUsingPreview = true;

                            control3D.RenderState(g, rect);
                        }
                        else if (control3D == null)
                        {   //3D isn't enabled yet
                            using (PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBrush oTempBrush = g.CreateBrush(CommandCenter.RenderState.BackgroundColor))
                            {
                                g.FillRectangle(oTempBrush, 0, 0, m_rRectBox.Width, m_rRectBox.Height - 1);
                            }
                        }
                    }
                }

                this.DrawBorder(g);

                // When nothing live was drawn this pass, the control's device is released.
                if (!m_bUsingPreview && control3D != null)
                {
                    control3D.DeactivateDevice();
                }
            }
            finally
            {
                g.FinalizeGS();
            }

            return true;
        }

        internal FormObject DrawNormalAppearance(Document pDoc, DocObject pObjRef)
        {
            //First, take a snapshot of the model and save that as an image.
            //We'll draw that image if the 3D model is not loaded.
            Image image = null;

            if (Framework.Redline.Core != null)
            {
                var context = Framework.Redline.Core.ActiveDocumentContext;
                if (context != null)
                {
                    // The control is looked up by the stream's cached hash code. When no control
                    // is found, or no screenshot arrives, the static capture below is the
                    // fallback.
                    var control = context.DocumentCanvas.Get3DControl(GetCachedHashCode());
                    if (control != null)
                    {
                        control.GetScreenShot(p =>
                        {
                            image = p.Clone() as Image;
                        });

                        // Screenshots from the live control come back flipped. This rotate/flip
                        // restores the orientation seen in the viewer.
                        if (image != null)
                            image.RotateFlip(RotateFlipType.Rotate180FlipX);//Un-flip the image so you see it in the 3D
                    }
                }
            }

            // The last effort to not have the image be null.
            if (image == null)
                image = BB3DControl.CreateScreenShot(this, m_rRectBox, false);

            //Then, we need to draw the image on the page.
            PDFContentBuilder oContent = new PDFContentBuilder();

            oContent.Push();

            // Builds the image matrix. The unit-square image is scaled to the rectangle less the
            // border on both sides, then rotated about its centre (0.5, 0.5) by the page rotation.
            // A 100 x 50 box with a 2-point border scales the image to 96 x 46, offset by (2, 2).
            Matrix newMatrix = new Matrix(); 
            newMatrix.Translate(m_rRectBox.Left + m_fBorderWidth, m_rRectBox.Top + m_fBorderWidth);
            newMatrix.Scale(m_rRectBox.Width - m_fBorderWidth * 2, m_rRectBox.Height - m_fBorderWidth * 2);
            newMatrix.Translate(.5f, .5f);

            // Some 3D imported models already have the page rotation stamped into them so we have to double up our rotation.
            // This is a similar fix to the 2D as well but it is a little harder to follow.
            newMatrix.Rotate(m_oPage.Rotate);
            newMatrix.Translate(-.5f, -.5f);

            oContent.TransformMatrix(newMatrix.Elements[0], newMatrix.Elements[1], newMatrix.Elements[2],
                newMatrix.Elements[3], newMatrix.Elements[4], newMatrix.Elements[5]);

            oContent.Do("Image");

            oContent.Pop();

            FormObject oFO = new FormObject(pDoc, pObjRef, new PDFRectangle(m_rRectBox));
            oFO.SetContentStream(oContent);

            PointF oCenter = GraphicUtil.FindCenter(m_rRectBox);

            // Net effect: point p maps to p - centre + (width/2, height/2). This moves the
            // rectangle's corner to the form's origin while keeping it unrotated.
            Matrix oMatrix = new Matrix();
            oMatrix.Translate(m_rRectBox.Width / 2, m_rRectBox.Height / 2);
            oMatrix.Rotate(0);
            oMatrix.Translate(-oCenter.X, -oCenter.Y);

            PDFArray oMatrixArr = PDFArray.FromMatrix(oMatrix);
            oFO.Dictionary["Matrix"] = oMatrixArr;

            pDoc.AddXObject(oFO.Dictionary);

            // The image is registered under the resource name "Image" that the content stream's Do
            // operator draws.
            m_oDoc.AddImageToList(pDoc.AddImage(oFO, image as Bitmap, "Image", ImageTypeEnum.Bitmap_PNG));

            return oFO;
        }

        internal override void DrawBorder(APDFGraphics g)
        {
            g.StrokeColor = m_oColor;

            base.DrawBorder(g);
        }

        /// <summary>
        /// This method will import the provided U3D file or a file stream.
        /// </summary>
        /// <param name="pU3DFileName">The full path to the U3D file or file stream.</param>
        /// <param name="pBoundingBox">The viewing box.</param>
        /// <param name="pAddFileViews">Whether or not to add the file's file's views.</param>
        /// <param name="pView3DAddType">What type of a view we want to import the U3D model as.</param>
        /// <param name="pBackground">The background color of the model.</param>
        /// <param name="pLighting">The lighting that will be applied to the model.</param>
        /// <param name="pRenderMode">The RenderMode that will be applied to the model.</param>
        /// <param name="pViewDictString">A string representation of the initial view Dictionary.</param>
        public bool SetModelData(string pU3DFileName, RectangleF pBoundingBox, bool pAddFileViews, View3DAddType pView3DAddType, Color pBackground, Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode, string pViewDictString = null)
        {
            // Fails only when there is neither a new file nor existing model data to rebuild from.
            if (string.IsNullOrEmpty(pU3DFileName) && m_o3DData == null)
            {
                return false;
            }

            //-----
            // Remove the hyperlinks from this markup where destination is a 3D Annotation as the destination might not be available.
            //-----
            if (m_o3DData != null && (m_o3DData.Views.Count > 0))
            {
                List<Annotation> oRemoveAnnotations = new List<Annotation>();

                // The default view is added to the list so markups linked to it are also removed.
                // The list is copied so the page can be changed while it is iterated.
                List<View3D> oDests = new List<View3D>(m_o3DData.Views);
                if (!oDests.Contains(m_o3DDefaultView))
                {
                    oDests.Add(m_o3DDefaultView);
                }

                foreach (View3D v in oDests)
                {
                    if (v.Validate())
                    {
                        foreach (Annotation o in m_oPage.AnnotationsWithRemote)
                        {
                            if (o is AnnotationMarkup && (o as AnnotationMarkup).View3D == v && !oRemoveAnnotations.Contains(o))
                            {
                                oRemoveAnnotations.Add(o);
                            }
                        }
                    }
                }

                // Deletion happens after the scan, so the page's annotation collection is never
                // modified while being enumerated.
                foreach (Annotation ann in oRemoveAnnotations)
                {
                    m_oPage.DeleteAnnotation(ann);
                }
            }

            if (!string.IsNullOrEmpty(pU3DFileName))
            {
                try
                {
                    // Building-model files are first converted to a temporary U3D file. The
                    // loading flag stays up only during the conversion and load, and the finally
                    // block clears it on failure or early return too.
                    if (System.IO.Path.GetExtension(pU3DFileName).ToLower() == ".ifc")
                    { //Loading IFC file
                        m_bIsLoadingIFC = true;

                        //----------- Create the temp file --------------------
                        string u3dTempFileName = PDFUtil.GetTempFile(pU3DFileName, ".u3d");
                        if (!Framework.Redline.Core.ConvertToU3D(pU3DFileName, u3dTempFileName))
                            return false;

                        pU3DFileName = u3dTempFileName; //Now we should be done with pU3DFileName and we can swap to the .u3d
                    }

                    m_o3DData = new Stream3D(this, pU3DFileName);

                    //Set the dictionary entry
                    m_oDict["3DD"] = m_o3DData.CreateStreamRef();
                }
                finally
                {
                    m_bIsLoadingIFC = false;
                }
            }

            //Update the drawing code
            Edit();
            m_rRectBox = pBoundingBox;

            //Update the dictionary
            m_oDict["Rect"] = PDFRectangle.RectangleFToArray(PDFRectangle.ApplyGraphicsScale(m_rRectBox, 1f / UserUnit));

            // Same centring rule as ParseData's fallback: the view box always matches the new
            // bounding box size and is centred on the origin.
            m_r3DB = new RectangleF(-m_rRectBox.Width / 2.0f, -m_rRectBox.Height / 2.0f, m_rRectBox.Width, m_rRectBox.Height);

            int nDefaultViewID = 0;
            if (m_oCommandCenter != null)
            {
                m_oCommandCenter.Dispose();
                m_oCommandCenter = null;
            }

            // A throwaway 100 x 100 control and a fresh command center are used only to build the
            // default views. Both are disposed before leaving, so the live viewer later creates
            // its own.
            using (Framework.View.BB3DControl oControl = new Framework.View.BB3DControl())
            {
                m_oCommandCenter = new CommandCenter3D(this);

                oControl.Size = new Size(100, 100);

                oControl.Initialize(m_oCommandCenter, null, false);
                oControl.OnFirstActivation(false, false);

                // A model without a part group has nothing to build views from, so the import
                // reports failure.
                if (oControl.CommandCenter.PartGroup == null)
                {
                    m_oCommandCenter.Dispose();
                    m_oCommandCenter = null;
                    return false;
                }

                m_o3DData.AddDefaultViews(oControl, pAddFileViews, pView3DAddType, pBackground, pLighting, pRenderMode, pViewDictString);

                //-----
                // Possibly replace the initial view with the ISO file view.
                //-----
                if (!pAddFileViews || !m_oCommandCenter.HasFileViews)
                {
                    nDefaultViewID = m_o3DData.GetExternalNameIndex(Properties.Resources.StrIso);
                }

                // GetExternalNameIndex returns -1 when no such view exists. In that case the
                // initial view falls back to index 0.
                if (nDefaultViewID != -1)
                {
                    //Set the dictionary entry
                    m_oDict["3DV"] = new PDFNumber(nDefaultViewID);
                }
                else
                {
                    m_oDict["3DV"] = new PDFNumber(0);  // From here http://forums.adobe.com/message/5344505 it appears, empty string doesn't work
                }

                m_oCommandCenter.Dispose();
                m_oCommandCenter = null;

                // Despite not being required, pdfium understands this better than a null activatio dictionary
                if (!m_oDict.Contains("3DA"))
                    m_oDict["3DA"] = Activation3D.CreateDefaultActivationDict();
            }

            //Refresh all of the data objects based off of the dictionary.
            ParseData(false, true);

            DefineControlPoints(ControlPointData, true);
            Rebuild();

            // The next Draw call asks the control to show the default view of the newly loaded
            // model.
            m_bGoToDefaultView = true;

            return true;
        }

        protected override void RebuildData()
        {
            // Guards against jumping to the default view while the dictionary is edited
            // internally. It is reset after the base rebuild.
            this.m_bDontGoToDefaultView = true;

            // Make sure these are set properly, because we create blank Annotation3D objects in PDFAnnotations.cs
            m_oDict["Subtype"] = new PDFName("3D", false);
            // Subtype and 3DD are rewritten on every rebuild because blank Annotation3D objects
            // may lack them.
            m_oDict["3DD"] = m_o3DData.CreateStreamRef();

            var ret = new PDFDictionary();
            // The appearance dictionary is replaced with an empty one before the base rebuild
            // fills it.
            m_oDict["AP"] = ret;

            base.RebuildData();

            this.m_bDontGoToDefaultView = false;
        }

        internal override void Delete(bool pWillReAdd)
        {
            // Delete all the named views and snapshots, they are annotations associated with the 3d annotation.
            List<Annotation> delete = new List<Annotation>(this.Page.AnnotationsWithRemote);
            foreach (Annotation o in delete)
            {
                if ((o is AnnotationMarkup) && (o as AnnotationMarkup).InAnnotation3D(this))
                {
                    m_oPage.DeleteAnnotation(o);
                }
            }

            base.Delete(pWillReAdd);
        }

        /// <summary>
        /// Gets the views stored in the markup.
        /// </summary>
        public List<View3D> Views
        {
            get
            {
                if (m_o3DData != null)
                {
                    return new List<View3D>(m_o3DData.Views);
                }
                else
                {
                    return new List<View3D>(0);
                }
            }
        }
        /// <summary>
        /// Gets the views stored in the markup.  This also returns the Default view.
        /// </summary>
        public List<View3D> ViewsWithDefault
        {
            get
            {
                //This is looking to us as faking the data so the user doesn't have to be confused 
                //what files the default view is a part of.
                List<View3D> added = new List<View3D>(m_o3DData.Views);
                _ = m_o3DData.DefaultView;

                if (m_o3DDefaultView != null && !added.Contains(m_o3DDefaultView))
                {
                    added.Insert(0, m_o3DDefaultView);
                }

                return added;
            }
        }

        /// <summary>
        /// Gets the default view.
        /// </summary>
        public View3D DefaultView
        {
            get { return m_o3DDefaultView; }
        }

        /// <summary>
        /// Called when the "Snap to current 3D" menu item is selected.
        /// </summary>
        internal static void SnapToCurrent(AnnotationMarkup pAnnotation)
        {
            bool bUI = false;

            if (Framework.Redline.Core != null)
            {
                var context = Framework.Redline.Core.ActiveDocumentContext;
                if (context != null)
                {
                    var control = context.DocumentCanvas.Get3DControl(pAnnotation.Annotation3D);

                    // The assignment records whether a live control exists. Without one, the view
                    // is applied to the command center alone, with no part group.
                    if (bUI = control != null)
                    {
                        control.CommandCenter.SetAsCurrentView(pAnnotation.View3D, control.CommandCenter.PartGroup, false);
                        control.AdjustAndReActivate(false);
                    }
                }
            }

            if (!bUI)
            {
                pAnnotation.Annotation3D.CommandCenter.SetAsCurrentView(pAnnotation.View3D, null, false);
            }
        }

        internal View3D GetViewByName(string pInternalName, string pExternalName)
        {
            // Internal names are matched across stored views and the default view. The
            // external-name fallback only searches the stored views, and the first match wins.
            View3D view = ViewsWithDefault.Find(p => p.InternalName == pInternalName);
            if (view == null)
            {
                view = Views.Find(p => p.ExternalName == pExternalName);
            }
            return view;
        }

        internal static void GoToView(AnnotationMarkup pAnnotation, View3D pView3D)
        {
            bool bUI = false;

            if (Framework.Redline.Core != null)
            {
                var context = Framework.Redline.Core.ActiveDocumentContext;
                if (context != null)
                {
                    var control = context.DocumentCanvas.Get3DControl(pAnnotation.Annotation3D);

                    if (bUI = control != null)
                    {
                        control.CommandCenter.SetAsCurrentView(pView3D, control.CommandCenter.PartGroup, false);
                    }
                }
            }

            if (!bUI)
            {
                pAnnotation.Annotation3D.CommandCenter.SetAsCurrentView(pView3D, null, false);
            }
        }

        internal bool IsViewExternalNameUnique(string pExternalName)
        {
            // NOTE: Page uses this to enforce uniqueness, so if we change it here we need to change it there too.

            if (string.IsNullOrEmpty(pExternalName))
            {
                return false;
            }

            List<View3D> viewList = new List<View3D>(m_o3DData.Views);

            foreach (View3D v in viewList)
            {
                if (v.ExternalName == pExternalName)//We found one!
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Uses a counter to get a simple unique ID so the user knows what Named Views are theirs.
        /// </summary>
        internal int GetNextID()
        {
            // Pre-increment, so the first ID handed out is 1. The counter is not persisted by this
            // class.
            return ++m_nViewCount;
        }

        /// <summary>
        /// Gets the 3D view box.
        /// </summary>
        public RectangleF ViewBox3D
        {
            get { return m_r3DB; }
        }

        /// <summary>
        /// Get a unique External string for the default add view.
        /// </summary>
        internal string GetUniqueExternalName()
        {
            return GetUniqueExternalName(Properties.Resources.StrNewView);
        }
        /// <summary>
        /// Get a unique External string for the default add view.
        /// </summary>
        internal string GetUniqueExternalName(string pBaseString)
        {
            // Tries the base name, then "base 1", "base 2" and so on, until no stored view has
            // that external name. For example, with "New View" and "New View 1" taken, the result
            // is "New View 2".
            int counter = 0;


            bool TryAgain = true;
            string newName = pBaseString;
            List<View3D> viewList = new List<View3D>(m_o3DData.Views);
            while (TryAgain)
            {
                TryAgain = false;

                if (counter > 0)
                {
                    newName = pBaseString + " " + counter.ToString();
                }
                counter++;

                foreach (View3D v in viewList)
                {
                    TryAgain = (v.ExternalName == newName);
                    if (TryAgain)
                    {
                        break;
                    }
                }
            }


            return newName;
        }

        internal void AddNewLight(Light3D pLight)
        {
            if (m_oLights == null)
            {
                m_oLights = new List<Light3D>();
            }

            m_oLights.Add(pLight);
        }

        internal List<Light3D> GetCreatedLights()
        {
            return m_oLights;
        }

        internal void AddSelected(View3D pView3D, APart3D pPartGroup3D, bool pAddDefaultRenderState)
        {
            View3D view = pView3D;
            // Order matters: a view that already had view nodes is marked for array reset before
            // pAddDefaultRenderState forces HasViewNodes on.
            if (view.HasViewNodes)
            {
                view.HasViewArrayReset = true;
            }
            if (pAddDefaultRenderState)
            {
                view.HasBackground3D = true;
                view.HasLighting = true;
                view.HasRenderMode = true;
                view.HasViewNodes = true;
                view.HasCrossSection = true;
            }


            m_oDoc.Documents.AddingView(this, view);

            //Do not send out a call to add a new dictionary when RemoteAddSuccess is false.
            if ((m_oDoc.IsRemote) && (m_oDoc.RemoteDocument is StudioRemoteDocument) &&
                                 (!view.RemoteAddSuccess))
            {
                return;
            }

            // Treated as coming from the remote side when the document is local or the remote add
            // did not succeed.
            bool fromRemote = (!m_oDoc.IsRemote || !view.RemoteAddSuccess);

            //Only call this if it is different from the downloaded dictionary.
            if (m_o3DData.AddView(view, pPartGroup3D, fromRemote))
            {
                m_oCommandCenter.SetAsCurrentView(view, pPartGroup3D, true);

                m_oDoc.Documents.AddedView(this, view);
            }
        }

        internal void AddView(View3D pView3D, bool pSetAsCurrentView, bool pFromRemote = false)
        {
            m_oDoc.Documents.AddingView(this, pView3D);

            //Do not send out a call to add a new dictionary when it is a remote document.
            if ((m_oDoc.IsRemote) && (m_oDoc.RemoteDocument is StudioRemoteDocument) &&
                                 (!pView3D.IsValidRemoteID()))
            {
                return;
            }

            if (m_o3DData.AddView(pView3D, null, pFromRemote))
            {
                m_oDoc.Documents.AddedView(this, pView3D);

                if (pSetAsCurrentView)
                {
                    m_oCommandCenter.SetAsCurrentView(pView3D, null, false);
                }
            }
        }

        internal bool MoveView(View3D pView3D, APart3D pPartGroup3D)
        {
            // The position is the first stored view with a matching internal name. A view not
            // found, or MoveView failing, yields false.
            List<View3D> added = new List<View3D>(m_o3DData.Views);
            int pos = -1;
            for (int i = 0; i < added.Count; i++)
            {
                if (added[i].InternalName == pView3D.InternalName)
                {
                    pos = i;
                    break;
                }
            }
            if (pos > -1 && pView3D != null)
            {
                if (m_o3DData.MoveView(pos, pView3D, pPartGroup3D))
                {
                    return true;
                }
            }
            return false;
        }

        internal bool MergeIntoNamedView(string pInternalName)
        {
            List<View3D> added = new List<View3D>(m_o3DData.Views);
            int pos = -1;
            for (int i = 0; i < added.Count; i++)
            {
                if (added[i].InternalName == pInternalName)
                {
                    pos = i;
                    break;
                }
            }
            // On a successful merge, listeners are told which view at that position is now
            // selected.
            if (pos > -1 && m_o3DData.MergeIntoView(pos))
            {
                m_oDoc.Documents.UpdateSelected(this, m_o3DData.Views[pos]);

                return true;
            }
            return false;
        }

        internal bool SetInitialView(string pInternalName)
        {
            return (m_o3DDefaultView.InternalName == pInternalName);
        }

        internal bool DeleteView(string pInternalName)
        {
            View3D toDelete = null;

            // The default view is never deleted, and a default view with a matching name returns
            // false at once.
            if (m_o3DDefaultView.InternalName == pInternalName)//We can not delete the default view!
            {
                return false;
            }


            List<View3D> added = new List<View3D>(m_o3DData.Views);
            foreach (View3D v in added)
            {
                if (v.InternalName == pInternalName)
                {
                    toDelete = v;
                    break;
                }
            }
            if (toDelete != null)
            {
                // Linked markups are removed only after the view itself was removed. They are
                // matched by view ID, over a copy of the page's list.
                if (m_o3DData.RemoveView(toDelete))
                {
                    List<Annotation> delete = new List<Annotation>(this.Page.AnnotationsWithRemote);
                    foreach (Annotation o in delete)
                    {
                        if ((o is AnnotationMarkup) && (o as AnnotationMarkup).InAnnotation3DViewByID(this, toDelete))
                        {
                            m_oPage.DeleteAnnotation(o);
                        }
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns whether or not the default view is the first view listed in the File's Views.
        /// </summary>
        internal bool IsDefaultViewSetAsInitial()
        {
            View3D oView = null;

            List<View3D> added = new List<View3D>(m_o3DData.Views);
            foreach (View3D v in added)
            {
                if (m_o3DDefaultView.InternalName == v.InternalName)
                {
                    oView = v;
                    break;
                }
            }

            // True only when a stored view shares the default view's internal name and both
            // resolve to the same non-null raw view object.
            return oView != null && oView.RawView() != null && oView.RawView() == m_o3DDefaultView.RawView();
        }

        internal bool ChangeView(string pInternalName, Image pVisual)
        {
            int index = -1;
            List<View3D> views = new List<View3D>(m_o3DData.Views);
            for (int i = 0; i < views.Count; i++)
            {
                if (views[i].InternalName == pInternalName)
                {
                    index = i;
                    break;
                }
            }

            if (index > -1)
            {
                // The original dictionary is stored before 3DV is changed so the edit can be
                // tracked against it.
                m_oDoc.StoreOriginalValue(m_oDict);//Prepare for editing

                //Change the Named View
                m_oDict["3DV"] = new PDFNumber(index);

                m_o3DDefaultView = views[index];

                //Update the appearance.
                SetVisual(pVisual);

                return true;
            }
            return false;
        }

        private void SetVisual(Image pImage)
        {
            // A null image leaves the appearance untouched.
            if (pImage == null)
                return;

            //Set the "visual" of the markup. To do this just rebuild the appearance stream and have 
            //it draw the image of pImage.

            RectangleF oRect = m_rRectBox;
            // Inflating by half the border width makes the appearance bounds include the full
            // stroked border.
            oRect.Inflate(m_fBorderWidth / 2, m_fBorderWidth / 2);


            bool ignoreMatrix;
            FormObject oFO = GetNormalAppearance(out ignoreMatrix);

            PDFContentBuilder oContent = new PDFContentBuilder();

            //Add image
            System.Drawing.Bitmap oImage = new System.Drawing.Bitmap(pImage);

            if (oImage != null)
            {
                //Add the image to the annotation
                m_oDoc.AddImageToList(m_oDoc.AddImage(oFO, oImage, "Image", ImageTypeEnum.Bitmap));

                oContent.Push();

                Matrix newMatrix = new Matrix(); 
	            newMatrix.Translate(m_rRectBox.Left + m_fBorderWidth, m_rRectBox.Top + m_fBorderWidth);
	            newMatrix.Scale(m_rRectBox.Width - m_fBorderWidth * 2, m_rRectBox.Height - m_fBorderWidth * 2);
	            // Same unit-square-to-inner-rectangle mapping as DrawNormalAppearance, so both
	            // appearances line up.
	            newMatrix.Translate(0.5f, 0.5f);

	            // Some 3D imported models already have the page rotation stamped into them
	            // so we have to double up our rotation. This is a similar fix to the 2D as
	            // well but it is a little harder to follow.
	            newMatrix.Rotate(m_oPage.Rotate);
	            newMatrix.Translate(-0.5f, -0.5f);

	            oContent.TransformMatrix(newMatrix.Elements[0], newMatrix.Elements[1], newMatrix.Elements[2],
		            newMatrix.Elements[3], newMatrix.Elements[4], newMatrix.Elements[5]);

	            oContent.Do("Image");

	            oContent.Pop();
            }

            SetNormalAppearance(oFO, null, (System.IO.Stream)oContent, BlendModeEnum.Normal, 1.0f, 1.0f, PDFArray.FromMatrix(new Matrix()), ignoreMatrix, false, oRect, "N");
        }

        internal View3D GetView3D(int pIndex)
        {
            List<View3D> views = Views;

            // Any index outside the stored views falls back to the default view, so -1 or Count
            // both return it.
            if (views == null || (pIndex < 0) || (pIndex >= views.Count))
            {
                return m_o3DDefaultView;
            }

            return views[pIndex];
        }
        internal View3D GetView3D(PDFXRefPtr pPtr)
        {
            // The default view is checked first because it may not be among the stored views. Null
            // is returned when no view uses the reference.
            if (m_o3DDefaultView != null &&
                m_o3DDefaultView.UsesXref(pPtr))
            {
                return m_o3DDefaultView;
            }

            foreach (View3D v in ViewsWithDefault)
            {
                if (v.UsesXref(pPtr))
                {
                    return v;
                }
            }
            return null;
        }

        internal void Replace(BB3D.U3D.U3DFile pU3DFile)
        {
            if (m_o3DDefaultView != null)
            {
                m_o3DDefaultView.Replace(pU3DFile);
            }
        }

        internal void OnMigrationPostLoad(Annotation3D pMigration)
        {
            // The migrated command center is adopted and re-bound to this annotation.
            m_oCommandCenter = pMigration.CommandCenter;
            m_oCommandCenter.ApplyAnn3DMigration(this);

            // Ownership of the lights moves here. The source loses its reference so the list is
            // held by one annotation only.
            m_oLights = pMigration.m_oLights;
            pMigration.m_oLights = null;
        }

        internal void AdjustDefaultViewToDictionary(bool pUpdateDictionary)
        {
            // A command center that never switched views has no current view, so the default view
            // is used.
            if (CommandCenter.RenderState.CurrentView == null)
            {//We probably have never switched the view.
                CommandCenter.RenderState.CurrentView = m_o3DDefaultView;
            }

            // A changed view that was never saved and is the default is written back. Any other
            // state creates a new named markup view from what is displayed.
            if (m_oCommandCenter.RenderState.IsChanged(CommandCenter.RenderState.CurrentView))
            {
                if ((CommandCenter.RenderState.CurrentView.RawView() == null) &&
                    (!m_o3DData.ViewExists(CommandCenter.RenderState.CurrentView)) &&
                    (CommandCenter.RenderState.CurrentView.InternalName == m_o3DDefaultView.InternalName))
                {//The view was never saved and is a default view.
                    //Only save the default view if it was an actual Dictionary not if it was a number.
                    if (m_oDict["3DV"] is PDFDictionary)
                    {
                        m_oDoc.StoreOriginalValue(m_oDict);//Prepare for editing

                        m_oDict["3DV"] = CommandCenter.RenderState.CurrentView.CreateDictionary();
                    }
                    else
                    {
                        m_o3DData.CreateStreamFromView(CommandCenter.RenderState.CurrentView);
                    }
                }
            }
            else
            {    //create and add a new 3D Dictionary

                // explicitely grab what we are looking at rather than CommandCenter.RenderState.CurrentView which is sometimes off
                APart3D oHierarchyPG = m_oCommandCenter.PartGroup;
                // In remote documents, the view name carries the user name so concurrent users'
                // views are told apart before the uniqueness suffix is added.
                string name = Properties.Resources.StrMarkupView;
                if (m_oDoc.IsRemote)
                {
                    name = name + " " + m_oDoc.RemoteDocument.UserName;
                }

                View3D oView = m_oCommandCenter.RenderState.BuildView3D(null);
                oView.ExternalName = GetUniqueExternalName(name);

                AddSelected(oView, oHierarchyPG, pUpdateDictionary);
                m_oCommandCenter.SetAsCurrentView(oView, oHierarchyPG, false);
            }
        }

        internal string GetCachedHashCode()
        {
            if (m_o3DData != null)
            {
                return m_o3DData.GetCachedHashCode();
            }
            return null;
        }

        internal void SetViewUIUpdate(View3D pView3D)
        {
            m_o3DDefaultView = pView3D;
        }

        internal void UIRefresh()
        {
            if (Framework.Redline.Core != null)
            {
                List<DocumentContext> contexts = Framework.Redline.Core.GetDocumentContexts(Document);
                if (contexts.Count > 0)
                {
                    // Only the first document context's control is refreshed.
                    var control = contexts[0].DocumentCanvas.Get3DControl(this);
                    if (control != null)
                    {
                        control.InvalidateAll(false);
                    }
                }
            }
        }

        internal void DisablePreview()
        {
            m_bUsingPreview = false;
        }

        /// <summary>
        /// Moves the provided pSrcView to the index provided.
        /// </summary>
        /// <param name="pSrcView">The view to move.</param>
        /// <param name="pDestIndex">The index to move it to.</param>
        public void MoveViewToIndex(View3D pSrcView, int pDestIndex)
        {
            m_o3DData.MoveView(pSrcView, pDestIndex);
        }
    }
}
