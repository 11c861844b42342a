// The rest of PDFXFAFactory beside the rich-text host's option flags in PDFXFAFactory.cs: its
// constructor, IPDFXFAFactory.MeasureString and the host's document members. PDFXFAForm hands this
// factory to the XFA library, which measures text through it.
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.PDFTypes;

namespace DradeZa.Forms.XFA
{
    internal partial class PDFXFAFactory
    {
        private readonly PDFXFAFActoryRichTextHost m_oHost;

        internal PDFXFAFactory(Document pDoc, PDFXFAForm pForm)
        {
            m_oHost = new PDFXFAFActoryRichTextHost(pDoc, pForm);
        }

        /// <summary>
        /// Size of the rich text (XHTML body), laid out with pDefaultStyle and wrapped only at its
        /// own line returns.
        /// </summary>
        public BBSizeF MeasureString(string pRichText, string pDefaultStyle)
        {
            var richText = new PDFXFARichText(m_oHost, pRichText ?? string.Empty, pDefaultStyle ?? string.Empty, true);
            var renderer = new DeviceRTRenderer(richText, ARTRenderer.DisplayModeEnu.XFAField);
            return renderer.GetPreferredSizeForXFA(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
        }

        private partial class PDFXFAFActoryRichTextHost
        {
            private readonly Document m_oDoc;
            private readonly PDFXFAForm m_oForm;
            private List<PDFFont> m_oFonts;

            internal PDFXFAFActoryRichTextHost(Document pDoc, PDFXFAForm pForm)
            {
                m_oDoc = pDoc;
                m_oForm = pForm;
            }

            /// <summary>
            /// The form's default-resource fonts, loaded on first use.
            /// </summary>
            public List<PDFFont> Fonts
            {
                get
                {
                    if (m_oFonts == null)
                    {
                        m_oFonts = new List<PDFFont>();
                        foreach (KeyValuePair<string, PDFObject> resource in m_oForm.GetAllFontResources())
                        {
                            m_oFonts.Add(Document.FontCatalog.Load(Document.DocCatalog, null, resource.Value.PDFXRefPtr, resource.Key, false, false));
                        }
                    }

                    return m_oFonts;
                }
            }

            public Document Document { get { return m_oDoc; } }

            /// <summary>
            /// Measuring is not tied to a page; the first page stands for the document.
            /// </summary>
            public Page Page { get { return Document.DocCatalog.Pages.Count > 0 ? Document.DocCatalog.Pages[0] : null; } }

            /// <summary>
            /// Measured text has no widget border.
            /// </summary>
            public float BorderWidth { get { return 0.0f; } }
        }
    }
}
