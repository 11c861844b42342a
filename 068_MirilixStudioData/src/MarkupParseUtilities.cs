/*
 * Derives an annotation icon-type string for stored markup records. UncompressBlob and Uncompress
 * inflate a record's Blob and map each decompressed byte to one char. ReadTypeStr then parses that
 * text as a PDF dictionary and either refines the record's generic Type through ParseTypeValue or
 * returns a fixed string when certain keys are present. ExtractIconType loads markups by ID from
 * StudioDbContext and prefers an IconType already stored on the record; otherwise it computes one
 * and assigns it back to the entity without saving. Compress works the other way, one byte per
 * char, so it round-trips with Uncompress for chars below 256.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using Mirilix.Studio.Data.EntityModel;
using Demeanor;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace Mirilix.Studio.Data
{  
    static class MarkupParseUtilities
    {
        #region private methods

        /// <summary>
        /// Maps each char to one byte by keeping its low 8 bits, so the result is exactly as long
        /// as the string: 'A' (0x41) gives 0x41, and U+0141 also gives 0x41. Multi-byte sequences
        /// are never produced, and a null string throws on Length.
        /// </summary>
        internal static byte[] StringToUTF8Bytes(string _str)
        {
            int _count = _str.Length;
            byte[] _BytesArr = new byte[_count];
            for (int i = 0; i < _count; i++)
            {
                _BytesArr[i] = (byte)_str[i];
            }
            return _BytesArr;
        } 

        /// <summary>
        /// Deflates the one-byte-per-char form of s into a MemoryStream. Finish writes the
        /// remaining compressed data without closing ms. ToArray copies the whole buffer regardless
        /// of Position, so the returned array is the complete deflate stream that Uncompress can
        /// read back.
        /// </summary>
        internal static byte[] Compress(string s)
        { 
            MemoryStream ms = new MemoryStream();
            DeflaterOutputStream zipWriter = new DeflaterOutputStream(ms);
            
            byte[] bytes = StringToUTF8Bytes(s);
            zipWriter.Write(bytes, 0, bytes.Length);
            zipWriter.Finish();
            ms.Position = 0;
            return ms.ToArray();    
        }
    
        /// <summary>
        /// Inflates the stream in 4096-byte chunks until Read returns 0, then turns each byte into
        /// the char with the same code, so bytes 0x48 0x69 give "Hi". The inflater and the caller's
        /// stream are both closed here, so the caller cannot reuse _inFileStream afterward.
        /// </summary>
        internal static string Uncompress(Stream _inFileStream)
        {
            Stream _inStream = new InflaterInputStream(_inFileStream);      
            MemoryStream _outFileStream = new MemoryStream();
            byte[] _bytesUncompressed = new byte[4096];
            // -1 only forces the first pass; the loop stops on the first zero-length read.
            int _count = -1;
            while(_count != 0)
            {
                _count = _inStream.Read(_bytesUncompressed, 0, 4096);
                if(_count != 0)
                {
                    _outFileStream.Write(_bytesUncompressed, 0, _count);
                }
            } 
            _inStream.Close();
            _inFileStream.Close();          
            _outFileStream.Position = 0;
            byte[] _bytesContainer = _outFileStream.ToArray();  
            StringBuilder sb = new StringBuilder();
            foreach (byte _val in _bytesContainer)
            {
                sb.Append((char)_val);  
            }
            return sb.ToString();
        }

        /// <summary>
        /// Wraps the record's compressed Blob in a MemoryStream and inflates it. A null Blob makes
        /// the MemoryStream constructor throw ArgumentNullException, which ExtractIconType rethrows
        /// as CantParseMarkupException.
        /// </summary>
        internal static string UncompressBlob(Markup _recMarkup)
        { 
            MemoryStream _msBlob = new MemoryStream(_recMarkup.Blob);
            _msBlob.Seek(0, SeekOrigin.Begin);
            string _strBlob = Uncompress(_msBlob);
            return _strBlob;
        }

        #endregion

        #region Public Shared Methods

        /// <summary>
        /// Drops the first and last char, so "(abc)" gives "abc" and a two-char string gives an
        /// empty one. Strings shorter than two chars make Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static string Trim(string pString)
        { 
            string retString = pString.Substring(1, pString.Length - 2);
            return retString;
        } 

        /// <summary>
        /// Parses the decompressed blob as a PDF dictionary and returns either a fixed string or
        /// the name of the refined annotation type. The checks run in order: the first key test
        /// returns before genericType is even parsed, and the two later tests share one return
        /// value. The fixed strings returned here are the same two values that ExtractIconType
        /// treats as decisive.
        /// </summary>
        public static string ReadTypeStr(string blob, string genericType)
        {
            var pdfBlob = PDFObject.ParseData(blob) as PDFDictionary;
            if (pdfBlob[StringEncryptor.ᐁ("ᒼᓝᓊᓝᓎᒶᓘᓍᓎᓕ")] != null)
            {
                return StringEncryptor.ᐁ("ᒼᓝᓊᓝᓞᓜ");
            }

            // genericType is matched to an enum member name ignoring case, so "square" and
            // "Square" both give Square before refinement. A name that matches no member makes
            // Enum.Parse throw ArgumentException.
            AnnotationTypeEnu type = ParseTypeValue(pdfBlob, (AnnotationTypeEnu)Enum.Parse(typeof(AnnotationTypeEnu), genericType, true));
            // An Unknown refined type, which Sticky input also produces, skips this test even when
            // the key exists.
            if (pdfBlob[StringEncryptor.ᐁ("ᒰᓛᓘᓞᓙᒷᓎᓜᓝᓒᓗᓐ")] != null && type != AnnotationTypeEnu.Unknown)
            {
                return StringEncryptor.ᐁ("ᒰᓛᓘᓞᓙ");
            }

            // The key must be present and its PDF string form must equal the compared value
            // exactly.
            if (pdfBlob[StringEncryptor.ᐁ("ᒻᒽ")] != null && pdfBlob[StringEncryptor.ᐁ("ᒻᒽ")].ToPDFString() == StringEncryptor.ᐁ("ᒘᒰᓛᓘᓞᓙ"))
            {
                return StringEncryptor.ᐁ("ᒰᓛᓘᓞᓙ");
            }

            // When ParseTypeValue matched no case, the name is "Undefined"; a Highlight2 record
            // whose subtype matches neither accepted pair is one example.
            return Enum.GetName(typeof(AnnotationTypeEnu), type);
        }

        /// <summary>
        /// Returns an icon-type string for the given markup IDs and picks its route by array
        /// length. With exactly two IDs, a specific pair of stored icon types, in either order,
        /// yields a combined value first. With two or more, only the first two IDs are examined and
        /// the first decisive icon type wins. With fewer than two, the first ID's stored or
        /// computed icon type is returned, and an empty array throws IndexOutOfRangeException.
        /// </summary>
        public static string ExtractIconType(StudioDbContext DbContext, int[] iMarkupIDs)
        {
            if (iMarkupIDs.Count() == 2)
            {
                int markupID1 = iMarkupIDs[0];
                int markupID2 = iMarkupIDs[1];
                Markup markup1 = DbContext.Markups.FirstOrDefault(m => m.MarkupID == markupID1);
                Markup markup2 = DbContext.Markups.FirstOrDefault(m => m.MarkupID == markupID2);
                if (markup1 != null && markup2 != null)
                {
                    // && binds tighter than ||, so this reads as (markup1 is X and markup2 is Y)
                    // or (markup2 is X and markup1 is Y). Any other pair falls through to the loop
                    // below.
                    if (markup1.IconType == StringEncryptor.ᐁ("ᒬᓕᓘᓞᓍᒢᒬᓊᓕᓕᓘᓞᓝ") && 
                               markup2.IconType == StringEncryptor.ᐁ("ᒬᓕᓘᓞᓍᒢᒬᓕᓘᓞᓍ") ||
                        markup2.IconType == StringEncryptor.ᐁ("ᒬᓕᓘᓞᓍᒢᒬᓊᓕᓕᓘᓞᓝ") && 
                               markup1.IconType == StringEncryptor.ᐁ("ᒬᓕᓘᓞᓍᒢᒬᓕᓘᓞᓍ"))
                    {
                        return StringEncryptor.ᐁ("ᒬᓕᓘᓞᓍᒢ");
                    } 
                }
            }

            if (iMarkupIDs.Count() >= 2)
            {
                // IDs after the second are ignored; for {5, 8, 9} only 5 and 8 are looked up.
                foreach (int iMarkupID in iMarkupIDs.Take(2))
                {
                    Markup _recentMarkup = DbContext.Markups
                                        .Where(m => m.MarkupID == iMarkupID)
                                        .FirstOrDefault();
                    if (_recentMarkup != null && 
                        _recentMarkup.IconType != null)
                    {
                        // A stored icon type other than the two decisive values skips to the next
                        // ID without reparsing the blob.
                        if (_recentMarkup.IconType != StringEncryptor.ᐁ("ᒼᓝᓊᓝᓞᓜ") && 
                            _recentMarkup.IconType != StringEncryptor.ᐁ("ᒰᓛᓘᓞᓙ"))
                        {
                            continue;
                        }
                        else
                        {
                            return _recentMarkup.IconType;
                        }
                    }

                    // Reached only with a null IconType, because a stored one always continues or
                    // returns above. Inactive records without a stored type are skipped.
                    if (_recentMarkup != null && _recentMarkup.Status == MarkupStatus.Active)
                    {
                        try
                        {
                            string _strBlob = UncompressBlob(_recentMarkup);
                            // Assigning to the entity caches the result so a later call takes the
                            // stored-IconType path; nothing here saves it.
                            _recentMarkup.IconType = ReadTypeStr(_strBlob, _recentMarkup.Type);
                            if (_recentMarkup.IconType == StringEncryptor.ᐁ("ᒼᓝᓊᓝᓞᓜ") || 
                                _recentMarkup.IconType == StringEncryptor.ᐁ("ᒰᓛᓘᓞᓙ"))
                            {
                                return _recentMarkup.IconType;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure in decompression, PDF parsing, enum parsing or refinement
                            // is rethrown with MarkupID formatted into the message and the
                            // original exception kept as inner exception.
                            throw new CantParseMarkupException(string.Format(StringEncryptor.ᐁ("ᒬᓘᓞᓕᓍᓗᒐᓝᒉᓙᓊᓛᓜᓎᒉᓊᒉᓖᓊᓛᓔᓞᓙᒉᓠᓒᓝᓑᒉᓒᓍᒉᓤᒙᓦᒗ"), _recentMarkup.MarkupID), ex);
                        }
                    }
                }
                // Fallback when neither of the first two records exists, has a decisive stored
                // type, or parses to one.
                return StringEncryptor.ᐁ("ᒶᓞᓕᓝᓒᓙᓕᓎᒶᓊᓛᓔᓞᓙᓜ"); 
            }
            else
            {
                // Reached when the array holds fewer than two IDs.
                int markupID = iMarkupIDs[0];
                Markup _recentMarkup = DbContext.Markups
                                        .Where(m => m.MarkupID == markupID)
                                        .FirstOrDefault();
                // In this route any stored IconType is returned as is, decisive or not, unlike the
                // multi-ID route.
                if (_recentMarkup != null && _recentMarkup.IconType != null)
                {
                    return _recentMarkup.IconType;
                }
                else if (_recentMarkup != null && _recentMarkup.Status == MarkupStatus.Active)
                {
                    try
                    {
                        string _strBlob = UncompressBlob(_recentMarkup);
                        _recentMarkup.IconType = ReadTypeStr(_strBlob, _recentMarkup.Type);
                        return _recentMarkup.IconType;
                    }
                    catch (Exception ex)
                    {
                        throw new CantParseMarkupException(string.Format(StringEncryptor.ᐁ("ᒬᓘᓞᓕᓍᓗᒐᓝᒉᓙᓊᓛᓜᓎᒉᓊᒉᓖᓊᓛᓔᓞᓙᒉᓠᓒᓝᓑᒉᓒᓍᒉᓤᒙᓦᒗ"), _recentMarkup.MarkupID), ex);
                    }
                }
                else 
                {
                    // Covers a missing record and an inactive record without a stored IconType.
                    // This string differs from the multi-ID fallback.
                    return StringEncryptor.ᐁ("ᒶᓒᓜᓜᓒᓗᓐᒶᓊᓛᓔᓞᓙ");
                }
            }
        }


        /// <summary>
        /// Refines a generic annotation type using entries of the parsed dictionary. Types in the
        /// first list pass through unchanged, Leader becomes Arrow and Sticky becomes Unknown.
        /// Line, Helix, Square, Text, Highlight2, Polyline and FreehandGroup inspect dictionary
        /// keys. Any other input stays Undefined.
        /// </summary>
        private static AnnotationTypeEnu ParseTypeValue(PDFDictionary pdfBlob, AnnotationTypeEnu type)
        {
            AnnotationTypeEnu typeValue = AnnotationTypeEnu.Undefined;
            string strSubtype = StringEncryptor.ᐁ("");
            switch (type)
            {
                case AnnotationTypeEnu.Popup:
                case AnnotationTypeEnu.Highlight:
                case AnnotationTypeEnu.StrikeOut:
                case AnnotationTypeEnu.Underline:
                case AnnotationTypeEnu.Watermark:
                case AnnotationTypeEnu.Sound:
                case AnnotationTypeEnu.Redact:
                case AnnotationTypeEnu.Movie:
                case AnnotationTypeEnu.Widget:
                case AnnotationTypeEnu.Screen:
                case AnnotationTypeEnu.PrinterMark:
                case AnnotationTypeEnu.TrapNet:
                case AnnotationTypeEnu.Watermark3DIntent:
                case AnnotationTypeEnu.Rubber:
                case AnnotationTypeEnu.FileAttachment:
                case AnnotationTypeEnu.Caret:
                case AnnotationTypeEnu.Link:
                case AnnotationTypeEnu.Arrow:
                case AnnotationTypeEnu.Unknown:
                    typeValue = type;
                    break;
                case AnnotationTypeEnu.Leader:
                    typeValue = AnnotationTypeEnu.Arrow;
                    break;
                case AnnotationTypeEnu.Sticky:
                    typeValue = AnnotationTypeEnu.Unknown;
                    break;

                case AnnotationTypeEnu.Line:
                    // This key alone makes the result ProjectLine, ahead of any subtype check.
                    PDFObject line = pdfBlob[StringEncryptor.ᐁ("ᒯᓕᓊᓐ")];
                    if (line != null)
                    {
                        typeValue = AnnotationTypeEnu.ProjectLine;
                        break;
                    }
                    PDFObject markupTypeLine = pdfBlob[StringEncryptor.ᐁ("ᒲᒽ")];
                    if (markupTypeLine != null)
                    {
                        strSubtype = markupTypeLine.ToPDFString();
                    }
                    // One pair of subtype values gives Ellipse, the next four values give Callout,
                    // and any other value gives plain Line.
                    if (strSubtype == StringEncryptor.ᐁ("ᒯᓛᓎᓎᒽᓎᓡᓝᒬᓊᓕᓕᓘᓞᓝ") ||
                        strSubtype == StringEncryptor.ᐁ("ᒘᒯᓛᓎᓎᒽᓎᓡᓝᒬᓊᓕᓕᓘᓞᓝ"))
                    {
                        typeValue = AnnotationTypeEnu.Ellipse;
                    }
                    else if (strSubtype == StringEncryptor.ᐁ("ᒯᓛᓎᓎᒽᓎᓡᓝᒽᓢᓙᓎᓠᓛᓒᓝᓎᓛ") ||
                             strSubtype == StringEncryptor.ᐁ("ᒯᓛᓎᓎᒽᓎᓡᓝᒽᓢᓙᓎᓀᓛᓒᓝᓎᓛ") ||
                             strSubtype == StringEncryptor.ᐁ("ᒘᒯᓛᓎᓎᒽᓎᓡᓝᒽᓢᓙᓎᓠᓛᓒᓝᓎᓛ") ||
                             strSubtype == StringEncryptor.ᐁ("ᒘᒯᓛᓎᓎᒽᓎᓡᓝᒽᓢᓙᓎᓀᓛᓒᓝᓎᓛ"))
                    {
                        typeValue = AnnotationTypeEnu.Callout;
                    }
                    else
                    {
                        typeValue = AnnotationTypeEnu.Line;
                    }
                    break;

                case AnnotationTypeEnu.Helix:
                    // Without this key the result is Helix. With it, the two accepted values keep
                    // Helix and any other value gives Leader, which is returned as is rather than
                    // turned into Arrow.
                    PDFObject helix = pdfBlob[StringEncryptor.ᐁ("ᒫᒶ")];
                    if (helix == null)
                    {
                        return AnnotationTypeEnu.Helix;
                    }
                    strSubtype = helix.ToPDFString();
                    if (strSubtype == StringEncryptor.ᐁ("ᒷᓘᓛᓖᓊᓕ") ||
                        strSubtype == StringEncryptor.ᐁ("ᒘᒷᓘᓛᓖᓊᓕ"))
                    {
                        typeValue = AnnotationTypeEnu.Helix;
                    }
                    else
                    {
                        typeValue = AnnotationTypeEnu.Leader;
                    }
                    break;

                case AnnotationTypeEnu.Square:
                    // No subtype key returns Square at once. For the first subtype pair, the
                    // second key present gives ProjectPolygon, no border-style key gives
                    // Rectangle, a matching border style gives ProjectPolygon, and anything else
                    // gives Rectangle.
                    PDFObject markupTypeRect = pdfBlob[StringEncryptor.ᐁ("ᒲᒽ")];
                    if (markupTypeRect == null)
                    {
                        return AnnotationTypeEnu.Square;
                    }
                    strSubtype = markupTypeRect.ToPDFString();
                    if (strSubtype == StringEncryptor.ᐁ("ᒵᓒᓗᓎᒭᓒᓖᓎᓗᓜᓒᓘᓗ") ||
                        strSubtype == StringEncryptor.ᐁ("ᒘᒵᓒᓗᓎᒭᓒᓖᓎᓗᓜᓒᓘᓗ"))
                    {
                        PDFObject markupBorderStyle = pdfBlob[StringEncryptor.ᐁ("ᒼᓞᓋᓓ")];
                        PDFObject markupLine = pdfBlob[StringEncryptor.ᐁ("ᒶᓎᓊᓜᓞᓛᓎ")];
                        if (markupLine != null)
                        {
                            typeValue = AnnotationTypeEnu.ProjectPolygon;
                            break;
                        }
                        if (markupBorderStyle == null)
                        {
                            typeValue = AnnotationTypeEnu.Rectangle;
                            break;
                        }
                        string ePdfBorderStyle = markupBorderStyle.ToPDFString();
                        if (ePdfBorderStyle == StringEncryptor.ᐁ("ᒵᓎᓗᓐᓝᓑᒉᒶᓎᓊᓜᓞᓛᓎᓖᓎᓗᓝ") ||
                            ePdfBorderStyle == StringEncryptor.ᐁ("ᒘᒵᓎᓗᓐᓝᓑᒉᒶᓎᓊᓜᓞᓛᓎᓖᓎᓗᓝ"))
                        {
                            typeValue = AnnotationTypeEnu.ProjectPolygon;
                            break;
                        }
                        typeValue = AnnotationTypeEnu.Rectangle;
                    }
                    else if (strSubtype == StringEncryptor.ᐁ("ᒵᓒᓗᓎᒪᓛᓛᓘᓠ") ||
                             strSubtype == StringEncryptor.ᐁ("ᒘᒵᓒᓗᓎᒪᓛᓛᓘᓠ"))
                    {
                        // The second subtype pair gives Cloud; any other value stays Square.
                        typeValue = AnnotationTypeEnu.Cloud;
                    }
                    else
                    {
                        typeValue = AnnotationTypeEnu.Square;
                    }
                    break;

                case AnnotationTypeEnu.Text:
                    PDFObject markupTextType = pdfBlob[StringEncryptor.ᐁ("ᒲᒽ")];
                    if (markupTextType != null)
                    {
                        strSubtype = markupTextType.ToPDFString();
                    }
                    // Only the two accepted values give TextBox; everything else gives Text.
                    if (strSubtype == StringEncryptor.ᐁ("ᒹᓘᓕᓢᓐᓘᓗᒬᓕᓘᓞᓍ") ||
                        strSubtype == StringEncryptor.ᐁ("ᒘᒹᓘᓕᓢᓐᓘᓗᒬᓕᓘᓞᓍ"))
                    {
                        typeValue = AnnotationTypeEnu.TextBox;
                    }
                    else
                    {
                        typeValue = AnnotationTypeEnu.Text;
                    }
                    break;
                case AnnotationTypeEnu.Highlight2:
                    PDFObject markupHighlight2Type = pdfBlob[StringEncryptor.ᐁ("ᒲᒽ")];
                    // The entry is read without a null check, so a dictionary lacking this key
                    // throws NullReferenceException here, and ExtractIconType wraps it in
                    // CantParseMarkupException. A value matching neither pair stays Undefined.
                    strSubtype = markupHighlight2Type.ToPDFString();
                    if (strSubtype == StringEncryptor.ᐁ("ᒹᓘᓕᓢᓐᓘᓗᒭᓒᓖᓎᓗᓜᓒᓘᓗ") ||
                        strSubtype == StringEncryptor.ᐁ("ᒘᒹᓘᓕᓢᓐᓘᓗᒭᓒᓖᓎᓗᓜᓒᓘᓗ"))
                    {
                        typeValue = AnnotationTypeEnu.Highlight2;
                    }
                    else if (strSubtype == StringEncryptor.ᐁ("ᒹᓘᓕᓢᓐᓘᓗᒿᓘᓕᓞᓖᓎ") ||
                             strSubtype == StringEncryptor.ᐁ("ᒘᒹᓘᓕᓢᓐᓘᓗᒿᓘᓕᓞᓖᓎ"))
                    {
                        typeValue = AnnotationTypeEnu.Marker;
                    }
                    break;
                case AnnotationTypeEnu.Polyline:
                    PDFObject markupPolylineType = pdfBlob[StringEncryptor.ᐁ("ᒲᒽ")];
                    // No subtype key returns Polyline; the accepted pair gives Stamp2 and any
                    // other value gives Polyline.
                    if (markupPolylineType == null)
                    {
                        return AnnotationTypeEnu.Polyline;
                    }
                    strSubtype = markupPolylineType.ToPDFString();
                    if (strSubtype == StringEncryptor.ᐁ("ᒼᓝᓊᓖᓙᒼᓗᓊᓙᓜᓑᓘᓝ") ||
                        strSubtype == StringEncryptor.ᐁ("ᒘᒼᓝᓊᓖᓙᒼᓗᓊᓙᓜᓑᓘᓝ"))
                    {
                        typeValue = AnnotationTypeEnu.Stamp2;
                    }
                    else
                    {
                        typeValue = AnnotationTypeEnu.Polyline;
                    }
                    break;
                case AnnotationTypeEnu.FreehandGroup:
                    PDFObject markupFreehandGroupType = pdfBlob[StringEncryptor.ᐁ("ᒼᓞᓋᓝᓢᓙᓎ")];
                    // This is the same unchecked read as in Highlight2, so a missing key throws.
                    // Matching values give FreehandGroup or SmudgeTool, and others stay Undefined.
                    strSubtype = markupFreehandGroupType.ToPDFString();
                    if (strSubtype == StringEncryptor.ᐁ("ᒾᓗᓍᓎᓛᓕᓒᓗᓎ") ||
                        strSubtype == StringEncryptor.ᐁ("ᒘᒾᓗᓍᓎᓛᓕᓒᓗᓎ"))
                    {
                        typeValue = AnnotationTypeEnu.FreehandGroup;
                    }
                    else if (strSubtype == StringEncryptor.ᐁ("ᒼᓚᓞᓒᓐᓐᓕᓢ") ||
                             strSubtype == StringEncryptor.ᐁ("ᒘᒼᓚᓞᓒᓐᓐᓕᓢ"))
                    {
                        typeValue = AnnotationTypeEnu.SmudgeTool;
                    }
                    break;
            }
            return typeValue;
        }

        #endregion
    }
}
