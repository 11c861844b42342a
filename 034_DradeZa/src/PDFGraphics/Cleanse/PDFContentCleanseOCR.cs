/*
 * Rewrites a parsed content stream in one of two modes, chosen in CleanseData by
 * RemoveInvisibleText. In the default mode it flags painting, shading, inline image, colour,
 * line-state and Tr operators as Droppable. It also replaces each BT with BT followed by an
 * inserted 3 Tr, so all text is set to invisible rendering. In the invisible-text mode it flags
 * only the text-showing operators issued while rendering mode 3 is in force, following q/Q nesting
 * and walking into form XObjects. Child cleansers for forms share the resource pointer manager and
 * the parent form set. In the invisible-text mode they also get the drop flag and state stack,
 * which are read back after each form runs.
 */
using System;
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Cleanse {

    /// <summary>
    /// This class is used to change all paint operators to a do nothing operation
    /// </summary>
    internal class PDFContentCleanseOCR : PDFContentCleanseBase {

        /// <summary>
        /// Set from outside or copied from the parent; only consulted when RemoveInvisibleText is
        /// on, where it marks every following text-showing operator for dropping until a Tr or Q
        /// changes it.
        /// </summary>
        protected bool m_bDropText = false;
        /// <summary>
        /// Chooses the mode in CleanseData: when true, only text shown under rendering mode 3 is
        /// flagged and nothing is inserted; when false, painting is flagged and all text is forced
        /// invisible.
        /// </summary>
        protected bool m_bRemoveInvisibleText = false;

        /// <summary>
        /// Holds the DropText value saved at each q so the matching Q can restore it; a form's
        /// child cleanser receives this same instance and hands it back, so q/Q nesting carries
        /// across form boundaries.
        /// </summary>
        protected Stack<bool> m_oInvisibleTextStateStack = new Stack<bool>();
        public Stack<bool> InvisibleTextStateStack { get => m_oInvisibleTextStateStack; set => m_oInvisibleTextStateStack = value; }

        public bool DropText {
            get => m_bDropText;
            set => m_bDropText = value;
        }

        public bool RemoveInvisibleText {
            get => m_bRemoveInvisibleText;
            set => m_bRemoveInvisibleText = value;
        }

        /// <summary>
        /// The cleanse area is BBRectangleF.Empty; pParentFormPtrs is the set of forms already
        /// being walked, which CleanseInvisibleText consults to stop on reference loops.
        /// </summary>
        internal PDFContentCleanseOCR(DocObject pDocObject, List<PDFStream> pPDFStreamList, int pProgressID, HashSet<PDFXRefPtr> pParentFormPtrs = null)
            : base(pDocObject, pPDFStreamList, BBRectangleF.Empty, pProgressID, pParentFormPtrs) {
        }

        /// <summary>
        /// Builds a child of this same class for a form XObject, passing on the progress id and
        /// parent-form set and sharing the resource pointer manager; mode flags and text state are
        /// not set here, so the caller copies them before running it.
        /// </summary>
        protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject) {
            PDFContentCleanseOCR lFormSubstitue = new PDFContentCleanseOCR(formObject, formObject.StreamList, m_iProgressID, m_oParentFormPtrs);
            lFormSubstitue.SetResourcePtrManager(m_oResourcePtrManager);
            return lFormSubstitue;
        }

        /// <summary>
        /// Used to remove invisible text
        /// </summary>
        /// <returns></returns>
        protected bool CleanseInvisibleText() {
            // Walks the parsed commands once in order, so DropText at each show operator reflects
            // the last Tr and the q/Q nesting before it; returns true when at least one command
            // was flagged.
            bool bDirty = false;
            // The count is read once; the loop only flags commands and never adds or removes list
            // entries.
            int lCount = m_oParseCmdItemList.Count;

            try {
                // Putting this object on the form chain makes any nested form that refers back to
                // it count as a loop; the finally block takes it off again even when an exception
                // escapes.
                m_oParentFormPtrs.Add(m_oDocObject.PDFXRefPtr);

                for (int idx = 0; idx < lCount; idx++) {
                    // An exception while handling one command, such as a Do whose stream has no
                    // Subtype name, is swallowed here so only that command is skipped and the walk
                    // continues.
                    try {
                        var lParseCmd = m_oParseCmdItemList[idx];
                        switch (lParseCmd.Command) {
                            #region Text
                            case 0x542A:        // T*
                            case 0x5444:        // TD
                            case 0x544C:        // TL
                            case 0x5463:        // Tc
                            case 0x5464:        // Td
                            case 0x5466:        // Tf
                            case 0x546D:        // Tm
                            case 0x5473:        // Ts
                            case 0x5477:        // Tw
                            case 0x547A:        // Tz
                                // Positioning and font operators are kept so later visible
                                // text still has its font and placement.
                                break;
                            case 0x22:          // "
                            case 0x27:          // '
                            case 0x544A:        // TJ
                            case 0x546A:        // Tj
                                // While invisible mode is active, the show operators are dropped.
                                if (DropText) {
                                    lParseCmd.Droppable = true;
                                    bDirty = true;
                                }
                                break;
                            case 0x5472:        // Tr
                                // Rendering mode 3 shows nothing; the Tr is flagged as well, so
                                // the switch into invisible mode goes together with the text it
                                // hid. Any other mode, e.g. 0 Tr, ends dropping without flagging
                                // the Tr.
                                if (lParseCmd.GetParameter(0).Value.ToString() == "3") {
                                    DropText = true;
                                    lParseCmd.Droppable = true;
                                    bDirty = true;
                                } else {
                                    DropText = false;
                                }
                                break;
                            #endregion
                            #region GraphicsState
                            case 0x71:          // q
                                // Saves the current drop state; Q pops it back, and an unmatched Q
                                // leaves DropText as it is.
                                InvisibleTextStateStack.Push(DropText);
                                break;
                            case 0x51:          // Q
                                if (InvisibleTextStateStack.Count > 0) {
                                    DropText = InvisibleTextStateStack.Pop();
                                }
                                break;
                            #endregion
                            #region XFormObject

                            case 0x446F:        // Do
                                #region XObject from resources
                                // The XObject name comes from the Do's first operand and is looked
                                // up in this object's XObject resources.
                                PDFName lXObjectName = new PDFName(lParseCmd.GetParameter(0).Value.ToString(), true);
                                //Find XObject in resource
                                PDFObject lXObject = m_oDocObject.GetResource("XObject", lXObjectName.Value);

                                //If Null don't do anything
                                if (lXObject is PDFStream) {
                                    //Check XObject Subtype
                                    PDFStream lXObjectStream = lXObject as PDFStream;
                                    string lXObjectSubType = (lXObjectStream["Subtype"] as PDFName).Value;
                                    switch (lXObjectSubType) {
                                        case "Form":

                                            // A form already on the chain of forms being walked is
                                            // skipped, which stops endless recursion on forms that
                                            // refer back to themselves.
                                            if (m_oParentFormPtrs.Contains(lXObjectStream.PDFXRefPtr)) {
                                                PDFUtil.Report.Debug("PDFContentCleanseOCR.CleanseInvisibleText", "XObject reference loop found");
                                                break;
                                            }
                                            lXObjectStream.TrimToLength(m_oDoc, false);

                                            FormObject lFormObjectResource = new FormObject(m_oDocObject, lXObjectStream);
                                            //------------------
                                            PDFContentCleanseBase lPDFContentCleanse = GetFormCleanse(lFormObjectResource);
                                            // The child starts with this stream's mode, drop flag
                                            // and the shared state stack, so text inside the form
                                            // is judged by the Tr in force at the Do.
                                            if (lPDFContentCleanse != null) {
                                                ((PDFContentCleanseOCR)lPDFContentCleanse).RemoveInvisibleText = RemoveInvisibleText;
                                                ((PDFContentCleanseOCR)lPDFContentCleanse).DropText = DropText;
                                                ((PDFContentCleanseOCR)lPDFContentCleanse).InvisibleTextStateStack = InvisibleTextStateStack;

                                                m_oPDFContentCleanseSubForms.Add(lPDFContentCleanse);
                                                
                                                lPDFContentCleanse.RunProcess(true);

                                                // Copying DropText and the stack back lets a Tr or
                                                // an unbalanced q/Q inside the form affect the text
                                                // that follows the Do in this stream.
                                                DropText = ((PDFContentCleanseOCR)lPDFContentCleanse).DropText;
                                                InvisibleTextStateStack = ((PDFContentCleanseOCR)lPDFContentCleanse).InvisibleTextStateStack;
                                            }
                                            break;
                                        default:
                                            PDFUtil.Report.Msg("XObject//Found", "Found : " + lXObjectSubType);
                                            break;
                                    }
                                }
                                else {
                                    PDFUtil.Report.Msg("XObject//Found", "Found : Nonstream!");
                                }
                                #endregion
                                break;
                            #endregion
                        }
                    }
                    catch (Exception) {
                    }
                }
            }
            catch (Exception) {
            }
            finally {
                // Runs on every exit so the set only holds the forms on the current chain.
                m_oParentFormPtrs.Remove(m_oDocObject.PDFXRefPtr);
            }

            return bDirty;
        }

        protected internal override bool CleanseData() {
            // The invisible-text pass replaces the default behaviour entirely; nothing below runs
            // in that mode.
            if (RemoveInvisibleText) {
                return CleanseInvisibleText();
            }

            bool bDirty = false;
            //This uses Parse command Objcts
            int lCount = m_oParseCmdItemList.Count;

            for (int idx = 0; idx < lCount; idx++) {
                ParseCommandItem lParseCmd = m_oParseCmdItemList[idx];
                //Stroke and Fill Operators
                switch (lParseCmd.Command) {
                    #region Form objects
                    // Do is matched only so that form invocations are left untouched in this mode.
                    case 0x446F:        // Do
                        break;
                    #endregion

                    #region Painting and images
                    // Every case from here down to Tr falls through to the same flagging: path
                    // painting, shading, inline images, colour and line-state operators.
                    case 0x42:          // B
                    case 0x46:          // F
                    case 0x53:          // S
                    case 0x62:          // b
                    case 0x66:          // f
                    case 0x73:          // s
                    case 0x422A:        // B*
                    case 0x622A:        // b*
                    case 0x662A:        // f*
                    case 0x7368:        // sh
                    case 0x4249:        // BI
                    #endregion
                    #region Colours
                    case 0x47:          // G
                    case 0x4B:          // K
                    case 0x67:          // g
                    case 0x6B:          // k
                    case 0x4353:        // CS
                    case 0x5247:        // RG
                    case 0x5343:        // SC
                    case 0x6373:        // cs
                    case 0x7267:        // rg
                    case 0x7363:        // sc
                    case 0x53434E:      // SCN
                    case 0x73636E:      // scn
                    #endregion
                    #region Line and rendering state
                    case 0x4A:          // J
                    case 0x4D:          // M
                    case 0x64:          // d
                    case 0x69:          // i
                    case 0x6A:          // j
                    case 0x77:          // w
                    case 0x7269:        // ri
                    #endregion
                    #region Text objects
                    // Original Tr operators are flagged too, so none of them can switch text back
                    // to a visible mode after the 3 Tr inserted at BT.
                    case 0x5472:        // Tr
                    #endregion
                        lParseCmd.Droppable = true;
                        bDirty = true;
                        break;
                    // Change OP's
                    #region change_ops
                    case 0x4254:        // BT
                        // Each BT is swapped for one item carrying BT followed by a new 3 Tr; e.g.
                        // BT /F1 12 Tf (abc) Tj ET becomes BT 3 Tr /F1 12 Tf (abc) Tj ET, since Tf
                        // and Tj are not flagged here.
                        List<ParseCommandItem> lCmdList = new List<ParseCommandItem>();
                        lCmdList.Add(lParseCmd);
                        ParseCommandItem lDropTextCmd =
                        new ParseCommandItem(0x5472, new PDFObject[] { new PDFNumberInt(3) });
                        lCmdList.Add(lDropTextCmd);
                        ParseCommandItemInsertCmds lCmdItem = new ParseCommandItemInsertCmds(lCmdList);
                        // Replacing the entry at idx keeps the list length, so lCount stays valid
                        // and the inserted Tr is never revisited by this loop.
                        m_oParseCmdItemList[idx] = lCmdItem;
                        bDirty = true;
                        break;
                    #endregion
                }
            }

            return bDirty;
        }
    }
}
