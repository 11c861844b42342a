/*
 * Models one editable run of PDF text whose characters share one set of text-state metrics, one
 * text matrix and one CTM, and keeps the surrounding content stream consistent when the run
 * changes. Each property setter marks the owning text data dirty, snapshots the pre-edit metrics
 * on the first change and, when the run's width changes, calls UpdateFlow. UpdateFlow shifts the
 * newline and text-matrix items of the following commands on the same line and grows any cached
 * form bounding box by the same amount. Commands form a doubly linked list through Previous and
 * Next. The split, insert and line-return methods relink that list and register each new command
 * with the shared parse item through AddSplitCommand, so SetCommandItemText has to run before
 * those methods, HoriScale or any setter that reaches UpdateFlow.
 */
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
using DradeZa.Properties;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DradeZa.Fonts.TextData.TextCommand
{
    /// <summary>
    /// The core invariant is the pair of metrics references. While m_oCommandMetrics and
    /// m_oCommandMetricsOriginal point at the same object, no setter has changed anything. The
    /// first effective setter call replaces the original reference with a clone, and later edits
    /// change only the current object, so every dirty check can start with a reference comparison.
    /// </summary>
    public class PDFTextCommandEdit : APDFTextCommand
    {
        /// <summary>
        /// GetEditableStatus caches its result here through EditableStatus. Unknown only means "not
        /// computed yet", because GetEditableStatus picks one of the other three values for every
        /// font it receives.
        /// </summary>
        public enum EditableStatusEnu
        {
            Unknown,
            Allow,
            /// <summary>
            /// Given to subset PDF fonts that are standard 14 fonts or have a full system match.
            /// SetFontItem swaps such a font for its matching font instead of installing it.
            /// </summary>
            AllowEmbedRequired,
            /// <summary>
            /// Given when the PDF font has no cleaned PostScript name, or when its matching score
            /// is below 1.0. SetFontItem then reports an error and keeps the current font.
            /// </summary>
            DenyNoSystemFont,
        }

        /// <summary>
        /// The text rendering modes RenderMode holds (the PDF Tr operand; 3 is invisible text).
        /// </summary>
        public enum TextRenderModeEnum
        {
            RenderModeFill = 0,
            /// <summary>
            /// Matches Tr 2, fill then stroke. RenderMode is a plain int and accepts values that
            /// have no member here.
            /// </summary>
            RenderModeFillStroke = 2,
        }

        /// <summary>
        /// The content-stream item this command was parsed from. It stays null until
        /// SetCommandItemText runs. HoriScale, DocObject, the split and line-return methods,
        /// FixFormObjectBBox and every UpdateFlow walk dereference it.
        /// </summary>
        private ParseCommandItemTextEdit m_oParseCommand;
        /// <summary>
        /// The font held at construction. FontItemDirty and PropertiesDirty compare it with the
        /// current font by reference, and split commands inherit it unchanged.
        /// </summary>
        private AFontItem m_oFontItemOriginal;
        /// <summary>
        /// Owned copy of the text matrix. It is cloned when stored and again when read through TM,
        /// so outside changes have to go through UpdateTextMatrix.
        /// </summary>
        private BBMatrix m_oTM;
        /// <summary>
        /// Stored as passed, without a clone. TextRenderMatrix, TextPositionMatrix and UpdateFlow
        /// clone it before multiplying, so it is never changed in place here.
        /// </summary>
        private BBMatrix m_oCtm;
        private CommandMetrics m_oCommandMetrics;
        /// <summary>
        /// Snapshot used by the *Original and *Dirty members. It starts as the same object as
        /// m_oCommandMetrics. Each setter clones the current metrics into it just before the first
        /// mutation, so the snapshot holds the values from before any edit.
        /// </summary>
        private CommandMetrics m_oCommandMetricsOriginal;
        /// <summary>
        /// Lazily computed editability, guarded by the instance lock in EditableStatus and
        /// ClearEditableStatus.
        /// </summary>
        private EditableStatusEnu m_eEditStatus;

        /// <summary>
        /// Builds the metrics from the parsed text state with no fill or outline colour and an
        /// outline width of 1. The colours arrive later through SetCommandItemText. The original
        /// metrics alias the current ones, so the new command starts with nothing dirty.
        /// </summary>
        internal PDFTextCommandEdit(AFontItem pFontItem, PDFTextData pTextData, PDFTextState pTextState, BBMatrix pCtm)
            : base(pFontItem, pTextData)
        {
            this.m_oCtm = pCtm;
            this.m_oFontItemOriginal = pFontItem;
            this.m_oCommandMetrics = new CommandMetrics(pTextState.FontSize, pTextState.CharSpace, pTextState.WordSpace, pTextState.Scale,
                pTextState.Rise, null, pTextState.Render, 1.0f, null);
            this.m_oCommandMetricsOriginal = this.m_oCommandMetrics;
            this.m_oTM = pTextState.TM.Clone();
            this.m_eEditStatus = EditableStatusEnu.Unknown;
            this.m_oParseCommand = null;
        }

        /// <summary>
        /// Creates a sibling for the split and insert methods, with the same font pair, CTM, status
        /// and metrics values. The two metrics objects are cloned separately, so the new command's
        /// references always differ. Its PropertiesDirty is therefore true from the start, and its
        /// per-property checks compare values even when the source had no edits.
        /// </summary>
        private PDFTextCommandEdit(AFontItem pFontItem, AFontItem pFontItemOriginal, PDFTextData pTextData, BBMatrix pCtm, BBMatrix pTm,
            CommandMetrics pCommandMetrics, CommandMetrics pCommandMetricsOrignal, EditableStatusEnu pEditStatus)
            : base(pFontItem, pTextData)
        {
            this.m_oCtm = pCtm;
            this.m_oCommandMetrics = pCommandMetrics.Clone();
            this.m_oCommandMetricsOriginal = pCommandMetricsOrignal.Clone();
            this.m_oFontItemOriginal = pFontItemOriginal;
            this.m_oTM = pTm.Clone();
            this.m_eEditStatus = pEditStatus;
            this.m_oParseCommand = null;
        }

        public int RenderMode
        {
            get { return this.m_oCommandMetrics.RenderMode; }
            set
            {
                // Each setter follows one order: return on an equal value, mark the text data
                // dirty, snapshot the metrics if they are still shared, then mutate. The equality
                // check comes first so that setting the current value neither dirties the data nor
                // splits the references.
                if (value == this.m_oCommandMetrics.RenderMode)
                    return;
                    
                this.m_oTextData.SetDirtyFlag();
                
                // The clone has to happen before the assignment, or the snapshot would hold the
                // new value and the edit would be invisible to RenderModeDirty. Only the first
                // edit of any property clones, because the references differ afterwards.
                if(ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal))
                    this.m_oCommandMetricsOriginal = this.m_oCommandMetrics.Clone();
                
                this.m_oCommandMetrics.RenderMode = value;
            }
        }

        public float OutlineWidth
        {
            get { return this.m_oCommandMetrics.OutlineWidth; }
            set
            {
                // Outline width does not enter the run-width formula used here (last offset plus
                // width, times HoriScale and FontSize), so no UpdateFlow call follows.
                if (value == this.m_oCommandMetrics.OutlineWidth)
                    return;

                this.m_oTextData.SetDirtyFlag();

                if (ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal))
                    this.m_oCommandMetricsOriginal = this.m_oCommandMetrics.Clone();

                this.m_oCommandMetrics.OutlineWidth = value;
            }
        }

        public int OutlineColor
        {
            get { return this.m_oCommandMetrics.OutlineColor?.RGBColor ?? 0; }
            set
            {
                // The null-conditional on OutlineColor lets the first assignment pass when no
                // outline colour exists yet. The getter returns 0 in that case.
                if (value == this.m_oCommandMetrics.OutlineColor?.RGBColor)
                    return;
                    
                this.m_oTextData.SetDirtyFlag();
                
                if (ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal))
                    this.m_oCommandMetricsOriginal = this.m_oCommandMetrics.Clone();
                
                // The int is read as ARGB and only the RGB channels are kept, each divided by 255
                // for a DeviceRGB colour. For example, 0xFF8000 gives {1.0, 0.502, 0.0}. The int
                // itself is stored with the colour, so the getter returns exactly the assigned
                // value.
                var bbcolor = BBColor.FromArgb(value);
                var color = new[] { bbcolor.R / 255.0f, bbcolor.G / 255.0f, bbcolor.B / 255.0f };

                this.m_oCommandMetrics.OutlineColor = new PDFContentCleanseEditText.ColorSpaceEdit("DeviceRGB", color, value);
            }
        }

        public float FontSize
        {
            get { return this.m_oCommandMetrics.FontSize; }
            set
            {
                if (value == this.m_oCommandMetrics.FontSize)
                    return;
                    
                this.m_oTextData.SetDirtyFlag();
                
                // The run's extent in text space is the last character's OffsetX plus Width, times
                // HoriScale and FontSize. Scaling that extent by new/old size gives the shift for
                // the text that follows. Example: OffsetX 0.9, Width 0.5, HoriScale 1 and size 10
                // give 14. Changing the size to 12 gives a ratio of 1.2 and deltaX 16.8 − 14 =
                // 2.8.
                var sizeRatio = value / this.m_oCommandMetrics.FontSize;
                var lastChar = this.Last;
                // An empty command has no last character, so its run width is zero.
                var chunkSize = lastChar == null ? 0.0f : (lastChar.OffsetX + lastChar.Width) * this.m_oCommandMetrics.HoriScale * this.m_oCommandMetrics.FontSize;
                var deltaX = (chunkSize * sizeRatio) - chunkSize;

                // The snapshot is taken after the old size has been used in the ratio and before
                // the new size is stored. FontSizeDirty then compares 10 against 12 in the example
                // above.
                if (ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal))
                    this.m_oCommandMetricsOriginal = this.m_oCommandMetrics.Clone();

                this.m_oCommandMetrics.FontSize = value;

                // The shift is handed on after the metrics change, so the following text, its
                // positioning items and any form bounding box move by the same 2.8 units.
                this.UpdateFlow(deltaX, 0.0f);
            }
        }

        public float CharSpace
        {
            get { return this.m_oCommandMetrics.CharSpace; }
            set
            {
                if (value == this.m_oCommandMetrics.CharSpace)
                    return;

                this.m_oTextData.SetDirtyFlag();

                // Character spacing enters each character's DeltaX rather than scaling the whole
                // run, so no ratio applies. The end of the run is measured once now and once after
                // UpdateDeltas, and the difference drives UpdateFlow. This first reading must come
                // before the metrics change.
                var lastChar = this.Last;
                var lastCharOldSize = 0.0f;

                if (!this.IsEmpty)
                    lastCharOldSize = (lastChar.OffsetX + lastChar.Width) * this.m_oCommandMetrics.HoriScale * this.m_oCommandMetrics.FontSize;

                if (ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal))
                    this.m_oCommandMetricsOriginal = this.m_oCommandMetrics.Clone();

                this.m_oCommandMetrics.CharSpace = value;

                if (!this.IsEmpty)
                {
                    // Recomputes every DeltaX with the new spacing and rebuilds the command. The
                    // second reading below follows it, so the subtraction yields the real change
                    // in run length.
                    this.UpdateDeltas();

                    var deltaX = ((lastChar.OffsetX + lastChar.Width) * this.m_oCommandMetrics.HoriScale * this.m_oCommandMetrics.FontSize) - lastCharOldSize;
                    this.UpdateFlow(deltaX, 0.0f);
                }
            }
        }

        public float WordSpace
        {
            get { return this.m_oCommandMetrics.WordSpace; }
            set
            {
                if (value == this.m_oCommandMetrics.WordSpace)
                    return;

                this.m_oTextData.SetDirtyFlag();
                
                // Uses the same measure, update and measure-again sequence as CharSpace. Word
                // spacing reaches DeltaX through UpdateDeltaX, which receives both spacings.
                var lastChar = this.Last;
                var lastCharOldSize = 0.0f;
                
                if (!this.IsEmpty)
                    lastCharOldSize = (lastChar.OffsetX + lastChar.Width) * this.m_oCommandMetrics.HoriScale * this.m_oCommandMetrics.FontSize;

                if (ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal))
                    this.m_oCommandMetricsOriginal = this.m_oCommandMetrics.Clone();

                this.m_oCommandMetrics.WordSpace = value;

                // An empty command has no extent to measure, so only the stored value changes.
                if (!this.IsEmpty)
                {
                    this.UpdateDeltas();

                    var deltaX = ((lastChar.OffsetX + lastChar.Width) * this.m_oCommandMetrics.HoriScale * this.m_oCommandMetrics.FontSize) - lastCharOldSize;
                    this.UpdateFlow(deltaX, 0.0f);
                }
            }
        }

        public float HoriScale
        {
            get { return this.m_oCommandMetrics.HoriScale; }
            set
            {
                if (value == this.m_oCommandMetrics.HoriScale)
                    return;

                this.m_oTextData.SetDirtyFlag();

                // Uses the same ratio method as FontSize. Halving HoriScale from 1 to 0.5 on a
                // 14-unit run gives deltaX 7 − 14 = −7, which pulls the following text 7 units
                // left.
                var sizeRatio = value / this.m_oCommandMetrics.HoriScale;
                var lastChar = this.Last;
                var chunkSize = lastChar == null ? 0.0f : (lastChar.OffsetX + lastChar.Width) * this.m_oCommandMetrics.HoriScale * this.m_oCommandMetrics.FontSize;
                var deltaX = (chunkSize * sizeRatio) - chunkSize;

                if (ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal))
                    this.m_oCommandMetricsOriginal = this.m_oCommandMetrics.Clone();

                this.m_oCommandMetrics.HoriScale = value;

                // The only setter that also pushes its value into the parse item, so
                // SetCommandItemText must already have run before HoriScale is set.
                this.m_oParseCommand.UpdateHorizontalScaling(this.m_oCommandMetrics.HoriScale);

                this.UpdateFlow(deltaX, 0.0f);
            }
        }

        public float Rise
        {
            get { return this.m_oCommandMetrics.Rise; }
            set
            {
                // Rise moves glyphs vertically within the run without changing its advance, so no
                // flow update follows.
                if (value == this.m_oCommandMetrics.Rise)
                    return;
                    
                this.m_oTextData.SetDirtyFlag();
                
                if (ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal))
                    this.m_oCommandMetricsOriginal = this.m_oCommandMetrics.Clone();
                    
                this.m_oCommandMetrics.Rise = value;
            }
        }
        
        public int TextColor
        {
            get { return this.m_oCommandMetrics.Color.RGBColor; }
            set
            {
                // The getter and this comparison read Color directly, so both rely on
                // SetCommandItemText having supplied a fill colour. The conversion below is the
                // same ARGB-to-DeviceRGB step used by OutlineColor.
                if (value == this.m_oCommandMetrics.Color.RGBColor)
                    return;

                this.m_oTextData.SetDirtyFlag();

                if (ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal))
                    this.m_oCommandMetricsOriginal = this.m_oCommandMetrics.Clone();

                var bbcolor = BBColor.FromArgb(value);
                var color = new[] { bbcolor.R / 255.0f, bbcolor.G / 255.0f, bbcolor.B / 255.0f };

                this.m_oCommandMetrics.Color = new PDFContentCleanseEditText.ColorSpaceEdit("DeviceRGB", color, value);
            }
        }

        public EditableStatusEnu EditableStatus
        {
            // The result is computed on the first read and cached until ClearEditableStatus or
            // SetFontItem resets it. Synchronized locks the instance, so two threads reading at
            // once compute it only once and see the same value.
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                if (this.m_eEditStatus == EditableStatusEnu.Unknown)
                    this.m_eEditStatus = this.GetEditableStatus(this.m_oFontItem);
                
                return this.m_eEditStatus;
            }
        }

        /// <summary>
        /// Non-PDF font items are allowed outright. For a PDF font, the cleaned PostScript name is
        /// reduced to letters, digits and commas and tested against the standard 14 fonts. A
        /// standard font, or one whose matching system font scores at least 1.0, is allowed, with
        /// AllowEmbedRequired whenever the PDF font is a subset. Every other case is denied.
        /// pFontItem can differ from the current font, which is how SetFontItem checks a candidate.
        /// </summary>
        private EditableStatusEnu GetEditableStatus(AFontItem pFontItem)
        {
            var status = EditableStatusEnu.Unknown;

            if (!(pFontItem is PDFFontItem pdfItem))
            {
                status = EditableStatusEnu.Allow;
            }
            else
            {
                var fontName = pdfItem.PDFFont.PostscriptNameClean;

                if (fontName == null)
                {
                    status = EditableStatusEnu.DenyNoSystemFont;
                }
                else
                {
                    // Walks backwards so that Remove never shifts characters still waiting to be
                    // visited. Example: "Ab-Cd,Ef Gh" becomes "AbCd,EfGh"; the hyphen and the
                    // space are dropped, the comma is kept.
                    for (var i = fontName.Length - 1; i >= 0; --i)
                    {
                        var c = fontName[i];
                        if (!char.IsLetterOrDigit(c) && c != ',')
                            fontName = fontName.Remove(i, 1);
                    }
                    
                    if (Standard14.IsStandardFont(fontName, out _, out _))
                    {
                        if (pdfItem.PDFFont.Subset)
                            status = EditableStatusEnu.AllowEmbedRequired;
                        else
                            status = EditableStatusEnu.Allow;
                    }
                    else
                    {
                        // The matching item is read and then discarded; only its getter call comes
                        // before MatchingFontItemValue is tested.
                        var dummy = pdfItem.PDFFont.MatchingFontItem;
                        // Only a score of 1.0 or more counts as a match. Anything lower, including
                        // partial matches, leads to DenyNoSystemFont.
                        if (pdfItem.PDFFont.MatchingFontItemValue >= 1.0f)
                        {
                            if (pdfItem.PDFFont.Subset)
                                status = EditableStatusEnu.AllowEmbedRequired;
                            else
                                status = EditableStatusEnu.Allow;
                        }
                        else
                        {
                            status = EditableStatusEnu.DenyNoSystemFont;
                        }
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Takes the same instance lock as the EditableStatus getter, so a reset cannot interleave
        /// with a computation that is in progress.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        internal void ClearEditableStatus()
        {
            this.m_eEditStatus = EditableStatusEnu.Unknown;
        }

        public AFontItem GetMatchingSytemFont()
        {
            // A non-PDF font is returned as itself. For a PDF font the PDF font's matching item is
            // returned, which InsertLineReturn tries first when a font lacks a space glyph.
            if (!(this.m_oFontItem is PDFFontItem pdfItem))
                return this.m_oFontItem;

            return pdfItem.PDFFont.MatchingFontItem;
        }

        internal void SetCommandItemText(ParseCommandItemTextEdit pCommandItemText)
        {
            // Passes null colours, so both colour branches of the full overload are skipped and
            // only the parse item is linked.
            this.SetCommandItemText(pCommandItemText, null, 1.0f, null);
        }

        /// <summary>
        /// Attaches the parse item and fills in the colours that the constructor left null. While
        /// the original metrics are still the shared object, writing the current one updates both.
        /// Once a snapshot exists, each side gets its own clone, so later changes to one never
        /// reach the other. The outline width is applied only together with a non-null outline
        /// colour.
        /// </summary>
        internal void SetCommandItemText(ParseCommandItemTextEdit pCommandItemText, PDFContentCleanseEditText.ColorSpaceEdit pColor,
            float pOutlineWidth, PDFContentCleanseEditText.ColorSpaceEdit pOutlineColor)
        {
            this.m_oParseCommand = pCommandItemText;

            if (pColor != null)
            {
                this.m_oCommandMetrics.Color = pColor.Clone();

                if (!ReferenceEquals(this.m_oCommandMetricsOriginal, this.m_oCommandMetrics))
                    this.m_oCommandMetricsOriginal.Color = pColor.Clone();
            }

            if (pOutlineColor != null)
            {
                this.m_oCommandMetrics.OutlineColor = pOutlineColor.Clone();
                this.m_oCommandMetrics.OutlineWidth = pOutlineWidth;

                if (!ReferenceEquals(this.m_oCommandMetricsOriginal, this.m_oCommandMetrics))
                {
                    this.m_oCommandMetricsOriginal.OutlineColor = pOutlineColor.Clone();
                    this.m_oCommandMetricsOriginal.OutlineWidth = pOutlineWidth;
                }
            }
        }

        public void SetFontItem(AFontItem value, bool pCheckEditStatus = true)
        {
            // Cleared before the identity check, so even setting the same font again forces a
            // fresh computation on the next EditableStatus read.
            this.ClearEditableStatus();

            if (ReferenceEquals(value, this.m_oFontItem))
                return;

            // With pCheckEditStatus, a subset PDF font is never installed as it is. An editable
            // subset is replaced by its matching font. A denied one reports an error through the
            // document collection and returns before anything is marked dirty or changed. Passing
            // false skips this check and installs the font directly.
            if (value is PDFFontItem pdfItem && pCheckEditStatus)
            {
                var pdfFont = pdfItem.PDFFont;
                if (pdfFont.Subset)
                {
                    switch (this.GetEditableStatus(value))
                    {
                        case EditableStatusEnu.Unknown:
                        case EditableStatusEnu.DenyNoSystemFont:
                            this.m_oTextData.Page.Document.Documents.DoError(string.Format(Resources.ErrMsgCannotSetSubsettedFont, value.FamilyName));
                            return;
                        case EditableStatusEnu.Allow:
                        case EditableStatusEnu.AllowEmbedRequired:
                            value = pdfFont.MatchingFontItem;
                            break;
                    }
                }
            }

            this.m_oTextData.SetDirtyFlag();

            // For a non-empty command, the old run extent is measured first. Then every character
            // takes its width from the new font, has its cached encoding and glyph cleared, and
            // gets a DeltaX recomputed with the current size and spacing. The difference in extent
            // moves the following text. An empty command only swaps the font.
            var lastChar = this.Last;
            if (lastChar != null)
            {
                var lastCharOldSize = (lastChar.OffsetX + lastChar.Width) * this.m_oCommandMetrics.HoriScale * this.m_oCommandMetrics.FontSize;

                foreach (var textChar in this.m_oChars)
                {
                    textChar.ClearOriginalEncoding();
                    textChar.ClearGlyph();
                    textChar.Width = value.GetWidthFromUnicode(textChar.Char);
                    textChar.UpdateDeltaX(this.m_oCommandMetrics.FontSize, this.m_oCommandMetrics.CharSpace, this.m_oCommandMetrics.WordSpace);
                }

                // Assigned after the loop, which reads widths from value rather than from the
                // field.
                this.m_oFontItem = value;

                var deltaX = ((lastChar.OffsetX + lastChar.Width) * this.m_oCommandMetrics.HoriScale * this.m_oCommandMetrics.FontSize) - lastCharOldSize;
                this.UpdateFlow(deltaX, 0.0f);
                return;
            }

            this.m_oFontItem = value;
        }

        /// <summary>
        /// The *Original members read the snapshot. Until the first edit, the snapshot is the
        /// current metrics object, so they return current values.
        /// </summary>
        internal float FontSizeOriginal => this.m_oCommandMetricsOriginal.FontSize;

        internal float CharSpaceOriginal => this.m_oCommandMetricsOriginal.CharSpace;

        internal float WordSpaceOriginal => this.m_oCommandMetricsOriginal.WordSpace;

        internal float HoriScaleOriginal => this.m_oCommandMetricsOriginal.HoriScale;

        internal float RiseOriginal => this.m_oCommandMetricsOriginal.Rise;

        internal PDFContentCleanseEditText.ColorSpaceEdit TextColorOriginal => this.m_oCommandMetricsOriginal.Color;

        internal PDFContentCleanseEditText.ColorSpaceEdit TextColorCommand => this.m_oCommandMetrics.Color;

        internal int RenderModeOriginal => this.m_oCommandMetricsOriginal.RenderMode;

        internal float OutlineWidthOriginal => this.m_oCommandMetricsOriginal.OutlineWidth;

        internal PDFContentCleanseEditText.ColorSpaceEdit OutlineColorCommand => this.m_oCommandMetrics.OutlineColor;

        internal PDFContentCleanseEditText.ColorSpaceEdit OutlineColorOriginal => this.m_oCommandMetricsOriginal.OutlineColor;
        
        internal AFontItem FontItemOriginal => this.m_oFontItemOriginal;

        /// <summary>
        /// Reaches through the parse item, so it is only valid after SetCommandItemText.
        /// </summary>
        internal DocObject DocObject => this.m_oParseCommand.Cleanser.DocObject;

        internal CommandMetrics CurrentCommandMetrics => this.m_oCommandMetrics;

        internal ParseCommandItemTextEdit ParseCommand => this.m_oParseCommand;

        /// <summary>
        /// True once any metrics setter has made a change or the font object differs, even if a
        /// value was later set back. For example, FontSize 10 → 12 → 10 leaves the references
        /// apart, so PropertiesDirty stays true while FontSizeDirty is false.
        /// </summary>
        internal bool PropertiesDirty => ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal) == false ||
            !ReferenceEquals(this.m_oFontItem, this.m_oFontItemOriginal);

        internal BBMatrix Ctm => this.m_oCtm;

        internal bool IsEmpty => this.m_oChars.Count == 0;

        internal bool FontItemDirty => !ReferenceEquals(this.m_oFontItem, this.m_oFontItemOriginal);

        /// <summary>
        /// Each per-property check returns false while no snapshot exists and otherwise compares
        /// the two values. Floats go through BBMath.Compare, where 0 means equal.
        /// </summary>
        internal bool FontSizeDirty
        {
            get
            {
                if (ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal))
                    return false;

                return BBMath.Compare(this.m_oCommandMetrics.FontSize, this.m_oCommandMetricsOriginal.FontSize) != 0;
            }
        }
        
        internal bool CharSpaceDirty
        {
            get
            {
                if (ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal))
                    return false;

                return BBMath.Compare(this.m_oCommandMetrics.CharSpace, this.m_oCommandMetricsOriginal.CharSpace) != 0;
            }
        }

        internal bool WordSpaceDirty
        {
            get
            {
                if (ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal))
                    return false;

                return BBMath.Compare(this.m_oCommandMetrics.WordSpace, this.m_oCommandMetricsOriginal.WordSpace) != 0;
            }
        }

        internal bool HoriScaleDirty
        {
            get
            {
                if (ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal))
                    return false;

                return BBMath.Compare(this.m_oCommandMetrics.HoriScale, this.m_oCommandMetricsOriginal.HoriScale) != 0;
            }
        }
        
        internal bool RiseDirty
        {
            get
            {
                if (ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal))
                    return false;

                return BBMath.Compare(this.m_oCommandMetrics.Rise, this.m_oCommandMetricsOriginal.Rise) != 0;
            }
        }

        internal bool TextColorDirty
        {
            get
            {
                if (ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal))
                    return false;

                return !this.m_oCommandMetrics.Color.Equals(this.m_oCommandMetricsOriginal.Color);
            }
        }

        internal bool RenderModeDirty
        {
            get
            {
                if (ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal))
                    return false;

                return this.m_oCommandMetrics.RenderMode != this.m_oCommandMetricsOriginal.RenderMode;
            }
        }

        internal bool OutlineWidthDirty
        {
            get
            {
                if (ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal))
                    return false;

                return BBMath.Compare(this.m_oCommandMetrics.OutlineWidth, this.m_oCommandMetricsOriginal.OutlineWidth) != 0;
            }
        }

        /// <summary>
        /// Compares through Equals on the current outline colour against the snapshot's.
        /// </summary>
        internal bool OutlineColorDirty
        {
            get
            {
                if (ReferenceEquals(this.m_oCommandMetrics, this.m_oCommandMetricsOriginal))
                    return false;

                return this.m_oCommandMetrics.OutlineColor.Equals(this.m_oCommandMetricsOriginal.OutlineColor) == false;
            }
        }
        
        public bool ContainsLineReturn
        {
            get
            {
                // True only when a newline item follows this command and starts a new line rather
                // than continuing the current one. A missing parse item or a missing newline item
                // gives false.
                if (this.m_oParseCommand == null || this.m_oParseCommand.CommandNewLine == null)
                    return false;

                return this.m_oParseCommand.CommandNewLine.ContinuesCurrentLine == false;
            }
        }

        public override AFontItem FontItem => this.m_oFontItem;

        /// <summary>
        /// Returns a clone, so callers cannot change the stored matrix.
        /// </summary>
        public override BBMatrix TM => this.m_oTM.Clone();
        
        public override BBMatrix TextRenderMatrix
        {
            get
            {
                // Builds the PDF text rendering matrix by prepending to a clone of the CTM: the
                // size/scale/rise matrix, then TM, then CTM. Example: size 12, HoriScale 1, rise 2
                // with identity TM and CTM gives [12 0 0 12 0 2].
                var renderMat = this.m_oCtm.Clone();
                renderMat.MultiplyPrepend(this.m_oTM);
                renderMat.MultiplyPrepend(new BBMatrix(this.m_oCommandMetrics.FontSize * this.m_oCommandMetrics.HoriScale, 0.0f, 0.0f,
                    this.m_oCommandMetrics.FontSize, 0.0f, this.m_oCommandMetrics.Rise));
                return renderMat;
            }
        }

        public override BBMatrix TextPositionMatrix
        {
            get
            {
                // The same product without the size/scale/rise stage, mapping unscaled text space
                // to device space. UpdateFlow builds this product inline from the fields.
                var renderMat = this.m_oCtm.Clone();
                renderMat.MultiplyPrepend(this.m_oTM);
                return renderMat;
            }
        }

        public IEnumerable<PDFTextCommandEdit> CommandsUntilEndOfParagraph
        {
            get
            {
                // Lazily yields the commands after this one up to the end of its paragraph; this
                // itself is never yielded. A command that ends a line continues the paragraph only
                // when it has its own newline item and the next command lines up with an earlier
                // line start within 0.075. Otherwise iteration stops there without yielding that
                // command. Every command visited must have a parse item.
                var currentCmd = this;
                while (currentCmd != null)
                {
                    var endOfLine = currentCmd.EndOfLine;
                    var nextMatchesLineStart = currentCmd.Next != null && currentCmd.Next.FindPreviousMatchingLineStartCommand(0.075f) != null;
                    var hasNewLine = currentCmd.m_oParseCommand.CommandNewLine != null;

                    if (endOfLine && (!nextMatchesLineStart || !hasNewLine))
                        break;

                    if (!ReferenceEquals(currentCmd, this))
                        yield return currentCmd;

                    currentCmd = currentCmd.Next as PDFTextCommandEdit;
                }
            }
        }

        private void UpdateDeltas()
        {
            // Recomputes every DeltaX from the current size and spacings, then rebuilds. Callers
            // measure the run before and after this call.
            foreach (var textChar in this.m_oChars)
                textChar.UpdateDeltaX(this.m_oCommandMetrics.FontSize, this.m_oCommandMetrics.CharSpace, this.m_oCommandMetrics.WordSpace);

            this.RebuildCommand(false);
        }

        internal void DeleteCharacter(PDFTextChar pChar, out BBRectangleF pInvalidRect)
        {
            // If the removed character ended a line, its predecessor, which may sit in the
            // previous command, takes over the end-of-line flag so the line break survives the
            // deletion.
            if (pChar.IsEOL && pChar.Previous != null)
                pChar.Previous.SpecialType |= PDFTextChar.SpecialCharTypeEnu.EndOfLine;

            this.m_oChars.Remove(pChar);
            // Following text is pulled left by the removed glyph's scaled width. Width 0.5 at size
            // 10 and HoriScale 1 gives a shift of −5.
            this.UpdateFlow(-pChar.Width * this.m_oCommandMetrics.HoriScale * this.m_oCommandMetrics.FontSize, 0.0f, out pInvalidRect);
        }

        internal void InsertCharacter(PDFTextChar pChar, PDFTextChar newChar, out BBRectangleF pInvalidRect)
        {
            // Inserts newChar just before pChar, which has to belong to this command. The
            // following text then moves right by newChar's scaled width.
            this.m_oChars.Insert(this.m_oChars.IndexOf(pChar), newChar);
            this.UpdateFlow(newChar.Width * this.m_oCommandMetrics.HoriScale * this.m_oCommandMetrics.FontSize, 0.0f, out pInvalidRect);
        }

        internal void AddCharacter(PDFTextChar pChar, out BBRectangleF pInvalidRect)
        {
            // Rebuilt before the end-of-line check, because that check compares this command's
            // StartPoint, EndPoint and height with the previous character's command.
            this.m_oChars.Add(pChar);
            this.RebuildCommand(false);

            var previousChar = pChar.Previous;
            // When the predecessor ends a line and is not a phantom space, the end-of-line flag
            // normally moves to the appended character. It stays only when the predecessor lies in
            // another command with the same rotation and writing mode whose start point is more
            // than half this command's height away, meaning a separate line.
            if (previousChar != null && previousChar.IsEOL && !previousChar.IsPhantomSpace)
            {
                var moveEndOfLine = true;
                var previousCommand = previousChar.TextCommand;

                if (!ReferenceEquals(previousCommand, this) && BBMath.Equals(previousCommand.Rotation, this.Rotation) &&
                    previousCommand.WritingMode == this.WritingMode)
                {
                    float distance;
                    // With no rotation, the distance is along the axis across the lines: Y for
                    // horizontal writing, X otherwise. A rotated command measures the
                    // perpendicular distance from the previous start point to the line through
                    // this command's start and end.
                    if (BBMath.IsZero(this.Rotation))
                    {
                        if (this.FontItem.WritingMode == WritingModeEnum.Horizontal)
                            distance = Math.Abs(previousCommand.StartPoint.Y - this.StartPoint.Y);
                        else
                            distance = Math.Abs(previousCommand.StartPoint.X - this.StartPoint.X);
                    }
                    else
                    {
                        distance = GraphicUtil.DistanceBetweenParallelLines(previousCommand.StartPoint, this.StartPoint, this.EndPoint);
                    }

                    // Example: with a command height of 12 the cut-off is 6. A distance of 14
                    // keeps the flag on the previous character, while 4 moves it to the new one.
                    if (distance > this.GetCommandHeight() / 2.0f)
                        moveEndOfLine = false;
                }

                if (moveEndOfLine)
                {
                    // XOR toggles the predecessor's flag, and OR sets it on the appended
                    // character.
                    previousChar.SpecialType ^= PDFTextChar.SpecialCharTypeEnu.EndOfLine;
                    pChar.SpecialType |= PDFTextChar.SpecialCharTypeEnu.EndOfLine;
                }
            }

            this.UpdateFlow(pChar.Width * this.m_oCommandMetrics.HoriScale * this.m_oCommandMetrics.FontSize, 0.0f, out pInvalidRect);
        }

        internal void ReplaceChar(PDFTextChar pChar, char pNewChar, out BBRectangleF pInvalidRect)
        {
            var oldWidth = pChar.Width;
            // The width is taken from the current font for the new code point, so a character the
            // font lacks gets whatever GetWidthFromUnicode returns.
            var newWidth = this.FontItem.GetWidthFromUnicode(pNewChar);
            var wordSpace = 0.0f;

            if (this.FontItem.GetByteLength(pNewChar) == 1 && pNewChar == ' ')
                wordSpace = this.WordSpace;

            // DeltaX is (width × size + char spacing + word spacing) divided by size, so it is
            // stored per unit of font size. Word spacing counts only for a one-byte space code, as
            // in PDF. Example: width 0.25, size 10, char spacing 1 and word spacing 2 for a space
            // give (2.5 + 1 + 2) / 10 = 0.55.
            var deltaX = (newWidth * this.FontSize + this.CharSpace + wordSpace) / this.FontSize;
            pChar.ReplaceChar(pNewChar, deltaX, 0.0f, newWidth);

            var widthChange = newWidth - oldWidth;
            this.UpdateFlow(widthChange * this.m_oCommandMetrics.HoriScale * this.m_oCommandMetrics.FontSize, 0.0f, out pInvalidRect);

            // The invalid rectangle from UpdateFlow is widened to include the replaced character's
            // new bounds, so the repaint area also covers the glyph itself.
            var charBounds = GraphicUtil.FindBoundingBoxPoints(pChar.GetBounds());
            pInvalidRect = GraphicUtil.FindBoundingBoxRectangles(new[] { charBounds, pInvalidRect });
        }

        public PDFTextCommandEdit SplitSelected()
        {
            // Returns null when the command is empty or nothing in it is selected. Returns this
            // when both ends are selected. Otherwise it splits so that the selected characters end
            // up in a command of their own, and returns that command.
            if (this.m_oChars.Count == 0)
                return null;

            var firstChar = this.First;
            var lastChar = this.Last;

            if (firstChar.Selected && lastChar.Selected)
                return this;

            var selectionStart = firstChar;
            var selectionEnd = lastChar;

            // Scans from each end for the first and last selected characters. Characters between
            // them are treated as selected without being checked.
            while (!selectionStart.Selected && !ReferenceEquals(selectionStart, lastChar))
                selectionStart = selectionStart.Next;

            while (!selectionEnd.Selected && !ReferenceEquals(selectionEnd, firstChar))
                selectionEnd = selectionEnd.Previous;

            if (!selectionStart.Selected || !selectionEnd.Selected)
                return null;

            // The selection reaches the end, so one split before the selection start returns the
            // tail.
            if (ReferenceEquals(selectionEnd, lastChar))
                return this.Split(selectionStart);

            // The selection starts at the first character, so a split after the selection end
            // leaves the selected head in this command.
            if (ReferenceEquals(selectionStart, firstChar))
            {
                this.Split(selectionEnd.Next);
                return this;
            }

            // A selection in the middle takes two splits: the first produces a command that starts
            // at the selection, and the second cuts its tail off after the selection end.
            var selectedCommand = this.Split(selectionStart);
            selectedCommand.Split(selectionEnd.Next);
            return selectedCommand;
        }

        public List<PDFTextCommandEdit> SplitOnHasGlyph(AFontItem pFontItem)
        {
            // Cuts the command into runs in which every character either has or lacks a glyph in
            // pFontItem, and returns only the runs that have glyphs. Example: with chars a, b, X,
            // c where X lacks a glyph, it splits at X and at c and returns [a b] and [c]. An empty
            // command, or a single character without a glyph, gives an empty list.
            var result = new List<PDFTextCommandEdit>();

            if (this.m_oChars.Count == 0)
                return result;

            if (this.m_oChars.Count == 1)
            {
                if (pFontItem.HasGlyph(this.First.Char))
                    result.Add(this);

                return result;
            }

            var firstChar = this.First;
            var lastChar = this.Last;
            var currentChar = firstChar;
            var nextChar = firstChar.Next;
            var currentCommand = this;

            // After each split, the characters moved into the tail point at the new command, so
            // the loop stops once nextChar belongs to a later command.
            while (nextChar != null && ReferenceEquals(nextChar.TextCommand, currentCommand))
            {
                var currentHasGlyph = pFontItem.HasGlyph(currentChar.Char);
                var nextHasGlyph = pFontItem.HasGlyph(nextChar.Char);

                while (currentHasGlyph == nextHasGlyph)
                {
                    // Reaching the original last character means the rest of the command shares
                    // one status, and the current run is kept only if it has glyphs.
                    if (ReferenceEquals(nextChar, lastChar))
                    {
                        if (currentHasGlyph)
                            result.Add(currentCommand);

                        return result;
                    }

                    nextChar = nextChar.Next;
                    nextHasGlyph = pFontItem.HasGlyph(nextChar.Char);
                }

                // Splitting at the first character whose status differs leaves a uniform run in
                // currentCommand and continues with the tail.
                var splitCommand = currentCommand.Split(nextChar);

                if (currentHasGlyph)
                    result.Add(currentCommand);

                currentCommand = splitCommand;
                currentChar = nextChar;
                nextChar = currentChar.Next;
            }

            if (pFontItem.HasGlyph(currentChar.Char))
                result.Add(currentCommand);

            return result;
        }

        public PDFTextCommandEdit AddEmptyCommandAfter()
        {
            // The new command's TM starts where this run ends. That position comes from
            // translating a copy of TM by each character's Spacing and DeltaX.
            var textMatrix = this.m_oTM.Clone();

            foreach (var textChar in this.m_oChars)
            {
                // Both values are per unit of font size, so they are scaled by FontSize and
                // HoriScale. With DeltaX 0.55, size 10 and HoriScale 1, each character moves the
                // origin 5.5 units.
                textMatrix.Translate(textChar.Spacing * this.m_oCommandMetrics.FontSize * this.m_oCommandMetrics.HoriScale, 0.0f);
                textMatrix.Translate(textChar.DeltaX * this.m_oCommandMetrics.FontSize * this.m_oCommandMetrics.HoriScale, 0.0f);
            }

            var newCommand = new PDFTextCommandEdit(this.m_oFontItem, this.m_oFontItemOriginal, this.m_oTextData, this.m_oCtm, textMatrix,
                this.m_oCommandMetrics, this.m_oCommandMetricsOriginal, this.m_eEditStatus);

            // Registered with the shared parse item before it is linked in after this command.
            this.m_oParseCommand.AddSplitCommand(this, newCommand);

            newCommand.Next = this.Next;
            if (this.Next != null)
                this.Next.Previous = newCommand;

            this.Next = newCommand;
            newCommand.Previous = this;
            newCommand.RebuildCommand(false);

            return newCommand;
        }

        public PDFTextCommandEdit AddEmptyCommandBefore()
        {
            // Moves every character into a new command at the same TM, links it after this one and
            // leaves this command empty. The returned object is this, now the empty command in
            // front, so callers must follow Next to reach the characters, as InsertLineReturn
            // does.
            var textMatrix = this.m_oTM.Clone();
            var newCommand = new PDFTextCommandEdit(this.m_oFontItem, this.m_oFontItemOriginal, this.m_oTextData, this.m_oCtm, textMatrix,
                this.m_oCommandMetrics, this.m_oCommandMetricsOriginal, this.m_eEditStatus);

            foreach (var textChar in this.m_oChars)
            {
                textChar.TextCommand = newCommand;
                newCommand.AddChar(textChar);
            }

            newCommand.Next = this.Next;
            if (this.Next != null)
                this.Next.Previous = newCommand;

            this.Next = newCommand;
            newCommand.Previous = this;
            newCommand.RebuildCommand(false);

            // Registered only after the new command holds the characters and has been rebuilt.
            // This command is cleared and rebuilt as empty last.
            this.m_oParseCommand.AddSplitCommand(this, newCommand);

            this.m_oChars.Clear();
            this.RebuildCommand(false);

            return this;
        }

        public PDFTextCommandEdit Split(PDFTextChar pSplitChar)
        {
            return this.Split(pSplitChar, false);
        }

        public PDFTextCommandEdit Split(PDFTextChar pSplitChar, bool pEmpty)
        {
            // Moves pSplitChar and everything after it into a new command whose TM starts where
            // the remaining characters end, and links it after this command. A split at index 0 of
            // a longer command moves every character and leaves this command empty.
            var splitIndex = this.m_oChars.IndexOf(pSplitChar);
            if (splitIndex < 0)
                throw new Exception("Character must be contained within command in order to split");

            var charCount = this.m_oChars.Count;
            // A single-character command is returned unchanged, whichever character was given.
            if (charCount == 1)
                return this;

            // The tail is copied before RemoveRange, so its characters can be moved to the new
            // command. The remaining part is rebuilt before its end position is measured.
            var movedChars = this.m_oChars.GetRange(splitIndex, charCount - splitIndex);
            this.m_oChars.RemoveRange(splitIndex, charCount - splitIndex);
            this.RebuildCommand(false);

            var textMatrix = this.m_oTM.Clone();

            foreach (var textChar in this.m_oChars)
            {
                textMatrix.Translate(textChar.Spacing * this.m_oCommandMetrics.FontSize * this.m_oCommandMetrics.HoriScale, 0.0f);
                textMatrix.Translate(textChar.DeltaX * this.m_oCommandMetrics.FontSize * this.m_oCommandMetrics.HoriScale, 0.0f);
            }

            var newCommand = new PDFTextCommandEdit(this.m_oFontItem, this.m_oFontItemOriginal, this.m_oTextData, this.m_oCtm, textMatrix,
                this.m_oCommandMetrics, this.m_oCommandMetricsOriginal, this.m_eEditStatus);

            foreach (var textChar in movedChars)
            {
                textChar.TextCommand = newCommand;
                newCommand.AddChar(textChar);
            }

            newCommand.RebuildCommand(false);
            this.m_oParseCommand.AddSplitCommand(this, newCommand);

            // With pEmpty, an empty command at the same split position goes between this command
            // and the tail. The order becomes this, empty, tail, old Next, and the empty command
            // is returned instead of the tail.
            if (pEmpty)
            {
                var emptyCommand = new PDFTextCommandEdit(this.m_oFontItem, this.m_oFontItemOriginal, this.m_oTextData, this.m_oCtm, textMatrix,
                    this.m_oCommandMetrics, this.m_oCommandMetricsOriginal, this.m_eEditStatus);

                this.m_oParseCommand.AddSplitCommand(this, emptyCommand);
                emptyCommand.RebuildCommand(false);

                newCommand.Previous = emptyCommand;
                emptyCommand.Previous = this;
                newCommand.Next = this.Next;
                emptyCommand.Next = newCommand;

                if (newCommand.Next != null)
                    newCommand.Next.Previous = newCommand;

                this.Next = emptyCommand;
                newCommand = emptyCommand;
            }
            else
            {
                newCommand.Previous = this;
                newCommand.Next = this.Next;

                if (newCommand.Next != null)
                    newCommand.Next.Previous = newCommand;

                this.Next = newCommand;
            }

            return newCommand;
        }

        public void InsertLineReturn()
        {
            // Starts a new line at this command. It computes how far back the line start lies
            // (xOffset) and how far down to go (yOffset), writes those into the positioning item
            // of the command before, and then moves commands with their own text matrix and the
            // later paragraph lines to match. The default advance is 1.15 × size downward, so size
            // 10 gives −11.5.
            var xOffset = 0.0f;
            var yOffset = -this.FontSize * 1.15f;
            var lineStart = this.StartPoint;
            var command = this.Previous as PDFTextCommandEdit;
            var positionMatrix = this.TextPositionMatrix;
            var segmentStart = this.StartPoint;
            var lineStartPoint = this.StartPoint;

            // First backward walk: it crosses the commands of this positioned segment and stops at
            // one that precedes a positioning item or ends a line. segmentStart ends up at the
            // segment's first start point.
            while (command != null && !command.m_oParseCommand.PrecedesPositioningCommand && !command.EndOfLine)
            {
                segmentStart = command.StartPoint;
                lineStartPoint = command.StartPoint;
                lineStart = command.StartPoint;
                command = command.Previous as PDFTextCommandEdit;
            }

            // Second walk: it continues to the previous line's end, so lineStartPoint becomes the
            // first start point of this line.
            while (command != null && !command.EndOfLine)
            {
                lineStartPoint = command.StartPoint;
                command = command.Previous as PDFTextCommandEdit;
            }

            // Both points are mapped into this command's text space. For example, a line starting
            // at x 72 and a segment at x 200, under identity matrices, give xOffset 72 − 200 =
            // −128.
            var inverseMatrix = BBMatrix.Invert(positionMatrix);
            var linePoints = new[] { lineStartPoint, segmentStart };
            inverseMatrix.TransformPoints(linePoints);
            xOffset = linePoints[0].X - linePoints[1].X;

            // The Y offset of the previous line's own newline item replaces the default, so the
            // new line keeps the existing leading.
            if (command != null && command.EndOfLine && command.m_oParseCommand.CommandNewLine != null)
                yOffset = command.m_oParseCommand.CommandNewLine.YOffset;

            command = this;
            var positionedCommands = new List<PDFTextCommandEdit>();
            var positioned = false;
            var startPoint = this.StartPoint;

            // Walks forward to the end of this line. The first continuing newline item gets its X
            // offset set to the distance from this command's start to that command's end, in the
            // newline's text space. A newline item that starts a new line ends the walk.
            for (; command != null && !command.EndOfLine; command = command.Next as PDFTextCommandEdit)
            {
                if (!positioned)
                {
                    var newLine = command.m_oParseCommand.CommandNewLine;
                    if (newLine != null)
                    {
                        if (!newLine.ContinuesCurrentLine)
                            break;

                        var points = new[] { startPoint, command.EndPoint };
                        var newLineMatrix = newLine.GenerateTextMatrix();
                        newLineMatrix.Invert();
                        newLineMatrix.TransformPoints(points);
                        newLine.XOffset = points[1].X - points[0].X;
                        positioned = true;
                    }
                }

                // Commands with their own text-matrix item are collected, because absolute
                // positions have to be moved down with the new line.
                if (command.m_oParseCommand.CommandTextMatrix != null)
                {
                    positioned = true;
                    positionedCommands.Add(command);
                }
            }

            if (command == null)
                command = this;

            // Materialized with ToList before the relinking below, so the empty-line insertion
            // cannot change which commands are visited.
            var paragraphCommands = command.CommandsUntilEndOfParagraph
                .Where(cmd => cmd.m_oParseCommand.CommandTextMatrix != null)
                .ToList();

            var previousWasEndOfLine = false;
            var firstChar = this.First;

            // The character before this command now ends a line. Whether it already did decides
            // below whether a blank line has to be inserted.
            if (firstChar != null && firstChar.Previous != null)
            {
                previousWasEndOfLine = firstChar.Previous.IsEOL;
                firstChar.Previous.SpecialType |= PDFTextChar.SpecialCharTypeEnu.EndOfLine;
            }

            // When the forward walk stopped on a line-ending command with a newline item, that
            // item's X offset becomes minus the distance from the start of the line before it to
            // the start of that line's last positioned segment, in the stopping command's text
            // space. Without such an item, the vertical gap to the previous command becomes
            // yOffset if the command lines up with an earlier line start.
            if (command != null && command.EndOfLine && command.m_oParseCommand != null)
            {
                var newLine = command.m_oParseCommand.CommandNewLine;
                if (newLine != null && command.Previous != null)
                {
                    if (newLine.YOffset != 0.0f)
                        yOffset = newLine.YOffset;

                    var commandMatrix = command.TextPositionMatrix;
                    command = command.Previous as PDFTextCommandEdit;
                    var endPoint = command.EndPoint;
                    var beginPoint = command.EndPoint;

                    while (command != null && !command.m_oParseCommand.PrecedesPositioningCommand && !command.EndOfLine)
                    {
                        endPoint = command.StartPoint;
                        beginPoint = command.StartPoint;
                        command = command.Previous as PDFTextCommandEdit;
                    }

                    while (command != null && !command.EndOfLine)
                    {
                        beginPoint = command.StartPoint;
                        command = command.Previous as PDFTextCommandEdit;
                    }

                    var inverseCommandMatrix = BBMatrix.Invert(commandMatrix);
                    var widthPoints = new[] { beginPoint, endPoint };
                    inverseCommandMatrix.TransformPoints(widthPoints);
                    var lineWidth = widthPoints[1].X - widthPoints[0].X;
                    newLine.XOffset = -lineWidth;
                }
                else if (command.FindPreviousMatchingLineStartCommand(0.075f) != null)
                {
                    var previousCommand = command.Previous;
                    yOffset = command.StartPoint.Y - previousCommand.EndPoint.Y;
                }
            }

            // The offset vector is mapped to device space, so FixFormObjectBBox can grow a
            // containing form's box to fit the extra line.
            var offsetPoints = new[] { BBPointF.Empty, new BBPointF(-xOffset, 0.0f), new BBPointF(0.0f, -yOffset) };
            this.TextPositionMatrix.TransformPoints(offsetPoints);
            this.FixFormObjectBBox(offsetPoints);

            if (this.Previous != null)
            {
                var currentCommand = this;

                // When this command already began a line, the break creates a blank line.
                // AddEmptyCommandBefore leaves this command empty. Then a space of width 0.001,
                // flagged as the end of a line, is linked between the previous command's last
                // character and the moved characters and added to the empty command, so the blank
                // line holds a character.
                if (previousWasEndOfLine)
                {
                    var previousLastChar = this.Previous.Last;
                    var emptyCommand = this.AddEmptyCommandBefore();
                    currentCommand = emptyCommand.Next as PDFTextCommandEdit;

                    // AddEmptyCommandBefore returned this, now empty, so list entries that pointed
                    // at it are redirected to the command that now holds the characters.
                    var index = positionedCommands.FindIndex(cmd => ReferenceEquals(cmd, emptyCommand));
                    if (index != -1)
                        positionedCommands[index] = currentCommand;

                    index = paragraphCommands.FindIndex(cmd => ReferenceEquals(cmd, emptyCommand));
                    if (index != -1)
                        paragraphCommands[index] = currentCommand;

                    var spaceChar = new PDFTextChar(emptyCommand, new CharCodeInfo(' '), 0.0f, 0.0f, 0.001f);
                    spaceChar.SpecialType |= PDFTextChar.SpecialCharTypeEnu.EndOfLine;
                    spaceChar.Previous = previousLastChar;
                    spaceChar.Next = currentCommand.First;
                    previousLastChar.Next = spaceChar;
                    currentCommand.First.Previous = spaceChar;

                    // If the font has no space glyph, the matching system font is tried first and
                    // then the font cache. The chosen font goes through the full subset check of
                    // SetFontItem.
                    if (!emptyCommand.FontItem.HasGlyph(spaceChar.Char))
                    {
                        var fontItem = emptyCommand.GetMatchingSytemFont();
                        if (fontItem.HasGlyph(spaceChar.Char) ||
                            PDFFactory.Worker.GetFontCache().TryFindBetterFont(emptyCommand.FontItem, spaceChar.Char, out fontItem))
                        {
                            emptyCommand.SetFontItem(fontItem, true);
                        }
                    }

                    emptyCommand.AddCharacter(spaceChar, out _);
                }

                // The break is written into the command just before the moved text. An existing
                // newline item gets both offsets added. Without one, its text-matrix item is
                // offset. Failing both, a new newline item carrying exactly these offsets is
                // attached.
                var precedingCommand = currentCommand.Previous as PDFTextCommandEdit;
                var precedingNewLine = precedingCommand.m_oParseCommand.CommandNewLine;

                if (precedingNewLine != null)
                {
                    precedingNewLine.XOffset += xOffset;
                    precedingNewLine.YOffset += yOffset;
                }
                else
                {
                    var precedingTextMatrix = precedingCommand.m_oParseCommand.CommandTextMatrix;
                    if (precedingTextMatrix != null)
                    {
                        precedingTextMatrix.UpdateOffset(xOffset, yOffset);
                    }
                    else
                    {
                        var lineReturn = new ParseCommandItemTextNewline(xOffset, yOffset, this.m_oCtm, this.m_oTM);
                        precedingCommand.m_oParseCommand.SetCommandNewLine(lineReturn);
                    }
                }

                // Device-space shift for commands with their own matrix. It is the offset vector
                // plus the X gap between the old line start and the current command's start, so
                // absolutely placed text lands at the new line's left edge.
                var shiftPoints = new[] { BBPointF.Empty, new BBPointF(xOffset, yOffset) };
                this.TextPositionMatrix.TransformPoints(shiftPoints);
                shiftPoints[1].X = shiftPoints[1].X + (lineStart.X - currentCommand.StartPoint.X);

                foreach (var positionedCommand in positionedCommands)
                {
                    var textMatrix = positionedCommand.m_oParseCommand.CommandTextMatrix;
                    var points = (BBPointF[])shiftPoints.Clone();
                    var matrix = textMatrix.GenerateTextMatrix();
                    matrix.Invert();
                    matrix.TransformPoints(points);
                    var deltaX = points[1].X - points[0].X;
                    var deltaY = points[1].Y - points[0].Y;
                    textMatrix.UpdateOffset(deltaX, deltaY);
                }

                // Later paragraph lines move only vertically, by the Y part of the same shift, and
                // keep their X.
                foreach (var paragraphCommand in paragraphCommands)
                {
                    var textMatrix = paragraphCommand.m_oParseCommand.CommandTextMatrix;
                    var points = (BBPointF[])shiftPoints.Clone();
                    var matrix = textMatrix.GenerateTextMatrix();
                    matrix.Invert();
                    matrix.TransformPoints(points);
                    var deltaY = points[1].Y - points[0].Y;
                    textMatrix.UpdateOffset(0.0f, deltaY);
                }
            }
        }

        public void DeleteLineReturn(bool pRemoveEOLFlag)
        {
            // Removes the line break after this command so the next line continues where this
            // command ends. It then re-bases the newline items that followed and lifts the rest of
            // the paragraph by the same vertical shift. With pRemoveEOLFlag, the last character's
            // end-of-line flag is toggled as well.
            var newLine = this.m_oParseCommand.CommandNewLine;

            if (newLine != null)
            {
                // A newline item created while editing is removed outright. One from the original
                // content stays, but becomes a purely horizontal offset from its segment's start
                // to this command's end, or zero for an empty command, with no vertical move.
                if (newLine.New)
                {
                    this.m_oParseCommand.SetCommandNewLine(null);
                }
                else
                {
                    var positionedCommand = this.FindPositionedCommand();
                    if (positionedCommand != null)
                    {
                        this.UpdateStartAndEnd(false);
                        var inverseMatrix = BBMatrix.Invert(positionedCommand.TextPositionMatrix);
                        var start = inverseMatrix.TransformPoint(positionedCommand.StartPoint);
                        var end = inverseMatrix.TransformPoint(this.EndPoint);
                        newLine.XOffset = end.X - start.X;

                        if (this.Chars.Count == 0)
                            newLine.XOffset = 0.0f;

                        newLine.YOffset = 0.0f;
                    }
                }

                if (this.Next != null)
                {
                    // The shift vector runs from the next command's start to this command's end.
                    // Applied to the commands of the old next line, it places them right after
                    // this text.
                    var shiftPoints = new[] { this.Next.StartPoint, this.EndPoint };
                    var command = this.Next as PDFTextCommandEdit;
                    var updateNewLine = newLine.New;

                    for (; command != null && !command.EndOfLine; command = command.Next as PDFTextCommandEdit)
                    {
                        // When the removed item was new, the first continuing newline item on the
                        // joined line is re-based. Its X offset becomes two device-X spans added
                        // together: line start to this command's end, and next start to the
                        // current command's end. Example: starts at 72, this ends at 150, the
                        // current command ends at 200, giving 78 + 128 = 206.
                        if (updateNewLine)
                        {
                            var commandNewLine = command.m_oParseCommand.CommandNewLine;
                            if (commandNewLine != null)
                            {
                                if (!commandNewLine.ContinuesCurrentLine)
                                    break;

                                var lineStartCommand = command.FindPositionedCommand();
                                var lineWidth = 0.0f;

                                if (lineStartCommand != null)
                                {
                                    var segmentWidth = 0.0f;
                                    var segmentEnd = command.EndPoint;

                                    for (APDFTextCommand current = command;
                                         current != null && !ReferenceEquals(current, lineStartCommand.Previous);
                                         current = current.Previous)
                                    {
                                        if (ReferenceEquals(current, this))
                                        {
                                            lineWidth += segmentWidth;
                                            segmentWidth = 0.0f;
                                            segmentEnd = current.EndPoint;
                                        }

                                        segmentWidth = segmentEnd.X - current.StartPoint.X;
                                    }

                                    lineWidth += segmentWidth;
                                }

                                var widthPoints = new[] { BBPointF.Empty, new BBPointF(lineWidth, 0.0f) };
                                var newLineMatrix = commandNewLine.GenerateTextMatrix();
                                newLineMatrix.Invert();
                                newLineMatrix.TransformPoints(widthPoints);
                                commandNewLine.XOffset = widthPoints[1].X - widthPoints[0].X;
                                updateNewLine = false;
                            }
                        }

                        // Commands with their own text-matrix item get the whole shift, converted
                        // into that matrix's text space.
                        var textMatrix = command.m_oParseCommand.CommandTextMatrix;
                        if (textMatrix != null)
                        {
                            var points = (BBPointF[])shiftPoints.Clone();
                            var matrix = textMatrix.GenerateTextMatrix();
                            matrix.Invert();
                            matrix.TransformPoints(points);
                            var deltaX = points[1].X - points[0].X;
                            var deltaY = points[1].Y - points[0].Y;
                            textMatrix.UpdateOffset(deltaX, deltaY);
                        }
                    }

                    // The newline item on the command that stopped the walk gets an X offset of
                    // minus the joined line's width, measured the same way. The reversed point
                    // order produces the minus sign, so the following line still returns to its
                    // left edge.
                    if (command != null && command.m_oParseCommand.CommandNewLine != null)
                    {
                        var lineStartCommand = command.FindPositionedCommand();
                        var lineWidth = 0.0f;

                        if (lineStartCommand != null)
                        {
                            var segmentWidth = 0.0f;
                            var current = lineStartCommand.Previous;
                            var segmentEnd = lineStartCommand.StartPoint;

                            // Walks back from the predecessor of the line-start command. The walk
                            // carries on through this command even though it ends a line, and
                            // restarts the span at its end point.
                            for (; current != null && (!current.EndOfLine || ReferenceEquals(current, this)); current = current.Previous)
                            {
                                if (ReferenceEquals(current, this))
                                {
                                    lineWidth += segmentWidth;
                                    segmentWidth = 0.0f;
                                    segmentEnd = current.EndPoint;
                                }

                                segmentWidth = segmentEnd.X - current.StartPoint.X;
                            }

                            lineWidth += segmentWidth;
                        }

                        var commandNewLine = command.m_oParseCommand.CommandNewLine;
                        var widthPoints = new[] { new BBPointF(lineWidth, 0.0f), BBPointF.Empty };
                        var newLineMatrix = commandNewLine.GenerateTextMatrix();
                        newLineMatrix.Invert();
                        newLineMatrix.TransformPoints(widthPoints);
                        commandNewLine.XOffset = widthPoints[1].X - widthPoints[0].X;
                    }

                    if (command != null)
                    {
                        // The remaining paragraph lines move only by the Y part of the shift.
                        foreach (var paragraphCommand in command.CommandsUntilEndOfParagraph.Where(cmd => cmd.m_oParseCommand.CommandTextMatrix != null))
                        {
                            var textMatrix = paragraphCommand.m_oParseCommand.CommandTextMatrix;
                            var points = (BBPointF[])shiftPoints.Clone();
                            var matrix = textMatrix.GenerateTextMatrix();
                            matrix.Invert();
                            matrix.TransformPoints(points);
                            var deltaY = points[1].Y - points[0].Y;
                            textMatrix.UpdateOffset(0.0f, deltaY);
                        }
                    }
                }
            }

            // XOR toggles the end-of-line flag on the last character only when the caller asks for
            // it.
            if (pRemoveEOLFlag && this.Last != null)
                this.Last.SpecialType ^= PDFTextChar.SpecialCharTypeEnu.EndOfLine;
        }

        private PDFTextCommandEdit FindPositionedCommand()
        {
            // Returns the first command of the segment this command belongs to: the command right
            // after the nearest earlier one that carries a newline or text-matrix item. When
            // previous text does not flow into this command, or there is no previous command, the
            // result is this. If the walk runs off the start of the list, the result is null.
            if (!this.IsPreviousFlowText())
                return this;

            var command = this.Previous as PDFTextCommandEdit;
            if (command == null)
                return this;

            while (command.m_oParseCommand.CommandNewLine == null && command.m_oParseCommand.CommandTextMatrix == null)
            {
                command = (PDFTextCommandEdit)command.Previous;
                if (command == null)
                    return null;
            }

            return (PDFTextCommandEdit)command.Next;
        }

        private void UpdateFlow(float pXSpacing, float pYSpacing)
        {
            this.UpdateFlow(pXSpacing, pYSpacing, out _);
        }

        private void UpdateFlow(float pXSpacing, float pYSpacing, out BBRectangleF pInvalidRect)
        {
            // Moves everything after this run by a text-space spacing and returns the device area
            // to repaint. The three points, origin, x-shift and y-shift, are mapped to device
            // space with CTM × TM. The differences between them are the device deltas used to grow
            // bounds.
            var spacingPoints = new[] { new BBPointF(0.0f, 0.0f), new BBPointF(pXSpacing, 0.0f), new BBPointF(0.0f, pYSpacing) };
            var positionMatrix = this.m_oCtm.Clone();
            positionMatrix.MultiplyPrepend(this.m_oTM);
            GraphicUtil.TransformPoints(positionMatrix, spacingPoints);

            // The repaint area starts as this command's current quad bounds and grows with each
            // command walked below.
            pInvalidRect = GraphicUtil.FindBoundingBoxPoints(this.m_oQuadPoints);
            this.FixFormObjectBBox(spacingPoints);

            var deltaX = spacingPoints[1].X - spacingPoints[0].X;
            var deltaY = spacingPoints[2].Y - spacingPoints[0].Y;

            var command = this;
            var lastFilledCommand = command;

            // Empty commands are skipped backwards to find the last one with characters. If that
            // command ends a line, the walk below covers only the empty commands that follow it.
            while (lastFilledCommand.Chars.Count == 0 && lastFilledCommand.Previous != null)
                lastFilledCommand = lastFilledCommand.Previous as PDFTextCommandEdit;

            var endsLine = lastFilledCommand.EndOfLine;
            var positioned = false;

            for (; command != null && !command.EndOfLine && (!endsLine || command.Chars.Count == 0); command = command.Next as PDFTextCommandEdit)
            {
                var bounds = GraphicUtil.FindBoundingBoxPoints(command.m_oQuadPoints);

                // Bounds grow only for positive deltas, so a shrinking run still repaints its old
                // extent.
                if (deltaX > 0.0f)
                    bounds.Width += deltaX;

                if (deltaY > 0.0f)
                    bounds.Height += deltaY;

                pInvalidRect = GraphicUtil.FindBoundingBoxRectangles(new[] { pInvalidRect, bounds });

                // Only the first continuing newline item on the line gets the shift added to its X
                // offset, because later newline items are relative to it. A newline item that
                // starts a new line stops the walk. Each text-matrix item is absolute and is
                // offset on its own.
                if (!positioned)
                {
                    var newLine = command.m_oParseCommand.CommandNewLine;
                    if (newLine != null)
                    {
                        var xOffset = newLine.XOffset;

                        if (!newLine.ContinuesCurrentLine)
                            break;

                        var points = (BBPointF[])spacingPoints.Clone();
                        var matrix = newLine.GenerateTextMatrix();
                        matrix.Invert();
                        GraphicUtil.TransformPoints(matrix, points);
                        xOffset += points[1].X - points[0].X;
                        newLine.XOffset = xOffset;
                        positioned = true;
                    }
                }

                var textMatrix = command.m_oParseCommand.CommandTextMatrix;
                if (textMatrix != null)
                {
                    positioned = true;
                    var points = (BBPointF[])spacingPoints.Clone();
                    var matrix = textMatrix.GenerateTextMatrix();
                    matrix.Invert();
                    GraphicUtil.TransformPoints(matrix, points);
                    textMatrix.UpdateOffset(points[1].X - points[0].X, points[2].Y - points[0].Y);
                }
            }

            // The command that stopped the walk is repainted too, since its position may depend on
            // what moved.
            if (command != null)
            {
                var bounds = GraphicUtil.FindBoundingBoxPoints(command.m_oQuadPoints);

                if (deltaX > 0.0f)
                    bounds.Width += deltaX;

                if (deltaY > 0.0f)
                    bounds.Height += deltaY;

                pInvalidRect = GraphicUtil.FindBoundingBoxRectangles(new[] { pInvalidRect, bounds });
            }

            // When an item on the line moved, the newline item that starts the next line would
            // carry that shift too, so the shift is taken off its X offset. For example, a
            // 2.8-unit shift turns an XOffset of −100 into −102.8. This is skipped at the end of a
            // block.
            if (positioned && command != null && command.EndOfLine && command.m_oParseCommand != null && !command.m_oParseCommand.EndOfBlock)
            {
                var newLine = command.m_oParseCommand.CommandNewLine;
                if (newLine != null)
                {
                    var points = (BBPointF[])spacingPoints.Clone();
                    var matrix = newLine.GenerateTextMatrix();
                    matrix.Invert();
                    GraphicUtil.TransformPoints(matrix, points);
                    var shift = points[1].X - points[0].X;
                    var xOffset = newLine.XOffset;
                    xOffset -= shift;
                    newLine.XOffset = xOffset;
                }
            }
        }

        private void FixFormObjectBBox(BBPointF[] normSpacePts)
        {
            // Grows the cached bounding box of the form object that holds this text so moved or
            // longer text stays inside it. Only forms already in BBoxCacheNew are touched. The
            // device-space points are brought back through the inverse of the cleanser's base CTM.
            var cleanser = this.m_oParseCommand.Cleanser as PDFContentCleanseEditText;
            var formObject = cleanser.DocObject as FormObject;

            if (formObject == null || !this.m_oTextData.BBoxCacheNew.TryGetValue(formObject, out var bbox))
                return;

            var points = (BBPointF[])normSpacePts.Clone();
            var inverseCtm = cleanser.BaseCtm.Clone();
            inverseCtm.Invert();
            GraphicUtil.TransformPoints(inverseCtm, points);

            float deltaX, deltaY;

            // Page rotation decides which point difference counts as width and height and whether
            // the origin moves. Example, unrotated: points (0,0), (3,0), (0,2) add 3 to the width,
            // lower Y by 2 and add 2 to the height. A negative Y delta leaves Y and the height
            // unchanged.
            switch (this.m_oTextData.Page.Rotate)
            {
                case 90:
                    deltaX = points[1].X - points[2].X;
                    deltaY = points[1].Y - points[0].Y;
                    bbox.Width += deltaX;
                    bbox.Height += deltaY;
                    break;

                case 180:
                    deltaX = points[0].X - points[1].X;
                    deltaY = points[0].Y - points[2].Y;
                    bbox.Height += deltaY;
                    if (deltaX > 0.0f)
                    {
                        bbox.X -= deltaX;
                        bbox.Width += deltaX;
                    }
                    break;

                case 270:
                    deltaX = points[2].X - points[1].X;
                    deltaY = points[0].Y - points[1].Y;
                    if (deltaX > 0.0f)
                    {
                        bbox.X -= deltaX;
                        bbox.Width += deltaX;
                    }
                    if (deltaY > 0.0f)
                    {
                        bbox.Y -= deltaY;
                        bbox.Height += deltaY;
                    }
                    break;

                default:
                    deltaX = points[1].X - points[0].X;
                    deltaY = points[2].Y - points[0].Y;
                    bbox.Width += deltaX;
                    if (deltaY > 0.0f)
                    {
                        bbox.Y -= deltaY;
                        bbox.Height += deltaY;
                    }
                    break;
            }

            // The box never shrinks below its size before editing. Width and height are clamped
            // separately, and the result is written back into the cache.
            var originalBBox = this.m_oTextData.BBoxCacheOld[formObject];

            if (bbox.Width < originalBBox.Width)
                bbox.Width = originalBBox.Width;

            if (bbox.Height < originalBBox.Height)
                bbox.Height = originalBBox.Height;

            this.m_oTextData.BBoxCacheNew[formObject] = bbox;
        }

        internal void UpdateTextMatrix(BBMatrix pTextMatrix)
        {
            // Replaces the position with a private copy and rebuilds at once, so the character
            // quads follow the new matrix. No flow update happens here.
            this.m_oTM = pTextMatrix.Clone();
            this.RebuildCommand(false);
        }

        public void Drop()
        {
            // Marks the parse item for dropping and unlinks this command from its neighbours. Its
            // own Previous and Next are left as they were.
            if (this.m_oParseCommand != null)
                this.m_oParseCommand.Droppable = true;

            if (this.m_oPrevious != null)
                this.m_oPrevious.Next = this.m_oNext;

            if (this.m_oNext != null)
                this.m_oNext.Previous = this.m_oPrevious;
        }

        /// <summary>
        /// A mutable holder of one command's text state. The outer class tracks edits by object
        /// identity, so any new code path that writes fields here has to snapshot the original
        /// metrics first, as the setters do.
        /// </summary>
        internal class CommandMetrics
        {
            public float FontSize;
            public float CharSpace;
            public float WordSpace;
            public float HoriScale;
            public float Rise;
            public PDFContentCleanseEditText.ColorSpaceEdit Color;
            public int RenderMode;
            public float OutlineWidth;
            public PDFContentCleanseEditText.ColorSpaceEdit OutlineColor;

            public CommandMetrics(float pFontSize, float pCharSpace, float pWordSpace, float pHoriScale, float pRise, 
                PDFContentCleanseEditText.ColorSpaceEdit pColor, int pRenderMode, float pOutlineWidth, PDFContentCleanseEditText.ColorSpaceEdit pOutlineColor)
            {
                this.FontSize = pFontSize;
                this.CharSpace = pCharSpace;
                this.WordSpace = pWordSpace;
                this.HoriScale = pHoriScale;
                this.Rise = pRise;
                this.Color = pColor;
                this.RenderMode = pRenderMode;
                this.OutlineWidth = pOutlineWidth;
                this.OutlineColor = pOutlineColor;
            }
            
            public CommandMetrics Clone()
            {
                // Metrics built by the public constructor start with null colours, and
                // SetCommandItemText only fills them when non-null colours are passed, so a null
                // colour is copied as null.
                return new CommandMetrics(this.FontSize, this.CharSpace, this.WordSpace, this.HoriScale, this.Rise, this.Color?.Clone(),
                    this.RenderMode, this.OutlineWidth, this.OutlineColor?.Clone());
            }
        }
    }
}
