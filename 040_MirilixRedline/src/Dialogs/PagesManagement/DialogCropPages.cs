/*
 * Lets the user set a page size, a content scale, offset and rotation, and crop, trim, bleed and
 * art box offsets for a set of PDF pages, previews the result, and writes it into the pages on OK.
 * Init builds one shared CropPageSetupItem from the current document item and fills the page-size
 * combo. The control handlers write into that item and call RefreshDisplay, which copies it back
 * into the controls while m_bFormInternalChange blocks the events this raises. Buttons that need a
 * rectangle or a line picked on the page close the form with DialogResult.Retry; the ShowDialog
 * loop then reads the pick, folds it into the setup and shows the form again. OK runs a progress
 * dialog that applies the setup to the pages of each document item, one document transaction per
 * document.
 */
#region Using Directives

using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Threading;
using System.Windows.Forms;
using System.Text;
using System.Security.Permissions;

using DradeZa;
using DradeZa.Util;
using Mirilix.Redline;

using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Redline.Dialogs.PagesManagement.CropPages;

using Drivers = Mirilix.Utilities.Brand.BrandManager;
using System.Linq;
using Mirilix.Redline.Properties;

#endregion

using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.PagesManagement;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
    using BBMath = Mirilix.Core.Graphics.BBMath;
    using PDF = DradeZa;
    using PageSizeItem = Mirilix.Framework.Dialogs.PagesManagement.PageSizeItem;
    using Redline = Mirilix.Framework.Redline;

  /// <summary>
  /// A dialog to manipulate pages
  /// </summary>
  public class DialogCropPages : DialogPageManBase
  {

    #region Public Methods

    /// <summary>
    /// Default constructor for this dialog
    /// </summary>
    public DialogCropPages()
    {
      // Starting state: with no setup item yet, RefreshDisplay does nothing until Init creates
      // one.
      m_bDoPositiveRotate = false;
      m_bFormInternalChange = false;
      m_bFirstInit = true;
      m_bUnitIsInches = true;
      m_oCropPageSetup = null;
      m_bInMouseOver = false;
      // The controls are created here, so the tool strip can only be styled after this call.
      InitializeComponent();
      toolStripNavigation.BackColor = System.Drawing.SystemColors.Control;
      toolStripNavigation.Renderer = new FormsUtil.NorraReltripRenderer();
    }

    /// <summary>
    /// The program's form: errors are shown through its message manager, and the selected pages
    /// are the ones Init without a page list works on (null: the active page only).
    /// </summary>
    public DialogCropPages(Mirilix.Windows.IShowMessage pMessageManager, Mirilix.Windows.DMS.IWinDMSManager pDMSManager, List<Int32> pSelectedPages = null) : this()
    {
      // Used by DoDialogProgress to report a failure; when null, Redline.Core shows the message
      // instead.
      m_oMessageManager = pMessageManager;
      // Kept for the Init overload that takes a start tab; null there makes Init work on the
      // active page alone.
      m_oSelectedPages = pSelectedPages;
    }

    /// <summary>
    /// The program's form, shown over its main window. With the DeskewLine tab the line from
    /// pStartPoint to pEndPoint levels the page, as a line picked on the page does for the rotate
    /// tabs; otherwise the points are not read.
    /// </summary>
    public DialogResult ShowDialog(Boolean pReshowable, Mirilix.Core.Graphics.BBRectangleF pCropBox, Mirilix.Core.Graphics.BBPointF pStartPoint, Mirilix.Core.Graphics.BBPointF pEndPoint)
    {
      // Stored before the form is shown because the ShowDialog loop reads them when the state is
      // DeskewLine.
      m_oDeskewStart = pStartPoint;
      m_oDeskewEnd = pEndPoint;
      // Converts the crop box to a GDI rectangle and runs the reshow loop with the main window as
      // owner.
      return ShowDialog(Redline.Core.ParentWindow, pReshowable, pCropBox.ToGDI());
    }

    /// <summary>
    /// Shows the dialog
    /// </summary>
    /// <returns>Returns the dialog result</returns>
    public DialogResult ShowDialog(IWin32Window owner, Boolean pReshowable, RectangleF pCropBox)
    {
      DialogResult oResult = DialogResult.None;

      // Each pass either shows the form or, for the picking states, goes straight to reading a
      // pick. A Retry result with pReshowable true starts another pass, so the user can pick on
      // the page and come back to the same dialog. Example: entering with DeskewLine skips the
      // form, turns the stored line into a rotation, sets the state to CropPages, and the next
      // pass shows the form with that rotation.
      do
      {
        switch (m_eDialogCropPagesPageState)
        {
          case DialogCropPagesTab.PageSetup:
          case DialogCropPagesTab.CropPages:
            // The form returns Retry when buttonGetWindow_Click or btnSelectLine_Click set it;
            // DialogRotate_FormClosed skips CleanUp on Retry, so the setup survives for the next
            // pass.
            oResult = base.ShowDialog(owner);
            break;
          default:
            // CropPagesWindow, the two rotate states and DeskewLine do not show the form; forcing
            // Retry sends them to the pick step and keeps the loop going.
            oResult = DialogResult.Retry;
            break;
        }

        if (oResult == DialogResult.Retry || m_eDialogCropPagesPageState == DialogCropPagesTab.RotateSelectHorizontal || m_eDialogCropPagesPageState == DialogCropPagesTab.RotateSelectVertical || m_eDialogCropPagesPageState == DialogCropPagesTab.DeskewLine)
        {
          // Defaults for when nothing is picked: the active page and the given crop box, which the
          // CropPagesWindow case uses as the picked box.
          var oPage = Redline.Core.ActivePage;
          var oCropBox = pCropBox;
          var oPickedBox = pCropBox.ToBB();

          if (m_eDialogCropPagesPageState == DialogCropPagesTab.RotateSelectHorizontal || m_eDialogCropPagesPageState == DialogCropPagesTab.RotateSelectVertical || m_eDialogCropPagesPageState == DialogCropPagesTab.DeskewLine)
          {
            var aoPoints = new PointF[2];
            // For DeskewLine these stored points are used; for the rotate states GetLine
            // overwrites them, and the page, with the line it returns.
            Mirilix.Core.Graphics.BBPointF oLineStart = m_oDeskewStart, oLineEnd = m_oDeskewEnd;
            // If no line is picked, the rotation value stays as it was and the state still falls
            // back to CropPages. The deskew line was drawn on the active page before the dialog opened.
            if (m_eDialogCropPagesPageState == DialogCropPagesTab.DeskewLine || Mirilix.Windows.Revu.Application.GetLine(out oPage, out oLineStart, out oLineEnd))
            {
              // Converted to GDI points so a Matrix can rotate them below.
              aoPoints[0] = oLineStart.ToGDI();
              aoPoints[1] = oLineEnd.ToGDI();
              SetCurrentDocument(oPage);

              // fDeltaX holds the vertical distance and fDeltaY the horizontal one, so fDeltaX /
              // fDeltaY is the line's rise over run.
              float fDeltaX = Math.Abs(aoPoints[0].Y - aoPoints[1].Y);
              float fDeltaY = Math.Abs(aoPoints[0].X - aoPoints[1].X);

              // A line that is exactly level or upright needs no rotation; skipping it leaves the
              // rotation value as it was and avoids a division by zero.
              if (fDeltaX != 0 && fDeltaY != 0)
              {
                // A rise over run above 1 means steeper than 45 degrees, so the line is treated as
                // vertical. Example: (0,0) to (10,2) gives 2 / 10 = 0.2, horizontal, and Atan
                // gives about 11.31 degrees; (0,0) to (2,10) gives 10 / 2 = 5, vertical, about
                // 78.69 degrees.
                m_eDialogCropPagesPageState = (fDeltaX / fDeltaY > 1.0 ? DialogCropPagesTab.RotateSelectVertical : DialogCropPagesTab.RotateSelectHorizontal);
                // Both deltas are positive here, so the angle lies between 0 and 90 degrees.
                float fDegrees = (float)Math.Abs(Math.Atan(fDeltaX / fDeltaY) * 180f / Math.PI);
                if (fDegrees > 270)
                {
                  fDegrees = Math.Abs(360 - fDegrees);
                }

                switch (m_eDialogCropPagesPageState)
                {
                  case DialogCropPagesTab.RotateSelectVertical:
                    // For a vertical line the tilt is measured from upright. Example: 78.69
                    // becomes 90 - 78.69 = 11.31 degrees.
                    fDegrees = 90 - fDegrees;
                    break;
                  case DialogCropPagesTab.RotateSelectHorizontal:
                    break;
                }

                // The endpoints are rotated by the unsigned angle to find which way the line
                // tilts; if that rotation already levels the line (same Y for horizontal, same X
                // for vertical, as BBMath.CompareFloat reports), the angle is negated. Example:
                // (0,0)-(10,-2) rotated by 11.31 degrees lands both points at Y 0, so -11.31 is
                // used; (0,0)-(10,2) lands the second point near Y 3.92, so +11.31 is kept.
                Matrix oMatrix = new Matrix();
                oMatrix.Rotate(fDegrees);
                oMatrix.TransformPoints(aoPoints);

                switch (m_eDialogCropPagesPageState)
                {
                  case DialogCropPagesTab.RotateSelectHorizontal:
                    if (BBMath.CompareFloat(aoPoints[0].Y, aoPoints[1].Y))
                    {
                      fDegrees = -fDegrees;
                    }
                    break;
                  case DialogCropPagesTab.RotateSelectVertical:
                    if (BBMath.CompareFloat(aoPoints[0].X, aoPoints[1].X))
                    {
                      fDegrees = -fDegrees;
                    }
                    break;
                }

                // Setting the value raises ValueChanged, which stores it as PageContentsRotation
                // and reapplies the page size; the control range of -180 to 180 holds any angle
                // reached here.
                numericUpDownRotation.Value = (decimal)fDegrees;
              }
            }

            // Whether or not a line was read, the state returns to CropPages so the next pass
            // shows the form.
            m_eDialogCropPagesPageState = DialogCropPagesTab.CropPages;
          }
          else if (m_eDialogCropPagesPageState == DialogCropPagesTab.CropPagesWindow || Redline.Core.GetRectangle(true, out oPage, out oPickedBox))
          {
            // Reached for CropPagesWindow with the given box, or when Redline.Core.GetRectangle
            // returns true with a picked rectangle and its page; when it returns false nothing
            // changes.
            oCropBox = oPickedBox.ToGDI();
            SetCurrentDocument(oPage);

            float fXMovement = 0;
            float fYMovement = 0;

            // Mirrors the picked rectangle inside the page crop box on the axes the page rotation
            // calls for: Y for 0 and any value not listed, X for 180, both for 270, neither for
            // 90. Example with no rotation: crop box Y 0 height 792, picked Y 100 height 200 gives
            // a move of 100 and Y = 100 + 792 - 200 - 200 = 492, so the 100-point gap on one side
            // becomes a 100-point gap on the other.
            switch (oPage.Rotate)
            {
              case 90:
                break;
              case 180:
                fXMovement = oCropBox.X - oPage.CropBox.X;
                oCropBox.X += (oPage.CropBox.Width - fXMovement * 2 - oCropBox.Width);
                break;
              case 270:
                fYMovement = oCropBox.Y - oPage.CropBox.Y;
                oCropBox.Y += (oPage.CropBox.Height - fYMovement * 2 - oCropBox.Height);
                fXMovement = oCropBox.X - oPage.CropBox.X;
                oCropBox.X += (oPage.CropBox.Width - fXMovement * 2 - oCropBox.Width);
                break;
              default:
                fYMovement = oCropBox.Y - oPage.CropBox.Y;
                oCropBox.Y += (oPage.CropBox.Height - fYMovement * 2 - oCropBox.Height);
                break;
            }

            PointF oCurrentOffset = m_oCropPageSetup.PageContentsOffset;
            float fCurrentScale = m_oCropPageSetup.PageContentsScale;

            // Maps the rectangle into content space with the current content scale and offset.
            // Example: scale 0.5 and offset (10, 20) turn X 100 into 60 and width 200 into 100.
            oCropBox = new RectangleF(oCropBox.X * fCurrentScale + oCurrentOffset.X, oCropBox.Y * fCurrentScale + oCurrentOffset.Y, oCropBox.Width * fCurrentScale, oCropBox.Height * fCurrentScale);
            m_oCropPageSetup.SetMediaBoxPageSizeOffset(oCropBox, oPage.Rotate);
            // Runs the page-size apply with a null sender so the new media box goes through
            // SetMediaBoxPageSize and the display refreshes.
            comboBoxFixedPageSize_SelectedIndexChanged(null, null);
          }

          // Both pick branches end in CropPages, so the next pass shows the form instead of
          // picking again.
          m_eDialogCropPagesPageState = DialogCropPagesTab.CropPages;
        }
      } while (oResult == DialogResult.Retry && pReshowable != false);

      // With pReshowable false this can be Retry after a single pick step.
      return oResult;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Initializes the dialog and copies all the document pages
    /// to their own documents
    /// </summary>
    /// <param name="pActiveDocument">The active document</param>
    /// <param name="pActivePage">The active page</param>
    /// <param name="pSelectedPages">The selected pages</param>
    /// <returns>Returns true if successful</returns>
    public override Boolean Init(Document pActiveDocument, Int32 pActivePage, List<Int32> pSelectedPages)
    {
      // The base-class entry point starts on the page setup tab.
      return Init(pActiveDocument, pActivePage, pSelectedPages, DialogCropPagesTab.PageSetup);
    }
    /// <summary>
    /// The program's form: the pages given to the constructor are the selected ones.
    /// </summary>
    public Boolean Init(Document pActiveDocument, Int32 pActivePage, DialogCropPagesTab pStartTab)
    {
      // Uses the pages given to the constructor.
      return Init(pActiveDocument, pActivePage, m_oSelectedPages, pStartTab);
    }

    /// <summary>
    /// Selects the start tab, sets up the base page range, the setup item, unit labels and limits,
    /// the progress dialog and the page-size list, then fills the controls.
    /// </summary>
    internal Boolean Init(Document pActiveDocument, Int32 pActivePage, List<Int32> pSelectedPages, DialogCropPagesTab pStartTab)
    {
      // m_bFirstInit stays true until the end, so page-size applies made while filling the
      // controls pass false as the second argument of SetMediaBoxPageSize.
      m_bFirstInit = true;
      m_bFormInternalChange = false;
      m_eDialogCropPagesPageState = pStartTab;
      // The rotate and deskew states open on the first tab, which holds the rotation control; both
      // crop states open on the second tab.
      switch (m_eDialogCropPagesPageState)
      {
        case DialogCropPagesTab.PageSetup:
        case DialogCropPagesTab.RotateSelectHorizontal:
        case DialogCropPagesTab.RotateSelectVertical:
        case DialogCropPagesTab.DeskewLine:
          tabControl.SelectedIndex = 0;
          break;
        case DialogCropPagesTab.CropPages:
        case DialogCropPagesTab.CropPagesWindow:
          tabControl.SelectedIndex = 1;
          break;
      }
      // Called directly as well as through the tab event, because setting SelectedIndex to the
      // index already selected raises no SelectedIndexChanged.
      AvaliableTabsAdjustSize();
      Text = Properties.Resources.strCropPagesText;

      if (pSelectedPages == null)
      {
        pSelectedPages = new List<Int32>();
        pSelectedPages.Add(pActivePage);
      }

      // On failure the partly built state is released and the caller gets false.
      if (!base.Init(pActiveDocument, pActivePage, pSelectedPages))
      {
        CleanUp();
        return false;
      }

      cropPagesPreview.SetRedline(Redline.Core);
      // The preview gets the temporary documents built by base.Init.
      cropPagesPreview.Reset(TmpDocuments);

      //setup the settings
      m_oCropPageSetup = new CropPageSetupItem(CurrentDocItem);
      // The unit choice drives every display conversion: values are kept in inches or points and
      // multiplied by FormsUtil.CENTIMETER_PER_INCH when centimeters are shown.
      m_bUnitIsInches = (APreferences.Keg.ApplicationUnits == Mirilix.Types.Core.Enums.UnitsEnu.Inches);

      //SD-7779 add dimension unit for group box name
      groupBoxCropMargins.Text = Properties.Resources.strLabelPageSize + (m_bUnitIsInches ? Properties.Resources.strMediaBoxUnitInch : Properties.Resources.strMediaBoxUnitCM) + ")";
      //SD-7778 ChangePageSize  
      groupBoxChangePageSize.Text = groupBoxChangePageSize.Text + (m_bUnitIsInches ? Properties.Resources.strMediaBoxUnitInch : Properties.Resources.strMediaBoxUnitCM) + ")";
      // The same size limit in both units: 200 inches is 508 centimeters.
      if (m_bUnitIsInches)
      {
        numericUpDownPageSizeHeight.Maximum = new Decimal(200);
        numericUpDownPageSizeWidth.Maximum = new Decimal(200);
      }
      else
      {
        numericUpDownPageSizeHeight.Maximum = new Decimal(508);
        numericUpDownPageSizeWidth.Maximum = new Decimal(508);
      }

      //setup the progressdlg
      m_oDialogProgress = new DialogProgress();
      // The run cannot be aborted from the progress dialog; the cancel and close handlers attached
      // here are removed in m_oDialogProgress_OnProgressClose.
      m_oDialogProgress.Abortable = false;
      m_oDialogProgress.OnProgressCancel += new DialogProgress.ProgressProcess(m_oDialogProgress_OnProgressCancel);
      m_oDialogProgress.OnProgressClose += new DialogProgress.ProgressProcess(m_oDialogProgress_OnProgressClose);

      // The combo must be filled before RefreshDisplay, because PackToPageList reads its first two
      // items.
      ComboBoxReset();
      RefreshDisplay();
      // From here on, page-size applies pass true as the second argument of SetMediaBoxPageSize.
      m_bFirstInit = false;
      return true;
    }

    /// <summary>
    /// Pickup the page size of current pages
    /// </summary>
    private void PickupActivePageSize()
    {
      // Sets the first combo item to the shown page's size in inches, in portrait order with width
      // not above height.
      var aoPages = CurrentDocItem.Pages;
      var iSelectedIndex = CurrentDocItem.CurrentPageIndex;
      if (aoPages.Count > 0)
      {
        PDF.Page oPage = CurrentDocItem.Document.DocCatalog.Pages[aoPages[iSelectedIndex]];
        // Page media size comes in points; dividing by FormsUtil.POINTS_PER_INCH gives inches.
        float fWidth = oPage.MediaWidth / FormsUtil.POINTS_PER_INCH;
        float fHeight = oPage.MediaHeight / FormsUtil.POINTS_PER_INCH;

        // A page turned by 90 or 270 degrees shows its media box sideways, so width and height
        // trade places.
        if ((oPage.Rotate % 180) == 90)
        {
          float fSwapTmpSize = fWidth;
          fWidth = fHeight;
          fHeight = fSwapTmpSize;
        }

        // pickup w/h to be the first record
        if (fWidth > fHeight)
        {
          // Records that the shown page is landscape so PackToPageList can select the landscape
          // radio for the current and custom entries; this method does not set it back to false.
          // Example: a 612 x 792 point page rotated 90 gives 11 x 8.5 inches here, sets the flag
          // and stores 8.5 x 11.
          m_bDoPositiveRotate = true;
          float f2Swap = fWidth;
          fWidth = fHeight;
          fHeight = f2Swap;
        }

        // Check pickup orientation of custom size
        if (fWidth > fHeight)
        {
          radioButtonLandscape.Checked = true;
        }

        // Item 0 is reused when present, so it keeps its place ahead of the custom entry and the
        // printer sizes.
        if (comboBoxFixedPageSize.Items.Count > 0)
        {
          (comboBoxFixedPageSize.Items[0] as PageSizeItem).SetSize(fWidth, fHeight);
        }
        else
        {
          comboBoxFixedPageSize.Items.Add(new PageSizeItem(Properties.Resources.strCropPagesCurrent, fWidth, fHeight));
        }
      }
      else
      {
        // With no pages, item 0 gets 8.5 x 11 inches.
        if (comboBoxFixedPageSize.Items.Count > 0)
        {
          (comboBoxFixedPageSize.Items[0] as PageSizeItem).SetSize(8.5f, 11f);
        }
        else
        {
          comboBoxFixedPageSize.Items.Add(new PageSizeItem(Properties.Resources.strCropPagesCurrent, 8.5f, 11f));
        }
      }
    }

    /// <summary>
    /// Reset the combobox
    /// </summary>
    private void ComboBoxReset()
    {
      // 1.0.8651.2 BBDN-1715 Get default printer papar size
      PrinterSettings oPrinterSettings = new PrinterSettings();
      // Paper sizes are read from the printer named by Drivers.PrinterName.
      oPrinterSettings.PrinterName = Drivers.PrinterName;

      // Builds the layout PackToPageList relies on: index 0 the current page size, index 1 the
      // custom entry, and from index 2 the printer paper sizes in sorted order.
      comboBoxFixedPageSize.Items.Clear();
      PickupActivePageSize();
      // Selecting index 0 while it is the only item raises SelectedIndexChanged, which applies the
      // current page size while m_bFirstInit is still true.
      comboBoxFixedPageSize.SelectedIndex = 0;

      comboBoxFixedPageSize.Items.Add(new PageSizeItem(Properties.Resources.strCropPagesCustomize, 8.5f, 11f));
      List<PageSizeItem> aoSortList = new List<PageSizeItem>();
      foreach (PaperSize oPaperSize in oPrinterSettings.PaperSizes)
      {
        // Add the records we should show in UI
        aoSortList.Add(new PageSizeItem(oPaperSize));
      }

      // Sorted by PageSizeItem's own comparison before being appended.
      aoSortList.Sort();
      comboBoxFixedPageSize.Items.AddRange(aoSortList.ToArray());
    }

    /// <summary>
    /// Finds the combo entry that matches the setup's media box size, enables the controls that
    /// entry allows, and writes the size and orientation back into the controls.
    /// </summary>
    private void PackToPageList(PDF.Page pPage)
    {
      if (comboBoxFixedPageSize.Items.Count > 0)
      {
        PageSizeItem oSelectedItem = null;
        RectangleF oSelectedPageSize = m_oCropPageSetup.MediaBoxPageSize;
        bool bRotateSelected = false;
        PageSizeItem oSelected = (comboBoxFixedPageSize.SelectedItem as PageSizeItem);
        // The selected entry is kept when it is the current or custom entry, or when its size
        // matches the media box either way round; a sideways match marks landscape.
        if (oSelected != null)
        {
          if (oSelected.ToString() == Properties.Resources.strCropPagesCustomize)
          {
            oSelectedItem = oSelected;
          }
          else if (oSelected.ToString() == Properties.Resources.strCropPagesCurrent)
          {
            oSelectedItem = oSelected;
          }
          else if (BBMath.CompareFloat(oSelectedPageSize.Width, oSelected.Width) &&
            BBMath.CompareFloat(oSelectedPageSize.Height, oSelected.Height))
          {
            oSelectedItem = oSelected;
          }
          else if (BBMath.CompareFloat(oSelectedPageSize.Width, oSelected.Height) &&
            BBMath.CompareFloat(oSelectedPageSize.Height, oSelected.Width))
          {
            oSelectedItem = oSelected;
            bRotateSelected = true;
          }
        }

        // iterate to search, don't calculate float position.
        int iCount = comboBoxFixedPageSize.Items.Count;
        // Otherwise the printer sizes from index 2 are searched, first in the same orientation and
        // then turned, so a portrait match wins over a landscape one. Example: an 11 x 8.5 inch
        // media box matches an 8.5 x 11 entry only in the second loop, which sets bRotateSelected.
        if (oSelectedItem == null)
        {
          for (int i = 2; i < iCount; i++)
          {
            PageSizeItem oItem = comboBoxFixedPageSize.Items[i] as PageSizeItem;
            if (BBMath.CompareFloat(oSelectedPageSize.Width, oItem.Width) &&
              BBMath.CompareFloat(oSelectedPageSize.Height, oItem.Height))
            {
              oSelectedItem = oItem;
              break;
            }
          }
        }

        // iterate to search, don't calculate float position. width = h and height = w.
        if (oSelectedItem == null)
        {
          for (int i = 2; i < iCount; i++)
          {
            PageSizeItem oItem = comboBoxFixedPageSize.Items[i] as PageSizeItem;
            if (BBMath.CompareFloat(oSelectedPageSize.Width, oItem.Height) &&
              BBMath.CompareFloat(oSelectedPageSize.Height, oItem.Width))
            {
              oSelectedItem = oItem;
              bRotateSelected = true;
              break;
            }
          }
        }

        //1, Current Page is selected.
        if (oSelectedItem != null && oSelectedItem.ToString() == Properties.Resources.strCropPagesCurrent)
        {
          // Current page size: nothing can be edited, and orientation comes from the flag set by
          // PickupActivePageSize.
          bRotateSelected = m_bDoPositiveRotate;
          oSelectedItem = comboBoxFixedPageSize.Items[0] as PageSizeItem;
          numericUpDownPageSizeHeight.Enabled = false;
          numericUpDownPageSizeWidth.Enabled = false;
          labelCustomPageSizeHeight.Enabled = false;
          labelCustomPageSizeWidth.Enabled = false;
          radioButtonPortrait.Enabled = false;
          radioButtonLandscape.Enabled = false;
        }
        //2, Customize Page is selected
        else if (oSelectedItem == null || (oSelectedItem != null && oSelectedItem.ToString() == Properties.Resources.strCropPagesCustomize))
        {
          // Custom size, also used when nothing matched: width and height become editable and
          // orientation comes from the same flag.
          bRotateSelected = m_bDoPositiveRotate;
          oSelectedItem = comboBoxFixedPageSize.Items[1] as PageSizeItem;
          numericUpDownPageSizeHeight.Enabled = true;
          numericUpDownPageSizeWidth.Enabled = true;
          labelCustomPageSizeHeight.Enabled = true;
          labelCustomPageSizeWidth.Enabled = true;
          radioButtonPortrait.Enabled = false;
          radioButtonLandscape.Enabled = false;
        }
        //3, Fixed Size Paper  is selected
        else
        {
          // Printer paper size: the size is fixed but portrait or landscape may be chosen.
          numericUpDownPageSizeHeight.Enabled = false;
          numericUpDownPageSizeWidth.Enabled = false;
          labelCustomPageSizeHeight.Enabled = false;
          labelCustomPageSizeWidth.Enabled = false;
          radioButtonPortrait.Enabled = true;
          radioButtonLandscape.Enabled = true;
        }

        // rerefresh the controls
        comboBoxFixedPageSize.SelectedItem = oSelectedItem;
        // Landscape puts the media box width into the height control and its height into the width
        // control, keeping the controls in portrait order. Example: 11 x 8.5 inches gives height
        // 11 and width 8.5. Checking the radio and setting values raise their events; when this
        // runs inside RefreshDisplay, m_bFormInternalChange makes the RefreshDisplay calls they
        // reach return at once.
        if (bRotateSelected)
        {
          if (radioButtonLandscape.Checked == false)
          {
            radioButtonLandscape.Checked = true;
          }
          numericUpDownPageSizeHeight.Value = (decimal)(oSelectedPageSize.Width * (m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));
          numericUpDownPageSizeWidth.Value = (decimal)(oSelectedPageSize.Height * (m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));
        }
        else
        {
          if (radioButtonPortrait.Checked == false)
          {
            radioButtonPortrait.Checked = true;
          }
          numericUpDownPageSizeHeight.Value = (decimal)(oSelectedPageSize.Height * (m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));
          numericUpDownPageSizeWidth.Value = (decimal)(oSelectedPageSize.Width * (m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));
        }
      }
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Refreshes the display
    /// </summary>
    protected override void RefreshDisplay()
    {
      // Does nothing before Init creates the setup item, or while a refresh is already running.
      if (!m_bFormInternalChange && m_oCropPageSetup != null)
      {
        try
        {
          base.RefreshDisplay();
          // Set after the base refresh so the ValueChanged and SelectedIndexChanged events raised
          // below reach RefreshDisplay and return without recursing.
          m_bFormInternalChange = true;

          // Combo order is crop, trim, bleed, art, the same order
          // comboBoxSelectBox_SelectedIndexChanged maps back.
          switch (m_oCropPageSetup.SelectedBoxType)
          {
            case CropPageSetupItem.BoxOffsetType.Crop:
              comboBoxSelectBox.SelectedIndex = 0;
              break;
            case CropPageSetupItem.BoxOffsetType.Trim:
              comboBoxSelectBox.SelectedIndex = 1;
              break;
            case CropPageSetupItem.BoxOffsetType.Bleed:
              comboBoxSelectBox.SelectedIndex = 2;
              break;
            case CropPageSetupItem.BoxOffsetType.Art:
              comboBoxSelectBox.SelectedIndex = 3;
              break;
          }

          // Keeps the stored scale inside the scale control's range of 10 to 2000 percent, writing
          // the clamped factor back. Example: a scale of 0.05 shows as 10 percent and is stored as
          // 0.1.
          float fContentScale = m_oCropPageSetup.PageContentsScale;
          if (fContentScale * 100 < (float)numericUpDownCustomScale.Minimum)
          {
            numericUpDownCustomScale.Value = numericUpDownCustomScale.Minimum;
            m_oCropPageSetup.PageContentsScale = (float)(numericUpDownCustomScale.Minimum / 100);
          }
          else if (fContentScale * 100 > (float)numericUpDownCustomScale.Maximum)
          {
            numericUpDownCustomScale.Value = numericUpDownCustomScale.Maximum;
            m_oCropPageSetup.PageContentsScale = (float)(numericUpDownCustomScale.Maximum / 100);
          }
          else
          {
            numericUpDownCustomScale.Value = (decimal)(fContentScale * 100);
          }

          PointF oContentOffset = m_oCropPageSetup.PageContentsOffset;
          // The offset is kept in points; dividing by points per inch, then multiplying for
          // centimeters, gives the shown value. Example: at 72 points per inch, 36 points shows as
          // 0.5 inch.
          numericUpDownOffsetX.Value = (decimal)(oContentOffset.X / FormsUtil.POINTS_PER_INCH * (m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));
          numericUpDownOffsetY.Value = (decimal)(oContentOffset.Y / FormsUtil.POINTS_PER_INCH * (m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));

          numericUpDownRotation.Value = (decimal)m_oCropPageSetup.PageContentsRotation;

          cropPagesPreview.Offset = oContentOffset;
          cropPagesPreview.ScaleContent = fContentScale;
          cropPagesPreview.RotateContent = m_oCropPageSetup.PageContentsRotation;

          // The margin controls show the offsets of the box chosen in comboBoxSelectBox.
          var oMediaOffsets = m_oCropPageSetup.SelectedBox;
          var oCropOffsets = m_oCropPageSetup.CropBoxOffsets;
          var oTrimOffsets = m_oCropPageSetup.TrimBoxOffsets;
          var oBleedOffsets = m_oCropPageSetup.BleedBoxOffsets;
          var oArtOffsets = m_oCropPageSetup.ArtBoxOffsets;

          // calculate integer as flaot for UI2.0 upgrade requirement
          numericUpDownMarginTop.Value = (decimal)(oMediaOffsets.Top * (m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));
          numericUpDownMarginBottom.Value = (decimal)(oMediaOffsets.Bottom * (m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));
          numericUpDownMarginLeft.Value = (decimal)(oMediaOffsets.Left * (m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));
          numericUpDownMarginRight.Value = (decimal)(oMediaOffsets.Right * (m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));

          // Clear is offered only while one of the four boxes has a nonzero offset.
          buttonClear.Enabled = (!oCropOffsets.IsZero || !oTrimOffsets.IsZero || !oBleedOffsets.IsZero || !oArtOffsets.IsZero);
          buttonRevert.Enabled = true;
          // A rectangle can be picked only when the page in the main view belongs to the document
          // being previewed.
          buttonGetWindow.Enabled = (Redline.Core.ActivePage != null && Redline.Core.ActivePage.Document == CurrentDocItem.Document);

          var aoPages = CurrentDocItem.Pages;
          var iSelectedIndex = CurrentDocItem.CurrentPageIndex;
          toolStripButtonNext.Enabled = iSelectedIndex < aoPages.Count - 1;
          toolStripButtonPrev.Enabled = iSelectedIndex > 0;
          // First and Last also move between document items, so they stay enabled when another
          // item lies in that direction.
          toolStripButtonFirst.Enabled = (toolStripButtonPrev.Enabled || DocItemListCanGoPrevious);
          toolStripButtonLast.Enabled = (toolStripButtonNext.Enabled || DocItemListCanGoNext);
          linkLabelPreviewPageRange.Text = FormsUtil.ParsePageListToRanges(aoPages, Properties.Resources.strRangeOfPages, ")");

          RectangleF oMediaBoxDisplay = m_oCropPageSetup.MediaBoxPageSize;

          // The media box page size is already in inches, so it is only converted for centimeters.
          labelPageSize.Text = (oMediaBoxDisplay.Width * (m_bUnitIsInches ? 1.00f : FormsUtil.CENTIMETER_PER_INCH)).ToString("0.00") + " x " + (oMediaBoxDisplay.Height * (m_bUnitIsInches ? 1.00f : FormsUtil.CENTIMETER_PER_INCH)).ToString("0.00");
          // A scale of 1/72 turns the box from points into inches.
          RectangleF oCropBoxDisplay = m_oCropPageSetup.GetOffsetBoxRectDisplay(0, 1f / 72f);
          labelBoxSize.Text = (oCropBoxDisplay.Width * (m_bUnitIsInches ? 1.00f : FormsUtil.CENTIMETER_PER_INCH)).ToString("0.00") + " x " + (oCropBoxDisplay.Height * (m_bUnitIsInches ? 1.00f : FormsUtil.CENTIMETER_PER_INCH)).ToString("0.00");
          labelScalePercent.Text = (fContentScale * 100.0f).ToString("0.00") + "%";
          labelPreviewFileName.Text = Path.GetFileName(CurrentDocItem.Document.FileName);

          PDF.Page oPage;
          if (aoPages.Count > 0)
          {
            oPage = CurrentDocItem.Document.DocCatalog.Pages[aoPages[iSelectedIndex]];
            toolStripTextBoxPage.Text = oPage.PageLabel(true);
            // PackToPageList runs while the guard flag is set, so the control changes it makes do
            // not start another refresh.
            PackToPageList(oPage);

            // 1.0.8357.1 force UI reflesh when using RefreshDisplay()
            int iCounter = 0;
            // SetPage is retried every 25 ms until it returns true, giving up after 100 tries,
            // about 2.5 seconds, with the calling thread blocked meanwhile.
            while (!cropPagesPreview.SetPage(oPage, m_oCropPageSetup) && iCounter < 100)
            {
              ++iCounter;
              Thread.Sleep(25);
            }
          }
          else
          {
            toolStripTextBoxPage.Text = "";
            // With no pages, the preview gets a null page and the page box is emptied.
            cropPagesPreview.SetPage(null, m_oCropPageSetup);
          }
        }
        finally
        {
          // Cleared in finally so an exception does not leave every later refresh blocked.
          m_bFormInternalChange = false;
        }
        // Redraws the preview with the new settings.
        cropPagesPreview.Invalidate();
      }
    }

    /// <summary>
    /// Cleans up the instance
    /// </summary>
    protected override void CleanUp()
    {
      // The progress dialog exists only after a successful Init, hence the null check.
      if (m_oDialogProgress != null)
      {
        m_oDialogProgress.Dispose();
      }
      base.CleanUp();

    }

    /// <summary>
    /// Cleans up unused documents
    /// </summary>
    protected override void CleanupDocuments()
    {
      // Releases the preview's documents; the base method is not called.
      cropPagesPreview.CleanupPreview();
      cropPagesPreview.CleanupRedline();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // Disposes the component container before the base form.
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Event Handlers

    /// <summary>
    /// Fills the controls once the form loads.
    /// </summary>
    private void DialogCropPages_Load(object sender, EventArgs e)
    {
      RefreshDisplay();
    }

    /// <summary>
    /// A Retry close is a trip to pick on the page, after which the loop shows the form again, so
    /// cleanup waits for a real close.
    /// </summary>
    private void DialogRotate_FormClosed(object sender, FormClosedEventArgs e)
    {
      if (this.DialogResult != DialogResult.Retry)
      {
        CleanUp();
      }
    }

    private void checkBoxShowAllBoxes_CheckedChanged(object sender, EventArgs e)
    {
      // Stored in the setup, which the refresh hands to the preview through SetPage.
      m_oCropPageSetup.ShowAllBoxes = checkBoxShowAllBoxes.Checked;
      RefreshDisplay();
    }

    private void comboBoxSelectBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Index order matches the mapping in RefreshDisplay; an unknown index falls back to the crop
      // box.
      switch (comboBoxSelectBox.SelectedIndex)
      {
        case 0:
        default:
          m_oCropPageSetup.SelectedBoxType = CropPageSetupItem.BoxOffsetType.Crop;
          break;
        case 1:
          m_oCropPageSetup.SelectedBoxType = CropPageSetupItem.BoxOffsetType.Trim;
          break;
        case 2:
          m_oCropPageSetup.SelectedBoxType = CropPageSetupItem.BoxOffsetType.Bleed;
          break;
        case 3:
          m_oCropPageSetup.SelectedBoxType = CropPageSetupItem.BoxOffsetType.Art;
          break;
      }

      RefreshDisplay();
    }

    private void checkBoxContrainProportions_CheckedChanged(object sender, EventArgs e)
    {
      // Turning the option on makes all four margins equal to the top margin at once.
      if (checkBoxContrainProportions.Checked)
      {
        ConstrainMediaBox(numericUpDownMarginTop.Value);
      }
    }

    #region MediaBox Events

    private void ConstrainMediaBox(decimal pValue)
    {
      // Sets the four offsets of the selected box to one value in inches and brings the four
      // margin controls into line. Setting a control raises its ValueChanged, which calls back
      // here while the option is checked; a control already holding the value is left alone, and
      // NumericUpDown raises no event for an unchanged value, so the calls come to rest.
      if (!m_bFormInternalChange)
      {
        try
        {
          CropPageSetupItem.MediaOffsets oMedBox = m_oCropPageSetup.SelectedBox;
          oMedBox.Top = (float)pValue;
          oMedBox.Bottom = (float)pValue;
          oMedBox.Left = (float)pValue;
          oMedBox.Right = (float)pValue;

          if (numericUpDownMarginTop.Value != pValue)
          {
            numericUpDownMarginTop.Value = pValue * (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH);
          }

          if (numericUpDownMarginBottom.Value != pValue)
          {
            numericUpDownMarginBottom.Value = pValue * (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH);
          }

          if (numericUpDownMarginLeft.Value != pValue)
          {
            numericUpDownMarginLeft.Value = pValue * (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH);
          }

          if (numericUpDownMarginRight.Value != pValue)
          {
            numericUpDownMarginRight.Value = pValue * (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH);
          }
        }
        finally
        {
          m_bFormInternalChange = false;
        }

        RefreshDisplay();
      }
    }

    private void numericUpDownMarginTop_ValueChanged(object sender, EventArgs e)
    {
      // BBDN-1574 Check Value before Accept Changed
      if (checkBoxContrainProportions.Checked)
      {
        // Margins are shown in the chosen unit and stored in inches, so the value is divided by
        // the centimeter factor when centimeters are in use; with the proportions option on, one
        // margin edit sets all four.
        ConstrainMediaBox(numericUpDownMarginTop.Value / (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));
      }
      else
      {
        m_oCropPageSetup.SelectedBox.Top = (float)(numericUpDownMarginTop.Value / (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));
        RefreshDisplay();
      }
    }

    private void numericUpDownMarginBottom_ValueChanged(object sender, EventArgs e)
    {
      // BBDN-1574 Check Value before Accept Changed
      if (checkBoxContrainProportions.Checked)
      {
        ConstrainMediaBox(numericUpDownMarginBottom.Value / (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));
      }
      else
      {
        // Same path as the top margin, for the bottom offset of the selected box.
        m_oCropPageSetup.SelectedBox.Bottom = (float)(numericUpDownMarginBottom.Value / (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));
        RefreshDisplay();
      }
    }

    private void numericUpDownMarginLeft_ValueChanged(object sender, EventArgs e)
    {
      // BBDN-1574 Check Value before Accept Changed
      if (checkBoxContrainProportions.Checked)
      {
        ConstrainMediaBox(numericUpDownMarginLeft.Value / (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));
      }
      else
      {
        m_oCropPageSetup.SelectedBox.Left = (float)(numericUpDownMarginLeft.Value / (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));
        RefreshDisplay();
      }
    }

    private void numericUpDownMarginRight_ValueChanged(object sender, EventArgs e)
    {
      // BBDN-1574 Check Value before Accept Changed
      if (checkBoxContrainProportions.Checked)
      {
        ConstrainMediaBox(numericUpDownMarginRight.Value / (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));
      }
      else
      {
        m_oCropPageSetup.SelectedBox.Right = (float)(numericUpDownMarginRight.Value / (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));
        RefreshDisplay();
      }
    }
    #endregion
    #region Buttons
    private void buttonClear_Click(object sender, EventArgs e)
    {
      // The mouse-down on the drop-down arrow already opened the menu; the click that follows is
      // ignored.
      if (m_bInMouseOver)
      {
        return;
      }
      // Resets only the selected box; the menu item clears every box.
      m_oCropPageSetup.SelectedBox.SetToMediaBox();
      RefreshDisplay();
    }
    //undo button
    private void buttonRevert_Click(object sender, EventArgs e)
    {
      if (m_bInMouseOver)
      {
        return;
      }
      // Undoes the selected box; revertAllBoxesToolStripMenuItem_Click does this for all boxes.
      m_oCropPageSetup.SelectedBox.Revert();
      RefreshDisplay();
    }
    /// <summary>
    /// Signals the calling panel to refresh the documents
    /// </summary>
    /// <param name="sender">The calling object</param>
    /// <param name="e">The button event args</param>
    private void buttonGetWindow_Click(object sender, EventArgs e)
    {
      // The menu item of the same name shares this handler, so the arrow check applies only to the
      // button itself.
      if (sender == buttonGetWindow && m_bInMouseOver)
      {
        return;
      }
      // The form is shown only in the PageSetup and CropPages states, so the ShowDialog loop
      // answers this Retry by asking Redline.Core.GetRectangle for a rectangle and then shows the
      // form again.
      DialogResult = DialogResult.Retry;
    }

    //dropdown menu with getwindow button
    private void buttonGetWindow_MouseDown(object sender, MouseEventArgs e)
    {
      // A press within 24 pixels of the right edge counts as the drop-down arrow: the menu opens
      // under the button and the flag makes the following click be ignored.
      if (e.X > (buttonFitToMedia.Width - 24))
      {
        buttonGetWindow.ContextMenuStrip.Show(buttonGetWindow, new Point(2, buttonGetWindow.Height - 2));
        m_bInMouseOver = true;
      }
      else
      {
        m_bInMouseOver = false;
      }
    }
    //drop down button
    private void clearToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // Returns all boxes to the media box, unlike the button, which resets only the selected one.
      m_oCropPageSetup.SetToMediaBox();
      RefreshDisplay();
    }
    //drop down menu
    private void revertAllBoxesToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // Returns all boxes to their saved values.
      m_oCropPageSetup.SetToSavedBox();
      RefreshDisplay();
    }
    //dropdown menu
    private void synToolStripMenuItem_Click(object sender, EventArgs e)
    {
      m_oCropPageSetup.SetBoxToMediaBox(m_oCropPageSetup.SelectedBoxType);
      RefreshDisplay();
    }
    /// <summary>
    /// Applies the page-size selection to the setup and refreshes. Many handlers call it with a
    /// null sender after changing scale, offset, rotation or orientation, so this is where the
    /// setup's media box is recomputed.
    /// </summary>
    private void comboBoxFixedPageSize_SelectedIndexChanged(object sender, EventArgs e)
    {
      PageSizeItem oItem = comboBoxFixedPageSize.SelectedItem as PageSizeItem;
      if (oItem != null)
      {
        var aoPages = CurrentDocItem.Pages;
        var iSelectedIndex = CurrentDocItem.CurrentPageIndex;
        if (aoPages.Count > 0)
        {
          PDF.Page oPage = CurrentDocItem.Document.DocCatalog.Pages[aoPages[iSelectedIndex]];

          // The custom entry takes its size from the width and height controls, converted back to
          // inches; landscape swaps them. Example: width 8.5 and height 11 with landscape checked
          // give an 11 x 8.5 inch media box.
          if (oItem.ToString() == Properties.Resources.strCropPagesCustomize)
          {
            float fWidth = (float)(numericUpDownPageSizeWidth.Value / (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));
            float fHeight = (float)(numericUpDownPageSizeHeight.Value / (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH));
            if (radioButtonLandscape.Checked == true)
            {
              float fSwapTmpSize = fWidth;
              fWidth = fHeight;
              fHeight = fSwapTmpSize;
            }
            // The second argument is false while Init fills the controls and true afterwards; the
            // last is the auto-scale check box.
            m_oCropPageSetup.SetMediaBoxPageSize(new RectangleF(0, 0, fWidth, fHeight), m_bFirstInit == false, oPage.Rotate, checkBoxAutoScale.Checked);
          }
          else
          {
            // Fixed sizes keep the media box origin and take the entry's size, turned for
            // landscape.
            RectangleF oMediaBoxPageSize = m_oCropPageSetup.MediaBoxPageSize;
            if (radioButtonPortrait.Checked)
            {
              m_oCropPageSetup.SetMediaBoxPageSize(new RectangleF(oMediaBoxPageSize.X, oMediaBoxPageSize.Y, oItem.Width, oItem.Height), m_bFirstInit == false, oPage.Rotate, checkBoxAutoScale.Checked);
            }
            else
            {
              m_oCropPageSetup.SetMediaBoxPageSize(new RectangleF(oMediaBoxPageSize.X, oMediaBoxPageSize.Y, oItem.Height, oItem.Width), m_bFirstInit == false, oPage.Rotate, checkBoxAutoScale.Checked);
            }
          }

          RefreshDisplay();
        }
      }
    }
    private void radioButtonLandscape_CheckedChanged(object sender, EventArgs e)
    {
      // Only the newly checked button applies, so switching orientation applies once rather than
      // once per radio button.
      if (radioButtonLandscape.Checked)
      {
        comboBoxFixedPageSize_SelectedIndexChanged(sender, e);
      }
    }
    private void radioButtonPortrait_CheckedChanged(object sender, EventArgs e)
    {
      if (radioButtonPortrait.Checked)
      {
        comboBoxFixedPageSize_SelectedIndexChanged(sender, e);
      }
    }
    private void toolStripButtonFirst_Click(object sender, EventArgs e)
    {
      // Moves to the previous document item when DocItemPrevious succeeds; otherwise goes to the
      // first page of this one.
      if (!DocItemPrevious())
      {
        CurrentDocItem.CurrentPageIndex = 0;
      }

      // The shown page may differ in size, so the current-size entry and the size controls are
      // rebuilt before the refresh.
      PickupActivePageSize();

      if (CurrentDocItem.CurrentPage != null)
      {
        PackToPageList(CurrentDocItem.CurrentPage);
      }

      RefreshDisplay();
    }
    private void toolStripButtonPrev_Click(object sender, EventArgs e)
    {
      // Bounds checked here as well as through the button's enabled state.
      if (CurrentDocItem.CurrentPageIndex > 0)
      {
        CurrentDocItem.CurrentPageIndex--;

        PickupActivePageSize();
        RefreshDisplay();
      }
    }
    private void toolStripButtonNext_Click(object sender, EventArgs e)
    {
      if (CurrentDocItem.CurrentPageIndex < (CurrentDocItem.Pages.Count - 1))
      {
        CurrentDocItem.CurrentPageIndex++;

        PickupActivePageSize();
        RefreshDisplay();
      }
    }
    private void toolStripButtonLast_Click(object sender, EventArgs e)
    {
      // Moves to the next document item when DocItemNext succeeds; otherwise goes to the last page
      // of this one.
      if (!DocItemNext())
      {
        if (CurrentDocItem.CurrentPageIndex < (CurrentDocItem.Pages.Count - 1))
        {
          CurrentDocItem.CurrentPageIndex = (CurrentDocItem.Pages.Count - 1);
        }
      }

      PickupActivePageSize();

      if (CurrentDocItem.CurrentPage != null)
      {
        PackToPageList(CurrentDocItem.CurrentPage);
      }

      RefreshDisplay();
    }
    private void buttonApplyRotate_Click(object sender, EventArgs e)
    {
      // Wired to the Leave event of the scale, rotation, offset and page-size controls, so leaving
      // one of them reapplies the page size.
      comboBoxFixedPageSize_SelectedIndexChanged(sender, e);
    }
    private void numericUpDownCustomScale_ValueChanged(object sender, EventArgs e)
    {
      // Shared ValueChanged handler: the sender decides which setup value is stored, then the page
      // size is reapplied in every case. The page-size width and height controls match no branch
      // and go straight to that apply.
      if (sender == numericUpDownCustomScale)
      {
        // Percent to factor: 150 becomes 1.5.
        m_oCropPageSetup.PageContentsScale = (float)numericUpDownCustomScale.Value / 100f;
      }
      else if (sender == numericUpDownRotation)
      {
        m_oCropPageSetup.PageContentsRotation = (float)numericUpDownRotation.Value;
      }
      else if (sender == numericUpDownOffsetX || sender == numericUpDownOffsetY)
      {
        // Offsets are shown in inches or centimeters and stored in points, 72 per inch. Example:
        // 0.5 inch becomes 36 points.
        m_oCropPageSetup.PageContentsOffset = new PointF((float)(numericUpDownOffsetX.Value * 72 / (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH)),
          (float)(numericUpDownOffsetY.Value * 72 / (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH)));
      }
      else if (sender == numericUpDownMarginTop)
      {
        // Margin controls reach this branch when btnRotate_Click passes the focused control as
        // sender.
        numericUpDownMarginTop_ValueChanged(sender, e);
      }
      else if (sender == numericUpDownMarginBottom)
      {
        numericUpDownMarginBottom_ValueChanged(sender, e);
      }
      else if (sender == numericUpDownMarginLeft)
      {
        numericUpDownMarginLeft_ValueChanged(sender, e);
      }
      else if (sender == numericUpDownMarginRight)
      {
        numericUpDownMarginRight_ValueChanged(sender, e);
      }
      comboBoxFixedPageSize_SelectedIndexChanged(null, null);
    }
    private void checkBoxRemoveHiddenContent_CheckedChanged(object sender, EventArgs e)
    {
      // Stored in the setup and handed to UpdatePageSetup for each page on OK.
      m_oCropPageSetup.RemoveHiddenContent = checkBoxRemoveHiddenContent.Checked;
      RefreshDisplay();
    }
    private void buttonCenter_Click(object sender, EventArgs e)
    {
      // Centers the crop box in the media box and moves the content by the same distance through
      // the offset controls. Example: media width 612, crop width 412 at left 50 gives a target
      // left of 100, so 50 points, about 0.694 inch, is added to the X offset.
      PDF.Page oPage = CurrentDocItem.CurrentPage;

      if (oPage != null)
      {
        RectangleF oBoundingBox = m_oCropPageSetup.GetOffsetBoxRectDisplay(CropPageSetupItem.BoxOffsetType.Crop, oPage.Rotate, 1f);
        RectangleF oMediaBox = m_oCropPageSetup.GetMediaBoxDisplay(oPage.Rotate, 1f);

        float fMoveToCenterX = (oMediaBox.Width - oBoundingBox.Width) / 2f;
        float fMoveToCenterY = (oMediaBox.Height - oBoundingBox.Height) / 2f;
        m_oCropPageSetup.SetOffsetBoxRectDisplay(CropPageSetupItem.BoxOffsetType.Crop, oPage.Rotate, fMoveToCenterX, fMoveToCenterY);
        m_oCropPageSetup.SetBoxToMediaBox(CropPageSetupItem.BoxOffsetType.Crop);

        decimal iNewValueX = (decimal)(fMoveToCenterX - oBoundingBox.Left) / 72 + numericUpDownOffsetX.Value / (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH);
        decimal iNewValueY = (decimal)(fMoveToCenterY - oBoundingBox.Top) / 72 + numericUpDownOffsetY.Value / (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH);

        // A result outside the control range of -500 to 500 leaves that offset as it was.
        if (iNewValueX <= numericUpDownOffsetX.Maximum && iNewValueX >= numericUpDownOffsetX.Minimum)
        {
          numericUpDownOffsetX.Value = iNewValueX;
        }
        if (iNewValueY <= numericUpDownOffsetY.Maximum && iNewValueY >= numericUpDownOffsetY.Minimum)
        {
          numericUpDownOffsetY.Value = iNewValueY;
        }
      }
    }

    /// <summary>
    /// Align content in the page media box.
    /// </summary>
    private void AlignInMediaBox(PageContentAlign eAlign)
    {
      // Scales the content so its crop box fills the media box as far as the aspect ratio allows,
      // makes the media box the crop box, and places the content at the chosen edge or center.
      PDF.Page oPage = CurrentDocItem.CurrentPage;
      if (oPage != null)
      {
        // Step 1, Find the Crop Box of Content
        RectangleF oBoundingBox = m_oCropPageSetup.GetOffsetBoxRectDisplay(CropPageSetupItem.BoxOffsetType.Crop, oPage.Rotate, 1f);
        RectangleF oMediaBox = m_oCropPageSetup.GetMediaBoxDisplay(oPage.Rotate, 1f);

        // When the crop box equals the media box, it is first refitted through
        // fitToPageContentToolStripMenuItem_Click and read again.
        if (PDFUtil.CompareRectangle(oBoundingBox.ToBB(), oMediaBox.ToBB()))
        {
          fitToPageContentToolStripMenuItem_Click(null, null);
          oBoundingBox = m_oCropPageSetup.GetOffsetBoxRectDisplay(CropPageSetupItem.BoxOffsetType.Crop, oPage.Rotate, 1f);
        }

        //1.0.8439.0	Step 2, reverse calculate actual box size before customized content box
        PointF oContentOffset = m_oCropPageSetup.PageContentsOffset;
        float fContentScale = m_oCropPageSetup.PageContentsScale;
        // Undoes the current offset and scale to get the box in unscaled content coordinates.
        // Example: X 110 with offset 10 and scale 2 gives 50.
        oBoundingBox = new RectangleF((oBoundingBox.X - oContentOffset.X) / fContentScale, (oBoundingBox.Y - oContentOffset.Y) / fContentScale, oBoundingBox.Width / fContentScale, oBoundingBox.Height / fContentScale);

        // Step 3, calculate the new scale
        float fRateXAxis = oMediaBox.Width / oBoundingBox.Width;
        float fRateYAxis = oMediaBox.Height / oBoundingBox.Height;
        float fScale;
        // The smaller ratio is used so the box fits both ways. Example: media 612 x 792 and box
        // 306 x 300 give ratios 2 and 2.64, so 200 percent.
        if (fRateYAxis < fRateXAxis)
          fScale = fRateYAxis * 100f;
        else
          fScale = fRateXAxis * 100f;

        // refresh ui
        if (fScale < (float)numericUpDownCustomScale.Minimum)
        {
          // Setting the control raises ValueChanged, which stores the scale in the setup.
          numericUpDownCustomScale.Value = numericUpDownCustomScale.Minimum;
        }
        else if (fScale > (float)numericUpDownCustomScale.Maximum)
        {
          numericUpDownCustomScale.Value = numericUpDownCustomScale.Maximum;
        }
        else
        {
          numericUpDownCustomScale.Value = (decimal)fScale;
        }

        // 1.0.8428.0 BBDN-1673
        fScale = fScale / 100f;

        // Step 4, Store the new box into the crop box of content crop box
        RectangleF oNewCropBox = oMediaBox;
        // For pages turned 90 or 270 degrees the rectangle's axes are swapped before it is stored.
        if (oPage.Rotate % 180 == 90)
        {
          oNewCropBox = new RectangleF(oNewCropBox.Y, oNewCropBox.X, oNewCropBox.Height, oNewCropBox.Width);
        }
        m_oCropPageSetup.SetOffsetBoxRectDisplay(CropPageSetupItem.BoxOffsetType.Crop, oNewCropBox, oPage.Rotate);

        // Step 5, Sync box into all page crop boxes
        m_oCropPageSetup.SetBoxToMediaBox(CropPageSetupItem.BoxOffsetType.Crop);

        // Step 6, Recalcluate the position of CropBox and new scale
        decimal iNewValueX = 0;
        decimal iNewValueY = 0;
        // Offsets in inches put the scaled box at the target: centered on both axes; for top and
        // bottom, centered in X with Y at 0 or at the far edge; for left and right, centered in Y
        // with X at 0 or at the far edge. Example for center: media width 612, box width 306 at
        // left 10, scale 2 gives (612 - 612) / 2 - 20 = -20 points, about -0.278 inch.
        switch (eAlign)
        {
          case PageContentAlign.center:
            iNewValueX = (decimal)((oMediaBox.Width - oBoundingBox.Width * fScale) / 2f - oBoundingBox.Left * fScale) / 72;
            iNewValueY = (decimal)((oMediaBox.Height - oBoundingBox.Height * fScale) / 2f - oBoundingBox.Top * fScale) / 72;
            break;
          case PageContentAlign.top:
          case PageContentAlign.bottom:
            iNewValueX = (decimal)((oMediaBox.Width - oBoundingBox.Width * fScale) / 2f - oBoundingBox.Left * fScale) / 72;
            if (eAlign == PageContentAlign.bottom)
            {
              iNewValueY = (decimal)(oMediaBox.Height - oBoundingBox.Height * fScale - oBoundingBox.Top * fScale) / 72;
            }
            break;
          case PageContentAlign.left:
          case PageContentAlign.right:
            if (eAlign == PageContentAlign.right)
            {
              iNewValueX = (decimal)(oMediaBox.Width - oBoundingBox.Width * fScale - oBoundingBox.Left * fScale) / 72;
            }
            iNewValueY = (decimal)((oMediaBox.Height - oBoundingBox.Height * fScale) / 2f - oBoundingBox.Top * fScale) / 72;
            break;
        }
        // Out-of-range offsets are dropped; setting a control raises ValueChanged, which stores
        // the offset in points.
        if (iNewValueX <= numericUpDownOffsetX.Maximum && iNewValueX >= numericUpDownOffsetX.Minimum)
        {
          numericUpDownOffsetX.Value = iNewValueX;
        }
        if (iNewValueY <= numericUpDownOffsetY.Maximum && iNewValueY >= numericUpDownOffsetY.Minimum)
        {
          numericUpDownOffsetY.Value = iNewValueY;
        }
      }
    }
    /// <summary>
    /// Fit content to media box and center
    /// </summary>
    private void FitContentToMediaCrop()
    {
      // The reverse of AlignInMediaBox: scales the content so the media box, as currently placed,
      // fits inside the crop box, and moves it to the crop box's corner.
      PDF.Page oPage = CurrentDocItem.CurrentPage;
      if (oPage != null)
      {
        //1.0.8439.0	Step 1, reverse calculate actual box size before customized content box
        RectangleF oBoundingBox = m_oCropPageSetup.GetOffsetBoxRectDisplay(CropPageSetupItem.BoxOffsetType.Crop, oPage.Rotate, 1f);
        RectangleF oMediaBox = m_oCropPageSetup.GetMediaBoxDisplay(oPage.Rotate, 1f);
        PointF oContentOffset = m_oCropPageSetup.PageContentsOffset;
        oMediaBox.X += oContentOffset.X;
        oMediaBox.Y += oContentOffset.Y;
        float fContentScale = m_oCropPageSetup.PageContentsScale;
        // The media box is taken with the current offset and scale applied.
        oMediaBox.Width *= fContentScale;
        oMediaBox.Height *= fContentScale;

        // Step 2, Recalculate Crop Box
        float fRateXAxis = oBoundingBox.Width / oMediaBox.Width;
        float fRateYAxis = oBoundingBox.Height / oMediaBox.Height;
        float fScale;
        // The smaller ratio times the current scale gives the new percent. Example: crop 306 x 396
        // and media 612 x 792 at scale 1 give 0.5 both ways, so 50 percent.
        if (fRateYAxis < fRateXAxis)
          fScale = fRateYAxis * m_oCropPageSetup.PageContentsScale * 100f;
        else
          fScale = fRateXAxis * m_oCropPageSetup.PageContentsScale * 100f;

        // refresh ui
        if (fScale < (float)numericUpDownCustomScale.Minimum)
        {
          numericUpDownCustomScale.Value = numericUpDownCustomScale.Minimum;
        }
        else if (fScale > (float)numericUpDownCustomScale.Maximum)
        {
          numericUpDownCustomScale.Value = numericUpDownCustomScale.Maximum;
        }
        else
        {
          numericUpDownCustomScale.Value = (decimal)fScale;
        }

        // The crop box's left and top in inches become the new offsets; the range test is made in
        // inches and the control gets the value in the shown unit.
        decimal iNewValueX = (decimal)(oBoundingBox.Left / FormsUtil.POINTS_PER_INCH);
        decimal iNewValueY = (decimal)(oBoundingBox.Top / FormsUtil.POINTS_PER_INCH);

        if (iNewValueX <= numericUpDownOffsetX.Maximum && iNewValueX >= numericUpDownOffsetX.Minimum)
        {
          numericUpDownOffsetX.Value = iNewValueX * (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH);
        }
        if (iNewValueY <= numericUpDownOffsetY.Maximum && iNewValueY >= numericUpDownOffsetY.Minimum)
        {
          numericUpDownOffsetY.Value = iNewValueY * (decimal)(m_bUnitIsInches ? 1 : FormsUtil.CENTIMETER_PER_INCH);
        }
      }
    }
    /// <summary>
    /// Fit content to media box
    /// </summary>
    private void fitToPageContentToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // Makes the crop box the page's media box as placed by the current offset and scale, syncs
      // it and refreshes.
      PDF.Page oPage = CurrentDocItem.CurrentPage;
      if (oPage != null)
      {
        RectangleF oBoundingBox = m_oCropPageSetup.GetOffsetBoxRectDisplay(CropPageSetupItem.BoxOffsetType.Crop, oPage.Rotate, 1f);

        // The media box here is read from the page itself, not from the setup.
        RectangleF oMediaBox = oPage.MediaBox.ToGDI();
        PointF oContentOffset = m_oCropPageSetup.PageContentsOffset;
        oMediaBox.X += oContentOffset.X;
        oMediaBox.Y += oContentOffset.Y;
        float fContentScale = m_oCropPageSetup.PageContentsScale;
        oMediaBox.Width *= fContentScale;
        oMediaBox.Height *= fContentScale;

        RectangleF oNewCropBox = oMediaBox;
        if (oPage.Rotate % 180 == 90)
        {
          oNewCropBox = new RectangleF(oNewCropBox.Y, oNewCropBox.X, oNewCropBox.Height, oNewCropBox.Width);
        }

        m_oCropPageSetup.SetOffsetBoxRectDisplay(CropPageSetupItem.BoxOffsetType.Crop, oMediaBox, oPage.Rotate);
        m_oCropPageSetup.SetBoxToMediaBox(CropPageSetupItem.BoxOffsetType.Crop);
        RefreshDisplay();
      }
    }
    //fit to media to center button
    private void buttonFitToMedia_Click(object sender, EventArgs e)
    {
      if (m_bInMouseOver)
      {
        return;
      }
      // Clicking the main part of the button fits and centers.
      AlignInMediaBox(PageContentAlign.center);
    }
    private void buttonFitToMedia_MouseDown(object sender, MouseEventArgs e)
    {
      // Shared by the revert, clear and fit buttons: a press within 24 pixels of the right edge
      // opens that button's menu under it and sets the flag that makes its click handler ignore
      // the click.
      Button oButton = sender as Button;
      if (oButton != null)
      {
        if (e.X > (oButton.Width - 24))
        {
          m_bInMouseOver = true;
          oButton.ContextMenuStrip.Show(oButton, new Point(2, oButton.Height - 2));
        }
        else
        {
          m_bInMouseOver = false;
        }
      }
    }
    //fit to media options
    private void ToolStripMenu_Click(object sender, EventArgs e)
    {
      // Dispatches by sender: five alignments, plus the reverse fit.
      if (sender == fitToMediaCenterToolStripMenuItem)
      {
        AlignInMediaBox(PageContentAlign.center);
      }
      else if (sender == fitToMediaTopToolStripMenuItem)
      {
        AlignInMediaBox(PageContentAlign.top);
      }
      else if (sender == fitToMediaBottomToolStripMenuItem)
      {
        AlignInMediaBox(PageContentAlign.bottom);
      }
      else if (sender == fitToMediaLeftToolStripMenuItem)
      {
        AlignInMediaBox(PageContentAlign.left);
      }
      else if (sender == fitToMediaRightToolStripMenuItem)
      {
        AlignInMediaBox(PageContentAlign.right);
      }
      else if (sender == fitMediaToCropBoxToolStripMenuItem)
      {
        FitContentToMediaCrop();
      }
    }
    //clear offset button
    private void buttonClearOffset_Click(object sender, EventArgs e)
    {
      // Identity transform: no offset, scale 1, no rotation.
      m_oCropPageSetup.PageContentsOffset = PointF.Empty;
      m_oCropPageSetup.PageContentsScale = 1f;
      m_oCropPageSetup.PageContentsRotation = 0f;

      RefreshDisplay();
    }
    #endregion
    /// <summary>
    /// Builds and signals the calling panel to crop the pages
    /// </summary>
    /// <param name="sender">The calling object</param>
    /// <param name="e">The EventArgs</param>
    private void btnRotate_Click(object sender, System.EventArgs e)
    {
      //only handle button press if not inside a numbericUpDown box
      if (this.ActiveControl == numericUpDownPageSizeHeight || this.ActiveControl == numericUpDownPageSizeWidth
        || this.ActiveControl == numericUpDownOffsetX || this.ActiveControl == numericUpDownOffsetY
        || this.ActiveControl == numericUpDownCustomScale || this.ActiveControl == numericUpDownRotation
        || this.ActiveControl == numericUpDownMarginTop || this.ActiveControl == numericUpDownMarginBottom
        || this.ActiveControl == numericUpDownMarginLeft || this.ActiveControl == numericUpDownMarginRight
        || this.ActiveControl == comboBoxPages)
      {
        // With focus in an edit control the OK click only commits that control: DialogResult None
        // keeps the form open, and the control is passed as sender to the shared ValueChanged
        // handler.
        this.DialogResult = DialogResult.None;
        numericUpDownCustomScale_ValueChanged(this.ActiveControl, null);
        return;
      }

      // When temporary documents exist the user must confirm with OK; any other answer keeps the
      // form open.
      if (TmpDocuments.Count > 0 &&
        Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Msg, Properties.Resources.strCropMultiModMsg, "CropMuiltiModMsg") != DialogResult.OK)
      {
        this.DialogResult = DialogResult.None;
        return;
      }

      // Crop boxes narrower or shorter than 72 points, one inch, are refused and the form stays
      // open.
      RectangleF oCropRectangle = m_oCropPageSetup.GetOffsetBoxRectDisplay(CropPageSetupItem.BoxOffsetType.Crop, CurrentDocItem.CurrentPage.Rotate, 1);
      if (oCropRectangle.Width < 72 || oCropRectangle.Height < 72)
      {
        DialogMessage dm = new DialogMessage(DialogMessage.DialogMessageEnum.Err, Properties.Resources.strCropPageBoxSizeTooSmall);
        dm.ShowDialog(this);
        this.DialogResult = DialogResult.None;
        return;
      }

      RunDialogProgress();
    }

    /// <summary>
    /// Cleans up progress bar
    /// </summary>
    private void m_oDialogProgress_OnProgressClose(DialogProgress pDialog)
    {
      // Detaches the handlers attached in Init.
      m_oDialogProgress.OnProgressCancel -= new DialogProgress.ProgressProcess(m_oDialogProgress_OnProgressCancel);
      m_oDialogProgress.OnProgressClose -= new DialogProgress.ProgressProcess(m_oDialogProgress_OnProgressClose);
    }

    /// <summary>
    /// Marks the operation as canceled
    /// </summary>
    private void m_oDialogProgress_OnProgressCancel(DialogProgress pDialog)
    {
      // m_bOpCanceled is static, so the flag is shared by every instance of this dialog;
      // DoDialogProgress stops changing pages once it is set.
      m_bOpCanceled = true;
      m_bTransactionComplete = false;
    }

    /// <summary>
    /// Runs the process for Cropping
    /// </summary>
    private void RunDialogProgress()
    {
      // With no pages in the current item, a message is shown and the form stays open.
      var aoPages = CurrentDocItem.Pages;

      if (aoPages.Count == 0)
      {
        DialogMessage oDlg = new DialogMessage(DialogMessage.DialogMessageEnum.Msg);
        oDlg.Statement = Properties.Resources.strErrorCropPageBoxSizeTooSmall;
        oDlg.ShowDialog(this);
        this.DialogResult = DialogResult.None;
        return;
      }
      m_oDialogProgress.Message = Properties.Resources.strCropPagesText;
      // Flags reset before the run so a cancel from an earlier run does not carry over.
      m_bTransactionComplete = false;
      m_bOpCanceled = false;

      // The process handler is attached only for this run and removed after the progress dialog
      // closes; cleanup follows.
      m_oDialogProgress.OnProgressProcess += new DialogProgress.ProgressProcess(BackgroundDialogProcess);
      m_oDialogProgress.ShowDialog(this);
      m_oDialogProgress.OnProgressProcess -= new DialogProgress.ProgressProcess(BackgroundDialogProcess);
      CleanUp();
    }

    /// <summary>
    /// Runs the background operations for croping
    /// </summary>
    private void BackgroundDialogProcess(DialogProgress pDialog)
    {
      // Totals the pages of all document items for the progress fraction, then changes each
      // document inside its own transaction.
      int iDocumentCount = 0;
      m_iTotalPages = 0;
      foreach (PageRangeDocItem oItem in this.DocItemList)
      {
        m_iTotalPages += oItem.Pages.Count;
      }

      foreach (PageRangeDocItem oPageDocItem in this.DocItemList)
      {
        PDF.Document oDocument = oPageDocItem.Document;
        // The transaction groups one document's page changes, so they are ended together or
        // cancelled together.
        oDocument.TransactionStart(Properties.Resources.strCropPagesText, DocTransRebuildEnum.DocTransRebuildExtreme);
        try
        {
          m_bTransactionComplete = false;
          // Reset first so the finally block cancels unless this call returns true.
          m_bTransactionComplete = DoDialogProgress(oPageDocItem, m_oCropPageSetup, iDocumentCount, m_iTransPageCheck);
          // Pages already handled, added to each page index for the progress value.
          iDocumentCount += oPageDocItem.Pages.Count;
        }
        finally
        {
          if (m_bTransactionComplete)
          {
            oDocument.TransactionEnd();
          }
          else
          {
            // Cancels the transaction through Redline.Core's invoker.
            oDocument.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
          }
        }
      }
    }

    /// <summary>
    /// Performs the page cropping for each document
    /// </summary>
    /// <param name="doc">The document item to perform the cropping on</param>
    /// <param name="pCropSetting">The CropPageSetupItem containing cropping options</param>
    /// <param name="iPageCount">The current page count</param>
    /// <param name="iPageTotal">The final page count</param>
    /// <returns>Returns true if succussful</returns>
    private Boolean DoDialogProgress(PageRangeDocItem doc, CropPageSetupItem pCropSetting, Int32 iPageCount, Int32 iPageTotal)
    {
      // Applies the setup to each page of the document item, returns true when no cancel was seen,
      // and reports any exception and returns false.
      try
      {
        if (doc == null || pCropSetting == null)
        {
          return false;
        }

        List<Int32> aoPages = doc.Pages;
        Int32 iLastPage = aoPages[aoPages.Count - 1];
        Int32 iFirstPage = aoPages[0];

        // Media box, hidden-content option, scale, rotation and offset are the same for every
        // page; the four boxes are computed per page from its rotation.
        RectangleF oMediaBox = pCropSetting.MediaBox;
        Boolean bRemoveHiddenContent = pCropSetting.RemoveHiddenContent;
        Single fContentScale = pCropSetting.PageContentsScale;
        Single fContentRotation = pCropSetting.PageContentsRotation;
        PointF oContentOffset = pCropSetting.PageContentsOffset;

        foreach (var iPageIndex in aoPages)
        {
          PDF.Page oPage = doc.Document.DocCatalog.Pages[iPageIndex];
          RectangleF oCropBox = pCropSetting.GetBoxPageDisplay(CropPageSetupItem.BoxOffsetType.Crop, oPage.Rotate, 1f);
          RectangleF oTrimBox = pCropSetting.GetBoxPageDisplay(CropPageSetupItem.BoxOffsetType.Trim, oPage.Rotate, 1f);
          RectangleF oBleedBox = pCropSetting.GetBoxPageDisplay(CropPageSetupItem.BoxOffsetType.Bleed, oPage.Rotate, 1f);
          RectangleF oArtBox = pCropSetting.GetBoxPageDisplay(CropPageSetupItem.BoxOffsetType.Art, oPage.Rotate, 1f);

          // get current page
          int iLastIndex = aoPages[0];
          // Progress numerator for this page.
          int iPageIndexTotal = iPageIndex + iPageCount;

          if (m_bOpCanceled != true)
          {
            // The rotation is passed negated, so the sign shown in the dialog is the opposite of
            // the one handed to UpdatePageSetup.
            oPage.UpdatePageSetup(oMediaBox.ToBB(), oCropBox.ToBB(), oTrimBox.ToBB(), oBleedBox.ToBB(), oArtBox.ToBB(), fContentScale, -fContentRotation, oContentOffset.ToBB(), bRemoveHiddenContent);
          }

          UpdateProgressBar(iPageIndexTotal, m_iTotalPages);
        }

        // A cancel partway leaves later pages unchanged and makes the caller cancel the
        // transaction.
        return m_bOpCanceled != true;
      }
      catch (Exception ex)
      {
        // The error goes to PDFUtil.Report and then to the user through the constructor's message
        // manager, or Redline.Core when that is null.
        PDFUtil.Report.Err(ex);
        (m_oMessageManager ?? Redline.Core).DoErrorMessage(ex.Message);
        return false;
      }
    }

    void UpdateProgressBar(int iDocumentCount, int iTotal)
    {
      // Progress as a fraction. Example: 3 of 12 gives 0.25.
      m_oDialogProgress.Progress = (float)iDocumentCount / (float)(iTotal);
    }

    /// <summary>
    /// Shows the Page Range dialog to choose new pages
    /// </summary>
    /// <param name="sender">The calling object</param>
    /// <param name="e">The Mouse Event Args</param>
    private void Options_MouseClick(object sender, System.EventArgs e)
    {
      // Refreshes only when ShowPageRange returns true.
      if (ShowPageRange(this, true, false))
      {
        RefreshDisplay();
      }
    }

    private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      if (ShowPageRange(this, false, false))
      {
        RefreshDisplay();
      }
    }

    /// <summary>
    /// Moves the page range group onto the selected tab.
    /// </summary>
    private void AvaliableTabsAdjustSize()
    {
      // One page-range group is shared by both tabs; adding it to the selected tab's controls
      // moves it there from its previous parent, with layout suspended during the move.
      tabControl.SuspendLayout();
      if (!tabControl.SelectedTab.Controls.Contains(groupBoxPageRange))
      {
        tabControl.SelectedTab.Controls.Add(groupBoxPageRange);
      }
      tabControl.ResumeLayout();
    }

    /// <summary>
    /// After tab changed, move the page range group onto the new tab.
    /// </summary>
    private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
    {
      AvaliableTabsAdjustSize();
    }

    //new button for lines
    private void btnSelectLine_Click(object sender, EventArgs e)
    {
      if (sender == buttonSelectLine && m_bInMouseOver)
      {
        return;
      }
      // Setting a rotate state before closing makes the ShowDialog loop ask GetLine instead of
      // GetRectangle; the line's angle then decides between horizontal and vertical.
      m_eDialogCropPagesPageState = DialogCropPagesTab.RotateSelectHorizontal;
      DialogResult = DialogResult.Retry;
    }

    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCropPages));
      this.groupBoxPageRange = new System.Windows.Forms.GroupBox();
      this.labelFileNameTitle = new System.Windows.Forms.Label();
      this.linkLabelPreviewPageRange = new System.Windows.Forms.LinkLabel();
      this.labelPreviewFileName = new System.Windows.Forms.Label();
      this.groupBoxCropMargins = new System.Windows.Forms.GroupBox();
      this.buttonGetWindow = new System.Windows.Forms.Button();
      this.contextMenuStripGetWindows = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.getWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.fitToPageContentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.buttonRevert = new System.Windows.Forms.Button();
      this.contextMenuStripReverts = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.revertAllBoxesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.syncronizeBoxesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.buttonClear = new System.Windows.Forms.Button();
      this.contextMenuStripClears = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.numericUpDownMarginRight = new System.Windows.Forms.NumericUpDown();
      this.numericUpDownMarginBottom = new System.Windows.Forms.NumericUpDown();
      this.numericUpDownMarginLeft = new System.Windows.Forms.NumericUpDown();
      this.numericUpDownMarginTop = new System.Windows.Forms.NumericUpDown();
      this.labelMarginRight = new System.Windows.Forms.Label();
      this.checkBoxRemoveHiddenContent = new System.Windows.Forms.CheckBox();
      this.labelMarginLeft = new System.Windows.Forms.Label();
      this.labelMarginBottom = new System.Windows.Forms.Label();
      this.labelMarginTop = new System.Windows.Forms.Label();
      this.checkBoxContrainProportions = new System.Windows.Forms.CheckBox();
      this.comboBoxSelectBox = new System.Windows.Forms.ComboBox();
      this.labelSelectBox = new System.Windows.Forms.Label();
      this.checkBoxShowAllBoxes = new System.Windows.Forms.CheckBox();
      this.groupBoxChangePageSize = new System.Windows.Forms.GroupBox();
      this.buttonSelectLine = new System.Windows.Forms.Button();
      this.numericUpDownRotation = new System.Windows.Forms.NumericUpDown();
      this.labelRotation = new System.Windows.Forms.Label();
      this.checkBoxAutoScale = new System.Windows.Forms.CheckBox();
      this.buttonClearOffsets = new System.Windows.Forms.Button();
      this.buttonCenter = new System.Windows.Forms.Button();
      this.buttonFitToMedia = new System.Windows.Forms.Button();
      this.contextMenuStripFitToMedia = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.fitToMediaCenterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.fitToMediaTopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.fitToMediaLeftToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.fitToMediaRightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.fitToMediaBottomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
      this.fitMediaToCropBoxToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.comboBoxFixedPageSize = new System.Windows.Forms.ComboBox();
      this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
      this.numericUpDownOffsetY = new System.Windows.Forms.NumericUpDown();
      this.numericUpDownOffsetX = new System.Windows.Forms.NumericUpDown();
      this.numericUpDownPageSizeHeight = new System.Windows.Forms.NumericUpDown();
      this.numericUpDownPageSizeWidth = new System.Windows.Forms.NumericUpDown();
      this.labelPageSizeSelected = new System.Windows.Forms.Label();
      this.labelScale = new System.Windows.Forms.Label();
      this.labelXOffset = new System.Windows.Forms.Label();
      this.labelCustomPageSizeHeight = new System.Windows.Forms.Label();
      this.labelCustomPageSizeWidth = new System.Windows.Forms.Label();
      this.labelYOffset = new System.Windows.Forms.Label();
      this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
      this.numericUpDownCustomScale = new System.Windows.Forms.NumericUpDown();
      this.groupBoxPreview = new System.Windows.Forms.GroupBox();
      this.labelPageSize = new System.Windows.Forms.Label();
      this.labelScalePercent = new System.Windows.Forms.Label();
      this.labelScaleDesc = new System.Windows.Forms.Label();
      this.labelMediaSizeDesc = new System.Windows.Forms.Label();
      this.cropPagesPreview = new Mirilix.Redline.Dialogs.PagesManagement.CropPages.CropPagesPreview();
      this.panelToolStrip = new System.Windows.Forms.Panel();
      this.toolStripNavigation = new System.Windows.Forms.ToolStrip();
      this.toolStripButtonFirst = new System.Windows.Forms.ToolStripButton();
      this.toolStripButtonPrev = new System.Windows.Forms.ToolStripButton();
      this.toolStripTextBoxPage = new System.Windows.Forms.ToolStripTextBox();
      this.toolStripButtonNext = new System.Windows.Forms.ToolStripButton();
      this.toolStripButtonLast = new System.Windows.Forms.ToolStripButton();
      this.labelBoxSize = new System.Windows.Forms.Label();
      this.labelPageSizeDesc = new System.Windows.Forms.Label();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.buttonBatch = new System.Windows.Forms.Button();
      this.tabControl = new System.Windows.Forms.TabControl();
      this.tabPagePageSetup = new System.Windows.Forms.TabPage();
      this.tabPageCrop = new System.Windows.Forms.TabPage();
      this.groupBoxPageRange.SuspendLayout();
      this.groupBoxCropMargins.SuspendLayout();
      this.contextMenuStripGetWindows.SuspendLayout();
      this.contextMenuStripReverts.SuspendLayout();
      this.contextMenuStripClears.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginRight)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginBottom)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginLeft)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginTop)).BeginInit();
      this.groupBoxChangePageSize.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).BeginInit();
      this.contextMenuStripFitToMedia.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetY)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetX)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPageSizeHeight)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPageSizeWidth)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCustomScale)).BeginInit();
      this.groupBoxPreview.SuspendLayout();
      this.panelToolStrip.SuspendLayout();
      this.toolStripNavigation.SuspendLayout();
      this.tabControl.SuspendLayout();
      this.tabPagePageSetup.SuspendLayout();
      this.tabPageCrop.SuspendLayout();
      this.SuspendLayout();
      // 
      // labelPagesOf
      // 
      resources.ApplyResources(this.labelPagesOf, "labelPagesOf");
      // 
      // labelPages
      // 
      resources.ApplyResources(this.labelPages, "labelPages");
      // 
      // comboBoxPages
      // 
      resources.ApplyResources(this.comboBoxPages, "comboBoxPages");
      // 
      // radioButtonSelectedPages
      // 
      resources.ApplyResources(this.radioButtonSelectedPages, "radioButtonSelectedPages");
      // 
      // radioButtonCurrentView
      // 
      resources.ApplyResources(this.radioButtonCurrentView, "radioButtonCurrentView");
      // 
      // buttonOK
      // 
      resources.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.Click += new System.EventHandler(this.btnRotate_Click);
      // 
      // buttonCancel
      // 
      resources.ApplyResources(this.buttonCancel, "buttonCancel");
      // 
      // groupBoxPageRange
      // 
      this.groupBoxPageRange.Controls.Add(this.labelFileNameTitle);
      this.groupBoxPageRange.Controls.Add(this.linkLabelPreviewPageRange);
      this.groupBoxPageRange.Controls.Add(this.radioButtonSelectedPages);
      this.groupBoxPageRange.Controls.Add(this.comboBoxPages);
      this.groupBoxPageRange.Controls.Add(this.labelPages);
      this.groupBoxPageRange.Controls.Add(this.labelPreviewFileName);
      this.groupBoxPageRange.Controls.Add(this.labelPagesOf);
      resources.ApplyResources(this.groupBoxPageRange, "groupBoxPageRange");
      this.groupBoxPageRange.Name = "groupBoxPageRange";
      this.groupBoxPageRange.TabStop = false;
      this.groupBoxPageRange.Controls.SetChildIndex(this.labelPagesOf, 0);
      this.groupBoxPageRange.Controls.SetChildIndex(this.labelPreviewFileName, 0);
      this.groupBoxPageRange.Controls.SetChildIndex(this.labelPages, 0);
      this.groupBoxPageRange.Controls.SetChildIndex(this.comboBoxPages, 0);
      this.groupBoxPageRange.Controls.SetChildIndex(this.radioButtonSelectedPages, 0);
      this.groupBoxPageRange.Controls.SetChildIndex(this.linkLabelPreviewPageRange, 0);
      this.groupBoxPageRange.Controls.SetChildIndex(this.labelFileNameTitle, 0);
      // 
      // labelFileNameTitle
      // 
      resources.ApplyResources(this.labelFileNameTitle, "labelFileNameTitle");
      this.labelFileNameTitle.Name = "labelFileNameTitle";
      // 
      // linkLabelPreviewPageRange
      // 
      resources.ApplyResources(this.linkLabelPreviewPageRange, "linkLabelPreviewPageRange");
      this.linkLabelPreviewPageRange.Name = "linkLabelPreviewPageRange";
      this.linkLabelPreviewPageRange.TabStop = true;
      this.linkLabelPreviewPageRange.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
      // 
      // labelPreviewFileName
      // 
      resources.ApplyResources(this.labelPreviewFileName, "labelPreviewFileName");
      this.labelPreviewFileName.AutoEllipsis = true;
      this.labelPreviewFileName.Name = "labelPreviewFileName";
      // 
      // groupBoxCropMargins
      // 
      this.groupBoxCropMargins.Controls.Add(this.buttonGetWindow);
      this.groupBoxCropMargins.Controls.Add(this.buttonRevert);
      this.groupBoxCropMargins.Controls.Add(this.buttonClear);
      this.groupBoxCropMargins.Controls.Add(this.numericUpDownMarginRight);
      this.groupBoxCropMargins.Controls.Add(this.numericUpDownMarginBottom);
      this.groupBoxCropMargins.Controls.Add(this.numericUpDownMarginLeft);
      this.groupBoxCropMargins.Controls.Add(this.numericUpDownMarginTop);
      this.groupBoxCropMargins.Controls.Add(this.labelMarginRight);
      this.groupBoxCropMargins.Controls.Add(this.checkBoxRemoveHiddenContent);
      this.groupBoxCropMargins.Controls.Add(this.labelMarginLeft);
      this.groupBoxCropMargins.Controls.Add(this.labelMarginBottom);
      this.groupBoxCropMargins.Controls.Add(this.labelMarginTop);
      this.groupBoxCropMargins.Controls.Add(this.checkBoxContrainProportions);
      this.groupBoxCropMargins.Controls.Add(this.comboBoxSelectBox);
      this.groupBoxCropMargins.Controls.Add(this.labelSelectBox);
      this.groupBoxCropMargins.Controls.Add(this.checkBoxShowAllBoxes);
      resources.ApplyResources(this.groupBoxCropMargins, "groupBoxCropMargins");
      this.groupBoxCropMargins.Name = "groupBoxCropMargins";
      this.groupBoxCropMargins.TabStop = false;
      // 
      // buttonGetWindow
      // 
      resources.ApplyResources(this.buttonGetWindow, "buttonGetWindow");
      this.buttonGetWindow.ContextMenuStrip = this.contextMenuStripGetWindows;
      this.buttonGetWindow.Image = Properties.Resources.DropDownArrow;
      this.buttonGetWindow.Name = "buttonGetWindow";
      this.toolTip.SetToolTip(this.buttonGetWindow, resources.GetString("buttonGetWindow.ToolTip"));
      this.buttonGetWindow.UseVisualStyleBackColor = true;
      this.buttonGetWindow.Click += new System.EventHandler(this.buttonGetWindow_Click);
      this.buttonGetWindow.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonGetWindow_MouseDown);
      // 
      // contextMenuStripGetWindows
      // 
      this.contextMenuStripGetWindows.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.getWindowToolStripMenuItem,
        this.fitToPageContentToolStripMenuItem});
      this.contextMenuStripGetWindows.Name = "contextMenuStripGetWindows";
      resources.ApplyResources(this.contextMenuStripGetWindows, "contextMenuStripGetWindows");
      // 
      // getWindowToolStripMenuItem
      // 
      this.getWindowToolStripMenuItem.Name = "getWindowToolStripMenuItem";
      resources.ApplyResources(this.getWindowToolStripMenuItem, "getWindowToolStripMenuItem");
      this.getWindowToolStripMenuItem.Click += new System.EventHandler(this.buttonGetWindow_Click);
      // 
      // fitToPageContentToolStripMenuItem
      // 
      this.fitToPageContentToolStripMenuItem.Name = "fitToPageContentToolStripMenuItem";
      resources.ApplyResources(this.fitToPageContentToolStripMenuItem, "fitToPageContentToolStripMenuItem");
      this.fitToPageContentToolStripMenuItem.Click += new System.EventHandler(this.fitToPageContentToolStripMenuItem_Click);
      // 
      // buttonRevert
      // 
      resources.ApplyResources(this.buttonRevert, "buttonRevert");
      this.buttonRevert.ContextMenuStrip = this.contextMenuStripReverts;
      this.buttonRevert.Image = Properties.Resources.DropDownArrow;
      this.buttonRevert.Name = "buttonRevert";
      this.toolTip.SetToolTip(this.buttonRevert, resources.GetString("buttonRevert.ToolTip"));
      this.buttonRevert.UseVisualStyleBackColor = true;
      this.buttonRevert.Click += new System.EventHandler(this.buttonRevert_Click);
      this.buttonRevert.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonFitToMedia_MouseDown);
      // 
      // contextMenuStripReverts
      // 
      this.contextMenuStripReverts.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.revertAllBoxesToolStripMenuItem,
        this.syncronizeBoxesToolStripMenuItem});
      this.contextMenuStripReverts.Name = "contextMenuStripReverts";
      resources.ApplyResources(this.contextMenuStripReverts, "contextMenuStripReverts");
      // 
      // revertAllBoxesToolStripMenuItem
      // 
      this.revertAllBoxesToolStripMenuItem.Name = "revertAllBoxesToolStripMenuItem";
      resources.ApplyResources(this.revertAllBoxesToolStripMenuItem, "revertAllBoxesToolStripMenuItem");
      this.revertAllBoxesToolStripMenuItem.Click += new System.EventHandler(this.revertAllBoxesToolStripMenuItem_Click);
      // 
      // syncronizeBoxesToolStripMenuItem
      // 
      this.syncronizeBoxesToolStripMenuItem.Name = "syncronizeBoxesToolStripMenuItem";
      resources.ApplyResources(this.syncronizeBoxesToolStripMenuItem, "syncronizeBoxesToolStripMenuItem");
      this.syncronizeBoxesToolStripMenuItem.Click += new System.EventHandler(this.synToolStripMenuItem_Click);
      // 
      // buttonClear
      // 
      resources.ApplyResources(this.buttonClear, "buttonClear");
      this.buttonClear.ContextMenuStrip = this.contextMenuStripClears;
      this.buttonClear.Image = Properties.Resources.DropDownArrow;
      this.buttonClear.Name = "buttonClear";
      this.toolTip.SetToolTip(this.buttonClear, resources.GetString("buttonClear.ToolTip"));
      this.buttonClear.UseVisualStyleBackColor = true;
      this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
      this.buttonClear.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonFitToMedia_MouseDown);
      // 
      // contextMenuStripClears
      // 
      this.contextMenuStripClears.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.clearToolStripMenuItem});
      this.contextMenuStripClears.Name = "contextMenuStripClears";
      resources.ApplyResources(this.contextMenuStripClears, "contextMenuStripClears");
      // 
      // clearToolStripMenuItem
      // 
      this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
      resources.ApplyResources(this.clearToolStripMenuItem, "clearToolStripMenuItem");
      this.clearToolStripMenuItem.Click += new System.EventHandler(this.clearToolStripMenuItem_Click);
      // 
      // numericUpDownMarginRight
      // 
      this.numericUpDownMarginRight.DecimalPlaces = 3;
      this.numericUpDownMarginRight.Increment = new decimal(new int[] {
        125,
        0,
        0,
        196608});
      resources.ApplyResources(this.numericUpDownMarginRight, "numericUpDownMarginRight");
      this.numericUpDownMarginRight.Maximum = new decimal(new int[] {
        200,
        0,
        0,
        0});
      this.numericUpDownMarginRight.Name = "numericUpDownMarginRight";
      this.numericUpDownMarginRight.ValueChanged += new System.EventHandler(this.numericUpDownMarginRight_ValueChanged);
      // 
      // numericUpDownMarginBottom
      // 
      this.numericUpDownMarginBottom.DecimalPlaces = 3;
      this.numericUpDownMarginBottom.Increment = new decimal(new int[] {
        125,
        0,
        0,
        196608});
      resources.ApplyResources(this.numericUpDownMarginBottom, "numericUpDownMarginBottom");
      this.numericUpDownMarginBottom.Maximum = new decimal(new int[] {
        200,
        0,
        0,
        0});
      this.numericUpDownMarginBottom.Name = "numericUpDownMarginBottom";
      this.numericUpDownMarginBottom.ValueChanged += new System.EventHandler(this.numericUpDownMarginBottom_ValueChanged);
      // 
      // numericUpDownMarginLeft
      // 
      this.numericUpDownMarginLeft.DecimalPlaces = 3;
      this.numericUpDownMarginLeft.Increment = new decimal(new int[] {
        125,
        0,
        0,
        196608});
      resources.ApplyResources(this.numericUpDownMarginLeft, "numericUpDownMarginLeft");
      this.numericUpDownMarginLeft.Maximum = new decimal(new int[] {
        200,
        0,
        0,
        0});
      this.numericUpDownMarginLeft.Name = "numericUpDownMarginLeft";
      this.numericUpDownMarginLeft.ValueChanged += new System.EventHandler(this.numericUpDownMarginLeft_ValueChanged);
      // 
      // numericUpDownMarginTop
      // 
      this.numericUpDownMarginTop.DecimalPlaces = 3;
      this.numericUpDownMarginTop.Increment = new decimal(new int[] {
        125,
        0,
        0,
        196608});
      resources.ApplyResources(this.numericUpDownMarginTop, "numericUpDownMarginTop");
      this.numericUpDownMarginTop.Maximum = new decimal(new int[] {
        200,
        0,
        0,
        0});
      this.numericUpDownMarginTop.Name = "numericUpDownMarginTop";
      this.numericUpDownMarginTop.ValueChanged += new System.EventHandler(this.numericUpDownMarginTop_ValueChanged);
      // 
      // labelMarginRight
      // 
      resources.ApplyResources(this.labelMarginRight, "labelMarginRight");
      this.labelMarginRight.Name = "labelMarginRight";
      // 
      // checkBoxRemoveHiddenContent
      // 
      resources.ApplyResources(this.checkBoxRemoveHiddenContent, "checkBoxRemoveHiddenContent");
      this.checkBoxRemoveHiddenContent.Name = "checkBoxRemoveHiddenContent";
      this.checkBoxRemoveHiddenContent.UseVisualStyleBackColor = true;
      this.checkBoxRemoveHiddenContent.CheckedChanged += new System.EventHandler(this.checkBoxRemoveHiddenContent_CheckedChanged);
      // 
      // labelMarginLeft
      // 
      resources.ApplyResources(this.labelMarginLeft, "labelMarginLeft");
      this.labelMarginLeft.Name = "labelMarginLeft";
      // 
      // labelMarginBottom
      // 
      resources.ApplyResources(this.labelMarginBottom, "labelMarginBottom");
      this.labelMarginBottom.Name = "labelMarginBottom";
      // 
      // labelMarginTop
      // 
      resources.ApplyResources(this.labelMarginTop, "labelMarginTop");
      this.labelMarginTop.Name = "labelMarginTop";
      // 
      // checkBoxContrainProportions
      // 
      resources.ApplyResources(this.checkBoxContrainProportions, "checkBoxContrainProportions");
      this.checkBoxContrainProportions.Name = "checkBoxContrainProportions";
      this.checkBoxContrainProportions.UseVisualStyleBackColor = true;
      this.checkBoxContrainProportions.CheckedChanged += new System.EventHandler(this.checkBoxContrainProportions_CheckedChanged);
      // 
      // comboBoxSelectBox
      // 
      this.comboBoxSelectBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxSelectBox.FormattingEnabled = true;
      this.comboBoxSelectBox.Items.AddRange(new object[] {
        resources.GetString("comboBoxSelectBox.Items"),
        resources.GetString("comboBoxSelectBox.Items1"),
        resources.GetString("comboBoxSelectBox.Items2"),
        resources.GetString("comboBoxSelectBox.Items3")});
      resources.ApplyResources(this.comboBoxSelectBox, "comboBoxSelectBox");
      this.comboBoxSelectBox.Name = "comboBoxSelectBox";
      this.comboBoxSelectBox.SelectedIndexChanged += new System.EventHandler(this.comboBoxSelectBox_SelectedIndexChanged);
      // 
      // labelSelectBox
      // 
      resources.ApplyResources(this.labelSelectBox, "labelSelectBox");
      this.labelSelectBox.Name = "labelSelectBox";
      // 
      // checkBoxShowAllBoxes
      // 
      resources.ApplyResources(this.checkBoxShowAllBoxes, "checkBoxShowAllBoxes");
      this.checkBoxShowAllBoxes.Checked = true;
      this.checkBoxShowAllBoxes.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxShowAllBoxes.Name = "checkBoxShowAllBoxes";
      this.checkBoxShowAllBoxes.UseVisualStyleBackColor = true;
      this.checkBoxShowAllBoxes.CheckedChanged += new System.EventHandler(this.checkBoxShowAllBoxes_CheckedChanged);
      // 
      // groupBoxChangePageSize
      // 
      this.groupBoxChangePageSize.Controls.Add(this.buttonSelectLine);
      this.groupBoxChangePageSize.Controls.Add(this.numericUpDownRotation);
      this.groupBoxChangePageSize.Controls.Add(this.labelRotation);
      this.groupBoxChangePageSize.Controls.Add(this.checkBoxAutoScale);
      this.groupBoxChangePageSize.Controls.Add(this.buttonClearOffsets);
      this.groupBoxChangePageSize.Controls.Add(this.buttonCenter);
      this.groupBoxChangePageSize.Controls.Add(this.buttonFitToMedia);
      this.groupBoxChangePageSize.Controls.Add(this.comboBoxFixedPageSize);
      this.groupBoxChangePageSize.Controls.Add(this.radioButtonPortrait);
      this.groupBoxChangePageSize.Controls.Add(this.numericUpDownOffsetY);
      this.groupBoxChangePageSize.Controls.Add(this.numericUpDownOffsetX);
      this.groupBoxChangePageSize.Controls.Add(this.numericUpDownPageSizeHeight);
      this.groupBoxChangePageSize.Controls.Add(this.numericUpDownPageSizeWidth);
      this.groupBoxChangePageSize.Controls.Add(this.labelPageSizeSelected);
      this.groupBoxChangePageSize.Controls.Add(this.labelScale);
      this.groupBoxChangePageSize.Controls.Add(this.labelXOffset);
      this.groupBoxChangePageSize.Controls.Add(this.labelCustomPageSizeHeight);
      this.groupBoxChangePageSize.Controls.Add(this.labelCustomPageSizeWidth);
      this.groupBoxChangePageSize.Controls.Add(this.labelYOffset);
      this.groupBoxChangePageSize.Controls.Add(this.radioButtonLandscape);
      this.groupBoxChangePageSize.Controls.Add(this.numericUpDownCustomScale);
      resources.ApplyResources(this.groupBoxChangePageSize, "groupBoxChangePageSize");
      this.groupBoxChangePageSize.Name = "groupBoxChangePageSize";
      this.groupBoxChangePageSize.TabStop = false;
      // 
      // buttonSelectLine
      // 
      resources.ApplyResources(this.buttonSelectLine, "buttonSelectLine");
      this.buttonSelectLine.Name = "buttonSelectLine";
      this.toolTip.SetToolTip(this.buttonSelectLine, resources.GetString("buttonSelectLine.ToolTip"));
      this.buttonSelectLine.UseVisualStyleBackColor = true;
      this.buttonSelectLine.Click += new System.EventHandler(this.btnSelectLine_Click);
      // 
      // numericUpDownRotation
      // 
      this.numericUpDownRotation.DecimalPlaces = 2;
      resources.ApplyResources(this.numericUpDownRotation, "numericUpDownRotation");
      this.numericUpDownRotation.Maximum = new decimal(new int[] {
        180,
        0,
        0,
        0});
      this.numericUpDownRotation.Minimum = new decimal(new int[] {
        180,
        0,
        0,
        -2147483648});
      this.numericUpDownRotation.Name = "numericUpDownRotation";
      this.numericUpDownRotation.ValueChanged += new System.EventHandler(this.numericUpDownCustomScale_ValueChanged);
      this.numericUpDownRotation.Leave += new System.EventHandler(this.buttonApplyRotate_Click);
      // 
      // labelRotation
      // 
      resources.ApplyResources(this.labelRotation, "labelRotation");
      this.labelRotation.Name = "labelRotation";
      // 
      // checkBoxAutoScale
      // 
      resources.ApplyResources(this.checkBoxAutoScale, "checkBoxAutoScale");
      this.checkBoxAutoScale.Checked = true;
      this.checkBoxAutoScale.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxAutoScale.Name = "checkBoxAutoScale";
      this.checkBoxAutoScale.UseVisualStyleBackColor = true;
      // 
      // buttonClearOffsets
      // 
      resources.ApplyResources(this.buttonClearOffsets, "buttonClearOffsets");
      this.buttonClearOffsets.Name = "buttonClearOffsets";
      this.toolTip.SetToolTip(this.buttonClearOffsets, resources.GetString("buttonClearOffsets.ToolTip"));
      this.buttonClearOffsets.UseVisualStyleBackColor = true;
      this.buttonClearOffsets.Click += new System.EventHandler(this.buttonClearOffset_Click);
      // 
      // buttonCenter
      // 
      resources.ApplyResources(this.buttonCenter, "buttonCenter");
      this.buttonCenter.Name = "buttonCenter";
      this.toolTip.SetToolTip(this.buttonCenter, resources.GetString("buttonCenter.ToolTip"));
      this.buttonCenter.UseVisualStyleBackColor = true;
      this.buttonCenter.Click += new System.EventHandler(this.buttonCenter_Click);
      // 
      // buttonFitToMedia
      // 
      resources.ApplyResources(this.buttonFitToMedia, "buttonFitToMedia");
      this.buttonFitToMedia.ContextMenuStrip = this.contextMenuStripFitToMedia;
      this.buttonFitToMedia.Image = Properties.Resources.DropDownArrow;
      this.buttonFitToMedia.Name = "buttonFitToMedia";
      this.toolTip.SetToolTip(this.buttonFitToMedia, resources.GetString("buttonFitToMedia.ToolTip"));
      this.buttonFitToMedia.UseVisualStyleBackColor = true;
      this.buttonFitToMedia.Click += new System.EventHandler(this.buttonFitToMedia_Click);
      this.buttonFitToMedia.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonFitToMedia_MouseDown);
      // 
      // contextMenuStripFitToMedia
      // 
      this.contextMenuStripFitToMedia.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.fitToMediaCenterToolStripMenuItem,
        this.fitToMediaTopToolStripMenuItem,
        this.fitToMediaLeftToolStripMenuItem,
        this.fitToMediaRightToolStripMenuItem,
        this.fitToMediaBottomToolStripMenuItem,
        this.toolStripMenuItem1,
        this.fitMediaToCropBoxToolStripMenuItem});
      this.contextMenuStripFitToMedia.Name = "contextMenuStripFitToMedia";
      resources.ApplyResources(this.contextMenuStripFitToMedia, "contextMenuStripFitToMedia");
      // 
      // fitToMediaCenterToolStripMenuItem
      // 
      this.fitToMediaCenterToolStripMenuItem.Name = "fitToMediaCenterToolStripMenuItem";
      resources.ApplyResources(this.fitToMediaCenterToolStripMenuItem, "fitToMediaCenterToolStripMenuItem");
      this.fitToMediaCenterToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenu_Click);
      // 
      // fitToMediaTopToolStripMenuItem
      // 
      this.fitToMediaTopToolStripMenuItem.Name = "fitToMediaTopToolStripMenuItem";
      resources.ApplyResources(this.fitToMediaTopToolStripMenuItem, "fitToMediaTopToolStripMenuItem");
      this.fitToMediaTopToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenu_Click);
      // 
      // fitToMediaLeftToolStripMenuItem
      // 
      this.fitToMediaLeftToolStripMenuItem.Name = "fitToMediaLeftToolStripMenuItem";
      resources.ApplyResources(this.fitToMediaLeftToolStripMenuItem, "fitToMediaLeftToolStripMenuItem");
      this.fitToMediaLeftToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenu_Click);
      // 
      // fitToMediaRightToolStripMenuItem
      // 
      this.fitToMediaRightToolStripMenuItem.Name = "fitToMediaRightToolStripMenuItem";
      resources.ApplyResources(this.fitToMediaRightToolStripMenuItem, "fitToMediaRightToolStripMenuItem");
      this.fitToMediaRightToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenu_Click);
      // 
      // fitToMediaBottomToolStripMenuItem
      // 
      this.fitToMediaBottomToolStripMenuItem.Name = "fitToMediaBottomToolStripMenuItem";
      resources.ApplyResources(this.fitToMediaBottomToolStripMenuItem, "fitToMediaBottomToolStripMenuItem");
      this.fitToMediaBottomToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenu_Click);
      // 
      // toolStripMenuItem1
      // 
      this.toolStripMenuItem1.Name = "toolStripMenuItem1";
      resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
      // 
      // fitMediaToCropBoxToolStripMenuItem
      // 
      this.fitMediaToCropBoxToolStripMenuItem.Name = "fitMediaToCropBoxToolStripMenuItem";
      resources.ApplyResources(this.fitMediaToCropBoxToolStripMenuItem, "fitMediaToCropBoxToolStripMenuItem");
      this.fitMediaToCropBoxToolStripMenuItem.Click += new System.EventHandler(this.ToolStripMenu_Click);
      // 
      // comboBoxFixedPageSize
      // 
      this.comboBoxFixedPageSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxFixedPageSize.FormattingEnabled = true;
      resources.ApplyResources(this.comboBoxFixedPageSize, "comboBoxFixedPageSize");
      this.comboBoxFixedPageSize.Name = "comboBoxFixedPageSize";
      this.comboBoxFixedPageSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxFixedPageSize_SelectedIndexChanged);
      // 
      // radioButtonPortrait
      // 
      resources.ApplyResources(this.radioButtonPortrait, "radioButtonPortrait");
      this.radioButtonPortrait.Name = "radioButtonPortrait";
      this.radioButtonPortrait.TabStop = true;
      this.radioButtonPortrait.UseVisualStyleBackColor = true;
      this.radioButtonPortrait.CheckedChanged += new System.EventHandler(this.radioButtonPortrait_CheckedChanged);
      // 
      // numericUpDownOffsetY
      // 
      this.numericUpDownOffsetY.DecimalPlaces = 3;
      this.numericUpDownOffsetY.Increment = new decimal(new int[] {
        25,
        0,
        0,
        131072});
      resources.ApplyResources(this.numericUpDownOffsetY, "numericUpDownOffsetY");
      this.numericUpDownOffsetY.Maximum = new decimal(new int[] {
        500,
        0,
        0,
        0});
      this.numericUpDownOffsetY.Minimum = new decimal(new int[] {
        500,
        0,
        0,
        -2147483648});
      this.numericUpDownOffsetY.Name = "numericUpDownOffsetY";
      this.numericUpDownOffsetY.ValueChanged += new System.EventHandler(this.numericUpDownCustomScale_ValueChanged);
      this.numericUpDownOffsetY.Leave += new System.EventHandler(this.buttonApplyRotate_Click);
      // 
      // numericUpDownOffsetX
      // 
      this.numericUpDownOffsetX.DecimalPlaces = 3;
      this.numericUpDownOffsetX.Increment = new decimal(new int[] {
        25,
        0,
        0,
        131072});
      resources.ApplyResources(this.numericUpDownOffsetX, "numericUpDownOffsetX");
      this.numericUpDownOffsetX.Maximum = new decimal(new int[] {
        500,
        0,
        0,
        0});
      this.numericUpDownOffsetX.Minimum = new decimal(new int[] {
        500,
        0,
        0,
        -2147483648});
      this.numericUpDownOffsetX.Name = "numericUpDownOffsetX";
      this.numericUpDownOffsetX.ValueChanged += new System.EventHandler(this.numericUpDownCustomScale_ValueChanged);
      this.numericUpDownOffsetX.Leave += new System.EventHandler(this.buttonApplyRotate_Click);
      // 
      // numericUpDownPageSizeHeight
      // 
      this.numericUpDownPageSizeHeight.DecimalPlaces = 3;
      this.numericUpDownPageSizeHeight.Increment = new decimal(new int[] {
        5,
        0,
        0,
        65536});
      resources.ApplyResources(this.numericUpDownPageSizeHeight, "numericUpDownPageSizeHeight");
      this.numericUpDownPageSizeHeight.Maximum = new decimal(new int[] {
        200,
        0,
        0,
        0});
      this.numericUpDownPageSizeHeight.Name = "numericUpDownPageSizeHeight";
      this.numericUpDownPageSizeHeight.ValueChanged += new System.EventHandler(this.numericUpDownCustomScale_ValueChanged);
      this.numericUpDownPageSizeHeight.Leave += new System.EventHandler(this.buttonApplyRotate_Click);
      // 
      // numericUpDownPageSizeWidth
      // 
      this.numericUpDownPageSizeWidth.DecimalPlaces = 3;
      this.numericUpDownPageSizeWidth.Increment = new decimal(new int[] {
        5,
        0,
        0,
        65536});
      resources.ApplyResources(this.numericUpDownPageSizeWidth, "numericUpDownPageSizeWidth");
      this.numericUpDownPageSizeWidth.Maximum = new decimal(new int[] {
        200,
        0,
        0,
        0});
      this.numericUpDownPageSizeWidth.Name = "numericUpDownPageSizeWidth";
      this.numericUpDownPageSizeWidth.ValueChanged += new System.EventHandler(this.numericUpDownCustomScale_ValueChanged);
      this.numericUpDownPageSizeWidth.Leave += new System.EventHandler(this.buttonApplyRotate_Click);
      // 
      // labelPageSizeSelected
      // 
      resources.ApplyResources(this.labelPageSizeSelected, "labelPageSizeSelected");
      this.labelPageSizeSelected.Name = "labelPageSizeSelected";
      // 
      // labelScale
      // 
      resources.ApplyResources(this.labelScale, "labelScale");
      this.labelScale.Name = "labelScale";
      // 
      // labelXOffset
      // 
      resources.ApplyResources(this.labelXOffset, "labelXOffset");
      this.labelXOffset.Name = "labelXOffset";
      // 
      // labelCustomPageSizeHeight
      // 
      resources.ApplyResources(this.labelCustomPageSizeHeight, "labelCustomPageSizeHeight");
      this.labelCustomPageSizeHeight.Name = "labelCustomPageSizeHeight";
      // 
      // labelCustomPageSizeWidth
      // 
      resources.ApplyResources(this.labelCustomPageSizeWidth, "labelCustomPageSizeWidth");
      this.labelCustomPageSizeWidth.Name = "labelCustomPageSizeWidth";
      // 
      // labelYOffset
      // 
      resources.ApplyResources(this.labelYOffset, "labelYOffset");
      this.labelYOffset.Name = "labelYOffset";
      // 
      // radioButtonLandscape
      // 
      resources.ApplyResources(this.radioButtonLandscape, "radioButtonLandscape");
      this.radioButtonLandscape.Name = "radioButtonLandscape";
      this.radioButtonLandscape.TabStop = true;
      this.radioButtonLandscape.UseVisualStyleBackColor = true;
      this.radioButtonLandscape.CheckedChanged += new System.EventHandler(this.radioButtonLandscape_CheckedChanged);
      // 
      // numericUpDownCustomScale
      // 
      this.numericUpDownCustomScale.DecimalPlaces = 2;
      this.numericUpDownCustomScale.Increment = new decimal(new int[] {
        10,
        0,
        0,
        0});
      resources.ApplyResources(this.numericUpDownCustomScale, "numericUpDownCustomScale");
      this.numericUpDownCustomScale.Maximum = new decimal(new int[] {
        2000,
        0,
        0,
        0});
      this.numericUpDownCustomScale.Minimum = new decimal(new int[] {
        10,
        0,
        0,
        0});
      this.numericUpDownCustomScale.Name = "numericUpDownCustomScale";
      this.numericUpDownCustomScale.Value = new decimal(new int[] {
        10,
        0,
        0,
        0});
      this.numericUpDownCustomScale.ValueChanged += new System.EventHandler(this.numericUpDownCustomScale_ValueChanged);
      this.numericUpDownCustomScale.Leave += new System.EventHandler(this.buttonApplyRotate_Click);
      // 
      // groupBoxPreview
      // 
      resources.ApplyResources(this.groupBoxPreview, "groupBoxPreview");
      this.groupBoxPreview.Controls.Add(this.labelPageSize);
      this.groupBoxPreview.Controls.Add(this.labelScalePercent);
      this.groupBoxPreview.Controls.Add(this.labelScaleDesc);
      this.groupBoxPreview.Controls.Add(this.labelMediaSizeDesc);
      this.groupBoxPreview.Controls.Add(this.cropPagesPreview);
      this.groupBoxPreview.Controls.Add(this.panelToolStrip);
      this.groupBoxPreview.Controls.Add(this.labelBoxSize);
      this.groupBoxPreview.Controls.Add(this.labelPageSizeDesc);
      this.groupBoxPreview.Name = "groupBoxPreview";
      this.groupBoxPreview.TabStop = false;
      // 
      // labelPageSize
      // 
      resources.ApplyResources(this.labelPageSize, "labelPageSize");
      this.labelPageSize.Name = "labelPageSize";
      // 
      // labelScalePercent
      // 
      resources.ApplyResources(this.labelScalePercent, "labelScalePercent");
      this.labelScalePercent.Name = "labelScalePercent";
      // 
      // labelScaleDesc
      // 
      resources.ApplyResources(this.labelScaleDesc, "labelScaleDesc");
      this.labelScaleDesc.Name = "labelScaleDesc";
      // 
      // labelMediaSizeDesc
      // 
      resources.ApplyResources(this.labelMediaSizeDesc, "labelMediaSizeDesc");
      this.labelMediaSizeDesc.Name = "labelMediaSizeDesc";
      // 
      // cropPagesPreview
      // 
      resources.ApplyResources(this.cropPagesPreview, "cropPagesPreview");
      this.cropPagesPreview.Name = "cropPagesPreview";
      this.cropPagesPreview.Offset = ((System.Drawing.PointF)(resources.GetObject("cropPagesPreview.Offset")));
      this.cropPagesPreview.RotateContent = 0F;
      this.cropPagesPreview.ScaleContent = 1F;
      // 
      // panelToolStrip
      // 
      resources.ApplyResources(this.panelToolStrip, "panelToolStrip");
      this.panelToolStrip.Controls.Add(this.toolStripNavigation);
      this.panelToolStrip.Name = "panelToolStrip";
      // 
      // toolStripNavigation
      // 
      resources.ApplyResources(this.toolStripNavigation, "toolStripNavigation");
      this.toolStripNavigation.GripMargin = new System.Windows.Forms.Padding(1);
      this.toolStripNavigation.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this.toolStripNavigation.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.toolStripButtonFirst,
        this.toolStripButtonPrev,
        this.toolStripTextBoxPage,
        this.toolStripButtonNext,
        this.toolStripButtonLast});
      this.toolStripNavigation.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
      this.toolStripNavigation.Name = "toolStripNavigation";
      this.toolStripNavigation.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
      // 
      // toolStripButtonFirst
      // 
      this.toolStripButtonFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripButtonFirst.Image = Properties.Resources.NavigateFirst;
      resources.ApplyResources(this.toolStripButtonFirst, "toolStripButtonFirst");
      this.toolStripButtonFirst.Name = "toolStripButtonFirst";
      this.toolStripButtonFirst.Click += new System.EventHandler(this.toolStripButtonFirst_Click);
      // 
      // toolStripButtonPrev
      // 
      this.toolStripButtonPrev.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripButtonPrev.Image = Properties.Resources.NavigatePrevious;
      resources.ApplyResources(this.toolStripButtonPrev, "toolStripButtonPrev");
      this.toolStripButtonPrev.Name = "toolStripButtonPrev";
      this.toolStripButtonPrev.Click += new System.EventHandler(this.toolStripButtonPrev_Click);
      // 
      // toolStripTextBoxPage
      // 
      resources.ApplyResources(this.toolStripTextBoxPage, "toolStripTextBoxPage");
      this.toolStripTextBoxPage.Name = "toolStripTextBoxPage";
      // 
      // toolStripButtonNext
      // 
      this.toolStripButtonNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripButtonNext.Image = Properties.Resources.NavigateNext;
      resources.ApplyResources(this.toolStripButtonNext, "toolStripButtonNext");
      this.toolStripButtonNext.Name = "toolStripButtonNext";
      this.toolStripButtonNext.Click += new System.EventHandler(this.toolStripButtonNext_Click);
      // 
      // toolStripButtonLast
      // 
      this.toolStripButtonLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.toolStripButtonLast.Image = Properties.Resources.NavigateLast;
      resources.ApplyResources(this.toolStripButtonLast, "toolStripButtonLast");
      this.toolStripButtonLast.Name = "toolStripButtonLast";
      this.toolStripButtonLast.Click += new System.EventHandler(this.toolStripButtonLast_Click);
      // 
      // labelBoxSize
      // 
      resources.ApplyResources(this.labelBoxSize, "labelBoxSize");
      this.labelBoxSize.Name = "labelBoxSize";
      // 
      // labelPageSizeDesc
      // 
      resources.ApplyResources(this.labelPageSizeDesc, "labelPageSizeDesc");
      this.labelPageSizeDesc.Name = "labelPageSizeDesc";
      // 
      // buttonBatch
      // 
      resources.ApplyResources(this.buttonBatch, "buttonBatch");
      this.buttonBatch.Name = "buttonBatch";
      this.buttonBatch.UseVisualStyleBackColor = true;
      this.buttonBatch.Click += new System.EventHandler(this.Options_MouseClick);
      // 
      // tabControl
      // 
      resources.ApplyResources(this.tabControl, "tabControl");
      this.tabControl.Controls.Add(this.tabPagePageSetup);
      this.tabControl.Controls.Add(this.tabPageCrop);
      this.tabControl.Name = "tabControl";
      this.tabControl.SelectedIndex = 0;
      this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
      // 
      // tabPagePageSetup
      // 
      this.tabPagePageSetup.Controls.Add(this.groupBoxChangePageSize);
      this.tabPagePageSetup.Controls.Add(this.groupBoxPageRange);
      resources.ApplyResources(this.tabPagePageSetup, "tabPagePageSetup");
      this.tabPagePageSetup.Name = "tabPagePageSetup";
      this.tabPagePageSetup.UseVisualStyleBackColor = true;
      // 
      // tabPageCrop
      // 
      this.tabPageCrop.Controls.Add(this.groupBoxCropMargins);
      resources.ApplyResources(this.tabPageCrop, "tabPageCrop");
      this.tabPageCrop.Name = "tabPageCrop";
      this.tabPageCrop.UseVisualStyleBackColor = true;
      // 
      // DialogCropPages
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.tabControl);
      this.Controls.Add(this.buttonBatch);
      this.Controls.Add(this.groupBoxPreview);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
      this.MaximizeBox = true;
      this.Name = "DialogCropPages";
      this.Load += new System.EventHandler(this.DialogCropPages_Load);
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DialogRotate_FormClosed);
      this.Controls.SetChildIndex(this.radioButtonCurrentView, 0);
      this.Controls.SetChildIndex(this.buttonOK, 0);
      this.Controls.SetChildIndex(this.buttonCancel, 0);
      this.Controls.SetChildIndex(this.groupBoxPreview, 0);
      this.Controls.SetChildIndex(this.buttonBatch, 0);
      this.Controls.SetChildIndex(this.tabControl, 0);
      this.groupBoxPageRange.ResumeLayout(false);
      this.groupBoxPageRange.PerformLayout();
      this.groupBoxCropMargins.ResumeLayout(false);
      this.groupBoxCropMargins.PerformLayout();
      this.contextMenuStripGetWindows.ResumeLayout(false);
      this.contextMenuStripReverts.ResumeLayout(false);
      this.contextMenuStripClears.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginRight)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginBottom)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginLeft)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginTop)).EndInit();
      this.groupBoxChangePageSize.ResumeLayout(false);
      this.groupBoxChangePageSize.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRotation)).EndInit();
      this.contextMenuStripFitToMedia.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetY)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOffsetX)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPageSizeHeight)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPageSizeWidth)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownCustomScale)).EndInit();
      this.groupBoxPreview.ResumeLayout(false);
      this.groupBoxPreview.PerformLayout();
      this.panelToolStrip.ResumeLayout(false);
      this.panelToolStrip.PerformLayout();
      this.toolStripNavigation.ResumeLayout(false);
      this.toolStripNavigation.PerformLayout();
      this.tabControl.ResumeLayout(false);
      this.tabPagePageSetup.ResumeLayout(false);
      this.tabPageCrop.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion

    /// <summary>
    /// Targets for AlignInMediaBox.
    /// </summary>
    private enum PageContentAlign { center, top, bottom, left, right }

    /// <summary>
    /// Static value from UniqueID.Get, passed to DoDialogProgress as its last argument.
    /// </summary>
    private static readonly Int32 m_iTransPageCheck = UniqueID.Get();

    private delegate void AbortTransEvent(Boolean pUndoEdit);

    /// <summary>
    /// Set once a shown page is found wider than tall; PackToPageList uses it for landscape on the
    /// current and custom entries.
    /// </summary>
    private bool m_bDoPositiveRotate;
    /// <summary>
    /// True while Init runs; it decides the second argument of SetMediaBoxPageSize.
    /// </summary>
    private bool m_bFirstInit;
    /// <summary>
    /// Guard set while RefreshDisplay writes controls, so the events this raises do not start
    /// another refresh.
    /// </summary>
    private bool m_bFormInternalChange;
    /// <summary>
    /// Static, so shared across dialog instances; set by the progress cancel and reset at the start
    /// of each run.
    /// </summary>
    private static bool m_bOpCanceled;
    /// <summary>
    /// Result of the current document's run; decides between ending and cancelling its transaction.
    /// </summary>
    private bool m_bTransactionComplete;
    /// <summary>
    /// True when the application units are inches; otherwise centimeters are shown.
    /// </summary>
    private bool m_bUnitIsInches;
    /// <summary>
    /// Holds every page-setup choice; null until Init, and RefreshDisplay does nothing while null.
    /// </summary>
    private CropPageSetupItem m_oCropPageSetup;
    /// <summary>
    /// Drives the ShowDialog loop: which states show the form and which read a pick.
    /// </summary>
    private DialogCropPagesTab m_eDialogCropPagesPageState;
    /// <summary>
    /// Set when a press lands on a button's drop-down arrow; the click handlers return early while
    /// it is set.
    /// </summary>
    private bool m_bInMouseOver;
    private Mirilix.Windows.IShowMessage m_oMessageManager;
    private List<Int32> m_oSelectedPages;
    /// <summary>
    /// Line used by the DeskewLine state, set by the ShowDialog overload that takes points.
    /// </summary>
    private Mirilix.Core.Graphics.BBPointF m_oDeskewStart;
    private Mirilix.Core.Graphics.BBPointF m_oDeskewEnd;
    /// <summary>
    /// Enum for the dialog's current tab
    /// </summary>
    public enum DialogCropPagesTab
    {
      /// <summary>
      /// PageSetup and CropPages show the form, opening on its first and second tab.
      /// </summary>
      PageSetup,
      CropPages,
      /// <summary>
      /// Uses the crop box given to ShowDialog as the picked rectangle without asking for one.
      /// </summary>
      CropPagesWindow,
      /// <summary>
      /// Both rotate states ask for a line through GetLine; the line's angle picks between them.
      /// </summary>
      RotateSelectHorizontal,
      RotateSelectVertical,
      /// <summary>
      /// DeskewLine levels the page along the line passed to ShowDialog instead of asking the view
      /// for one.
      /// </summary>
      DeskewLine
    };

    /// <summary>
    /// Page count over all document items, the denominator of the progress.
    /// </summary>
    private int m_iTotalPages;
    /// <summary>
    /// Created in Init and disposed in CleanUp.
    /// </summary>
    private DialogProgress m_oDialogProgress;

    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Moved between the two tabs by AvaliableTabsAdjustSize.
    /// </summary>
    private System.Windows.Forms.GroupBox groupBoxPageRange;
    private System.Windows.Forms.Label labelPreviewFileName;
    private System.Windows.Forms.GroupBox groupBoxCropMargins;
    private System.Windows.Forms.CheckBox checkBoxShowAllBoxes;
    private System.Windows.Forms.GroupBox groupBoxChangePageSize;
    private System.Windows.Forms.GroupBox groupBoxPreview;
    private System.Windows.Forms.CheckBox checkBoxContrainProportions;
    private System.Windows.Forms.ComboBox comboBoxSelectBox;
    private System.Windows.Forms.Label labelSelectBox;
    private System.Windows.Forms.Button buttonGetWindow;
    private System.Windows.Forms.Button buttonRevert;
    private System.Windows.Forms.Button buttonClear;
    private System.Windows.Forms.NumericUpDown numericUpDownMarginRight;
    private System.Windows.Forms.NumericUpDown numericUpDownMarginBottom;
    private System.Windows.Forms.NumericUpDown numericUpDownMarginLeft;
    private System.Windows.Forms.NumericUpDown numericUpDownMarginTop;
    private System.Windows.Forms.Label labelMarginRight;
    private System.Windows.Forms.Label labelMarginLeft;
    private System.Windows.Forms.Label labelMarginBottom;
    private System.Windows.Forms.Label labelMarginTop;
    private System.Windows.Forms.Label labelYOffset;
    private System.Windows.Forms.Label labelXOffset;
    private System.Windows.Forms.Label labelCustomPageSizeHeight;
    private System.Windows.Forms.Label labelCustomPageSizeWidth;
    /// <summary>
    /// Holds the current size at index 0, the custom entry at 1 and printer sizes from 2.
    /// </summary>
    private System.Windows.Forms.ComboBox comboBoxFixedPageSize;
    private System.Windows.Forms.Label labelScale;
    private System.Windows.Forms.CheckBox checkBoxRemoveHiddenContent;
    private System.Windows.Forms.Panel panelToolStrip;
    private System.Windows.Forms.ToolStrip toolStripNavigation;
    private System.Windows.Forms.ToolStripButton toolStripButtonFirst;
    private System.Windows.Forms.ToolStripButton toolStripButtonPrev;
    private System.Windows.Forms.ToolStripTextBox toolStripTextBoxPage;
    private System.Windows.Forms.ToolStripButton toolStripButtonNext;
    private System.Windows.Forms.ToolStripButton toolStripButtonLast;
    private System.Windows.Forms.LinkLabel linkLabelPreviewPageRange;
    private System.Windows.Forms.Label labelPageSize;
    private System.Windows.Forms.Label labelScalePercent;
    private System.Windows.Forms.Label labelBoxSize;
    private Mirilix.Redline.Dialogs.PagesManagement.CropPages.CropPagesPreview cropPagesPreview;
    private System.Windows.Forms.Label labelPageSizeSelected;
    private System.Windows.Forms.NumericUpDown numericUpDownPageSizeWidth;
    private System.Windows.Forms.NumericUpDown numericUpDownCustomScale;
    private System.Windows.Forms.NumericUpDown numericUpDownOffsetY;
    private System.Windows.Forms.NumericUpDown numericUpDownOffsetX;
    private System.Windows.Forms.NumericUpDown numericUpDownPageSizeHeight;
    private System.Windows.Forms.RadioButton radioButtonPortrait;
    private System.Windows.Forms.RadioButton radioButtonLandscape;
    private System.Windows.Forms.Label labelPageSizeDesc;
    private System.Windows.Forms.Label labelScaleDesc;
    private System.Windows.Forms.Label labelMediaSizeDesc;
    private System.Windows.Forms.Button buttonCenter;
    private System.Windows.Forms.Button buttonFitToMedia;
    private System.Windows.Forms.Button buttonClearOffsets;
    private System.Windows.Forms.ToolTip toolTip;
    private System.Windows.Forms.ContextMenuStrip contextMenuStripFitToMedia;
    private System.Windows.Forms.ToolStripMenuItem fitToMediaCenterToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem fitToMediaTopToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem fitToMediaLeftToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem fitToMediaRightToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem fitToMediaBottomToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
    private System.Windows.Forms.ToolStripMenuItem fitMediaToCropBoxToolStripMenuItem;
    private System.Windows.Forms.ContextMenuStrip contextMenuStripGetWindows;
    private System.Windows.Forms.ToolStripMenuItem getWindowToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem fitToPageContentToolStripMenuItem;
    private System.Windows.Forms.CheckBox checkBoxAutoScale;
    private System.Windows.Forms.ContextMenuStrip contextMenuStripClears;
    private System.Windows.Forms.ToolStripMenuItem clearToolStripMenuItem;
    private System.Windows.Forms.ContextMenuStrip contextMenuStripReverts;
    private System.Windows.Forms.ToolStripMenuItem revertAllBoxesToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem syncronizeBoxesToolStripMenuItem;
    private System.Windows.Forms.Button buttonBatch;
    private System.Windows.Forms.TabControl tabControl;
    private System.Windows.Forms.TabPage tabPagePageSetup;
    private System.Windows.Forms.TabPage tabPageCrop;
    private System.Windows.Forms.Label labelFileNameTitle;
    /// <summary>
    /// Range -180 to 180 degrees with two decimals.
    /// </summary>
    private System.Windows.Forms.NumericUpDown numericUpDownRotation;
    private System.Windows.Forms.Label labelRotation;
    private System.Windows.Forms.Button buttonSelectLine;
  }
}
