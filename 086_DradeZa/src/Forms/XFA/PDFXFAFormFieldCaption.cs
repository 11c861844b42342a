using System.Collections.Generic;
using System.Security.Cryptography;
  
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Fonts;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using DradeZa.Security;
using DradeZa.Fonts.RichText;

namespace DradeZa.Forms.XFA
{
	/// <summary>
	/// Host object handed to PDFRichText; the rich-text renderer reads fonts, page, document and
	/// layout flags back through these members.
	/// </summary>
	public class PDFXFAFormFieldCaption : IPDFRichTextHost
	{
		// Rich text contents in XFA form fields are rendered via calls to the IPDFRichTextHost methods.
		internal PDFXFAFormFieldCaption(Document pDoc, Page pPage, BBRectangleF pRect, string pDefaultStyle, PDFXFAForm pXFAForm)
		{
			doc = pDoc;
			page = pPage;
			xfaForm = pXFAForm;
			rect = pRect;
			// CMSTUDIO-12162: added entire contents of the AcroForm font dictionary as resources to the WC AP stream
			fontResourceList = xfaForm.GetAllFontResources();
			fonts = new List<PDFFont>();
			foreach (KeyValuePair<string, PDFObject> f in fontResourceList)
			{
				PDFFont nPDFFont = this.Document.FontCatalog.Load(doc.DocCatalog, null, f.Value.PDFXRefPtr, f.Key, false);
				fonts.Add(nPDFFont);
			}

			deprecatedForceHelvectica = false;
			// Created last because PDFRichText receives this host and may read Fonts and the flags
			// set above.
			richCaption = new PDFRichText(this, pDefaultStyle, true);		
		}
		
		public void SetFlatText(string flatText)
		{
			richCaption.Add(flatText);
		}
		
		public void SetXML(string xmlString)
		{
			richCaption.LoadXML(xmlString);
		}

		internal void BuildApperanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance, bool pOff, FormObject pFormObject, PDFContentBuilder pPCB)
		{
			// Font resources are added to the form object only on the first build; later builds
			// reuse what is already there.
			if (this.HACKFLAG == false)
			{
				foreach (KeyValuePair<string, PDFObject> f in fontResourceList)
				{
					pFormObject.AddResource("Font", f.Key, f.Value);
				}
                this.HACKFLAG = true;
			}
			// Rendering runs after the font resources are registered, so font names written into
			// the content stream resolve against them.
			richCaption.Render(pPCB, pFormObject, this.rect);
			{
				PDFStream pStream = new PDFStream();
				
				pStream.SetFilter(PDFStream.FilterEnum.NONE, null);

				pStream.Compress(Document, pPCB);
			}
		}
		
		private Document doc;
		private Page page;
		
		public BBRectangleF  rect;
		private BBRectangleF fullRect;

		private PDFRichText richCaption;
		private List<PDFFont> fonts; 
		private bool deprecatedForceHelvectica;
		private PDFXRefPtr fontResourcePtr;
		private string defaultFontResource;
		private PDFXFAForm   xfaForm;
		private IReadOnlyDictionary<string, PDFObject> fontResourceList;
      private bool HACKFLAG;

		
		public bool DeprecatedForceHelvetica
		{
			 get
			 {
				 return this.deprecatedForceHelvectica;
			 }

			 set
			 {
				 this.deprecatedForceHelvectica = value;
			 }
		}
		
		/// <summary>
		/// Always false, so captions keep their own alignment instead of being centered.
		/// </summary>
		public bool RichTextForceCenterJustify
		{
			get
			{
				// XFA field captions are maintained the same as classic form fields
				// classic form fields don't use XFA caption width to wrap and align captions
				// so, never force justification
				return false;
			}
		}
		
		public List<PDFFont> Fonts
		{
			get
			{
				return fonts;
			}
		}
		
		public Document Document
		{
			get
			{
				return doc;
			}
		}
		
		public Page Page
		{
			get
			{
				return page;
			}
		}
		
		/// <summary>
		/// Zero, so captions are laid out with no border inset.
		/// </summary>
		public float BorderWidth
		{
			get
			{
				return 0.0f;
			}
		}
		
		public bool CheckForMarginMigration
		{
         get
         {
            return false;
         }
      }
	}
}
