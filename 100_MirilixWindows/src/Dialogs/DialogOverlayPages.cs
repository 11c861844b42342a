/*
 * Lets the user pick two documents, one page from each and a tint color for each, then builds a
 * new document in which the two pages are stacked as layers. Init fills the choices from the
 * caller's document and the stored preferences. It also wires up a progress dialog whose process
 * callback, DoAllInsertPages, copies each chosen page into a private scratch document, recolors it
 * and merges both copies. Files opened only for this dialog live in mLoadedDocs and are closed in
 * OnClosed, while the merged result is created among the application's open documents.
 * UpdateDialogControls is where field state is pushed back into the controls, and most handlers
 * write a field and then call it.
 */
#pragma warning disable FORMS003 // Use ResourceService instead of Resources

using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Framework.Dialogs.PagesManagement.InsertFiles;
using static Mirilix.Framework.Redline;
using DradeZa;
using DradeZa.Dependencies;
using static DradeZa.Documents;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.Util;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Dialogs
{
    /// <exclude/>
    public class DialogOverlayPages : Dialog
    {
        /// <summary>
        /// Tag passed to each page insert and color pass that this dialog runs; DocumentProgress
        /// uses it to ignore progress events from other work on the shared documents collection.
        /// Being static, it is obtained once and shared by all instances.
        /// </summary>
        private static readonly int sStampExport = UniqueID.Get();

        /// <summary>
        /// Scratch collection for picked files that are not already open, and for the temporary
        /// single-page documents; it is created on first need and closed, with everything in it, in
        /// OnClosed.
        /// </summary>
        private Documents mLoadedDocs;
        private Document mDocument1;
        /// <summary>
        /// One-based page number as shown in the up-down control; it is turned back into a
        /// zero-based index when pages are copied.
        /// </summary>
        private int mDocument1Page;
        private BBColor mDocument1Color;

        private Document mDocument2;
        private int mDocument2Page;
        private BBColor mDocument2Color;

        /// <summary>
        /// The numeric value of this field doubles as the blend mode combo box index.
        /// </summary>
        private BlendModeEnum mBlendMode;

        private DialogProgress mDialog;
        /// <summary>
        /// Weight of the processing stage now running, as a fraction of the whole bar; the stage
        /// weights 0.1, 0.3, 0.1, 0.3 and 0.2 sum to 1.
        /// </summary>
        private float mProgressValueTotal = 0;
        /// <summary>
        /// Progress already completed by finished stages, from 0 to 1.
        /// </summary>
        private float mProgressValue = 0;
        /// <summary>
        /// True means processing may continue: DoAllInsertPages sets it at the start,
        /// DialogCanceled clears it, and each stage checks it before going on.
        /// </summary>
        private bool mCanceled = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelDocument1;
        private System.Windows.Forms.ComboBox comboBoxDocument1;
        private System.Windows.Forms.Button buttonDocument1Browse;
        private System.Windows.Forms.Label labelDocument1Page;
        private System.Windows.Forms.NumericUpDown numericUpDownDocument1Page;
        private System.Windows.Forms.Button buttonDocument1Color;
        private System.Windows.Forms.ComboBox comboBoxDocument2;
        private System.Windows.Forms.Label labelDocument2;
        private System.Windows.Forms.Button buttonDocument2Browse;
        private System.Windows.Forms.Label labelDocument2Page;
        private System.Windows.Forms.Button buttonDocument2Color;
        private System.Windows.Forms.NumericUpDown numericUpDownDocument2Page;
        private System.Windows.Forms.ComboBox comboBoxBlendMode;
        private System.Windows.Forms.Label labelBlendMode;

        public DialogOverlayPages()
        {
            InitializeComponent();

            // The color drop-down calls these callbacks with the picked color, which updates the
            // field and repaints the swatch buttons.
            Mirilix.Utilities.GUI.DropDown.ColorDropDown.AttachButton(buttonDocument1Color, false, true, false, AssignButtonColor1);
            Mirilix.Utilities.GUI.DropDown.ColorDropDown.AttachButton(buttonDocument2Color, false, true, false, AssignButtonColor2);

            // The list index must equal the numeric value of each BlendModeEnum member, because
            // UpdateDialogControls and comboBoxBlendMode_SelectedIndexChanged convert between
            // index and enum by a plain cast; adding or reordering entries without matching the
            // enum breaks that mapping.
            comboBoxBlendMode.Items.Clear();
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Normal));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Multiply));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Screen));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Overlay));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Darken));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Lighten));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.ColorDodge));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.ColorBurn));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.HardLight));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.SoftLight));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Difference));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Exclusion));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Hue));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Saturation));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Color));
            comboBoxBlendMode.Items.Add(new BlendModeItem(BlendModeEnum.Luminosity));

            // Default only; Init replaces it with the stored preference.
            mBlendMode = BlendModeEnum.Multiply;
        }


        /// <summary>
        /// Builds, initializes and shows the dialog modally over the application window, disposing
        /// it when it closes.
        /// </summary>
        internal static void Execute(Document doc, Page page, List<int> selectedPages)
        {
            using (DialogOverlayPages dialog = new DialogOverlayPages())
            {
                if (dialog.Init(doc, page, selectedPages))
                {
                    dialog.ShowDialog(Revu.Application.ParentWindow);
                }
            }
        }

        /// <summary>
        /// Takes the caller's document and page, reads the last-used colors and blend mode from
        /// preferences, fills the controls and wires the progress dialog whose callbacks do the
        /// actual work. It returns true on every path, so Execute always shows the dialog.
        /// </summary>
        private bool Init(Document doc, Page page, List<int> selectedPages)
        {
            if (doc != null)
            {
                mDocument1 = doc;

                if (page != null)
                {
                    // Page.Index is zero-based and the up-down shows one-based numbers, so index 0
                    // becomes page 1.
                    mDocument1Page = page.Index + 1;
                }
                else
                {
                    mDocument1Page = 1;
                }
                
                // The second document starts on the same page number; UpdateDialogControls resets
                // it to 1 if that document has fewer pages.
                mDocument2Page = mDocument1Page;

                comboBoxDocument1.Text = mDocument1.FullFileName;
            }

            mDocument1Color = BBColor.FromArgb(global::DradeZa.APreferences.Keg.OverlayPagesColor1);
            mDocument2Color = BBColor.FromArgb(global::DradeZa.APreferences.Keg.OverlayPagesColor2);
            mBlendMode = global::DradeZa.APreferences.Keg.OverlayPagesBlendMode;

            UpdateDialogControls();

            mProgressValue = 0;
            mProgressValueTotal = 0;

            mDialog = new DialogProgress();
            mDialog.Abortable = false;

            // OK shows this progress dialog, which calls DoAllInsertPages to run the overlay and
            // DialogCanceled if the user cancels.
            mDialog.OnProgressProcess += DoAllInsertPages;
            mDialog.OnProgressCancel += DialogCanceled;

            // Listens for progress reports from the application's documents collection; OnClosed
            // removes this handler so the shared collection stops calling into a closed dialog.
            Redline.Core.Documents.OnProgressDoc += DocumentProgress;

            return true;
        }

        /// <summary>
        /// Rebuilds both document lists from the open documents followed by the scratch documents,
        /// picks a default second document if none is set, then pushes page numbers, colors and
        /// blend mode into the controls. Errors are reported rather than thrown, since this runs
        /// from event handlers.
        /// </summary>
        private void UpdateDialogControls()
        {
            try
            {
                comboBoxDocument1.Items.Clear();
                comboBoxDocument2.Items.Clear();

                foreach (Document document in Redline.Core.Documents)
                {
                    comboBoxDocument1.Items.Add(document.FullFileName);
                    comboBoxDocument2.Items.Add(document.FullFileName);

                    // The first listed document that differs from document 1 becomes the default
                    // document 2, so with the active file plus one other open file both slots are
                    // filled without browsing.
                    if (null == mDocument2 && mDocument1 != document)
                        mDocument2 = document;
                }

                if (null != mLoadedDocs)
                {
                    foreach (Document document in mLoadedDocs)
                    {
                        comboBoxDocument1.Items.Add(document.FullFileName);
                        comboBoxDocument2.Items.Add(document.FullFileName);

                        if (null == mDocument2 && mDocument1 != document)
                            mDocument2 = document;
                    }
                }

                if (null != mDocument1)
                {
                    comboBoxDocument1.Text = mDocument1.FullFileName;
                    // Maximum is set before Value, and an out-of-range page is reset to 1, because
                    // NumericUpDown throws when Value lies outside Minimum..Maximum; for example,
                    // page 7 after switching to a 3-page document becomes page 1.
                    numericUpDownDocument1Page.Maximum = mDocument1.DocCatalog.Pages.Count;

                    if (mDocument1Page <= 0 || mDocument1Page > numericUpDownDocument1Page.Maximum)
                        mDocument1Page = 1;

                    numericUpDownDocument1Page.Value = mDocument1Page;
                }

                if (null != mDocument2)
                {
                    comboBoxDocument2.Text = mDocument2.FullFileName;
                    numericUpDownDocument2Page.Maximum = mDocument2.DocCatalog.Pages.Count;

                    if (mDocument2Page <= 0 || mDocument2Page > numericUpDownDocument2Page.Maximum)
                        mDocument2Page = 1;

                    numericUpDownDocument2Page.Value = mDocument2Page;
                }

                buttonDocument1Color.BackColor = mDocument1Color.ToGDIColor();
                buttonDocument2Color.BackColor = mDocument2Color.ToGDIColor();

                comboBoxBlendMode.SelectedIndex = (int)mBlendMode;

            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Color drop-down callback for document 1; the color is kept in the library's color type
        /// so it can be saved as ARGB and used for recoloring.
        /// </summary>
        private void AssignButtonColor1(System.Drawing.Color c)
        {
            mDocument1Color = c.ToBBColor();
            UpdateDialogControls();
        }

        private void AssignButtonColor2(System.Drawing.Color c)
        {
            mDocument2Color = c.ToBBColor();
            UpdateDialogControls();
        }

        /// <summary>
        /// Lets the user pick a file through the document management dialog or, when that dialog
        /// returns Retry, through a local file dialog; the file is resolved to an open or newly
        /// opened Document and stored in result. On the document management path result stays
        /// unchanged if opening fails; the return value is true only for a locally picked file, and
        /// the browse handlers ignore it.
        /// </summary>
        private bool SelectDocument(ref Document result)
        {
            List<ADMSDocument> files = null;
            DialogResult dlgResult = Redline.Core.DMSManager.OpenFilesDialog(APreferences.Keg.InitialOpenDirectory, true, false, false, false, DMSFileFilterType.Supported, out files, "");

            switch (dlgResult)
            {
                case DialogResult.OK:
                    // Only the first selected file is used.
                    ADMSDocument dmsDoc = files[0];

                    Document doc = InsertPDFFile(dmsDoc);

                    if (doc != null)
                    {
                        result = doc;
                    }

                    break;
                case DialogResult.Retry:
                    OpenFileDialog dialog = new OpenFileDialog();

                    dialog.DefaultExt = ".pdf";
                    // The local dialog starts at the current selection's file only when that
                    // document is not backed by document management; otherwise it starts in the
                    // preferred open directory.
                    if (null != result && result.DMSDocument == null)
                    {
                        dialog.FileName = result.FileName;
                        dialog.InitialDirectory = Path.GetDirectoryName(dialog.FileName);
                    }
                    else
                    {
                        dialog.InitialDirectory = APreferences.Keg.InitialOpenDirectory;
                    }

                    dialog.Filter = Mirilix.Windows.Properties.Resources.StrFilterPDF;
                    dialog.FilterIndex = 0;
                    dialog.Multiselect = false;

                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        result = InsertPDFFile(dialog.FileName);
                        return true;
                    }
                    break;
            }
            return false;
        }

        private void buttonDocument1Browse_Click(object sender, EventArgs e)
        {
            SelectDocument(ref mDocument1);

            UpdateDialogControls();
        }

        private void buttonDocument2Browse_Click(object sender, EventArgs e)
        {
            SelectDocument(ref mDocument2);

            UpdateDialogControls();
        }

        private void numericUpDownDocument1Page_ValueChanged(object sender, EventArgs e)
        {
            // Reassigning the same Value inside UpdateDialogControls does not raise ValueChanged
            // again, so this handler does not loop.
            mDocument1Page = (int)numericUpDownDocument1Page.Value;

            UpdateDialogControls();
        }

        private void numericUpDownDocument2Page_ValueChanged(object sender, EventArgs e)
        {
            mDocument2Page = (int)numericUpDownDocument2Page.Value;

            UpdateDialogControls();
        }

        private void comboBoxBlendMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Casts the index straight to the enum, relying on the constructor's item order.
            mBlendMode = (BlendModeEnum)comboBoxBlendMode.SelectedIndex;

            UpdateDialogControls();
        }

        /// <summary>
        /// Resolves a path to a Document: first among the application's open documents, then among
        /// this dialog's scratch documents, and finally by opening it into the scratch collection.
        /// Files opened here stay private to the dialog and are closed in OnClosed.
        /// </summary>
        private Document InsertPDFFile(string fileName)
        {
            Document doc = Redline.Core.Documents[fileName];

            if (null == doc)
            {
                if (null == mLoadedDocs)
                {
                    mLoadedDocs = new Documents(false);
                    // The scratch collection reuses the application's password prompt, so
                    // protected files can still be opened.
                    mLoadedDocs.OnPromptPassword += Redline.Core.DocumentsOnPromptPassword;
                }

                doc = mLoadedDocs[fileName];

                if (null == doc)
                {
                    Documents.DocumentOpenResultEnu result = new Documents.DocumentOpenResultEnu();
                    doc = mLoadedDocs.Open(fileName, ref result);
                }
            }

            return doc;
        }

        /// <summary>
        /// Resolves a document picked through document management. If its remote path is already
        /// open in the application, that document's checkout state is updated from the new record
        /// and the document is reused. Otherwise the local copy is opened into the scratch
        /// collection, and any result other than Success yields null. A file format error is
        /// reported to the user and also yields null.
        /// </summary>
        private Document InsertPDFFile(ADMSDocument dmsDocument)
        {
            try
            {
                Document doc = Redline.Core.Documents[dmsDocument.RemoteFilePath];

                if (null == doc)
                {
                    Documents.DocumentOpenResultEnu result = new Documents.DocumentOpenResultEnu();

                    if (null == mLoadedDocs)
                    {
                        mLoadedDocs = new Documents(false);
                        mLoadedDocs.OnPromptPassword += Redline.Core.DocumentsOnPromptPassword;
                    }

                    doc = doc = mLoadedDocs.Open(dmsDocument.LocalFileName, false, ref result,
                        false, dmsDocument);

                    if (result != Documents.DocumentOpenResultEnu.Success)
                    {
                        return null;
                    }
                }
                else
                {
                    var remoteDoc = doc.DMSDocument as ADMSDocument;
                    remoteDoc.UpdateCheckOut(dmsDocument);
                }

                return doc;
            }
            catch(PDFFileFormateException exception)
            {
                PDFUtil.Report.Err(exception);
                Redline.Core.DoErrorMessage(exception.Message);
            }

            return null;
        }

        /// <summary>
        /// Checks the selection before starting: both documents are set, they differ, and both
        /// allow content extraction. Each failure shows a message and sets DialogResult to None so
        /// the dialog stays open for correction.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (null == mDocument1)
            {
                Redline.Core.DoErrorMessage(Resources.StrErrDocument1IsNotSet);
                DialogResult = DialogResult.None;
                return;
            }
            if (null == mDocument2)
            {
                Redline.Core.DoErrorMessage(Resources.StrErrDocument2IsNotSet);
                DialogResult = DialogResult.None;
                return;
            }
            if (mDocument1 == mDocument2)
            {
                Redline.Core.DoErrorMessage(Resources.StrErrDocument1EqualsDocument2);
                DialogResult = DialogResult.None;
                return;
            }
            if (!mDocument1.DocSecurityFlags.CanExtract)
            {
                Redline.Core.DoErrorMessage(string.Format(Resources.StrCannotOverlayPagesFromFileBecauseOfSecuritySettings, Path.GetFileName(mDocument1.FileName)));
                DialogResult = DialogResult.None;
                return;
            }
            if (!mDocument2.DocSecurityFlags.CanExtract)
            {
                Redline.Core.DoErrorMessage(string.Format(Resources.StrCannotOverlayPagesFromFileBecauseOfSecuritySettings, Path.GetFileName(mDocument2.FileName)));
                DialogResult = DialogResult.None;
                return;
            }

            mDialog.Message = Resources.StrInsertingPages;

            mCanceled = false;
            // Runs modally; the progress dialog drives DoAllInsertPages and returns when it
            // finishes or is canceled.
            mDialog.ShowDialog(this);

            // Colors and blend mode are stored after the run, whether it completed or was
            // canceled, and Init reads them back next time.
            APreferences.Keg.OverlayPagesColor1 = mDocument1Color.ToArgb();
            APreferences.Keg.OverlayPagesColor2 = mDocument2Color.ToArgb();
            APreferences.Keg.OverlayPagesBlendMode = mBlendMode;
        }

        /// <summary>
        /// Closes the scratch documents, including the temporary single-page copies built during
        /// processing, then removes the progress dialog's handlers and the collection-wide progress
        /// handler before disposing it. The merged result lives in the application's documents and
        /// is not affected.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            try
            {
                if (null != mLoadedDocs)
                {
                    if (null != mLoadedDocs)
                        mLoadedDocs.OnPromptPassword -= Redline.Core.DocumentsOnPromptPassword;

                    mLoadedDocs.CloseAll(false, false);
                }

                mLoadedDocs = null;

                if (null != mDialog)
                {
                    mDialog.OnProgressProcess -= DoAllInsertPages;
                    mDialog.OnProgressCancel -= DialogCanceled;

                    Redline.Core.Documents.OnProgressDoc -= DocumentProgress;

                    mDialog.Dispose();
                    mDialog = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs the overlay in five weighted stages: copy page 1 into a new scratch document,
        /// recolor it, copy page 2 into another, recolor that, then combine both as layers of a new
        /// document. After each stage the finished weight is added to mProgressValue and the next
        /// weight is set, so DocumentProgress can scale live updates within that stage.
        /// </summary>
        private void DoAllInsertPages(DialogProgress dialog)
        {
            try
            {
                if (null == mLoadedDocs)
                {
                    mLoadedDocs = new Documents(false);
                }

                mCanceled = true;
                mProgressValueTotal = 0.1f;
                Document doc1 = mLoadedDocs.CreateNewDocument(Path.GetFileName(mDocument1.FileName), true);
                // mDocument1Page - 1 turns the one-based number back into a zero-based index; the
                // stamp tags this insert so its progress reaches DocumentProgress.
                doc1.DocCatalog.PageInsert(-1, mDocument1, new List<int>(new[] { mDocument1Page - 1 }), false, false, false, false, false, sStampExport);
                mProgressValue += mProgressValueTotal;
                mProgressValueTotal = 0.3f;
                dialog.Progress = mProgressValue;

                // Stops before the next stage once DialogCanceled has cleared the flag; the
                // scratch documents are left for OnClosed to close.
                if (!mCanceled) 
                    return;

                // Each entry in the copied page's color dictionary gets the chosen tint through
                // SetNewColorWhiteCheck, and images get a color scale interpolating from the tint
                // to white, before the pass runs.
                var colorProcessor1 = doc1.DocCatalog.Pages[0].ProcessColorBegin(sStampExport);
                if (null != colorProcessor1)
                {
                    int argbColor = mDocument1Color.ToArgb();
                    foreach (CleanseColorItem color in colorProcessor1.ColorDictionary.Values)
                    {
                        color.SetNewColorWhiteCheck(argbColor);
                    }
                    colorProcessor1.SetColorScaleImage(new ColorInterpolation(mDocument1Color, BBColor.White), false);
                    colorProcessor1.RunProcess();
                }
                mProgressValue += mProgressValueTotal;
                mProgressValueTotal = 0.1f;
                dialog.Progress = mProgressValue;

                if (!mCanceled) 
                    return;

                Document doc2 = mLoadedDocs.CreateNewDocument(Path.GetFileName(mDocument2.FileName), true);
                doc2.DocCatalog.PageInsert(1, mDocument2, new List<int>(new[] { mDocument2Page - 1 }), false, false, false, false, false, sStampExport);
                mProgressValue += mProgressValueTotal;
                mProgressValueTotal = 0.3f;
                dialog.Progress = mProgressValue;

                if (!mCanceled) 
                    return;

                var colorProcessor2 = doc2.DocCatalog.Pages[0].ProcessColorBegin(sStampExport);
                if (null != colorProcessor2)
                {
                    int argbColor = mDocument2Color.ToArgb();
                    foreach (CleanseColorItem color in colorProcessor2.ColorDictionary.Values)
                    {
                        color.SetNewColorWhiteCheck(argbColor);
                    }
                    colorProcessor2.SetColorScaleImage(new ColorInterpolation(mDocument2Color, BBColor.White), false);
                    colorProcessor2.RunProcess();
                }
                mProgressValue += mProgressValueTotal;
                mProgressValueTotal = 0.2f;
                dialog.Progress = mProgressValue;

                if (!mCanceled) 
                    return;

                // Both one-page scratch documents are merged as layers onto page 0 of a new
                // document created in the application's collection, so the result outlives the
                // dialog.
                var insertFiles = new List<InsertFileData>();
                insertFiles.Add(new InsertFileData(doc1, PageRangeEnum.All, new[] {0}));
                insertFiles.Add(new InsertFileData(doc2, PageRangeEnum.All, new[] {0}));
                Document doc = Redline.Core.Documents.CreateNewDocument(Resources.StrOverlayPDF, true);
                List<OCGroup> oldOCGroups = null;
                PagesManagement.DialogInsertPages.ApplyLayeredPage(doc, new List<int>(new[] {0}), null, insertFiles, false, true, false, out oldOCGroups, sStampExport);
                mProgressValue += mProgressValueTotal;
                dialog.Progress = mProgressValue;

                // A cancel during the merge closes the new document instead of showing it.
                if (!mCanceled)
                {
                    Redline.Core.Documents.Close(doc, false);
                    return;
                }

                // Invoke runs the activation on the thread that owns this dialog's window.
                Invoke(new HandlerDocument(Redline.Core.Documents.ActivateNewDocument), new object[] { doc });
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Maps a stage's own 0..1 progress onto the overall bar; for example, halfway through
        /// recoloring document 1 (mProgressValue 0.1, weight 0.3) gives 0.5 × 0.3 + 0.1 = 0.25.
        /// Events carrying other stamps are ignored.
        /// </summary>
        private void DocumentProgress(Document document, float progress, int stampID)
        {
            if (stampID == sStampExport)
                mDialog.Progress = progress * mProgressValueTotal + mProgressValue;
        }

        /// <summary>
        /// Closes this dialog with Cancel and clears the flag that DoAllInsertPages checks between
        /// stages.
        /// </summary>
        private void DialogCanceled(DialogProgress dialog)
        {
            this.DialogResult = DialogResult.Cancel;
            mCanceled = false;
        }

        private void comboBoxDocument1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Resolves the chosen entry to a Document, opening it into the scratch collection if
            // it is not already open.
            mDocument1 = InsertPDFFile(comboBoxDocument1.Text);
        }

        private void comboBoxDocument2_SelectedIndexChanged(object sender, EventArgs e)
        {
            mDocument2 = InsertPDFFile(comboBoxDocument2.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The page up-downs start with range 1..1 and the red and blue swatches
        /// are placeholders; UpdateDialogControls replaces both with the real page counts and the
        /// stored colors.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogOverlayPages));
            this.labelDocument1 = new System.Windows.Forms.Label();
            this.comboBoxDocument1 = new System.Windows.Forms.ComboBox();
            this.buttonDocument1Browse = new System.Windows.Forms.Button();
            this.labelDocument1Page = new System.Windows.Forms.Label();
            this.numericUpDownDocument1Page = new System.Windows.Forms.NumericUpDown();
            this.buttonDocument1Color = new System.Windows.Forms.Button();
            this.comboBoxDocument2 = new System.Windows.Forms.ComboBox();
            this.labelDocument2 = new System.Windows.Forms.Label();
            this.buttonDocument2Browse = new System.Windows.Forms.Button();
            this.labelDocument2Page = new System.Windows.Forms.Label();
            this.buttonDocument2Color = new System.Windows.Forms.Button();
            this.numericUpDownDocument2Page = new System.Windows.Forms.NumericUpDown();
            this.comboBoxBlendMode = new System.Windows.Forms.ComboBox();
            this.labelBlendMode = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDocument1Page)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDocument2Page)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // labelDocument1
            // 
            resources.ApplyResources(this.labelDocument1, "labelDocument1");
            this.labelDocument1.Name = "labelDocument1";
            // 
            // comboBoxDocument1
            // 
            this.comboBoxDocument1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDocument1.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxDocument1, "comboBoxDocument1");
            this.comboBoxDocument1.Name = "comboBoxDocument1";
            this.comboBoxDocument1.SelectedIndexChanged += new System.EventHandler(this.comboBoxDocument1_SelectedIndexChanged);
            // 
            // buttonDocument1Browse
            // 
            resources.ApplyResources(this.buttonDocument1Browse, "buttonDocument1Browse");
            this.buttonDocument1Browse.Name = "buttonDocument1Browse";
            this.buttonDocument1Browse.UseVisualStyleBackColor = true;
            this.buttonDocument1Browse.Click += new System.EventHandler(this.buttonDocument1Browse_Click);
            // 
            // labelDocument1Page
            // 
            resources.ApplyResources(this.labelDocument1Page, "labelDocument1Page");
            this.labelDocument1Page.Name = "labelDocument1Page";
            // 
            // numericUpDownDocument1Page
            // 
            resources.ApplyResources(this.numericUpDownDocument1Page, "numericUpDownDocument1Page");
            this.numericUpDownDocument1Page.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownDocument1Page.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownDocument1Page.Name = "numericUpDownDocument1Page";
            this.numericUpDownDocument1Page.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownDocument1Page.ValueChanged += new System.EventHandler(this.numericUpDownDocument1Page_ValueChanged);
            // 
            // buttonDocument1Color
            // 
            this.buttonDocument1Color.BackColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.buttonDocument1Color, "buttonDocument1Color");
            this.buttonDocument1Color.Name = "buttonDocument1Color";
            this.buttonDocument1Color.UseVisualStyleBackColor = false;
            // 
            // comboBoxDocument2
            // 
            this.comboBoxDocument2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDocument2.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxDocument2, "comboBoxDocument2");
            this.comboBoxDocument2.Name = "comboBoxDocument2";
            this.comboBoxDocument2.SelectedIndexChanged += new System.EventHandler(this.comboBoxDocument2_SelectedIndexChanged);
            // 
            // labelDocument2
            // 
            resources.ApplyResources(this.labelDocument2, "labelDocument2");
            this.labelDocument2.Name = "labelDocument2";
            // 
            // buttonDocument2Browse
            // 
            resources.ApplyResources(this.buttonDocument2Browse, "buttonDocument2Browse");
            this.buttonDocument2Browse.Name = "buttonDocument2Browse";
            this.buttonDocument2Browse.UseVisualStyleBackColor = true;
            this.buttonDocument2Browse.Click += new System.EventHandler(this.buttonDocument2Browse_Click);
            // 
            // labelDocument2Page
            // 
            resources.ApplyResources(this.labelDocument2Page, "labelDocument2Page");
            this.labelDocument2Page.Name = "labelDocument2Page";
            // 
            // buttonDocument2Color
            // 
            this.buttonDocument2Color.BackColor = System.Drawing.Color.Blue;
            resources.ApplyResources(this.buttonDocument2Color, "buttonDocument2Color");
            this.buttonDocument2Color.Name = "buttonDocument2Color";
            this.buttonDocument2Color.UseVisualStyleBackColor = false;
            // 
            // numericUpDownDocument2Page
            // 
            resources.ApplyResources(this.numericUpDownDocument2Page, "numericUpDownDocument2Page");
            this.numericUpDownDocument2Page.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownDocument2Page.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownDocument2Page.Name = "numericUpDownDocument2Page";
            this.numericUpDownDocument2Page.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownDocument2Page.ValueChanged += new System.EventHandler(this.numericUpDownDocument2Page_ValueChanged);
            // 
            // comboBoxBlendMode
            // 
            this.comboBoxBlendMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBlendMode.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxBlendMode, "comboBoxBlendMode");
            this.comboBoxBlendMode.Name = "comboBoxBlendMode";
            this.comboBoxBlendMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxBlendMode_SelectedIndexChanged);
            // 
            // labelBlendMode
            // 
            resources.ApplyResources(this.labelBlendMode, "labelBlendMode");
            this.labelBlendMode.Name = "labelBlendMode";
            // 
            // DialogOverlayPages
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelBlendMode);
            this.Controls.Add(this.comboBoxBlendMode);
            this.Controls.Add(this.comboBoxDocument2);
            this.Controls.Add(this.labelDocument2);
            this.Controls.Add(this.buttonDocument2Browse);
            this.Controls.Add(this.labelDocument2Page);
            this.Controls.Add(this.buttonDocument2Color);
            this.Controls.Add(this.numericUpDownDocument2Page);
            this.Controls.Add(this.comboBoxDocument1);
            this.Controls.Add(this.labelDocument1);
            this.Controls.Add(this.buttonDocument1Browse);
            this.Controls.Add(this.labelDocument1Page);
            this.Controls.Add(this.buttonDocument1Color);
            this.Controls.Add(this.numericUpDownDocument1Page);
            this.Name = "DialogOverlayPages";
            this.Controls.SetChildIndex(this.numericUpDownDocument1Page, 0);
            this.Controls.SetChildIndex(this.buttonDocument1Color, 0);
            this.Controls.SetChildIndex(this.labelDocument1Page, 0);
            this.Controls.SetChildIndex(this.buttonDocument1Browse, 0);
            this.Controls.SetChildIndex(this.labelDocument1, 0);
            this.Controls.SetChildIndex(this.comboBoxDocument1, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.numericUpDownDocument2Page, 0);
            this.Controls.SetChildIndex(this.buttonDocument2Color, 0);
            this.Controls.SetChildIndex(this.labelDocument2Page, 0);
            this.Controls.SetChildIndex(this.buttonDocument2Browse, 0);
            this.Controls.SetChildIndex(this.labelDocument2, 0);
            this.Controls.SetChildIndex(this.comboBoxDocument2, 0);
            this.Controls.SetChildIndex(this.comboBoxBlendMode, 0);
            this.Controls.SetChildIndex(this.labelBlendMode, 0);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDocument1Page)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDocument2Page)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
#pragma warning restore FORMS003
