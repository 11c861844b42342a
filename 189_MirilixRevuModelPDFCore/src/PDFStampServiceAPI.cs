/*
 * Reads and edits the stamp properties kept in one document's info dictionary. They use the same
 * keys and value formats that PDFStampCreator writes.
 */
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Stamp;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Revu.Model.PDF.Core
{
    public class PDFStampServiceAPI : IStampServiceAPI
    {
        private readonly Document _doc;

        public PDFStampServiceAPI(Document pDoc)
        {
            _doc = pDoc;
        }

        public Dictionary<string, string> GetStampProperties()
        {
            // Returns the info entries exactly as GetBuiltAllInInfo builds them.
            return _doc.DocumentInfo.GetBuiltAllInInfo();
        }

        public void SetStampProperties(string pSubject, string pAuthor, GraphicsUtil.BlendModeEnum pBlendMode, int pOpacity, int pRotation)
        {
            // The finally block ends the transaction even if a SetInfo call or the page lookup
            // throws.
            try
            {
                _doc.TransactionStart(CoreLoc.Translated.StrEditStampProperties, DocTransRebuildEnum.info);
                _doc.DocumentInfo.SetInfo(DocumentInfo.DocumentInfoStandardEnu.Title, pSubject);
                _doc.DocumentInfo.SetInfo(DocumentInfo.DocumentInfoStandardEnu.Author, pAuthor);
                // The blend mode is stored as its enum name.
                _doc.DocumentInfo.SetInfo("BlendMode", pBlendMode.ToString());
                // The percentage becomes a fraction, so 50 is stored as "0.5".
                _doc.DocumentInfo.SetInfo("Opacity", decimal.ToSingle(pOpacity / (decimal)100.0).ToString(PDFUtil.NFI));
                _doc.DocumentInfo.SetInfo("Rotation", decimal.ToSingle(pRotation).ToString(PDFUtil.NFI));
                // This assumes the document has a page at index 0, as stamps built by
                // PDFStampCreator do.
                StampWrapper.EmbedStampName(pSubject, _doc.DocCatalog.Pages[0]);
            }
            finally
            {
                _doc.TransactionEnd();
            }
        }
    }
}
