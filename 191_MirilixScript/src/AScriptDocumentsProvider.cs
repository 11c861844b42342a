/*
 * Declares an abstract contract for reaching a set of documents and an active one, creating or
 * opening a Document, saving it with a save type or as PDF/A, stamping, and closing. Every member
 * is abstract, so a subclass supplies all of the behaviour.
 */
namespace Mirilix.Script
{
    using System.Collections.Generic;
    using Mirilix.Core.Utilities;
    using DradeZa;
    using DradeZa.PDFGraphics;
    using Mirilix.Types.Core.Enums;
    using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
    using PDF = DradeZa;

    public abstract class AScriptDocumentsProvider
    {
        public abstract Documents Documents { get; }
        
        public abstract Document ActiveDocument { get; }

        public abstract IAnnotationDimInfo GetActiveContextDimInfo();

        public abstract Document New(float pWidth, float pHeight, int pPageCount, Page.PageStyleEnum pPageStyle);
        
        public abstract Document Open(string pFileName);
        
        public abstract Document Open(string pFileName, string pPassword);

        /// <summary>
        /// The file-name overloads of Save and SaveAsPDFA name a target path; the overloads without
        /// one leave the document and path to the implementation.
        /// </summary>
        public abstract bool Save(string pFileName, PDF.Document.SaveTypeEnum pSaveType);

        public abstract bool Save(PDF.Document.SaveTypeEnum pSaveType);

        public abstract bool SaveAsPDFA(string pFileName);

        public abstract bool SaveAsPDFA();

        public abstract bool UnlockPDFA(PDF.Document pDocument);

        public abstract void Close();
        
        public abstract void CloseAll();

        /// <summary>
        /// Stamp takes its target document as an argument rather than using ActiveDocument; what
        /// pPages numbering and an empty list mean is left to the subclass.
        /// </summary>
        public abstract void Stamp(PDF.Document pDocument, string pFileName, AnchorPosition pOrigin, float pX, float pY, float pRotation, float pScale, float pOpacity, GraphicsUtil.BlendModeEnum pBlendMode, List<int> pPages, bool pLocked); 
    }
}
