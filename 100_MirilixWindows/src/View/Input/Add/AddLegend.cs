#region Using Directives

using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Remote;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Studio.Client.SDK;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using System.Collections.Generic;
using System.Windows.Forms;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

#endregion

namespace Mirilix.Windows.View.Input.Add
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// The interaction mode used to Add legend annotations. An legend annotation is a <see cref="AnnotationBRXStamp"/> with the <see cref="AnnotationFlagsEnum.Legend"/> flag turned on.
    /// </summary>
    public class AddLegend : AAddCopyItem, IAddAnnotation
    {
        #region private fields

        private readonly IShowMessage _messageManager;

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AddLegend" /> class.
        /// </summary>
        /// <param name="pInputManager">The input manager.</param>
        /// <param name="pUnitsManager">The units manager.</param>
        /// <param name="pBatchAnnotationManager">The batch annotation manager.</param>
        /// <param name="pKey">The interaction key.</param>
        /// <param name="messageManager">The message manager.</param>
        public AddLegend (InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, IShowMessage messageManager) : base (pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            _messageManager = messageManager;
        }

        #endregion

        /// <summary>
        /// Updates the copy item to be a duplicate of the supplied annotation.
        /// </summary>
        /// <param name="pAnnotation"></param>
        public void UpdateCopyItem (Annotation pAnnotation)
        {
            AnnotationBRXStamp oAnnotationStamp = pAnnotation as AnnotationBRXStamp;
            // Only stamps flagged as markup legends are taken; any other annotation leaves the
            // current copy item as it is.
            if (oAnnotationStamp == null || !oAnnotationStamp.IsMarkupLegend) { return; }

            BBCopyItem newCopyItem = new BBCopyItem (null);
            newCopyItem.AddItem (oAnnotationStamp, oAnnotationStamp.BBox);
            // The offset is cleared so the legend is pasted at the click point rather than at its
            // original relative position.
            newCopyItem.CopyItemItems [0].ClearOffset ();
            SetCopyItem (newCopyItem);
        }

        /// <summary>
        /// Gets the message shown while in this input mode.
        /// </summary>
        public override string Message
        {
            get { return CoreLoc.Translated.StrAddLegendMsg; }
        }

        /// <summary>
        /// Sets the active copy item.
        /// </summary>
        /// <param name="copyItem"></param>
        public void SetCopyItem (BBCopyItem copyItem)
        {
            m_oCopyItem = copyItem;
        }

        /// <inheritdoc/>
        public override void OnBeforeInteractionModeSwitch (AInteraction pNewMode, bool pPush)
        {
            // The copy item is dropped on any mode switch, so a later entry into this mode needs
            // SetCopyItem or UpdateCopyItem first.
            m_oCopyItem = null;
        }

        /// <inheritdoc/>
        public override void MouseUpLeft (MouseEventArgs e, Annotation pAnnotation)
        {
            DocumentCanvas documentCanvas = ActiveDocumentCanvas;

            DocumentContext documentContext = documentCanvas.DocumentContext;
            if (documentContext == null || m_oCopyItem == null) { return; }

            // PageClick runs before the active page is read, so the page under the click is used.
            documentCanvas.DrawBuffer.PageClick(e);

            // Set mouse point
            m_oMousePoint = e.Location.ToBB ();

            // Place the image.
            Page oPage = documentContext.ActivePage;
            if (oPage != null)
            {
                // The size check applies only to shared online documents that report a limit.
                // Others paste without a size check.
                if (documentContext.Document.RemoteDocument is StudioRemoteDocument asStudio
                    && asStudio.MarkupSizeLimit is { } limit)
                {
                    long size = m_oCopyItem.ComputeSize ();
                    // An oversized legend aborts the placement, reports both sizes, and leaves the
                    // mode.
                    if (size > limit)
                    {
                        var oMessage = string.Format (CoreLoc.Translated.ErrStudioMarkupLimitExceeded, ServerConfiguration.FormatByteSize (size), ServerConfiguration.FormatByteSize (limit));
                        _messageManager.DoErrorMessage (oMessage);
                        this.InputManager.SetDefaultInteraction ();
                        return;
                    }
                }

                BBPointF pagePD = documentCanvas.ScreenToPDF (m_oMousePoint);
                // The click is snapped so the legend lines up with grid or content like other
                // placements.
                pagePD = UnitsManager.GetSnapPointPDF (documentCanvas, pagePD);

                // Put legends on their own layer.
                string layerName = "Legends";
                List<Annotation> pastedItems;
                string undoKey = CoreLoc.Translated.StrAddMarkupLegend;

                // Paste the ungrouped items.
                m_oCopyItem.PasteItem (oPage, documentContext, pagePD, true, undoKey, layerName, true, false, null, out pastedItems);
                // A single pasted stamp can become the dynamic default, so the next legend uses
                // its settings.
                if (pastedItems.Count == 1)
                {
                    AnnotationBRXStamp asBRXStamp = pastedItems [0] as AnnotationBRXStamp;
                    if (Revu.Application.DynamicDefault)
                    {
                        Revu.Application.DefaultsManager.SetDefaultAnnotation(asBRXStamp);
                    }
                }
                documentContext.SelectAnnotations (pastedItems);
                ((IRefreshView)Redline.Core).DoViewRefresh(oPage.Document, GraphicsUtil.RefreshFlags.AllViews);
            }
        }

        /// <inheritdoc/>
        void IAddAnnotation.BuildTempAnnotation ()
        {
            if (m_oCopyItem == null) { return; }

            // The preview shows the copy item's annotations while the mode is active.
            Redline.Core.TempAnnotations = m_oCopyItem.Annotations;
        }

        /// <inheritdoc/>
        bool IAddAnnotation.ShowTempAnnotationInProperties
        {
            get { return true; }
        }
    }
}
