using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Imaging;
using DradeZa;
using DradeZa.Data.Measure;
using DradeZa.Resources;

using Mirilix.Redline.Properties;
using Mirilix.Redline.View.DocumentTab;

namespace Mirilix.Redline
{
    /// <summary>
    /// Control that contains all the PDF processing
    /// </summary>
    public partial class Redline : UserControl, IRedlineControl
    {
        private static readonly string _DefaultProgram = Utilities.Brand.BrandManager.ProductNameShort;

        public static Int32[] PRODUCT_CODES = { 505, 204, 400, 370 };
        internal static float VirtualScaleX = 1; //scale factor for calibrate
        internal static float VirtualScaleY = 1;
        public static float BaseScaleX = 1f; //scale factor for calibrate
        public static float BaseScaleY = 1f;

        internal static bool SaveAsDialogOpen = false;

        /// <summary>
        /// Delegate for passing an annotation event that occurred.
        /// </summary>
        /// <param name="pAnnotation">
        /// The annotation involved in the event.
        /// </param>
        public delegate void AnnotationHandler(DradeZa.Annotations.Annotation pAnnotation);

        /// <summary>
        /// Delegate for passing annotation event that occurred to multiple annotations.
        /// </summary>
        /// <param name="pAnnotation">
        /// The annotations involved in the event.
        /// </param>
        public delegate void AnnotationMultiHandler(List<DradeZa.Annotations.Annotation> pAnnotation);

        /// <summary>
        /// Delegate for passing a document tab event that occurred.
        /// </summary>
        /// <param name="pDocumentTab">
        /// The document tab involved in the event.
        /// </param>
        public delegate void DocumentTabHandler(View.DocumentTab.ADocumentTab pDocumentTab);

        /// <summary>
        /// Delegate for passing a document tab event that occured from one tab to another.
        /// </summary>
        /// <param name="pOldDocumentTab">The old document tab involved in the event.</param>
        /// <param name="pNewDocumentTab">The new document tab involved in the event.</param>
        public delegate void DocumentTabHandler2(View.DocumentTab.ADocumentTab pOldDocumentTab, View.DocumentTab.ADocumentTab pNewDocumentTab);

        /// <summary>
        /// Delegate for passing an interaction mode event that occurred.
        /// </summary>
        /// <param name="pInteractionMode">
        /// The interaction mode involved in the event.
        /// </param>
        public delegate void InteractionModeHandler(InteractionModeEnu pInteractionMode);

        /// <summary>
        /// Delegate for passing an interaction mode event that occurred from one mode to another.
        /// </summary>
        /// <param name="pOldInteractionMode">The old mode involved in the event.</param>
        /// <param name="pNewInteractionMode">The new mode involved in the event.</param>
        public delegate void InteractionModeHandler2(InteractionModeEnu pOldInteractionMode, InteractionModeEnu pNewInteractionMode);

        /// <summary>
        /// Delegate for passing a PDF page list event that occurred.
        /// </summary>
        /// <param name="pPageList">
        /// The list of PDF pages involved in the event.
        /// </param>
        public delegate void PageListHandler(List<DradeZa.Page> pPageList);

        /// <summary>
        /// Delegate for passing a general event that occurred.
        /// </summary>
        public delegate void RedlineHandler();

        /// <summary>
        /// Delegate for passing a general event with a boolean parameter that occurred.
        /// </summary>
        /// <param name="pBool">
        /// The boolean denoting a true/false state.
        /// </param>
        public delegate void RedlineHandlerBool(bool pBool);

        /// <summary>
        /// Delegate for passing a general event with two boolean parameters that occurred.
        /// </summary>
        /// <param name="pBool1">
        /// The first boolean denoting a true/false state.
        /// </param>
        /// <param name="pBool2">
        /// The second boolean denoting a true/false state.
        /// </param>
        public delegate void RedlineHandlerBoolBool(bool pBool1, bool pBool2);

        /// <summary>
        /// Delegate for passing a general event with a Windows.Forms.Form parameter that occurred.
        /// </summary>
        /// <param name="pForm">
        /// The Windows.Forms.Form involved in the event.
        /// </param>
        /// <returns cref="Windows.Forms.DialogResult">
        /// Indicates the result of any dialog prompts from the event.
        /// </returns>
        public delegate DialogResult RedlineHandlerForm(Form pForm);

        /// <summary>
        /// Delegate for passing a general event with a string parameter that occurred.
        /// </summary>
        /// <param name="pStr">
        /// The string involved in the event.
        /// </param>
        public delegate void RedlineHandlerString(String pStr);

        /// <summary>
        /// Delegate for passing a general event with a string parameter that occurred, and return a bool
        /// </summary>
        /// <param name="pStr">
        /// The string involved in the event.
        /// </param>
        /// <returns>
        /// The boolean result of the event.
        /// </returns>
        public delegate bool RedlineHandlerStringRetBool(String pStr);

        /// <summary>
        /// Delegate for passing a view manager event that occurred.
        /// </summary>
        /// <param name="pViewManager">
        /// The view manager involved in the event.
        /// </param>
        public delegate void ViewHandler(View.ViewManager pViewManager);

        /// <summary>
        /// Delegate for passing a view manager and page view list that occurred.
        /// </summary>
        /// <param name="pViewManager">
        /// The view manager involved in the event.
        /// </param>
        /// <param name="pPageViews">
        /// The page view list involved in the event.
        /// </param>
        public delegate void ViewManPageViewHandler(View.ViewManager pViewManager, List<View.DocumentTab.PDFTab.PageView> pPageViews);

        #region Event Handling

        internal void ZoomBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                switch (e.KeyCode)
                {
                    case Keys.Enter:
                        StringBuilder stringBuilder = new StringBuilder();
                        bool hasNumber = false;
                        int decimalCount = 0;

                        foreach (char c in bnt.Buttons[Support.Toolbar.ToolbarButtonEnu.Scale].Text)
                        {
                            if (char.IsDigit(c) && hasNumber == false)
                            {
                                hasNumber = true;
                                stringBuilder.Append(c);
                            }
                            else if (hasNumber == true)
                            {
                                if (char.IsDigit(c))
                                {
                                    stringBuilder.Append(c);
                                }
                                else if (c == '.' && decimalCount == 0)
                                {
                                    stringBuilder.Append(c);
                                    decimalCount = 1;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        float zoom = float.Parse(stringBuilder.ToString(), System.Globalization.CultureInfo.InvariantCulture);

                        if (zoom < 1.0)
                        {
                            zoom = 1.0f;
                        }
                        if (zoom > 12000f)
                        {
                            zoom = 12000f;
                        }

                        bfz.DocumentManager.ActiveViewManager.DocumentView.ZoomToCenterScreen(zoom / 100f);
                        bfz.DocumentManager.ActiveViewManager.DocumentView.Focus();

                        break;
                }
            }
            catch
            {
                View.DocumentTab.PDFTab.PDFDocumentTab pdfActiveTab = bfz.DocumentManager.ActiveViewManager.ActiveTab as View.DocumentTab.PDFTab.PDFDocumentTab;
                if (pdfActiveTab != null)
                {
                    pdfActiveTab.DocumentView.SetScale(1.0f, View.DocumentTab.PDFTab.ZoomFitEnu.Actual, true);
                }
            }
        }

        internal void Measure_ShowWingman(object sender, EventArgs e)
        {
            RefreshCalibrate();
            bfz.FindDockTab(typeof(Mirilix.Redline.DockTabs.DockTabMeasure2)).ShowTab(Mirilix.Redline.Dock.DockSideEnu.Right);
        }

        private void DockTab_CMHide(object sender, EventArgs e)
        {
            if (bcw.Tag != null && bcw.Tag is Dock.DockTab)
            {
                Dock.DockTab myParent = (Dock.DockTab)bcw.Tag;
                myParent.HideTab();
            }
        }

        private void DockTab_CMLeft(object sender, EventArgs e)
        {
            if (bcw.Tag != null && bcw.Tag is Dock.DockTab)
            {
                Dock.DockTab myParent = (Dock.DockTab)bcw.Tag;
                bfz.AddDockTab(myParent, Mirilix.Redline.Dock.DockSideEnu.Left, false);
                myParent.ShowTab();
            }
        }

        private void DockTab_CMOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (bcw.Tag != null)
            {
                if (bcw.Tag is Dock.DockTab)
                {
                    Dock.DockTab myDockTab = bcw.Tag as Dock.DockTab;
                    Dock.DockPanel myDockPanel = myDockTab.DockParent;
                }
                else if (bcw.Tag is Dock.DockPanel)
                {
                    Dock.DockPanel myDockPanel = bcw.Tag as Dock.DockPanel;
                }
            }
        }

        private void DockTab_CMRight(object sender, EventArgs e)
        {
            if (bcw.Tag != null && bcw.Tag is Dock.DockTab)
            {
                Dock.DockTab myParent = (Dock.DockTab)bcw.Tag;
                bfz.AddDockTab(myParent, Mirilix.Redline.Dock.DockSideEnu.Right, false);
                myParent.ShowTab();
            }
        }

        private void DockTab_CMBottom(object sender, EventArgs e)
        {
            if (bcw.Tag != null && bcw.Tag is Dock.DockTab)
            {
                Dock.DockTab myParent = (Dock.DockTab)bcw.Tag;
                bfz.AddDockTab(myParent, Mirilix.Redline.Dock.DockSideEnu.Bottom, false);
                myParent.ShowTab();
            }
        }

        private void DockTab_CMTop(object sender, EventArgs e)
        {
            if (bcw.Tag != null && bcw.Tag is Dock.DockTab)
            {
                Dock.DockTab myParent = (Dock.DockTab)bcw.Tag;
                bfz.AddDockTab(myParent, Mirilix.Redline.Dock.DockSideEnu.Top, false);
                myParent.ShowTab();
            }
        }

        private void DockTab_CMFloat(object sender, EventArgs e)
        {
            if (bcw.Tag != null && bcw.Tag is Dock.DockTab)
            {
                Dock.DockTab myDockTab = (Dock.DockTab)bcw.Tag;
                if (myDockTab.DockParent != null)
                {
                    if (myDockTab.DockParent.IsFloating())
                    {
                        return;
                    }
                    bfz.DetachDockTab(myDockTab, Cursor.Position);
                    bcw.Tag = null;
                }
            }
        }

        private void tabPageImageOpenContainingFolder_Click(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(Path.GetDirectoryName(ActiveDocument.FileName));
            }
            catch
            {
            }
        }

        private void tabPageImageCopyFilePath_Click(object sender, EventArgs e)
        {
            Document doc = ActiveDocument;
            if (doc != null)
            {
                Clipboard.SetText(doc.FileName);
            }
            else
            {
                View.DocumentTab.WebTab.WebDocumentTab wdt = ActiveViewManager.ActiveTab as View.DocumentTab.WebTab.WebDocumentTab;
                if (wdt != null)
                {
                    Clipboard.SetText(wdt.URL);
                }
            }
        }

        private void tabPageImageClose_Click(object sender, EventArgs e)
        {
            View.DocumentTab.ADocumentTab tab = ActiveViewManager.ActiveTab;
			
			bfz.DocumentManager.Close(tab);
            Document_Settings();
        }

        #endregion
    }
}
