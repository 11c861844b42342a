#pragma warning disable 1591

namespace Mirilix.Redline
{
    // its fields are declared once, in Redline.cs
    partial class Redline
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Redline));
            this.toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.statusStrip = new Utilities.GUI.Support.ColorUtil.MirilixStatusStrip();
            this.toolStripStatusLabelMessage = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelSpacer0 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelPageSize = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelSpacer = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelMouseXY = new System.Windows.Forms.ToolStripStatusLabel();
            this.dockContainer = new Mirilix.Redline.Dock.DockContainer();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createPDFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fromFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fromMultipleFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fromScannerOrCameraToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newPDFPackageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.combindPDFsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createLayeredPDFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemFlattenPDF = new System.Windows.Forms.ToolStripMenuItem();
            this.batchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.batchCompareDocumentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem15 = new System.Windows.Forms.ToolStripSeparator();
            this.batchChangePermissionsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.batchHeadersFootersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.BatchCropPageSetupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rotatePagesToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.batchApplyStampToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem12 = new System.Windows.Forms.ToolStripSeparator();
            this.BatchReduceFileSizeToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.BatchRepairPageContentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.BatchFlattenPDFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem14 = new System.Windows.Forms.ToolStripSeparator();
            this.batchPrintToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeporator11 = new System.Windows.Forms.ToolStripSeparator();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.emailToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.revertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.publishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pDFCompressed15ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pDFUncompressedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.exportAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsTIFFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsJPEGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsPNGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsGIFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsBitmapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.commentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.summaryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cSVSummaryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.xMLSummaryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pDFSummaryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printSummaryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.exportAsMarkupsOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsPDFMarkupsOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsTIFFMarkupsOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsJPEGMarkupsOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsPNGMarkupsOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsGifMarkupsOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsBitmapMarkupsOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.documentPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.recentFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.undoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.redoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.selectAllTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem18 = new System.Windows.Forms.ToolStripSeparator();
            this.redactionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markForRedactionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markTextForRedactionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applyRedactionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator25 = new System.Windows.Forms.ToolStripSeparator();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lassoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.addBookmarkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator23 = new System.Windows.Forms.ToolStripSeparator();
            this.checkSpellingInMarkupsFormFieldsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lookupWordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchResultsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nextResultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.previousResultToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.preferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolbarsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBarFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBarEditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBarRotateViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBarZoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBarTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBarAdvancedTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBarShapesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBarAdvancedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBarStyleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBarAppearanceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBarFontToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBarAlignmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBarRedactionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBarDocumentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBarDigitalSignatureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBarControlPointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.profilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolSetsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hatchSetsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.flagsViewFlagsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuBarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusBarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.navigationBarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newWebTabToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.selectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.zoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.actualSizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fitPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fitWidthToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.pageLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sinToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.continuousToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sideBySideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.continuousSideBySideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rotateViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clockwiseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.counterclockwiseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.navigationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.firstPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.previousPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nextPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lastPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.goToPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.previousViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nextViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            this.previousDocumentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nextDocumentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.rulersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.documentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.securityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.signaturesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.signDocumentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addSignatureFieldToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.certifyDocumentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.validateSignaturesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem16 = new System.Windows.Forms.ToolStripSeparator();
            this.clearAllSignaturesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem17 = new System.Windows.Forms.ToolStripSeparator();
            this.digitalIDsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.trustedIdentitiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.formsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importFormDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportDataFromFormToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripSeparator();
            this.highlightFieldsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.migrateTypewrittenTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetFormToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator19 = new System.Windows.Forms.ToolStripSeparator();
            this.compareDocumentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
            this.headersAndFootersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pageSetupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applyStampToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.markupSpellingMistakesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createHyperlinksFromURLsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripSeparator();
            this.insertBlankPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertPagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertLayeredPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.insertPagesFromScanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.extractPagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.replacePagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deletePagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rotatePagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cropPagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.numberingPagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator22 = new System.Windows.Forms.ToolStripSeparator();
            this.reduceFileSizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cleanseContentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemFlattenMarkups = new System.Windows.Forms.ToolStripMenuItem();
            this.markupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.freeTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.typewriterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.noteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.flagToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.pencilToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.highlightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.erasorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.reviewTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.underlineTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.squigglyTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.crossOutTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem13 = new System.Windows.Forms.ToolStripSeparator();
            this.lineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.arrowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.arcToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.polyLineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calloutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.leaderLineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.rectangleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ellipseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.polygonToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cloudToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.imageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageFromScannerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hyperlinkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stampToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileAttachmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.windowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unSplitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitHorizontalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toggleSplitOrientationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.switchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.balanceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stayOnTopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorWindows1 = new System.Windows.Forms.ToolStripSeparator();
            this.closeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.quickStartGuideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tutorialsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.resourcesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.productUpdatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.makeASuggestionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contactTechnicalSupportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.registrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mirilixAdministratorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripDockTab = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hideToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.leftToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bottomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.topToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unDockToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.contextMenuStripDocumentTab = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.saveDocumentTabToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.splitToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.splitHorizontalToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.switchToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.exploreDocumentFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyPathToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.contextMenuStripToolbars = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextToolbarFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextToolbarEditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextToolbarRotateViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextToolbarZoomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextToolbarTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextToolbarAdvancedTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextToolbarShapesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextToolbarAdvancedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextToolbarStyleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextToolbarAppearanceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextToolbarFontToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextToolbarAlignmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextToolbarRedactionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextToolbarDocumentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextToolbarDigitalSignatureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextToolbarControlPointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mergeDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripContainer.BottomToolStripPanel.SuspendLayout();
            this.toolStripContainer.ContentPanel.SuspendLayout();
            this.toolStripContainer.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.contextMenuStripDockTab.SuspendLayout();
            this.contextMenuStripDocumentTab.SuspendLayout();
            this.contextMenuStripToolbars.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer
            // 
            // 
            // toolStripContainer.BottomToolStripPanel
            // 
            this.toolStripContainer.BottomToolStripPanel.Controls.Add(this.statusStrip);
            this.toolStripContainer.BottomToolStripPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CapturedMouseDown);
            // 
            // toolStripContainer.ContentPanel
            // 
            this.toolStripContainer.ContentPanel.Controls.Add(this.dockContainer);
            resources.ApplyResources(this.toolStripContainer.ContentPanel, "toolStripContainer.ContentPanel");
            resources.ApplyResources(this.toolStripContainer, "toolStripContainer");
            this.toolStripContainer.LeftToolStripPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CapturedMouseDown);
            this.toolStripContainer.Name = "toolStripContainer";
            this.toolStripContainer.RightToolStripPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CapturedMouseDown);
            this.toolStripContainer.TopToolStripPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CapturedMouseDown);
            // 
            // statusStrip
            // 
            resources.ApplyResources(this.statusStrip, "statusStrip");
            this.statusStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelMessage,
            this.toolStripStatusLabelSpacer0,
            this.toolStripStatusLabelPageSize,
            this.toolStripStatusLabelSpacer,
            this.toolStripStatusLabelMouseXY});
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            // 
            // toolStripStatusLabelMessage
            // 
            resources.ApplyResources(this.toolStripStatusLabelMessage, "toolStripStatusLabelMessage");
            this.toolStripStatusLabelMessage.Name = "toolStripStatusLabelMessage";
            this.toolStripStatusLabelMessage.Spring = true;
            // 
            // toolStripStatusLabelSpacer0
            // 
            resources.ApplyResources(this.toolStripStatusLabelSpacer0, "toolStripStatusLabelSpacer0");
            this.toolStripStatusLabelSpacer0.Name = "toolStripStatusLabelSpacer0";
            // 
            // toolStripStatusLabelPageSize
            // 
            this.toolStripStatusLabelPageSize.Name = "toolStripStatusLabelPageSize";
            resources.ApplyResources(this.toolStripStatusLabelPageSize, "toolStripStatusLabelPageSize");
            // 
            // toolStripStatusLabelSpacer
            // 
            resources.ApplyResources(this.toolStripStatusLabelSpacer, "toolStripStatusLabelSpacer");
            this.toolStripStatusLabelSpacer.Name = "toolStripStatusLabelSpacer";
            // 
            // toolStripStatusLabelMouseXY
            // 
            resources.ApplyResources(this.toolStripStatusLabelMouseXY, "toolStripStatusLabelMouseXY");
            this.toolStripStatusLabelMouseXY.Name = "toolStripStatusLabelMouseXY";
            // 
            // dockContainer
            // 
            this.dockContainer.AllowDrop = true;
            resources.ApplyResources(this.dockContainer, "dockContainer");
            this.dockContainer.Name = "dockContainer";
            // 
            // menuStrip
            // 
            this.menuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.documentToolStripMenuItem,
            this.markupToolStripMenuItem,
            this.windowToolStripMenuItem,
            this.helpToolStripMenuItem});
            resources.ApplyResources(this.menuStrip, "menuStrip");
            this.menuStrip.Name = "menuStrip";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.createPDFToolStripMenuItem,
            this.combindPDFsToolStripMenuItem,
            this.createLayeredPDFToolStripMenuItem,
            this.toolStripMenuItemFlattenPDF,
            this.batchToolStripMenuItem,
            this.toolStripSeporator11,
            this.openToolStripMenuItem,
            this.closeToolStripMenuItem,
            this.emailToolStripMenuItem,
            this.toolStripSeparator1,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.saveAllToolStripMenuItem,
            this.revertToolStripMenuItem,
            this.publishToolStripMenuItem,
            this.toolStripSeparator5,
            this.exportAsToolStripMenuItem,
            this.commentsToolStripMenuItem,
            this.toolStripSeparator6,
            this.documentPropertiesToolStripMenuItem,
            this.toolStripSeparator7,
            this.printToolStripMenuItem,
            this.toolStripSeparator8,
            this.recentFilesToolStripMenuItem,
            this.toolStripSeparator9,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.新建_New;
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            resources.ApplyResources(this.newToolStripMenuItem, "newToolStripMenuItem");
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // createPDFToolStripMenuItem
            // 
            this.createPDFToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fromFileToolStripMenuItem,
            this.fromMultipleFilesToolStripMenuItem,
            this.fromScannerOrCameraToolStripMenuItem,
            this.newPDFPackageToolStripMenuItem});
            this.createPDFToolStripMenuItem.Name = "createPDFToolStripMenuItem";
            resources.ApplyResources(this.createPDFToolStripMenuItem, "createPDFToolStripMenuItem");
            // 
            // fromFileToolStripMenuItem
            // 
            this.fromFileToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.PDF创作_CreatePDFFromFile;
            this.fromFileToolStripMenuItem.Name = "fromFileToolStripMenuItem";
            resources.ApplyResources(this.fromFileToolStripMenuItem, "fromFileToolStripMenuItem");
            this.fromFileToolStripMenuItem.Click += new System.EventHandler(this.fromFileToolStripMenuItem_Click);
            // 
            // fromMultipleFilesToolStripMenuItem
            // 
            this.fromMultipleFilesToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.PDF创作_CreatePDFFromMultipleFiles;
            this.fromMultipleFilesToolStripMenuItem.Name = "fromMultipleFilesToolStripMenuItem";
            resources.ApplyResources(this.fromMultipleFilesToolStripMenuItem, "fromMultipleFilesToolStripMenuItem");
            this.fromMultipleFilesToolStripMenuItem.Click += new System.EventHandler(this.fromMultipleFilesToolStripMenuItem_Click);
            // 
            // fromScannerOrCameraToolStripMenuItem
            // 
            this.fromScannerOrCameraToolStripMenuItem.Name = "fromScannerOrCameraToolStripMenuItem";
            resources.ApplyResources(this.fromScannerOrCameraToolStripMenuItem, "fromScannerOrCameraToolStripMenuItem");
            this.fromScannerOrCameraToolStripMenuItem.Click += new System.EventHandler(this.fromScannerOrCameraToolStripMenuItem_Click);
            // 
            // newPDFPackageToolStripMenuItem
            // 
            this.newPDFPackageToolStripMenuItem.Name = "newPDFPackageToolStripMenuItem";
            resources.ApplyResources(this.newPDFPackageToolStripMenuItem, "newPDFPackageToolStripMenuItem");
            this.newPDFPackageToolStripMenuItem.Click += new System.EventHandler(this.newPDFPackageToolStripMenuItem_Click);
            // 
            // combindPDFsToolStripMenuItem
            // 
            this.combindPDFsToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.PDF创作_CreatePDFBundle;
            this.combindPDFsToolStripMenuItem.Name = "combindPDFsToolStripMenuItem";
            resources.ApplyResources(this.combindPDFsToolStripMenuItem, "combindPDFsToolStripMenuItem");
            this.combindPDFsToolStripMenuItem.Click += new System.EventHandler(this.combindPDFsToolStripMenuItem_Click);
            // 
            // createLayeredPDFToolStripMenuItem
            // 
            this.createLayeredPDFToolStripMenuItem.Name = "createLayeredPDFToolStripMenuItem";
            resources.ApplyResources(this.createLayeredPDFToolStripMenuItem, "createLayeredPDFToolStripMenuItem");
            this.createLayeredPDFToolStripMenuItem.Click += new System.EventHandler(this.createLayeredPDFToolStripMenuItem_Click);
            // 
            // toolStripMenuItemFlattenPDF
            // 
            this.toolStripMenuItemFlattenPDF.Image = global::Mirilix.Redline.Properties.Resources.PDF压平_FlattenMarkups;
            this.toolStripMenuItemFlattenPDF.Name = "toolStripMenuItemFlattenPDF";
            resources.ApplyResources(this.toolStripMenuItemFlattenPDF, "toolStripMenuItemFlattenPDF");
            this.toolStripMenuItemFlattenPDF.Click += new System.EventHandler(this.FlattenPDFToolStripMenuItem_Click);
            // 
            // batchToolStripMenuItem
            // 
            this.batchToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.batchCompareDocumentsToolStripMenuItem,
            this.toolStripMenuItem15,
            this.batchChangePermissionsToolStripMenuItem1,
            this.batchHeadersFootersToolStripMenuItem,
            this.BatchCropPageSetupToolStripMenuItem,
            this.rotatePagesToolStripMenuItem1,
            this.batchApplyStampToolStripMenuItem,
            this.toolStripMenuItem12,
            this.BatchReduceFileSizeToolStripMenuItem1,
            this.BatchRepairPageContentToolStripMenuItem,
            this.BatchFlattenPDFToolStripMenuItem,
            this.toolStripMenuItem14,
            this.batchPrintToolStripMenuItem});
            this.batchToolStripMenuItem.Name = "batchToolStripMenuItem";
            resources.ApplyResources(this.batchToolStripMenuItem, "batchToolStripMenuItem");
            // 
            // batchCompareDocumentsToolStripMenuItem
            // 
            this.batchCompareDocumentsToolStripMenuItem.Name = "batchCompareDocumentsToolStripMenuItem";
            resources.ApplyResources(this.batchCompareDocumentsToolStripMenuItem, "batchCompareDocumentsToolStripMenuItem");
            this.batchCompareDocumentsToolStripMenuItem.Click += new System.EventHandler(this.batchCompareDocumentsToolStripMenuItem_Click);
            // 
            // toolStripMenuItem15
            // 
            this.toolStripMenuItem15.Name = "toolStripMenuItem15";
            resources.ApplyResources(this.toolStripMenuItem15, "toolStripMenuItem15");
            // 
            // batchChangePermissionsToolStripMenuItem1
            // 
            this.batchChangePermissionsToolStripMenuItem1.Image = global::Mirilix.Redline.Properties.Resources.PDF组织_DocumentSecurity;
            this.batchChangePermissionsToolStripMenuItem1.Name = "batchChangePermissionsToolStripMenuItem1";
            resources.ApplyResources(this.batchChangePermissionsToolStripMenuItem1, "batchChangePermissionsToolStripMenuItem1");
            this.batchChangePermissionsToolStripMenuItem1.Click += new System.EventHandler(this.batchChangePermissionsToolStripMenuItem_Click);
            // 
            // batchHeadersFootersToolStripMenuItem
            // 
            this.batchHeadersFootersToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.PDF组织_HeadersandFooters;
            this.batchHeadersFootersToolStripMenuItem.Name = "batchHeadersFootersToolStripMenuItem";
            resources.ApplyResources(this.batchHeadersFootersToolStripMenuItem, "batchHeadersFootersToolStripMenuItem");
            this.batchHeadersFootersToolStripMenuItem.Click += new System.EventHandler(this.batchHeadersFootersToolStripMenuItem_Click);
            // 
            // BatchCropPageSetupToolStripMenuItem
            // 
            this.BatchCropPageSetupToolStripMenuItem.Name = "BatchCropPageSetupToolStripMenuItem";
            resources.ApplyResources(this.BatchCropPageSetupToolStripMenuItem, "BatchCropPageSetupToolStripMenuItem");
            this.BatchCropPageSetupToolStripMenuItem.Click += new System.EventHandler(this.BatchCropPageSetupToolStripMenuItem_Click);
            // 
            // rotatePagesToolStripMenuItem1
            // 
            this.rotatePagesToolStripMenuItem1.Name = "rotatePagesToolStripMenuItem1";
            resources.ApplyResources(this.rotatePagesToolStripMenuItem1, "rotatePagesToolStripMenuItem1");
            this.rotatePagesToolStripMenuItem1.Click += new System.EventHandler(this.rotatePagesToolStripMenuItem1_Click);
            // 
            // batchApplyStampToolStripMenuItem
            // 
            this.batchApplyStampToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.PDF组织_Stamp;
            this.batchApplyStampToolStripMenuItem.Name = "batchApplyStampToolStripMenuItem";
            resources.ApplyResources(this.batchApplyStampToolStripMenuItem, "batchApplyStampToolStripMenuItem");
            this.batchApplyStampToolStripMenuItem.Click += new System.EventHandler(this.batchApplyStampToolStripMenuItem_Click);
            // 
            // toolStripMenuItem12
            // 
            this.toolStripMenuItem12.Name = "toolStripMenuItem12";
            resources.ApplyResources(this.toolStripMenuItem12, "toolStripMenuItem12");
            // 
            // BatchReduceFileSizeToolStripMenuItem1
            // 
            this.BatchReduceFileSizeToolStripMenuItem1.Name = "BatchReduceFileSizeToolStripMenuItem1";
            resources.ApplyResources(this.BatchReduceFileSizeToolStripMenuItem1, "BatchReduceFileSizeToolStripMenuItem1");
            this.BatchReduceFileSizeToolStripMenuItem1.Click += new System.EventHandler(this.ReduceFileSizeToolStripMenuItem_Click);
            // 
            // BatchRepairPageContentToolStripMenuItem
            // 
            this.BatchRepairPageContentToolStripMenuItem.Name = "BatchRepairPageContentToolStripMenuItem";
            resources.ApplyResources(this.BatchRepairPageContentToolStripMenuItem, "BatchRepairPageContentToolStripMenuItem");
            this.BatchRepairPageContentToolStripMenuItem.Click += new System.EventHandler(this.RepairPageContentToolStripMenuItem_Click);
            // 
            // BatchFlattenPDFToolStripMenuItem
            // 
            this.BatchFlattenPDFToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.PDF压平_FlattenMarkups;
            this.BatchFlattenPDFToolStripMenuItem.Name = "BatchFlattenPDFToolStripMenuItem";
            resources.ApplyResources(this.BatchFlattenPDFToolStripMenuItem, "BatchFlattenPDFToolStripMenuItem");
            this.BatchFlattenPDFToolStripMenuItem.Click += new System.EventHandler(this.FlattenPDFMarkupToolStripMenuItem_Click);
            // 
            // toolStripMenuItem14
            // 
            this.toolStripMenuItem14.Name = "toolStripMenuItem14";
            resources.ApplyResources(this.toolStripMenuItem14, "toolStripMenuItem14");
            // 
            // batchPrintToolStripMenuItem
            // 
            this.batchPrintToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.打印_Print;
            this.batchPrintToolStripMenuItem.Name = "batchPrintToolStripMenuItem";
            resources.ApplyResources(this.batchPrintToolStripMenuItem, "batchPrintToolStripMenuItem");
            this.batchPrintToolStripMenuItem.Click += new System.EventHandler(this.BatchPrintToolStripMenuItem_Click);
            // 
            // toolStripSeporator11
            // 
            this.toolStripSeporator11.Name = "toolStripSeporator11";
            resources.ApplyResources(this.toolStripSeporator11, "toolStripSeporator11");
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.打开_Open;
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            resources.ApplyResources(this.openToolStripMenuItem, "openToolStripMenuItem");
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // closeToolStripMenuItem
            // 
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            resources.ApplyResources(this.closeToolStripMenuItem, "closeToolStripMenuItem");
            this.closeToolStripMenuItem.Click += new System.EventHandler(this.closeToolStripMenuItem_Click);
            // 
            // emailToolStripMenuItem
            // 
            this.emailToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.通信分发_eMail;
            this.emailToolStripMenuItem.Name = "emailToolStripMenuItem";
            resources.ApplyResources(this.emailToolStripMenuItem, "emailToolStripMenuItem");
            this.emailToolStripMenuItem.Click += new System.EventHandler(this.emailToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.保存_Save;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            resources.ApplyResources(this.saveToolStripMenuItem, "saveToolStripMenuItem");
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            resources.ApplyResources(this.saveAsToolStripMenuItem, "saveAsToolStripMenuItem");
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // saveAllToolStripMenuItem
            // 
            this.saveAllToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.保存所有文档_Save_All;
            this.saveAllToolStripMenuItem.Name = "saveAllToolStripMenuItem";
            resources.ApplyResources(this.saveAllToolStripMenuItem, "saveAllToolStripMenuItem");
            this.saveAllToolStripMenuItem.Click += new System.EventHandler(this.saveAllToolStripMenuItem_Click);
            // 
            // revertToolStripMenuItem
            // 
            this.revertToolStripMenuItem.Name = "revertToolStripMenuItem";
            resources.ApplyResources(this.revertToolStripMenuItem, "revertToolStripMenuItem");
            // 
            // publishToolStripMenuItem
            // 
            this.publishToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pDFCompressed15ToolStripMenuItem,
            this.pDFUncompressedToolStripMenuItem});
            this.publishToolStripMenuItem.Name = "publishToolStripMenuItem";
            resources.ApplyResources(this.publishToolStripMenuItem, "publishToolStripMenuItem");
            // 
            // pDFCompressed15ToolStripMenuItem
            // 
            this.pDFCompressed15ToolStripMenuItem.Name = "pDFCompressed15ToolStripMenuItem";
            resources.ApplyResources(this.pDFCompressed15ToolStripMenuItem, "pDFCompressed15ToolStripMenuItem");
            this.pDFCompressed15ToolStripMenuItem.Click += new System.EventHandler(this.publishPdfLegacyToolStripMenuItem_Click);
            // 
            // pDFUncompressedToolStripMenuItem
            // 
            this.pDFUncompressedToolStripMenuItem.Name = "pDFUncompressedToolStripMenuItem";
            resources.ApplyResources(this.pDFUncompressedToolStripMenuItem, "pDFUncompressedToolStripMenuItem");
            this.pDFUncompressedToolStripMenuItem.Click += new System.EventHandler(this.publishUncompressedToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // exportAsToolStripMenuItem
            // 
            this.exportAsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveAsTIFFToolStripMenuItem,
            this.saveAsJPEGToolStripMenuItem,
            this.saveAsPNGToolStripMenuItem,
            this.saveAsGIFToolStripMenuItem,
            this.saveAsBitmapToolStripMenuItem,
            this.saveAsTextToolStripMenuItem});
            this.exportAsToolStripMenuItem.Name = "exportAsToolStripMenuItem";
            resources.ApplyResources(this.exportAsToolStripMenuItem, "exportAsToolStripMenuItem");
            // 
            // saveAsTIFFToolStripMenuItem
            // 
            this.saveAsTIFFToolStripMenuItem.Name = "saveAsTIFFToolStripMenuItem";
            resources.ApplyResources(this.saveAsTIFFToolStripMenuItem, "saveAsTIFFToolStripMenuItem");
            this.saveAsTIFFToolStripMenuItem.Click += new System.EventHandler(this.saveAsTIFFToolStripMenuItem_Click);
            // 
            // saveAsJPEGToolStripMenuItem
            // 
            this.saveAsJPEGToolStripMenuItem.Name = "saveAsJPEGToolStripMenuItem";
            resources.ApplyResources(this.saveAsJPEGToolStripMenuItem, "saveAsJPEGToolStripMenuItem");
            this.saveAsJPEGToolStripMenuItem.Click += new System.EventHandler(this.saveAsJPGToolStripMenuItem_Click);
            // 
            // saveAsPNGToolStripMenuItem
            // 
            this.saveAsPNGToolStripMenuItem.Name = "saveAsPNGToolStripMenuItem";
            resources.ApplyResources(this.saveAsPNGToolStripMenuItem, "saveAsPNGToolStripMenuItem");
            this.saveAsPNGToolStripMenuItem.Click += new System.EventHandler(this.saveAsPNGToolStripMenuItem_Click);
            // 
            // saveAsGIFToolStripMenuItem
            // 
            this.saveAsGIFToolStripMenuItem.Name = "saveAsGIFToolStripMenuItem";
            resources.ApplyResources(this.saveAsGIFToolStripMenuItem, "saveAsGIFToolStripMenuItem");
            this.saveAsGIFToolStripMenuItem.Click += new System.EventHandler(this.saveAsGIFToolStripMenuItem_Click);
            // 
            // saveAsBitmapToolStripMenuItem
            // 
            this.saveAsBitmapToolStripMenuItem.Name = "saveAsBitmapToolStripMenuItem";
            resources.ApplyResources(this.saveAsBitmapToolStripMenuItem, "saveAsBitmapToolStripMenuItem");
            this.saveAsBitmapToolStripMenuItem.Click += new System.EventHandler(this.saveAsBMPToolStripMenuItem_Click);
            // 
            // saveAsTextToolStripMenuItem
            // 
            this.saveAsTextToolStripMenuItem.Name = "saveAsTextToolStripMenuItem";
            resources.ApplyResources(this.saveAsTextToolStripMenuItem, "saveAsTextToolStripMenuItem");
            this.saveAsTextToolStripMenuItem.Click += new System.EventHandler(this.saveAsTextToolStripMenuItem_Click);
            // 
            // commentsToolStripMenuItem
            // 
            this.commentsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.importToolStripMenuItem,
            this.exportToolStripMenuItem,
            this.summaryToolStripMenuItem,
            this.toolStripSeparator13,
            this.exportAsMarkupsOnlyToolStripMenuItem});
            this.commentsToolStripMenuItem.Name = "commentsToolStripMenuItem";
            resources.ApplyResources(this.commentsToolStripMenuItem, "commentsToolStripMenuItem");
            // 
            // importToolStripMenuItem
            // 
            this.importToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.评论议题_ImportMarkups;
            this.importToolStripMenuItem.Name = "importToolStripMenuItem";
            resources.ApplyResources(this.importToolStripMenuItem, "importToolStripMenuItem");
            this.importToolStripMenuItem.Click += new System.EventHandler(this.importToolStripMenuItem_Click);
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.评论议题_ExportMarkups;
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            resources.ApplyResources(this.exportToolStripMenuItem, "exportToolStripMenuItem");
            this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            // 
            // summaryToolStripMenuItem
            // 
            this.summaryToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cSVSummaryToolStripMenuItem,
            this.xMLSummaryToolStripMenuItem,
            this.pDFSummaryToolStripMenuItem,
            this.printSummaryToolStripMenuItem});
            this.summaryToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.评论议题_Summary;
            this.summaryToolStripMenuItem.Name = "summaryToolStripMenuItem";
            resources.ApplyResources(this.summaryToolStripMenuItem, "summaryToolStripMenuItem");
            // 
            // cSVSummaryToolStripMenuItem
            // 
            this.cSVSummaryToolStripMenuItem.Name = "cSVSummaryToolStripMenuItem";
            resources.ApplyResources(this.cSVSummaryToolStripMenuItem, "cSVSummaryToolStripMenuItem");
            this.cSVSummaryToolStripMenuItem.Click += new System.EventHandler(this.ExportCommentSummaryToolStripMenuItem_Click);
            // 
            // xMLSummaryToolStripMenuItem
            // 
            this.xMLSummaryToolStripMenuItem.Name = "xMLSummaryToolStripMenuItem";
            resources.ApplyResources(this.xMLSummaryToolStripMenuItem, "xMLSummaryToolStripMenuItem");
            this.xMLSummaryToolStripMenuItem.Click += new System.EventHandler(this.ExportCommentSummaryToolStripMenuItem_Click);
            // 
            // pDFSummaryToolStripMenuItem
            // 
            this.pDFSummaryToolStripMenuItem.Name = "pDFSummaryToolStripMenuItem";
            resources.ApplyResources(this.pDFSummaryToolStripMenuItem, "pDFSummaryToolStripMenuItem");
            this.pDFSummaryToolStripMenuItem.Click += new System.EventHandler(this.ExportCommentSummaryToolStripMenuItem_Click);
            // 
            // printSummaryToolStripMenuItem
            // 
            this.printSummaryToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.打印_Print;
            this.printSummaryToolStripMenuItem.Name = "printSummaryToolStripMenuItem";
            resources.ApplyResources(this.printSummaryToolStripMenuItem, "printSummaryToolStripMenuItem");
            this.printSummaryToolStripMenuItem.Click += new System.EventHandler(this.ExportCommentSummaryToolStripMenuItem_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            resources.ApplyResources(this.toolStripSeparator13, "toolStripSeparator13");
            // 
            // exportAsMarkupsOnlyToolStripMenuItem
            // 
            this.exportAsMarkupsOnlyToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveAsPDFMarkupsOnlyToolStripMenuItem,
            this.saveAsTIFFMarkupsOnlyToolStripMenuItem,
            this.saveAsJPEGMarkupsOnlyToolStripMenuItem,
            this.saveAsPNGMarkupsOnlyToolStripMenuItem,
            this.saveAsGifMarkupsOnlyToolStripMenuItem,
            this.saveAsBitmapMarkupsOnlyToolStripMenuItem});
            this.exportAsMarkupsOnlyToolStripMenuItem.Name = "exportAsMarkupsOnlyToolStripMenuItem";
            resources.ApplyResources(this.exportAsMarkupsOnlyToolStripMenuItem, "exportAsMarkupsOnlyToolStripMenuItem");
            // 
            // saveAsPDFMarkupsOnlyToolStripMenuItem
            // 
            this.saveAsPDFMarkupsOnlyToolStripMenuItem.Name = "saveAsPDFMarkupsOnlyToolStripMenuItem";
            resources.ApplyResources(this.saveAsPDFMarkupsOnlyToolStripMenuItem, "saveAsPDFMarkupsOnlyToolStripMenuItem");
            this.saveAsPDFMarkupsOnlyToolStripMenuItem.Click += new System.EventHandler(this.saveAsPDFMarkupsOnlyToolStripMenuItem_Click);
            // 
            // saveAsTIFFMarkupsOnlyToolStripMenuItem
            // 
            this.saveAsTIFFMarkupsOnlyToolStripMenuItem.Name = "saveAsTIFFMarkupsOnlyToolStripMenuItem";
            resources.ApplyResources(this.saveAsTIFFMarkupsOnlyToolStripMenuItem, "saveAsTIFFMarkupsOnlyToolStripMenuItem");
            this.saveAsTIFFMarkupsOnlyToolStripMenuItem.Click += new System.EventHandler(this.saveAsTIFFMarkupsOnlyToolStripMenuItem_Click);
            // 
            // saveAsJPEGMarkupsOnlyToolStripMenuItem
            // 
            this.saveAsJPEGMarkupsOnlyToolStripMenuItem.Name = "saveAsJPEGMarkupsOnlyToolStripMenuItem";
            resources.ApplyResources(this.saveAsJPEGMarkupsOnlyToolStripMenuItem, "saveAsJPEGMarkupsOnlyToolStripMenuItem");
            this.saveAsJPEGMarkupsOnlyToolStripMenuItem.Click += new System.EventHandler(this.saveAsJPEGMarkupsOnlyToolStripMenuItem_Click);
            // 
            // saveAsPNGMarkupsOnlyToolStripMenuItem
            // 
            this.saveAsPNGMarkupsOnlyToolStripMenuItem.Name = "saveAsPNGMarkupsOnlyToolStripMenuItem";
            resources.ApplyResources(this.saveAsPNGMarkupsOnlyToolStripMenuItem, "saveAsPNGMarkupsOnlyToolStripMenuItem");
            this.saveAsPNGMarkupsOnlyToolStripMenuItem.Click += new System.EventHandler(this.saveAsPNGMarkupsOnlyToolStripMenuItem_Click);
            // 
            // saveAsGifMarkupsOnlyToolStripMenuItem
            // 
            this.saveAsGifMarkupsOnlyToolStripMenuItem.Name = "saveAsGifMarkupsOnlyToolStripMenuItem";
            resources.ApplyResources(this.saveAsGifMarkupsOnlyToolStripMenuItem, "saveAsGifMarkupsOnlyToolStripMenuItem");
            this.saveAsGifMarkupsOnlyToolStripMenuItem.Click += new System.EventHandler(this.saveAsGifMarkupsOnlyToolStripMenuItem_Click);
            // 
            // saveAsBitmapMarkupsOnlyToolStripMenuItem
            // 
            this.saveAsBitmapMarkupsOnlyToolStripMenuItem.Name = "saveAsBitmapMarkupsOnlyToolStripMenuItem";
            resources.ApplyResources(this.saveAsBitmapMarkupsOnlyToolStripMenuItem, "saveAsBitmapMarkupsOnlyToolStripMenuItem");
            this.saveAsBitmapMarkupsOnlyToolStripMenuItem.Click += new System.EventHandler(this.saveAsBitmapMarkupsOnlyToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // documentPropertiesToolStripMenuItem
            // 
            this.documentPropertiesToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.文件属性_DocumentProperties;
            this.documentPropertiesToolStripMenuItem.Name = "documentPropertiesToolStripMenuItem";
            resources.ApplyResources(this.documentPropertiesToolStripMenuItem, "documentPropertiesToolStripMenuItem");
            this.documentPropertiesToolStripMenuItem.Click += new System.EventHandler(this.documentPropertiesToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.打印_Print;
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            resources.ApplyResources(this.printToolStripMenuItem, "printToolStripMenuItem");
            this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // recentFilesToolStripMenuItem
            // 
            this.recentFilesToolStripMenuItem.Name = "recentFilesToolStripMenuItem";
            resources.ApplyResources(this.recentFilesToolStripMenuItem, "recentFilesToolStripMenuItem");
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.undoToolStripMenuItem,
            this.redoToolStripMenuItem,
            this.toolStripSeparator10,
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.toolStripSeparator11,
            this.selectAllTextToolStripMenuItem,
            this.selectTextToolStripMenuItem,
            this.editTextToolStripMenuItem,
            this.toolStripMenuItem18,
            this.redactionToolStripMenuItem,
            this.toolStripSeparator25,
            this.selectAllToolStripMenuItem,
            this.selectImageToolStripMenuItem,
            this.lassoToolStripMenuItem,
            this.toolStripSeparator12,
            this.addBookmarkToolStripMenuItem,
            this.toolStripSeparator23,
            this.checkSpellingInMarkupsFormFieldsToolStripMenuItem,
            this.lookupWordToolStripMenuItem,
            this.searchToolStripMenuItem,
            this.searchResultsToolStripMenuItem,
            this.toolStripSeparator14,
            this.preferencesToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
            // 
            // undoToolStripMenuItem
            // 
            this.undoToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.撤消_Undo;
            this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
            resources.ApplyResources(this.undoToolStripMenuItem, "undoToolStripMenuItem");
            this.undoToolStripMenuItem.Click += new System.EventHandler(this.undoToolStripMenuItem_Click);
            // 
            // redoToolStripMenuItem
            // 
            this.redoToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.恢复_Redo;
            this.redoToolStripMenuItem.Name = "redoToolStripMenuItem";
            resources.ApplyResources(this.redoToolStripMenuItem, "redoToolStripMenuItem");
            this.redoToolStripMenuItem.Click += new System.EventHandler(this.redoToolStripMenuItem_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.剪切_Cut;
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            resources.ApplyResources(this.cutToolStripMenuItem, "cutToolStripMenuItem");
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.复制_Copy;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.粘贴_Paste;
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            resources.ApplyResources(this.pasteToolStripMenuItem, "pasteToolStripMenuItem");
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.删除_Delete;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
            // 
            // selectAllTextToolStripMenuItem
            // 
            this.selectAllTextToolStripMenuItem.Name = "selectAllTextToolStripMenuItem";
            resources.ApplyResources(this.selectAllTextToolStripMenuItem, "selectAllTextToolStripMenuItem");
            this.selectAllTextToolStripMenuItem.Click += new System.EventHandler(this.selectAllTextToolStripMenuItem_Click);
            // 
            // selectTextToolStripMenuItem
            // 
            this.selectTextToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.选择文本_SelectWords;
            this.selectTextToolStripMenuItem.Name = "selectTextToolStripMenuItem";
            resources.ApplyResources(this.selectTextToolStripMenuItem, "selectTextToolStripMenuItem");
            this.selectTextToolStripMenuItem.Click += new System.EventHandler(this.selectTextToolStripMenuItem_Click);
            // 
            // editTextToolStripMenuItem
            // 
            this.editTextToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.编辑文本_EditText;
            this.editTextToolStripMenuItem.Name = "editTextToolStripMenuItem";
            resources.ApplyResources(this.editTextToolStripMenuItem, "editTextToolStripMenuItem");
            this.editTextToolStripMenuItem.Click += new System.EventHandler(this.editTextToolStripMenuItem_Click);
            // 
            // toolStripMenuItem18
            // 
            this.toolStripMenuItem18.Name = "toolStripMenuItem18";
            resources.ApplyResources(this.toolStripMenuItem18, "toolStripMenuItem18");
            // 
            // redactionToolStripMenuItem
            // 
            this.redactionToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.markForRedactionToolStripMenuItem,
            this.markTextForRedactionToolStripMenuItem,
            this.applyRedactionsToolStripMenuItem});
            this.redactionToolStripMenuItem.Name = "redactionToolStripMenuItem";
            resources.ApplyResources(this.redactionToolStripMenuItem, "redactionToolStripMenuItem");
            // 
            // markForRedactionToolStripMenuItem
            // 
            this.markForRedactionToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.编修_Redaction;
            this.markForRedactionToolStripMenuItem.Name = "markForRedactionToolStripMenuItem";
            resources.ApplyResources(this.markForRedactionToolStripMenuItem, "markForRedactionToolStripMenuItem");
            this.markForRedactionToolStripMenuItem.Click += new System.EventHandler(this.markForRedactionToolStripMenuItem_Click);
            // 
            // markTextForRedactionToolStripMenuItem
            // 
            this.markTextForRedactionToolStripMenuItem.Name = "markTextForRedactionToolStripMenuItem";
            resources.ApplyResources(this.markTextForRedactionToolStripMenuItem, "markTextForRedactionToolStripMenuItem");
            this.markTextForRedactionToolStripMenuItem.Click += new System.EventHandler(this.markTextForRedactionToolStripMenuItem_Click);
            // 
            // applyRedactionsToolStripMenuItem
            // 
            this.applyRedactionsToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.编修_ApplyRedactions;
            this.applyRedactionsToolStripMenuItem.Name = "applyRedactionsToolStripMenuItem";
            resources.ApplyResources(this.applyRedactionsToolStripMenuItem, "applyRedactionsToolStripMenuItem");
            this.applyRedactionsToolStripMenuItem.Click += new System.EventHandler(this.applyRedactionsToolStripMenuItem_Click);
            // 
            // toolStripSeparator25
            // 
            this.toolStripSeparator25.Name = "toolStripSeparator25";
            resources.ApplyResources(this.toolStripSeparator25, "toolStripSeparator25");
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            resources.ApplyResources(this.selectAllToolStripMenuItem, "selectAllToolStripMenuItem");
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // selectImageToolStripMenuItem
            // 
            this.selectImageToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.选择图像_SelectImage;
            this.selectImageToolStripMenuItem.Name = "selectImageToolStripMenuItem";
            resources.ApplyResources(this.selectImageToolStripMenuItem, "selectImageToolStripMenuItem");
            this.selectImageToolStripMenuItem.Click += new System.EventHandler(this.selectImageToolStripMenuItem_Click);
            // 
            // lassoToolStripMenuItem
            // 
            this.lassoToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.编辑_LassoSelectTool;
            this.lassoToolStripMenuItem.Name = "lassoToolStripMenuItem";
            resources.ApplyResources(this.lassoToolStripMenuItem, "lassoToolStripMenuItem");
            this.lassoToolStripMenuItem.Click += new System.EventHandler(this.lassoToolStripMenuItem_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
            // 
            // addBookmarkToolStripMenuItem
            // 
            this.addBookmarkToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.添加书签_Bookmark;
            this.addBookmarkToolStripMenuItem.Name = "addBookmarkToolStripMenuItem";
            resources.ApplyResources(this.addBookmarkToolStripMenuItem, "addBookmarkToolStripMenuItem");
            this.addBookmarkToolStripMenuItem.Click += new System.EventHandler(this.addBookmarkToolStripMenuItem_Click);
            // 
            // toolStripSeparator23
            // 
            this.toolStripSeparator23.Name = "toolStripSeparator23";
            resources.ApplyResources(this.toolStripSeparator23, "toolStripSeparator23");
            // 
            // checkSpellingInMarkupsFormFieldsToolStripMenuItem
            // 
            this.checkSpellingInMarkupsFormFieldsToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.拼写检查_CheckSpelling;
            this.checkSpellingInMarkupsFormFieldsToolStripMenuItem.Name = "checkSpellingInMarkupsFormFieldsToolStripMenuItem";
            resources.ApplyResources(this.checkSpellingInMarkupsFormFieldsToolStripMenuItem, "checkSpellingInMarkupsFormFieldsToolStripMenuItem");
            this.checkSpellingInMarkupsFormFieldsToolStripMenuItem.Click += new System.EventHandler(this.checkSpellingInMarkupsFormFieldsToolStripMenuItem_Click);
            // 
            // lookupWordToolStripMenuItem
            // 
            this.lookupWordToolStripMenuItem.Name = "lookupWordToolStripMenuItem";
            resources.ApplyResources(this.lookupWordToolStripMenuItem, "lookupWordToolStripMenuItem");
            this.lookupWordToolStripMenuItem.Click += new System.EventHandler(this.lookupWordToolStripMenuItem_Click);
            // 
            // searchToolStripMenuItem
            // 
            this.searchToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.查找_Search;
            this.searchToolStripMenuItem.Name = "searchToolStripMenuItem";
            resources.ApplyResources(this.searchToolStripMenuItem, "searchToolStripMenuItem");
            this.searchToolStripMenuItem.Click += new System.EventHandler(this.searchToolStripMenuItem_Click);
            // 
            // searchResultsToolStripMenuItem
            // 
            this.searchResultsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.nextResultToolStripMenuItem,
            this.previousResultToolStripMenuItem});
            this.searchResultsToolStripMenuItem.Name = "searchResultsToolStripMenuItem";
            resources.ApplyResources(this.searchResultsToolStripMenuItem, "searchResultsToolStripMenuItem");
            // 
            // nextResultToolStripMenuItem
            // 
            this.nextResultToolStripMenuItem.Name = "nextResultToolStripMenuItem";
            resources.ApplyResources(this.nextResultToolStripMenuItem, "nextResultToolStripMenuItem");
            this.nextResultToolStripMenuItem.Click += new System.EventHandler(this.nextResultToolStripMenuItem_Click);
            // 
            // previousResultToolStripMenuItem
            // 
            this.previousResultToolStripMenuItem.Name = "previousResultToolStripMenuItem";
            resources.ApplyResources(this.previousResultToolStripMenuItem, "previousResultToolStripMenuItem");
            this.previousResultToolStripMenuItem.Click += new System.EventHandler(this.previousResultToolStripMenuItem_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            resources.ApplyResources(this.toolStripSeparator14, "toolStripSeparator14");
            // 
            // preferencesToolStripMenuItem
            // 
            this.preferencesToolStripMenuItem.Name = "preferencesToolStripMenuItem";
            resources.ApplyResources(this.preferencesToolStripMenuItem, "preferencesToolStripMenuItem");
            this.preferencesToolStripMenuItem.Click += new System.EventHandler(this.preferencesToolStripMenuItem_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tabsToolStripMenuItem,
            this.toolbarsToolStripMenuItem,
            this.profilesToolStripMenuItem,
            this.toolSetsToolStripMenuItem,
            this.hatchSetsToolStripMenuItem,
            this.flagsViewFlagsToolStripMenuItem,
            this.menuBarToolStripMenuItem,
            this.statusBarToolStripMenuItem,
            this.navigationBarToolStripMenuItem,
            this.startPageToolStripMenuItem,
            this.newWebTabToolStripMenuItem,
            this.toolStripSeparator3,
            this.selectToolStripMenuItem,
            this.panToolStripMenuItem,
            this.zoomToolStripMenuItem,
            this.toolStripMenuItem5,
            this.actualSizeToolStripMenuItem,
            this.fitPageToolStripMenuItem,
            this.fitWidthToolStripMenuItem,
            this.toolStripSeparator4,
            this.pageLayoutToolStripMenuItem,
            this.rotateViewToolStripMenuItem,
            this.navigationToolStripMenuItem,
            this.toolStripSeparator15,
            this.rulersToolStripMenuItem,
            this.toolStripMenuItem6,
            this.refreshToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            resources.ApplyResources(this.viewToolStripMenuItem, "viewToolStripMenuItem");
            // 
            // tabsToolStripMenuItem
            // 
            this.tabsToolStripMenuItem.Name = "tabsToolStripMenuItem";
            resources.ApplyResources(this.tabsToolStripMenuItem, "tabsToolStripMenuItem");
            // 
            // toolbarsToolStripMenuItem
            // 
            this.toolbarsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolBarFileToolStripMenuItem,
            this.toolBarEditToolStripMenuItem,
            this.toolBarRotateViewToolStripMenuItem,
            this.toolBarZoomToolStripMenuItem,
            this.toolBarTextToolStripMenuItem,
            this.toolBarAdvancedTextToolStripMenuItem,
            this.toolBarShapesToolStripMenuItem,
            this.toolBarAdvancedToolStripMenuItem,
            this.toolBarStyleToolStripMenuItem,
            this.toolBarAppearanceToolStripMenuItem,
            this.toolBarFontToolStripMenuItem,
            this.toolBarAlignmentToolStripMenuItem,
            this.toolBarRedactionToolStripMenuItem,
            this.toolBarDocumentToolStripMenuItem,
            this.toolBarDigitalSignatureToolStripMenuItem,
            this.toolBarControlPointToolStripMenuItem});
            this.toolbarsToolStripMenuItem.Name = "toolbarsToolStripMenuItem";
            resources.ApplyResources(this.toolbarsToolStripMenuItem, "toolbarsToolStripMenuItem");
            // 
            // toolBarFileToolStripMenuItem
            // 
            this.toolBarFileToolStripMenuItem.Name = "toolBarFileToolStripMenuItem";
            resources.ApplyResources(this.toolBarFileToolStripMenuItem, "toolBarFileToolStripMenuItem");
            this.toolBarFileToolStripMenuItem.Click += new System.EventHandler(this.ToolbarFileToolStripMenuItem_Click);
            // 
            // toolBarEditToolStripMenuItem
            // 
            this.toolBarEditToolStripMenuItem.Name = "toolBarEditToolStripMenuItem";
            resources.ApplyResources(this.toolBarEditToolStripMenuItem, "toolBarEditToolStripMenuItem");
            this.toolBarEditToolStripMenuItem.Click += new System.EventHandler(this.toolBarEditToolStripMenuItem_Click);
            // 
            // toolBarRotateViewToolStripMenuItem
            // 
            this.toolBarRotateViewToolStripMenuItem.Name = "toolBarRotateViewToolStripMenuItem";
            resources.ApplyResources(this.toolBarRotateViewToolStripMenuItem, "toolBarRotateViewToolStripMenuItem");
            this.toolBarRotateViewToolStripMenuItem.Click += new System.EventHandler(this.toolBarRotateViewToolStripMenuItem_Click);
            // 
            // toolBarZoomToolStripMenuItem
            // 
            this.toolBarZoomToolStripMenuItem.Name = "toolBarZoomToolStripMenuItem";
            resources.ApplyResources(this.toolBarZoomToolStripMenuItem, "toolBarZoomToolStripMenuItem");
            this.toolBarZoomToolStripMenuItem.Click += new System.EventHandler(this.toolBarZoomToolStripMenuItem_Click);
            // 
            // toolBarTextToolStripMenuItem
            // 
            this.toolBarTextToolStripMenuItem.Name = "toolBarTextToolStripMenuItem";
            resources.ApplyResources(this.toolBarTextToolStripMenuItem, "toolBarTextToolStripMenuItem");
            this.toolBarTextToolStripMenuItem.Click += new System.EventHandler(this.toolBarTextToolStripMenuItem_Click);
            // 
            // toolBarAdvancedTextToolStripMenuItem
            // 
            this.toolBarAdvancedTextToolStripMenuItem.Name = "toolBarAdvancedTextToolStripMenuItem";
            resources.ApplyResources(this.toolBarAdvancedTextToolStripMenuItem, "toolBarAdvancedTextToolStripMenuItem");
            this.toolBarAdvancedTextToolStripMenuItem.Click += new System.EventHandler(this.toolBarAdvancedTextToolStripMenuItem_Click);
            // 
            // toolBarShapesToolStripMenuItem
            // 
            this.toolBarShapesToolStripMenuItem.Name = "toolBarShapesToolStripMenuItem";
            resources.ApplyResources(this.toolBarShapesToolStripMenuItem, "toolBarShapesToolStripMenuItem");
            this.toolBarShapesToolStripMenuItem.Click += new System.EventHandler(this.toolBarShapesToolStripMenuItem_Click);
            // 
            // toolBarAdvancedToolStripMenuItem
            // 
            this.toolBarAdvancedToolStripMenuItem.Name = "toolBarAdvancedToolStripMenuItem";
            resources.ApplyResources(this.toolBarAdvancedToolStripMenuItem, "toolBarAdvancedToolStripMenuItem");
            this.toolBarAdvancedToolStripMenuItem.Click += new System.EventHandler(this.toolBarAdvancedToolStripMenuItem_Click);
            // 
            // toolBarStyleToolStripMenuItem
            // 
            this.toolBarStyleToolStripMenuItem.Name = "toolBarStyleToolStripMenuItem";
            resources.ApplyResources(this.toolBarStyleToolStripMenuItem, "toolBarStyleToolStripMenuItem");
            this.toolBarStyleToolStripMenuItem.Click += new System.EventHandler(this.toolBarStyleToolStripMenuItem_Click);
            // 
            // toolBarAppearanceToolStripMenuItem
            // 
            this.toolBarAppearanceToolStripMenuItem.Name = "toolBarAppearanceToolStripMenuItem";
            resources.ApplyResources(this.toolBarAppearanceToolStripMenuItem, "toolBarAppearanceToolStripMenuItem");
            this.toolBarAppearanceToolStripMenuItem.Click += new System.EventHandler(this.toolBarAppearanceToolStripMenuItem_Click);
            // 
            // toolBarFontToolStripMenuItem
            // 
            this.toolBarFontToolStripMenuItem.Name = "toolBarFontToolStripMenuItem";
            resources.ApplyResources(this.toolBarFontToolStripMenuItem, "toolBarFontToolStripMenuItem");
            this.toolBarFontToolStripMenuItem.Click += new System.EventHandler(this.toolBarFontToolStripMenuItem_Click);
            // 
            // toolBarAlignmentToolStripMenuItem
            // 
            this.toolBarAlignmentToolStripMenuItem.Name = "toolBarAlignmentToolStripMenuItem";
            resources.ApplyResources(this.toolBarAlignmentToolStripMenuItem, "toolBarAlignmentToolStripMenuItem");
            this.toolBarAlignmentToolStripMenuItem.Click += new System.EventHandler(this.toolBarAlignmentToolStripMenuItem_Click);
            // 
            // toolBarRedactionToolStripMenuItem
            // 
            this.toolBarRedactionToolStripMenuItem.Name = "toolBarRedactionToolStripMenuItem";
            resources.ApplyResources(this.toolBarRedactionToolStripMenuItem, "toolBarRedactionToolStripMenuItem");
            this.toolBarRedactionToolStripMenuItem.Click += new System.EventHandler(this.toolBarRedactionToolStripMenuItem_Click);
            // 
            // toolBarDocumentToolStripMenuItem
            // 
            this.toolBarDocumentToolStripMenuItem.Name = "toolBarDocumentToolStripMenuItem";
            resources.ApplyResources(this.toolBarDocumentToolStripMenuItem, "toolBarDocumentToolStripMenuItem");
            this.toolBarDocumentToolStripMenuItem.Click += new System.EventHandler(this.toolBarDocumentToolStripMenuItem_Click);
            // 
            // toolBarDigitalSignatureToolStripMenuItem
            // 
            this.toolBarDigitalSignatureToolStripMenuItem.Name = "toolBarDigitalSignatureToolStripMenuItem";
            resources.ApplyResources(this.toolBarDigitalSignatureToolStripMenuItem, "toolBarDigitalSignatureToolStripMenuItem");
            this.toolBarDigitalSignatureToolStripMenuItem.Click += new System.EventHandler(this.toolBarDigitalSignatureToolStripMenuItem_Click);
            // 
            // toolBarControlPointToolStripMenuItem
            // 
            this.toolBarControlPointToolStripMenuItem.Name = "toolBarControlPointToolStripMenuItem";
            resources.ApplyResources(this.toolBarControlPointToolStripMenuItem, "toolBarControlPointToolStripMenuItem");
            this.toolBarControlPointToolStripMenuItem.Click += new System.EventHandler(this.toolBarControlPointToolStripMenuItem_Click);
            // 
            // profilesToolStripMenuItem
            // 
            this.profilesToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.Profiles;
            this.profilesToolStripMenuItem.Name = "profilesToolStripMenuItem";
            resources.ApplyResources(this.profilesToolStripMenuItem, "profilesToolStripMenuItem");
            // 
            // toolSetsToolStripMenuItem
            // 
            this.toolSetsToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.剪切工具套装;
            this.toolSetsToolStripMenuItem.Name = "toolSetsToolStripMenuItem";
            resources.ApplyResources(this.toolSetsToolStripMenuItem, "toolSetsToolStripMenuItem");
            // 
            // hatchSetsToolStripMenuItem
            // 
            this.hatchSetsToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.剖面图案;
            this.hatchSetsToolStripMenuItem.Name = "hatchSetsToolStripMenuItem";
            resources.ApplyResources(this.hatchSetsToolStripMenuItem, "hatchSetsToolStripMenuItem");
            // 
            // flagsViewFlagsToolStripMenuItem
            // 
            this.flagsViewFlagsToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.标示_Flags;
            this.flagsViewFlagsToolStripMenuItem.Name = "flagsViewFlagsToolStripMenuItem";
            resources.ApplyResources(this.flagsViewFlagsToolStripMenuItem, "flagsViewFlagsToolStripMenuItem");
            this.flagsViewFlagsToolStripMenuItem.Click += new System.EventHandler(this.flagsViewFlagsToolStripMenuItem_Click);
            // 
            // menuBarToolStripMenuItem
            // 
            this.menuBarToolStripMenuItem.Name = "menuBarToolStripMenuItem";
            resources.ApplyResources(this.menuBarToolStripMenuItem, "menuBarToolStripMenuItem");
            this.menuBarToolStripMenuItem.Click += new System.EventHandler(this.menuBarToolStripMenuItem_Click);
            // 
            // statusBarToolStripMenuItem
            // 
            this.statusBarToolStripMenuItem.Name = "statusBarToolStripMenuItem";
            resources.ApplyResources(this.statusBarToolStripMenuItem, "statusBarToolStripMenuItem");
            this.statusBarToolStripMenuItem.Click += new System.EventHandler(this.statusBarToolStripMenuItem_Click);
            // 
            // navigationBarToolStripMenuItem
            // 
            this.navigationBarToolStripMenuItem.Name = "navigationBarToolStripMenuItem";
            resources.ApplyResources(this.navigationBarToolStripMenuItem, "navigationBarToolStripMenuItem");
            this.navigationBarToolStripMenuItem.Click += new System.EventHandler(this.toolBarNavigationToolStripMenuItem_Click);
            // 
            // startPageToolStripMenuItem
            // 
            this.startPageToolStripMenuItem.Name = "startPageToolStripMenuItem";
            resources.ApplyResources(this.startPageToolStripMenuItem, "startPageToolStripMenuItem");
            this.startPageToolStripMenuItem.Click += new System.EventHandler(this.startPageToolStripMenuItem_Click);
            // 
            // newWebTabToolStripMenuItem
            // 
            this.newWebTabToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.新建网页_NewWebTab;
            this.newWebTabToolStripMenuItem.Name = "newWebTabToolStripMenuItem";
            resources.ApplyResources(this.newWebTabToolStripMenuItem, "newWebTabToolStripMenuItem");
            this.newWebTabToolStripMenuItem.Click += new System.EventHandler(this.newWebTabToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // selectToolStripMenuItem
            // 
            this.selectToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.查看模式_Select;
            this.selectToolStripMenuItem.Name = "selectToolStripMenuItem";
            resources.ApplyResources(this.selectToolStripMenuItem, "selectToolStripMenuItem");
            this.selectToolStripMenuItem.Click += new System.EventHandler(this.selectToolStripMenuItem_Click);
            // 
            // panToolStripMenuItem
            // 
            this.panToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.查看模式_Pan;
            this.panToolStripMenuItem.Name = "panToolStripMenuItem";
            resources.ApplyResources(this.panToolStripMenuItem, "panToolStripMenuItem");
            this.panToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenu_View_Pan_OnClick);
            // 
            // zoomToolStripMenuItem
            // 
            this.zoomToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.查看模式_Zoom;
            this.zoomToolStripMenuItem.Name = "zoomToolStripMenuItem";
            resources.ApplyResources(this.zoomToolStripMenuItem, "zoomToolStripMenuItem");
            this.zoomToolStripMenuItem.Click += new System.EventHandler(this.zoomToolStripMenuItem_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            resources.ApplyResources(this.toolStripMenuItem5, "toolStripMenuItem5");
            // 
            // actualSizeToolStripMenuItem
            // 
            this.actualSizeToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.实际尺寸_ActualSize;
            this.actualSizeToolStripMenuItem.Name = "actualSizeToolStripMenuItem";
            resources.ApplyResources(this.actualSizeToolStripMenuItem, "actualSizeToolStripMenuItem");
            this.actualSizeToolStripMenuItem.Click += new System.EventHandler(this.actualSizeToolStripMenuItem_Click);
            // 
            // fitPageToolStripMenuItem
            // 
            this.fitPageToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.符合页面_FitPage;
            this.fitPageToolStripMenuItem.Name = "fitPageToolStripMenuItem";
            resources.ApplyResources(this.fitPageToolStripMenuItem, "fitPageToolStripMenuItem");
            this.fitPageToolStripMenuItem.Click += new System.EventHandler(this.fitPageToolStripMenuItem_Click);
            // 
            // fitWidthToolStripMenuItem
            // 
            this.fitWidthToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.符合宽度_FitWidth;
            this.fitWidthToolStripMenuItem.Name = "fitWidthToolStripMenuItem";
            resources.ApplyResources(this.fitWidthToolStripMenuItem, "fitWidthToolStripMenuItem");
            this.fitWidthToolStripMenuItem.Click += new System.EventHandler(this.fitWidthToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // pageLayoutToolStripMenuItem
            // 
            this.pageLayoutToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sinToolStripMenuItem,
            this.continuousToolStripMenuItem,
            this.sideBySideToolStripMenuItem,
            this.continuousSideBySideToolStripMenuItem});
            this.pageLayoutToolStripMenuItem.Name = "pageLayoutToolStripMenuItem";
            resources.ApplyResources(this.pageLayoutToolStripMenuItem, "pageLayoutToolStripMenuItem");
            // 
            // sinToolStripMenuItem
            // 
            this.sinToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.单页视图_SinglePage;
            this.sinToolStripMenuItem.Name = "sinToolStripMenuItem";
            resources.ApplyResources(this.sinToolStripMenuItem, "sinToolStripMenuItem");
            this.sinToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemView_SinglePage_Click);
            // 
            // continuousToolStripMenuItem
            // 
            this.continuousToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.连续视图_Continuous;
            this.continuousToolStripMenuItem.Name = "continuousToolStripMenuItem";
            resources.ApplyResources(this.continuousToolStripMenuItem, "continuousToolStripMenuItem");
            this.continuousToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemView_Continuous_Click);
            // 
            // sideBySideToolStripMenuItem
            // 
            this.sideBySideToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.两页视图_SideBySide;
            this.sideBySideToolStripMenuItem.Name = "sideBySideToolStripMenuItem";
            resources.ApplyResources(this.sideBySideToolStripMenuItem, "sideBySideToolStripMenuItem");
            this.sideBySideToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemView_SideBySide_Click);
            // 
            // continuousSideBySideToolStripMenuItem
            // 
            this.continuousSideBySideToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.连续双页视图_ContinuousSide_By_Side;
            this.continuousSideBySideToolStripMenuItem.Name = "continuousSideBySideToolStripMenuItem";
            resources.ApplyResources(this.continuousSideBySideToolStripMenuItem, "continuousSideBySideToolStripMenuItem");
            this.continuousSideBySideToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItemView_ContinuousSideBySide_Click);
            // 
            // rotateViewToolStripMenuItem
            // 
            this.rotateViewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clockwiseToolStripMenuItem,
            this.counterclockwiseToolStripMenuItem});
            this.rotateViewToolStripMenuItem.Name = "rotateViewToolStripMenuItem";
            resources.ApplyResources(this.rotateViewToolStripMenuItem, "rotateViewToolStripMenuItem");
            // 
            // clockwiseToolStripMenuItem
            // 
            this.clockwiseToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.顺时针旋转_RotateClockwise;
            this.clockwiseToolStripMenuItem.Name = "clockwiseToolStripMenuItem";
            resources.ApplyResources(this.clockwiseToolStripMenuItem, "clockwiseToolStripMenuItem");
            this.clockwiseToolStripMenuItem.Click += new System.EventHandler(this.clockwiseToolStripMenuItem_Click);
            // 
            // counterclockwiseToolStripMenuItem
            // 
            this.counterclockwiseToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.逆时针旋转_RotateCounterclockwise;
            this.counterclockwiseToolStripMenuItem.Name = "counterclockwiseToolStripMenuItem";
            resources.ApplyResources(this.counterclockwiseToolStripMenuItem, "counterclockwiseToolStripMenuItem");
            this.counterclockwiseToolStripMenuItem.Click += new System.EventHandler(this.counterclockwiseToolStripMenuItem_Click);
            // 
            // navigationToolStripMenuItem
            // 
            this.navigationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.firstPageToolStripMenuItem,
            this.previousPageToolStripMenuItem,
            this.nextPageToolStripMenuItem,
            this.lastPageToolStripMenuItem,
            this.goToPageToolStripMenuItem,
            this.toolStripMenuItem7,
            this.previousViewToolStripMenuItem,
            this.nextViewToolStripMenuItem,
            this.toolStripMenuItem8,
            this.previousDocumentToolStripMenuItem,
            this.nextDocumentToolStripMenuItem});
            this.navigationToolStripMenuItem.Name = "navigationToolStripMenuItem";
            resources.ApplyResources(this.navigationToolStripMenuItem, "navigationToolStripMenuItem");
            // 
            // firstPageToolStripMenuItem
            // 
            this.firstPageToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.首页_First;
            this.firstPageToolStripMenuItem.Name = "firstPageToolStripMenuItem";
            resources.ApplyResources(this.firstPageToolStripMenuItem, "firstPageToolStripMenuItem");
            this.firstPageToolStripMenuItem.Click += new System.EventHandler(this.firstPageToolStripMenuItem_Click);
            // 
            // previousPageToolStripMenuItem
            // 
            this.previousPageToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.前页_Previous;
            this.previousPageToolStripMenuItem.Name = "previousPageToolStripMenuItem";
            resources.ApplyResources(this.previousPageToolStripMenuItem, "previousPageToolStripMenuItem");
            this.previousPageToolStripMenuItem.Click += new System.EventHandler(this.previousPageToolStripMenuItem_Click);
            // 
            // nextPageToolStripMenuItem
            // 
            this.nextPageToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.后页_Next;
            this.nextPageToolStripMenuItem.Name = "nextPageToolStripMenuItem";
            resources.ApplyResources(this.nextPageToolStripMenuItem, "nextPageToolStripMenuItem");
            this.nextPageToolStripMenuItem.Click += new System.EventHandler(this.nextPageToolStripMenuItem_Click);
            // 
            // lastPageToolStripMenuItem
            // 
            this.lastPageToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.末页_Last;
            this.lastPageToolStripMenuItem.Name = "lastPageToolStripMenuItem";
            resources.ApplyResources(this.lastPageToolStripMenuItem, "lastPageToolStripMenuItem");
            this.lastPageToolStripMenuItem.Click += new System.EventHandler(this.lastPageToolStripMenuItem_Click);
            // 
            // goToPageToolStripMenuItem
            // 
            this.goToPageToolStripMenuItem.Name = "goToPageToolStripMenuItem";
            resources.ApplyResources(this.goToPageToolStripMenuItem, "goToPageToolStripMenuItem");
            this.goToPageToolStripMenuItem.Click += new System.EventHandler(this.goToPageToolStripMenuItem_Click);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            resources.ApplyResources(this.toolStripMenuItem7, "toolStripMenuItem7");
            // 
            // previousViewToolStripMenuItem
            // 
            this.previousViewToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.后退_Back;
            this.previousViewToolStripMenuItem.Name = "previousViewToolStripMenuItem";
            resources.ApplyResources(this.previousViewToolStripMenuItem, "previousViewToolStripMenuItem");
            this.previousViewToolStripMenuItem.Click += new System.EventHandler(this.previousViewToolStripMenuItem_Click);
            // 
            // nextViewToolStripMenuItem
            // 
            this.nextViewToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.前进_Forward;
            this.nextViewToolStripMenuItem.Name = "nextViewToolStripMenuItem";
            resources.ApplyResources(this.nextViewToolStripMenuItem, "nextViewToolStripMenuItem");
            this.nextViewToolStripMenuItem.Click += new System.EventHandler(this.nextViewToolStripMenuItem_Click);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            resources.ApplyResources(this.toolStripMenuItem8, "toolStripMenuItem8");
            // 
            // previousDocumentToolStripMenuItem
            // 
            this.previousDocumentToolStripMenuItem.Name = "previousDocumentToolStripMenuItem";
            resources.ApplyResources(this.previousDocumentToolStripMenuItem, "previousDocumentToolStripMenuItem");
            this.previousDocumentToolStripMenuItem.Click += new System.EventHandler(this.previousDocumentToolStripMenuItem_Click);
            // 
            // nextDocumentToolStripMenuItem
            // 
            this.nextDocumentToolStripMenuItem.Name = "nextDocumentToolStripMenuItem";
            resources.ApplyResources(this.nextDocumentToolStripMenuItem, "nextDocumentToolStripMenuItem");
            this.nextDocumentToolStripMenuItem.Click += new System.EventHandler(this.nextDocumentToolStripMenuItem_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            resources.ApplyResources(this.toolStripSeparator15, "toolStripSeparator15");
            // 
            // rulersToolStripMenuItem
            // 
            this.rulersToolStripMenuItem.CheckOnClick = true;
            this.rulersToolStripMenuItem.Name = "rulersToolStripMenuItem";
            resources.ApplyResources(this.rulersToolStripMenuItem, "rulersToolStripMenuItem");
            this.rulersToolStripMenuItem.Click += new System.EventHandler(this.rulersToolStripMenuItem_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            resources.ApplyResources(this.toolStripMenuItem6, "toolStripMenuItem6");
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshToolStripMenuItem_Click);
            // 
            // documentToolStripMenuItem
            // 
            this.documentToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.securityToolStripMenuItem,
            this.signaturesToolStripMenuItem,
            this.formsToolStripMenuItem,
            this.toolStripSeparator19,
            this.compareDocumentsToolStripMenuItem,
            this.toolStripMenuItem9,
            this.headersAndFootersToolStripMenuItem,
            this.pageSetupToolStripMenuItem,
            this.applyStampToolStripMenuItem,
            this.markupSpellingMistakesToolStripMenuItem,
            this.createHyperlinksFromURLsToolStripMenuItem,
            this.toolStripMenuItem10,
            this.insertBlankPageToolStripMenuItem,
            this.insertPagesToolStripMenuItem,
            this.insertLayeredPageToolStripMenuItem,
            this.insertPagesFromScanToolStripMenuItem,
            this.extractPagesToolStripMenuItem,
            this.replacePagesToolStripMenuItem,
            this.deletePagesToolStripMenuItem,
            this.rotatePagesToolStripMenuItem,
            this.cropPagesToolStripMenuItem,
            this.numberingPagesToolStripMenuItem,
            this.toolStripSeparator22,
            this.reduceFileSizeToolStripMenuItem,
            this.cleanseContentToolStripMenuItem,
            this.toolStripMenuItemFlattenMarkups});
            this.documentToolStripMenuItem.Name = "documentToolStripMenuItem";
            resources.ApplyResources(this.documentToolStripMenuItem, "documentToolStripMenuItem");
            // 
            // securityToolStripMenuItem
            // 
            this.securityToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.PDF组织_DocumentSecurity;
            this.securityToolStripMenuItem.Name = "securityToolStripMenuItem";
            resources.ApplyResources(this.securityToolStripMenuItem, "securityToolStripMenuItem");
            this.securityToolStripMenuItem.Click += new System.EventHandler(this.securityToolStripMenuItem_Click);
            // 
            // signaturesToolStripMenuItem
            // 
            this.signaturesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.signDocumentToolStripMenuItem,
            this.addSignatureFieldToolStripMenuItem,
            this.certifyDocumentToolStripMenuItem,
            this.validateSignaturesToolStripMenuItem,
            this.toolStripMenuItem16,
            this.clearAllSignaturesToolStripMenuItem,
            this.toolStripMenuItem17,
            this.digitalIDsToolStripMenuItem,
            this.trustedIdentitiesToolStripMenuItem});
            this.signaturesToolStripMenuItem.Name = "signaturesToolStripMenuItem";
            resources.ApplyResources(this.signaturesToolStripMenuItem, "signaturesToolStripMenuItem");
            // 
            // signDocumentToolStripMenuItem
            // 
            this.signDocumentToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.PDF创作_Signature;
            this.signDocumentToolStripMenuItem.Name = "signDocumentToolStripMenuItem";
            resources.ApplyResources(this.signDocumentToolStripMenuItem, "signDocumentToolStripMenuItem");
            // 
            // addSignatureFieldToolStripMenuItem
            // 
            this.addSignatureFieldToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.PDF创作_SignatureField;
            this.addSignatureFieldToolStripMenuItem.Name = "addSignatureFieldToolStripMenuItem";
            resources.ApplyResources(this.addSignatureFieldToolStripMenuItem, "addSignatureFieldToolStripMenuItem");
            // 
            // certifyDocumentToolStripMenuItem
            // 
            this.certifyDocumentToolStripMenuItem.Name = "certifyDocumentToolStripMenuItem";
            resources.ApplyResources(this.certifyDocumentToolStripMenuItem, "certifyDocumentToolStripMenuItem");
            this.certifyDocumentToolStripMenuItem.Click += new System.EventHandler(this.certifyDocumentDocumentTollstripMenuItem_Click);
            // 
            // validateSignaturesToolStripMenuItem
            // 
            this.validateSignaturesToolStripMenuItem.Name = "validateSignaturesToolStripMenuItem";
            resources.ApplyResources(this.validateSignaturesToolStripMenuItem, "validateSignaturesToolStripMenuItem");
            this.validateSignaturesToolStripMenuItem.Click += new System.EventHandler(this.validateSignaturesDocumentTollstripMenuItem_Click);
            // 
            // toolStripMenuItem16
            // 
            this.toolStripMenuItem16.Name = "toolStripMenuItem16";
            resources.ApplyResources(this.toolStripMenuItem16, "toolStripMenuItem16");
            // 
            // clearAllSignaturesToolStripMenuItem
            // 
            this.clearAllSignaturesToolStripMenuItem.Name = "clearAllSignaturesToolStripMenuItem";
            resources.ApplyResources(this.clearAllSignaturesToolStripMenuItem, "clearAllSignaturesToolStripMenuItem");
            this.clearAllSignaturesToolStripMenuItem.Click += new System.EventHandler(this.clearAllSignaturesDocumentTollstripMenuItem_Click);
            // 
            // toolStripMenuItem17
            // 
            this.toolStripMenuItem17.Name = "toolStripMenuItem17";
            resources.ApplyResources(this.toolStripMenuItem17, "toolStripMenuItem17");
            // 
            // digitalIDsToolStripMenuItem
            // 
            this.digitalIDsToolStripMenuItem.Name = "digitalIDsToolStripMenuItem";
            resources.ApplyResources(this.digitalIDsToolStripMenuItem, "digitalIDsToolStripMenuItem");
            this.digitalIDsToolStripMenuItem.Click += new System.EventHandler(this.digitalIDsToolStripMenuItem_Click);
            // 
            // trustedIdentitiesToolStripMenuItem
            // 
            this.trustedIdentitiesToolStripMenuItem.Name = "trustedIdentitiesToolStripMenuItem";
            resources.ApplyResources(this.trustedIdentitiesToolStripMenuItem, "trustedIdentitiesToolStripMenuItem");
            this.trustedIdentitiesToolStripMenuItem.Click += new System.EventHandler(this.trustedIdentitiesToolStripMenuItem_Click);
            // 
            // formsToolStripMenuItem
            // 
            this.formsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.importFormDataToolStripMenuItem,
            this.exportDataFromFormToolStripMenuItem,
            this.mergeDataToolStripMenuItem,
            this.toolStripMenuItem11,
            this.highlightFieldsToolStripMenuItem,
            this.migrateTypewrittenTextToolStripMenuItem,
            this.resetFormToolStripMenuItem});
            this.formsToolStripMenuItem.Name = "formsToolStripMenuItem";
            resources.ApplyResources(this.formsToolStripMenuItem, "formsToolStripMenuItem");
            // 
            // importFormDataToolStripMenuItem
            // 
            this.importFormDataToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.评论议题_ImportMarkups;
            this.importFormDataToolStripMenuItem.Name = "importFormDataToolStripMenuItem";
            resources.ApplyResources(this.importFormDataToolStripMenuItem, "importFormDataToolStripMenuItem");
            this.importFormDataToolStripMenuItem.Click += new System.EventHandler(this.importFormDataToolStripMenuItem_Click);
            // 
            // exportDataFromFormToolStripMenuItem
            // 
            this.exportDataFromFormToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.评论议题_ExportMarkups;
            this.exportDataFromFormToolStripMenuItem.Name = "exportDataFromFormToolStripMenuItem";
            resources.ApplyResources(this.exportDataFromFormToolStripMenuItem, "exportDataFromFormToolStripMenuItem");
            this.exportDataFromFormToolStripMenuItem.Click += new System.EventHandler(this.exportDataFromFormToolStripMenuItem_Click);
            // 
            // toolStripMenuItem11
            // 
            this.toolStripMenuItem11.Name = "toolStripMenuItem11";
            resources.ApplyResources(this.toolStripMenuItem11, "toolStripMenuItem11");
            // 
            // highlightFieldsToolStripMenuItem
            // 
            this.highlightFieldsToolStripMenuItem.Name = "highlightFieldsToolStripMenuItem";
            resources.ApplyResources(this.highlightFieldsToolStripMenuItem, "highlightFieldsToolStripMenuItem");
            this.highlightFieldsToolStripMenuItem.Click += new System.EventHandler(this.highlightFieldsToolStripMenuItem_Click);
            // 
            // migrateTypewrittenTextToolStripMenuItem
            // 
            this.migrateTypewrittenTextToolStripMenuItem.Name = "migrateTypewrittenTextToolStripMenuItem";
            resources.ApplyResources(this.migrateTypewrittenTextToolStripMenuItem, "migrateTypewrittenTextToolStripMenuItem");
            this.migrateTypewrittenTextToolStripMenuItem.Click += new System.EventHandler(this.migrateTypewrittenTextToolStripMenuItem_Click);
            // 
            // resetFormToolStripMenuItem
            // 
            this.resetFormToolStripMenuItem.Name = "resetFormToolStripMenuItem";
            resources.ApplyResources(this.resetFormToolStripMenuItem, "resetFormToolStripMenuItem");
            this.resetFormToolStripMenuItem.Click += new System.EventHandler(this.resetFormToolStripMenuItem_Click);
            // 
            // toolStripSeparator19
            // 
            this.toolStripSeparator19.Name = "toolStripSeparator19";
            resources.ApplyResources(this.toolStripSeparator19, "toolStripSeparator19");
            // 
            // compareDocumentsToolStripMenuItem
            // 
            this.compareDocumentsToolStripMenuItem.Name = "compareDocumentsToolStripMenuItem";
            resources.ApplyResources(this.compareDocumentsToolStripMenuItem, "compareDocumentsToolStripMenuItem");
            this.compareDocumentsToolStripMenuItem.Click += new System.EventHandler(this.compareDocumentsToolStripMenuItem_Click);
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            resources.ApplyResources(this.toolStripMenuItem9, "toolStripMenuItem9");
            // 
            // headersAndFootersToolStripMenuItem
            // 
            this.headersAndFootersToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.PDF组织_HeadersandFooters;
            this.headersAndFootersToolStripMenuItem.Name = "headersAndFootersToolStripMenuItem";
            resources.ApplyResources(this.headersAndFootersToolStripMenuItem, "headersAndFootersToolStripMenuItem");
            this.headersAndFootersToolStripMenuItem.Click += new System.EventHandler(this.headersAndFootersToolStripMenuItem_Click);
            // 
            // pageSetupToolStripMenuItem
            // 
            this.pageSetupToolStripMenuItem.Name = "pageSetupToolStripMenuItem";
            resources.ApplyResources(this.pageSetupToolStripMenuItem, "pageSetupToolStripMenuItem");
            this.pageSetupToolStripMenuItem.Click += new System.EventHandler(this.pageSetupToolStripMenuItem_Click);
            // 
            // applyStampToolStripMenuItem
            // 
            this.applyStampToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.PDF组织_Stamp;
            this.applyStampToolStripMenuItem.Name = "applyStampToolStripMenuItem";
            resources.ApplyResources(this.applyStampToolStripMenuItem, "applyStampToolStripMenuItem");
            this.applyStampToolStripMenuItem.Click += new System.EventHandler(this.applyStampToolStripMenuItem_Click);
            // 
            // markupSpellingMistakesToolStripMenuItem
            // 
            this.markupSpellingMistakesToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.波浪线_Squiggly;
            this.markupSpellingMistakesToolStripMenuItem.Name = "markupSpellingMistakesToolStripMenuItem";
            resources.ApplyResources(this.markupSpellingMistakesToolStripMenuItem, "markupSpellingMistakesToolStripMenuItem");
            this.markupSpellingMistakesToolStripMenuItem.Click += new System.EventHandler(this.markupSpellingMistakesToolStripMenuItem_Click);
            // 
            // createHyperlinksFromURLsToolStripMenuItem
            // 
            this.createHyperlinksFromURLsToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.超链接_Hyperlink;
            this.createHyperlinksFromURLsToolStripMenuItem.Name = "createHyperlinksFromURLsToolStripMenuItem";
            resources.ApplyResources(this.createHyperlinksFromURLsToolStripMenuItem, "createHyperlinksFromURLsToolStripMenuItem");
            this.createHyperlinksFromURLsToolStripMenuItem.Click += new System.EventHandler(this.createHyperlinksFromURLsToolStripMenuItem_Click);
            // 
            // toolStripMenuItem10
            // 
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            resources.ApplyResources(this.toolStripMenuItem10, "toolStripMenuItem10");
            // 
            // insertBlankPageToolStripMenuItem
            // 
            this.insertBlankPageToolStripMenuItem.Name = "insertBlankPageToolStripMenuItem";
            resources.ApplyResources(this.insertBlankPageToolStripMenuItem, "insertBlankPageToolStripMenuItem");
            this.insertBlankPageToolStripMenuItem.Click += new System.EventHandler(this.insertBlankPageToolStripMenuItem_Click);
            // 
            // insertPagesToolStripMenuItem
            // 
            this.insertPagesToolStripMenuItem.Name = "insertPagesToolStripMenuItem";
            resources.ApplyResources(this.insertPagesToolStripMenuItem, "insertPagesToolStripMenuItem");
            this.insertPagesToolStripMenuItem.Click += new System.EventHandler(this.insertPagesToolStripMenuItem_Click);
            // 
            // insertLayeredPageToolStripMenuItem
            // 
            this.insertLayeredPageToolStripMenuItem.Name = "insertLayeredPageToolStripMenuItem";
            resources.ApplyResources(this.insertLayeredPageToolStripMenuItem, "insertLayeredPageToolStripMenuItem");
            this.insertLayeredPageToolStripMenuItem.Click += new System.EventHandler(this.insertLayeredPageToolStripMenuItem_Click);
            // 
            // insertPagesFromScanToolStripMenuItem
            // 
            this.insertPagesFromScanToolStripMenuItem.Name = "insertPagesFromScanToolStripMenuItem";
            resources.ApplyResources(this.insertPagesFromScanToolStripMenuItem, "insertPagesFromScanToolStripMenuItem");
            this.insertPagesFromScanToolStripMenuItem.Click += new System.EventHandler(this.insertPagesFromScanToolStripMenuItem_Click);
            // 
            // extractPagesToolStripMenuItem
            // 
            this.extractPagesToolStripMenuItem.Name = "extractPagesToolStripMenuItem";
            resources.ApplyResources(this.extractPagesToolStripMenuItem, "extractPagesToolStripMenuItem");
            this.extractPagesToolStripMenuItem.Click += new System.EventHandler(this.extractPagesToolStripMenuItem_Click);
            // 
            // replacePagesToolStripMenuItem
            // 
            this.replacePagesToolStripMenuItem.Name = "replacePagesToolStripMenuItem";
            resources.ApplyResources(this.replacePagesToolStripMenuItem, "replacePagesToolStripMenuItem");
            this.replacePagesToolStripMenuItem.Click += new System.EventHandler(this.replacePagesToolStripMenuItem_Click);
            // 
            // deletePagesToolStripMenuItem
            // 
            this.deletePagesToolStripMenuItem.Name = "deletePagesToolStripMenuItem";
            resources.ApplyResources(this.deletePagesToolStripMenuItem, "deletePagesToolStripMenuItem");
            this.deletePagesToolStripMenuItem.Click += new System.EventHandler(this.deletePagesToolStripMenuItem_Click);
            // 
            // rotatePagesToolStripMenuItem
            // 
            this.rotatePagesToolStripMenuItem.Name = "rotatePagesToolStripMenuItem";
            resources.ApplyResources(this.rotatePagesToolStripMenuItem, "rotatePagesToolStripMenuItem");
            this.rotatePagesToolStripMenuItem.Click += new System.EventHandler(this.rotatePagesToolStripMenuItem_Click);
            // 
            // cropPagesToolStripMenuItem
            // 
            this.cropPagesToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.PDF组织_Crop;
            this.cropPagesToolStripMenuItem.Name = "cropPagesToolStripMenuItem";
            resources.ApplyResources(this.cropPagesToolStripMenuItem, "cropPagesToolStripMenuItem");
            this.cropPagesToolStripMenuItem.Click += new System.EventHandler(this.cropPagesToolStripMenuItem_Click);
            // 
            // numberingPagesToolStripMenuItem
            // 
            this.numberingPagesToolStripMenuItem.Name = "numberingPagesToolStripMenuItem";
            resources.ApplyResources(this.numberingPagesToolStripMenuItem, "numberingPagesToolStripMenuItem");
            this.numberingPagesToolStripMenuItem.Click += new System.EventHandler(this.numberingPagesToolStripMenuItem_Click);
            // 
            // toolStripSeparator22
            // 
            this.toolStripSeparator22.Name = "toolStripSeparator22";
            resources.ApplyResources(this.toolStripSeparator22, "toolStripSeparator22");
            // 
            // reduceFileSizeToolStripMenuItem
            // 
            this.reduceFileSizeToolStripMenuItem.Name = "reduceFileSizeToolStripMenuItem";
            resources.ApplyResources(this.reduceFileSizeToolStripMenuItem, "reduceFileSizeToolStripMenuItem");
            this.reduceFileSizeToolStripMenuItem.Click += new System.EventHandler(this.reduceFileSizeToolStripMenuItem_Click);
            // 
            // cleanseContentToolStripMenuItem
            // 
            this.cleanseContentToolStripMenuItem.Name = "cleanseContentToolStripMenuItem";
            resources.ApplyResources(this.cleanseContentToolStripMenuItem, "cleanseContentToolStripMenuItem");
            this.cleanseContentToolStripMenuItem.Click += new System.EventHandler(this.cleanseContentToolStripMenuItem_Click);
            // 
            // toolStripMenuItemFlattenMarkups
            // 
            this.toolStripMenuItemFlattenMarkups.Image = global::Mirilix.Redline.Properties.Resources.PDF压平_FlattenMarkups;
            this.toolStripMenuItemFlattenMarkups.Name = "toolStripMenuItemFlattenMarkups";
            resources.ApplyResources(this.toolStripMenuItemFlattenMarkups, "toolStripMenuItemFlattenMarkups");
            this.toolStripMenuItemFlattenMarkups.Click += new System.EventHandler(this.toolStripMenuItemFlattenMarkups_Click);
            // 
            // markupToolStripMenuItem
            // 
            this.markupToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.freeTextToolStripMenuItem,
            this.typewriterToolStripMenuItem,
            this.noteToolStripMenuItem,
            this.flagToolStripMenuItem,
            this.toolStripMenuItem1,
            this.pencilToolStripMenuItem,
            this.highlightToolStripMenuItem,
            this.erasorToolStripMenuItem,
            this.toolStripMenuItem2,
            this.reviewTextToolStripMenuItem,
            this.underlineTextToolStripMenuItem,
            this.squigglyTextToolStripMenuItem,
            this.crossOutTextToolStripMenuItem,
            this.toolStripMenuItem13,
            this.lineToolStripMenuItem,
            this.arrowToolStripMenuItem,
            this.arcToolStripMenuItem,
            this.polyLineToolStripMenuItem,
            this.calloutToolStripMenuItem,
            this.leaderLineToolStripMenuItem,
            this.toolStripMenuItem3,
            this.rectangleToolStripMenuItem,
            this.ellipseToolStripMenuItem,
            this.polygonToolStripMenuItem,
            this.cloudToolStripMenuItem,
            this.toolStripMenuItem4,
            this.imageToolStripMenuItem,
            this.imageFromScannerToolStripMenuItem,
            this.hyperlinkToolStripMenuItem,
            this.stampToolStripMenuItem,
            this.fileAttachmentToolStripMenuItem});
            this.markupToolStripMenuItem.Name = "markupToolStripMenuItem";
            resources.ApplyResources(this.markupToolStripMenuItem, "markupToolStripMenuItem");
            // 
            // freeTextToolStripMenuItem
            // 
            this.freeTextToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.自由文本_FreeText;
            this.freeTextToolStripMenuItem.Name = "freeTextToolStripMenuItem";
            resources.ApplyResources(this.freeTextToolStripMenuItem, "freeTextToolStripMenuItem");
            // 
            // typewriterToolStripMenuItem
            // 
            this.typewriterToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.打字机_Typewriter;
            this.typewriterToolStripMenuItem.Name = "typewriterToolStripMenuItem";
            resources.ApplyResources(this.typewriterToolStripMenuItem, "typewriterToolStripMenuItem");
            // 
            // noteToolStripMenuItem
            // 
            this.noteToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.注释_Note;
            this.noteToolStripMenuItem.Name = "noteToolStripMenuItem";
            resources.ApplyResources(this.noteToolStripMenuItem, "noteToolStripMenuItem");
            // 
            // flagToolStripMenuItem
            // 
            this.flagToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.标记_Flag;
            this.flagToolStripMenuItem.Name = "flagToolStripMenuItem";
            resources.ApplyResources(this.flagToolStripMenuItem, "flagToolStripMenuItem");
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // pencilToolStripMenuItem
            // 
            this.pencilToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.铅笔_Pencil;
            this.pencilToolStripMenuItem.Name = "pencilToolStripMenuItem";
            resources.ApplyResources(this.pencilToolStripMenuItem, "pencilToolStripMenuItem");
            // 
            // highlightToolStripMenuItem
            // 
            this.highlightToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.高亮_Highlight;
            this.highlightToolStripMenuItem.Name = "highlightToolStripMenuItem";
            resources.ApplyResources(this.highlightToolStripMenuItem, "highlightToolStripMenuItem");
            // 
            // erasorToolStripMenuItem
            // 
            this.erasorToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.橡皮擦_Erasor;
            this.erasorToolStripMenuItem.Name = "erasorToolStripMenuItem";
            resources.ApplyResources(this.erasorToolStripMenuItem, "erasorToolStripMenuItem");
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // reviewTextToolStripMenuItem
            // 
            this.reviewTextToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.文本审阅_Review;
            this.reviewTextToolStripMenuItem.Name = "reviewTextToolStripMenuItem";
            resources.ApplyResources(this.reviewTextToolStripMenuItem, "reviewTextToolStripMenuItem");
            // 
            // underlineTextToolStripMenuItem
            // 
            this.underlineTextToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.下划线_Underline;
            this.underlineTextToolStripMenuItem.Name = "underlineTextToolStripMenuItem";
            resources.ApplyResources(this.underlineTextToolStripMenuItem, "underlineTextToolStripMenuItem");
            // 
            // squigglyTextToolStripMenuItem
            // 
            this.squigglyTextToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.波浪线_Squiggly;
            this.squigglyTextToolStripMenuItem.Name = "squigglyTextToolStripMenuItem";
            resources.ApplyResources(this.squigglyTextToolStripMenuItem, "squigglyTextToolStripMenuItem");
            // 
            // crossOutTextToolStripMenuItem
            // 
            this.crossOutTextToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.删除线_StrikeOut;
            this.crossOutTextToolStripMenuItem.Name = "crossOutTextToolStripMenuItem";
            resources.ApplyResources(this.crossOutTextToolStripMenuItem, "crossOutTextToolStripMenuItem");
            // 
            // toolStripMenuItem13
            // 
            this.toolStripMenuItem13.Name = "toolStripMenuItem13";
            resources.ApplyResources(this.toolStripMenuItem13, "toolStripMenuItem13");
            // 
            // lineToolStripMenuItem
            // 
            this.lineToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.线_Line;
            this.lineToolStripMenuItem.Name = "lineToolStripMenuItem";
            resources.ApplyResources(this.lineToolStripMenuItem, "lineToolStripMenuItem");
            // 
            // arrowToolStripMenuItem
            // 
            this.arrowToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.箭头_Arrow;
            this.arrowToolStripMenuItem.Name = "arrowToolStripMenuItem";
            resources.ApplyResources(this.arrowToolStripMenuItem, "arrowToolStripMenuItem");
            // 
            // arcToolStripMenuItem
            // 
            this.arcToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.弧线_Arc;
            this.arcToolStripMenuItem.Name = "arcToolStripMenuItem";
            resources.ApplyResources(this.arcToolStripMenuItem, "arcToolStripMenuItem");
            // 
            // polyLineToolStripMenuItem
            // 
            this.polyLineToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.折线_Polyline;
            this.polyLineToolStripMenuItem.Name = "polyLineToolStripMenuItem";
            resources.ApplyResources(this.polyLineToolStripMenuItem, "polyLineToolStripMenuItem");
            // 
            // calloutToolStripMenuItem
            // 
            this.calloutToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.标注线_Callout;
            this.calloutToolStripMenuItem.Name = "calloutToolStripMenuItem";
            resources.ApplyResources(this.calloutToolStripMenuItem, "calloutToolStripMenuItem");
            // 
            // leaderLineToolStripMenuItem
            // 
            this.leaderLineToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.引导线_LeaderLine;
            this.leaderLineToolStripMenuItem.Name = "leaderLineToolStripMenuItem";
            resources.ApplyResources(this.leaderLineToolStripMenuItem, "leaderLineToolStripMenuItem");
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // rectangleToolStripMenuItem
            // 
            this.rectangleToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.矩形_Rectangle;
            this.rectangleToolStripMenuItem.Name = "rectangleToolStripMenuItem";
            resources.ApplyResources(this.rectangleToolStripMenuItem, "rectangleToolStripMenuItem");
            // 
            // ellipseToolStripMenuItem
            // 
            this.ellipseToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.椭圆_Ellipse;
            this.ellipseToolStripMenuItem.Name = "ellipseToolStripMenuItem";
            resources.ApplyResources(this.ellipseToolStripMenuItem, "ellipseToolStripMenuItem");
            // 
            // polygonToolStripMenuItem
            // 
            this.polygonToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.多边形_Polygon;
            this.polygonToolStripMenuItem.Name = "polygonToolStripMenuItem";
            resources.ApplyResources(this.polygonToolStripMenuItem, "polygonToolStripMenuItem");
            // 
            // cloudToolStripMenuItem
            // 
            this.cloudToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.云线_Cloud;
            this.cloudToolStripMenuItem.Name = "cloudToolStripMenuItem";
            resources.ApplyResources(this.cloudToolStripMenuItem, "cloudToolStripMenuItem");
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            resources.ApplyResources(this.toolStripMenuItem4, "toolStripMenuItem4");
            // 
            // imageToolStripMenuItem
            // 
            this.imageToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.图像_Image;
            this.imageToolStripMenuItem.Name = "imageToolStripMenuItem";
            resources.ApplyResources(this.imageToolStripMenuItem, "imageToolStripMenuItem");
            // 
            // imageFromScannerToolStripMenuItem
            // 
            this.imageFromScannerToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.图像_Image;
            this.imageFromScannerToolStripMenuItem.Name = "imageFromScannerToolStripMenuItem";
            resources.ApplyResources(this.imageFromScannerToolStripMenuItem, "imageFromScannerToolStripMenuItem");
            // 
            // hyperlinkToolStripMenuItem
            // 
            this.hyperlinkToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.超链接_Hyperlink;
            this.hyperlinkToolStripMenuItem.Name = "hyperlinkToolStripMenuItem";
            resources.ApplyResources(this.hyperlinkToolStripMenuItem, "hyperlinkToolStripMenuItem");
            // 
            // stampToolStripMenuItem
            // 
            this.stampToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.PDF组织_Stamp;
            this.stampToolStripMenuItem.Name = "stampToolStripMenuItem";
            resources.ApplyResources(this.stampToolStripMenuItem, "stampToolStripMenuItem");
            // 
            // fileAttachmentToolStripMenuItem
            // 
            this.fileAttachmentToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.文件附件_FileAttachment;
            this.fileAttachmentToolStripMenuItem.Name = "fileAttachmentToolStripMenuItem";
            resources.ApplyResources(this.fileAttachmentToolStripMenuItem, "fileAttachmentToolStripMenuItem");
            // 
            // windowToolStripMenuItem
            // 
            this.windowToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.unSplitToolStripMenuItem,
            this.splitToolStripMenuItem,
            this.splitHorizontalToolStripMenuItem,
            this.toggleSplitOrientationToolStripMenuItem,
            this.switchToolStripMenuItem,
            this.balanceToolStripMenuItem,
            this.stayOnTopToolStripMenuItem,
            this.toolStripSeparatorWindows1,
            this.closeAllToolStripMenuItem});
            this.windowToolStripMenuItem.Name = "windowToolStripMenuItem";
            resources.ApplyResources(this.windowToolStripMenuItem, "windowToolStripMenuItem");
            // 
            // unSplitToolStripMenuItem
            // 
            this.unSplitToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.不拆分_UnSplit;
            this.unSplitToolStripMenuItem.Name = "unSplitToolStripMenuItem";
            resources.ApplyResources(this.unSplitToolStripMenuItem, "unSplitToolStripMenuItem");
            this.unSplitToolStripMenuItem.Click += new System.EventHandler(this.unSplitToolStripMenuItem_Click);
            // 
            // splitToolStripMenuItem
            // 
            this.splitToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.拆分_Split;
            this.splitToolStripMenuItem.Name = "splitToolStripMenuItem";
            resources.ApplyResources(this.splitToolStripMenuItem, "splitToolStripMenuItem");
            this.splitToolStripMenuItem.Click += new System.EventHandler(this.splitToolStripMenuItem_Click);
            // 
            // splitHorizontalToolStripMenuItem
            // 
            this.splitHorizontalToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.横向拆分_SplitHorizontal;
            this.splitHorizontalToolStripMenuItem.Name = "splitHorizontalToolStripMenuItem";
            resources.ApplyResources(this.splitHorizontalToolStripMenuItem, "splitHorizontalToolStripMenuItem");
            this.splitHorizontalToolStripMenuItem.Click += new System.EventHandler(this.splitHorizontalToolStripMenuItem_Click);
            // 
            // toggleSplitOrientationToolStripMenuItem
            // 
            this.toggleSplitOrientationToolStripMenuItem.Name = "toggleSplitOrientationToolStripMenuItem";
            resources.ApplyResources(this.toggleSplitOrientationToolStripMenuItem, "toggleSplitOrientationToolStripMenuItem");
            this.toggleSplitOrientationToolStripMenuItem.Click += new System.EventHandler(this.toggleSplitOrientationToolStripMenuItem_Click);
            // 
            // switchToolStripMenuItem
            // 
            this.switchToolStripMenuItem.Name = "switchToolStripMenuItem";
            resources.ApplyResources(this.switchToolStripMenuItem, "switchToolStripMenuItem");
            this.switchToolStripMenuItem.Click += new System.EventHandler(this.switchToolStripMenuItem_Click);
            // 
            // balanceToolStripMenuItem
            // 
            this.balanceToolStripMenuItem.Name = "balanceToolStripMenuItem";
            resources.ApplyResources(this.balanceToolStripMenuItem, "balanceToolStripMenuItem");
            this.balanceToolStripMenuItem.Click += new System.EventHandler(this.balanceToolStripMenuItem_Click);
            // 
            // stayOnTopToolStripMenuItem
            // 
            this.stayOnTopToolStripMenuItem.Name = "stayOnTopToolStripMenuItem";
            resources.ApplyResources(this.stayOnTopToolStripMenuItem, "stayOnTopToolStripMenuItem");
            this.stayOnTopToolStripMenuItem.Click += new System.EventHandler(this.stayOnTopToolStripMenuItem_Click);
            // 
            // toolStripSeparatorWindows1
            // 
            this.toolStripSeparatorWindows1.Name = "toolStripSeparatorWindows1";
            resources.ApplyResources(this.toolStripSeparatorWindows1, "toolStripSeparatorWindows1");
            // 
            // closeAllToolStripMenuItem
            // 
            this.closeAllToolStripMenuItem.Name = "closeAllToolStripMenuItem";
            resources.ApplyResources(this.closeAllToolStripMenuItem, "closeAllToolStripMenuItem");
            this.closeAllToolStripMenuItem.Click += new System.EventHandler(this.closeAllToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpToolStripMenuItem1,
            this.quickStartGuideToolStripMenuItem,
            this.tutorialsToolStripMenuItem,
            this.toolStripSeparator16,
            this.resourcesToolStripMenuItem,
            this.productUpdatesToolStripMenuItem,
            this.makeASuggestionToolStripMenuItem,
            this.contactTechnicalSupportToolStripMenuItem,
            this.registrationToolStripMenuItem,
            this.mirilixAdministratorToolStripMenuItem,
            this.toolStripSeparator17,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // helpToolStripMenuItem1
            // 
            this.helpToolStripMenuItem1.Name = "helpToolStripMenuItem1";
            resources.ApplyResources(this.helpToolStripMenuItem1, "helpToolStripMenuItem1");
            this.helpToolStripMenuItem1.Click += new System.EventHandler(this.helpToolStripMenuItem1_Click);
            // 
            // quickStartGuideToolStripMenuItem
            // 
            this.quickStartGuideToolStripMenuItem.Name = "quickStartGuideToolStripMenuItem";
            resources.ApplyResources(this.quickStartGuideToolStripMenuItem, "quickStartGuideToolStripMenuItem");
            this.quickStartGuideToolStripMenuItem.Click += new System.EventHandler(this.quickStartGuideToolStripMenuItem_Click);
            // 
            // tutorialsToolStripMenuItem
            // 
            this.tutorialsToolStripMenuItem.Name = "tutorialsToolStripMenuItem";
            resources.ApplyResources(this.tutorialsToolStripMenuItem, "tutorialsToolStripMenuItem");
            this.tutorialsToolStripMenuItem.Click += new System.EventHandler(this.tutorialsToolStripMenuItem_Click);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            resources.ApplyResources(this.toolStripSeparator16, "toolStripSeparator16");
            // 
            // resourcesToolStripMenuItem
            // 
            this.resourcesToolStripMenuItem.Name = "resourcesToolStripMenuItem";
            resources.ApplyResources(this.resourcesToolStripMenuItem, "resourcesToolStripMenuItem");
            this.resourcesToolStripMenuItem.Click += new System.EventHandler(this.resourcesToolStripMenuItem_Click);
            // 
            // productUpdatesToolStripMenuItem
            // 
            this.productUpdatesToolStripMenuItem.Name = "productUpdatesToolStripMenuItem";
            resources.ApplyResources(this.productUpdatesToolStripMenuItem, "productUpdatesToolStripMenuItem");
            this.productUpdatesToolStripMenuItem.Click += new System.EventHandler(this.productUpdatesToolStripMenuItem_Click);
            // 
            // makeASuggestionToolStripMenuItem
            // 
            this.makeASuggestionToolStripMenuItem.Name = "makeASuggestionToolStripMenuItem";
            resources.ApplyResources(this.makeASuggestionToolStripMenuItem, "makeASuggestionToolStripMenuItem");
            this.makeASuggestionToolStripMenuItem.Click += new System.EventHandler(this.makeASuggestionToolStripMenuItem_Click);
            // 
            // contactTechnicalSupportToolStripMenuItem
            // 
            this.contactTechnicalSupportToolStripMenuItem.Name = "contactTechnicalSupportToolStripMenuItem";
            resources.ApplyResources(this.contactTechnicalSupportToolStripMenuItem, "contactTechnicalSupportToolStripMenuItem");
            this.contactTechnicalSupportToolStripMenuItem.Click += new System.EventHandler(this.contactTechnicalSupportToolStripMenuItem_Click);
            // 
            // registrationToolStripMenuItem
            // 
            this.registrationToolStripMenuItem.Name = "registrationToolStripMenuItem";
            resources.ApplyResources(this.registrationToolStripMenuItem, "registrationToolStripMenuItem");
            this.registrationToolStripMenuItem.Click += new System.EventHandler(this.registrationToolStripMenuItem_Click);
            // 
            // mirilixAdministratorToolStripMenuItem
            // 
            this.mirilixAdministratorToolStripMenuItem.Name = "mirilixAdministratorToolStripMenuItem";
            resources.ApplyResources(this.mirilixAdministratorToolStripMenuItem, "mirilixAdministratorToolStripMenuItem");
            this.mirilixAdministratorToolStripMenuItem.Click += new System.EventHandler(this.mirilixAdministratorToolStripMenuItem_Click);
            // 
            // toolStripSeparator17
            // 
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            resources.ApplyResources(this.toolStripSeparator17, "toolStripSeparator17");
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // contextMenuStripDockTab
            // 
            this.contextMenuStripDockTab.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripDockTab.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showToolStripMenuItem,
            this.hideToolStripMenuItem,
            this.dockToolStripMenuItem});
            this.contextMenuStripDockTab.Name = "contextMenuStripDockTab";
            resources.ApplyResources(this.contextMenuStripDockTab, "contextMenuStripDockTab");
            this.contextMenuStripDockTab.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripDockTab_Opening);
            // 
            // showToolStripMenuItem
            // 
            this.showToolStripMenuItem.Name = "showToolStripMenuItem";
            resources.ApplyResources(this.showToolStripMenuItem, "showToolStripMenuItem");
            // 
            // hideToolStripMenuItem
            // 
            this.hideToolStripMenuItem.Name = "hideToolStripMenuItem";
            resources.ApplyResources(this.hideToolStripMenuItem, "hideToolStripMenuItem");
            this.hideToolStripMenuItem.Click += new System.EventHandler(this.hideToolStripMenuItem_Click);
            // 
            // dockToolStripMenuItem
            // 
            this.dockToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.leftToolStripMenuItem,
            this.rightToolStripMenuItem,
            this.bottomToolStripMenuItem,
            this.topToolStripMenuItem,
            this.unDockToolStripMenuItem});
            this.dockToolStripMenuItem.Name = "dockToolStripMenuItem";
            resources.ApplyResources(this.dockToolStripMenuItem, "dockToolStripMenuItem");
            // 
            // leftToolStripMenuItem
            // 
            this.leftToolStripMenuItem.Name = "leftToolStripMenuItem";
            resources.ApplyResources(this.leftToolStripMenuItem, "leftToolStripMenuItem");
            this.leftToolStripMenuItem.Click += new System.EventHandler(this.leftToolStripMenuItem_Click);
            // 
            // rightToolStripMenuItem
            // 
            this.rightToolStripMenuItem.Name = "rightToolStripMenuItem";
            resources.ApplyResources(this.rightToolStripMenuItem, "rightToolStripMenuItem");
            this.rightToolStripMenuItem.Click += new System.EventHandler(this.rightToolStripMenuItem_Click);
            // 
            // bottomToolStripMenuItem
            // 
            this.bottomToolStripMenuItem.Name = "bottomToolStripMenuItem";
            resources.ApplyResources(this.bottomToolStripMenuItem, "bottomToolStripMenuItem");
            this.bottomToolStripMenuItem.Click += new System.EventHandler(this.bottomToolStripMenuItem_Click);
            // 
            // topToolStripMenuItem
            // 
            this.topToolStripMenuItem.Name = "topToolStripMenuItem";
            resources.ApplyResources(this.topToolStripMenuItem, "topToolStripMenuItem");
            this.topToolStripMenuItem.Click += new System.EventHandler(this.TopToolStripMenuItem_Click);
            // 
            // unDockToolStripMenuItem
            // 
            this.unDockToolStripMenuItem.Name = "unDockToolStripMenuItem";
            resources.ApplyResources(this.unDockToolStripMenuItem, "unDockToolStripMenuItem");
            this.unDockToolStripMenuItem.Click += new System.EventHandler(this.unDockToolStripMenuItem_Click);
            // 
            // openFileDialog
            // 
            resources.ApplyResources(this.openFileDialog, "openFileDialog");
            this.openFileDialog.Multiselect = true;
            // 
            // contextMenuStripDocumentTab
            // 
            this.contextMenuStripDocumentTab.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripDocumentTab.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveDocumentTabToolStripMenuItem,
            this.closeToolStripMenuItem1,
            this.splitToolStripMenuItem1,
            this.splitHorizontalToolStripMenuItem1,
            this.switchToolStripMenuItem1,
            this.toolStripSeparator2,
            this.exploreDocumentFolderToolStripMenuItem,
            this.copyPathToClipboardToolStripMenuItem});
            this.contextMenuStripDocumentTab.Name = "contextMenuStripDocumentTab";
            resources.ApplyResources(this.contextMenuStripDocumentTab, "contextMenuStripDocumentTab");
            // 
            // saveDocumentTabToolStripMenuItem
            // 
            this.saveDocumentTabToolStripMenuItem.Image = global::Mirilix.Redline.Properties.Resources.保存_Save;
            this.saveDocumentTabToolStripMenuItem.Name = "saveDocumentTabToolStripMenuItem";
            resources.ApplyResources(this.saveDocumentTabToolStripMenuItem, "saveDocumentTabToolStripMenuItem");
            this.saveDocumentTabToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // closeToolStripMenuItem1
            // 
            this.closeToolStripMenuItem1.Name = "closeToolStripMenuItem1";
            resources.ApplyResources(this.closeToolStripMenuItem1, "closeToolStripMenuItem1");
            this.closeToolStripMenuItem1.Click += new System.EventHandler(this.closeToolStripMenuItem1_Click);
            // 
            // splitToolStripMenuItem1
            // 
            this.splitToolStripMenuItem1.Image = global::Mirilix.Redline.Properties.Resources.拆分_Split;
            this.splitToolStripMenuItem1.Name = "splitToolStripMenuItem1";
            resources.ApplyResources(this.splitToolStripMenuItem1, "splitToolStripMenuItem1");
            this.splitToolStripMenuItem1.Click += new System.EventHandler(this.splitToolStripMenuItem_Click);
            // 
            // splitHorizontalToolStripMenuItem1
            // 
            this.splitHorizontalToolStripMenuItem1.Image = global::Mirilix.Redline.Properties.Resources.横向拆分_SplitHorizontal;
            this.splitHorizontalToolStripMenuItem1.Name = "splitHorizontalToolStripMenuItem1";
            resources.ApplyResources(this.splitHorizontalToolStripMenuItem1, "splitHorizontalToolStripMenuItem1");
            this.splitHorizontalToolStripMenuItem1.Click += new System.EventHandler(this.splitHorizontalToolStripMenuItem_Click);
            // 
            // switchToolStripMenuItem1
            // 
            this.switchToolStripMenuItem1.Name = "switchToolStripMenuItem1";
            resources.ApplyResources(this.switchToolStripMenuItem1, "switchToolStripMenuItem1");
            this.switchToolStripMenuItem1.Click += new System.EventHandler(this.switchToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // exploreDocumentFolderToolStripMenuItem
            // 
            this.exploreDocumentFolderToolStripMenuItem.Name = "exploreDocumentFolderToolStripMenuItem";
            resources.ApplyResources(this.exploreDocumentFolderToolStripMenuItem, "exploreDocumentFolderToolStripMenuItem");
            this.exploreDocumentFolderToolStripMenuItem.Click += new System.EventHandler(this.exploreDocumentFolderToolStripMenuItem_Click);
            // 
            // copyPathToClipboardToolStripMenuItem
            // 
            this.copyPathToClipboardToolStripMenuItem.Name = "copyPathToClipboardToolStripMenuItem";
            resources.ApplyResources(this.copyPathToClipboardToolStripMenuItem, "copyPathToClipboardToolStripMenuItem");
            this.copyPathToClipboardToolStripMenuItem.Click += new System.EventHandler(this.copyPathToClipboardToolStripMenuItem_Click);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "pdf";
            resources.ApplyResources(this.saveFileDialog, "saveFileDialog");
            // 
            // contextMenuStripToolbars
            // 
            this.contextMenuStripToolbars.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripToolbars.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextToolbarFileToolStripMenuItem,
            this.contextToolbarEditToolStripMenuItem,
            this.contextToolbarRotateViewToolStripMenuItem,
            this.contextToolbarZoomToolStripMenuItem,
            this.contextToolbarTextToolStripMenuItem,
            this.contextToolbarAdvancedTextToolStripMenuItem,
            this.contextToolbarShapesToolStripMenuItem,
            this.contextToolbarAdvancedToolStripMenuItem,
            this.contextToolbarStyleToolStripMenuItem,
            this.contextToolbarAppearanceToolStripMenuItem,
            this.contextToolbarFontToolStripMenuItem,
            this.contextToolbarAlignmentToolStripMenuItem,
            this.contextToolbarRedactionToolStripMenuItem,
            this.contextToolbarDocumentToolStripMenuItem,
            this.contextToolbarDigitalSignatureToolStripMenuItem,
            this.contextToolbarControlPointToolStripMenuItem});
            this.contextMenuStripToolbars.Name = "contextMenuStripToolbars";
            resources.ApplyResources(this.contextMenuStripToolbars, "contextMenuStripToolbars");
            // 
            // contextToolbarFileToolStripMenuItem
            // 
            this.contextToolbarFileToolStripMenuItem.Name = "contextToolbarFileToolStripMenuItem";
            resources.ApplyResources(this.contextToolbarFileToolStripMenuItem, "contextToolbarFileToolStripMenuItem");
            this.contextToolbarFileToolStripMenuItem.Click += new System.EventHandler(this.ToolbarFileToolStripMenuItem_Click);
            // 
            // contextToolbarEditToolStripMenuItem
            // 
            this.contextToolbarEditToolStripMenuItem.Name = "contextToolbarEditToolStripMenuItem";
            resources.ApplyResources(this.contextToolbarEditToolStripMenuItem, "contextToolbarEditToolStripMenuItem");
            this.contextToolbarEditToolStripMenuItem.Click += new System.EventHandler(this.toolBarEditToolStripMenuItem_Click);
            // 
            // contextToolbarRotateViewToolStripMenuItem
            // 
            this.contextToolbarRotateViewToolStripMenuItem.Name = "contextToolbarRotateViewToolStripMenuItem";
            resources.ApplyResources(this.contextToolbarRotateViewToolStripMenuItem, "contextToolbarRotateViewToolStripMenuItem");
            this.contextToolbarRotateViewToolStripMenuItem.Click += new System.EventHandler(this.toolBarRotateViewToolStripMenuItem_Click);
            // 
            // contextToolbarZoomToolStripMenuItem
            // 
            this.contextToolbarZoomToolStripMenuItem.Name = "contextToolbarZoomToolStripMenuItem";
            resources.ApplyResources(this.contextToolbarZoomToolStripMenuItem, "contextToolbarZoomToolStripMenuItem");
            this.contextToolbarZoomToolStripMenuItem.Click += new System.EventHandler(this.toolBarZoomToolStripMenuItem_Click);
            // 
            // contextToolbarTextToolStripMenuItem
            // 
            this.contextToolbarTextToolStripMenuItem.Name = "contextToolbarTextToolStripMenuItem";
            resources.ApplyResources(this.contextToolbarTextToolStripMenuItem, "contextToolbarTextToolStripMenuItem");
            this.contextToolbarTextToolStripMenuItem.Click += new System.EventHandler(this.toolBarTextToolStripMenuItem_Click);
            // 
            // contextToolbarAdvancedTextToolStripMenuItem
            // 
            this.contextToolbarAdvancedTextToolStripMenuItem.Name = "contextToolbarAdvancedTextToolStripMenuItem";
            resources.ApplyResources(this.contextToolbarAdvancedTextToolStripMenuItem, "contextToolbarAdvancedTextToolStripMenuItem");
            this.contextToolbarAdvancedTextToolStripMenuItem.Click += new System.EventHandler(this.toolBarAdvancedTextToolStripMenuItem_Click);
            // 
            // contextToolbarShapesToolStripMenuItem
            // 
            this.contextToolbarShapesToolStripMenuItem.Name = "contextToolbarShapesToolStripMenuItem";
            resources.ApplyResources(this.contextToolbarShapesToolStripMenuItem, "contextToolbarShapesToolStripMenuItem");
            this.contextToolbarShapesToolStripMenuItem.Click += new System.EventHandler(this.toolBarShapesToolStripMenuItem_Click);
            // 
            // contextToolbarAdvancedToolStripMenuItem
            // 
            this.contextToolbarAdvancedToolStripMenuItem.Name = "contextToolbarAdvancedToolStripMenuItem";
            resources.ApplyResources(this.contextToolbarAdvancedToolStripMenuItem, "contextToolbarAdvancedToolStripMenuItem");
            this.contextToolbarAdvancedToolStripMenuItem.Click += new System.EventHandler(this.toolBarAdvancedToolStripMenuItem_Click);
            // 
            // contextToolbarStyleToolStripMenuItem
            // 
            this.contextToolbarStyleToolStripMenuItem.Name = "contextToolbarStyleToolStripMenuItem";
            resources.ApplyResources(this.contextToolbarStyleToolStripMenuItem, "contextToolbarStyleToolStripMenuItem");
            this.contextToolbarStyleToolStripMenuItem.Click += new System.EventHandler(this.toolBarStyleToolStripMenuItem_Click);
            // 
            // contextToolbarAppearanceToolStripMenuItem
            // 
            this.contextToolbarAppearanceToolStripMenuItem.Name = "contextToolbarAppearanceToolStripMenuItem";
            resources.ApplyResources(this.contextToolbarAppearanceToolStripMenuItem, "contextToolbarAppearanceToolStripMenuItem");
            this.contextToolbarAppearanceToolStripMenuItem.Click += new System.EventHandler(this.toolBarAppearanceToolStripMenuItem_Click);
            // 
            // contextToolbarFontToolStripMenuItem
            // 
            this.contextToolbarFontToolStripMenuItem.Name = "contextToolbarFontToolStripMenuItem";
            resources.ApplyResources(this.contextToolbarFontToolStripMenuItem, "contextToolbarFontToolStripMenuItem");
            this.contextToolbarFontToolStripMenuItem.Click += new System.EventHandler(this.toolBarFontToolStripMenuItem_Click);
            // 
            // contextToolbarAlignmentToolStripMenuItem
            // 
            this.contextToolbarAlignmentToolStripMenuItem.Name = "contextToolbarAlignmentToolStripMenuItem";
            resources.ApplyResources(this.contextToolbarAlignmentToolStripMenuItem, "contextToolbarAlignmentToolStripMenuItem");
            this.contextToolbarAlignmentToolStripMenuItem.Click += new System.EventHandler(this.toolBarAlignmentToolStripMenuItem_Click);
            // 
            // contextToolbarRedactionToolStripMenuItem
            // 
            this.contextToolbarRedactionToolStripMenuItem.Name = "contextToolbarRedactionToolStripMenuItem";
            resources.ApplyResources(this.contextToolbarRedactionToolStripMenuItem, "contextToolbarRedactionToolStripMenuItem");
            this.contextToolbarRedactionToolStripMenuItem.Click += new System.EventHandler(this.toolBarRedactionToolStripMenuItem_Click);
            // 
            // contextToolbarDocumentToolStripMenuItem
            // 
            this.contextToolbarDocumentToolStripMenuItem.Name = "contextToolbarDocumentToolStripMenuItem";
            resources.ApplyResources(this.contextToolbarDocumentToolStripMenuItem, "contextToolbarDocumentToolStripMenuItem");
            this.contextToolbarDocumentToolStripMenuItem.Click += new System.EventHandler(this.toolBarDocumentToolStripMenuItem_Click);
            // 
            // contextToolbarDigitalSignatureToolStripMenuItem
            // 
            this.contextToolbarDigitalSignatureToolStripMenuItem.Name = "contextToolbarDigitalSignatureToolStripMenuItem";
            resources.ApplyResources(this.contextToolbarDigitalSignatureToolStripMenuItem, "contextToolbarDigitalSignatureToolStripMenuItem");
            this.contextToolbarDigitalSignatureToolStripMenuItem.Click += new System.EventHandler(this.toolBarDigitalSignatureToolStripMenuItem_Click);
            // 
            // contextToolbarControlPointToolStripMenuItem
            // 
            this.contextToolbarControlPointToolStripMenuItem.Name = "contextToolbarControlPointToolStripMenuItem";
            resources.ApplyResources(this.contextToolbarControlPointToolStripMenuItem, "contextToolbarControlPointToolStripMenuItem");
            this.contextToolbarControlPointToolStripMenuItem.Click += new System.EventHandler(this.toolBarControlPointToolStripMenuItem_Click);
            // 
            // mergeDataToolStripMenuItem
            // 
            this.mergeDataToolStripMenuItem.Name = "mergeDataToolStripMenuItem";
            resources.ApplyResources(this.mergeDataToolStripMenuItem, "mergeDataToolStripMenuItem");
            this.mergeDataToolStripMenuItem.Click += new System.EventHandler(this.mergeDataToolStripMenuItem_Click);
            // 
            // Redline
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStripContainer);
            this.Controls.Add(this.menuStrip);
            this.Name = "Redline";
            this.Load += new System.EventHandler(this.Redline_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Redline_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Redline_DragEnter);
            this.toolStripContainer.BottomToolStripPanel.ResumeLayout(false);
            this.toolStripContainer.BottomToolStripPanel.PerformLayout();
            this.toolStripContainer.ContentPanel.ResumeLayout(false);
            this.toolStripContainer.ResumeLayout(false);
            this.toolStripContainer.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.contextMenuStripDockTab.ResumeLayout(false);
            this.contextMenuStripDocumentTab.ResumeLayout(false);
            this.contextMenuStripToolbars.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ContextMenuStrip contextMenuStripDockTab;
        private System.Windows.Forms.ToolStripMenuItem hideToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dockToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem leftToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rightToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem bottomToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripDocumentTab;
        private System.Windows.Forms.ToolStripMenuItem saveDocumentTabToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyPathToClipboardToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exploreDocumentFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem topToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripToolbars;
        private System.Windows.Forms.ToolStripMenuItem contextToolbarFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contextToolbarEditToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contextToolbarRotateViewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contextToolbarZoomToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contextToolbarTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contextToolbarAdvancedTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contextToolbarShapesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contextToolbarAdvancedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contextToolbarStyleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contextToolbarAppearanceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contextToolbarFontToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contextToolbarAlignmentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contextToolbarRedactionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contextToolbarDocumentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contextToolbarDigitalSignatureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contextToolbarControlPointToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem revertToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem undoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem redoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolBarFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolBarEditToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolBarRotateViewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolBarZoomToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolBarTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolBarAdvancedTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolBarShapesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolBarAdvancedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolBarStyleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolBarAppearanceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolBarFontToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolBarAlignmentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolBarRedactionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolBarDocumentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolBarDigitalSignatureToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolBarControlPointToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuBarToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem statusBarToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem navigationBarToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem panToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zoomToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem actualSizeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fitPageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fitWidthToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pageLayoutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sinToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem continuousToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sideBySideToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem continuousSideBySideToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rotateViewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clockwiseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem counterclockwiseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem navigationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem firstPageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem previousPageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nextPageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lastPageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem goToPageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem previousViewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nextViewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem previousDocumentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nextDocumentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rulersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem profilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolSetsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem flagsViewFlagsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolbarsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem windowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem quickStartGuideToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tutorialsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resourcesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem productUpdatesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem makeASuggestionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem contactTechnicalSupportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem registrationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mirilixAdministratorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem startPageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createPDFToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fromFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fromMultipleFilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fromScannerOrCameraToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newPDFPackageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem combindPDFsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createLayeredPDFToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFlattenPDF;
        private System.Windows.Forms.ToolStripMenuItem batchToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem batchCompareDocumentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem batchChangePermissionsToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem batchHeadersFootersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem BatchCropPageSetupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rotatePagesToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem batchApplyStampToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem BatchReduceFileSizeToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem BatchRepairPageContentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem BatchFlattenPDFToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem batchPrintToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeporator11;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem emailToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem publishToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pDFCompressed15ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pDFUncompressedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsTIFFToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsJPEGToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsPNGToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsGIFToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsBitmapToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem commentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem summaryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cSVSummaryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem xMLSummaryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pDFSummaryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printSummaryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportAsMarkupsOnlyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsPDFMarkupsOnlyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsTIFFMarkupsOnlyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsJPEGMarkupsOnlyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsPNGMarkupsOnlyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsGifMarkupsOnlyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsBitmapMarkupsOnlyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem documentPropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem recentFilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem redactionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markForRedactionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markTextForRedactionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem applyRedactionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectImageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lassoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addBookmarkToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem checkSpellingInMarkupsFormFieldsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lookupWordToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem searchToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem searchResultsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nextResultToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem previousResultToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem preferencesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tabsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newWebTabToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem documentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem securityToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem signaturesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem signDocumentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addSignatureFieldToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem certifyDocumentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem validateSignaturesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearAllSignaturesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem digitalIDsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem trustedIdentitiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem formsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importFormDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportDataFromFormToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem highlightFieldsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem migrateTypewrittenTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resetFormToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem compareDocumentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem headersAndFootersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pageSetupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem applyStampToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem markupSpellingMistakesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createHyperlinksFromURLsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem insertBlankPageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem insertPagesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem insertLayeredPageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem insertPagesFromScanToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem extractPagesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem replacePagesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deletePagesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rotatePagesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cropPagesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem numberingPagesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reduceFileSizeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cleanseContentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemFlattenMarkups;
        private System.Windows.Forms.ToolStripMenuItem markupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem freeTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem typewriterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem noteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem flagToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pencilToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem highlightToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem erasorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reviewTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem underlineTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem squigglyTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem crossOutTextToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lineToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem arrowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem arcToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem polyLineToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem calloutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem leaderLineToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rectangleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ellipseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem polygonToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cloudToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem imageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem imageFromScannerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem hyperlinkToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stampToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fileAttachmentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unSplitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem splitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem splitHorizontalToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toggleSplitOrientationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem switchToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem balanceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stayOnTopToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorWindows1;
        private System.Windows.Forms.ToolStripMenuItem closeAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unDockToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem splitToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem splitHorizontalToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem switchToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem hatchSetsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mergeDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelSpacer;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelMouseXY;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelMessage;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelPageSize;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelSpacer0;
    }
}

#pragma warning restore 1591
