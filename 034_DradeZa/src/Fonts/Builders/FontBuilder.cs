/*
 * Turns a cached font item into a builder that hands out PDF font resources to document objects.
 * CreateBuilder picks the builder by the item's runtime type: system fonts go to TTFontBuilder,
 * standard-14 and existing PDF fonts are wrapped here, and missing fonts are retried with their
 * fallback item. Each builder keeps one PDFFont and a map from each dependent DocObject to the
 * resource name it uses for that font. AddDependency grows that map, and text encoding and widths
 * are passed to the shared PDFFont.
 */
using DradeZa;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.Fonts.Builders
{
    internal class FontBuilder : IBuilderFont
    {
        /// <summary>
        /// The item that supplies the metrics and PostScript name for every descriptor property
        /// below.
        /// </summary>
        private AFontItem _item;
        /// <summary>need to PDFFont wraps
        /// 1. A PDFFont shared by all the pdfFonts created by this FontBuilder
        /// 2. The group of DocObjects using this font</summary>
        protected Document _doc;
        /// <summary>
        /// Maps each DocObject that uses this font to its resource name; a key is only ever added
        /// once, so its name never changes.
        /// </summary>
        protected Dictionary<DocObject, String> _dependencies;
        protected PDFFont _pdfFont;

        /// <summary>
        /// Leaves _pdfFont null and registers no dependency, unlike the other two constructors.
        /// </summary>
        protected FontBuilder(SystemFontItem pItem, DocObject pDocObject, Boolean pEmbed)
        {
            _doc = pDocObject.Document;
            _item = pItem;
            _pdfFont = null;
            _dependencies = new Dictionary<DocObject, string>();
        }

        protected FontBuilder(StandardFontItem pItem, DocObject pDocObject, Boolean pEmbed)
        {
            _doc = pDocObject.Document;
            _item = pItem;
            // A standard-14 font is created here for the calling object, so that object is
            // registered right away under the name the new font reports.
            _pdfFont = PDFFont.CreateStandard14Font(_doc, pDocObject, pItem.Standard14Enu);
            _dependencies = new Dictionary<DocObject, String>();
            _dependencies[pDocObject] = _pdfFont.ResourceName;
        }

        protected FontBuilder(PDFFontItem pItem, DocObject pDocObject, Boolean pEmbed)
        {
            _doc = pDocObject.Document;
            _item = pItem;
            _pdfFont = pItem.PDFFont;
            _dependencies = new Dictionary<DocObject, String>();
            // An existing PDF font already belongs to its own DocObject, so that owner is recorded
            // first; the caller is added through AddDependency only when it is a different object,
            // which gives it its own resource name.
            _dependencies[_pdfFont.DocObject] = _pdfFont.ResourceName;
            if (_pdfFont.DocObject != pDocObject)
                AddDependency(pDocObject);
        }

        internal static IBuilderFont CreateBuilder(AFontItem pFont, DocObject pDocObject, Boolean pEmbed)
        {
            if (pFont == null || pDocObject == null)
                throw new ArgumentNullException();

            // SystemFontItemCollection derives from SystemFontItem, so it has to be excluded here,
            // or a collection would reach TTFontBuilder instead of the exception below.
            if (pFont is SystemFontItem && !(pFont is SystemFontItemCollection))
                return new TTFontBuilder((SystemFontItem)pFont, pDocObject, pEmbed);
            else if (pFont is StandardFontItem)
                return new FontBuilder((StandardFontItem)pFont, pDocObject, pEmbed);
            else if (pFont is PDFFontItem)
                return new FontBuilder((PDFFontItem)pFont, pDocObject, pEmbed);
            else if (pFont is MissingFontItem)
            {
                // The fallback goes back through this method, so it may itself be any supported
                // type. For example, a missing font whose fallback is a StandardFontItem returns a
                // standard-14 FontBuilder.
                AFontItem oScaledItem = ((MissingFontItem)pFont).FallBackFontItem;
                return CreateBuilder(oScaledItem, pDocObject, pEmbed);
            }
            else if (pFont is MMFontItem)
                throw new NotImplementedException("Can't build pdf font from MMFontItem");
            else if (pFont is SystemFontItemCollection)
                throw new NotImplementedException("Can't build pdf font from SystemFontItemCollection");

            // Reached only by an item type that matches none of the branches above.
            return null;
        }

        #region IFontDescriptor Members

        public float Ascent
        {
            get { return _item.Ascent; }
        }

        public float Descent
        {
            get { return _item.Descent; }
        }

        public Mirilix.Fonts.AFont Font
        {
            get { return _item.Font; }
        }

        public AFontItem FontItem {

            get {return _item;}
        }

        public string PostscriptName
        {
            get { return _item.PostscriptName; }
        }
        #endregion

        #region IBuilder Members

        /// <summary>
        /// For a new object, this makes a unique "Font" resource name from the PostScript name,
        /// tells the PDFFont about it, and points the object's font resource at the font's
        /// cross-reference. Repeat calls for the same object do none of this and return the stored
        /// name.
        /// </summary>
        public virtual String AddDependency(DocObject pDependency)
        {
            if (!_dependencies.ContainsKey(pDependency))
            {
                String oResourceName = pDependency.GenerateUniqueResourceName("Font", _item.PostscriptName);
                _pdfFont.UpdateDocObject(pDependency, oResourceName);
                pDependency.SetResourcePtr("Font", oResourceName, _pdfFont.PDFXRefPtr);
                _dependencies[pDependency] = oResourceName;
            }

            return _dependencies[pDependency];
        }

        /// <summary>
        /// The base builder keeps no character set, so this does nothing and any text can be
        /// reused.
        /// </summary>
        public virtual void AddToCharSet(HashSet<char> pChars)
        {
            return;
        }

        public virtual String EncodeStringForContentStream(String pContent)
        {
            return _pdfFont.EncodeStringForContentStream(pContent);
        }

        public virtual Boolean CanReuseForText(String pText)
        {
            return true;
        }

        /// <summary>
        /// Returns a new list of the dependent objects, so callers cannot change the map through
        /// it.
        /// </summary>
        internal List<DocObject> GetDependencies()
        {
            if (_dependencies != null)
            {
                return _dependencies.Keys.ToList();
            }
            return new List<DocObject>();
        }

        /// <summary>
        /// gets the resource name registered for the pDependency
        /// </summary>
        /// <param name="pDependency">page that is depending on this font</param>
        /// <returns></returns>
        public String GetResourceName(DocObject pDependency)
        {
            // Returns null for a null object or for one never registered with AddDependency.
            if (pDependency != null)
            {
                string oResourceName = null;
                if (_dependencies.TryGetValue(pDependency, out oResourceName))
                {
                    return oResourceName;
                }
            }
            return null;
        }

        /// <summary>
        /// get the char width of the font in 1/1000
        /// </summary>
        /// <param name="pCode">glyph code for pdf standard font, unicode for system font</param>
        /// <returns></returns>
        public virtual Single GetWidth(Int32 pCode)
        {
            return _pdfFont.GetWidth(pCode);
        }

        /// <summary>
        /// Hands back the shared PDFFont as it is; the base builder has no further work to do.
        /// </summary>
        public virtual PDFFont Finalize()
        {
            return _pdfFont;
        }
        #endregion
    }
}
