/*
 * Reads JSON requests from standard input one line at a time, draws a stamp file onto a single
 * blank page of a new PDF, and saves it to the requested output path. Main prints a ready marker,
 * then loops: TryReadLine waits up to 30 seconds per request, the request fields drive
 * StampControl loading and StampRenderer2 drawing, and a status line follows each request read.
 * The loop ends when a read times out or returns an empty or null line. One StampControl and one
 * Documents collection are shared by every request.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Mirilix.Utilities.JSON;
using Mirilix.Core.Utilities.Text;
using DradeZa;
using static DradeZa.DocumentInfo;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace Mirilix.Stamp
{
    public class Program
    {
        private static void DoRegistration()
        {
        }

        [STAThread]
        public static void Main(string[] args)
        {
            // Created on the first request and reused for every later one.
            StampControl stamp = null;
            DradeZa.Dependencies.WinPDFFactoryBase.Create(true);
            DoRegistration();
            Mirilix.Core.Utilities.Redline.PreferenceCan.Initialize();

            Documents docs = new Documents(null);

            Console.WriteLine("stamp.processor.ready");
            while (true)
            {
                // Stays -1 when LoadFromFile returns false, becomes 0 if anything throws, and 1
                // only after the PDF is saved.
                int returnCode = -1;
                try
                {
                    string json;
                    // A timeout or an empty line ends the loop and so the process.
                    if (!TryReadLine(30000, out json))
                        break;
                    JSONObject obj = JSONObject.ParseJSON(json);
                    // A value that is not a JSON string makes this cast throw, which is reported
                    // as code 0.
                    string brxfile = ((JSONString)obj["brxfile"]).Value;
                    string outputfile = ((JSONString)obj["outputfile"]).Value;
                    string filename = ((JSONString)obj["filename"]).Value;
                    string pathname = ((JSONString)obj["pathname"]).Value;
                    string username = ((JSONString)obj["username"]).Value;
                    var custom = new Dictionary<string, string>();
                    JSONBase customObj;
                    // The custom object is optional; each of its values must be a string.
                    if (obj.TryGetObject("custom", out customObj) && customObj is JSONObject)
                    {
                        JSONObject customJson = customObj as JSONObject;
                        foreach (string key in customJson)
                            custom.Add(key, ((JSONString)customJson[key]).Value);
                    }
                    if (stamp == null)
                        stamp = new StampControl(true);

                    if (stamp.LoadFromFile(brxfile))
                    {
                        // The stamp's pixel size is divided by 72 when the page is inserted, so a
                        // 144 by 72 stamp gives a page of 2 by 1.
                        SizeF defLoc = new SizeF((float)stamp.StampProperties.WidthInPixels, (float)stamp.StampProperties.HeightInPixels);
                        Document doc = docs.CreateNewDocument();

                        doc.TransactionStart("*");

                        doc.DocCatalog.Pages.Insert(0, defLoc.Width / 72f, defLoc.Height / 72f, 1, Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);
                        Page targetPage = doc.DocCatalog.Pages[0];
                        targetPage.Annotations.Load(false, true);
                        PDFContentBuilder builder = new PDFContentBuilder();
                        try
                        {
                            // The translater fields are static, so the finally block clears them
                            // to keep one request's values out of the next.
                            if (custom.Count > 0)
                                DynamicTextTranslater.SetCustomFields(custom);
                            DynamicTextTranslater.SetUserOverride(username);
                            StampRenderer2.Render(stamp, doc, targetPage, builder, filename, pathname);
                        }
                        finally
                        {
                            DynamicTextTranslater.ClearCustomFields();
                            DynamicTextTranslater.ClearUserOverride();
                        }

                        // The builder holds only what StampRenderer2 drew, so this must come after
                        // rendering.
                        targetPage.SetContentStream(builder);
                        doc.DocumentInfo.SetInfo(DocumentInfoStandardEnu.Author, stamp.StampProperties.Author);
                        doc.DocumentInfo.SetInfo(DocumentInfoStandardEnu.Title, stamp.StampProperties.Name);
                        doc.DocumentInfo.SetCustomInfo("Opacity", ((float)stamp.StampProperties.Opacity).ToString(PDFUtil.NFI));
                        doc.DocumentInfo.SetCustomInfo("Rotation", ((float)stamp.StampProperties.Rotation).ToString(PDFUtil.NFI));
                        // Blend mode is stored by its enum name rather than its number.
                        doc.DocumentInfo.SetCustomInfo("BlendMode", Enum.GetName(typeof(Core.Utilities.GraphicsUtil.BlendModeEnum), stamp.StampProperties.BlendMode));

                        doc.TransactionEnd();
                        doc.SaveAs(outputfile, Document.SaveTypeEnum.Publish, -1);
                        docs.Close(doc, false, false, false);
                        returnCode = 1;
                    }
                }
                catch
                {
                    returnCode = 0;
                }
                // The caller matches this prefix to read the result code for the request just
                // handled.
                Console.WriteLine("stamp.processor.code|" + returnCode);
            }
        }

        /// <summary>
        /// Runs Console.ReadLine through a delegate and waits up to pTimeout milliseconds. If the
        /// read has not finished, it returns false with a null value. A finished read that is null
        /// or empty also returns false.
        /// </summary>
        private static bool TryReadLine(int pTimeout, out String pValue)
        {
            HandlerRetString r = new HandlerRetString(Console.ReadLine);
            IAsyncResult res = r.BeginInvoke(null, null);
            res.AsyncWaitHandle.WaitOne(pTimeout);
            if (res.IsCompleted)
            {
                pValue = r.EndInvoke(res);
                return !String.IsNullOrEmpty(pValue);
            }
            else
            {
                pValue = null;
                return false;
            }
        }
    }
}
