namespace Mirilix.Script { 
    using System.Collections.Generic;
    using DradeZa;
    using Mirilix.Core.Utilities.GraphicsUtil;
    using DradeZa.Annotations;
    using Core.Utilities.Graphics;
    
    /// <summary>
    /// Provider of the script engine's Documents object
    /// </summary>
    public abstract class AScriptDocumentsProvider {
        /// <summary>
        /// Get Document from collection of documents
        /// </summary>
        public abstract Documents Documents { get; }

        /// <summary>
        /// Get active document
        /// </summary>
        public abstract DradeZa.Document ActiveDocument { get; }

        /// <summary>
        /// Create a new document
        /// pre: --
        /// post: --
        /// </summary>
        /// <returns>The new document</returns>
        public abstract DradeZa.Document New(float pWidth, float pHeight, int pPageCount, DradeZa.Page.PageStyleEnum pPageStyle);

        /// <summary>
        /// Open a file and return the document related to it
        /// pre: --
        /// post: --
        /// </summary>
        /// <param name="pFileName">Filename to open</param>
        /// <returns>Document object</returns>
        public abstract DradeZa.Document Open(string pFileName);

        /// <summary>
        /// Open a file and return the document related to it
        /// pre: --
        /// post: --
        /// </summary>
        /// <param name="pFileName">Filename to open</param>
        /// <returns>Document object</returns>
        public abstract DradeZa.Document Open(string pFileName, string pPassword);

        /// <summary>
        /// Save the PDF file
        /// pre: --
        /// post: --
        /// </summary>
        public abstract bool Save(string pFileName, DradeZa.Document.SaveTypeEnum pSaveType);

        /// <summary>
        /// Saves the PDF file
        /// pre: --
        /// post: --
        /// </summary>
        public abstract bool Save(DradeZa.Document.SaveTypeEnum pSaveType);

        /// <summary>
        /// Save a document as PDF/A
        /// </summary>
        public abstract bool SaveAsPDFA(string pFileName);

        /// <summary>
        /// Save a document as PDF/A
        /// </summary>
        public abstract bool SaveAsPDFA();

        /// <summary>
        /// Close the PDF file
        /// </summary>
        public abstract void Close();

        /// <summary>
        /// Close all the open PDFs
        /// </summary>
        public abstract void CloseAll();

        /// <summary>
        /// Place a stamp in the PDF document
        /// </summary>
        /// <param name="pFileName">Filename of stamp</param>
        /// <param name="pX">X location</param>
        /// <param name="pY">Y location</param>
        /// <param name="pRotation">Rotation in degrees</param>
        /// <param name="pScale">Scale</param>
        /// <param name="pOpacity">Opacity</param>
        /// <param name="pPages">Pages to stamp</param>
        /// <param name="pLocked">Whether or not the stamp is locked or unlocked</param>
        public abstract void Stamp(DradeZa.Document pDocument, string pFileName, AnnotationBRXStamp.StampOriginEnum pOrigin, 
            float pX, float pY, float pRotation, float pScale, float pOpacity, BlendModeEnum pBlendMode, List<int> pPages, bool pLocked);
    }
}
