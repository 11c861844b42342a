/*
 * Implements the page text-editing tool. Once a page is loaded for editing, keystrokes, clipboard
 * actions, context-menu commands and text-services (TSF) calls become character insertions and
 * deletions on the page's text data. Formatting changes go to the selected text commands, or wait
 * in a property cache for the next typed character. InitNewPage runs LoadEditText under a progress
 * dialog, which opens a document transaction. FinalizePage closes it, committing dirty edits
 * through ProcessEditText and ApplyEditText or cancelling when loading never finished. Every edit
 * path shares the cursor node, the selection anchor and their after/phantom flags and repairs them
 * after changing text, while the TSF members translate flat indexes to and from the linked
 * characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix;
using Mirilix.Core;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Brand;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.XFA;
using Mirilix.Fonts;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Fonts.Type0;
using DradeZa.Fonts.Type1;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Fonts.Type3;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Revu;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.Support.TSF;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Windows.View.Input.Text;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Framework.Dock;
using static Mirilix.Framework.Support.Annotations.RichText.RichTextStore;
using Mirilix.Framework.Support.SpellCheck;
using PageLayoutEnum = DradeZa.PageLayoutEnum;
using DockTabProperties = Mirilix.Redline.DockTabs.DockTabProperties;

namespace Mirilix.Windows.View.Input.Text
{
    using Redline = Mirilix.Framework.Redline;
    using UniqueID = DradeZa.UniqueID;
    using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
  using PDF = DradeZa;
  using ITextEditor = Mirilix.Framework.Support.TSF.ITextEditor;
  /// <summary>
  /// This class represents the single text editing tool
  /// </summary>
  public class EditText : SelectText, ITextEditor
  {
    /// <summary>
    /// Walks the page's command list and asks each edit command to split off its selected
    /// characters, collecting every piece that comes back. Returns an empty list when no page is
    /// being edited or nothing is selected. The property setters use the result so a change reaches
    /// only the selected characters, not whole commands.
    /// </summary>
    internal System.Collections.Generic.List<PDFTextCommandEdit> SplitSelection()
    {
      var editCommands = new System.Collections.Generic.List<PDFTextCommandEdit>();

      if (m_oEditPage != null)
      {
        for (var editCommand = m_oEditPage.TextData.FirstCommand as PDFTextCommandEdit; editCommand != null; editCommand = editCommand.Next as PDFTextCommandEdit)
        {
          var selectedCommand = editCommand.SplitSelected();

          if (selectedCommand != null)
          {
            editCommands.Add(selectedCommand);
            // Continuing from the split-off piece makes the loop's step move to whatever follows
            // it, so the piece just collected is not offered for splitting again.
            editCommand = selectedCommand;
          }
        }
      }

      return editCommands;
    }

    /// <summary>
    /// Convenience form for callers that need neither the first deleted character nor the area to
    /// repaint.
    /// </summary>
    private bool DeleteSelection()
    {
      return DeleteSelection(out PDFTextChar pFirstChar, out BBRectangleF _);
    }

    /// <summary>
    /// Deletes every character between the selection anchor and the cursor, in either order. It
    /// reports the first character of the range and the union of the PDF-space rectangles to
    /// repaint. Returns true when nothing is selected. Returns false as soon as the text data
    /// refuses a deletion, before the anchor, cursor or selection flags are touched.
    /// </summary>
    private bool DeleteSelection(out PDFTextChar pFirstChar, out BBRectangleF pInvalidRectPDF)
    {
      pFirstChar = null;
      pInvalidRectPDF = BBRectangleF.Empty;

      if (Redline.Core.TextManager.IsTextSelected())
      {
        // CompareOrder decides which of the two nodes starts the range, so the deletion always
        // walks forward through the text.
        var order = m_oEditPage.TextData.CompareOrder(m_oSelectionStartNode, m_oCursorNode);
        PDFTextChar charStart;
        PDFTextChar charEnd;
        var end = false;
        if (order != PDFTextData.CharacterOrderEnum.Backward)
        {
          charStart = m_oSelectionStartNode;
          charEnd = m_oCursorNode;
          // The range stops before the far node by default. When the far node is marked as "after"
          // its character (the cursor's after flag, or the anchor's phantom flag in backward
          // order), that character is included by moving the stop node one step on.
          end = m_bCursorIsAfterCharacter;
        }
        else
        {
          charStart = m_oCursorNode;
          charEnd = m_oSelectionStartNode;

          end = m_bPhantomSelectionStart;
        }

        pFirstChar = charStart;

        // Worked case: in "abcd" with the anchor on 'a' and the cursor after 'c', the stop node
        // becomes 'd', so 'a', 'b' and 'c' are removed and 'd' survives.
        if (end)
        {
          charEnd = charEnd.Next;
        }

        var current = charStart;
        while (current != charEnd)
        {
          if (!m_oEditPage.TextData.DeleteCharacter(current, out BBRectangleF invalidRect))
          {
            return false;
          }

          var command = m_oCursorNode.TextCommand;
          // When a deleted character ends a line, the command's line return is removed too, and
          // the text data is marked dirty explicitly alongside that removal.
          if (current != null && current.IsEOL)
          {
            if (current.TextCommand is PDFTextCommandEdit commandEdit && commandEdit.ContainsLineReturn && commandEdit.Chars.Count > 0)
            {
              m_oEditPage.TextData.SetDirtyFlag();
              commandEdit.DeleteLineReturn(true);
            }
          }

          // The first rectangle seeds the union, so an empty starting value never takes part in
          // FindBoundingBoxRectangles.
          if (pInvalidRectPDF.IsEmpty)
          {
            pInvalidRectPDF = invalidRect;
          }
          else
          {
            pInvalidRectPDF = GraphicUtil.FindBoundingBoxRectangles(new BBRectangleF[] { pInvalidRectPDF, invalidRect });
          }

          if (current != null)
          {
            // The walk also ends at the first unselected character, so only characters still
            // flagged as selected are removed even if the stop node lies further on.
            current = current.Next;
            if (!current.Selected)
            {
              break;
            }
          }
        }

        // The anchor and smart cursor are cleared before the cursor moves, so UpdateCursor sees no
        // selection left.
        m_oSelectionStartNode = null;
        m_oCursorSmart = null;

        // Cursor placement: a null stop node means the range reached the end of the text, so the
        // cursor goes after the last character. For an inclusive range that did not start the
        // text, the cursor goes after the preceding character when IsPreviousFlowText holds for
        // the start's command, and onto the start character otherwise. In every other case the
        // cursor sits before the stop node.
        if (charEnd == null)
        {
          UpdateCursor(m_oEditPage.TextData.Last, true);
        }
        else if (end && charStart.Previous != null)
        {
          if (charStart.TextCommand.IsPreviousFlowText())
          {
            UpdateCursor(charStart.Previous, true);
          }
          else
          {
            UpdateCursor(charStart, true);
          }
        }
        else
        {
          UpdateCursor(charEnd, false);
        }

        // Selection flags on the text data are cleared last, once cursor placement no longer reads
        // them.
        m_oEditPage.TextData.ClearTextSelectedFlag();
      }
      return true;
    }

    /// <summary>
    /// Re-runs the spell checker over the whole page text, passing a node to skip (GenericKey
    /// passes the cursor node). The canvas is repainted only when the set of misspelled words
    /// changed. Does nothing when spell checking is turned off in the preferences.
    /// </summary>
    private void CheckSpelling(PDFTextChar pSkipNode)
    {
      if (!APreferences.Keg.SpellingEnableSpellCheck)
      {
        return;
      }

      // The checker is handed m_oSpellingWords itself, so a copy taken first is the only way to
      // compare before and after.
      var oldList = new System.Collections.Generic.List<SpellChecker.PDFTextDataSpellingWord>(m_oSpellingWords);
      SpellChecker.PDFTextDataSpellCheck(m_oEditPage.TextData, m_oSpellingWords, pSkipNode);

      var listEquals = true;
      // Lists match only with the same length and, index by index, the same begin node, end node
      // and word text. Order matters, so a reordered list still causes a repaint.
      if (oldList.Count != m_oSpellingWords.Count)
      {
        listEquals = false;
      }
      else
      {
        for (var i = 0; i < oldList.Count; ++i)
        {
          var left = oldList[i];
          var right = m_oSpellingWords[i];

          if (left.Begin != right.Begin
              || left.End != right.End
              || left.Word != right.Word)
          {
            listEquals = false;
            break;
          }
        }
      }

      if (!listEquals)
      {
        // A whole-canvas invalidate is used because added or removed squiggles can lie anywhere on
        // the page.
        ActiveDocumentCanvas.Invalidate();
      }
    }

    /// <summary>
    /// After the base selection painting, draws a squiggly underline under each misspelled word,
    /// then the display-attribute lines the text store reports. Every shape is converted from PDF
    /// space to screen space. Returns early when the canvas has no document context or no page is
    /// being edited.
    /// </summary>
    public override void Paint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
    {
      base.Paint(pDocumentCanvas, pGraphics);

      var documentContext = pDocumentCanvas.DocumentContext;
      if (documentContext == null)
      {
        return;
      }

      var page = m_oEditPage;
      if (page == null)
      {
        return;
      }

      //Spell Check
      using (var pen = pGraphics.CreatePen(BBColor.FromArgb(APreferences.Keg.SpellingSpellCheckColor), 1))
      {
        // The squiggle pen width follows the zoom; screenScale combines the canvas scale with the
        // base scale.
        var screenScale = documentContext.Scale * Redline.BaseScaleX;
        foreach (var word in m_oSpellingWords)
        {
          // A word spanning several lines yields one metric per segment, and each segment gets its
          // own squiggle.
          foreach (var metric in m_oEditPage.TextData.GetTextMetrics(word.Begin, word.End))
          {
            // Builds the word's box from its baseline. Points 0 and 1 sit on the ascent side at
            // the start and end, points 2 and 3 on the descent side. Each point is offset
            // perpendicular to the baseline, so rotated text gets a rotated box.
            var squiggly = new BBPointF[4];
            squiggly[2] = GraphicUtil.GetNormalFromLine(metric.StartPoint, metric.EndPoint, -metric.Descent);
            squiggly[3] = GraphicUtil.GetNormalFromLine(metric.EndPoint, metric.StartPoint, metric.Descent);
            squiggly[1] = GraphicUtil.GetNormalFromLine(metric.EndPoint, metric.StartPoint, metric.Ascent);
            squiggly[0] = GraphicUtil.GetNormalFromLine(metric.StartPoint, metric.EndPoint, -metric.Ascent);

            // length is the box height between the start-side ascent and descent points. The
            // indent is a seventh of it and the pen width a forty-eighth of it times the screen
            // scale. Example: a box 14 units tall at screen scale 1 gives an indent of about 2.0
            // and a width of about 0.29.
            var length = GraphicUtil.LineLength(squiggly[0], squiggly[2]);
            var indent = length * 0.1428f;//1/7

            var width = screenScale * length * 0.0625f * 0.333333333f;

            BBPointF cachedPoint;

            // BuildSquiggly reports PDF-space points through a move callback and a line callback.
            // Each point is converted to screen space, and the last screen point is cached so
            // every segment starts where the previous one ended.
            using (var gp = pGraphics.CreateGraphicsPath())
            {
              cachedPoint = BBPointF.Empty;
              AnnotationUnderline.BuildSquiggly(squiggly, length, indent,
                                                pPoint => { cachedPoint = pDocumentCanvas.PDFToScreen(pPoint); }, //Move
                pPoint =>
                {
                  var point = pDocumentCanvas.PDFToScreen(pPoint);
                  gp.AddLine(cachedPoint, point);
                  cachedPoint = point;
                }); //Add Line

              pen.Width = width;
              pGraphics.DrawPath(pen, gp);
            }
          }
        }
      }

      //Validation
      var displayProperties = Redline.Core.EditTextManager.TextStore.GetDisplayProperties();
      // Each display attribute carries a range in flat text-store positions, plus a line style,
      // colour and boldness.
      foreach (var displayAttributeItem in displayProperties)
      {
        //bold lines should look bold, not blurry.
        float baseWidth = 0.25f;

        if (displayAttributeItem.LineBold)
        {
          baseWidth *= 4f;
        }

        using (var pen = pGraphics.CreatePen(displayAttributeItem.LineColor.ToBBColor(), baseWidth))
        {
          var command = m_oEditPage.TextData.FirstCommand;
          // The running flat offset lets each attribute's range be clipped to the characters of
          // the current command.
          var totalCharCount = 0;//very similar to the CursorPos or getsetpos, but instead of checking by index hitting, the count is updated before the check.

          while (command != null)
          {
            var charCount = command.Chars.Count;

            // Converts the flat start to an index inside this command and clamps both ends to the
            // command. Example: Start 8, Length 5, and a command of four characters beginning at
            // flat offset 6 give start 2 and stop 7, clamped to 4. So characters 2 and 3 of this
            // command are underlined.
            var start = displayAttributeItem.Start - totalCharCount;
            var stop = start + displayAttributeItem.Length;

            if (start < 0)
            {
              start = 0;
            }

            if (stop >= charCount)
            {
              stop = charCount;
            }

            // Commands the range does not reach leave start at or past stop and draw nothing.
            if (start < stop)
            {
              var height = command.GetCommandHeight();
              // The line is drawn 0.15 of 1.15 times the command height below the left character's
              // point. For example, height 12 puts it about 2.07 units lower.
              var textOffsetHeight = height * 1.15f; //case 9900 included to match the line on concrete thru old code. this offset is all over the codebase.

              var descend = 0f;

              var left = command.Chars[start];
              // The right end is the x of the first character past the range when that character
              // is in this command. Otherwise it is the last character's x plus the height value
              // GetPDFSpaceMetrics reports for it.
              if (stop < charCount)
              {
                command.Chars[stop].GetPDFSpaceMetrics(out BBPointF rightOutPoint, out float rightOutHeight);
                descend = rightOutPoint.X;
              }
              else
              {
                command.Last.GetPDFSpaceMetrics(out BBPointF rightOutPoint, out float rightOutHeight);

                descend = rightOutPoint.X + rightOutHeight;
              }

              left.GetPDFSpaceMetrics(out BBPointF leftOutPoint, out float leftOutHeight);

              var heightBottom = leftOutPoint.Y + (textOffsetHeight * -0.14999998f);
              var x = leftOutPoint.X;

              // Pen width and dash lengths scale with a twelfth of the command height, so lines
              // keep their proportion at any font size. For example, height 12 gives penHeight 1,
              // a 0.25 normal pen, a 1.0 bold pen and a squiggle amplitude of 2.
              var penHeight = height / 12f;
              pen.Width = baseWidth * penHeight; //case 9900 included penheight, otherwise it was a full pixel wide no matter what.

              var tsfOffset = 2f * penHeight;

              // Both ends go to screen space. The right point is raised by tsfOffset only so that
              // the y difference of the converted points gives the squiggle amplitude in screen
              // units.
              var leftPoint = pDocumentCanvas.PDFToScreen(new BBPointF(x, heightBottom));
              var rightPoint = pDocumentCanvas.PDFToScreen(new BBPointF(descend, heightBottom + tsfOffset));

              x = leftPoint.X;
              descend = rightPoint.X;
              heightBottom = leftPoint.Y;
              tsfOffset = System.Math.Abs(rightPoint.Y - leftPoint.Y);

              switch (displayAttributeItem.LineStyle)
              {
                // None draws nothing. Dot uses dashes and gaps of three pen heights each. Dash
                // uses six on and three off. Solid draws a plain line.
                case DisplayAttributeILineStyleEnu.None:
                  break;
                case DisplayAttributeILineStyleEnu.Solid:
                  pGraphics.DrawLine(pen, x, heightBottom, descend, heightBottom);
                  break;
                case DisplayAttributeILineStyleEnu.Dot:
                  pen.SetDashPattern(new[] { penHeight * 3, penHeight * 3 }, 0, 0);
                  pGraphics.DrawLine(pen, x, heightBottom, descend, heightBottom);
                  break;
                case DisplayAttributeILineStyleEnu.Dash:
                  pen.SetDashPattern(new[] { penHeight * 6, penHeight * 3 }, 0, 0);
                  pGraphics.DrawLine(pen, x, heightBottom, descend, heightBottom);
                  break;
                case DisplayAttributeILineStyleEnu.Squiggle:
                  pen.SetDashPattern(PDFDashStyle.Solid);

                  // The squiggle is a zigzag of segments tsfOffset wide and tall, alternating down
                  // and up until it passes the right end. With a zero amplitude the x position
                  // would never advance, so that case draws nothing.
                  if (tsfOffset > 0)
                  {
                    using (var graphicsPath = pGraphics.CreateGraphicsPath())
                    {
                      float drawing = x;
                      while (drawing < descend)
                      {
                        graphicsPath.AddLine(new BBPointF(drawing, heightBottom), new BBPointF(drawing + tsfOffset, heightBottom + tsfOffset));
                        drawing += tsfOffset; //we don't check directions because we can only clamp one end, so combined with the while check, 2 checks are all we need.
                        if (drawing > descend)
                        {
                          break;
                        }

                        graphicsPath.AddLine(new BBPointF(drawing, heightBottom + tsfOffset), new BBPointF(drawing + tsfOffset, heightBottom));
                        drawing += tsfOffset;
                      }

                      pGraphics.DrawPath(pen, graphicsPath);
                    }
                  }
                  break;
              }
            }

            // Each command that ends a line adds one extra flat position, matching the store's
            // indexing where a line end takes a slot.
            totalCharCount += command.Chars.Count;
            if (command.EndOfLine)
            {
              totalCharCount += 1;
            }

            command = command.Next;
          }
        }
      }
    }

    /// <summary>
    /// This function is called to activate any resources required for the input to function
    /// </summary>
    public override void Init()
    {
      //switch to single view mode
      foreach (var docviews in Redline.Core.DocumentViews)
      {
        // Every document view is switched to single-page layout before editing starts.
        if (docviews.PageLayout != PageLayoutEnum.SinglePage)
        {
          docviews.PageLayout = PageLayoutEnum.SinglePage;
        }
      }

      // Registration with the properties panel and the edit-text manager happens only when a page
      // is being edited after base initialisation.
      base.Init();
      if (m_oEditPage != null)
      {
        ((DockTabProperties)Redline.Core.DockTabs["Properties"]).EditPropertyPanel.RegisterEditText(this);
        Redline.Core.EditTextManager.RegisterEditor(this);
      }
    }

    /// <summary>
    /// This function is called to release all resources previously allocated by this class
    /// </summary>
    public override void Reset()
    {
      // The base reset runs first, then the page is finalized and the editor unregistered.
      // m_bIsResetting blocks re-entrant resets during that work and is cleared in finally even if
      // finalizing throws.
      base.Reset();

      if (m_oEditPage != null && !m_bIsResetting)
      {
        try
        {
          m_bIsResetting = true;

          // Skipped when FinalizePage is already running, so finalizing never nests through Reset.
          if (!_isFinalizing)
            FinalizePage();

          ((DockTabProperties)Redline.Core.DockTabs["Properties"]).EditPropertyPanel.UnRegisterEditText(this);
          Redline.Core.EditTextManager.UnregisterEditor(this);
        }
        finally
        {
          m_bIsResetting = false;
        }
      }
    }

    /// <summary>
    /// This function is called when the input has gotten focus
    /// </summary>
    public override void GotFocus()
    {
      Redline.Core.EditTextManager.SetFocus();
    }

    /// <summary>
    /// Progress ID passed to the page load calls; Documents_OnProgressPage ignores progress events
    /// carrying any other ID. It is static, so all EditText instances share it.
    /// </summary>
    private static readonly System.Int32 EDIT_ID = UniqueID.Get();

    /// <summary>
    /// Bold font for spelling suggestions, built lazily from the parent window's font on first use
    /// and shared by all instances.
    /// </summary>
    private static System.Drawing.Font BOLD_FONT;

    /// <summary>
    /// Page loaded for editing, or null when no edit session is active; most edit paths do nothing
    /// while it is null.
    /// </summary>
    private Page m_oEditPage;
    /// <summary>
    /// Per-instance ID drawn from the edit-text manager's counter and exposed as ITextEditor.ID.
    /// </summary>
    private uint m_iID;
    private DialogProgressViewModel m_oDialogProgress;

    /// <summary>
    /// Set by the progress dialog's cancel handler; LoadEditText checks it between steps so a
    /// cancelled load skips the rest.
    /// </summary>
    private bool m_bUserCancel;
    /// <summary>
    /// Records whether ConvertToRelativeTextPositions changed the page; a cancelled session then
    /// rebuilds the document.
    /// </summary>
    private bool m_bDidPositioningCleanse;

    private BBContextMenuStrip m_oContextMenuStrip;

    /// <summary>
    /// The load routine attached to the progress dialog, remembered so CleanUpProgress can detach
    /// exactly that handler.
    /// </summary>
    private DialogProgressViewModel.ProgressProcess m_oProgressTarget = null;
    /// <summary>
    /// Lock taken by InitNewPage, CancelPage, FinalizePage and ProcessEditText around changes to
    /// the edited page. C# locks are re-entrant on one thread, so nested calls among these do not
    /// deadlock.
    /// </summary>
    private readonly object m_oSyncRoot = new object();
    /// <summary>
    /// Formatting picked while nothing is selected, keyed by property. ApplyPropertyCache applies
    /// it to the next inserted character and empties it; most edit actions clear it first.
    /// </summary>
    private Dictionary<TextPropertyEnum, object> m_oPropertyCache;

    /// <summary>
    /// Misspelled words found by CheckSpelling, drawn by Paint and offered for correction in the
    /// context menu.
    /// </summary>
    private System.Collections.Generic.List<SpellChecker.PDFTextDataSpellingWord> m_oSpellingWords;
    private readonly IShowMessage _messageManager;
    /// <summary>
    /// True while FinalizePage runs. It suppresses page-switch and optional-content handling, and
    /// keeps Reset and CancelPage from acting on the page meanwhile.
    /// </summary>
    private bool _isFinalizing;
    /// <summary>
    /// True while Reset is finalizing; CancelPage leaves the page alone while it is set.
    /// </summary>
    private bool m_bIsResetting;
    /// <summary>
    /// PDF-space area touched by the last TSF InsertText; PostKeyPress invalidates only around it.
    /// </summary>
    private BBRectangleF m_oCachedInvalidRect = BBRectangleF.Empty;

    public EditText(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, String pKey, IShowMessage messageManager)
      : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
    {
      // A new editor starts with no page; a session begins in InitNewPage.
      m_oEditPage = null;

      // Post-increment gives each editor a distinct ID from the shared counter.
      m_iID = Mirilix.Framework.Support.EditTextManager.ID_COUNTER++;

      m_oPropertyCache = new Dictionary<TextPropertyEnum, object>();
      m_oSpellingWords = new System.Collections.Generic.List<SpellChecker.PDFTextDataSpellingWord>();
      _messageManager = messageManager;
      // The menu is built once here and reused for every right-click; per-word spelling items are
      // added and removed around each showing.
      BuildContextMenu();
    }

    //#TSF
    uint ITextEditor.ID { get { return m_iID; } }

    //#Security
    public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
    {
      // Editing is allowed only when the security flags permit editing; null flags deny it.
      return pDocSecurityFlags?.CanEdit ?? false;
    }

    /// <summary>
    /// Builds the fixed menu in this order: Cut, Copy, Paste, Delete, a separator, Select All,
    /// Deselect All, a separator, Properties. ShowContextMenu enables items by index (0 to 3, 5, 6
    /// and 8), so this order and those indexes must change together.
    /// </summary>
    private void BuildContextMenu()
    {
      m_oContextMenuStrip = new BBContextMenuStrip();
      m_oContextMenuStrip.Items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCut, "Cut", OnCut));
      m_oContextMenuStrip.Items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCopy, "Copy", OnCopy));
      m_oContextMenuStrip.Items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrPaste, "Paste", OnPaste));
      m_oContextMenuStrip.Items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrDelete, "Delete", OnDelete));
      m_oContextMenuStrip.Items.Add(new NorraReltripSeparator());
      m_oContextMenuStrip.Items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureSelectAll, null, OnSelectAll));
      m_oContextMenuStrip.Items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrDeselectAll, null, OnDeselectAll));
      m_oContextMenuStrip.Items.Add(new NorraReltripSeparator());
      m_oContextMenuStrip.Items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrEditFieldProperties, "DocumentProperties", OnProperties));
      // On close, the spelling items inserted at the top are removed again.
      m_oContextMenuStrip.Closed += m_oContextMenuStrip_Closed;
    }

    private void OnCut(System.Object pSender, System.EventArgs e)
    {
      DoCut();
    }

    private void OnCopy(System.Object pSender, System.EventArgs e)
    {
      // Copies the current text selection through the clipboard manager with the same flag set Cut
      // uses.
      Revu.Application.ClipboardManager.CopyItem(false, true, false, false, false, false);
    }

    private void OnPaste(System.Object pSender, System.EventArgs e)
    {
      DoPaste();
    }

    private void OnDelete(System.Object pSender, System.EventArgs e)
    {
      DoDelete();
    }

    private void OnSelectAll(System.Object pSender, System.EventArgs e)
    {
      SelectAllText();
    }

    private void OnDeselectAll(System.Object pSender, System.EventArgs e)
    {
      DeselectAllText(true);
    }

    private void OnProperties(System.Object pSender, System.EventArgs e)
    {
      // Opens the Properties dock tab when that tab exists.
      DockTab oTab = Redline.Core.DockTabs["Properties"];
      if (oTab != null)
        oTab.ShowTab();
    }

    /// <summary>
    /// Enables the fixed items from clipboard and copy permissions. Then, for each misspelled word
    /// containing the cursor node, it inserts bold suggestions, a separator, an add-to-dictionary
    /// item and another separator at the top. The number of inserted items is stored in the menu's
    /// Tag so the close handler can remove them.
    /// </summary>
    public override void ShowContextMenu(System.Windows.Forms.MouseEventArgs e)
    {
      Boolean oIsTextSelected = Redline.Core.TextManager.IsTextSelected();
      Boolean oCanPaste = this.CanPaste;

      Boolean oIsAnnotationCopyAllowed, oIsTextCopyAllowed, oIsFormFieldCopyAllowed;
      Revu.Application.ClipboardManager.CanCopyItem(
        out oIsAnnotationCopyAllowed, out oIsTextCopyAllowed, out oIsFormFieldCopyAllowed);

      m_oContextMenuStrip.Items[0].Enabled = oIsTextCopyAllowed;
      m_oContextMenuStrip.Items[1].Enabled = oIsAnnotationCopyAllowed;
      m_oContextMenuStrip.Items[2].Enabled = oCanPaste;
      m_oContextMenuStrip.Items[3].Enabled = oIsFormFieldCopyAllowed;

      m_oContextMenuStrip.Items[5].Enabled = true; // Select all always enabled
      m_oContextMenuStrip.Items[6].Enabled = true; // Deselect all always enabled

      m_oContextMenuStrip.Items[8].Enabled = true; // Properties always enabled

      // Counts items inserted above the fixed ones; it stays 0 when no misspelled word contains
      // the cursor.
      Int32 iSpellingWordItems = 0;
      if (m_oSpellingWords.Count > 0)
      {
        if (BOLD_FONT == null)
        {
          BOLD_FONT = new System.Drawing.Font(((System.Windows.Forms.Control)Redline.Core.ParentWindow).Font, System.Drawing.FontStyle.Bold);
        }

        foreach (SpellChecker.PDFTextDataSpellingWord oWord in m_oSpellingWords)
        {
          if (oWord.Contains(m_oCursorNode))
          {
            // Suggestions come from the shared spell checker; each suggestion item keeps the word
            // in its Tag so the click handler knows what to replace.
            String[] oSuggestions = Redline.Core.SpellManager.Checker.GetSuggestions(oWord.Word);
            if (oSuggestions != null &&
                oSuggestions.Length > 0)
            {
              for (Int32 i = 0; i < oSuggestions.Length; ++i)
              {
                ToolStripMenuItem oItem = new ToolStripMenuItem(oSuggestions[i]);
                oItem.Font = BOLD_FONT;
                oItem.Tag = oWord;
                oItem.Click += new System.EventHandler(spellingWordItem_Click);
                m_oContextMenuStrip.Items.Insert(i, oItem);
              }
            }

            // Example: three suggestions fill indexes 0 to 2. The separator lands at 3, the add
            // item at 4 and the closing separator at 5, leaving the counter at 6.
            iSpellingWordItems = oSuggestions != null ? oSuggestions.Length : 0;
            m_oContextMenuStrip.Items.Insert(iSpellingWordItems++, new ToolStripSeparator());

            ToolStripMenuItem oAdd = new ToolStripMenuItem(System.String.Format(CoreLoc.Translated.StrAddToDictionary, oWord.Word));
            oAdd.Tag = oWord;
            oAdd.Click += new System.EventHandler(addToDictItem_Click);

            m_oContextMenuStrip.Items.Insert(iSpellingWordItems++, oAdd);
            m_oContextMenuStrip.Items.Insert(iSpellingWordItems++, new ToolStripSeparator());
          }
        }
      }

      m_oContextMenuStrip.Tag = iSpellingWordItems; //Used to remove items later

      // The mouse location is relative to the canvas, so it is converted to screen coordinates for
      // Show.
      System.Drawing.Point oPoint = this.ActiveDocumentCanvas.PointToScreen(e.Location);
      m_oContextMenuStrip.Show(oPoint);
    }



    #region Text Properties

    /// <summary>
    /// Replaces a misspelled word with the clicked suggestion. Each suggestion character is
    /// inserted at the word's begin node, then the original characters from begin up to the end
    /// node are deleted. The word leaves the list and the cursor moves to the old end node. If not
    /// even one character could be inserted, the word is left as it is. The view is refreshed in
    /// every case.
    /// </summary>
    private void spellingWordItem_Click(System.Object sender, System.EventArgs e)
    {
      PDFTextData oTextData = m_oEditPage.TextData;
      if (oTextData != null)
      {
        // Any selection is cleared first so the inserted characters are not treated as part of
        // one.
        DeselectAllText(false);

        ToolStripMenuItem oItem = sender as ToolStripMenuItem;
        SpellChecker.PDFTextDataSpellingWord oWord = oItem.Tag as SpellChecker.PDFTextDataSpellingWord;
        Boolean bInserted = false;
        BBRectangleF oInvalidRectPDF;

        String sPerferedText = oItem.Text;
        for (Int32 i = 0; i < sPerferedText.Length; ++i)
        {
          Char c = sPerferedText[i];
          if (oTextData.InsertCharacter(oWord.Begin, c, false, false, null, false, out oInvalidRectPDF) == null)
          {
            break;
          }

          bInserted = true;
        }

        if (bInserted)
        {
          PDFTextChar oNewEnd = oWord.End;

          PDFTextChar oCurrent = oWord.Begin;
          while (oCurrent != oWord.End)
          {
            oTextData.DeleteCharacter(oCurrent, true, out oInvalidRectPDF);

            oCurrent = oCurrent.Next;
          }

          m_oSpellingWords.Remove(oWord);

          UpdateCursor(oNewEnd, m_bCursorIsAfterCharacter);
        }

      }

      ((IRefreshView)Redline.Core).DoViewRefresh(m_oEditPage?.Document, GraphicsUtil.RefreshFlags.None);
    }

    /// <summary>
    /// Adds the word to the checker's custom dictionary and drops its squiggle from the list
    /// without re-running the full check.
    /// </summary>
    private void addToDictItem_Click(System.Object sender, System.EventArgs e)
    {
      ToolStripMenuItem oItem = sender as ToolStripMenuItem;
      SpellChecker.PDFTextDataSpellingWord oWord = oItem.Tag as SpellChecker.PDFTextDataSpellingWord;

      Redline.Core.SpellManager.Checker.AddCustomWord(oWord.Word);

      m_oSpellingWords.Remove(oWord);

      ((IRefreshView)Redline.Core).DoViewRefresh(m_oEditPage?.Document, GraphicsUtil.RefreshFlags.None);
    }

    /// <summary>
    /// Removes the counted items from the top, where they were inserted; each RemoveAt(0) shifts
    /// the next one into position 0.
    /// </summary>
    private void m_oContextMenuStrip_Closed(System.Object sender, ToolStripDropDownClosedEventArgs e)
    {
      Int32 iRemoveThis = (Int32)m_oContextMenuStrip.Tag;
      for (Int32 i = 0; i < iRemoveThis; ++i)
      {
        m_oContextMenuStrip.Items.RemoveAt(0);
      }
    }

    /// <summary>
    /// Cuts, clears any remaining selection and the anchor, and invalidates the canvas only when
    /// ForceCursorVisible returns false.
    /// </summary>
    public void DoCut()
    {
      Cut();
      DeselectAllText(false);
      m_oSelectionStartNode = null;

      if (!this.ForceCursorVisible())
      {
        this.ActiveDocumentCanvas.Invalidate();
      }
    }

    public Boolean CanPaste
    {
      // Enables the context menu's Paste item when the clipboard holds plain text.
      get { return System.Windows.Forms.Clipboard.ContainsText(System.Windows.Forms.TextDataFormat.Text); }
    }

    /// <summary>
    /// Same cleanup as DoCut after pasting; always reports true whether or not anything was
    /// inserted.
    /// </summary>
    public Boolean DoPaste()
    {
      Paste();
      DeselectAllText(false);
      m_oSelectionStartNode = null;

      if (!this.ForceCursorVisible())
      {
        this.ActiveDocumentCanvas.Invalidate();
      }

      return true;
    }

    /// <summary>
    /// Deletes the selection if there is one, then clears selection state and repaints as DoCut
    /// does.
    /// </summary>
    public void DoDelete()
    {
      if (Redline.Core.TextManager.IsTextSelected())
      {
        DeleteSelection();
      }

      DeselectAllText(false);
      m_oSelectionStartNode = null;

      if (!ForceCursorVisible())
      {
        ActiveDocumentCanvas.Invalidate();
      }
    }



    #endregion

    public override bool OnBeforeCheckClosingDocuments()
    {
      // Before documents close, the edits are committed or rolled back and the default tool is
      // restored.
      this.FinalizePage();

      this.InputManager.SetDefaultInteraction();

      return true;
    }

    public override void OnBeforeDocumentContextPageSwitch(DocumentContext pDocumentContext)
    {
      // Any page switch ends the edit session first, because its state belongs to one page.
      this.FinalizePage();
    }

    public override void OnBeforeDocumentContextSwitch(DocumentContext pDocumentContextOld, DocumentContext pDocumentContextNew)
    {
      // A document switch ends the session and restores the default tool without a reset.
      this.FinalizePage();

      this.InputManager.SetDefaultInteraction(false);
    }

    protected override bool SupportTextBoxSelection
    {
      get { return false; }
    }

    protected override bool AllowBaseKeyDown
    {
      get { return false; }
    }

    public Page EditPage
    {
      get { return this.m_oEditPage; }
    }

    public Dictionary<TextPropertyEnum, object> PropertyCache
    {
      get { return m_oPropertyCache; }
    }

    /// <summary>
    /// Starts an edit session on the context's active page. It protects the page, runs LoadEditText
    /// under a progress dialog, and abandons the session when the load was cancelled or left no
    /// editable text. On success it places the cursor, resets selection state, spell-checks,
    /// refreshes the document and starts the cursor blink timer. A null context only clears the
    /// edited page.
    /// </summary>
    protected override void InitNewPage(DocumentContext pDocumentContext)
    {
      m_oCursorSmart = null;
      m_bSmartSelectionProcessing = false;
      m_oPropertyCache.Clear();

      if (pDocumentContext != null)
      {
        //Critical to check in case it has been switched out from under us
        if (pDocumentContext != this.ActiveDocumentCanvas.DocumentContext)
        {
          return;
        }

        lock (m_oSyncRoot)
        {
          pDocumentContext.ActiveAnnotation = null;
          m_oEditPage = pDocumentContext.ActivePage;

          if (m_oEditPage != null)
          {
            // CIQ 170933 - Protect the page before showing progress
            // in case the load takes a bit and the check refreshes
            // likely don't need the skip marking check here but throw it in for good measure.
            Redline.Core.PageManager.ProtectTextPage(m_oEditPage);

            // RunProgressTask runs the load with the dialog shown; the handlers are detached right
            // afterwards, whatever the result.
            BuildProgressDialog(LoadEditText);

            DialogProgressViewModel oProgress = m_oDialogProgress;
            oProgress.Message = CoreLoc.Translated.StrInitializing;
            var result = oProgress.RunProgressTask(false);

            CleanUpProgress(oProgress);
            oProgress = null;

            // CancelPage and FinalizePage both set m_oEditPage to null, so it is checked again
            // before use.
            if (m_oEditPage == null)
            {
              return;
            }

            PDFTextData oTextData = m_oEditPage.TextData;
            // Abandoning unloads the text and restores the default tool without a reset, leaving
            // no page to edit.
            if (result == BBDialogResult.Cancel || oTextData == null || oTextData.Mode == PDFTextData.TextDataModeEnum.None)
            {
              m_oEditPage.UnloadText();
              this.InputManager.SetDefaultInteraction(false);
              m_oEditPage = null;
              return;
            }

            //Place cursor for the first time
            LoadCursorPosition(pDocumentContext);
          }

          m_bPhantomSelectionStart = false;
          m_fCachedUpDownPosition = -1;

          if (this.IsCursorSupported)
          {
            m_bCursorToggle = true;
          }

          // Words from a previous session point at characters of unloaded text, so the list is
          // emptied before the first check.
          m_oSpellingWords.Clear();
          CheckSpelling(null);
        }

        Redline.Core.RefreshDocument(pDocumentContext.Document, false);

        if (this.IsCursorSupported)
        {
          this.m_oCursorTimer.Start();
        }
      }
      else
      {
        m_oEditPage = null;
      }
    }

    /// <summary>
    /// After the base settles a refresh, the Properties tab redraws to show the formatting at the
    /// cursor.
    /// </summary>
    protected override void OnRefreshSettler()
    {
      base.OnRefreshSettler();

      var oDockTabProperties = Redline.Core.DockTabs["Properties"] as DockTabProperties;
      oDockTabProperties.RefreshDisplay();
    }

    /// <summary>
    /// Moves the cursor through the base class, then tells the text store about the selection
    /// change unless TSF itself made the move. The Properties tab and display refresh only when the
    /// cursor may have entered another text command. That is judged by comparing the commands of
    /// the characters before the old and new cursor. A spelling check follows when asked.
    /// </summary>
    protected override void UpdateCursor(PDFTextChar pNewCursor, Boolean pIsPhantom, Boolean pSpellCheck, Boolean pIsFromTSF)
    {
      Boolean bCareAboutLayerU = true;
      if (m_oCursorNode != null && pNewCursor != null)
      {
        PDFTextChar oPreviousCurrentCursorNode = m_oCursorNode.Previous;
        PDFTextChar oPreviousNewCursor = pNewCursor.Previous;

        if (oPreviousCurrentCursorNode != null && oPreviousNewCursor != null)
        {
          // Example: moving within one command keeps the same preceding command, so the panel
          // refresh is skipped.
          if (oPreviousCurrentCursorNode.TextCommand == oPreviousNewCursor.TextCommand)
          {
            bCareAboutLayerU = false;
          }
        }
      }

      base.UpdateCursor(pNewCursor, pIsPhantom, pSpellCheck, pIsFromTSF);
      if (!pIsFromTSF)
      {
        Redline.Core.EditTextManager.TextStore.DoSelectionChange();
      }

      if (bCareAboutLayerU)
      {
        DockTabProperties oProperties = Redline.Core.DockTabs["Properties"] as DockTabProperties;
        oProperties.RefreshDisplay();

        Redline.Core.RefreshDisplay();
      }

      if (pSpellCheck)
      {
        CheckSpelling(null);
      }
    }

    #region Progress

    /// <summary>
    /// Creates a 0 to 100 progress dialog with cancel support, wires the load routine and cancel
    /// handler, and subscribes to document progress events; CleanUpProgress undoes each
    /// subscription. It also resets the cancel and cleanse flags for the new load.
    /// </summary>
    private void BuildProgressDialog(DialogProgressViewModel.ProgressProcess pTarget)
    {
      m_oProgressTarget = pTarget;

      m_bUserCancel = false;
      m_bDidPositioningCleanse = false;
      m_oDialogProgress = new DialogProgressViewModel("", true, 0d, 100d);
      m_oDialogProgress.OnProgressProcess += m_oProgressTarget;
      m_oDialogProgress.OnProgressCancel += this.m_oDialogProgress_OnProgressCancel;
      Redline.Core.Documents.OnProgressLoad += this.Documents_OnProgressPage;
    }

    /// <summary>
    /// Unloads the page text and ends the session without committing, unless a reset or finalize is
    /// in progress, which handle the page themselves. With pReset true the default tool is restored
    /// afterwards.
    /// </summary>
    private void CancelPage(Boolean pReset)
    {
      Boolean bInvalidate = false;
      lock (m_oSyncRoot)
      {
        if (m_oEditPage != null &&
            !m_bIsResetting &&
            !_isFinalizing)
        {
          m_oPropertyCache.Clear();
          m_oEditPage.UnloadText();
          m_oEditPage = null;
          bInvalidate = true;
        }
      }

      if (bInvalidate)
      {
        Redline.Core.RefreshDocument(m_oEditPage?.Document, false);
      }

      if (pReset)
      {
        this.InputManager.SetDefaultInteraction(false);
      }
    }

    /// <summary>
    /// Ends the edit session. If the page text never finished loading, the load is aborted, the
    /// session cancelled, the transaction rolled back, and the document rebuilt when positions were
    /// already converted. Otherwise ProcessEditText commits or discards the edits and the document
    /// is refreshed outside the lock. _isFinalizing covers the whole call.
    /// </summary>
    private void FinalizePage()
    {
      try
      {
        Boolean bRefresh = false;
        lock (m_oSyncRoot)
        {
          _isFinalizing = true;

          // A null or disposed page skips straight to clearing the page and unregistering.
          if (m_oEditPage != null && !m_oEditPage.Disposed)
          {
            m_oPropertyCache.Clear();

            if (!m_oEditPage.TextLoaded)
            {
              m_oEditPage.AbortLoadText();
              CancelPage(false);

              Redline.Core.EditTextManager.UnregisterEditor(this);

              var doc = m_oEditPage.Document;
              doc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
              if (m_bDidPositioningCleanse)
              {
                doc.Rebuild();
              }

              // The early return still passes through the finally block, so _isFinalizing is
              // cleared.
              return;
            }
            else
            {
              this.ProcessEditText();
              bRefresh = true;
            }
          }
          m_oEditPage = null;

          Redline.Core.EditTextManager.UnregisterEditor(this);
        }

        if (bRefresh)
        {
          Redline.Core.RefreshDocument();
        }
      }
      finally
      {
        _isFinalizing = false;
      }
    }

    /// <summary>
    /// Records the cancel and tells the page to stop loading; LoadEditText checks the flag before
    /// each later step.
    /// </summary>
    private void m_oDialogProgress_OnProgressCancel(DialogProgressViewModel pDialogProgress)
    {
      m_bUserCancel = true;
      m_oEditPage.AbortLoadText();
    }

    private void CleanUpProgress(DialogProgressViewModel pDialogProgress)
    {
      if (pDialogProgress != null)
      {
        // Only the handler recorded by BuildProgressDialog is detached, and the record is then
        // cleared.
        if (m_oProgressTarget != null)
        {
          pDialogProgress.OnProgressProcess -= m_oProgressTarget;
        }

        pDialogProgress.OnProgressCancel -= this.m_oDialogProgress_OnProgressCancel;
        Redline.Core.Documents.OnProgressLoad -= this.Documents_OnProgressPage;
      }

      m_oProgressTarget = null;
    }

    private void Documents_OnProgressPage(Page pPage, Single pProgress, Int32 pProgressID)
    {
      // Progress reaches the dialog only for this tool's ID, and only until the user cancels.
      if (pProgressID == EDIT_ID && !m_bUserCancel && m_oDialogProgress != null)
      {
        m_oDialogProgress.Progress = pProgress;
      }
    }

    /// <summary>
    /// Runs under the progress dialog. It opens a page-rebuild transaction named for text editing
    /// at the current page position, converts the page's text to relative positions, then begins
    /// text editing. Each later step is skipped once the user cancels. ProcessEditText ends this
    /// transaction, or FinalizePage cancels it.
    /// </summary>
    private void LoadEditText(DialogProgressViewModel pDialogProgress)
    {
      if (m_oEditPage != null)
      {
        DocumentContext oDocumentContext = this.ActiveDocumentCanvas.DocumentContext;
        m_oEditPage.Document.TransactionStart(CoreLoc.Translated.StrEditText, DocTransRebuildEnum.page, oDocumentContext != null ? oDocumentContext.GetPagePosition() : null);

        if (!m_bUserCancel)
        {
          DoConvertToRelativeTextPositions();
        }

        if (!m_bUserCancel)
        {
          m_oEditPage.BeginEditText(EDIT_ID);
        }
      }
    }

    private void DoConvertToRelativeTextPositions()
    {
      if (m_oEditPage != null)
      {
        // The return value records whether positions were changed, which decides later whether a
        // cancelled session rebuilds the document.
        m_bDidPositioningCleanse = m_oEditPage.ConvertToRelativeTextPositions(EDIT_ID);
      }
    }

    /// <summary>
    /// Commits the session. An unchanged page just unloads its text, and a dirty one is applied
    /// through ApplyEditText. The finally block ends the transaction only when applying succeeded;
    /// otherwise it cancels the transaction and rebuilds, which also happens for an unchanged page.
    /// The document's dirty state is updated either way.
    /// </summary>
    private void ProcessEditText()
    {
      Boolean bApplied = false;
      lock (m_oSyncRoot)
      {
        try
        {
          if (m_oEditPage == null)
          {
            return;
          }

          if (!m_oEditPage.TextData.Dirty)
          {
            m_oEditPage.UnloadText();
            return;
          }

          bApplied = ApplyEditText(m_oEditPage);
        }
        finally
        {
          var doc = m_oEditPage.Document;
          if (bApplied)
          {
            doc.TransactionEnd();
          }
          else
          {
            doc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
            doc.Rebuild();
          }

          doc.DoDirtyUpdate(true);
        }
      }
    }

    /// <summary>
    /// Ends text editing on the page and records an analytics event. Any exception is reported,
    /// shown to the user and turned into false, so the caller rolls the transaction back.
    /// </summary>
    private Boolean ApplyEditText(Page pPage)
    {
      try
      {
        pPage.EndEditText(EDIT_ID);
        _analytics.EventTrack(AnalyticsCategory.Editing, "EditText");
        return true;
      }
      catch (Exception ex)
      {
        PDFUtil.Report.Err(ex);
        _messageManager.DoErrorMessage(ex.Message);
        return false;
      }
    }

    public override void OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
    {
      // Dropped while _isFinalizing is set, so no new base handling starts in the middle of ending
      // the session.
      if (_isFinalizing)
        return;

      base.OnDocumentContextPageSwitch(pDocumentContext);
    }

    public override void OnOptionalContentBeforeChanged(PDF.Document pDocument)
    {
      // Ignored for the same reason while finalizing.
      if (_isFinalizing)
        return;

      base.OnOptionalContentBeforeChanged(pDocument);
    }

    /// <summary>
    /// Cuts only when text is selected and the copy succeeds: pending formatting is dropped and the
    /// selection deleted. Returns false otherwise, leaving the text unchanged.
    /// </summary>
    protected override Boolean Cut()
    {
      if (Redline.Core.TextManager.IsTextSelected() && Revu.Application.ClipboardManager.CopyItem(false, true, false, false, false, false))
      {
        m_oPropertyCache.Clear();
        this.DeleteSelection();
        return true;
      }

      return false;
    }

    protected override Boolean SupportPaste
    {
      get { return true; }
    }

    /// <summary>
    /// Inserts Unicode clipboard text at the cursor. An empty text or a cursor on a temporary space
    /// first gets one character inserted on its own to anchor the rest. With the cursor after its
    /// character, the buffer is inserted from its end, and CR becomes a line return; otherwise
    /// characters are inserted in order at the cursor node. A selection still present afterwards is
    /// deleted. Returns false if any insert fails.
    /// </summary>
    protected override Boolean Paste()
    {
      if (m_oEditPage != null && m_oCursorNode != null && System.Windows.Forms.Clipboard.ContainsText(System.Windows.Forms.TextDataFormat.UnicodeText))
      {
        m_oPropertyCache.Clear();
        var sBuffer = System.Windows.Forms.Clipboard.GetText(System.Windows.Forms.TextDataFormat.UnicodeText);
        if (sBuffer != null && sBuffer.Length > 0)
        {
          //This will be communicated thru the tsf after the first enter keys, but it's a fine substitute for what should get stored, exported etc..
          sBuffer = sBuffer.Replace("\r\n", "\r");
          // Tabs are stripped one at a time. Example: "a\tb\r\nc" becomes "ab\rc" after both
          // steps.
          var iLocation = sBuffer.IndexOf('\t');

          while (iLocation >= 0)
          {
            sBuffer = sBuffer.Remove(iLocation, 1);
            iLocation = sBuffer.IndexOf('\t');
          }

          //Hard coding this is bad, but we are connecting to the PDFTextData directly, which means 
          //we are bypassing UpdateText, which means there is no outback return, which means we need to 
          //load the space char by hand. It needs to be this way because an endreturn can be at end of doc
          //which means Adding a Space at the Current Cursor Position would put the space on the wrong line.
          //The next time this problem pops up, an Insert(char, TextChar, bool) would fix this.
          if ((m_oCursorNode == null && m_oEditPage.TextData.First == null) || (m_oCursorNode != null && m_oCursorNode.IsTemporarySpaceCharacter))
          {
            BBRectangleF oInvalidRect;
            // After this insert the first buffer character is consumed and the cursor sits after
            // it, so the after-cursor branch below handles the rest.
            PDFTextChar oCursor = m_oEditPage.TextData.InsertCharacter(m_oCursorNode, sBuffer[0], false, out oInvalidRect);
            if (oCursor == null)
            {
              return false;
            }

            m_oCursorNode = oCursor;
            m_bCursorIsAfterCharacter = true;
            sBuffer = sBuffer.Substring(1);
          }

          //you want to use the number of iterations more than once, using the var means we recount the length each time instead.
          var bufferLength = sBuffer.Length;

          PDFTextChar prev = null;
          PDFTextChar last = null;

          //if the selection begins after a return, it'll get to the char before the return
          //it's the i + 1 index.
          if (m_oCursorNode != null && m_bCursorIsAfterCharacter)
          {
            // Each CR inserts a line return at the most recently inserted character, which follows
            // it in the buffer; a CR at the very end of the buffer has no such character yet and
            // adds nothing. Example: "ab\rc" inserts 'c', adds a line return at 'c', then inserts
            // 'b' and 'a'.
            for (var i = bufferLength - 1; i >= 0; --i)
            {
              if (sBuffer[i] == '\r')//we're not going to directly use the lr const yet, since it is -3 instead of 13 at the moment, this is 13 + reverse.
              {
                if (prev != null)
                {
                  m_oEditPage.TextData.InsertLineReturn(prev, m_bCursorIsAfterCharacter);
                }
              }
              else//these all have dates with the place cursor after char, and the big researching showed that the cursor moves while the char sits in place.
                  //which means we don't need the after char place cursor that would normally happen if we had processed the char locations right.
              {
                BBRectangleF oInvalidRect;
                var insertedChar = prev = m_oEditPage.TextData.InsertCharacter(m_oCursorNode, sBuffer[i], true, out oInvalidRect);
                if (insertedChar == null)
                {
                  return false;
                }

                // Only the buffer's final character, when it is not a CR, is marked as ending a
                // line and remembered as the new cursor.
                if (i == bufferLength - 1)
                {
                  insertedChar.SpecialType = PDFTextChar.SpecialCharTypeEnu.EndOfLine;
                  last = insertedChar;
                }
              }
            }

            m_oCursorNode = last; //prev is like 'pos' of the loop, we don't want that.
          }
          else
          {
            //Code above before 7/30/20 skips the skip if you are in insert mode but past the last char.
            //if we are past the last char and the loop uses the before state, the a is inserted before the return, which retains it's position
            //which means the previous use of enter moved one or more letters to it's position, which is eh... as it should have been.
            //so if we are at the end, we can just let the 'is after' ignore applied.
            for (var i = 0; i < bufferLength; ++i)
            {
              BBRectangleF oInvalidRect;
              PDFTextChar oCursor = m_oEditPage.TextData.InsertCharacter(m_oCursorNode, sBuffer[i], false, out oInvalidRect);
              if (oCursor == null)
              {
                return false;
              }

              // In this branch the cursor node is kept, so the characters gather at it; it is only
              // set when there was none.
              if (m_oCursorNode == null)
              {
                m_oCursorNode = oCursor;
              }
            }
          }

          // Deleting the selection after inserting means the pasted text takes the selection's
          // place.
          if (Redline.Core.TextManager.IsTextSelected())
          {
            DeleteSelection();
          }

          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Types one character at the cursor, using a font picked while nothing was selected, which is
    /// consumed here. In overwrite mode it also deletes the replaced character, then deletes any
    /// selection and applies remaining pending formatting to the new character. It moves the cursor
    /// and re-checks spelling with the cursor node skipped. pInvalidRectPDF collects every affected
    /// area; the result is always true.
    /// </summary>
    protected override Boolean GenericKey(Char pChar, out Boolean pModeSwitched, out BBRectangleF pInvalidRectPDF)
    {
      pModeSwitched = false;
      pInvalidRectPDF = BBRectangleF.Empty;

      if (m_oEditPage != null && m_oCursorNode != null)
      {
        AFontItem oOverrideFontItem = null;
        Object oActiveFontItem = null;
        // The font entry is removed before inserting, so it affects only this character and later
        // characters revert to the default.
        if (m_oPropertyCache.TryGetValue(TextPropertyEnum.Font, out oActiveFontItem))
        {
          oOverrideFontItem = oActiveFontItem as AFontItem;
          m_oPropertyCache.Remove(TextPropertyEnum.Font);
        }


        BBRectangleF oNewInvalidRectPDF;
        PDFTextChar oCursor = m_oEditPage.TextData.InsertCharacter(m_oCursorNode, pChar, m_bCursorIsAfterCharacter, oOverrideFontItem, out oNewInvalidRectPDF);
        if (pInvalidRectPDF.IsEmpty)
        {
          pInvalidRectPDF = oNewInvalidRectPDF;
        }
        else
        {
          pInvalidRectPDF = GraphicUtil.FindBoundingBoxRectangles(new BBRectangleF[] { pInvalidRectPDF, oNewInvalidRectPDF });
        }

        // Overwrite mode removes the character after the new one. If the cursor was after its
        // character, it first steps onto the next character, and the old cursor area, grown by 5
        // units, joins the repaint rectangle.
        if (!InsertMode)
        {
          if (m_oCursorNode != null)
          {
            PDFTextChar oNextChar = m_oCursorNode.Next;
            Boolean oNextCharIsPhantom = m_oCursorNode.IsPhantomSpace;

            if (oNextChar != null && (!m_bCursorIsAfterCharacter || oNextCharIsPhantom)) //Case #9141 - Overwrite past end where there is new text does not delete properly.
            {
              // The original after flag is kept because the cursor may move just below.
              Boolean bIsOnLeft = m_bCursorIsAfterCharacter;

              if (m_bCursorIsAfterCharacter)
              {
                BBPointF[] oOldCursorPDF = m_oCursorNode.GetCursor(true);

                UpdateCursor(oNextChar, false, false, false);
                oNextChar = m_oCursorNode.Next;

                oNewInvalidRectPDF = GraphicUtil.FindBoundingBoxPoints(oOldCursorPDF);
                oNewInvalidRectPDF.Inflate(5, 5);
                if (pInvalidRectPDF.IsEmpty)
                {
                  pInvalidRectPDF = oNewInvalidRectPDF;
                }
                else
                {
                  pInvalidRectPDF = GraphicUtil.FindBoundingBoxRectangles(new BBRectangleF[] { pInvalidRectPDF, oNewInvalidRectPDF });
                }
              }

              if (oNextChar != null)
              {
                if (!m_oEditPage.TextData.DeleteCharacter(m_oCursorNode, out oNewInvalidRectPDF))
                {
                  return true;
                }
                if (pInvalidRectPDF.IsEmpty)
                {
                  pInvalidRectPDF = oNewInvalidRectPDF;
                }
                else
                {
                  pInvalidRectPDF = GraphicUtil.FindBoundingBoxRectangles(new BBRectangleF[] { pInvalidRectPDF, oNewInvalidRectPDF });
                }

                // When the cursor was before its character and the next character allows a cursor
                // after its predecessor, the cursor steps back to sit after the previous
                // character; otherwise it moves onto the next character.
                if (!bIsOnLeft && oNextChar.Previous != null && oNextChar.AllowsCursorToBeAfter)
                {
                  m_oCursorNode = m_oCursorNode.Previous;
                  m_bCursorIsAfterCharacter = true;
                }
                else
                {
                  UpdateCursor(oNextChar, m_bCursorIsAfterCharacter, false, false);
                }
              }
            }
          }
        }

        // Typing over a selection replaces it; a refused deletion returns true with the new
        // character already inserted.
        if (Redline.Core.TextManager.IsTextSelected())
        {
          m_oPropertyCache.Clear();
          PDFTextChar oFirst;
          if (!DeleteSelection(out oFirst, out oNewInvalidRectPDF))
          {
            return true;
          }

          if (pInvalidRectPDF.IsEmpty)
          {
            pInvalidRectPDF = oNewInvalidRectPDF;
          }
          else
          {
            pInvalidRectPDF = GraphicUtil.FindBoundingBoxRectangles(new BBRectangleF[] { pInvalidRectPDF, oNewInvalidRectPDF });
          }
        }

        // A failed insert still ran the overwrite and selection handling above before returning.
        if (oCursor == null)
        {
          return true;
        }

        if (m_oCursorNode == null)
        {
          m_oCursorNode = oCursor;
        }

        this.ApplyPropertyCache(oCursor);

        // When the cursor sits after a character and the new character is not the cursor node, the
        // cursor moves one step right to follow it; otherwise only a deferred refresh starts.
        if (m_bCursorIsAfterCharacter && m_oCursorNode.Next != null && oCursor != m_oCursorNode)
        {
          UpdateCursor(m_oCursorNode.Next, m_bCursorIsAfterCharacter, false, false);
        }
        else
        {
          StartViewRefreshSettler();
        }

        CheckSpelling(m_oCursorNode);
      }

      return true;
    }

    /// <summary>
    /// Forward delete. A selection is deleted as a whole. Otherwise, with the cursor after a
    /// character whose command holds a line return, only that line return is removed and no
    /// character is deleted. In every other case the character at the cursor is deleted and the
    /// cursor moved. After a line-return removal the returned rectangle stays empty.
    /// </summary>
    protected override Boolean DeleteKey(out BBRectangleF pInvalidRectPDF)
    {
      pInvalidRectPDF = BBRectangleF.Empty;

      if (m_oEditPage != null && m_oCursorNode != null)
      {
        m_oPropertyCache.Clear();

        BBRectangleF oNewInvalidRectPDF;
        Boolean bUpdateRect = true;

        if (Redline.Core.TextManager.IsTextSelected())
        {
          PDFTextChar oFirst;
          DeleteSelection(out oFirst, out pInvalidRectPDF);
        }
        else
        {
          Boolean bEOL = false;
          if (m_bCursorIsAfterCharacter)
          {
            PDFTextCommandEdit oCommandEdit = m_oCursorNode.TextCommand as PDFTextCommandEdit;

            if (oCommandEdit != null && oCommandEdit.ContainsLineReturn)
            {
              bEOL = true;

              m_bCursorIsAfterCharacter = false;
              m_oEditPage.TextData.SetDirtyFlag();
              oCommandEdit.DeleteLineReturn(true);

              bUpdateRect = false;
            }
            // The cursor moves to the next character; after a line-return removal the after flag
            // is false, so it lands before that character.
            UpdateCursor(m_oCursorNode.Next, m_bCursorIsAfterCharacter);
          }

          if (m_oCursorNode != null && bEOL == false)
          {
            if (m_oEditPage.TextData.DeleteCharacter(m_oCursorNode, out oNewInvalidRectPDF))
            {
              if (pInvalidRectPDF.IsEmpty)
              {
                pInvalidRectPDF = oNewInvalidRectPDF;
              }
              else
              {
                pInvalidRectPDF = GraphicUtil.FindBoundingBoxRectangles(new BBRectangleF[] { pInvalidRectPDF, oNewInvalidRectPDF });
              }
              // If the character now at the cursor ends a line, the cursor goes after the previous
              // one; otherwise it moves to the next character.
              if (m_oCursorNode.IsEOL)
              {
                UpdateCursor(m_oCursorNode.Previous, true);
              }
              else
              {
                UpdateCursor(m_oCursorNode.Next, false);
              }

              if (!bUpdateRect)
              {
                pInvalidRectPDF = BBRectangleF.Empty;
              }
            }
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Deletes backwards. With the cursor after its character, that character is removed. If this
    /// empties a command that follows a line end and IsPreviousFlowText holds, the command is
    /// dropped, a line return on the cursor's command goes too, and the cursor steps back. With the
    /// cursor before its character, the previous character is removed, or only its line return when
    /// it ends a line in a command with one.
    /// </summary>
    protected override Boolean BackspaceKey(out BBRectangleF pInvalidRectPDF)
    {
      pInvalidRectPDF = BBRectangleF.Empty;

      if (m_oEditPage != null && m_oCursorNode != null)
      {
        m_oPropertyCache.Clear();
        BBRectangleF oNewInvalidRectPDF;

        Boolean bUpdateRect = true;

        if (Redline.Core.TextManager.IsTextSelected())
        {
          PDFTextChar oFirst;
          DeleteSelection(out oFirst, out pInvalidRectPDF);
        }
        else
        {
          if (m_bCursorIsAfterCharacter)
          {
            if (m_oCursorNode != null)
            {
              PDFTextCommandEdit oEditCommandStart = m_oCursorNode.TextCommand as PDFTextCommandEdit;
              APDFTextCommand oPreviousCommandToStart = oEditCommandStart.Previous;
              Boolean endOfLine = false;

              if (oPreviousCommandToStart != null)
              {
                endOfLine = oEditCommandStart.Previous.EndOfLine;
              }

              if (m_oEditPage.TextData.DeleteCharacter(m_oCursorNode, out oNewInvalidRectPDF))
              {
                Boolean endOfLinePositionPreviousCursor = true;

                // Only a command emptied by this deletion, right after a command that ends a line,
                // triggers the join handling below.
                if (oEditCommandStart != null && oEditCommandStart.Chars.Count == 0 && endOfLine)
                {
                  endOfLinePositionPreviousCursor = oEditCommandStart.IsPreviousFlowText();

                  if (endOfLinePositionPreviousCursor)
                  {
                    oEditCommandStart.Drop();
                    if (m_oCursorNode != null && m_oCursorNode.IsEOL)
                    {
                      PDFTextCommandEdit commandEdit = m_oCursorNode.TextCommand as PDFTextCommandEdit;
                      if (commandEdit != null && commandEdit.ContainsLineReturn)
                      {
                        m_oEditPage.TextData.SetDirtyFlag();
                        commandEdit.DeleteLineReturn(false);

                        bUpdateRect = false;
                      }
                    }
                  }
                }

                if (m_oCursorNode != null)
                {
                  // When IsPreviousFlowText did not hold, the cursor stays on its node instead of
                  // stepping back.
                  UpdateCursor(endOfLinePositionPreviousCursor ? m_oCursorNode.Previous : m_oCursorNode, m_bCursorIsAfterCharacter);
                }

                if (pInvalidRectPDF.IsEmpty)
                {
                  pInvalidRectPDF = oNewInvalidRectPDF;
                }
                else
                {
                  pInvalidRectPDF = GraphicUtil.FindBoundingBoxRectangles(new BBRectangleF[] { pInvalidRectPDF, oNewInvalidRectPDF });
                }
              }
            }
          }
          else
          {
            PDFTextChar oCharToDelete = m_oCursorNode.Previous;
            if (oCharToDelete != null)
            {
              Boolean bEOL = false;
              if (oCharToDelete.IsEOL)
              {
                PDFTextCommandEdit oCommandEdit = oCharToDelete.TextCommand as PDFTextCommandEdit;

                if (oCommandEdit != null && oCommandEdit.ContainsLineReturn)
                {
                  bEOL = true;
                  m_oEditPage.TextData.SetDirtyFlag();
                  oCommandEdit.DeleteLineReturn(true);

                  bUpdateRect = false;
                }

              }

              if (bEOL == false)
              {
                m_oEditPage.TextData.DeleteCharacter(oCharToDelete, out oNewInvalidRectPDF);

                if (pInvalidRectPDF.IsEmpty)
                {
                  pInvalidRectPDF = oNewInvalidRectPDF;
                }
                else
                {
                  pInvalidRectPDF = GraphicUtil.FindBoundingBoxRectangles(new BBRectangleF[] { pInvalidRectPDF, oNewInvalidRectPDF });
                }
              }
            }

            // Deleting before the cursor leaves the cursor node in place, so only a deferred
            // refresh is started.
            StartViewRefreshSettler();
          }

          if (!bUpdateRect)
          {
            pInvalidRectPDF = BBRectangleF.Empty;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Deletes any selection, inserts a line return at the cursor and reports one added position at
    /// the cursor's flat index to the text store. When the cursor sits after its character, it then
    /// steps to the next character.
    /// </summary>
    protected override Boolean EnterKey()
    {
      if (m_oEditPage != null && m_oCursorNode != null)
      {
        m_oPropertyCache.Clear();

        if (Redline.Core.TextManager.IsTextSelected())
        {
          this.DeleteSelection();
        }

        m_oEditPage.TextData.InsertLineReturn(m_oCursorNode, m_bCursorIsAfterCharacter);
        int cursorIndex = CursorPos;
        // The store is told cursorIndex twice and cursorIndex + 1, describing a single position
        // added at the cursor.
        Redline.Core.EditTextManager.TextStore.DoTextChanged(cursorIndex, cursorIndex, cursorIndex + 1);

        if (m_bCursorIsAfterCharacter)
        {
          UpdateCursor(m_oCursorNode.Next, m_bCursorIsAfterCharacter);
        }

        StartViewRefreshSettler();
      }

      return true;
    }

    /// <summary>
    /// Toggles bold on a single selected command. Turning it on needs a bold face in the family,
    /// and a bold-italic face if the text is italic; turning it off needs no check. The face with
    /// the toggled weight and unchanged slant is looked up and applied through SetFontItem. Returns
    /// true even when nothing changes.
    /// </summary>
    public override Boolean SetBold()
    {
      AFontItem oFontItem = null;
      FontFamilyItem oFontFamilyItem = null;
      if (TryGetFontItemInformation(out oFontItem, out oFontFamilyItem))
      {
        Boolean oBoldEnabled, oItalicEnabled;
        if (!oFontItem.Bold) //apply
        {
          Boolean oHasItalicFont = false;
          var oHasBoldFont = false;
          Boolean bHasBoldItalicFont = false;

          if (oFontFamilyItem != null)
            oFontFamilyItem.CheckSupportedStyles(out oHasItalicFont, out oHasBoldFont, out bHasBoldItalicFont);

          if (!oHasBoldFont)
            return true;

          if (oFontItem.Italic && !bHasBoldItalicFont)
            return true;
        }

        oBoldEnabled = !oFontItem.Bold;
        oItalicEnabled = oFontItem.Italic;

        // Lookup takes italic first, then bold, and yields null when the family has no such face,
        // in which case nothing is applied.
        AFontItem oFonts = oFontFamilyItem.Lookup(oItalicEnabled, oBoldEnabled);

        if (oFonts != null)
          SetFontItem(oFonts);
      }

      return true;
    }

    /// <summary>
    /// Mirror of SetBold for the italic slant: turning italic on needs an italic face, and a
    /// bold-italic one for bold text.
    /// </summary>
    public override Boolean SetItalic()
    {
      AFontItem oFontItem = null;
      FontFamilyItem oFontFamilyItem = null;
      if (TryGetFontItemInformation(out oFontItem, out oFontFamilyItem))
      {
        Boolean oBoldEnabled, oItalicEnabled;
        if (!oFontItem.Italic) //apply
        {
          Boolean oHasItalicFont = false;
          Boolean oHasBoldFont = false;
          Boolean oHasBoldItalicFont = false;

          if (oFontFamilyItem != null)
            oFontFamilyItem.CheckSupportedStyles(out oHasItalicFont, out oHasBoldFont, out oHasBoldItalicFont);

          if (!oHasItalicFont)
            return true;

          if (oFontItem.Bold && !oHasBoldItalicFont)
            return true;
        }

        oBoldEnabled = oFontItem.Bold;
        oItalicEnabled = !oFontItem.Italic;

        AFontItem oFonts = oFontFamilyItem.Lookup(oItalicEnabled, oBoldEnabled);

        if (oFonts != null)
          SetFontItem(oFonts);
      }

      return true;
    }

    /// <summary>
    /// Succeeds only when exactly one command is selected. It returns that command's font and the
    /// family holding it, searched first among the families of the selection's fonts and then by a
    /// general lookup.
    /// </summary>
    private Boolean TryGetFontItemInformation(out AFontItem pFontItem, out FontFamilyItem pFontFamilyItem)
    {
      pFontItem = null;
      pFontFamilyItem = null;

      var oSelectedCommands = GetSelectedCommands();
      if (oSelectedCommands.Count != 1)
      {
        return false;
      }

      var oCurrentFonts = m_oEditPage.TextData.GetFontsForSelectedCommands(oSelectedCommands);
      var oFamilyItems = Revu.Application.AnnotationPropertyManager.GetCurrentFontFamilies(oCurrentFonts);

      pFontItem = oSelectedCommands[0].FontItem;

      pFontFamilyItem = Revu.Application.AnnotationPropertyManager.FindFamily(oFamilyItems, pFontItem);//matches on either.
      if (pFontFamilyItem == null)
      {
        pFontFamilyItem = Revu.Application.AnnotationPropertyManager.FindFamily(pFontItem);
      }
      return true;
    }

    /// <summary>
    /// With a selection, the selected characters are split into their own commands. SplitOnHasGlyph
    /// splits each one further before the font is set on every piece. Without a selection the font
    /// is cached for the next typed character. Focus returns to the canvas afterwards.
    /// </summary>
    public void SetFontItem(AFontItem pFontItem)
    {
      DocumentCanvas oActiveDocumentCanvas = this.ActiveDocumentCanvas;

      if (Redline.Core.TextManager.IsTextSelected())
      {
        foreach (var oCommandEdit in this.SplitSelection())
        {
          foreach (var command in oCommandEdit.SplitOnHasGlyph(pFontItem))
          {
            command.SetFontItem(pFontItem, true);
          }

        }

        StartViewRefreshSettler();
      }
      else
      {
        m_oPropertyCache[TextPropertyEnum.Font] = pFontItem;
      }

      oActiveDocumentCanvas.Focus();
    }

    public void SetTextColor(BBColor pColor)
    {
      this.SetTextColor(pColor.ToGDIColor());
    }

    void ITextEditor.SetFont(AFontItem pFontItem)
    {
      this.SetFontItem(pFontItem);
    }

    void ITextEditor.SetFontStyle(Standard14.FontStyleEnu pFontStyle)
    {
      // Only bold and italic are handled; any other style is ignored.
      switch (pFontStyle)
      {
        case Standard14.FontStyleEnu.Bold:
          this.SetBold();
          break;
        case Standard14.FontStyleEnu.Italic:
          this.SetItalic();
          break;
      }
    }

    /// <summary>
    /// Pattern shared by the property setters below. With a selection, the value goes to each
    /// split-off selected command and a deferred refresh starts. Without one, it is cached for
    /// ApplyPropertyCache to give the next inserted character.
    /// </summary>
    public void SetFontSize(Single pFontSize)
    {
      DocumentCanvas oActiveDocumentCanvas = this.ActiveDocumentCanvas;

      if (Redline.Core.TextManager.IsTextSelected())
      {
        foreach (PDFTextCommandEdit oCommandEdit in this.SplitSelection())
        {
          oCommandEdit.FontSize = pFontSize;
        }

        StartViewRefreshSettler();
      }
      else
      {
        m_oPropertyCache[TextPropertyEnum.FontSize] = pFontSize;
      }

      oActiveDocumentCanvas.Focus();
    }

    void ITextEditor.SetFontUnderline(Boolean pUnderline)
    {
    }

    void ITextEditor.SetFontStrikeThrough(Boolean pStrikeThrough)
    {
    }

    void ITextEditor.SetSubscript(Boolean pSubscript)
    {
    }

    void ITextEditor.SetSuperscript(Boolean pSuperscript)
    {
    }

    void ITextEditor.SetJustification(HorizontalAlignmentEnum pJustification)
    {
    }

    void ITextEditor.SetLineHeight(Single pLineHeight)
    {
    }

    public void SetCharSpace(Single pCharSpacing)
    {
      DocumentCanvas oActiveDocumentCanvas = this.ActiveDocumentCanvas;

      if (Redline.Core.TextManager.IsTextSelected())
      {
        foreach (PDFTextCommandEdit oCommandEdit in this.SplitSelection())
        {
          oCommandEdit.CharSpace = pCharSpacing;
        }

        StartViewRefreshSettler();
      }
      else
      {
        m_oPropertyCache[TextPropertyEnum.CharSpace] = pCharSpacing;
      }

      oActiveDocumentCanvas.Focus();
    }

    public void SetWordSpace(Single pWordSpacing)
    {
      DocumentCanvas oActiveDocumentCanvas = this.ActiveDocumentCanvas;

      if (Redline.Core.TextManager.IsTextSelected())
      {
        foreach (PDFTextCommandEdit oCommandEdit in this.SplitSelection())
        {
          oCommandEdit.WordSpace = pWordSpacing;
        }

        StartViewRefreshSettler();
      }
      else
      {
        m_oPropertyCache[TextPropertyEnum.WordSpace] = pWordSpacing;
      }

      oActiveDocumentCanvas.Focus();
    }

    public void SetHoriScale(Single pHoriScale)
    {
      DocumentCanvas oActiveDocumentCanvas = this.ActiveDocumentCanvas;

      if (Redline.Core.TextManager.IsTextSelected())
      {
        foreach (PDFTextCommandEdit oCommandEdit in this.SplitSelection())
        {
          oCommandEdit.HoriScale = pHoriScale;
        }

        StartViewRefreshSettler();
      }
      else
      {
        m_oPropertyCache[TextPropertyEnum.HoriScale] = pHoriScale;
      }

      oActiveDocumentCanvas.Focus();
    }

    public void SetRise(Single pRise)
    {
      DocumentCanvas oActiveDocumentCanvas = this.ActiveDocumentCanvas;

      if (Redline.Core.TextManager.IsTextSelected())
      {
        foreach (PDFTextCommandEdit oCommandEdit in this.SplitSelection())
        {
          oCommandEdit.Rise = pRise;
        }

        StartViewRefreshSettler();
      }
      else
      {
        m_oPropertyCache[TextPropertyEnum.Rise] = pRise;
      }

      oActiveDocumentCanvas.Focus();
    }

    public void SetTextColor(System.Drawing.Color pColor)
    {
      DocumentCanvas oActiveDocumentCanvas = this.ActiveDocumentCanvas;

      if (Redline.Core.TextManager.IsTextSelected())
      {
        // Commands store colour as a 32-bit ARGB integer, while the cache keeps the Color, which
        // ApplyPropertyCache converts.
        Int32 iColor = pColor.ToArgb();
        foreach (PDFTextCommandEdit oCommandEdit in this.SplitSelection())
        {
          oCommandEdit.TextColor = iColor;
        }
        StartViewRefreshSettler();
      }
      else
      {
        m_oPropertyCache[TextPropertyEnum.TextColor] = pColor;
      }

      oActiveDocumentCanvas.Focus();
    }

    public void SetOutlineColor(System.Drawing.Color pColor)
    {
      DocumentCanvas oActiveDocumentCanvas = this.ActiveDocumentCanvas;

      if (Redline.Core.TextManager.IsTextSelected())
      {
        Int32 iColor = pColor.ToArgb();
        // A transparent outline is stored as black with fill-only rendering, so no outline is
        // drawn; any other colour switches to fill and stroke. ApplyPropertyCache applies the same
        // rule to a cached colour.
        var isTransparent = iColor == System.Drawing.Color.Transparent.ToArgb();
        iColor = isTransparent ? System.Drawing.Color.Black.ToArgb() : iColor;
        foreach (PDFTextCommandEdit oCommandEdit in this.SplitSelection())
        {
          oCommandEdit.OutlineColor = iColor;
          if (isTransparent)
          {
            oCommandEdit.RenderMode = (int)PDFTextCommandEdit.TextRenderModeEnum.RenderModeFill;
          }
          else
          {
            oCommandEdit.RenderMode = (int)PDFTextCommandEdit.TextRenderModeEnum.RenderModeFillStroke;
          }
        }

        StartViewRefreshSettler();
      }
      else
      {
        m_oPropertyCache[TextPropertyEnum.OutlineColor] = pColor;
      }

      oActiveDocumentCanvas.Focus();
    }

    public void SetOutlineWidth(Single pWidth)
    {
      DocumentCanvas oActiveDocumentCanvas = this.ActiveDocumentCanvas;

      if (Redline.Core.TextManager.IsTextSelected())
      {
        foreach (PDFTextCommandEdit oCommandEdit in this.SplitSelection())
        {
          oCommandEdit.OutlineWidth = pWidth;
        }

        StartViewRefreshSettler();
      }
      else
      {
        m_oPropertyCache[TextPropertyEnum.OutlineWidth] = pWidth;
      }

      oActiveDocumentCanvas.Focus();
    }

    #endregion

    //#TSF

    Boolean ITextEditor.IsFocused { get { return ActiveDocumentCanvas.Focused; } }

    /// <summary>
    /// Flat length seen by the text store: every character, plus one slot after each command whose
    /// last character allows a cursor after it. Example: commands "ab" (last allows after) and "c"
    /// (does not) give 4.
    /// </summary>
    Int32 ITextEditor.CharacterCount
    {
      get
      {
        if (m_oEditPage == null)
        {
          return 0;
        }

        Int32 iCount = 0;
        APDFTextCommand oCurrent = m_oEditPage.TextData.FirstCommand;
        for (; oCurrent != null; oCurrent = oCurrent.Next)
        {
          iCount += oCurrent.Chars.Count;
          if (oCurrent.Last != null && oCurrent.Last.AllowsCursorToBeAfter)
            iCount++;
        }

        return iCount;
      }
    }

    /// <summary>
    /// Flat index of the selection anchor, or -1 when there is none. Each earlier non-temporary
    /// character counts one, or two if a cursor may sit after it, and a phantom anchor adds one
    /// more. Temporary space characters take no slot.
    /// </summary>
    Int32 ITextEditor.SelectionPos
    {
      get
      {
        if (m_oEditPage == null || m_oSelectionStartNode == null)
        {
          return -1;
        }

        Int32 iCount = 0;
        PDFTextChar oCurrent = m_oEditPage.TextData.First;
        for (; oCurrent != m_oSelectionStartNode && oCurrent != null; oCurrent = oCurrent.Next)
        {
          if (!oCurrent.IsTemporarySpaceCharacter)
          {
            iCount++;
            if (oCurrent.AllowsCursorToBeAfter)
              iCount++;
          }
        }

        if (oCurrent != null && !oCurrent.IsTemporarySpaceCharacter)
        {
          if (m_bPhantomSelectionStart)
          {
            iCount++;
          }
        }

        return iCount;
      }
    }

    /// <summary>
    /// Flat index of the cursor, counted like SelectionPos. Example: in "ab" where only 'b' allows
    /// a cursor after it, a cursor after 'b' counts 1 for 'a' plus 1 for the after flag, giving 2.
    /// </summary>
    private Int32 CursorPos
    {
      get
      {
        if (m_oEditPage == null || m_oCursorNode == null)
        {
          return -1;
        }

        Int32 iCount = 0;
        PDFTextChar oCurrent = m_oEditPage.TextData.First;
        for (; oCurrent != m_oCursorNode && oCurrent != null; oCurrent = oCurrent.Next)
        {
          if (!oCurrent.IsTemporarySpaceCharacter)
          {
            iCount++;
            if (oCurrent.AllowsCursorToBeAfter)
              iCount++;
          }
        }

        if (oCurrent != null && !oCurrent.IsTemporarySpaceCharacter)
        {
          if (m_bCursorIsAfterCharacter)
          {
            iCount++;
          }
        }

        return iCount;
      }
    }

    Int32 ITextEditor.CursorPos
    {
      get { return this.CursorPos; }
    }

    /// <summary>
    /// Set on each index-based cursor update from its interim-character flag.
    /// </summary>
    public Boolean IsInterimSelection { get; private set; }

    public BBRectangle ScreenBounds
    {
      get { return this.ActiveDocumentCanvas.Bounds.ToBB(); }
    }

    public IntPtr Handle
    {
      get { return this.ActiveDocumentCanvas.Handle; }
    }

    public Boolean Enabled
    {
      get;
      set;
    }

    /// <summary>
    /// Maps a flat index to a character. Indexes inside a command return that character. The slot
    /// just past a command that ends a line returns CR, and the slot just past a phantom-space last
    /// character returns a space. Negative indexes, indexes past the end, or no page give NUL.
    /// </summary>
    Char ITextEditor.GetChar(Int32 pIndex)
    {
      if (m_oEditPage == null || pIndex < 0)
      {
        return '\0';
      }

      APDFTextCommand oCurrent = m_oEditPage.TextData.FirstCommand;
      Int32 iCount = 0;
      while (oCurrent != null)
      {
        Int32 iStart = iCount;
        Int32 iEnd = iStart + oCurrent.Chars.Count;
        if (pIndex < iEnd)
        {
          return oCurrent.Chars[pIndex - iStart].Char;
        }

        if (oCurrent.EndOfLine)
        {
          if (pIndex == iEnd)
          {
            return '\r';
          }
          iCount++;
        }

        if (oCurrent.Last != null)
        {
          if (oCurrent.Last.IsPhantomSpace)
          {
            if (pIndex == iEnd)
            {
              return ' ';
            }
            iCount++;
          }
        }

        iCount += oCurrent.Chars.Count;

        oCurrent = oCurrent.Next;
      }

      return '\0';
    }

    /// <summary>
    /// Maps a flat TSF index to a character, counting phantom spaces and end-of-line characters
    /// inside a command as taking an extra slot. pIsPhantomIndex reports whether the index falls on
    /// such a slot. Returns null for -1, when no page is loaded, or past the end.
    /// </summary>
    private PDFTextChar GetTextCharWithTSFIndexing(Int32 pIndex, out Boolean pIsPhantomIndex)
    {
      pIsPhantomIndex = false;

      if (m_oEditPage == null || pIndex == -1)
      {
        return null;
      }

      APDFTextCommand oCurrent = m_oEditPage.TextData.FirstCommand;
      Int32 iCount = 0;
      while (oCurrent != null)
      {
        Int32 iStart = iCount;
        Int32 iSpaces = 0;

        // The scan stops at the index's position within the command, so only the special
        // characters before that position shift it.
        for (int i = 0; i < oCurrent.Chars.Count && i < pIndex - iStart - iSpaces; ++i)
        {
          if (oCurrent.Chars[i].IsPhantomSpace || oCurrent.Chars[i].IsEOL) //#TSF-PhantomSpace
          {
            iSpaces += 1;

            if (i == pIndex - iStart - iSpaces)
            {
              pIsPhantomIndex = true;
            }
            else
            {
              pIsPhantomIndex = false;
            }
          }
          else
          {
            pIsPhantomIndex = false;
          }
        }

        Int32 iIndex = pIndex - iStart - iSpaces;
        // The command's span grows by the extra slots found, so the next command starts after
        // them.
        Int32 iEnd = iStart + oCurrent.Chars.Count + iSpaces;//add phantom space counter to index, regular space 
        if (pIndex < iEnd)
        {
          return oCurrent.Chars[iIndex];
        }
        iCount += oCurrent.Chars.Count;

        iCount += iSpaces;

        oCurrent = oCurrent.Next;
      }

      return null;
    }

    /// <summary>
    /// Plain mapping with no extra slots: the index counts characters only, and null comes back
    /// past the end. It is used for cursor updates that do not come from TSF.
    /// </summary>
    private PDFTextChar GetTextChar(Int32 pIndex)
    {
      if (m_oEditPage == null)
      {
        return null;
      }

      APDFTextCommand oCurrent = m_oEditPage.TextData.FirstCommand;
      Int32 iCount = 0;
      while (oCurrent != null)
      {
        Int32 iStart = iCount;
        Int32 iEnd = iStart + oCurrent.Chars.Count;
        if (pIndex < iEnd)
        {
          return oCurrent.Chars[pIndex - iStart];
        }

        iCount += oCurrent.Chars.Count;

        oCurrent = oCurrent.Next;
      }

      return null;
    }

    /// <summary>
    /// Converts from PDF space to canvas coordinates, then from the canvas to screen coordinates.
    /// </summary>
    public BBPoint GetScreenPoint(BBPoint pPDFPoint)
    {
      BBPoint oScreenPoint = ActiveDocumentCanvas.PDFToScreen(pPDFPoint);
      return this.ActiveDocumentCanvas.PointToScreen(oScreenPoint.ToGDI()).ToBB();
    }

    /// <summary>
    /// Builds a winding-fill path over the text between two flat TSF indexes by letting each
    /// selection metric add its area. An empty path comes back when no page is loaded.
    /// </summary>
    public IPDFGraphicsPath GetSelectionPath(IPDFGraphicsFactory pGraphicsFactory, Int32 pSelectionStart, Int32 pSelectionEnd, Boolean pAccountForUnderline)
    {
      IPDFGraphicsPath oPath = pGraphicsFactory.CreateGraphicsPath();
      oPath.FillMode = PDFFillMode.Winding;

      if (m_oEditPage != null)
      {
        Boolean bIsAfterChar; //Temporary - not used (#TSF-PhantomSpace)
        PDFTextChar oStart = GetTextCharWithTSFIndexing(pSelectionStart, out bIsAfterChar);
        PDFTextChar oEnd = GetTextCharWithTSFIndexing(pSelectionEnd, out bIsAfterChar);

        foreach (PDFTextSelectionMetric oMetric in m_oEditPage.TextData.GetTextMetrics(oStart, oEnd))
        {
          oMetric.UpdateSelection(oPath);
        }
      }

      return oPath;
    }

    /// <summary>
    /// The text store's form: the path is built with the GDI graphics factory, in which the store
    /// measures its text extents.
    /// </summary>
    IPDFGraphicsPath ITextEditor.GetSelectionPath(Int32 pSelectionStart, Int32 pSelectionEnd, Boolean pAccountForUnderline)
    {
      return GetSelectionPath(PDFGraphicsFactoryGDI.Instance, pSelectionStart, pSelectionEnd, pAccountForUnderline);
    }

    public BBPointF[] GetCursorPoints(Boolean pAllowUpdating)
    {
      return new BBPointF[]
      {
        new BBPointF(0, 0),
        new BBPointF(0, 1)
      };
    }

    /// <summary>
    /// TSF updates are index-based and are never flagged as next-line or interim.
    /// </summary>
    void ITextEditor.UpdateCursor(Int32 pCursorPos, Int32 pSelectionStartPos, Boolean pDoUpdateSpelling)
    {
      UpdateCursor(pCursorPos, pSelectionStartPos, false, pDoUpdateSpelling, true, false);
    }

    /// <summary>
    /// Moves the cursor and selection anchor from flat indexes, where -1 as the anchor clears the
    /// selection. TSF indexes use the extra-slot mapping, which also yields the phantom and after
    /// flags. Other indexes use the plain mapping, with the cursor placed before its character.
    /// RefreshRequested listeners run afterwards.
    /// </summary>
    public void UpdateCursor(Int32 pCursorPos, Int32 pSelectionStartPos, Boolean pIsCursorOnNextLine, Boolean pDoUpdateSpelling, Boolean pIsFromTSF, Boolean pIsInterimChar)
    {
      if (pSelectionStartPos == -1)
      {
        m_oSelectionStartNode = null;
        m_bPhantomSelectionStart = false;
      }
      else
      {
        if (pIsFromTSF)
        {
          Boolean bIsPhantomSpace;
          m_oSelectionStartNode = GetTextCharWithTSFIndexing(pSelectionStartPos, out bIsPhantomSpace);
          m_bPhantomSelectionStart = bIsPhantomSpace;
        }
        else
        {
          m_oSelectionStartNode = GetTextChar(pSelectionStartPos);
        }
      }

      Boolean bIsAfterChar = false;
      PDFTextChar oCursor = ((pIsFromTSF)) ? GetTextCharWithTSFIndexing(pCursorPos, out bIsAfterChar) : GetTextChar(pCursorPos);
      UpdateCursor(oCursor, bIsAfterChar, pDoUpdateSpelling, pIsFromTSF);

      this.IsInterimSelection = pIsInterimChar;

      if (RefreshRequested != null)
      {
        RefreshRequested();
      }
    }

    /// <summary>
    /// Restarts the blink in the visible state and invalidates only the area of the last TSF
    /// insertion, converted to screen space and grown by 10 pixels on each side.
    /// </summary>
    public void PostKeyPress(Boolean pUpdateActiveElements)
    {
      if (pUpdateActiveElements && RefreshRequested != null)
      {
        RefreshRequested();
      }

      m_bCursorToggle = true;
      BBRectangle oCursorRect = BBRectangle.Round(ActiveDocumentCanvas.PDFToScreen(m_oCachedInvalidRect));
      oCursorRect.Inflate(10, 10);
      this.ActiveDocumentCanvas.Invalidate(oCursorRect.ToGDI());
      m_oCursorTimer.Start();
    }

    /// <summary>
    /// TSF insertion: inserts pTextLength characters at the start index, then deletes the pEnd -
    /// pStart characters being replaced and collapses pEnd to pStart. The touched area gathers in
    /// m_oCachedInvalidRect for PostKeyPress. Returns false when the start index maps to nothing.
    /// Otherwise it returns whether pending formatting was applied to the last inserted character.
    /// </summary>
    Boolean ITextEditor.InsertText(String pText, UInt32 pTextLength, Int32 pStart, ref Int32 pEnd, Int32 pOldEnd)
    {
      Boolean bReturn = false;

      Boolean bIsPhantomIndex;
      PDFTextChar oStart = GetTextCharWithTSFIndexing(pStart, out bIsPhantomIndex);
      if (oStart == null)
      {
        return false;
      }
      PDFTextChar oCurrent = oStart;

      m_oCachedInvalidRect = BBRectangleF.Empty;

      PDFTextChar oLastInsert = null;

      for (UInt32 i = 0; i < pTextLength; ++i)
      {
        PDFTextChar oNewCurrent = null;
        AFontItem oOverrideFontItem = null;
        Object oActiveFontItem = null;
        if (m_oPropertyCache.TryGetValue(TextPropertyEnum.Font, out oActiveFontItem))
        {
          oOverrideFontItem = oActiveFontItem as AFontItem;
          m_oPropertyCache.Remove(TextPropertyEnum.Font);
        }

        //backwards content works, it's always 'wrong' but the next loop fixes it
        //and we can't pass in a selection because we have not made one yet, so
        //we can't use the incoming position to eliminate the wrong char.

        //in order to do this right, we would inspect each num after the event
        //to see what it needed and compare it to oInsertWrongResult, however, itmight as well
        //be the base function. In these (and the preceeding) cases, the fix at the end makes much more sense.
        var insertAtLoc = i;
        // On a phantom slot the text is fed from its end, and each character goes before the one
        // just inserted. Example: inserting "ab" places 'b', then 'a' before it, giving "ab".
        if (bIsPhantomIndex)
        {
          insertAtLoc = pTextLength - 1 - i;
        }

        BBRectangleF oNewInvalidRectPDF;
        // lockPost is set for a pure insertion, where nothing is being replaced.
        var lockPost = pStart == pEnd;
        var forceBefore = bIsPhantomIndex || oCurrent.IsTemporarySpaceCharacter;
        oNewCurrent = m_oEditPage.TextData.InsertCharacter(oCurrent, pText[(Int32)insertAtLoc], forceBefore, lockPost, oOverrideFontItem, true, out oNewInvalidRectPDF);//#TSF-PhantomSpace
        //(Character must be Case 6050 related, oldstyle provides some added cross compatability+padding, though, most style locations are static anyway, so they are fairly 'interchangeable'
        //this is actually very odd and broken and the insertCharacter of PDFTextChar may seem to have the opposite effect like it should since we are iteratively
        //changing the beginning or end of the block of characters as we go sometimes.

        //used to use the u marks, but apparently we also used the OMAttList for that info, plus the undo it was seemingly wrong even though it was seemingly correct too... just resolve the problem.
        if (bIsPhantomIndex)//or if a bunch of formatting are bad enough, true "Atomic"...
        {
          oCurrent = oNewCurrent;
        }

        m_oCachedInvalidRect = m_oCachedInvalidRect.IsEmpty ? oNewInvalidRectPDF : GraphicUtil.FindBoundingBoxRectangles(new BBRectangleF[] { m_oCachedInvalidRect, oNewInvalidRectPDF });

        if (oNewCurrent == null)
        {
          break;
        }

        oLastInsert = oNewCurrent;

        bReturn = ApplyPropertyCache(oNewCurrent);
        if (m_bCursorIsAfterCharacter && m_oCursorNode.Next != null && oNewCurrent != m_oCursorNode)
        {
          UpdateCursor(m_oCursorNode.Next, m_bCursorIsAfterCharacter, false, true);
        }
        else
        {
          StartViewRefreshSettler();
        }
      }

      if (pStart != pEnd)
      {
        // Deletion begins at the original start character and advances through a Next read before
        // each delete.
        PDFTextChar oToDelete = oStart;
        Int32 j = 0;
        while (j < pEnd - pStart)
        {
          PDFTextChar oNext = oToDelete.Next;
          BBRectangleF oNewInvalidRectPDF;

          if (m_oEditPage.TextData.DeleteCharacter(oToDelete, out oNewInvalidRectPDF) == false)
          {
            break;
          }

          // A deleted line-end or phantom-space role passes to the last inserted character, so
          // replacing text keeps the line break or phantom slot.
          if (oToDelete.IsEOL)
          {
            if (oLastInsert != null)
            {
              oLastInsert.SpecialType |= PDFTextChar.SpecialCharTypeEnu.EndOfLine;
            }
          }
          //we don't bother with phantom chars anymore, we simply want to stay above here.
          //case 7888 exhibits this properly, having the previous command undone, the a is pushed 3 characters to the right
          else if (oToDelete.IsPhantomSpace && oLastInsert != null)
          {
            oLastInsert.SpecialType |= PDFTextChar.SpecialCharTypeEnu.PhantomSpace;
          }

          oToDelete = oNext;

          m_oCachedInvalidRect = m_oCachedInvalidRect.IsEmpty ? oNewInvalidRectPDF : GraphicUtil.FindBoundingBoxRectangles(new BBRectangleF[] { m_oCachedInvalidRect, oNewInvalidRectPDF });

          j++;
        }
      }

      pEnd = pStart;

      return bReturn;
    }

    /// <summary>
    /// Applies pending formatting to one new character. The character is selected briefly so its
    /// command can split it off, and each cached property is written to that piece. Outline colour
    /// follows the transparent rule. The selection and cache are then cleared. Returns false and
    /// does nothing when the cache is empty; the Font key has no case here.
    /// </summary>
    private Boolean ApplyPropertyCache(PDFTextChar newChar)
    {
      Boolean bReturn = false;
      if (m_oPropertyCache.Count > 0)
      {
        bReturn = true;
        newChar.Selected = true;

        PDFTextCommandEdit oCommandEdit = (newChar.TextCommand as PDFTextCommandEdit).SplitSelected();

        foreach (TextPropertyEnum key in m_oPropertyCache.Keys)
        {
          switch (key)
          {
            case TextPropertyEnum.FontSize:
              oCommandEdit.FontSize = (Single)m_oPropertyCache[key];
              break;

            case TextPropertyEnum.CharSpace:
              oCommandEdit.CharSpace = (Single)m_oPropertyCache[key];
              break;

            case TextPropertyEnum.WordSpace:
              oCommandEdit.WordSpace = (Single)m_oPropertyCache[key];
              break;

            case TextPropertyEnum.HoriScale:
              oCommandEdit.HoriScale = (Single)m_oPropertyCache[key];
              break;

            case TextPropertyEnum.Rise:
              oCommandEdit.Rise = (Single)m_oPropertyCache[key];
              break;

            case TextPropertyEnum.TextColor:
              oCommandEdit.TextColor = ((System.Drawing.Color)m_oPropertyCache[key]).ToArgb();
              break;

            case TextPropertyEnum.OutlineColor:
              int outlineColor = ((System.Drawing.Color)m_oPropertyCache[key]).ToArgb();
              bool isTransparent = outlineColor == System.Drawing.Color.Transparent.ToArgb();
              outlineColor = isTransparent ? System.Drawing.Color.Black.ToArgb() : outlineColor;
              oCommandEdit.OutlineColor = outlineColor;
              if (isTransparent)
              {
                oCommandEdit.RenderMode = (int)PDFTextCommandEdit.TextRenderModeEnum.RenderModeFill;
              }
              else
              {
                oCommandEdit.RenderMode = (int)PDFTextCommandEdit.TextRenderModeEnum.RenderModeFillStroke;
              }

              break;

            case TextPropertyEnum.OutlineWidth:
              oCommandEdit.OutlineWidth = (Single)m_oPropertyCache[key];
              break;
          }
        }

        newChar.Selected = false;
        m_oEditPage.TextData.ClearTextSelectedFlag();
        m_oPropertyCache.Clear();
      }
      return bReturn;
    }

    public Boolean TransformText(Int32 pStart, Int32 pLength)
    {
      Boolean bReturn = false;

      return bReturn;
    }

    public Boolean TrimExtraText()
    {
      Boolean bReturn = false;

      return bReturn;
    }

    public void CheckSpelling()
    {
      CheckSpelling(null);
    }

    void ITextEditor.TakeUndoSnapshot()
    {
    }

    /// <summary>
    /// Maps the input language to a font language: Japanese, Korean and the two Chinese scripts;
    /// anything else stays Unknown. The first selected command's font with a match in the font
    /// cache decides the new font, applied through SetFontItem to the whole selection; later fonts
    /// are not tried.
    /// </summary>
    public void UpdateLanguage(LanguageID pLanguage)
    {
      var oSelectedCommands = GetSelectedCommands();
      var oFonts = oSelectedCommands.Select(command => command.FontItem);
      var oCurrentFontLanguage = FontLanguageEnu.Unknown;
      switch (pLanguage)
      {
        case LanguageID.Japanese:
          oCurrentFontLanguage = FontLanguageEnu.Japanese;
          break;
        case LanguageID.Korean:
          oCurrentFontLanguage = FontLanguageEnu.Korean;
          break;
        case LanguageID.ChineseSimplified:
          oCurrentFontLanguage = FontLanguageEnu.ChineseSimplified;
          break;
        case LanguageID.ChineseTraditional:
          oCurrentFontLanguage = FontLanguageEnu.ChineseTraditional;
          break;
      }

      var oFontCache = PDFFactory.Worker.GetFontCache();
      foreach (var oFont in oFonts)
      {
        AFontItem oNewFontItem;
        if (oFont != null && oFontCache.TryFindFont(oFont, oCurrentFontLanguage, out oNewFontItem))
        {
          this.SetFontItem(oNewFontItem);
          return;
        }
      }
    }

    #region ITextSelectionChanged (#TSF)

    //Start of Text Editor ITSF Related

    public event Action RefreshRequested;

    void ITextEditor.BeforeAnnotationUpdated(Annotation pAnnotation) { }
    void ITextEditor.AnnotationUpdated(Annotation pAnnotation) { }

    void ITextEditor.ForceUnregister()
    {
      // CIQ 146404 - InputManager.CurrentInteraction being set to null will invoke Reset which will then attempt to finalize the page again after its already been resettled resulting in a redundant stream of finalize calls.
      if (this.InputManager.CurrentInteraction == this)
        this.InputManager.SetDefaultInteraction(false);
    }

    void ITextEditor.FocusJump()
    {
      ActiveDocumentCanvas.Focus();
    }

    #endregion
  }
}
