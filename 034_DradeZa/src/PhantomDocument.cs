/*
 * Creates a document that copies the structure of a real document but not its content: blank
 * pages, BSI columns, BSI status and custom state models are copied at construction. It then
 * subscribes to the source's state model events, so later additions, removals and clears are
 * mirrored into its own collection. Close resets the document, closes its JavaScript context and
 * unsubscribes. DetachStateModels can also be called alone to stop the mirroring.
 */
using System;
using System.Collections.Generic;
using DradeZa.Annotations;
using DradeZa.Annotations.Status;
using System.Security.Cryptography;
using DradeZa.Columns;
using Mirilix.Core.NORTEVEX;

namespace DradeZa
{
    /// <summary>
    /// A <see cref="Document"/> that will replace contents when it actually is used
    /// </summary>
    public class PhantomDocument : Document
    {
        /// <summary>
        /// Document whose state model events are subscribed; null once detached, which makes
        /// repeated detaching do nothing.
        /// </summary>
        private Document m_oPhantomSource;

        #region Construction
        internal PhantomDocument(Documents pDocuments, string pFileName, Remote.ARemoteDocument remoteDocument, Document realDocument)
            : base(pDocuments, pFileName, true, true, true, false)
        {
            m_oRemoteDocument = remoteDocument;

            // Copy blank pages
            DocCatalog.Pages.CopyBlank(realDocument);

            // Copy special stuf
            BSIColumns columns = realDocument.DocCatalog.BSIColumns;
            if (columns != null)
            {
                DocCatalog.CreateBSIColumns().LoadFromExisting(columns);
            }

            BSIStatus status = realDocument.DocCatalog.BSIStatus;
            if (status != null)
            {
                DocCatalog.CreateBSIStatus().LoadFromExisting(status);
            }

            // Copy state models
            foreach (AStateModel state in realDocument.StateModels)
            {
                // Only StateModelCustom entries are copied; other state models are skipped.
                if (state is StateModelCustom)
                {
                    StateModels.Add(state as StateModelCustom);
                }
            }
            
            // connect state models up to parent doc
            m_oPhantomSource = realDocument;
            // While these handlers stay attached, the source's events keep a reference to this
            // document, so DetachStateModels is needed to release it.
            realDocument.StateModels.StateModelAdded += OnSourceStateModelAdded;
            realDocument.StateModels.StateModelRemoved += OnSourceStateModelRemoved;
            realDocument.StateModels.ClearCustomStateModels += OnSourceClearCustomStateModels;
        }

        private void OnSourceStateModelAdded(object sender, StateModelCustom custom)
        {
            StateModels.Add(custom);
        }

        private void OnSourceStateModelRemoved(object sender, string pKey)
        {
            StateModels.Remove(pKey);
        }

        private void OnSourceClearCustomStateModels(object sender, EventArgs args)
        {
            StateModels.ClearCustom();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Why yes, this thing is special
        /// </summary>
        public override bool IsTempRemote
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The remote document that we are hoping to see some day
        /// </summary>
        public Document RealDocument
        {
            get
            {
                // Read from the remote document on each access, not from the source passed to the
                // constructor. It may be null, as DoAnnotationRefresh checks.
                return m_oRemoteDocument.Document;
            }
        }
        #endregion

        #region Internal Interface

        internal override void DoAnnotationRefresh(Annotation pAnnotation)
        {
            // Without a real document, the refresh is dropped.
            if(RealDocument != null)
                RealDocument.DoAnnotationRefresh(pAnnotation);
        }

        #endregion

        #region Public Interface

        /// <summary>
        /// Close this phantom document
        /// </summary>
        public void Close()
        {
            Reset(false);
            CloseJavaScriptContext();
            DetachStateModels();
        }

        /// <summary>
        /// Stops following the real document's state model changes.
        /// </summary>
        internal void DetachStateModels()
        {
            if (m_oPhantomSource != null)
            {
                m_oPhantomSource.StateModels.StateModelAdded -= OnSourceStateModelAdded;
                m_oPhantomSource.StateModels.StateModelRemoved -= OnSourceStateModelRemoved;
                m_oPhantomSource.StateModels.ClearCustomStateModels -= OnSourceClearCustomStateModels;
                m_oPhantomSource = null;
            }
        }
        #endregion
    }
}
