/*
 * Places one stamp file on one page as a stamp annotation. Process opens the stamp only to read
 * its size and converts the stored x and y into page coordinates according to the page's rotation.
 * It corrects for the shift of the rotated, scaled box, then loads the page's annotations and
 * applies the stamp. It returns false when the stamp cannot be opened or the page number exceeds
 * the page count.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Stamp;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using System;
using System.Linq;

namespace Mirilix.Brewery.PostProcess
{
    class StampTask : APostProcessTask
    {
        /// <summary>
        /// All settings are fixed by the constructor; m_iPage is 1-based and m_fRotation is negated
        /// before use.
        /// </summary>
        private string m_sFileName;
        private int m_iPage;
        private float m_fX;
        private float m_fY;
        private float m_fOpacity;
        private BlendModeEnum m_eBlendMode;
        private float m_fRotation;
        private float m_fScale;

        public StampTask(string pFileName, int pPage, float pX, float pY, float pOpacity, BlendModeEnum pBlendMode, float pRotation, float pScale)
        {
            m_sFileName = pFileName;
            m_iPage = pPage;
            m_fX = pX;
            m_fY = pY;
            m_fOpacity = pOpacity;
            m_eBlendMode = pBlendMode;
            m_fRotation = pRotation;
            m_fScale = pScale;
        }

        public override bool Process(PsDoc pPsDoc, Document pDoc, IProgressCallback pCallBack)
        {
            bool result = false;

            StampWrapper oStampWrapper = new StampWrapper(m_sFileName);
            if (oStampWrapper.Open())
            {
                BBSizeF oSize = new BBSizeF(oStampWrapper.StampWidth, oStampWrapper.StampHeight);
                oStampWrapper.Close();

                int iPage = m_iPage - 1;
                if (iPage < pDoc.DocCatalog.Pages.Count)
                {
                    Page oPage = pDoc.DocCatalog.Pages[iPage];
                    float width = oPage.Width;
                    float height = oPage.Height;

                    float x = m_fX;
                    float y = m_fY;

                    float angle = -m_fRotation;	// We need to reverse our angle because the rotation on an annotation is applied 
                                                // counter clockwise

                    BBRectangleF rect = new BBRectangleF(0, 0, oSize.Width * m_fScale, oSize.Height * m_fScale);

                    // The scaled stamp rectangle is rotated about its centre and its new bounding
                    // box found; dx and dy are how far that box's corner moved. A 100 by 50 box
                    // turned 90 degrees spans x 25 to 75 and y -25 to 75, giving dx -25 and dy 25.
                    BBPointF[] points = GraphicUtil.RectangleFToPointFArray(rect);

                    BBMatrix matrix = BBMatrix.Identity;
                    matrix.RotateAt(angle, GraphicUtil.FindCenter(rect));
                    matrix.TransformPoints(points);
                    BBRectangleF realRect = GraphicUtil.FindBoundingBoxPoints(points);

                    float dx = rect.X - realRect.X;
                    float dy = rect.Y - realRect.Y;

                    // PDF y runs upward, so y is measured down from the page height. For rotation
                    // 0 this reduces to height - y - H*scale: 792 - 100 - 50 = 642 at scale 1.
                    // Rotations other than 0, 90, 180 and 270 after the modulo, including negative
                    // ones, leave x and y unchanged.
                    switch (oPage.Rotate % 360)
                    {
                        case 0:
                            y = height - y - oSize.Height + (oSize.Height - oSize.Height * m_fScale);
                            break;
                        case 90:
                            y = height - y;
                            break;
                        case 180:
                            y = height - y;
                            // Reduces to shifting x left by the scaled stamp width.
                            x -= oSize.Width - (oSize.Width - oSize.Width * m_fScale);
                            break;
                        case 270:
                            y = height - y - oSize.Height + (oSize.Height - oSize.Height * m_fScale);
                            x -= oSize.Width - (oSize.Width - oSize.Width * m_fScale);
                            break;
                    }

                    x += dx;
                    y -= dy;

                    oPage.Annotations.Load(false, true);
                    AnnotationBRXStamp.StampAppearance oStampAppearance = new AnnotationBRXStamp.StampAppearance(oSize, x, y, angle, m_fScale,
                        m_fOpacity, AnchorPosition.Center, m_eBlendMode);
                    AnnotationBRXStamp.ApplyStamp(oPage, m_sFileName, oStampAppearance, false, null);

                    result = true;
                }
            }
            return result;
        }
    }
}
