/*
 * Holds one editable run of PDF text and applies user edits to it: font, size, spacing, scale,
 * rise, colors and render mode, plus inserting, removing, replacing and splitting characters. Each
 * setter works on two metric sets, the values parsed from the content stream and the edited ones.
 * They share one object until the first change copies it, and the rp* and Dirty* members let
 * callers compare the two. Width-changing edits go through UpdateWidth. It converts the width
 * delta into each affected text-positioning item's own space and shifts the following commands on
 * the same line. An owner item must be attached with Allocate before any member that reaches
 * mo_Owner is used.
 */
using System;
using System.Collections.Generic;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.TextData;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using System.Drawing.Drawing2D;
using System.Drawing;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.Fonts.TextData.TextCommand
{
  public class PDFTextCommandEdit : APDFTextCommand
  {
    /// <summary>
    /// Snapshot of the text state values one command is drawn with. Clone copies both color objects
    /// through their own Clone, so a copy's colors are separate objects from the source's.
    /// </summary>
    internal class CommandMetrics : ICloneable
    {
      /// <summary>
      /// Filled from the text state's Tf, Tc, Tw, Th, Ts and Tr values when a command is first
      /// built.
      /// </summary>
      public float FontSize;
      public float CharSpace;
      public float WordSpace;
      public float HoriScale;
      public float Rise;
      public PDFContentCleanseEditText.ColorSpaceEdit Color;
      public Int32 RenderMode;
      public Single OutlineWidth;
      public PDFContentCleanseEditText.ColorSpaceEdit OutlineColor;

      public CommandMetrics(float pFontSize, float pCharSpace, float pWordSpace, float pHoriScale, float pRise, PDFContentCleanseEditText.ColorSpaceEdit pColor, Int32 pRenderMode, Single pOutlineWidth, PDFContentCleanseEditText.ColorSpaceEdit pOutlineColor)
      {
        FontSize = pFontSize;
        CharSpace = pCharSpace;
        WordSpace = pWordSpace;
        HoriScale = pHoriScale;
        Rise = pRise;
        Color = pColor;
        RenderMode = pRenderMode;
        OutlineWidth = pOutlineWidth;
        OutlineColor = pOutlineColor;
      }

      public object Clone()
      {
        return new CommandMetrics(FontSize, CharSpace, WordSpace, HoriScale, Rise, Color == null ? null : (PDFContentCleanseEditText.ColorSpaceEdit)Color.Clone(), RenderMode, OutlineWidth, OutlineColor == null ? null : (PDFContentCleanseEditText.ColorSpaceEdit)OutlineColor.Clone());
      }
    }

    /// <summary>
    /// Result of GetEditableStatus. Unknown also serves as the "not yet computed" marker that
    /// EditableStatus and ResetStatus rely on.
    /// </summary>
    public enum EditableStatusEnu
    {
      Unknown,
      Allow,
      AllowEmbedRequired,
      DenyNoSystemFont
    }
    #region Private Attributes

    ///////////////////////////////////////////////////////////////////////////////
    private ParseCommandItemTextEdit mo_Owner;
    /// <summary>
    /// Font at construction time. Comparing moFontItem with it by reference is how a font change is
    /// detected.
    /// </summary>
    private AFontItem moOrgFontItem;
    /// <summary>
    /// Text matrix at the start of this command. UpdateCTM replaces it, and advanced copies of it
    /// seed the commands created by Split and AddEmptyCommandAfter.
    /// </summary>
    private Matrix moTm;
    private Matrix moCtm;
    /// <summary>
    /// moCMs holds the edited values and moOCMs the parsed ones. They are one object until the
    /// first setter clones it, so reference equality between them means nothing has been edited.
    /// </summary>
    private CommandMetrics moCMs;
    private CommandMetrics moOCMs;
    /// <summary>
    /// Cached editability, computed lazily by EditableStatus.
    /// </summary>
    private EditableStatusEnu moDefaultEditStatus;
    #endregion

    #region Constructor
    ///////////////////////////////////////////////////////////////////////////////
    internal PDFTextCommandEdit(AFontItem pFontItem, PDFTextData pTextData, PDFTextState pTextState, Matrix pCtm)
      : base(pFontItem, pTextData)
    {
      moCtm = pCtm;
      moOrgFontItem = pFontItem;

      // Outline width starts at 1 and both colors start as null; Allocate supplies the parsed
      // colors afterwards.
      moCMs = new CommandMetrics(
        pTextState.Tf, pTextState.Tc, pTextState.Tw, pTextState.Th, pTextState.Ts, null, pTextState.Tr, 1.0f, null);

      //copy all previous settings to modified settings. The original and modified metrics are the same, initially
      moOCMs = moCMs;

      //save matrix token
      moTm = pTextState.Tm.Clone();
      // mo_Owner stays null until Allocate. Members that dereference it (rpDocObject, the
      // HoriScale setter, UpdateWidth, Split, InsertLineReturn) must not run before then.
      moDefaultEditStatus = EditableStatusEnu.Unknown;
      mo_Owner = null;
    }

    ///////////////////////////////////////////////////////////////////////////////
    private PDFTextCommandEdit(AFontItem pFontItem, AFontItem pFontItemOriginal, PDFTextData pTextData, Matrix pCtm, Matrix pTm, CommandMetrics pCommandMetrics, CommandMetrics pCommandMetricsOrignal, EditableStatusEnu pEditStatus)
      : base(pFontItem, pTextData)
    {
      //matrix such as Tm and CTMdo not change during the edit process
      moCtm = pCtm;
      // Both sets are cloned separately, so a command built here never has moCMs and moOCMs as one
      // reference. Its rpIsDirty reports true from the start, and the Dirty* properties fall
      // through to comparing values.
      moCMs = (CommandMetrics)pCommandMetrics.Clone();      
      moOCMs = (CommandMetrics)pCommandMetricsOrignal.Clone();      
      moOrgFontItem = pFontItemOriginal;
      moTm = pTm.Clone();
      // Copying the status avoids re-running the font check for pieces that keep the same font.
      moDefaultEditStatus = pEditStatus;
      mo_Owner = null;
    }
    #endregion

    #region Properties
    internal DocObject rpDocObject
    {
      get
      {
        // Requires Allocate to have attached an owner.
        return mo_Owner.rpCommand.DocObject;
      }
    }
    public override Matrix TextMatrix
    {
      get
      {
        // Combines the CTM, the text matrix and a scaling matrix built from the edited metrics.
        // For example, FontSize 12, HoriScale 1 and Rise 2 give the scaling matrix (12, 0, 0, 12,
        // 0, 2), so size, scale and rise edits show up immediately.
        Matrix oTextMatrix = moCtm.Clone();
        oTextMatrix.Multiply(moTm);
        oTextMatrix.Multiply(new Matrix(moCMs.FontSize * moCMs.HoriScale, 0.0f, 0.0f, moCMs.FontSize, 0.0f, moCMs.Rise));
        return oTextMatrix;
      }
    }

    public EditableStatusEnu EditableStatus
    {
      get
      {
        // Computed on first read and then cached. ResetStatus forces a recomputation, and the
        // FontItem setter calls it before every assignment.
        if (moDefaultEditStatus == EditableStatusEnu.Unknown)
        {
          moDefaultEditStatus = GetEditableStatus(moFontItem);
        }

        return moDefaultEditStatus;
      }
    }

    /// <summary>
    /// Non-PDF fonts are always editable. A PDF font is editable when its cleaned name is one of
    /// the standard 14 fonts, or when its matching system font scored at least 1.0; either way
    /// UseType0 turns the result into AllowEmbedRequired. A null name or a weaker match gives
    /// DenyNoSystemFont.
    /// </summary>
    private EditableStatusEnu GetEditableStatus(AFontItem pFontItem)
    {
      EditableStatusEnu oEditableStatus = EditableStatusEnu.Unknown;
      PDFFontItem oPdfFontItem = pFontItem as PDFFontItem;
      if (oPdfFontItem == null)
      {
        oEditableStatus = EditableStatusEnu.Allow;
      }
      else
      {
        string strFontName = oPdfFontItem.PdfFont.FontName;

        if (strFontName == null)
        {
          oEditableStatus = EditableStatusEnu.DenyNoSystemFont;
        }
        else
        {
          // Walking from the end lets Remove delete characters without shifting indices still to
          // be visited. Everything but letters, digits and commas is dropped, so "Times-Roman"
          // becomes "TimesRoman".
          for (int i = strFontName.Length - 1; i >= 0; i--)
          {
            char oChar = strFontName[i];
            if (!Char.IsLetterOrDigit(oChar) && (oChar != ','))
            {
              strFontName = strFontName.Remove(i, 1);
            }
          }

          Boolean IsSymbolic;
          String FontNameResult;

          if (Type1.Standard14.Standard14.IsStandardFont(strFontName, out IsSymbolic, out FontNameResult))
          {
            //audit requirement in 7000 to say embed required if usetype0 = true
            if (oPdfFontItem.PdfFont.UseType0)
            {
              oEditableStatus = EditableStatusEnu.AllowEmbedRequired;
            }
            else
            {
              oEditableStatus = EditableStatusEnu.Allow;
            }
          }
          else
          {
            AFontItem oMatchingFontItem = oPdfFontItem.PdfFont.MatchingFontItem;
            float oMatchingValue = oPdfFontItem.PdfFont.MatchingFontItemValue;

            // A match value below 1.0 counts as no usable system font.
            if (oMatchingValue >= 1.0f)
            {
              if (oPdfFontItem.PdfFont.UseType0)
              {
                //audit requirement in 7000 to say embed required if usetype0 = true
                oEditableStatus = EditableStatusEnu.AllowEmbedRequired;
              }
              else
              {
                oEditableStatus = EditableStatusEnu.Allow;
              }
            }
            else
            {
              oEditableStatus = EditableStatusEnu.DenyNoSystemFont;
            }
          }
        }
      }

      return oEditableStatus;
    }

    /// <summary>
    /// The next EditableStatus read recomputes the status from the current font.
    /// </summary>
    internal void ResetStatus()
    {
      moDefaultEditStatus = EditableStatusEnu.Unknown;
    }
    #endregion

    /// <summary>
    /// Non-PDF font items are returned unchanged. For PDF fonts, the font's own MatchingFontItem is
    /// returned.
    /// </summary>
    public AFontItem GetMatchingSytemFont()
    {
      PDFFontItem oFontItem = moFontItem as PDFFontItem;      
      if (oFontItem == null)
      {
        return moFontItem;
      }

      return oFontItem.PdfFont.MatchingFontItem;
    }

    #region Internal Methods

    /// <summary>
    /// Attaches the owner without supplying colors. The outline width of 1 has no effect, because
    /// it is only applied together with an outline color.
    /// </summary>
    internal void Allocate(ParseCommandItemTextEdit pTextEditItem)
    {
      Allocate(pTextEditItem, null, 1, null);
    }

    internal void Allocate(ParseCommandItemTextEdit pTextEditItem, PDFContentCleanseEditText.ColorSpaceEdit pColor, float pOutlineWidth, PDFContentCleanseEditText.ColorSpaceEdit pOutlineColor)
    {
      mo_Owner = pTextEditItem;

      // While both metric sets are still one object, a single assignment sets the original and
      // edited color together. Otherwise the color is written to both, so it becomes the original
      // value as well as the edited one.
      if (pColor != null)
      {
        moCMs.Color = (PDFContentCleanseEditText.ColorSpaceEdit)pColor.Clone();
        if (moOCMs != moCMs)
        {
          moOCMs.Color = (PDFContentCleanseEditText.ColorSpaceEdit)pColor.Clone();
        }
      }

      if (pOutlineColor != null)
      {
        moCMs.OutlineColor = (PDFContentCleanseEditText.ColorSpaceEdit)pOutlineColor.Clone();
        moCMs.OutlineWidth = pOutlineWidth;
        if (moOCMs != moCMs)
        {
          moOCMs.OutlineColor= (PDFContentCleanseEditText.ColorSpaceEdit)pOutlineColor.Clone();
          moOCMs.OutlineWidth = pOutlineWidth;
        }
      }
    }

    internal ParseCommandItemTextEdit rpParseCommandItemEdit
    {
      get
      {
        return mo_Owner;
      }
    }

    internal Matrix rpCtm
    {
      get
      {
        return moCtm;
      }
    }

    /// <summary>
    /// Uses reference comparison only, so after any setter has run once the command stays dirty
    /// even if the value is set back. For example, FontSize 10→12→10 leaves rpIsDirty true while
    /// DirtyFontSize reports false.
    /// </summary>
    internal bool rpIsDirty
    {
      get
      {
        //first check to see if there are any differences
        if ((moOCMs != moCMs) || (moFontItem != moOrgFontItem))
        {
          return true;
        }
        return false;
      }
    }
    #endregion

    #region Public Editing Methods
    public override AFontItem FontItem
    {
      get
      {
        return moFontItem;
      }
      set
      {
        // The status is cleared before the early return, so even reassigning the same font forces
        // a fresh check.
        ResetStatus();

        if (value == moFontItem)
        {
          return;
        }

        // A subsetted embedded font holds only the glyphs it was used with, so it is swapped for
        // its matching system font. If no acceptable match exists, the user is warned and the font
        // is left as it was.
        if (value is PDFFontItem)
        {
          PDFFontItem oFontItem = value as PDFFontItem;
          PDFFont oPdfFont = oFontItem.PdfFont;
          if (oPdfFont.IsSubset)
          {
            EditableStatusEnu oStatus = GetEditableStatus(value);
            switch (oStatus)
            {
              case EditableStatusEnu.Unknown:
              case EditableStatusEnu.DenyNoSystemFont:
                mo_DocInfo.Page.Document.Documents.DisplayWarning(String.Format(Mirilix.Properties.Resources.ErrMsgCannotSetSubsettedFont, value.FamilyName));
                return;
              case EditableStatusEnu.Allow:
              case EditableStatusEnu.AllowEmbedRequired:
                value = oPdfFont.MatchingFontItem;
                break;
              default:
                break;
            }          
          }
        }

        // This tests the font being replaced, before moFontItem changes.
        if (moFontItem.ByteStyle != AFontItem.ByteStyleEnu.OneByte)
        {
          mo_DocInfo.SetSingleByteFontFlag();
        }

        mo_DocInfo.SetDirtyFlag();


        float oWidth;
        int oUnicode;
        string strUnicode;
        int oEncoded;
        float charWidth;
        float oNewWidth;
        float oDelta;
        PDFTextChar oLastChar = this.Last;
        // Re-encodes each character into the new font. The code is mapped to Unicode through the
        // old font, the first character of that string is encoded in the new font, and width and
        // delta x are recomputed. The run's end is compared before and after: 10.5 text units
        // growing to 11.0 at HoriScale 1 and FontSize 12 goes from 126 to 132, and the 6-unit
        // delta is passed to UpdateWidth.
        if (oLastChar != null)
        {
          oWidth = (oLastChar.OffsetX + oLastChar.Width) * moCMs.HoriScale * moCMs.FontSize;

          foreach (PDFTextChar oChar in m_oChars)
          {
            oChar.ResetComparisions();

            oUnicode = oChar.rdUnicode;
            
            // moFontItem still refers to the old font here; assigning value before the loop would
            // decode the codes with the wrong font.
            strUnicode = moFontItem.GetUnicode(oUnicode);

            oEncoded = value.EncodeUnicode(strUnicode[0]);
            oChar.rdUnicode = oEncoded;

            charWidth = (float)value.GetWidth(oEncoded);
            oChar.Width = charWidth;

            oChar.UpdateDeltaX(moCMs.FontSize, moCMs.CharSpace, moCMs.WordSpace);
          }

          moFontItem = value;
      
          oLastChar = this.Last;

          float oCurrentWidth = (oLastChar.OffsetX + oLastChar.Width) * moCMs.HoriScale * moCMs.FontSize;

          oNewWidth = oCurrentWidth - oWidth;

          UpdateWidth(oNewWidth, 0);
        }
        else
        {
          // With no characters, only the reference changes and nothing needs to shift.
          moFontItem = value;
        }
        
      }
    }

    internal AFontItem rpOriginalFontItem
    {
      get
      {
        return moOrgFontItem;
      }
    }

    internal bool rpIsFontChanged
    {
      get { return moFontItem != moOrgFontItem; }
    }

    public float FontSize
    {
      get
      {
        return moCMs.FontSize;
      }
      set
      {
        if (value == moCMs.FontSize)
        {
          return;
        }

        mo_DocInfo.SetDirtyFlag();

        // The run's length scales linearly with font size, so only the difference is passed on. A
        // run 100 units long at size 10 changed to 12 gives a ratio of 1.2 and a delta of 20.
        float oFontSizeRatio = value / moCMs.FontSize;

        PDFTextChar oLastChar = this.Last;
        float oCurrentWidth = oLastChar == null ? 0.0f : (oLastChar.OffsetX + oLastChar.Width) * moCMs.HoriScale * moCMs.FontSize;

        float oNewWidth = (oCurrentWidth * oFontSizeRatio) - oCurrentWidth;


        // Copy-on-write: the first edit detaches the original values before the edited set
        // changes. Every setter below repeats this step.
        if (moCMs == moOCMs)
        {
          moOCMs = (CommandMetrics)moCMs.Clone();
        }
        moCMs.FontSize = value;

        //update width calculations, then shift remaining text
        UpdateWidth(oNewWidth, 0);
      }
    }

    /// <summary>
    /// The rp* getters return the original, parsed values; the public properties return the edited
    /// ones.
    /// </summary>
    internal float rp_Tf
    {
      get
      {
        return moOCMs.FontSize;
      }
    }

    /// <summary>
    /// False while no metric has been edited. Otherwise it compares with PDFNumber.Compare rather
    /// than ==, as the other numeric Dirty* properties do.
    /// </summary>
    internal Boolean DirtyFontSize
    {
      get
      {
        if (moCMs == moOCMs)
        {
          return false;
        }
        return PDFNumber.Compare(moCMs.FontSize, moOCMs.FontSize) != 0;
      }
    }

    public float CharSpace
    {
      get
      {
        return moCMs.CharSpace;
      }
      set
      {
        if (value == moCMs.CharSpace)
        {
          return;
        }

        mo_DocInfo.SetDirtyFlag();

        // The run is measured before and after the delta x refresh, so the difference is what the
        // new spacing adds or removes across the whole run.
        PDFTextChar oLastChar = this.Last;
        float oCurrentWidth = (oLastChar.OffsetX + oLastChar.Width) * moCMs.HoriScale * moCMs.FontSize;


        if (moCMs == moOCMs)
        {
          moOCMs = (CommandMetrics)moCMs.Clone();
        }
        moCMs.CharSpace = value;

        //update delta x in all characters
        UpdateCharactersDeltaX();

        float oAfterChangedWidth = (oLastChar.OffsetX + oLastChar.Width) * moCMs.HoriScale * moCMs.FontSize;

        float oNewWidth = oAfterChangedWidth - oCurrentWidth;


        //update width calculations, then shift remaining text
        UpdateWidth(oNewWidth, 0);
      }
    }

    internal float rpTc
    {
      get
      {
        return moOCMs.CharSpace;
      }
    }

    internal Boolean DirtyCharSpace
    {
      get
      {
        if (moCMs == moOCMs)
        {
          return false;
        }
        return PDFNumber.Compare(moCMs.CharSpace, moOCMs.CharSpace) != 0;
      }
    }

    public float WordSpace
    {
      get
      {
        return moCMs.WordSpace;
      }
      set
      {
        if (value == moCMs.WordSpace)
        {
          return;
        }

        mo_DocInfo.SetDirtyFlag();

        PDFTextChar oLastChar = this.Last;
        float oCurrentWidth = (oLastChar.OffsetX + oLastChar.Width) * moCMs.HoriScale * moCMs.FontSize;


        if (moCMs == moOCMs)
        {
          moOCMs = (CommandMetrics)moCMs.Clone();
        }
        moCMs.WordSpace = value;

        //update delta x in all characters
        UpdateCharactersDeltaX();

        float oAfterChangedWidth = (oLastChar.OffsetX + oLastChar.Width) * moCMs.HoriScale * moCMs.FontSize;


        float oNewWidth = oAfterChangedWidth - oCurrentWidth;

        //update width calculations, then shift remaining text
        UpdateWidth(oNewWidth, 0);
      }
    }

    internal float rpTw
    {
      get
      {
        return moOCMs.WordSpace;
      }
    }

    internal Boolean DirtyWordSpace
    {
      get
      {
        if (moCMs == moOCMs)
        {
          return false;
        }
        return PDFNumber.Compare(moCMs.WordSpace, moOCMs.WordSpace) != 0;
      }
    }

    public float HoriScale
    {
      get
      {
        return moCMs.HoriScale;
      }
      set
      {
        if (value == moCMs.HoriScale)
        {
          return;
        }

        mo_DocInfo.SetDirtyFlag();

        // As with FontSize, the width scales with the ratio. The owner is also given the new scale
        // before the following text is shifted.
        float oHoriScaleRatio = value / moCMs.HoriScale;


        PDFTextChar oLastChar = this.Last;
        float oCurrentWidth = oLastChar == null ? 0.0f : (oLastChar.OffsetX + oLastChar.Width) * moCMs.HoriScale * moCMs.FontSize;
        float oNewWidth = (oCurrentWidth * oHoriScaleRatio) - oCurrentWidth;


        if (moCMs == moOCMs)
        {
          moOCMs = (CommandMetrics)moCMs.Clone();
        }
        moCMs.HoriScale = value;

        mo_Owner.UpdateHScale(moCMs.HoriScale);

        //update width calculations, then shift remaining text
        UpdateWidth(oNewWidth, 0);
      }
    }

    internal float rpTh
    {
      get
      {
        return moOCMs.HoriScale;
      }
    }

    internal Boolean DirtyHoriScale
    {
      get
      {
        if (moCMs == moOCMs)
        {
          return false;
        }
        return PDFNumber.Compare(moCMs.HoriScale, moOCMs.HoriScale) != 0;
      }
    }

    public float Rise
    {
      get
      {
        return moCMs.Rise;
      }
      set
      {
        if (value == moCMs.Rise)
        {
          return;
        }

        // Rise only moves glyphs vertically through TextMatrix, so no width update follows.
        mo_DocInfo.SetDirtyFlag();


        if (moCMs == moOCMs)
        {
          moOCMs = (CommandMetrics)moCMs.Clone();
        }
        moCMs.Rise = value;
      }
    }

    internal float rpTs
    {
      get
      {
        return moOCMs.Rise;
      }
    }

    internal Boolean DirtyRise
    {
      get
      {
        if (moCMs == moOCMs)
        {
          return false;
        }
        return PDFNumber.Compare(moCMs.Rise, moOCMs.Rise) != 0;
      }
    }

    public int TextColor
    {
      get
      {
        return moCMs.Color.RGBColor;
      }

      set
      {
        if (value == moCMs.Color.RGBColor)
        {
          return;
        }

        mo_DocInfo.SetDirtyFlag();

        // FromArgb reads value as 0xAARRGGBB. Alpha is ignored and each channel maps to 0..1, so
        // 0xFF8000 gives 1, about 0.502 and 0. The edited color is stored as DeviceRGB whatever
        // color space the original used.
        Color oColor = Color.FromArgb(value);
        float oR = oColor.R / 255f;
        float oG = oColor.G / 255f;
        float oB = oColor.B / 255f;
        float[] oComponents = new float[] { oR, oG, oB };

        if (moCMs == moOCMs)
        {
          moOCMs = (CommandMetrics)moCMs.Clone();
        }
        moCMs.Color = new PDFContentCleanseEditText.ColorSpaceEdit("DeviceRGB", oComponents, value);
      }
    }

    internal PDFContentCleanseEditText.ColorSpaceEdit rpTextColor
    {
      get { return moCMs.Color; }
    }

    internal PDFContentCleanseEditText.ColorSpaceEdit rpOTextColor
    {
      get { return moOCMs.Color; }
    }

    internal Boolean DirtyTextColor
    {
      get
      {
        if (moCMs == moOCMs)
        {
          return false;
        }
        return !moCMs.Color.Equals(moOCMs.Color);
      }
    }

    public int RenderMode
    {
      get
      {
        return moCMs.RenderMode;
      }

      set
      {
        if (value == moCMs.RenderMode)
        {
          return;
        }

        mo_DocInfo.SetDirtyFlag();

        if (moCMs == moOCMs)
        {
          moOCMs = (CommandMetrics)moCMs.Clone();
        }

        moCMs.RenderMode = value;

      }
    }

    internal Int32 rpTr
    {
      get
      {
        return moOCMs.RenderMode;
      }
    }

    internal Boolean DirtyRenderMode
    {
      get
      {
        if (moCMs == moOCMs)
        {
          return false;
        }
        return moCMs.RenderMode != moOCMs.RenderMode;
      }
    }

    public float OutlineWidth
    {
      get
      {
        return moCMs.OutlineWidth;
      }

      set
      {
        if (value == moCMs.OutlineWidth)
        {
          return;
        }

        mo_DocInfo.SetDirtyFlag();

        if (moCMs == moOCMs)
        {
          moOCMs = (CommandMetrics)moCMs.Clone();
        }

        moCMs.OutlineWidth = value;
      }
    }

    internal Single rpOutlineWidth
    {
      get
      {
        return moOCMs.OutlineWidth;
      }
    }

    internal Boolean DirtyOutlineWidth
    {
      get
      {
        if (moCMs == moOCMs)
        {
          return false;
        }
        return PDFNumber.Compare(moCMs.OutlineWidth, moOCMs.OutlineWidth) != 0;
      }
    }

    public int OutlineColor
    {
      get
      {
        // With no outline color assigned, the getter reports 0. The setter therefore cannot skip
        // the null case, and it creates a color object even for 0.
        return moCMs.OutlineColor?.RGBColor ?? 0;
      }

      set
      {
        if (moCMs.OutlineColor != null && value == moCMs.OutlineColor.RGBColor)
        {
          return;
        }

        mo_DocInfo.SetDirtyFlag();

        Color oColor = Color.FromArgb(value);
        float oR = (float)oColor.R / 255;
        float oG = (float)oColor.G / 255;
        float oB = (float)oColor.B / 255;
        float[] oComponents = new float[] { oR, oG, oB };

        if (moCMs == moOCMs)
        {
          moOCMs = (CommandMetrics)moCMs.Clone();
        }
        moCMs.OutlineColor = new PDFContentCleanseEditText.ColorSpaceEdit("DeviceRGB", oComponents, value);
      }
    }

    internal PDFContentCleanseEditText.ColorSpaceEdit rpTknOutline
    {
      get { return moCMs.OutlineColor; }
    }

    internal PDFContentCleanseEditText.ColorSpaceEdit rpOTknOutline
    {
      get { return moOCMs.OutlineColor; }
    }

    internal Boolean DirtyTknOutline
    {
      get
      {
        if (moCMs == moOCMs)
        {
          return false;
        }
        return !moCMs.OutlineColor.Equals(moOCMs.OutlineColor);
      }
    }

    #endregion

    #region Private Editing Methods

    /// <summary>
    /// Recomputes each character's advance from the current size and spacing, then refreshes the
    /// command through the base UpdateWidth(false). Callers measure the run on either side of this
    /// call.
    /// </summary>
    private void UpdateCharactersDeltaX()
    {
      foreach (PDFTextChar oChar in m_oChars)
      {
        oChar.UpdateDeltaX(moCMs.FontSize, moCMs.CharSpace, moCMs.WordSpace);
      }
      UpdateWidth(false);
    }

    /// <summary>
    /// If the removed character carried NextCharDoesNotHaveBufferChar, the flag moves to its
    /// predecessor so the marker is not lost with the character. The following text moves back by
    /// the character's width in text space: width 0.5 at HoriScale 1 and FontSize 12 shifts it by
    /// -6.
    /// </summary>
    internal void RemoveTextChar(PDFTextChar pChar, out RectangleF pModified)
    {
      if ((pChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.NextCharDoesNotHaveBufferChar) == PDFTextChar.SpecialCharTypeEnu.NextCharDoesNotHaveBufferChar && pChar.Previous != null)
      {
        pChar.Previous.SpecialType |= PDFTextChar.SpecialCharTypeEnu.NextCharDoesNotHaveBufferChar;
      }

      m_oChars.Remove(pChar);
      UpdateWidth(-pChar.Width * moCMs.HoriScale * moCMs.FontSize, 0, out pModified);
    }

    /// <summary>
    /// pBeforeChar must belong to this command; otherwise IndexOf returns -1 and List.Insert throws
    /// for that index.
    /// </summary>
    internal void InsertTextCharBefore(PDFTextChar pBeforeChar, PDFTextChar pChar, out RectangleF pModified)
    {
      m_oChars.Insert(m_oChars.IndexOf(pBeforeChar), pChar);
      UpdateWidth(pChar.Width * moCMs.HoriScale * moCMs.FontSize, 0, out pModified);
    }

    /// <summary>
    /// The NextCharDoesNotHaveBufferChar flag is handed from the previous character to the new one,
    /// unless the previous one ends a hard line or lies on another line.
    /// </summary>
    internal void AppendTextChar(PDFTextChar pChar, out RectangleF pModified)
    {
      m_oChars.Add(pChar);
      UpdateWidth(false);

      PDFTextChar oPreviousChar = pChar.Previous;
      if (oPreviousChar != null
        && (oPreviousChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.NextCharDoesNotHaveBufferChar) == PDFTextChar.SpecialCharTypeEnu.NextCharDoesNotHaveBufferChar
        && (oPreviousChar.SpecialType & PDFTextChar.SpecialCharTypeEnu.HardLineReturn) != PDFTextChar.SpecialCharTypeEnu.HardLineReturn)
      {
        bool oSameLine = true;
        APDFTextCommand oPreviousCommand = oPreviousChar.TextCommand;
        // Only a neighbour in another command with the same rotation and writing mode is tested;
        // in every other case the characters count as being on one line. The baseline distance is
        // a plain x or y difference when unrotated, otherwise the distance between parallel lines.
        // More than half a line height means a new line; for example, 10 exceeds 14 / 2.
        if (oPreviousCommand != this && PDFUtil.CompareFloat(oPreviousCommand.Rotation, Rotation) && oPreviousCommand.WritingMode == WritingMode)
        {
          float oDistance;
          if (PDFUtil.CompareFloat(Rotation, 0f))
          {
            if (FontItem.WritingMode == AFontItem.WritingModeEnu.Horizontal)
            {
              oDistance = Math.Abs(oPreviousCommand.StartPoint.Y - StartPoint.Y);
            }
            else
            {
              oDistance = Math.Abs(oPreviousCommand.StartPoint.X - StartPoint.X);
            }
          }
          else
          {
            oDistance = GraphicUtil.DistanceBetweenParallelLines(oPreviousCommand.StartPoint, StartPoint, EndPoint);
          }

          if (oDistance > GetLineHeight() / 2f)
          {
            oSameLine = false;
          }
        }

        if (oSameLine)
        {
          // XOR clears the bit here because the condition above proved it is set.
          oPreviousChar.SpecialType ^= PDFTextChar.SpecialCharTypeEnu.NextCharDoesNotHaveBufferChar;
          pChar.SpecialType |= PDFTextChar.SpecialCharTypeEnu.NextCharDoesNotHaveBufferChar;
        }
      }

      // The width is added after the flag handoff, and the returned rectangle covers the shifted
      // area.
      UpdateWidth(pChar.Width * moCMs.HoriScale * moCMs.FontSize, 0, out pModified);
    }

    /// <summary>
    /// A character the font cannot encode (code 0) leaves the text unchanged, and pModified stays
    /// empty.
    /// </summary>
    internal void ReplaceTextChar(PDFTextChar pChar, char pNewChar, out RectangleF pModified)
    {
      pModified = RectangleF.Empty;

      int oEncoded = moFontItem.EncodeUnicode(pNewChar);
      if (oEncoded == 0)
      {
        return;
      }

      float oOldWidth = pChar.Width;
      float oNewWidth = FontItem.GetWidth(oEncoded);
      float oWordSpace = 0.0f;
      if (oEncoded == 32)
      {
        oWordSpace = WordSpace;
      }

      // Advance in text units is (glyph width × size + Tc + Tw for code 32) / size. For width 0.5,
      // size 10, Tc 1 and Tw 2 on a space: (5 + 1 + 2) / 10 = 0.8.
      float oDeltaX = (oNewWidth * FontSize + CharSpace + oWordSpace) / FontSize;
      pChar.Update(oEncoded, oDeltaX, 0.0f, oNewWidth);

      float oWidthChange = oNewWidth - oOldWidth;
      UpdateWidth(oWidthChange * moCMs.HoriScale * moCMs.FontSize, 0, out pModified);

      PointF[] oBounds = pChar.GetBounds();
      RectangleF oCharBox = GraphicUtil.FindBoundingBoxPoints(oBounds);
      // The reported area joins the new glyph's box with the region shifted by UpdateWidth.
      pModified = GraphicUtil.FindBoundingBoxRectangles(new RectangleF[] { oCharBox, pModified });
    }

    /// <summary>
    /// Returns null when the command is empty or nothing is selected, and returns this when the
    /// first and last characters are both selected, whatever lies between. Otherwise unselected
    /// ends are cut off. For example, with A B C D E and B, C selected, the command splits at B,
    /// that piece splits at D, and the piece holding B C is returned.
    /// </summary>
    public PDFTextCommandEdit SplitSelected()
    {
      if (m_oChars.Count == 0)
      {
        return null;
      }

      PDFTextChar oFirst = First;
      PDFTextChar oLast = Last;
      if (oFirst.Selected && oLast.Selected)
      {
        return this;
      }

      PDFTextChar oStart = oFirst;
      while (!oStart.Selected && oStart != oLast)
      {
        oStart = oStart.Next;
      }

      PDFTextChar oEnd = oLast;
      while (!oEnd.Selected && oEnd != oFirst)
      {
        oEnd = oEnd.Previous;
      }

      // The scans stop at the far end, so a missing selection shows up here as an unselected
      // character.
      if (!oStart.Selected || !oEnd.Selected)
      {
        return null;
      }

      if (oEnd == oLast)
      {
        return Split(oStart);
      }

      if (oStart == oFirst)
      {
        Split(oEnd.Next);
        return this;
      }

      PDFTextCommandEdit oSelected = Split(oStart);
      oSelected.Split(oEnd.Next);
      return oSelected;
    }

    /// <summary>
    /// Replaces moTm, not moCtm, with a copy of pMatrix and disposes the old matrix. It then
    /// recomputes the character advances.
    /// </summary>
    internal void UpdateCTM(Matrix pMatrix)
    {
      if (moTm != null)
      {
        moTm.Dispose();
      }
      moTm = pMatrix.Clone();
      UpdateCharactersDeltaX();


    }

    /// <summary>
    /// The copied text matrix is advanced past each character's spacing and delta x, scaled to text
    /// space, so the new empty command starts where this one ends.
    /// </summary>
    public PDFTextCommandEdit AddEmptyCommandAfter()
    {
      Matrix oTmpTM = moTm.Clone();
      foreach (PDFTextChar oChar in m_oChars)
      {
        oTmpTM.Translate(oChar.Spacing * moCMs.FontSize * moCMs.HoriScale, 0);
        oTmpTM.Translate(oChar.DeltaX * moCMs.FontSize * moCMs.HoriScale, 0);
      }

      PDFTextCommandEdit oTextCommand = new PDFTextCommandEdit(moFontItem, moOrgFontItem, mo_DocInfo, moCtm, oTmpTM, moCMs, moOCMs, moDefaultEditStatus);

      // The owner is told about the new command before the linked list is rewired, so it ends up
      // between this and the old Next.
      this.mo_Owner.AddCommandAfter(this, oTextCommand);

      oTextCommand.Next = Next;
      if (Next != null)
        Next.Previous = oTextCommand;
      Next = oTextCommand;
      oTextCommand.Previous = this;

      oTextCommand.UpdateWidth(false);

      return oTextCommand;
    }

    /// <summary>
    /// The characters move, not the empty space. A new command takes over all characters at the
    /// same start matrix and follows this one, which is left empty and returned.
    /// </summary>
    public PDFTextCommandEdit AddEmptyCommandBefore()
    {
      Matrix oTmpTM = moTm.Clone();
      PDFTextCommandEdit oTextCommand = new PDFTextCommandEdit(moFontItem, moOrgFontItem, mo_DocInfo, moCtm, oTmpTM, moCMs, moOCMs, moDefaultEditStatus);

      foreach (PDFTextChar oChar in m_oChars)
      {
        oChar.TextCommand = oTextCommand;
        oTextCommand.AddTextChar(oChar);
      }

      oTextCommand.Next = Next;
      if (Next != null)
        Next.Previous = oTextCommand;
      Next = oTextCommand;
      oTextCommand.Previous = this;
      oTextCommand.UpdateWidth(false);

      this.mo_Owner.AddCommandAfter(this, oTextCommand);

      m_oChars.Clear();
      UpdateWidth(false);
      return this;
    }

    /// <summary>
    /// Splits off the PDFTextChars from pSplitChar on into a new PDFTextCommand. Throws if pSplitChar is not part of this command
    /// </summary>
    public PDFTextCommandEdit Split(PDFTextChar pSplitChar)
    {
      return Split(pSplitChar, false);
    }

    /// <summary>
    /// Split off PDFTextChars following the pSplitChar into a new PDFTextCommand. If pEmpty is true, will add an empty
    /// command between the newly split off command and this command.
    /// </summary>
    public PDFTextCommandEdit Split(PDFTextChar pSplitChar, bool pEmpty)
    {
      // If pSplitChar is the first character, all characters move and this command is left empty.
      // A one-character command is returned unchanged.
      int oIndex = m_oChars.IndexOf(pSplitChar);

      if (oIndex < 0)
      {
        throw new Exception("Character must be contained within command in order to split");
      }

      int oCount = m_oChars.Count;

      if (oCount == 1)
      {
        return this;
      }

      List<PDFTextChar> oCharacters = m_oChars.GetRange(oIndex, oCount - oIndex);
      m_oChars.RemoveRange(oIndex, oCount - oIndex);
      UpdateWidth(false);

      // The new command starts where the remaining characters end, found by advancing a copy of
      // the text matrix past their spacing and delta x.
      Matrix oTmpTM = moTm.Clone();
      foreach (PDFTextChar oChar in m_oChars)
      {
        oTmpTM.Translate(oChar.Spacing * moCMs.FontSize * moCMs.HoriScale, 0);
        oTmpTM.Translate(oChar.DeltaX * moCMs.FontSize * moCMs.HoriScale, 0);
      }

      PDFTextCommandEdit oNewCommand = new PDFTextCommandEdit(moFontItem, moOrgFontItem, mo_DocInfo, moCtm, oTmpTM, moCMs, moOCMs, moDefaultEditStatus);

      foreach(PDFTextChar oChar in oCharacters)
      {
        oChar.TextCommand = oNewCommand;
        oNewCommand.AddTextChar(oChar);
      }

      oNewCommand.UpdateWidth(false);

      mo_Owner.AddCommandAfter(this, oNewCommand);

      // With pEmpty, the chain becomes this → empty → new, and the empty command is returned
      // rather than the one holding the characters.
      if (pEmpty == true)
      {
        PDFTextCommandEdit oEmptyCommand = new PDFTextCommandEdit(moFontItem, moOrgFontItem, mo_DocInfo, moCtm, oTmpTM, moCMs, moOCMs, moDefaultEditStatus);
        // The empty and split commands start from the same oTmpTM; each constructor keeps its own
        // clone.
        mo_Owner.AddCommandAfter(this, oEmptyCommand);

        oEmptyCommand.UpdateWidth(false);

        oNewCommand.Previous = oEmptyCommand;
        oEmptyCommand.Previous = this;
        oNewCommand.Next = Next;
        oEmptyCommand.Next = oNewCommand;
         
         if (oNewCommand.Next != null)
         {
           oNewCommand.Next.Previous = oNewCommand;
         }
         Next = oEmptyCommand;

         oNewCommand = oEmptyCommand;
      }
      else
      {
        oNewCommand.Previous = this;
        oNewCommand.Next = Next;
        if(oNewCommand.Next != null)
        {
          oNewCommand.Next.Previous = oNewCommand;
        }
        Next = oNewCommand;
      }

      return oNewCommand;
    }

    /// <summary>
    /// Moves this command to a new line. Its width is measured in device space, text-positioning
    /// items on the rest of the line are shifted by that width, and a newline item is added after
    /// the previous command's owner.
    /// </summary>
    public void InsertLineReturn()
    {
      float oWidth = 0.0f;
      PDFTextChar oLastChar = this.Last;
      if (oLastChar != null)
        oWidth = (oLastChar.OffsetX + oLastChar.Width) * this.HoriScale * this.FontSize;


      // Mapping the run's two end points through the CTM and the text matrix gives its width in
      // device space.
      PointF[] oPoints = new PointF[] { new PointF(0, 0), new PointF(oWidth, 0) };
      Matrix oMatrix = moCtm.Clone();
      oMatrix.Multiply(moTm);

      //Get the units per point factor
      oMatrix.TransformPoints(oPoints);


      PDFTextCommandEdit oTextCommand = Previous as PDFTextCommandEdit;
      float oXOffset = 0.0f;
      bool oHasNewLines = false;
      // Walks back along the current line. Horizontal-only newline items (y offset within 0.05 of
      // 0) are summed negatively into oXOffset, undoing the horizontal moves made earlier on the
      // line for the new newline item.
      while (oTextCommand != null && !oTextCommand.EndOfLine)
      {
        ParseCommandItemTextNewline oTextNewline = oTextCommand.mo_Owner.rpTextNewline;
        if (oTextNewline != null)
        {
          float oPdfXOffset = oTextNewline.XOffset;
          float oPdfYOffset = oTextNewline.YOffset;

          if (PDFNumber.Compare(oPdfYOffset, 0, 0.05) == 0)
          {
            oXOffset -= oTextNewline.XOffset;
          }

          oHasNewLines = true;
        }
        oTextCommand = oTextCommand.Previous as PDFTextCommandEdit;
      }



      //if there is a textNewline command ahead of this one, decrement its offset by the width of this command
      oTextCommand = this;
      bool oModifiedRest = false;
      while (oTextCommand != null && !oTextCommand.EndOfLine)
      {
        if (!oHasNewLines && !oModifiedRest)
        {
          ParseCommandItemTextNewline oTextNewline = oTextCommand.mo_Owner.rpTextNewline;
          if (oTextNewline != null)
          {
            float oPdfXOffset = oTextNewline.XOffset;
            float oPdfYOffset = oTextNewline.YOffset;

            // A newline item that moves vertically ends the adjustment.
            if (PDFNumber.Compare(oPdfYOffset, 0, 0.05) != 0)
            {
              break;
            }

            // The device-space width is mapped back through the inverse of the item's own matrix,
            // so the offset is added in that item's units.
            PointF[] oPoints2 = (PointF[])oPoints.Clone();
            Matrix oTextNewlineMatrix = oTextNewline.GenerateTextMatrix();
            oTextNewlineMatrix.Invert();
            oTextNewlineMatrix.TransformPoints(oPoints2);
            float oModifyLeftNewWidth = oPoints2[1].X - oPoints2[0].X;

            oPdfXOffset = oPdfXOffset + oModifyLeftNewWidth;
            oTextNewline.XOffset = oPdfXOffset;
            oModifiedRest = true;
          }
        }

        // Text matrix items are shifted whether or not a newline was adjusted before them.
        ParseCommandItemTextMatrix oTextMatrix = oTextCommand.mo_Owner.rpTextMatrix;
        if (oTextMatrix != null)
        {
          oModifiedRest = true;

          PointF[] oPoints2 = (PointF[])oPoints.Clone();

          Matrix oMatrix2 = oTextMatrix.GenerateTextMatrix();
          oMatrix2.Invert();
          oMatrix2.TransformPoints(oPoints2);

          float oModifyLeftNewWidth2 = oPoints2[1].X - oPoints2[0].X;

          oTextMatrix.UpdateOffset(oModifyLeftNewWidth2, 0);
        }

        oTextCommand = oTextCommand.Next as PDFTextCommandEdit;
      }

      PDFTextChar oFirstChar = this.First;
      if (oFirstChar != null)
      {
        if (oFirstChar.Previous != null)
        {
          oFirstChar.Previous.SpecialType |= PDFTextChar.SpecialCharTypeEnu.NextCharDoesNotHaveBufferChar;
        }
      }

      // Default line spacing is 1.15 × font size downward, so size 10 gives -11.5.
      float oPDFFontSize = -(this.FontSize * 1.15f);

      // When other items were shifted or earlier newlines exist, the newline that ends the line
      // lends its y offset to the new line. Its x offset is reset to minus the sum of the
      // horizontal newline offsets before it.
      if (oModifiedRest || oHasNewLines)
      {
        if (oTextCommand != null)
        {
          if (oTextCommand.EndOfLine && oTextCommand.mo_Owner != null)
          {
            ParseCommandItemTextNewline oTextNewline = oTextCommand.mo_Owner.rpTextNewline;
            if (oTextNewline != null)
            {
              oPDFFontSize = oTextNewline.YOffset;

              float oNewLineDiff = 0.0f;
              oTextCommand = oTextCommand.Previous as PDFTextCommandEdit;
              while (oTextCommand != null && !oTextCommand.EndOfLine)
              {
                ParseCommandItemTextNewline oTempTextNewline = oTextCommand.mo_Owner.rpTextNewline;
                if (oTempTextNewline != null)
                {
                  float oPdfXOffset = oTempTextNewline.XOffset;
                  float oPdfYOffset = oTempTextNewline.YOffset;

                  if (PDFNumber.Compare(oPdfYOffset, 0, 0.05) == 0)
                  {
                    oNewLineDiff += oTempTextNewline.XOffset;
                  }


                }
                oTextCommand = oTextCommand.Previous as PDFTextCommandEdit;
              }

              oTextNewline.XOffset = -oNewLineDiff;

            }
          }
        }
      }
      ParseCommandItemTextNewline oTextNewItem = new ParseCommandItemTextNewline(oXOffset, oPDFFontSize, moCtm, moTm);


      // With no previous command, nothing is inserted.
      if (Previous != null)
        ((PDFTextCommandEdit)Previous).mo_Owner.AddCommandAfter(oTextNewItem);
    }

    /// <summary>
    /// True only when the owner has a newline item flagged New.
    /// </summary>
    public bool ContainsNewLineReturn
    {
      get
      {
        ParseCommandItemTextNewline oInfo = mo_Owner.rpTextNewline;
        return oInfo != null ? oInfo.New : false;
      }
    }

    /// <summary>
    /// Newline items without the New flag are left in place. Otherwise null is passed to the
    /// owner's AddCommandAfter.
    /// </summary>
    public void DeleteNewLineReturn()
    {
      ParseCommandItemTextNewline oInfo = mo_Owner.rpTextNewline;
      if (oInfo != null && oInfo.New)
      {
        mo_Owner.AddCommandAfter(null);
      }
    }

    private void UpdateWidth(float pWidth, float pHeight)
    {
      RectangleF oSecond;
      UpdateWidth(pWidth, pHeight, out oSecond);
    }

    /// <summary>
    /// Propagates a width change (pWidth, pHeight in text space) along this command's line. The
    /// delta is mapped to device space through CTM × Tm. pModified starts from this command's quad
    /// points and grows with each command visited.
    /// </summary>
    private void UpdateWidth(float pWidth, float pHeight, out RectangleF pModified)
    {
      //user bounding box rather than starting point
      //note: m_oQuadPoints contains all four selection handles of the command

      PointF[] oPoints = new PointF[] { new PointF(0, 0), new PointF(pWidth, 0), new PointF(0, pHeight) };
      Matrix oMatrix = moCtm.Clone();
      oMatrix.Multiply(moTm);

      GraphicUtil.TransformPoints(oMatrix, oPoints);
      oMatrix.Dispose();
      pModified = GraphicUtil.FindBoundingBoxPoints(m_oQuadPoints);

      // we want to match to unit space
      PDFContentCleanseEditText oCommand = mo_Owner.rpCommand as PDFContentCleanseEditText;
      FormObject oFormItem = oCommand.DocObject as FormObject;

      RectangleF oDirty;
      // For text inside a registered form, the delta is mapped into form space with the inverse of
      // the command's CTM and added to the form's dirty rectangle. That rectangle is never reduced
      // below the form's bounding box.
      if (oFormItem != null && mo_DocInfo.rdFormDictionary.TryGetValue(oFormItem, out oDirty))
      {
        PointF[] oClone = (PointF[])oPoints.Clone();

        Matrix oMatFormMatrix = oCommand.CTM.Clone();
        oMatFormMatrix.Invert();
        GraphicUtil.TransformPoints(oMatFormMatrix, oClone);
        oMatFormMatrix.Dispose();

        float oLeftNewWidth = oClone[1].X - oClone[0].X;
        float oBottomNewWidth = oClone[2].Y - oClone[0].Y;

        oDirty.Width += oLeftNewWidth;
        oDirty.Height += oBottomNewWidth;

        RectangleF oFormBBox = mo_DocInfo.rdFormBBox[oFormItem];

        if (oDirty.Width < oFormBBox.Width)
        {
          oDirty.Width = oFormBBox.Width;
        }
        if (oDirty.Height < oFormBBox.Height)
        {
          oDirty.Height = oFormBBox.Height;
        }

        mo_DocInfo.rdFormDictionary[oFormItem] = oDirty;
      }

      PDFTextCommandEdit oCommands = this;
      bool oFoundRemainingText = false;
      // Only the first horizontal newline item on the line gets its x offset increased, and a
      // vertical one stops the walk. Each text matrix item met is moved by the delta in its own
      // space; for example, a 12-unit device delta through an item matrix scaling by 2 becomes 6
      // units.
      while (oCommands != null && !oCommands.EndOfLine)
      {
        pModified = GraphicUtil.FindBoundingBoxRectangles(new RectangleF[] { pModified, GraphicUtil.FindBoundingBoxPoints(oCommands.m_oQuadPoints) });      

        //still need to evaluate current command
        if (oFoundRemainingText == false)
        {
          ParseCommandItemTextNewline oTextNewline = oCommands.mo_Owner.rpTextNewline;
          if (oTextNewline != null)
          {
            float oPdfXOffset = oTextNewline.XOffset;
            float oPdfYOffset = oTextNewline.YOffset;

            if (PDFNumber.Compare(oPdfYOffset, 0, 0.05) != 0)
            {
              break;
            }

            PointF[] oPoints2 = (PointF[])oPoints.Clone();


            Matrix oMatrix2 = oTextNewline.GenerateTextMatrix();
            oMatrix2.Invert();
            GraphicUtil.TransformPoints(oMatrix2, oPoints2); 
            float oModifyLeftNewWidth = oPoints2[1].X - oPoints2[0].X;

            oPdfXOffset = oPdfXOffset + oModifyLeftNewWidth;
            oTextNewline.XOffset = oPdfXOffset;
            oFoundRemainingText = true;
            oMatrix2.Dispose();
          }
        }


        ParseCommandItemTextMatrix oTextMatrix = oCommands.mo_Owner.rpTextMatrix;
        if (oTextMatrix != null)
        {
          oFoundRemainingText = true;
          PointF[] oPoints2 = (PointF[])oPoints.Clone();

          Matrix oMatrix2 = oTextMatrix.GenerateTextMatrix();
          oMatrix2.Invert();
          GraphicUtil.TransformPoints(oMatrix2, oPoints2); 

          float oModifyLeftNewWidth = oPoints2[1].X - oPoints2[0].X;
          float oModifyBottomNewWidth = oPoints2[2].Y - oPoints2[0].Y;

          oTextMatrix.UpdateOffset(oModifyLeftNewWidth, oModifyBottomNewWidth);
          oMatrix2.Dispose();
        }

        oCommands = oCommands.Next as PDFTextCommandEdit;

        if (oCommands != null)
        {
          pModified = GraphicUtil.FindBoundingBoxRectangles(new RectangleF[] { pModified, GraphicUtil.FindBoundingBoxPoints(oCommands.m_oQuadPoints) });      
        }
      }


      //need to adjust newline width on end of line command
      if (oFoundRemainingText)
      {
        // If anything was shifted, the newline ending the line (when its owner is not NextLine)
        // loses the same delta, so the next line keeps its position.
        if (oCommands != null)
        {
          if (oCommands.EndOfLine && oCommands.mo_Owner != null && !oCommands.mo_Owner.NextLine)
          {
            ParseCommandItemTextNewline oTextNewLine = oCommands.mo_Owner.rpTextNewline;
            if (oTextNewLine != null)
            {
              PointF[] oPoints2 = (PointF[])oPoints.Clone();


              Matrix oMatrix2 = oTextNewLine.GenerateTextMatrix();
              oMatrix2.Invert();
              GraphicUtil.TransformPoints(oMatrix2, oPoints2);
              float oModifyLeftNewWidth = oPoints2[1].X - oPoints2[0].X;


              float osXOffset = oTextNewLine.XOffset;
              osXOffset -= oModifyLeftNewWidth;
              oTextNewLine.XOffset = osXOffset;
              oMatrix2.Dispose();

            }

          }
        }
      }
    }
    #endregion

    #region Public Overriding Methods
    /// <summary>
    /// m_oPrevious must be set, because it is dereferenced without a check. The method marks the
    /// owner droppable and unlinks this command from its neighbours.
    /// </summary>
    public void Drop()
    {
      mo_Owner.Droppable = true;
      m_oPrevious.Next = m_oNext;
      if (m_oNext != null)
      {
        m_oNext.Previous = m_oPrevious;
      }
    }
    #endregion
  }
}
