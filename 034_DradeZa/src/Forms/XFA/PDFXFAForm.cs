// The XFA form of a document: FormFactory creates it for an AcroForm dictionary with an XFA entry,
// and the XFA field classes of this folder work through it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Mirilix.Core.XFA;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.Interfaces;
using DradeZa.Fonts.RichText.XFA;
using DradeZa.JavaScript;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.Forms.XFA
{
    /// <summary>
    /// An AcroForm backed by XFA: its fields are the XFA field classes of this folder, and the XFA
    /// form model (built from the packets of the form's XFA entry) is reached through XFAForm.
    /// </summary>
    public class PDFXFAForm : AcroForm
    {
        private readonly bool m_bNeedsRendering;

        internal PDFXFAForm(Document pDoc, PDFDictionary pDict, bool pNeedsRendering)
            : base(pDoc, pDict)
        {
            m_bNeedsRendering = pNeedsRendering;
        }

        /// <summary>
        /// The XFA form model; null until Initialize has built it.
        /// </summary>
        public IXFAForm XFAForm { get; private set; }

        public override bool IsXFAForm { get { return true; } }

        /// <summary>
        /// A form whose catalog asks for rendering (NeedsRendering) is dynamic XFA: its pages come
        /// from the XFA layout, not from the PDF pages.
        /// </summary>
        public override bool IsDynamicXFA { get { return m_bNeedsRendering; } }

        /// <summary>
        /// True when any field of the form is a signature field.
        /// </summary>
        public bool ContainsSignature
        {
            get { return this.Cast<AcroFormField>().Any(f => f is AcroFormFieldSignature); }
        }

        /// <summary>
        /// Builds the XFA form model from the XFA packets, then lets each XFA field find its XFA
        /// content. Without a registered XFA factory or without packets the form stays a plain
        /// AcroForm.
        /// </summary>
        internal override void Initialize()
        {
            base.Initialize();

            IXFAFactory factory = XFAFactory.Factory;
            if (XFAForm != null || factory == null)
            {
                return;
            }

            try
            {
                Dictionary<string, string> streams = ReadXFAPackets(factory.DOMStreamTitles);
                if (streams.Count == 0)
                {
                    return;
                }

                XFAForm = factory.CreateXFAForm(streams, new PDFXFAFactory(m_oDoc, this), new XFARichTextHelper(m_oDoc, this),
                    IsDynamicXFA, OnXFAJavaScript, null, m_oDoc.FileName);
                XFAForm.Initialize();

                foreach (AcroFormField field in this.Cast<AcroFormField>().ToList())
                {
                    (field as IPDFXFAFormField)?.Initialize();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        private XFAScriptRetVal OnXFAJavaScript(object sender, EventArgs e)
        {
            AJavaScriptContext context = m_oDoc.HasJavaScriptContext ? m_oDoc.JavaScriptContext : null;
            return PDFXFAFormFieldsHelper.JavaSriptActionTriggered(sender as IJSXFANode, e, context, this);
        }

        /// <summary>
        /// The XFA entry is either an array of (packet name, stream) pairs or one stream holding all
        /// packets under one root element; only the wanted packet names are kept.
        /// </summary>
        private Dictionary<string, string> ReadXFAPackets(IReadOnlyCollection<string> pWanted)
        {
            var packets = new Dictionary<string, string>();
            PDFObject xfa = m_oDoc.GetXRefItem(m_oDict[KEY_XFA]);

            if (xfa is PDFArray array)
            {
                for (int i = 0; i + 1 < array.Length; i += 2)
                {
                    string name = (m_oDoc.GetXRefItem(array[i]) as PDFString)?.Value;
                    PDFStream stream = m_oDoc.GetXRefItem(array[i + 1]) as PDFStream;
                    if (name != null && stream != null && pWanted.Contains(name) && !packets.ContainsKey(name))
                    {
                        using (var reader = new StreamReader(stream.DeCompress(m_oDoc)))
                        {
                            packets.Add(name, reader.ReadToEnd());
                        }
                    }
                }
            }
            else if (xfa is PDFStream single)
            {
                string xml;
                using (var reader = new StreamReader(single.DeCompress(m_oDoc)))
                {
                    xml = reader.ReadToEnd();
                }

                if (!string.IsNullOrWhiteSpace(xml))
                {
                    foreach (XElement packet in XElement.Parse(xml).Elements())
                    {
                        string name = packet.Name.LocalName;
                        if (pWanted.Contains(name) && !packets.ContainsKey(name))
                        {
                            packets.Add(name, packet.ToString());
                        }
                    }
                }
            }

            return packets;
        }

        /// <summary>
        /// Every entry of the default resources' Font dictionary, by resource name.
        /// </summary>
        internal IReadOnlyDictionary<string, PDFObject> GetAllFontResources()
        {
            var fonts = new Dictionary<string, PDFObject>();
            PDFDictionary fontDict = m_oDefaultResources == null ? null : m_oDoc.GetXRefItem(m_oDefaultResources["Font"]) as PDFDictionary;
            if (fontDict != null)
            {
                foreach (string key in fontDict.GetKeys())
                {
                    fonts[key] = fontDict[key];
                }
            }

            return fonts;
        }

        /// <summary>
        /// The default-resource name of the font whose BaseFont is the XFA typeface (spaces and case
        /// ignored; a subset tag "ABCDEF+" is skipped), preferring the one whose boldness matches
        /// pWeight; null when no font resource has that typeface.
        /// </summary>
        internal string GetFontResourceNameFromTypeface(string pTypeface, Weight pWeight)
        {
            if (string.IsNullOrWhiteSpace(pTypeface))
            {
                return null;
            }

            string wanted = pTypeface.Replace(" ", string.Empty);
            string sameFace = null;
            foreach (KeyValuePair<string, PDFObject> resource in GetAllFontResources())
            {
                string baseFont = ((m_oDoc.GetXRefItem(resource.Value) as PDFDictionary)?["BaseFont"] as PDFName)?.Value;
                if (baseFont == null)
                {
                    continue;
                }

                int plus = baseFont.IndexOf('+');
                if (plus == 6)
                {
                    baseFont = baseFont.Substring(plus + 1);
                }

                if (!baseFont.Replace(" ", string.Empty).StartsWith(wanted, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                bool bold = baseFont.IndexOf("Bold", StringComparison.OrdinalIgnoreCase) >= 0;
                if (bold == (pWeight == Weight.bold))
                {
                    return resource.Key;
                }

                sameFace = sameFace ?? resource.Key;
            }

            return sameFace;
        }

        /// <summary>
        /// This form belongs to a copy of pSourceDoc made for signing a dynamic XFA form: gives the
        /// copy's signature field that has pField's full name, so the copy can be signed in its place.
        /// </summary>
        internal AcroFormFieldSignature CopySignatureInfo(Document pSourceDoc, PDFXFASignatureField pField)
        {
            if (pSourceDoc == null || pField == null)
            {
                throw new ArgumentNullException(pSourceDoc == null ? nameof(pSourceDoc) : nameof(pField));
            }

            return this.OfType<AcroFormFieldSignature>().FirstOrDefault(f => f.NameFull == pField.NameFull);
        }

        #region XFA field classes

        internal override AcroFormField CreateAcroFormField(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new PDFXFAFormField(pDoc, this, pDict, pParent, flags);
        }

        internal override AcroFormFieldButtonCheckBox CreateAcroFormFieldButtonCheckBox(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new PDFXFAFormFieldButtonCheckBox(pDoc, this, pDict, pParent, flags);
        }

        internal override AcroFormFieldButtonPushbutton CreateAcroFormFieldButtonPushbutton(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new PDFXFAFormFieldButtonPushbutton(pDoc, this, pDict, pParent, flags);
        }

        internal override AcroFormFieldChoiceComboBox CreateAcroFormFieldChoiceComboBox(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new PDFXFAFormFieldChoiceComboBox(pDoc, this, pDict, pParent, flags);
        }

        internal override AcroFormFieldChoiceListBox CreateAcroFormFieldChoiceListBox(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new PDFXFAFormFieldChoiceListBox(pDoc, this, pDict, pParent, flags);
        }

        internal override AcroFormFieldSignature CreateAcroFormFieldSignature(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new PDFXFASignatureField(pDoc, this, pDict, pParent, flags);
        }

        internal override AcroFormFieldSignature CreateAcroFormFieldSignature(Document pDoc, AcroFormField pParent)
        {
            return new PDFXFASignatureField(pDoc, this, pParent);
        }

        internal override AcroFormFieldText CreateAcroFormFieldText(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new PDFXFAFormFieldText(pDoc, this, pDict, pParent, flags);
        }

        #endregion
    }
}
