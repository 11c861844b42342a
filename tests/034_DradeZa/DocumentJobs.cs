using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Outlines;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Core.Graphics;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    // The engine's jobs as the program joins them: its start sets the utilities and PDF factories,
    // Documents opens a file into a Document, and pages, markups, rendering and saving go through it.
    public class DocumentJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));
        private readonly Documents m_oDocuments;

        public DocumentJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
            m_oDocuments = new Documents();
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        // A one-page PDF written by hand: a red rectangle in the content and one square markup.
        // pShift moves every object after the cross-reference table was counted, as a damaged
        // file's stale offsets do.
        private string WriteSample(int pShift = 0)
        {
            return WriteFile("sample.pdf", new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R /Annots [5 0 R] >>",
                "<< /Length 26 >>\nstream\n1 0 0 rg 10 10 50 30 re f\nendstream",
                "<< /Type /Annot /Subtype /Square /Rect [100 20 180 80] /Contents (first note) /C [0 0 1] >>",
            }, pShift);
        }

        private string WriteFile(string pName, string[] pObjects, int pShift = 0, string pTrailer = "")
        {
            return SamplePdf.Write(Path.Combine(m_sDir, pName), pObjects, pShift, pTrailer);
        }

        private Document Open(string pPath)
        {
            Document doc = m_oDocuments.Open(pPath, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            return doc;
        }

        [Fact]
        public void OpensAFileAndWalksItsPagesAndMarkups()
        {
            Document doc = Open(WriteSample());

            Assert.Equal(1, doc.Pages.Count);
            Page page = doc.Pages[0];
            Assert.Equal(200f, page.Width);
            Assert.Equal(100f, page.Height);

            page.Annotations.Load(false, true);
            Assert.Equal(1, page.Annotations.Count);
            Annotation square = page.Annotations[0];
            Assert.IsType<AnnotationSquare>(square);
            Assert.Equal("first note", square.Contents);
            Assert.Equal(new BBRectangleF(100, 20, 80, 60), square.Rect);
        }

        [Fact]
        public void AScreenRebuildFlagGivenAtTheStartComesBackWhenTheTransactionIsUndone()
        {
            Document doc = Open(WriteSample());

            doc.TransactionStart("reset form", DocTransRebuildEnum.Markup | DocTransRebuildEnum.Layer);
            DocTransRebuildEnum rebuild = doc.TransactionCancel(true);

            Assert.Equal(DocTransRebuildEnum.Markup | DocTransRebuildEnum.Layer, rebuild);
            Assert.False(rebuild.HasFlag(DocTransRebuildEnum.security));
        }

        // On a page with a user unit, a new size is read back at the size given.
        [Fact]
        public void APageWithAUserUnitIsResizedToTheGivenSize()
        {
            Document doc = Open(WriteFile("userunit.pdf", new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 300] /UserUnit 2 >>",
            }));
            Page page = doc.Pages[0];

            page.Resize(new BBRectangleF(0, 0, 400, 400));

            Assert.Equal(400f, page.Width);
            Assert.Equal(400f, page.MediaBox.Width);
        }

        [Fact]
        public void AFileWhoseCrossReferenceOffsetsAreStaleIsStillRead()
        {
            Document doc = Open(WriteSample(7));

            Page page = doc.Pages[0];
            page.Annotations.Load(false, true);
            Assert.Equal(200f, page.Width);
            Assert.Equal("first note", page.Annotations[0].Contents);
        }

        private static readonly byte[] Padding =
        {
            0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
            0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A,
        };

        private static byte[] RC4(byte[] pKey, byte[] pData)
        {
            var box = new byte[256];
            for (int i = 0; i < 256; i++) box[i] = (byte)i;
            for (int i = 0, j = 0; i < 256; i++)
            {
                j = (j + box[i] + pKey[i % pKey.Length]) & 255;
                (box[i], box[j]) = (box[j], box[i]);
            }
            var output = new byte[pData.Length];
            for (int n = 0, i = 0, j = 0; n < pData.Length; n++)
            {
                i = (i + 1) & 255;
                j = (j + box[i]) & 255;
                (box[i], box[j]) = (box[j], box[i]);
                output[n] = (byte)(pData[n] ^ box[(box[i] + box[j]) & 255]);
            }
            return output;
        }

        private static string Hex(byte[] pBytes) => "<" + BitConverter.ToString(pBytes).Replace("-", "") + ">";

        // A copy of the sample under the standard security handler, revision 2 (40-bit RC4), with
        // the owner password "owner" (PDF 32000-1, 7.6.3): strings and streams are encrypted with a
        // key made from the password and the object number.
        private string WriteEncrypted(string pUserPassword)
        {
            var md5 = System.Security.Cryptography.MD5.Create();
            Func<string, byte[]> pad = password => Encoding.ASCII.GetBytes(password).Concat(Padding).Take(32).ToArray();
            byte[] id = Encoding.ASCII.GetBytes("0123456789abcdef");
            byte[] o = RC4(md5.ComputeHash(pad("owner")).Take(5).ToArray(), pad(pUserPassword));
            int permissions = -4;
            byte[] key = md5.ComputeHash(pad(pUserPassword).Concat(o).Concat(BitConverter.GetBytes(permissions)).Concat(id).ToArray()).Take(5).ToArray();
            byte[] u = RC4(key, Padding);
            var latin1 = Encoding.GetEncoding("iso-8859-1");
            Func<int, string, string> encrypt = (number, text) =>
                latin1.GetString(RC4(md5.ComputeHash(key.Concat(new byte[] { (byte)number, 0, 0, 0, 0 }).ToArray()).Take(10).ToArray(), Encoding.ASCII.GetBytes(text)));

            string content = encrypt(4, "1 0 0 rg 10 10 50 30 re f");
            return WriteFile("encrypted.pdf", new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R /Annots [5 0 R] >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /Annot /Subtype /Square /Rect [100 20 180 80] /Contents " + Hex(latin1.GetBytes(encrypt(5, "first note"))) + " >>",
                "<< /Filter /Standard /V 1 /R 2 /O " + Hex(o) + " /U " + Hex(u) + " /P " + permissions + " >>",
            }, 0, " /Encrypt 6 0 R /ID [" + Hex(id) + " " + Hex(id) + "]");
        }

        // A page whose one square markup has pContents (UTF-16BE with its BOM) under the standard security handler,
        // revision 4 (128-bit AES, AESV2), with no user password: each string is the 16-byte IV and the ciphertext.
        private string WriteAesEncrypted(string pContents)
        {
            var md5 = System.Security.Cryptography.MD5.Create();
            byte[] id = Encoding.ASCII.GetBytes("0123456789abcdef");
            byte[] o = Padding;
            int permissions = -4;
            byte[] key = md5.ComputeHash(Padding.Concat(o).Concat(BitConverter.GetBytes(permissions)).Concat(id).ToArray());
            for (int i = 0; i < 50; i++)
                key = md5.ComputeHash(key);
            byte[] u = md5.ComputeHash(Padding.Concat(id).ToArray());
            for (int i = 0; i < 20; i++)
                u = RC4(key.Select(b => (byte)(b ^ i)).ToArray(), u);
            u = u.Concat(Padding.Take(16)).ToArray();

            byte[] text = new byte[] { 0xFE, 0xFF }.Concat(Encoding.BigEndianUnicode.GetBytes(pContents)).ToArray();
            byte[] iv = new byte[16];
            using (var aes = System.Security.Cryptography.Aes.Create())
            using (System.Security.Cryptography.ICryptoTransform encryptor = aes.CreateEncryptor(md5.ComputeHash(key.Concat(new byte[] { 4, 0, 0, 0, 0 }).Concat(Encoding.ASCII.GetBytes("sAlT")).ToArray()), iv))
            {
                byte[] contents = iv.Concat(encryptor.TransformFinalBlock(text, 0, text.Length)).ToArray();
                return WriteFile("aes.pdf", new[]
                {
                    "<< /Type /Catalog /Pages 2 0 R >>",
                    "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                    "<< /Type /Annot /Subtype /Square /Rect [100 20 180 80] /Contents " + Hex(contents) + " >>",
                    "<< /Filter /Standard /V 4 /R 4 /Length 128 /CF << /StdCF << /CFM /AESV2 /Length 16 /AuthEvent /DocOpen >> >> /StmF /StdCF /StrF /StdCF"
                        + " /O " + Hex(o) + " /U " + Hex(u) + " /P " + permissions + " >>",
                }, 0, " /Encrypt 5 0 R /ID [" + Hex(id) + " " + Hex(id) + "]");
            }
        }

        // As the render service does: load the page, parse its content, and take its draw info.
        private static PageDrawInfo LoadDrawInfo(Page pPage, IImageCache pImageCache = null)
        {
            pPage.LoadPage(-1);
            var content = new PDFContent(pImageCache);
            Assert.True(new PDFContentParse(pPage.PageContentStream).ParsePage(content, null, pPage.CropBox, CancellationToken.None));
            return pPage.GetPageDrawInfo(content);
        }

        // Draws the 200x100 page onto the active graphics factory's surface.
        private static Bitmap Draw(PageDrawInfo pInfo, DrawParams pDrawParams = null)
        {
            IRenderSurface surface = PDFFactory.Worker.GetActiveGraphicsFactory().CreateRenderSurface(200, 100);
            using (APDFGraphics g = APDFGraphics.FromImage(surface))
            {
                Assert.True(pInfo.Draw(g, BBRectangleF.Empty, CancellationToken.None, -1, 1f, 1f, pDrawParams));
            }
            return ((PDFBitmapGDI)surface).Bitmap;
        }

        private void AssertDecrypted(Document pDocument)
        {
            Page page = pDocument.Pages[0];
            page.Annotations.Load(false, true);
            Assert.Equal("first note", page.Annotations[0].Contents);
            Bitmap bitmap = Draw(LoadDrawInfo(page), new DrawParams { DrawAnnotations = false });
            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(30, 75).ToArgb());
        }

        [Fact]
        public void AnEncryptedFileWithNoUserPasswordOpensAndItsStringsAndStreamsAreDecrypted()
        {
            AssertDecrypted(Open(WriteEncrypted("")));
        }

        [Fact]
        public void AnAesStringWhoseLastByteIsZeroIsDecryptedWhole()
        {
            // "Ā" (U+0100) ends in the byte 00.
            Page page = Open(WriteAesEncrypted("Ā")).Pages[0];

            page.Annotations.Load(false, true);
            Assert.Equal("Ā", page.Annotations[0].Contents);
        }

        [Fact]
        public void AFileWithAUserPasswordOpensOnlyWhenThePromptAnswersIt()
        {
            string path = WriteEncrypted("user");
            Assert.Null(m_oDocuments.Open(path, true, out Documents.DocumentOpenResultEnu refused));
            Assert.Equal(Documents.DocumentOpenResultEnu.PasswordFailure, refused);

            // As the program's prompt does: a wrong password is refused, the right one opens it.
            m_oDocuments.OnPromptPassword += (doc, e) =>
            {
                Assert.False(doc.Authenticate("wrong"));
                e.CancelLoad = !doc.Authenticate("user");
            };
            AssertDecrypted(Open(path));
        }

        // A PDF 1.5 file whose last section is a cross-reference stream with no %%EOF after it.
        [Fact]
        public void AFileEndingInACrossReferenceStreamWithoutAnEndMarkOpens()
        {
            var pdf = new StringBuilder("%PDF-1.5\n%" + new string('x', 1200) + "\n");
            var offsets = new List<int>();
            foreach (string obj in new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            })
            {
                offsets.Add(pdf.Length);
                pdf.Append(offsets.Count).Append(" 0 obj\n").Append(obj).Append("\nendobj\n");
            }
            int xref = pdf.Length + 30;
            pdf.Append(("startxref\n" + xref + "\n%%EOF\n").PadRight(30));
            offsets.Add(xref);
            string rows = "\0\0\0\xff" + string.Concat(offsets.Select(o => "\x01" + (char)(o >> 8) + (char)(o & 0xff) + "\0"));
            pdf.Append("4 0 obj\n<< /Type /XRef /Size 5 /Root 1 0 R /W [1 2 1] /Length 20 >>\nstream\n").Append(rows).Append("\nendstream\nendobj\n");
            string path = Path.Combine(m_sDir, "xrefstream.pdf");
            File.WriteAllBytes(path, Encoding.GetEncoding("iso-8859-1").GetBytes(pdf.ToString()));

            Document doc = null;
            Assert.True(Task.Run(() => doc = Open(path)).Wait(5000));
            Assert.Equal(1, doc.Pages.Count);
        }

        [Fact]
        public void AMissingFileIsReportedAndNoDocumentOpens()
        {
            Document doc = m_oDocuments.Open(Path.Combine(m_sDir, "none.pdf"), true, out Documents.DocumentOpenResultEnu result);

            Assert.Null(doc);
            Assert.Equal(Documents.DocumentOpenResultEnu.FileNotFound, result);
        }

        [Fact]
        public void AnAddedMarkupIsSavedToANewFileAndReadBack()
        {
            Document doc = Open(WriteSample());
            Page page = doc.Pages[0];
            Annotation circle = page.Annotations.Add(AnnotationTypeEnu.Circle, "<< /Subtype /Circle /Rect [20 50 60 80] /Contents (second note) /C [0 1 0] >>");
            Assert.IsType<AnnotationCircle>(circle);

            string saved = Path.Combine(m_sDir, "saved.pdf");
            Assert.True(doc.SaveAs(saved, Document.SaveTypeEnum.Publish, -1));

            Page reread = Open(saved).Pages[0];
            reread.Annotations.Load(false, true);
            Assert.Equal(2, reread.Annotations.Count);
            Assert.Equal("first note", reread.Annotations[0].Contents);
            Assert.Equal("second note", reread.Annotations[1].Contents);
            Assert.Equal(new BBRectangleF(20, 50, 40, 30), reread.Annotations[1].Rect);
        }

        /// <summary>
        /// A rebuilt stamp with a 2-point border strokes its border path in the saved appearance,
        /// with no zero bytes after the path.
        /// </summary>
        [Fact]
        public void ARebuiltStampWithABorderWritesOnlyItsBorderPath()
        {
            const string face = "0 0 1 rg 0 0 60 60 re f";
            Document doc = Open(WriteFile("stamp.pdf", new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Stamp /Rect [20 20 80 80] /C [1 0 0] /BS << /W 2 >> /AP << /N 5 0 R >> >>",
                "<< /Type /XObject /Subtype /Form /BBox [0 0 60 60] /Length " + face.Length + " >>\nstream\n" + face + "\nendstream",
            }));
            Page page = doc.Pages[0];
            page.Annotations.Load(false, true);
            page.Annotations[0].Rebuild();

            string saved = Path.Combine(m_sDir, "saved.pdf");
            Assert.True(doc.SaveAs(saved, Document.SaveTypeEnum.Publish, -1));

            string text = File.ReadAllText(saved);
            Assert.Contains("1 1 58 58 re S", text);
            Assert.DoesNotContain("\0", text);
        }

        [Fact]
        public void ADeletedMarkupIsGoneFromTheSavedFile()
        {
            Document doc = Open(WriteSample());
            Page page = doc.Pages[0];
            page.Annotations.Load(false, true);
            Assert.True(page.Annotations.Delete(page.Annotations[0]));

            string saved = Path.Combine(m_sDir, "deleted.pdf");
            Assert.True(doc.SaveAs(saved, Document.SaveTypeEnum.Publish, -1));

            Page reread = Open(saved).Pages[0];
            reread.Annotations.Load(false, true);
            Assert.Equal(0, reread.Annotations.Count);
            Assert.DoesNotContain("/Square", File.ReadAllText(saved));
        }

        [Fact]
        public void ADeletedFlagIsGoneFromTheSavedFileWhenTheFlagArrayHoldsANull()
        {
            Document doc = Open(WriteFile("flags.pdf", new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /BSIFlags [null 4 0 R 5 0 R] >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Flag /Title (keep) >>",
                "<< /Type /Flag /Title (delete) >>",
            }));
            Assert.Equal("delete", doc.DocCatalog.Flags[1].Title);
            Assert.True(doc.DocCatalog.Flags.Delete(doc.DocCatalog.Flags[1], false));

            string saved = Path.Combine(m_sDir, "flags-saved.pdf");
            Assert.True(doc.SaveAs(saved, Document.SaveTypeEnum.Publish, -1));

            Assert.Equal(new[] { "keep" }, Open(saved).DocCatalog.Flags.Select(f => f.Title));
        }

        // A one-page file whose page has the one markup pAnnot, its markups loaded.
        private Page OpenMarkupPage(string pAnnot)
        {
            Page page = Open(WriteFile("markup.pdf", new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                pAnnot,
            })).Pages[0];
            page.Annotations.Load(false, true);
            return page;
        }

        [Fact]
        public void ASquareWhoseBorderArrayHasNoWidthIsLoaded()
        {
            Page page = OpenMarkupPage("<< /Type /Annot /Subtype /Square /Rect [10 10 50 50] /Contents (square) /Border [0 0] >>");

            Assert.Equal(1, page.Annotations.Count);
            Assert.IsType<AnnotationSquare>(page.Annotations[0]);
            Assert.Equal("square", page.Annotations[0].Contents);
        }

        [Fact]
        public void ASoundMarkupIsLoadedAsASound()
        {
            Page page = OpenMarkupPage("<< /Type /Annot /Subtype /Sound /Rect [10 10 30 30] /Contents (sound) >>");

            Assert.Equal(1, page.Annotations.Count);
            Assert.IsType<AnnotationSound>(page.Annotations[0]);
            Assert.Equal("sound", page.Annotations[0].Contents);
        }

        [Fact]
        public void APolylineWithOneLineEndingStartsWithItAndEndsPlain()
        {
            Page page = OpenMarkupPage("<< /Type /Annot /Subtype /PolyLine /Rect [0 0 100 100] /Vertices [10 10 90 90] /LE [/OpenArrow] >>");

            AnnotationPolyline polyline = Assert.IsType<AnnotationPolyline>(Assert.Single(page.Annotations));
            Assert.Equal(LineEndEnum.OpenArrow, polyline.StartLine);
            Assert.Equal(LineEndEnum.None, polyline.EndLine);
        }

        // Job: the destinations panel deletes a name that the file keeps in the catalog's older
        // Dests dictionary, while its Names dictionary holds other trees but no Dests tree.
        [Fact]
        public void ALegacyNamedDestinationIsDeletedWhenTheNamesHaveNoDestsTree()
        {
            Document doc = Open(WriteFile("dests.pdf", new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /Names << /JavaScript 4 0 R >> /Dests << /a [3 0 R /Fit] >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Names [] >>",
            }));
            Assert.True(doc.DocCatalog.NamedDestinationExists("a"));

            doc.DocCatalog.DeleteNamedDestinations(new HashSet<string> { "a" });

            Assert.False(doc.DocCatalog.NamedDestinationExists("a"));
        }

        // Job: the file properties dialog removes a custom property whose name is not ASCII.
        [Fact]
        public void ACustomPropertyWithANonAsciiNameIsRemoved()
        {
            Document doc = Open(WriteSample());
            doc.DocumentInfo.SetCustomInfo("Prüfer", "x");
            Assert.Equal("x", doc.DocumentInfo.GetCustomInfo()["Prüfer"]);

            doc.DocumentInfo.RemoveCustomInfo("Prüfer");

            Assert.False(doc.DocumentInfo.GetCustomInfo().ContainsKey("Prüfer"));
        }

        // Job: a status colour chosen in the status manager is saved and read back as chosen.
        [Fact]
        public void AStatusColourIsReadBackAsSavedFromTheSavedFile()
        {
            Document doc = Open(WriteSample());
            doc.DocCatalog.CreateBSIStatus().AddProperties("Review", "Accepted").Color = BBColor.FromArgb(5, 6, 12);

            string saved = Path.Combine(m_sDir, "status.pdf");
            Assert.True(doc.SaveAs(saved, Document.SaveTypeEnum.Publish, -1));

            BBColor color = Open(saved).DocCatalog.BSIStatus.GetProperties("Review", "Accepted").Color.Value;
            Assert.Equal(new[] { 5, 6, 12 }, new int[] { color.R, color.G, color.B });
        }

        private static void CollectItems(Outline pOutline, List<OutlineItem> pItems)
        {
            for (OutlineItem item = pOutline.First; item != null; item = item.Next)
            {
                pItems.Add(item);
                CollectItems(item, pItems);
            }
        }

        // Job: clicking a bookmark goes to its page. Each of the 21 outline items of libtasn1.pdf
        // names a destination in the Dests tree and resolves to a page, in reading order; "3
        // Utilities" names (Utilities), in a leaf whose names run from (Utilities) to
        // (asn1_create_element) in byte order, and goes to the chapter's first page (index 7,
        // printed page 5, as "1 Introduction" is index 3, printed page 1).
        [Fact]
        public void EachBookmarkGoesToItsPage()
        {
            Document doc = Open(SamplePdf.WriteEmbedded(m_sDir, "libtasn1.pdf"));
            var items = new List<OutlineItem>();
            CollectItems(doc.DocCatalog.Outline, items);
            Assert.Equal(21, items.Count);

            var pages = new Dictionary<string, int>();
            int previous = 0;
            foreach (OutlineItem item in items)
            {
                Destination dest = Assert.IsType<ActionGoTo>(item.Action).Destination;
                Assert.True(dest?.Page != null, item.Title);
                Assert.InRange(dest.Page.Index, previous, 35);
                previous = dest.Page.Index;
                pages[item.Title] = previous;
            }
            Assert.Equal(3, pages["1 Introduction"]);
            Assert.Equal(7, pages["3 Utilities"]);
        }

        // The action of the one bookmark of a one-page file, whose action dictionary is pAction.
        private AAction OpenBookmarkAction(string pAction)
        {
            Document doc = Open(WriteFile("bookmark.pdf", new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /Outlines 4 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Outlines /First 5 0 R /Last 5 0 R /Count 1 >>",
                "<< /Title (Send) /Parent 4 0 R /A " + pAction + " >>",
            }));
            return doc.DocCatalog.Outline.First.Action;
        }

        // Job: the actions dialog reads a bookmark's submit action; its Flags written as a string are no flags.
        [Fact]
        public void ASubmitActionWhoseFlagsAreNotANumberHasNoFlags()
        {
            AAction action = OpenBookmarkAction("<< /S /SubmitForm /F (http://example.com/submit) /Flags (4) >>");

            ActionSubmitForm submit = Assert.IsType<ActionSubmitForm>(action);
            Assert.Equal(-1, submit.GetFlags());
        }

        // Job: the actions dialog shows the named destination of a bookmark that opens another
        // file, before that file is opened.
        [Fact]
        public void ARemoteGoToActionGivesItsNamedDestinationWithoutTheRemoteDocument()
        {
            AAction action = OpenBookmarkAction("<< /S /GoToR /F (other.pdf) /D (Chapter1) >>");

            ActionGoToR goToR = Assert.IsType<ActionGoToR>(action);
            Assert.True(goToR.TryGetNamedDestination(null, out string name));
            Assert.Equal("Chapter1", name);
        }

        // Job: a one-page document inserted into libtasn1.pdf after its first page (the bookmarks'
        // destinations are rebuilt on the way) gives 36 + 1 pages, saved and read back.
        [Fact]
        public void ADocumentIsInsertedIntoAFileWithNamedDestinationsAndSaved()
        {
            Document doc = Open(SamplePdf.WriteEmbedded(m_sDir, "libtasn1.pdf"));
            Assert.True(doc.Pages.Insert(1, Open(WriteSample()), false, false, false, false, false));
            Assert.Equal(37, doc.Pages.Count);

            string saved = Path.Combine(m_sDir, "inserted.pdf");
            Assert.True(doc.SaveAs(saved, Document.SaveTypeEnum.Publish, -1));
            Document reread = Open(saved);
            Assert.Equal(37, reread.Pages.Count);
            Assert.Equal(200f, reread.Pages[1].Width);
        }

        [Fact]
        public void APageIsRenderedToABitmap()
        {
            Page page = Open(WriteSample()).Pages[0];
            Bitmap bitmap = Draw(LoadDrawInfo(page), new DrawParams { DrawAnnotations = false });

            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bitmap.GetPixel(30, 75).ToArgb());    // inside the rectangle (y flipped)
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(150, 20).ToArgb());                     // the cleared page
        }

        [Fact]
        public void AnImageOnThePageIsDecodedAndDrawn()
        {
            // A 2x2 RGB image (green, green / green, green) drawn over 40x40 points at (140, 30).
            string pixels = "\x00\xFF\x00\x00\xFF\x00\x00\xFF\x00\x00\xFF\x00";
            string content = "q 40 0 0 40 140 30 cm /Im1 Do Q";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R /Resources << /XObject << /Im1 5 0 R >> >> >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /XObject /Subtype /Image /Width 2 /Height 2 /ColorSpace /DeviceRGB /BitsPerComponent 8 /Length 12 >>\nstream\n" + pixels + "\nendstream",
            };
            Page page = Open(WriteFile("image.pdf", objects)).Pages[0];
            // Images are drawn through an image cache.
            Bitmap bitmap = Draw(LoadDrawInfo(page, new CoreImageCache()), new DrawParams { DrawAnnotations = false });

            Assert.Equal(Color.FromArgb(255, 0, 255, 0).ToArgb(), bitmap.GetPixel(160, 50).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(120, 50).ToArgb());
        }

        [Fact]
        public void AMarkupIsRenderedOverThePage()
        {
            Page page = Open(WriteSample()).Pages[0];
            PageDrawInfo info = LoadDrawInfo(page);
            page.Annotations.Load(false, true);
            IPDFGraphicsFactory factory = PDFFactory.Worker.GetActiveGraphicsFactory();
            // As the render service does for a markup without an appearance stream.
            Annotation square = page.Annotations[0];
            var renderer = new DradeZa.Annotations.DrawInfo.NoApStreamRender(square.GetNoApStreamRenderer(factory, null, null));
            info.AnnotationsDrawInfo = new PageAnnotationsDrawInfo
            {
                AnnotationsToDraw = new System.Collections.Generic.List<DradeZa.Annotations.DrawInfo.AnnotationDrawInfo> { square.GetAnnotationDrawInfo(info, factory, renderer) },
                PopupsToDraw = new System.Collections.Generic.List<DradeZa.Annotations.DrawInfo.AnnotationDrawInfo>(),
            };

            Bitmap bitmap = Draw(info);
            Assert.Equal(Color.FromArgb(255, 0, 0, 255).ToArgb(), bitmap.GetPixel(100, 50).ToArgb());   // the square's left border (blue)
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(140, 50).ToArgb());                      // no fill inside it
        }

        // A page with one image markup, saved mirrored left to right and without an appearance
        // stream: a 2x1 RGB image (red, blue) over x 40 to 80.
        private string WriteImageMarkup()
        {
            string pixels = "\xFF\x00\x00\x00\x00\xFF";
            return WriteFile("mirrored.pdf", new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Contents 4 0 R /Annots [5 0 R] >>",
                "<< /Length 3 >>\nstream\nq Q\nendstream",
                "<< /Type /Annot /Subtype /Square /IT /SquareImage /Rect [40 30 80 70] /BS << /W 0 >> /MirrorHorizontal true /Image 6 0 R >>",
                "<< /Type /XObject /Subtype /Image /Width 2 /Height 1 /ColorSpace /DeviceRGB /BitsPerComponent 8 /Length 6 >>\nstream\n" + pixels + "\nendstream",
            });
        }

        // The mirrored image markup is drawn mirrored without an appearance stream too, as its
        // appearance stream draws it.
        [Fact]
        public void AMirroredImageMarkupIsDrawnMirroredWithoutAnAppearanceStream()
        {
            Page page = Open(WriteImageMarkup()).Pages[0];
            PageDrawInfo info = LoadDrawInfo(page);
            page.Annotations.Load(false, true);
            IPDFGraphicsFactory factory = PDFFactory.Worker.GetActiveGraphicsFactory();
            Annotation image = page.Annotations[0];
            var renderer = new DradeZa.Annotations.DrawInfo.NoApStreamRender(image.GetNoApStreamRenderer(factory, new CoreImageCache(), null));
            info.AnnotationsDrawInfo = new PageAnnotationsDrawInfo
            {
                AnnotationsToDraw = new System.Collections.Generic.List<DradeZa.Annotations.DrawInfo.AnnotationDrawInfo> { image.GetAnnotationDrawInfo(info, factory, renderer) },
                PopupsToDraw = new System.Collections.Generic.List<DradeZa.Annotations.DrawInfo.AnnotationDrawInfo>(),
            };

            Bitmap bitmap = Draw(info);
            Color left = bitmap.GetPixel(45, 50);
            Color right = bitmap.GetPixel(75, 50);
            Assert.True(left.B > left.R, "left " + left);
            Assert.True(right.R > right.B, "right " + right);
        }

        // The page draws the image markup without an appearance stream along with its markups.
        [Fact]
        public void APageDrawsAnImageMarkupWithoutAnAppearanceStream()
        {
            Page page = Open(WriteImageMarkup()).Pages[0];
            IRenderSurface surface = PDFFactory.Worker.GetActiveGraphicsFactory().CreateRenderSurface(200, 100);
            using (APDFGraphics g = APDFGraphics.FromImage(surface))
            {
                Assert.True(page.DrawAnnotations(g, BBRectangleF.Empty, 1f, 1f));
            }
            Assert.Equal(255, ((PDFBitmapGDI)surface).Bitmap.GetPixel(45, 50).A);
        }

        // The arc markup's hit tester is built without a matrix too, on the points as given.
        [Fact]
        public void AnArcHitTesterIsBuiltWithoutAMatrix()
        {
            using (IHitTester arc = WinHitTestFactory.CreateArcHitTester(new BBPointF(50, 50), 40, 40, 2, 2, 0, 90, false, null))
            {
                Assert.True(arc.HitTest(new BBPointF(60, 60)));
                Assert.False(arc.HitTest(new BBPointF(40, 40)));
            }
        }

        [Fact]
        public void ClosingADocumentDeletesItsTempFolder()
        {
            Document doc = Open(WriteSample());
            string folder = doc.GetTempFolder(true);
            Assert.True(Directory.Exists(folder));

            m_oDocuments.Close(doc);

            Assert.False(Directory.Exists(folder));
        }

        // In facing pages from the first page on, the second page stands beside the first, right
        // of the wider left column, and not over it.
        [Fact]
        public void FacingPagesPutTheSecondPageInTheRightColumn()
        {
            Document doc = Open(WriteFile("facing.pdf", new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 100 100] >>",
            }));
            var layout = DradeZa.PageLayoutEnum.FacingPagesFirstPageOnRight;
            doc.Pages.GetSummedSize(doc.Pages[0], 10f, 1f, layout, 0);

            var first = doc.Pages.GetPageOffset(doc.Pages[0], 10f, 1f, layout, 0);
            var second = doc.Pages.GetPageOffset(doc.Pages[1], 10f, 1f, layout, 0);

            Assert.Equal(first.Y, second.Y);
            Assert.True(second.X >= first.X + 200f, "second page at " + second.X);
        }

        // After a rebuild the page tree's count is taken again from its kids.
        [Fact]
        public void APageDeletedAfterARebuildLeavesTheSavedTreeCountingTheOtherPage()
        {
            Document doc = Open(WriteFile("twopages.pdf", new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            }));
            doc.Rebuild();

            doc.Pages[1].Delete(false);

            string saved = Path.Combine(m_sDir, "onepage.pdf");
            Assert.True(doc.SaveAs(saved, Document.SaveTypeEnum.Publish, -1));
            Assert.Contains("/Kids[3 0 R]/Count 1>>", File.ReadAllText(saved));
        }
    }
}
