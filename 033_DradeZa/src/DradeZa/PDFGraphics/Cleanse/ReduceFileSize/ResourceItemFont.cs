/*
 * Sorts a font resource into subsetted, embedded or other, measures its embedded font program and
 * can strip that program out. UpdateUsage sets the type from the BaseFont name, the Subtype and
 * the FontDescriptor Flags read through Flags. Size, FontData and DropFontData look for the
 * FontFile, FontFile2 or FontFile3 entry of the same FontDescriptor, in that order. DropFontData
 * acts only on a font that UpdateUsage has already marked Embedded, so usage must be counted
 * first.
 */
using System;
using DradeZa;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
    /// <summary>
    /// A font resource item of a document.
    /// </summary>
    internal class ResourceItemFont : ResourceItem
    {
        /// <summary>
        /// Only UpdateUsage changes this, and only to Subsetted or Embedded; nothing in this class
        /// sets it back to Other.
        /// </summary>
        private ResourceFontType m_FntType;

        internal ResourceItemFont(Document pDocument, PDFObject pResObj, ResourceItemType pResType) : base(pDocument, pResObj, pResType)
        {
            m_FntType = ResourceFontType.Other;
        }

        /// <summary>
        /// Updates the font type information based on the special case that any wingdings and 
        /// symbol fonts are treated as non-embedded
        /// </summary>
        /// <param name="pDocObject">DocObject</param>
        /// <param name="pResName">string</param>
        internal override void UpdateUsage( DocObject pDocObject, string pResName )
        {
            // The base class counts the usage before the font is sorted, so a font whose object is
            // not a dictionary is still counted but keeps its current type.
            base.UpdateUsage(pDocObject, pResName);

            PDFDictionary fontDict = m_oResObj as PDFDictionary;

            if (fontDict != null)
            {
                PDFName baseFontName = fontDict["BaseFont"] as PDFName;

                // A '+' anywhere in the BaseFont name, as in a subset tag such as ABCDEF+Arial,
                // marks the font Subsetted and returns before the Subtype and Flags checks.
                if ((baseFontName != null) && (baseFontName.Value.IndexOf('+') > -1))
                {
                    m_FntType = ResourceFontType.Subsetted;
                    return;
                }

                PDFName subTypeName = fontDict["Subtype"] as PDFName;

                if (subTypeName != null)
                {
                    // embedded font
                    switch (subTypeName.Value)
                    {
                        case "TrueType":
                        case "Type1":
                            // Flag value 4 is the Symbolic bit of the PDF FontDescriptor Flags.
                            // For example, Flags 32 gives 32 & 4 = 0 and the font becomes
                            // Embedded, while Flags 36 gives 4 and the type is left as it was.
                            // Flags returns 0 when there is no descriptor or no Flags entry, so
                            // such a Type1 or TrueType font is also marked Embedded. Other
                            // subtypes are never marked Embedded here.
                            if (this.Flags != null && (this.Flags & 4) == 0)
                            {
                                m_FntType = ResourceFontType.Embedded;
                            }
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the size of the font
        /// </summary>
        override internal int Size
        {
            get
            {
                PDFDictionary fontDict;
                PDFDictionary fontDescenDict;

                // A value of -1 means the size has not been worked out yet. A found size is
                // cached, but when no font file is found the value stays -1 and the lookup runs
                // again on the next read.
                if (m_iSize == -1)
                {
                    fontDict = m_oResObj as PDFDictionary;

                    if (m_oDocument != null)
                    {
                        fontDescenDict = m_oDocument.EvalObj(fontDict["FontDescriptor"]) as PDFDictionary;

                        if (fontDescenDict != null)
                        {
                            // Type1
                            if (fontDescenDict.ContainsKey("FontFile"))
                            {
                                m_iSize = PDFObject.Size(m_oDocument, m_oDocument.EvalObj(fontDescenDict["FontFile"]));
                            }
                            // TrueType
                            else if (fontDescenDict.ContainsKey("FontFile2"))
                            {
                                m_iSize = PDFObject.Size(m_oDocument, m_oDocument.EvalObj(fontDescenDict["FontFile2"]));
                            }
                            // compact font format
                            else if (fontDescenDict.ContainsKey("FontFile3"))
                            {
                                m_iSize = PDFObject.Size(m_oDocument, m_oDocument.EvalObj(fontDescenDict["FontFile3"]));
                            }
                        }
                        else
                        {
                            // might be a CID type font
                            PDFArray arr = m_oDocument.EvalObj(fontDict["DescendantFonts"]) as PDFArray;

                            if (arr != null)
                            {
                                m_iSize = 0;

                                // take the size from the descendant fonts
                                foreach (PDFObject ptr in arr)
                                {
                                    fontDict = m_oDocument.EvalObj(ptr) as PDFDictionary;

                                    if (m_oDocument != null)
                                    {
                                        fontDescenDict = m_oDocument.EvalObj(ptr) as PDFDictionary;
                                        // Each descendant that has a font file assigns m_iSize
                                        // rather than adding to it, so the result is the size for
                                        // the last such descendant.
                                        fontDescenDict = m_oDocument.EvalObj(fontDict["FontDescriptor"]) as PDFDictionary;

                                        if (fontDescenDict != null)
                                        {
                                            // Type1
                                            if (fontDescenDict.ContainsKey("FontFile"))
                                            {
                                                m_iSize = PDFObject.Size(m_oDocument, m_oDocument.EvalObj(fontDescenDict["FontFile"]));
                                            }
                                            // TrueType
                                            else if (fontDescenDict.ContainsKey("FontFile2"))
                                            {
                                                m_iSize = PDFObject.Size(m_oDocument, m_oDocument.EvalObj(fontDescenDict["FontFile2"]));
                                            }

                                            // compact font format
                                            if (fontDescenDict.ContainsKey("FontFile3"))
                                            {
                                                m_iSize = PDFObject.Size(m_oDocument, m_oDocument.EvalObj(fontDescenDict["FontFile3"]));
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }

                return m_iSize;
            }
        }

        /// <summary>
        /// Returns the first of FontFile, FontFile2 or FontFile3 whose key is present, cast to a
        /// stream. If that value is not a stream, the result is null and the later keys are not
        /// tried.
        /// </summary>
        private PDFStream FontData
        {
            get
            {
                PDFDictionary fontDict;
                PDFDictionary fontDescenDict;

                fontDict = m_oResObj as PDFDictionary;

                if (m_oDocument != null)
                {
                    fontDescenDict = m_oDocument.EvalObj(fontDict["FontDescriptor"]) as PDFDictionary;

                    if (fontDescenDict != null)
                    {
                        // Type1
                        if (fontDescenDict.ContainsKey("FontFile"))
                        {
                            return m_oDocument.EvalObj(fontDescenDict["FontFile"]) as PDFStream;
                        }

                        // TrueType
                        if (fontDescenDict.ContainsKey("FontFile2"))
                        {
                            return m_oDocument.EvalObj(fontDescenDict["FontFile2"]) as PDFStream;
                        }

                        // compact font format
                        if (fontDescenDict.ContainsKey("FontFile3"))
                        {
                            return m_oDocument.EvalObj(fontDescenDict["FontFile3"]) as PDFStream;
                        }
                    }
                }

                return null;
            }
        }


        /// <summary>
        /// Gets the flag value for the font
        /// </summary>
        /// <returns>an int</returns>
        private int Flags
        {
            // Reads the integer Flags entry of the FontDescriptor. It returns 0 when the document,
            // the descriptor, the entry or the number is missing, which UpdateUsage treats the
            // same as a clear Symbolic bit.
            get
            {
                PDFDictionary fontDict;
                PDFDictionary fontDescenDict;
                PDFNumber     fontFlags;

                fontDict = m_oResObj as PDFDictionary;

                if (m_oDocument != null)
                {
                    fontDescenDict = m_oDocument.EvalObj(fontDict["FontDescriptor"]) as PDFDictionary;

                    if (fontDescenDict != null && fontDescenDict.ContainsKey("Flags"))
                    {
                        fontFlags = m_oDocument.EvalObj(fontDescenDict["Flags"]) as PDFNumber;

                        if (fontFlags != null)
                        {
                            return fontFlags.ValueInt;
                        }
                    }
                }

                return 0;
            }
        }


        /// <summary>
        /// Gets the font usage type
        /// </summary>
        /// <returns>ResourceFontType</returns>
        internal ResourceFontType FontType
        {
            get { return m_FntType; }
        }

        /// <summary>
        /// Removes the font data from the font resource, leaving just an entire
        /// font resource, but without the font data.
        /// </summary>
        /// <param name="pXRefTree">the document's XRefTree</param>
        internal void DropFontData( XRefTree pXRefTree )
        {
            // Fonts marked Subsetted or Other are left unchanged, as is any font before
            // UpdateUsage has run.
            if ( m_FntType == ResourceFontType.Embedded )
            {
                PDFDictionary fontDict;
                PDFDictionary fontDescenDict;

                fontDict = m_oResObj as PDFDictionary;

                if (m_oDocument != null)
                {
                    fontDescenDict = m_oDocument.EvalObj(fontDict["FontDescriptor"]) as PDFDictionary;

                    // get the font data stream and remove it
                    // Type1
                    if (fontDescenDict != null)
                    {
                        // make sure we own the FontDescriptor
                        m_oDocument.CopyObject( fontDescenDict.PDFXRefPtrRoot );

                        if (fontDescenDict.ContainsKey("FontFile"))
                        {
                            // The reference is released in the XRefTree, with the descriptor as
                            // its holder, before the key is removed, because the pointer is read
                            // from that dictionary entry. Only one of the three font file keys is
                            // removed per call.
                            pXRefTree.RemoveReference( fontDescenDict["FontFile"] as PDFXRefPtr, fontDescenDict );
                            fontDescenDict.Remove("FontFile");
                        }

                        // TrueType
                        else if (fontDescenDict.ContainsKey("FontFile2"))
                        {
                            pXRefTree.RemoveReference( fontDescenDict["FontFile2"] as PDFXRefPtr, fontDescenDict );
                            fontDescenDict.Remove("FontFile2");
                        }

                        // compact font format
                        else if (fontDescenDict.ContainsKey("FontFile3"))
                        {
                            pXRefTree.RemoveReference( fontDescenDict["FontFile3"] as PDFXRefPtr, fontDescenDict );
                            fontDescenDict.Remove("FontFile3");
                        }
                    }
                }
            }
        }
    }
}
