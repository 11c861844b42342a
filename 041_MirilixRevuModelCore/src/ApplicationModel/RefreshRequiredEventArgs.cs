/*
 * Carries the document and the kind of refresh requested for it with the RefreshRequired event;
 * both values are fixed at construction and only readable afterwards.
 */
using System;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.Core.ApplicationModel
{
    public class RefreshRequiredEventArgs : EventArgs
    {
        #region --- Constructors --------------------------------
        /// <summary>
        /// Both values are stored exactly as given, with no null check.
        /// </summary>
        public RefreshRequiredEventArgs(IDocumentModel document, RefreshTypeEnum refreshType)
        {
            Document = document;
            RefreshType = refreshType;
        }
        #endregion
        
        #region --- Public properties -------------------------
        public IDocumentModel Document { get; }
        public RefreshTypeEnum RefreshType { get; }
        #endregion
    }
}
