/*
 * Wraps a flag item dictionary and keeps its title, colour, style, action and parent in fields. An
 * item read from an existing dictionary fills these fields through InternalInit. The other two
 * constructors start a new dictionary and write it at once with Rebuild, which also marks it with
 * Type Flag. Property setters only change fields, except Title and Color on a markup-backed item,
 * which edit the markup directly; Rebuild must be called to copy the fields back into the
 * dictionary. When a markup is attached, title and colour come from it and its reference becomes
 * Parent.
 */
using System;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using System.Drawing;
using DradeZa.Outlines;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Flags
{
    public class BSIFlagItem
    {
        #region Fields
        private Document m_oDoc;
        private PDFDictionary m_oDict; // the flag item dictionary
        private string m_sTitle;
        private Color m_oColor;
        private OutlineItem.OutlineItemFlagEnu m_oBorderStyle;
        private AAction m_oAction;
        private AnnotationMarkup m_oMarkup;
        /// <summary>
        /// Parent reference read from an existing dictionary. Rebuild writes it back only while no
        /// markup is attached, and setting Markup or calling SetMarkup clears it.
        /// </summary>
        private PDFXRefPtr m_oParentRef;
        #endregion

        #region Constructor
        internal BSIFlagItem(Document pDoc, PDFDictionary pDict)
        {
            m_oDoc = pDoc;
            m_oDict = pDict;
            InternalInit();
        }

        /// <summary>
        /// Creates an item with no markup: the new dictionary is passed to m_oDoc.ᐂ and then filled
        /// from the arguments by Rebuild.
        /// </summary>
        internal BSIFlagItem(Document pDoc, string pTitle, AAction pAction, Color pColor, OutlineItem.OutlineItemFlagEnu pStyle)
        {
            m_oDoc = pDoc;
            m_oDict = new PDFDictionary();
            m_oDoc.ᐂ(m_oDict);
            m_sTitle = pTitle;
            m_oColor = pColor;
            m_oBorderStyle = pStyle;
            m_oAction = pAction;
            m_oMarkup = null;
            Rebuild();
        }

        /// <summary>
        /// Creates an item tied to a markup. Title, colour and action are left empty, so the built
        /// dictionary holds only Type and a Parent taken from the markup.
        /// </summary>
        internal BSIFlagItem(Document pDoc, AnnotationMarkup pMarkup)
        {
            m_oDoc = pDoc;
            m_oDict = new PDFDictionary();
            m_oDoc.ᐂ(m_oDict);
            m_sTitle = null;
            m_oColor = Color.Transparent;
            m_oBorderStyle = OutlineItem.OutlineItemFlagEnu.Regular;
            m_oAction = null;
            m_oMarkup = pMarkup;
            Rebuild();
        }
        #endregion

        #region Properties
        public Document Document
        {
            get { return m_oDoc; }
        }

        public string Title
        {
            // With a markup, the title is the markup's Contents, with null read as an empty
            // string; otherwise it is the stored title, which may be null.
            get { return (m_oMarkup != null) ? m_oMarkup.Contents ?? string.Empty : m_sTitle; }
            set
            {
                if (m_oMarkup != null)
                {
                    // The markup is changed and rebuilt at once, so this branch needs no Rebuild
                    // of the flag item.
                    m_oMarkup.Edit();
                    m_oMarkup.Contents = value;
                    m_oMarkup.Rebuild();
                }
                else
                {
                    m_sTitle = value;
                }
            }
        }

        public Color Color
        {
            get { return (m_oMarkup != null) ? m_oMarkup.Color : m_oColor; }
            set
            {
                if (m_oMarkup != null)
                {
                    m_oMarkup.Edit();
                    m_oMarkup.Color = value;
                    m_oMarkup.Rebuild();
                }
                else
                {
                    m_oColor = value;
                }
            }
        }

        /// <summary>
        /// Backed by m_oBorderStyle and written by Rebuild as F: Regular is 0 (entry omitted),
        /// Italic 1, Bold 2, ItalicBold 3.
        /// </summary>
        public OutlineItem.OutlineItemFlagEnu FontStyle
        {
            get { return m_oBorderStyle; }
            set { m_oBorderStyle = value; }
        }

        public AAction Action
        {
            get { return m_oAction; }
            set { m_oAction = value; }
        }

        public AnnotationMarkup Markup
        {
            get { return m_oMarkup; }
            // Clearing the kept parent makes Rebuild take Parent from the new markup, or drop it
            // when the markup is null.
            set { m_oMarkup = value; m_oParentRef = null; }
        }

        public Page TargetPage
        {
            // Looks for the page in this order: the markup's page, returned even if null; then the
            // P entry of the dictionary that Parent points to, as the dictionary now holds it;
            // then the page of a GoTo action's destination. The result is null if none applies.
            get
            {
                if (m_oMarkup != null)
                {
                    return m_oMarkup.Page;
                }
                else
                {
                    PDFXRefPtr lXrefParent = m_oDict["Parent"] as PDFXRefPtr;
                    if (lXrefParent != null)
                    {
                        PDFDictionary lParentDict = m_oDoc.ovl(lXrefParent) as PDFDictionary;
                        if (lParentDict != null)
                        {
                            PDFXRefPtr lXrefPage = lParentDict["P"] as PDFXRefPtr;
                            Page lPage = m_oDoc.DocCatalog.Pages.ᐁ(lXrefPage);
                            if (lPage != null)
                            {
                                return lPage;
                            }
                        }
                    }
                }
                ActionGoTo lAction = m_oAction as ActionGoTo;
                if (lAction != null)
                {
                    Destination lDest = lAction.Destination;
                    if (lDest != null)
                    {
                        return lDest.Page;
                    }
                }

                return null;
            }
        }
        #endregion

        #region Internals
        internal PDFXRefPtr XRef
        {
            get { return m_oDict.ᐂ(); }
        }

        #endregion

        /// <summary>
        /// Reads Title, C, F and A; Parent is kept only as a reference. Missing entries give a null
        /// title, transparent colour, Regular style and no action.
        /// </summary>
        private void InternalInit()
        {
            PDFString lItemData;
            m_oParentRef = m_oDict["Parent"] as PDFXRefPtr;

            //Title
            lItemData = m_oDoc.ovo(m_oDict["Title"]) as PDFString;
            if (lItemData != null)
            {
                m_sTitle = new PDFTextString(lItemData).Value;
            }
            else
            {
                m_sTitle = null;
            }

            //Color
            PDFArray lArray = m_oDoc.ovo(m_oDict["C"]) as PDFArray;
            if (lArray != null)
            {
                // Each component from 0 to 1 is scaled to 0–255 and truncated, so 0.5 gives 127.
                // Alpha is 255, so a colour read here never matches Transparent.
                m_oColor = Color.FromArgb((int)(((PDFNumber)lArray[0]).ValueFloat * 255), (int)(((PDFNumber)lArray[1]).ValueFloat * 255), (int)(((PDFNumber)lArray[2]).ValueFloat * 255));
            }
            else
            {
                m_oColor = Color.Transparent;
            }
            
            //Flags
            PDFNumber lFlags = m_oDoc.ovo(m_oDict["F"]) as PDFNumber;
            if (lFlags != null)
            {
                // Values outside 0 to 3 match no case and leave m_oBorderStyle as it was.
                switch (lFlags.ValueInt)
                {
                    case 0:
                        m_oBorderStyle = OutlineItem.OutlineItemFlagEnu.Regular;
                        break;
                    case 1:
                        m_oBorderStyle = OutlineItem.OutlineItemFlagEnu.Italic;
                        break;
                    case 2:
                        m_oBorderStyle = OutlineItem.OutlineItemFlagEnu.Bold;
                        break;
                    case 3:
                        m_oBorderStyle = OutlineItem.OutlineItemFlagEnu.ItalicBold;
                        break;
                }
            }
            else
            {
                m_oBorderStyle = OutlineItem.OutlineItemFlagEnu.Regular;
            }

            //Action
            PDFDictionary lAction = m_oDoc.ovo(m_oDict["A"]) as PDFDictionary;
            if (lAction != null)
            {
                m_oAction = AAction.ᐁ(m_oDoc, lAction);
            }
            else
            {
                m_oAction = null;
            }
        }

        /// <summary>
        /// Writes the fields back into the dictionary. An entry whose field holds its default (null
        /// title, Transparent colour, Regular style, no action, no parent) is removed rather than
        /// written.
        /// </summary>
        public void Rebuild()
        {
            m_oDoc.ᐁ(XRef);
            m_oDict["Type"] = new PDFName("Flag", false);

            if (m_sTitle != null)
            {
                m_oDict["Title"] = (new PDFTextString(m_sTitle)).Encode();
            }
            else
            {
                m_oDict.Remove("Title");
            }

            // Colours are compared by ARGB value, so a colour equal to Transparent's ARGB counts
            // as no colour; alpha is never stored.
            if (m_oColor.ToArgb() != Color.Transparent.ToArgb())
            {
                PDFArray lColor = new PDFArray();
                lColor.Add(new PDFNumber(m_oColor.R / 255.0f));
                lColor.Add(new PDFNumber(m_oColor.G / 255.0f));
                lColor.Add(new PDFNumber(m_oColor.B / 255.0f));

                m_oDict["C"] = lColor;
            }
            else
            {
                m_oDict.Remove("C");
            }

            switch (m_oBorderStyle)
            {
                case OutlineItem.OutlineItemFlagEnu.Regular:
                    m_oDict.Remove("F");
                    break;
                case OutlineItem.OutlineItemFlagEnu.Italic:
                    m_oDict["F"] = new PDFNumber(1);
                    break;
                case OutlineItem.OutlineItemFlagEnu.Bold:
                    m_oDict["F"] = new PDFNumber(2);
                    break;
                case OutlineItem.OutlineItemFlagEnu.ItalicBold:
                    m_oDict["F"] = new PDFNumber(3);
                    break;
            }

            if (m_oAction != null)
            {
                // The value from m_oAction.ᐁ() is preferred; m_oAction.bka is written only when
                // that value is null.
                if (m_oAction.ᐁ() != null)
                {
                    m_oDict["A"] = m_oAction.ᐁ();
                }
                else
                {
                    m_oDict["A"] = m_oAction.bka;
                }
            }
            else
            {
                m_oDict.Remove("A");
            }

            // Parent is taken from the attached markup first, then from the reference read at
            // load, else it is removed.
            if (m_oMarkup != null)
            {
                m_oDict["Parent"] = m_oMarkup.ᐁ();
            }
            else if (m_oParentRef != null)
            {
                m_oDict["Parent"] = m_oParentRef;
            }
            else
            {
                m_oDict.Remove("Parent");
            }
        }

        /// <summary>
        /// Attaches a markup and clears title, action, colour and the kept parent, so the next
        /// Rebuild writes no Title, C or A and takes Parent from the markup. Nothing is written
        /// until Rebuild is called.
        /// </summary>
        internal void SetMarkup(AnnotationMarkup pMarkup)
        {
            m_oMarkup = pMarkup;
            m_oParentRef = null;
            m_sTitle = null;
            m_oAction = null;
            m_oColor = Color.Transparent;
        }
    }
}
