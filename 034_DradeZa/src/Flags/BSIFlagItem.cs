/*
 * Wraps one PDF dictionary of type Flag and keeps a typed copy of its title, colour, font style,
 * action and parent link in fields, moving data between the two in both directions. Loading an
 * existing dictionary goes through Parse. The two creating constructors register a new dictionary
 * with the document and call Rebuild to write the fields into it. Setters change only fields or
 * the linked markup, so Rebuild must be called again before the dictionary reflects them. When a
 * markup is attached, Title, Color and TargetPage read from and write to the markup instead, and
 * Rebuild points the Parent entry at it.
 */
using System;
using System.Collections.Generic;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Flags;
using DradeZa.PDFTypes.Extended;
using Mirilix.Core.Graphics;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
namespace DradeZa.Flags
{
    /// <summary>
    /// Object that represents a flag item in a PDF file.
    /// </summary>
    public class BSIFlagItem : IFlagVisual
    {
        #region Fields
        internal const string KEY_TITLE = "Title";
        internal const string KEY_TYPE = "Type";
        internal const string KEY_A = "A";
        internal const string KEY_C = "C";
        internal const string KEY_F = "F";
        internal const string KEY_PARENT = "Parent";
        /// <summary>
        /// Resolves entries through GetXRefItem, receives new dictionaries through Add and is told
        /// through Edit before Rebuild changes the dictionary.
        /// </summary>
        private Document m_oDoc;
        /// <summary>
        /// The backing dictionary; it is in step with the fields only right after Parse or Rebuild.
        /// </summary>
        private PDFTypes.PDFDictionary m_oDict;
        private string m_sTitle;
        /// <summary>
        /// BBColor.Transparent stands for no colour: Parse uses it when the C entry is absent, and
        /// Rebuild then removes C.
        /// </summary>
        private BBColor m_oColor;
        private OutlineItemFlagEnu m_eFontStyle;
        private AAction m_oAction;
        /// <summary>
        /// When not null the item is linked: Title, Color and TargetPage go through the markup, and
        /// Rebuild writes the markup's reference as Parent.
        /// </summary>
        private Annotations.AnnotationMarkup m_oMarkup;
        /// <summary>
        /// Parent reference read by Parse and written back by Rebuild when no markup is set; the
        /// Markup setter and AttachMarkup clear it so the markup's reference becomes the only
        /// parent.
        /// </summary>
        private PDFTypes.PDFXRefPtr m_oParentRef;
        #endregion // Fields

        #region Ctors
        /// <summary>
        /// Wraps an existing dictionary; Parse fills every field except the markup, which stays
        /// null.
        /// </summary>
        internal BSIFlagItem(Document pDoc, PDFTypes.PDFDictionary pDict)
        {
            m_oDoc = pDoc;
            m_oDict = pDict;
            Parse();
        }

        /// <summary>
        /// Creates an unlinked item; the dictionary is added to the document before Rebuild, which
        /// passes the dictionary's reference to the document's Edit.
        /// </summary>
        internal BSIFlagItem(Document pDoc, string pTitle, AAction pAction, BBColor pColor, OutlineItemFlagEnu pStyle)
        {
            m_oDoc = pDoc;
            m_oDict = new PDFTypes.PDFDictionary();
            m_oDoc.Add(m_oDict);
            m_sTitle = pTitle;
            m_oColor = pColor;
            m_eFontStyle = pStyle;
            m_oAction = pAction;
            m_oMarkup = null;

            Rebuild();
        }

        /// <summary>
        /// Creates an item linked to a markup; title, action and colour are left empty and the
        /// style Regular, so Rebuild writes only Type and Parent.
        /// </summary>
        internal BSIFlagItem(Document pDoc, AnnotationMarkup pMarkup)
        {
            m_oDoc = pDoc;
            m_oDict = new PDFTypes.PDFDictionary();
            m_oDoc.Add(m_oDict);
            m_sTitle = null;
            m_oColor = BBColor.Transparent;
            m_eFontStyle = OutlineItemFlagEnu.Regular;
            m_oAction = null;
            m_oMarkup = pMarkup;

            Rebuild();
        }
        #endregion // Ctors

        #region Properties
        /// <summary>
        /// Gets the document which this flag item belongs
        /// </summary>
        public Document Document { get { return m_oDoc; } }

        /// <summary>
        /// Gets or sets the title/contents of the Flag Item.
        /// </summary>
        public string Title
        {
            get
            {
                // Linked items read the markup's Contents, and a null Contents comes back as an
                // empty string, whereas an unlinked item can return null.
                if (m_oMarkup != null)
                {
                    string title = m_oMarkup.Contents;
                    if (title == null)
                        title = string.Empty;

                    return title;
                }
                else
                {
                    return m_sTitle;
                }
            }
            set
            {
                // Linked items change the markup itself, wrapped in the markup's Edit and Rebuild;
                // this item's own dictionary is not touched.
                if (m_oMarkup != null)
                {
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

        /// <summary>
        /// Gets or sets the color of the Flag item
        /// </summary>
        public BBColor Color
        {
            get
            {
                // Linked items report and change the markup's colour; m_oColor is used only while
                // unlinked.
                if (m_oMarkup != null)
                {
                    return m_oMarkup.Color;
                }
                else
                {
                    return m_oColor;
                }
            }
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
        /// Gets or sets the font style of the Flag Item.
        /// </summary>
        public OutlineItemFlagEnu FontStyle { get { return m_eFontStyle; } set { m_eFontStyle = value; } }

        /// <summary>
        /// The action for which the flag item represents.
        /// </summary>
        public AAction Action { get { return m_oAction; } set { m_oAction = value; } }

        /// <summary>
        /// Gets or Sets the markup which is attached to this BSIFlagItem.
        /// </summary>
        public AnnotationMarkup Markup { get { return m_oMarkup; } set { m_oMarkup = value; m_oParentRef = null; } }

        /// <summary>
        /// Returns a value indicating whether this flag item is representing a markup.
        /// </summary>
        public Boolean IsLinked { get { return (m_oMarkup != null); } }

        /// <summary>
        /// Attempts to retreive the page that this flag item represents.
        /// </summary>
        public Page TargetPage
        {
            get
            {
                // The page is searched in order: the markup's page, then the P entry of the
                // dictionary this item's Parent points to, looked up in the catalogue's page tree,
                // then a GoTo action's destination page; null when none of these gives a page.
                if (m_oMarkup != null)
                {
                    return m_oMarkup.Page;
                }
                else
                {
                    // Parent is read from the dictionary, not from m_oParentRef, so it reflects
                    // the last Parse or Rebuild.
                    var pPageRef = m_oDict[KEY_PARENT] as PDFTypes.PDFXRefPtr;
                    if (pPageRef != null)
                    {
                        var parentDict = m_oDoc.GetXRefItem(pPageRef) as PDFTypes.PDFDictionary;
                        if (parentDict != null)
                        {
                            var pagePtr = parentDict["P"] as PDFTypes.PDFXRefPtr;
                            Page ret = m_oDoc.DocCatalog.Pages[pagePtr];
                            if (ret != null)
                            {
                                return ret;
                            }
                        }
                    }

                    // When the Parent route finds no page, the action is tried next.
                    ActionGoTo goTo = m_oAction as ActionGoTo;
                    if (goTo != null)
                    {
                        Destination dest = goTo.Destination;
                        if (dest != null)
                        {
                            return dest.Page;
                        }
                    }

                    return null;
                }
            }
        }

        /// <summary>
        /// Reference of the backing dictionary, passed to the document's Edit at the start of
        /// Rebuild.
        /// </summary>
        internal PDFTypes.PDFXRefPtr PDFXRefPtr { get { return m_oDict.PDFXRefPtr; } }
        #endregion // Properties

        #region Methods
        #region Internal Methods
        /// <summary>
        /// Title, C, F and A are each passed through GetXRefItem before their type is checked; an
        /// absent entry, or one of another type, sets the field's empty value (null title,
        /// Transparent, Regular, null action).
        /// </summary>
        private void Parse()
        {
            m_oParentRef = m_oDict[KEY_PARENT] as PDFTypes.PDFXRefPtr;
            PDFTypes.PDFString pNameStr = m_oDoc.GetXRefItem(m_oDict[KEY_TITLE]) as PDFTypes.PDFString;
            if (pNameStr != null)
            {
                m_sTitle = new PDFTextString(pNameStr).Value;
            }
            else
            {
                m_sTitle = null;
            }
            PDFTypes.PDFArray pColorArr = m_oDoc.GetXRefItem(m_oDict[KEY_C]) as PDFTypes.PDFArray;
            if (pColorArr != null)
            {
                // The first three components are read as red, green and blue in 0 to 1 and scaled
                // to 0 to 255 with truncation, e.g. [1 0.5 0] gives (255, 127, 0).
                m_oColor = BBColor.FromArgb((Int32)((((PDFTypes.PDFNumber)pColorArr[0]).ValueFloat) * 255),
                                            (Int32)((((PDFTypes.PDFNumber)pColorArr[1]).ValueFloat) * 255),
                                            (Int32)((((PDFTypes.PDFNumber)pColorArr[2]).ValueFloat) * 255));
            }
            else
            {
                m_oColor = BBColor.Transparent;
            }
            PDFTypes.PDFNumber pStyle = m_oDoc.GetXRefItem(m_oDict[KEY_F]) as PDFTypes.PDFNumber;
            if (pStyle != null)
            {
                // Codes 0 to 3 map to Regular, Italic, Bold and ItalicBold, the same numbers
                // Rebuild writes; any other value matches no case and leaves m_eFontStyle as it
                // was.
                switch (pStyle.ValueInt)
                {
                    case 0:
                        {
                            m_eFontStyle = OutlineItemFlagEnu.Regular;
                        }
                        break;
                    case 1:
                        {
                            m_eFontStyle = OutlineItemFlagEnu.Italic;
                        }
                        break;
                    case 2:
                        {
                            m_eFontStyle = OutlineItemFlagEnu.Bold;
                        }
                        break;
                    case 3:
                        {
                            m_eFontStyle = OutlineItemFlagEnu.ItalicBold;
                        }
                        break;
                }
            }
            else
            {
                m_eFontStyle = OutlineItemFlagEnu.Regular;
            }
            PDFTypes.PDFDictionary pActionDict = m_oDoc.GetXRefItem(m_oDict[KEY_A]) as PDFTypes.PDFDictionary;
            if (pActionDict != null)
            {
                m_oAction = AAction.FromObject(m_oDoc, pActionDict);
            }
            else
            {
                m_oAction = null;
            }
        }
        #endregion // Internal Methods

        #region Public Methods
        /// <summary>
        /// Repopulates the PDF dictionary with all the fields from all the writeable
        /// proeprties.  This is needed if you want to write this flag item back out to
        /// the file.
        /// </summary>
        public void Rebuild()
        {
            // The document is told about the edit before any entry changes.
            m_oDoc.Edit(PDFXRefPtr);
            m_oDict[KEY_TYPE] = new PDFTypes.PDFName("Flag", false);
            if (m_sTitle != null)
                m_oDict[KEY_TITLE] = new PDFTextString(m_sTitle).Encode();
            else
                m_oDict.Remove(KEY_TITLE);
            // Colours are compared as ARGB integers, and one equal to Transparent means no C
            // entry; components go back to 0 to 1, e.g. R 255 becomes 1.0 and G 127 about 0.498.
            if (m_oColor.ToArgb() != BBColor.Transparent.ToArgb())
            {
                PDFTypes.PDFArray colorArray = new PDFTypes.PDFArray();
                colorArray.Add(new PDFTypes.PDFNumberFloat(m_oColor.R / 255f));
                colorArray.Add(new PDFTypes.PDFNumberFloat(m_oColor.G / 255f));
                colorArray.Add(new PDFTypes.PDFNumberFloat(m_oColor.B / 255f));
                m_oDict[KEY_C] = colorArray;
            }
            else
            {
                m_oDict.Remove(KEY_C);
            }
            // Regular is stored by removing F, which Parse reads back as Regular; the other styles
            // write the codes 1, 2 and 3.
            switch (m_eFontStyle)
            {
                case OutlineItemFlagEnu.Regular:
                    m_oDict.Remove(KEY_F);
                    break;
                case OutlineItemFlagEnu.Italic:
                    m_oDict[KEY_F] = new PDFTypes.PDFNumberInt(1);
                    break;
                case OutlineItemFlagEnu.Bold:
                    m_oDict[KEY_F] = new PDFTypes.PDFNumberInt(2);
                    break;
                case OutlineItemFlagEnu.ItalicBold:
                    m_oDict[KEY_F] = new PDFTypes.PDFNumberInt(3);
                    break;
            }
            if (m_oAction != null)
            {
                // An action with its own reference is linked by that reference; otherwise its
                // dictionary is placed inline in this one.
                if (m_oAction.PDFXRefPtr != null)
                {
                    m_oDict[KEY_A] = m_oAction.PDFXRefPtr;
                }
                else
                {
                    m_oDict[KEY_A] = m_oAction.m_oDict;
                }
            }
            else
            {
                m_oDict.Remove(KEY_A);
            }
            // Parent order: the markup's reference first, then the reference kept from Parse,
            // otherwise the entry is removed.
            if (m_oMarkup != null)
            {
                m_oDict[KEY_PARENT] = m_oMarkup.PDFXRefPtr;
            }
            else if (m_oParentRef != null)
            {
                m_oDict[KEY_PARENT] = m_oParentRef;
            }
            else
            {
                m_oDict.Remove(KEY_PARENT);
            }
        }

        /// <summary>
        /// Clears title, action, colour and parent reference so the next Rebuild drops Title, C and
        /// A and writes the markup as Parent; the font style is kept. Unlike the Markup setter,
        /// which clears only the parent reference, this resets all local values, and it does not
        /// call Rebuild itself.
        /// </summary>
        internal void AttachMarkup(AnnotationMarkup pMarkup)
        {
            m_oMarkup = pMarkup;
            m_oParentRef = null;
            m_sTitle = null;
            m_oAction = null;
            m_oColor = BBColor.Transparent;
        }
        #endregion // Public Methods
        #endregion // Methods
    }
}
