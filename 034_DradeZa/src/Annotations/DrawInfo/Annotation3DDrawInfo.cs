using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.PDF;

using System.Drawing;
using System.Threading;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Annotations.DrawInfo
{
    public class Annotation3DDrawInfo : AnnotationDrawInfoWithBorder
    {
        private Annotation3D _annotation3D;

        private Scene3D _scene
        {
            get
            {
                return _annotation3D.Scene;
            }
        }

        public Annotation3DDrawInfo(Annotation3D annotation3D, PageDrawInfo pageInfo, IAnnotationRenderer renderer) : base(annotation3D, pageInfo, renderer) => _annotation3D = annotation3D;

        internal override void DrawBorder(APDFGraphics g)
        {
            g.StrokeColor = Color;
            base.DrawBorder(g);
        }

        public override bool Draw(APDFGraphics g, CancellationToken cancel, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, DrawParams pDrawParams = null, IRenderServicePrioritySync pauseEvent = null)
        {
            if (pDrawParams == null)
            {
                pDrawParams = new DrawParams();
            }

            bool handledBorderDrawing = false;
            bool found = false;
            try
            {
                g.InitializeGS(pScale);

                //Get the rect in the correct scale to request the correct resolution from the
                //Scene
                BBRectangleF rectInFinalScale = Rect;

                // The border is removed from each edge, so a 100-wide rect with border 2 is 96
                // wide. The device size is taken before InitGraphics changes the transform.
                if (BorderWidth > 0f)
                {
                    // The scene should ignore the border for the sake of cropping to content.
                    rectInFinalScale.Inflate(-BorderWidth, -BorderWidth);
                }

                BBRectangleF deviceRectangle = PDFRectangle.TransformRectangle(g.Transform, rectInFinalScale);


                //Setup matrices
                InitGraphics(g, null, pRectangle, pRotation, pScale, pBaseScale);

                Annotation3DDrawState drawState;

                //Request the actual image for 3D annotation
                //Get the AnnotationDrawState for our annotation
                if (pDrawParams.Annotation3DDrawStates == null || !pDrawParams.Annotation3DDrawStates.ContainsKey(_annotation3D))
                {
                    //We don't have a draw state stored for this annotation.
                    found = true;

                    // Draw states are worked out here only when the caller supplied none; a
                    // supplied state is used exactly as given.
                    if (!APreferences.Keg.Annotation3DRenderingEnabled)
                    {
                        drawState = Annotation3DDrawState.Disabled;
                    }
                    else if (pDrawParams.Draw3DSynchronous)
                    {
                        //NOTE: We wont find this annotation's bitmap in the scene
                        //This code is most likely being called from Annotation3D.DrawThumbnail
                        //and is why we need to ignore the error result from LoadStaticImage
                        drawState = Annotation3DDrawState.Static;
                        // found = false is passed to GetImageStatic on the synchronous path so
                        // that a missing scene bitmap is not treated as an error.
                        found = false;
                    }
                    else if (_scene.SceneData == null)
                    {
                        drawState = Annotation3DDrawState.Blank;
                    }
                    else
                    {
                        drawState = Annotation3DDrawState.Static;
                    }
                }
                else
                {
                    drawState = pDrawParams.Annotation3DDrawStates[_annotation3D];
                }
                // A static image cannot be drawn without a renderer, so that case falls back to
                // the error frame.
                if (drawState == Annotation3DDrawState.Static && Renderer == null)
                {
                    drawState = Annotation3DDrawState.Error;
                }

                BBRectangleF rectWithoutBorder = new BBRectangleF(0, 0, Rect.Width, Rect.Height);
                if (BorderWidth > 0f)
                {
                    rectWithoutBorder.Inflate(-BorderWidth, -BorderWidth);
                }
                switch (drawState)
                {
                    case Annotation3DDrawState.Disabled:
                        {
                            // Draws a regular annotation while 3D is Disabled.
                            g.FinalizeGS();
                            // The base Draw does its own InitializeGS/FinalizeGS and DrawBorder.
                            // The flag stops the border from being drawn again and stops a second
                            // FinalizeGS in the finally block.
                            base.Draw(g, cancel, pRectangle, pRotation, pScale, pBaseScale, pDrawParams, pauseEvent);
                            handledBorderDrawing = true;
                        }
                        goto case Annotation3DDrawState.Blank;
                    case Annotation3DDrawState.Static:
                        {
                            //We need to draw the static image from our scene.
                            //NOTE: We should always be able to get the static bitmap
                            using (var scaledBitmap = _scene.GetImageStatic(deviceRectangle.Width * 2, deviceRectangle.Height * 2, true, found))
                            {
                                if (scaledBitmap == null)
                                {
                                    goto case Annotation3DDrawState.Blank;
                                }
                                else
                                {
                                    // The corner points are rotated back by the combined page and
                                    // view rotation, for example (90+270)%360 = 0, so the image
                                    // stays upright.
                                    var repoints = PDFRectangle.ReverseRotateToPoints(rectWithoutBorder, (PageInfo.Rotation + pRotation) % 360);
                                    scaledBitmap.AsRenderSurface(g.PDFGraphicsFactory, (surface) =>
                                    {
                                        g.DrawRenderSurface(surface, repoints);
                                    });
                                }
                            }
                        }
                        goto case Annotation3DDrawState.Blank;
                    default:
                        //The case of Annotation3DDrawState.Error
                        //The annotation may be broken, so display a blank annotation with a frame around it.
                        //NOTE: We never set the state as Loading here. That's handled in BBAnnotation3DWidget
                        using (var fill = g.CreateBrush(_scene.RenderState.CurrentView.BackgroundColor))
                        {
                            // The fill stops one unit short of the full height.
                            g.FillRectangle(fill, 0, 0, Rect.Width, Rect.Height - 1);
                        }
                        goto case Annotation3DDrawState.Blank;
                    case Annotation3DDrawState.Blank:
                        {
                            //This should be a waiting state, with a white background and a border around the annotation.
                            if (!handledBorderDrawing)
                            {
                                DrawBorder(g);
                            }
                        }
                        break;
                }
            }
            finally
            {
                if (!handledBorderDrawing)
                {
                    // FinalizeGS runs once on every path. When the disabled branch has already
                    // finalized, it is skipped here.
                    g.FinalizeGS();
                }
            }
            return true;
        }
    }
}
