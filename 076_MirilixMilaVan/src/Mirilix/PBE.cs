/*
 * Copies drawing data from an AutoCAD document into a publish document: custom summary properties,
 * block attributes, hyperlinks and SHX text. The public process call first copies custom
 * properties. Then, if hyperlink, attribute or SHX transfer is enabled, it either shows the
 * progress dialog or, when silent, walks the named block directly. The block walk recurses into
 * the definition of each block reference and records attributes under keys numbered per block
 * name. Hyperlinks and SHX text come from the plugin's Operator lists, with a second walk over
 * entity hyperlinks as a fallback. m_oPubDoc is assigned at the start of process and receives
 * every Add call.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using Mirilix.Interop.acad;
using SelviDex;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.Utilities.UI;
using Mirilix.Windows.Utilities.UI.Support;
using Mirilix.Windows.Utilities.Plugin;

namespace Mirilix
{
  namespace MilaVan
  {
    class PBE:FormProgressSimple
    {
      /// <summary>
      /// Source document; supplies the AutoCAD document, the current layout and sheet, scale, and
      /// the coordinate translation used for every exported position.
      /// </summary>
      AcadNativeDoc outer;
      AcadBlocks m_oBlocks;
      bool m_bSilent;
      PubDoc m_oPubDoc;
      private bool m_bXferHlinks;
      private bool m_bXferAtributes;
      private bool m_bXferCustProps;
      private bool m_bXferSHXText;
      string m_sBlock;
      /// <summary>
      /// Reset to zero on each process call; counts entities visited and progress ticks, and its
      /// final value is logged at the end of process.
      /// </summary>
      int counter;
      /// <summary>
      /// -1 means not yet resolved; CreateHyperlinks looks the page up once per run and reuses it
      /// for every link created afterwards.
      /// </summary>
      int m_iSourcePage;
      /// <summary>
      /// Maps block name to BlockEnt; process never clears it, so reference counts carry over
      /// between calls on the same instance.
      /// </summary>
      Hashtable m_oHashtable;
      AcadPlugin m_oPlugin;
      /// <summary>
      /// Counts lookups per file/layout key (equality by LayoutKeyComparer), so repeated lookups of
      /// the same sheet get Occurrence 1, 2, 3 in turn.
      /// </summary>
      Dictionary<LayoutKey, int> m_oOccurrenceTracker;
      private bool m_bTranslateToPaperspace;
      /// <summary>
      /// Set only by ProcessPaperspaceHyperlinks; when true, ProcessHyperlinksAndSHXText runs the
      /// second, hyperlink-only walk of the block.
      /// </summary>
      private bool m_bFallbackToOldProcessing;

      /// <summary>
      /// Per-name record for block references; m_RefCount starts at 1 for the first reference seen
      /// and is the first number inside each attribute key.
      /// </summary>
      public class BlockEnt
      {
        public string m_sInstName;
        public int m_RefCount;
        public BlockEnt(string pBlockName)
        {
          m_RefCount = 1;
          m_sInstName = pBlockName;
        }
      }

      /// <summary>
      /// Reads the four transfer flags from the plugin's global conversion settings once, so
      /// changes to those settings after construction are not seen.
      /// </summary>
      internal PBE(AcadNativeDoc pAdoc, bool pSilent)
      {
        outer = pAdoc;
        m_oPlugin = pAdoc.AutocadPlugin;
        m_bSilent = pSilent;
        m_bXferHlinks = pAdoc.AutocadPlugin.GlobalConversionSettings.GetBool("TransferHyperLinks");
        m_bXferAtributes = pAdoc.AutocadPlugin.GlobalConversionSettings.GetBool("TransferAttributes");
        m_bXferCustProps = pAdoc.AutocadPlugin.GlobalConversionSettings.GetBool("TransferCustProps");
        m_bXferSHXText = pAdoc.AutocadPlugin.GlobalConversionSettings.GetBool("TransferSHXFonts");
        m_oBlocks = pAdoc.AcadDoc.Blocks;
        m_oPubDoc = null;
        m_oHashtable = new Hashtable();
        m_oOccurrenceTracker = new Dictionary<LayoutKey, int>(new LayoutKeyComparer());
        // Case-insensitive, so "Model" gives false and "Layout1" gives true; this decides between
        // the paperspace intersect queries and the whole-drawing queries.
        m_bTranslateToPaperspace = String.Compare("MODEL", outer.CurrentLayout, true) != 0;
      }

      /// <summary>
      /// Returns true when the silent run or the flag-free run finishes, Result == 1 after the
      /// dialog, and false when an exception is logged.
      /// </summary>
      public bool process(PubDoc pPubDoc, string pBlock)
      {
        // The same message pump and forced collection run again in finally, on every exit path
        // including the early dialog return.
        Application.DoEvents();
        GC.WaitForPendingFinalizers();
        GC.Collect();

        m_oPubDoc = pPubDoc;
        counter = 0;
        m_iSourcePage = -1;
        try
        {
          PushbuttonPub.log.Begin("MilaVan.AcadNativeDoc.PBE.process()");
          PushbuttonPub.log.Debug(null, "Start Processing Attributes");
          // Custom properties depend only on m_bXferCustProps, so they are copied even when the
          // other three flags are all off.
          ProcessCustomProperties();
          if (m_bXferHlinks || m_bXferAtributes || m_bXferSHXText)
          {
            // Cleared on each run so a fallback chosen earlier does not leak into this one.
            m_bFallbackToOldProcessing = false;
            m_sBlock = pBlock;

            if (!m_bSilent)
            {
              Text = Properties.Resources.MsgProcessTransferData;
              WinWrapper win = new WinWrapper(outer.AutocadPlugin.Hwnd);
              ShowDialog(win);
              System.Threading.Thread.Sleep(100);
              bool bOk = (Result == 1);
              // The form is disposed here, so this instance cannot show its dialog again after a
              // non-silent call.
              Dispose();
              return bOk;
            }
            else
            {
              // Same steps as DoWork, but without setting a progress range or status text.
              process((string)pBlock, false);
              ProcessHyperlinksAndSHXText();
            }
          }
          PushbuttonPub.log.Debug(null, "End Processing Attributes : " + counter);
          return true;
        }
        catch (Exception e)
        {
          PushbuttonPub.log.Err(null, null, e);
        }
        finally
        {
          PushbuttonPub.log.End();
          Application.DoEvents();
          GC.WaitForPendingFinalizers();
          GC.Collect();
        }

        return false;
      }

      /// <summary>
      /// Sets the progress range to five steps per top-level entity, e.g. 40 entities give 0..200,
      /// then runs the attribute walk followed by hyperlinks and SHX text.
      /// </summary>
      protected override void DoWork()
      {
        try
        {
          SetText( Properties.Resources.MsgProcessTransferHyperlinksAndBlocks );
          AcadBlock oBlock = m_oBlocks.Item(m_sBlock);
          int iRange = oBlock.Count * (2 + 2 + 1);
          Begin(0, iRange);
          if (oBlock != null)
          {
            process((string)m_sBlock, false);
          }
          ProcessHyperlinksAndSHXText();
          End();
        }
        catch (Exception e)
        {
          PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.DoWork", null, e);
        }
      }

      /// <summary>
      /// Paperspace hyperlinks must run first, because that call decides
      /// m_bFallbackToOldProcessing, which the following check reads.
      /// </summary>
      private void ProcessHyperlinksAndSHXText()
      {
        if (m_bXferHlinks)
        {
          ProcessPaperspaceHyperlinks();
          // The entity walk here runs a second time over the block, this time only to collect
          // hyperlinks. Attributes are not exported again on this walk.
          if (m_bFallbackToOldProcessing)
          {
            process((string)m_sBlock, true);
          }
        }
        if (m_bXferSHXText)
        {
          processSHXText();
        }
      }

      /// <summary>
      /// Builds a key for the current sheet with Occurrence 0; the overload replaces that with the
      /// tracked count when a page mapping exists.
      /// </summary>
      private int GetPageNumber()
      {
        LayoutKey key = new LayoutKey
        {
          FileName = outer.FullName,
          LayoutName = outer.CurrentSheet,
          Occurrence = 0
        };
        return GetPageNumber(key);
      }

      /// <summary>
      /// With LayoutToPageMapping, looks up file, layout and occurrence, first bumping the
      /// occurrence count when pUpdateOccurenceMap is true, so the first call for a sheet uses
      /// Occurrence 1. Without the mapping it uses LayoutMap by layout name only. A miss in either
      /// returns 0.
      /// </summary>
      private int GetPageNumber(LayoutKey pKey, Boolean pUpdateOccurenceMap = true)
      {
        int iPageNum;

        if (m_oPlugin.LayoutToPageMapping != null)
        {

          if (pUpdateOccurenceMap)
          {
            int iCount;
            if (!m_oOccurrenceTracker.TryGetValue(pKey, out iCount))
            {
              iCount = 1;
              m_oOccurrenceTracker.Add(pKey, iCount);
            }
            else
            {
              iCount = iCount + 1;
              m_oOccurrenceTracker[pKey] = iCount;
            }
            pKey.Occurrence = iCount;
          }

          if (m_oPlugin.LayoutToPageMapping.TryGetValue(pKey, out iPageNum))
          {
            return iPageNum;
          }
        }
        else if (m_oPlugin.LayoutMap.LayoutToPageNumber.TryGetValue(pKey.LayoutName, out iPageNum))
        {
          return iPageNum;
        }
        return 0;
      }

      /// <summary>
      /// True only for a model space entity while a paper layout is current, e.g. a model space
      /// entity seen on Layout1; paperspace entities and anything on MODEL stay untranslated.
      /// </summary>
      private Boolean NeedToTranslate(Boolean pIsOnModelSpace)
      {
        if (pIsOnModelSpace && m_bTranslateToPaperspace)
        {
          return true;
        }
        return false;
      }

      /// <summary>
      /// On a paper layout every returned entry is exported; on MODEL only entries flagged
      /// IsOnModelSpace are. Exceptions are logged and end the remaining SHX export.
      /// </summary>
      private void processSHXText()
      {
        try
        {
          IList<TextData> objEntitySHXTextData = null;
          if (m_oPlugin.Operator != null)
          {
            if (m_bTranslateToPaperspace)
            {
              objEntitySHXTextData = m_oPlugin.Operator.SHXTextIntersectWith(outer.CurrentLayout);
            }
            else
            {
              objEntitySHXTextData = m_oPlugin.Operator.SHXTextGetAllData();
            }
          }

          // Factor from points to screen pixels, e.g. 96 DPI gives 96 / 72 = 1.333.
          float iDPIConvert = FormsUtil.ScreenDPI.Width / 72.0f;
          if (objEntitySHXTextData != null)
          {
            foreach (TextData obj in objEntitySHXTextData)
            {
              if (m_bTranslateToPaperspace || obj.IsOnModelSpace)
              {
                UpdateProgress();
                float iHeight = (float)obj.TextSize * (float)outer.Scale;
                int iRotationAngle = 0;

                double x1, y1;
                // The outer corners come from the original entry, while fragment positions below
                // are rewritten on the copy that is passed to AddShxText.
                outer.TranslateCoordinates(obj.LowerLeft.X, obj.LowerLeft.Y, out x1, out y1, NeedToTranslate(obj.IsOnModelSpace));

                double x2, y2;
                outer.TranslateCoordinates(obj.UpperRight.X, obj.UpperRight.Y, out x2, out y2, NeedToTranslate(obj.IsOnModelSpace));

                TextData copyHlData = new TextData(obj);
                foreach (TextFragment frag in copyHlData.Fragments)
                {
                  double x, y;
                  outer.TranslateCoordinates(frag.Location.X, frag.Location.Y, out x, out y, NeedToTranslate( obj.IsOnModelSpace ));
                  // The far corner is taken in source units before translation, so width and
                  // height are measured as differences of translated corners, which keeps any
                  // scale in the translation.
                  float boxX2 = frag.BoundingBox.X + frag.BoundingBox.Width;
                  float boyY2 = frag.BoundingBox.Y + frag.BoundingBox.Height;
                  double boxX, boxY;
                  outer.TranslateCoordinates(frag.BoundingBox.X, frag.BoundingBox.Y, out boxX, out boxY, NeedToTranslate(obj.IsOnModelSpace));
                  double boxX2Shifted, boxY2Shifted;
                  outer.TranslateCoordinates(boxX2, boyY2, out boxX2Shifted, out boxY2Shifted, NeedToTranslate(obj.IsOnModelSpace));
                  double boxWidth = boxX2Shifted - boxX;
                  double boxHeight = boxY2Shifted - boxY;
                  frag.BoundingBox = new RectangleF((float)boxX, (float)boxY, (float)boxWidth, (float)boxHeight);
                  frag.Location = new PointF((float)x, (float)y);
                }

                if (!m_bTranslateToPaperspace)
                {
                  obj.IsModelSpace = true;
                }
                else
                {
                  obj.IsModelSpace = false;
                }

                // On a paper layout the size is viewport scale times text size, e.g. 0.5 × 10 = 5;
                // on MODEL it is 1. The call below multiplies it by 72 and the DPI factor.
                float iScale = m_bTranslateToPaperspace ? obj.ViewportScale * (float)obj.TextSize : 1;

                // The y passed is y1 moved down by the box height, e.g. y1 = 100 and y2 = 80 give
                // 100 − 20 = 80.
                m_oPubDoc.AddShxText(copyHlData.FileName, copyHlData.Text, iRotationAngle, (float)x1, (float)(y1 - Math.Abs(y2 - y1)), iScale * (float)72 * iDPIConvert, copyHlData);
              }
            }
          }
        }
        catch (Exception e)
        {
          PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.PBE.processSHXText()", null, e);
        }


      }

      /// <summary>
      /// Walks the entities of the named block and counts each one, stopping when aborting. The
      /// attribute branch recurses through processArrtibutes into referenced definitions, so a
      /// block referenced three times is walked three times. The hyperlink branch does not recurse.
      /// An exception ends only this block's walk.
      /// </summary>
      private void process(string pBlock, bool procesHLinksOldWay)
      {
        try
        {
          AcadBlock oBlock = m_oBlocks.Item(pBlock);
          foreach (AcadEntity item in oBlock)
          {
            if (IsAborting)
            {
              return;
            }
            Application.DoEvents();
            counter++;
            if (procesHLinksOldWay)
            {
              ProcessHLinks(item);
            }
            else
            {
              processArrtibutes(item);
            }
          }
        }
        catch (Exception e)
        {
          PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.process", null, e);
        }
      }

      /// <summary>
      /// Copies each custom summary key and value by index, casting both to string; an exception
      /// stops the remaining items and is logged.
      /// </summary>
      private void ProcessCustomProperties()
      {
        try
        {
        if (m_bXferCustProps)
        {
          AcadSummaryInfo oAcadSummaryInfo = outer.AcadDoc.SummaryInfo;
          int iItems = oAcadSummaryInfo.NumCustomInfo();
          object obKey, obValue;
          for (int i = 0; i < iItems; i++)
          {
            oAcadSummaryInfo.GetCustomByIndex(i, out obKey, out obValue);
            m_oPubDoc.AddCustomInfo((string)obKey, (string)obValue);
          }
        }
        }
        catch (Exception e)
        {
          PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.PBE.ProcessCustomProperties()", null, e);
        }
      }

      /// <summary>
      /// Uses only the first hyperlink on the entity and the two corners from GetBoundingBox,
      /// translated without paperspace conversion.
      /// </summary>
      private void ProcessHLinks(AcadEntity pItem)
      {
        try
        {
          if (pItem != null)
          {
            AcadHyperlinks oLinks = pItem.Hyperlinks;
            if (oLinks != null && oLinks.Count > 0 && m_bXferHlinks)
            {
              double x1, y1, x2, y2;
              object obTLPoint, obBRPoint;
              pItem.GetBoundingBox(out obTLPoint, out obBRPoint);
              double[] tLPoint = (double[])obTLPoint;
              double[] bRPoint = (double[])obBRPoint;
              outer.TranslateCoordinates(tLPoint[0], tLPoint[1], out x1, out y1, false);
              outer.TranslateCoordinates(bRPoint[0], bRPoint[1], out x2, out y2, false);
              string hlink = oLinks.Item(0).URL;

              HyperLinkData copyHlData = HyperLinkData.CreateHyperLink(x1, y1, x2, y2, hlink, outer.CurrentLayout);
              CreateHyperlinks(copyHlData, x1, y1, x2, y2);
            }
          }
        }
        catch (Exception e)
        {
          PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.PBE.ProcessHLinks()", null, e);
        }
      }

      /// <summary>
      /// Needs both HLProcessor and Operator; otherwise the list stays null.
      /// </summary>
      private void ProcessPaperspaceHyperlinks()
      {
        try
        {
          IList<HyperLinkData> objEntityHlData = null;
          if (m_oPlugin.HLProcessor != null && m_oPlugin.Operator != null)
          {
            if (m_bTranslateToPaperspace)
            {
              objEntityHlData = m_oPlugin.Operator.HyperLinksIntersectWith(outer.CurrentLayout);
            }
            else
            {
              objEntityHlData = m_oPlugin.Operator.HyperLinksGetAllData();
            }
          }

        if (objEntityHlData != null && objEntityHlData.Count > 0)
        {
          
            foreach (HyperLinkData obj in objEntityHlData)
            {
              if (m_bTranslateToPaperspace || obj.IsOnModelSpace)
              {
                double x1, y1;
                outer.TranslateCoordinates(obj.LowerLeft.X, obj.LowerLeft.Y, out x1, out y1, NeedToTranslate(obj.IsOnModelSpace));
  
                double x2, y2;
                outer.TranslateCoordinates(obj.UpperRight.X, obj.UpperRight.Y, out x2, out y2, NeedToTranslate(obj.IsOnModelSpace));
  
                CreateHyperlinks(obj, x1, y1, x2, y2);
              }
            }
          } else
            if (!m_bTranslateToPaperspace)
          {
            m_bFallbackToOldProcessing = true;
          }
        }
        catch (Exception e)
        {
          PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.PBE.ProcessHLinks()", null, e);
        }
      }

      /// <summary>
      /// When aborting it neither counts nor pumps messages, but it returns nothing, so callers
      /// keep iterating.
      /// </summary>
      private void UpdateProgress()
      {
        if (IsAborting)
          return;

        Application.DoEvents();
        counter++;
      }

      /// <summary>
      /// A URL with a comma and no '#' is treated as view,layout; everything after the first comma
      /// is the layout name. A URL with a '#' or without a comma becomes an external link.
      /// </summary>
      private void CreateHyperlinks(HyperLinkData link, double X1, double Y1, double X2, double Y2)
      {
        UpdateProgress();
        if (m_iSourcePage < 0)
        {
          m_iSourcePage = GetPageNumber();
        }
        int sourcePage = m_iSourcePage;

        int iIndexOfComma = link.URL.IndexOf(",");
        int iIndexOfHash = link.URL.IndexOf("#");
        if (iIndexOfComma > -1 && iIndexOfHash == -1)
        {
          string destinationLayout = link.URL.Substring(iIndexOfComma + 1);
          int destinationPage = 0;

          LayoutKey key = new LayoutKey
          {
            FileName = outer.FullName,
            LayoutName = destinationLayout,
            Occurrence = 1
          };
          // Destination lookups always use the first occurrence and do not advance the tracker, so
          // they leave the source page numbering untouched.
          destinationPage = GetPageNumber(key, false);

          if (destinationPage > 0)
          {
            // "Detail,Layout2" has its comma at index 6, so it goes to the view named Detail;
            // ",Layout2" has its comma at index 0 and becomes a plain page link.
            if (iIndexOfComma > 0)
            {
              string[] linkParts = link.URL.Split(new char[] { ',' });
              if (linkParts != null && linkParts.Length > 0)
              {
                AddHyperlinkToView(X1, Y1, X2, Y2, sourcePage, destinationLayout, destinationPage, linkParts);
              }
            }
            else
            {
              m_oPubDoc.AddHyperlink(sourcePage, X1, Y1, X2, Y2, destinationPage);
            }
          }
          else
          {
            // This is typically an object hyperlink that won't have an associated layout or file.
            // It could reference a file not in the mapping or a layout that does not exist.
            m_oPubDoc.AddHyperLink(0, X1, Y1, X2, Y2, link.URL);
          }
        }
        else
        {
          // Strip off anything past the # so we don't create a broken URL
          string destinationLocation = link.URL;
          if (iIndexOfHash > -1)
          {
            // For example "report.pdf#p3" becomes "report.pdf".
            destinationLocation = destinationLocation.Substring(0, iIndexOfHash);
          }
          m_oPubDoc.AddHyperLink(sourcePage, X1, Y1, X2, Y2, destinationLocation);
        }
      }

      /// <summary>
      /// Finds the first view whose name matches linkParts[0] without regard to case. If no view
      /// matches, nothing is added.
      /// </summary>
      private void AddHyperlinkToView(double X1, double Y1, double X2, double Y2, int sourcePage, string layout, int destinationPage, string[] linkParts)
      {
        try
        {
          String viewName = linkParts[0];
          foreach (AcadView view in outer.AcadDoc.Views)
          {
            if (String.Compare(view.Name, viewName, true) == 0)
            {
              double[] center = (double[])view.Center;

              // The corners are the center plus or minus half the extents, e.g. center (100,50)
              // with width 40 and height 20 gives (80,40) and (120,60).
              double halfWidth = (view.Width / 2);
              double halfHeight = (view.Height / 2);

              double[] p1 = new double[2];
              p1[0] = center[0] - halfWidth;
              p1[1] = center[1] - halfHeight;

              double[] p2 = new double[2];
              p2[0] = center[0] + halfWidth;
              p2[1] = center[1] + halfHeight;

              double x1, y1, x2, y2;
              bool layoutIsNotModel = String.Compare("MODEL", layout, true) != 0;
              // A MODEL target goes through TranslateCoordinates with translation on; any other
              // layout goes through ScaleAndShift with −1.0.
              if (!layoutIsNotModel)
              {
                outer.TranslateCoordinates(p1[0], p1[1], out x1, out y1, true);
                outer.TranslateCoordinates(p2[0], p2[1], out x2, out y2, true);
              }
              else
              {
                outer.ScaleAndShift(p1, out x1, out y1, -1.0);
                outer.ScaleAndShift(p2, out x2, out y2, -1.0);
              }

              HyperLinkData copyData = new HyperLinkData();
              float height = (float) Math.Abs(y2 - y1);
              float width = (float) Math.Abs(x2 - x1);
              copyData.BoundingBox = new RectangleF((float) x1, (float) y1, width, height);
              copyData.LowerLeft = new PointF((float)x1, (float)y1);
              copyData.UpperRight = new PointF((float)x2, (float)y2);

              // The source rectangle is the clicked area; copyData carries the view rectangle on
              // the destination page.
              m_oPubDoc.AddHyperLink(sourcePage, destinationPage, X1, Y1, X2, Y2, copyData);
              break;
            }
          }
        }
        catch (Exception e)
        {
          PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.PBE.AddHyperlinkToView()", null, e);
        }
      }

      /// <summary>
      /// Handles only entities whose ObjectName is AcDbBlockReference; other entities are skipped
      /// without recursion.
      /// </summary>
      private void processArrtibutes(AcadEntity pItem)
      {
        try
        {
          string sObject = pItem.ObjectName;
          if (sObject == "AcDbBlockReference")
          {
            AcadBlockReference oBlock = pItem.As<AcadBlockReference>();
            try
            {
              if (m_bXferAtributes && oBlock.HasAttributes)
              {
                //see if name already found
                BlockEnt oBlockEnt = (BlockEnt)m_oHashtable[oBlock.Name];
                // The count rises only when attribute transfer is on and the reference has
                // attributes, so references without attributes do not advance the numbering.
                if (oBlockEnt != null)
                {
                  oBlockEnt.m_RefCount++;
                }
                else
                {
                  oBlockEnt = new BlockEnt(oBlock.Name);
                  m_oHashtable[oBlock.Name] = oBlockEnt;
                }
                object olds = oBlock.GetAttributes();
                object[] oAtts = (object[])olds;
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                int attIndex = 0;
                for (int i = 0; i < oAtts.Length; i++ )
                {
                  AcadAttributeReference attribRef = Mirilix.Interop.acad.Utilities.As<AcadAttributeReference>(oAtts[i]);
                  if (attribRef != null && attribRef.TextString != "")
                  {
                    // Key format is Att:name/tag[refcount,index]; e.g. the first non-empty
                    // attribute on the second DOOR reference with tag WIDTH gives
                    // "Att:DOOR/WIDTH[2,0]". Empty text is skipped and does not use up an index.
                    sb.Length = 0;
                    sb.Append("Att:");
                    sb.Append(oBlockEnt.m_sInstName);
                    sb.Append('/');
                    sb.Append(attribRef.TagString);
                    sb.Append('[');	sb.Append(oBlockEnt.m_RefCount);
                    sb.Append(',');	sb.Append(attIndex++);
                    sb.Append(']');
                    m_oPubDoc.AddCustomInfo(sb.ToString(), attribRef.TextString);
                  }
                }
                // attIndex is not reset, so constant attributes are numbered after the variable
                // ones on the same reference.
                olds = oBlock.GetConstantAttributes();
                oAtts = (object[])olds;
                for (int i = 0; i < oAtts.Length; i++)
                {
                  AcadAttributeReference attribRef = Mirilix.Interop.acad.Utilities.As<AcadAttributeReference>(oAtts[i]);
                  if (attribRef != null && attribRef.TextString != "")
                  {
                    sb.Length = 0;
                    sb.Append("Att:");
                    sb.Append(oBlockEnt.m_sInstName);
                    sb.Append('/');
                    sb.Append(attribRef.TagString);
                    sb.Append('[');	sb.Append(oBlockEnt.m_RefCount);
                    sb.Append(',');	sb.Append(attIndex++);
                    sb.Append(']');
                    m_oPubDoc.AddCustomInfo(sb.ToString(), attribRef.TextString);
                  }
                }
              }
            }
            catch (Exception e)
            {
              PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.PBE.processArrtibutes()", null, e);
            }
            // This sits in its own try, so a failure while reading attributes still lets the walk
            // recurse into the referenced block's definition.
            try
            {
              process((string)oBlock.Name, false);
            }
            catch (Exception e)
            {
              PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.PBE.processArrtibutes()", null, e);
            }
          }
        }
        catch (Exception e)
        {
          PushbuttonPub.log.Err("MilaVan.AcadNativeDoc.PBE.processArrtibutes()", null, e);
        }
      }

    }
  }
}
