/*
 * Builds a one-page PDF that holds a 3D annotation from a U3D file. It creates a blank document
 * whose page size comes from ThreeDSettings, loaded from the registry profile that appName
 * selects. It embeds the model stream into a page-sized 3D annotation, builds its views from the
 * same settings and saves the document in publish mode. The page work runs inside a document
 * transaction and a log session, both closed in the finally block, which also deletes a temporary
 * marker file. It returns false when the model data or views cannot be set or saving fails, and it
 * logs and rethrows any exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3DWin;
using DradeZa.PDFTypes;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.ThreeD;
using Mirilix.U3D2PDF;
using DradeZa.Util;

namespace Mirilix.ThreeD.U3D2PDF
{
    public class U3D2PDFConverter
    {
        public static bool GeneratePDFFromU3D(string inputU3DFileName, string outputPDFFileName, string appName = "")
        {
            PreferenceCan.Initialize();

            System.Threading.Thread.Sleep(500);

            // GetTempFileName creates the file on disk; the finally block deletes it and ignores
            // any failure to do so.
            string sTempFile = Path.GetTempFileName();
            File.WriteAllText(sTempFile, "GeneratePDFFromU3D");

            Documents oDocuments = new Documents((GlobalPDFRes)null);
            Document oDocument = oDocuments.CreateNewDocument();

            ThreeDSettings oSettings = new ThreeDSettings(appName);
            oSettings.Load();

            string sLogFile = Path.Combine(UtilitiesFactory.Worker.LogFolder, "u3dconversion.log");
            PDFUtil.Report.StartLog(sLogFile, "u3d converter 1.0", false, true);

            oDocument.TransactionStart("*CreatePDFfromU3DTransaction", DocTransRebuildEnum.doc, null);
            try
            {
                oDocument.Pages.Insert(0, oSettings.Width, oSettings.Height, 1, Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);
                Page oPage = oDocument.DocCatalog.Pages[0];
                if (oPage == null)
                {
                    return true;
                }

                Annotation3D oAnnotation3D = oPage.Annotations.Add(AnnotationTypeEnu.ThreeD, null) as Annotation3D;
                // If the added annotation is not an Annotation3D, this block is skipped and the
                // page is saved without a model.
                if (oAnnotation3D != null)
                {
                    using (FileStream oStream = File.OpenRead(inputU3DFileName))
                    {
                        // The stream is closed as soon as SetModelData returns; the model fills
                        // the whole page rectangle from the origin.
                        if (!oAnnotation3D.SetModelData(oStream, new BBRectangleF(0f, 0f, oPage.Width, oPage.Height)))
                        {
                            return false;
                        }
                    }

                    // Bit 0x10000000 of the view type selects the default-view flag; for example,
                    // the Revit default of 16 leaves that bit clear.
                    bool bDefaultViewFlag = ((int)oSettings.View3DAddType & 0x10000000) == 0x10000000;
                    bool bHasDefaultView;
                    List<View3D> views = ViewListBuilder.BuildViews(oAnnotation3D, oSettings.AddFileViews, oSettings.View3DAddType,
                        WinExtentions.ToBBColor(oSettings.Background), oSettings.Lighting, oSettings.RenderMode, out bHasDefaultView, null);
                    if (!oAnnotation3D.SetModelViews(bDefaultViewFlag, oSettings.AddFileViews, bHasDefaultView, views))
                    {
                        return false;
                    }
                }

                oPage.Annotations.Unload(true);
                return oDocument.SaveAs(outputPDFFileName, Document.SaveTypeEnum.Publish, -1);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                // The exception is logged and then rethrown; in Program's U3D handler it becomes
                // exit code -2.
                throw ex;
            }
            finally
            {
                // Runs on every exit from the try block, including the early returns.
                oDocument.TransactionEnd();
                try
                {
                    File.Delete(sTempFile);
                }
                catch (Exception)
                {
                }
                PDFUtil.Report.EndLog();
            }
        }
    }
}
