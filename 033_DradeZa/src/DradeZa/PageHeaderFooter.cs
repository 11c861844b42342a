/*
 * Turns a header/footer template containing <<token>> placeholders into text, lays that text out
 * line by line, and then either previews it on a graphics surface or writes it into the PDF as a
 * form XObject. The XObject is tagged under PieceInfo/ADBE_CompoundType with Private = Header and
 * a Flate-compressed DocSettings XML stream. The static helpers find that tag on a page and read
 * the XML back. BuildContentString, reached publicly through LoadContentString, stores
 * contentString; GetBBox, GetOffset and PreviewDraw read that field, so it must run before them.
 * LayoutText is shared by preview and PDF output: it measures the lines and reports the bounding
 * box, per-line moves and underline segments to handler delegates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.Framework.Dialogs.PagesManagement;
using System.Text;
using System.IO;
using System.Drawing;
using serr = Mirilix.Properties;
using DradeZa.PDFTypes.Creation;
using DradeZa.Fonts;
using Mirilix.Framework.Redline;
using Mirilix.Utilities;


namespace DradeZa
{
    /// <summary>
    /// An instance either wraps an existing form object (internal constructor) or starts from a
    /// template and a justification (public constructor) that Apply later writes onto a page.
    /// </summary>
    public class PageHeaderFooter
    {


        ////////////////////////////////////////////////////////// ENUM STUFF
        public enum PageHeaderFooterJustificationEnum
        {
            /// <summary>
            /// In GetOffset the Top/Bottom part decides whether the block is placed against the top
            /// or the bottom margin. The Left/Center/Right part decides horizontal placement there
            /// and also aligns lines within the block in LayoutText.
            /// </summary>
            TopLeft,
            TopCenter,
            TopRight,
            BottomLeft,
            BottomCenter,
            BottomRight
        }



        ////////////////////////////////////////////////////////// MEMBERS - PRIVATE
        private Document document;
        private Page page;
        // store our XObject as a Formobject for easy manipulation
        // (a headerfooter isn't really a form object, since it doesn't have a Resources dicitonary, but
        // this is ok)
        private FormObject formObject;
        /// <summary>
        /// Produces the DocSettings XML that Apply stores beside the form object.
        /// </summary>
        private HeaderFooterXml headerFooterXml;

        /// <summary>
        /// The internal constructor does not set this, so wrapped form objects keep TopLeft.
        /// </summary>
        private PageHeaderFooterJustificationEnum justification = PageHeaderFooterJustificationEnum.TopLeft;
        /// <summary>
        /// Stays null under the internal constructor; CreateFormObject does nothing while it is
        /// null.
        /// </summary>
        private string template = null;
        /// <summary>
        /// Set by ReplaceToken when a token's result depends on the page (Bates numbers, page
        /// labels, page numbers). It is reset to false at the start of every BuildContentString.
        /// </summary>
        private bool isTemplateDynamic;
        /// <summary>
        /// Last text produced by BuildContentString; PreviewDraw draws nothing while it is null or
        /// empty.
        /// </summary>
        private string contentString;



        ////////////////////////////////////////////////////////// IS COMPOUND XOBJ
        internal static bool IsCompoundXObject( PDFStream pStream )
        {
            // Returns true only when the chain PieceInfo, then ADBE_CompoundType, then Private
            // ends in the name Header. A missing key or an entry of the wrong type at any level
            // gives false.
            if ( null != pStream && ( (PDFDictionary)pStream ).ᐁ( "PieceInfo" ) )
            {
                PDFDictionary dictionary = pStream[ "PieceInfo" ] as PDFDictionary;
                if ( null != dictionary && dictionary.ᐁ( "ADBE_CompoundType" ) )
                {
                    dictionary = dictionary[ "ADBE_CompoundType" ] as PDFDictionary;
                    if ( null != dictionary && dictionary.ᐁ( "Private" ) )
                    {
                        PDFName name = dictionary[ "Private" ] as PDFName;
                        return name != null && name.Value == "Header";
                    }
                }
            }
            return false;
        }



        ////////////////////////////////////////////////////////// GET xobj FROM PAGE
        private static PDFStream GetXObject( Page pPage )
        {
            // Returns the first stream from pPage.oyb() that IsCompoundXObject accepts, or null
            // when none qualifies.
            PDFStream result = null;
            List<PDFStream> streams = pPage.oyb();
            foreach ( PDFStream stream in streams )
            {
                if ( IsCompoundXObject( stream ) )
                {
                    result = stream;
                    break;
                }
            }
            return result;
        }



        ////////////////////////////////////////////////////////// GET HEADER FOOTER XML

        /// <summary>
        /// Only returns an XML string from the first PDFStream if HEADER 
        /// </summary>
        public static string GetHeaderFooterXML( Page pPage, Document pDocument )
        {
            // A null page or document yields an empty string rather than an exception.
            if ( pPage == null || pDocument == null )
                return string.Empty;

            PDFStream xobj = GetXObject( pPage );
            if ( null == xobj )
                return string.Empty;

            // These two lookups need no null checks, because GetXObject only returns streams whose
            // PieceInfo and ADBE_CompoundType entries were already found to be dictionaries.
            PDFDictionary pieceInfo = xobj[ "PieceInfo" ] as PDFDictionary;
            pieceInfo = pieceInfo[ "ADBE_CompoundType" ] as PDFDictionary;
            PDFXRefPtr docSettingsRef = pieceInfo[ "DocSettings" ] as PDFXRefPtr;

            PDFStream docSettings = pDocument.ovl( docSettingsRef ) as PDFStream;

            // An entry that does not resolve to a stream gives an empty string.
            if ( null == docSettings ) return string.Empty;

            docSettings.TrimToLength( pDocument, false );

            Stream decompressed = docSettings.DeCompress( pDocument );

            MemoryStream buffered = new MemoryStream();
            StreamReader reader = null;
            string xml;
            try
            {
            // Copies the decompressed data into memory in 4096-byte chunks until Read returns 0,
            // so the whole XML is buffered before it is decoded.
            int count = 4096;
            byte[] buffer = new byte[ count ];
            int read = -1;
            while ( read != 0 )
            {
                read = decompressed.Read( buffer, 0, count );
                if ( read != 0 )
                {
                    buffered.Write( buffer, 0, read );
                }
            }
            // Rewinds the buffer so the reader starts at the first byte rather than at the end
            // left by the writes.
            buffered.Position = 0;
            // StreamReader uses its default UTF-8 decoding unless a byte order mark indicates
            // another encoding.
            reader = new StreamReader( buffered );
            xml = reader.ReadToEnd();
            }
            finally
            {
            // Runs even if reading throws: the three streams are closed and docSettings is passed
            // to pDocument.ᐃ either way.
            decompressed.Close();
            if ( reader != null ) reader.Close();
            buffered.Close();

            pDocument.ᐃ( docSettings );
            }

            return xml;
        }


        /// <summary>
        /// Iterates through every header/footer starting with the first until either
        /// there is a valid xml match or we reach the end of the document
        /// </summary>
        public static bool CanEnableEditHeadersAndFooters()
        {
            // Each page's DocSettings stream is decompressed in turn, so the cost grows with the
            // number of pages before the first match. With no active document, or no page carrying
            // header XML, the result is false.
            bool canEnableButton = false;
            Document doc = Mirilix.Framework.Redline.Core.ActiveDocument;
            if ( doc == null ) return false;
            for ( int page_index = 0; page_index < doc.DocCatalog.Pages.Count; page_index++ )
            {
                Page page = doc.DocCatalog.Pages [ page_index ];
                string headerFooterXml = GetHeaderFooterXML( page, doc );
                if ( !string.IsNullOrEmpty( headerFooterXml ) )
                {
                    canEnableButton = true;
                    break;
                }
            }
            return canEnableButton;
        }



        ////////////////////////////////////////////////////////// C'TORS
        internal PageHeaderFooter( Document pDoc, Page pPage, FormObject pHeaderFooterObj )
        {
            // Wraps an already existing form object; template stays null until the Template setter
            // assigns one.
            document = pDoc;
            page = pPage;
            formObject = pHeaderFooterObj;
            headerFooterXml = new HeaderFooterXml();
            isTemplateDynamic = false;
            contentString = null;
        }
        /// <summary>
        /// Page and form object stay null until Apply supplies the page and builds the XObject.
        /// </summary>
        public PageHeaderFooter( Document pDoc, string pTemplate, PageHeaderFooterJustificationEnum pJustification )
        {
            document = pDoc;
            page = null;
            formObject = null;
            headerFooterXml = new HeaderFooterXml();
            justification = pJustification;
            template = pTemplate;
            contentString = null;
        }





        //////////////////////////////////////////////////////////  XREF PTR (SPECIAL NAME)
        [System.Runtime.CompilerServices.SpecialName]
        internal PDFXRefPtr GetXRefPtr()
        {
            // Null until a form object exists, i.e. before Apply has created one for a
            // template-based instance.
            if ( null != formObject ) return ( (DocObject)formObject ).ᐁ();
            return null;
        }





        ////////////////////////////////////////////////////////// PROPERTIES - PUBLIC
        public string Template
        {
            get
            {
                return template;
            }
            set
            {
                template = value;
            }
        }

        public bool IsTemplateDynamic
        {
            get
            {
                return isTemplateDynamic;
            }
        }



        //////////////////////////////////////////////////////////  METHODS - PUBLIC
        public void Parse()
        {
        }

        /// <summary>
        /// Besides returning the text, this stores contentString and refreshes IsTemplateDynamic,
        /// which the layout and preview methods depend on.
        /// </summary>
        public string LoadContentString( Document pDoc, Page pPage, int pPageNumber, int pPageTotal, int pPageProcessCount )
        {
            return BuildContentString( pDoc, pPage, pPageNumber, pPageTotal, pPageProcessCount );
        }











        ////////////////////////////////////////////////////////// METHODS - PRIVATE
        private string BuildContentString( Document pDoc, Page pPage, int pPageNumber, int pPageTotal, int pPageProcessCount )
        {
            // IsTemplateDynamic is cleared first, so it reflects only the tokens in this build.
            StringBuilder builder = new StringBuilder();
            isTemplateDynamic = false;
            // A template without "<<" is copied unchanged and IsTemplateDynamic stays false.
            if ( template.Contains( "<<" ) ) // we have replacement strings
            {
                // Existing '|' characters are parked as char 1, so the '|' added around each token
                // is the only split mark. For example "A|B <<1 of n>> end" becomes "A\x01B |<<1 of
                // n>>| end" and splits into "A\x01B ", "<<1 of n>>" and " end".
                string escaped = template.Replace( '|', (char)1 ); // preserve the original | intent, since they won't be escaped in the regular string
                escaped = escaped.Replace( "<<", "|<<" );
                escaped = escaped.Replace( ">>", ">>|" );

                // RemoveEmptyEntries drops the empty piece produced when the template starts or
                // ends with a token, or when two tokens touch.
                string[] parts = escaped.Split( new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries );

                foreach ( string part in parts ) // split returns an array, so this will always be at least of length 1
                {
                    // Any piece that starts with "<<" goes to ReplaceToken. An unclosed "<<x"
                    // reaches it too and comes back unchanged, because it lacks ">>".
                    if ( part.StartsWith( "<<" ) )
                    {
                        builder.Append( ReplaceToken( pDoc, pPage, part, pPageNumber, pPageTotal, pPageProcessCount ) );
                    }
                    else
                    {
                        // Plain text pieces get their original '|' characters back.
                        builder.Append( part.Replace( (char)1, '|' ) );
                    }
                }
            }
            else
            {
                builder.Append( template );
            }

            return contentString = builder.ToString();
        }
        private string ReplaceToken( Document pDoc, Page pPage, string pToken, int pPageNumber, int pPageTotal, int pPageProcessCount )
        {
            if ( pToken.StartsWith( "<<" ) && pToken.EndsWith( ">>" ) )
            { // get rid of these for easier checking
                // Strips the delimiters, e.g. "<<MM/dd/yy>>" becomes "MM/dd/yy"; "<<>>" becomes an
                // empty token.
                pToken = pToken.Substring( 2, pToken.Length - 4 );
                bool isDateFormat = true;
                // 'continue' moves on to the next character, and the first character outside the
                // list clears isDateFormat and leaves the loop. "1 of n" fails at '1', while
                // "MM/dd/yy" passes. An empty token passes as well.
                foreach ( char ch in pToken )
                {
                    switch ( ch )
                    {
                    case ' ':
                    case ',':
                    case '-':
                    case '/':
                    case ':':
                    case 'd':
                    case 'h':
                    case 'H':
                    case 'm':
                    case 'M':
                    case 's':
                    case 't':
                    case 'y':
                    case '\\':
                        continue;
                    default:
                        isDateFormat = false;
                        break;
                    }
                    break;
                } // at this point, isDateFormat is true only if the string holds nothing but date & time chars
                if ( isDateFormat )
                {
                    DateTime now = DateTime.Now;
                    // In .NET a one-character format is read as a standard specifier, so "d" gives
                    // the short date. A character such as "h" has no standard meaning and throws
                    // FormatException, and the "%" prefix forces it to be read as a custom
                    // specifier: "%h" is the hour from 1 to 12.
                    if ( pToken.Length == 1 )
                    {
                        try
                        {
                            return now.ToString( pToken );
                        }
                        catch ( FormatException )
                        {
                            return now.ToString( "%" + pToken );
                        }
                    }
                    return now.ToString( pToken );
                }
                string[] batesArgs;
                // Expected shape is "Bates Number#digits#start#prefix#suffix". For example, "Bates
                // Number#6#100#ABC-" with pPageProcessCount 2 gives 102, padded to "   102", then
                // "000102", then "ABC-000102". Fewer than two arguments, or no '#' at all, gives
                // "".
                if ( pToken.StartsWith( "Bates Number" ) )
                {
                    batesArgs = SplitArguments( ref pToken );
                    if ( null != batesArgs && 1 < batesArgs.Length )
                    {
                        isTemplateDynamic = true;
                        StringBuilder bates = new StringBuilder();
                        if ( batesArgs.Length > 2 )
                        {
                            bates.Append( batesArgs[ 2 ] ); // prefix
                        }
                        long batesNumber = 0; // Bates is seeded by Page Number
                        // A start number that does not parse leaves batesNumber at 0; likewise an
                        // unparsable digit count yields 0, which pads nothing.
                        long.TryParse( batesArgs[ 1 ], out batesNumber );
                        batesNumber = pPageProcessCount + batesNumber; // Process is kicked off at 0, but has Page Nums adjusted by Page Offset, not page count
                        int digits = 0;
                        int.TryParse( batesArgs[ 0 ], out digits );
                        string formatted = string.Format( "{0," + digits.ToString() + "}", batesNumber ).Replace( ' ', '0' );
                        bates.AppendFormat( formatted );
                        if ( batesArgs.Length > 3 )
                        {
                            bates.Append( batesArgs[ 3 ] ); // postfix
                        }
                        return bates.ToString();
                    }
                    return "";
                }
                string lower;
                // Keyword tokens are matched case-insensitively. An out-of-range "pagelabel" falls
                // through to the page-number and document-info checks below.
                switch ( ( lower = pToken.ToLower() ) )
                {
                case "filename":
                    return Path.GetFileName( pDoc.FileName );
                case "path":
                    return Path.GetFullPath( pDoc.FileName );
                case "username":
                    return System.Environment.UserName;
                case "pagelabel":
                    if ( pPage.Index >= 0 && pDoc.DocCatalog.Pages.Count > pPage.Index )
                    {
                        isTemplateDynamic = true;
                        return pPage.PageLabel( true );
                    }
                    break;
                }
                string format = pToken;
                // Drops a trailing "#" or "#integer" before the comparison, so "1 of n#5" is
                // compared as "1 of n". A non-numeric tail such as "1 of n#x" keeps the whole
                // token, which then matches none of the page formats.
                int hashIndex = format.IndexOf( "#" );
                if ( hashIndex > -1 ) // this is a calculation
                {
                    string head = format.Substring( 0, hashIndex );
                    string tail = format.Substring( hashIndex + 1 );
                    int parsed = 0;
                    if ( string.IsNullOrEmpty( tail ) || int.TryParse( tail, out parsed ) )
                    {
                        format = head;
                    }
                }
                string pageFormat;
                if ( ( pageFormat = format ) != null )
                {
                    // Exactly these five layouts are page-number tokens; "1" stands for the page
                    // number and "n" for the total.
                    if ( pageFormat == "1" || pageFormat == "1/n" || pageFormat == "1 of n" || pageFormat == "Page 1" || pageFormat == "Page 1 of n" )
                    {
                        // Removes the "#start" part from pToken. startOffset is start minus 1, so
                        // "#5" makes page 1 read as 5. Without a start number the offset stays 0.
                        string[] pageArgs = SplitArguments( ref pToken );
                        int startOffset = 0;
                        if ( null != pageArgs && 0 < pageArgs.Length )
                        {
                            int.TryParse( pageArgs[ 0 ], out startOffset );
                            startOffset--;
                        }
                        isTemplateDynamic = true;
                        // Every '1' and 'n' in the token is replaced, and the total is shifted
                        // too. For example "Page 1 of n#5" on page 3 of 10 uses offset 4 and
                        // yields "Page 7 of 14".
                        pToken = pToken.Replace( "1", ( pPageNumber + startOffset ).ToString() );
                        pToken = pToken.Replace( "n", ( pPageTotal + startOffset ).ToString() );
                        string pageWord = Mirilix.Properties.Resources.StrPage;
                        string ofWord = Mirilix.Properties.Resources.StrOf;
                        // Localized words replace "Page" and "of" only in international mode,
                        // after the numbers are already filled in.
                        if ( LocalizationUtil.IsInternational )
                        {
                            pToken = pToken.Replace( "Page", pageWord );
                            pToken = pToken.Replace( "of", ofWord );
                        }
                        return pToken;
                    }
                }
                // Any other token is looked up by name in the document info; a name that is not
                // found yields an empty string.
                string info = pDoc.DocumentInfo.GetInfo ( pToken );
                if ( !string.IsNullOrEmpty( info ) )
                {
                    return info;
                }
                return "";
            }
            // Text not wrapped in "<<" and ">>" is returned unchanged.
            return pToken;
        }

        private string[] SplitArguments( ref string pText )
        {
            // An escaped \# is parked as char 1 so it is not treated as a separator, and it is
            // restored as "\#" with the backslash kept. For example "Bates Number#6#1#A\#" yields
            // pText "Bates Number" and args "6", "1" and "A\#".
            pText = pText.Replace( "\\#", ( (char)1 ).ToString() );
            int index = pText.IndexOf( "#" );
            if ( index > -1 )
            {
                string rest = pText.Substring( index + 1 );
                pText = pText.Substring( 0, index );
                // Empty pieces are dropped, so "x##5" yields the single argument "5" in position
                // 0.
                string[] args = rest.Split( new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries );
                for ( int i = 0; i < args.Length; i++ )
                {
                    args [ i ] = args [ i ].Replace( ( (char)1 ).ToString(), "\\#" );
                }
                return args;
            }
            // Without an unescaped '#' the text is restored as it was and null signals that there
            // are no arguments.
            pText = pText.Replace( ( (char)1 ).ToString(), "\\#" );
            return null;
        }


        /// <summary>
        /// Needs contentString, because GetBBox measures it. The block's box runs from the origin
        /// down by its height, so Top placement raises the origin by that height: a top block's
        /// lower edge rests on the top-margin line, and a bottom block's upper edge rests on the
        /// bottom-margin line. For example, a 792-high page, top margin 36 and a block height of
        /// 22.105 give y = 778.105. Center placement ignores the left and right margins.
        /// </summary>
        public PointF GetOffset( Page pPage, Margins pMargins, bool pUsePageOffset, AFontItem pFontItem, float pFontSize )
        {
            RectangleF bbox = GetBBox ( pFontItem, pFontSize );
            float height = bbox.Height;
            float width = bbox.Width;
            PointF origin = pUsePageOffset ? pPage.PageOffset : PointF.Empty;
            float x = origin.X;
            float y = origin.Y;
            switch ( justification )
            {
            case PageHeaderFooterJustificationEnum.TopLeft:
            default:
                x += pMargins.Left;
                y += pPage.Height - pMargins.Top + height;
                break;
            case PageHeaderFooterJustificationEnum.TopCenter:
                x += ( pPage.Width - width ) / 2f;
                y += pPage.Height - pMargins.Top + height;
                break;
            case PageHeaderFooterJustificationEnum.TopRight:
                x += pPage.Width - pMargins.Right - width;
                y += pPage.Height - pMargins.Top + height;
                break;
            case PageHeaderFooterJustificationEnum.BottomLeft:
                x += pMargins.Left;
                y += pMargins.Bottom;
                break;
            case PageHeaderFooterJustificationEnum.BottomCenter:
                x += ( pPage.Width - width ) / 2f;
                y += pMargins.Bottom;
                break;
            case PageHeaderFooterJustificationEnum.BottomRight:
                x += pPage.Width - pMargins.Right - width;
                y += pMargins.Bottom;
                break;
            }
            return new PointF ( x, y );
        }


        public void PreviewDraw( APDFGraphics pGraphics, Page pPage, float pScale, Margins pMargins, AFontItem pFontItem, float pFontSize, Color pFontColor, bool pUnderline )
        {
            // Groups the parameters the text delegate below reads, so they are captured as one
            // object.
            var captured = new
            {
                pGraphics,
                pFontItem,
                pFontSize,
            };
            if ( !string.IsNullOrEmpty( contentString ) )
            {
                captured.pGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                // The current transform and clip path are saved here and restored at the end, so
                // the translation and per-line matrices do not leak to later drawing.
                System.Drawing.Drawing2D.Matrix transform = captured.pGraphics.Transform;
                IPDFClipPath clipPath = captured.pGraphics.ClipPath;
                // Preview positions are relative to the page itself; PageOffset is not added.
                PointF offset = GetOffset ( pPage, pMargins, false, captured.pFontItem, captured.pFontSize );
                captured.pGraphics.TranslateTransform ( offset.X, offset.Y );

                IPDFBrush brush = captured.pGraphics.CreateBrush ( pFontColor );
                IPDFPen pen = captured.pGraphics.CreatePen ( pFontColor );

                float offsetX = 0;
                float offsetY = 0;

                // LayoutText passes each line's move relative to the previous line, so offsetX and
                // offsetY keep the running total. The matrix then scales by the font size, flips y
                // and moves to that spot. Restoring transform2 afterwards stops the scale
                // compounding from line to line.
                HandlerPointFString textHandler = delegate(PointF pLocation, string pText)
                {
                    System.Drawing.Drawing2D.Matrix transform2 = captured.pGraphics.Transform;
                    offsetX += pLocation.X;
                    offsetY += pLocation.Y;
                    captured.pGraphics.MultiplyTransform( new System.Drawing.Drawing2D.Matrix ( captured.pFontSize, 0f, 0f, - captured.pFontSize, offsetX, offsetY ) ); // Resolves the offset of additional text lines
                    FontRenderer.DrawString( captured.pGraphics, captured.pFontItem.Font, brush, pText, (int)captured.pFontSize, false, false );
                    captured.pGraphics.Transform = transform2;
                };

                // Underline segments arrive after all text has been drawn and are stroked with a
                // pen of the same color as the text.
                HandlerPointFPointF lineHandler = delegate(PointF pPoint1, PointF pPoint2)
                {
                    captured.pGraphics.DrawLine( pen, pPoint1, pPoint2 );
                };

                // Preview needs no box setup or end-of-text step, so those handlers are null.
                LayoutText( contentString, captured.pFontItem, captured.pFontSize, pUnderline, null, textHandler, null, lineHandler );

                brush.Dispose();
                pen.Dispose();

                captured.pGraphics.Transform = transform;
                captured.pGraphics.ClipPath = clipPath;
            }
        }

        private void WriteDocSettings( PDFDictionary pDictionary, string pXml )
        {
            // The XML is wrapped in a stream and registered through document.ᐂ, which supplies the
            // xref used for the indirect reference. The stream is then Flate-compressed, which
            // GetHeaderFooterXML undoes with DeCompress.
            PDFBlock block = new PDFBlock( pXml );
            PDFStream stream = new PDFStream( block );
            PDFXRef xref = document.ᐂ( stream );
            stream.SetFilter( PDFStream.FilterEnum.FLATE_FULLNAME, null );
            stream.Compress( document );
            pDictionary[ "DocSettings" ] = xref.GetXRefPtr();
        }

        internal void Apply( Page pPage, AFontItem pFontItem, HashSet<char> pChars, float pFontSize, Color pFontColor, bool pUnderline, int pPageNumber, int pPageIndex, List<int> pPages, int pPageTotal, int pPageProcessCount, Margins pMargins, PageRangeDocItem pRange, List<PageHeaderFooter> pHeaderFooters, HeaderFooterDefaults pDefaults )
        {
            // The page's own document is used from here on, replacing any document given to the
            // constructor.
            page = pPage;
            document = pPage.Document;
            // Builds the content stream and form object first, since the later steps register that
            // object and attach metadata to it.
            CreateFormObject( page, pFontItem, pChars, pFontSize, pFontColor, pUnderline, pPageNumber, pPageTotal, pPageProcessCount );
            document.ᐂ( formObject.ᐁ() );
            PDFDictionary compoundType = new PDFDictionary();
            // The XML records fonts, margins, color, underline, range, page list and the whole
            // header/footer set, so the settings can be read back later.
            string docSettingsXml = headerFooterXml.GetDocSettingsXML( pFontItem, pFontSize, pMargins, pFontColor, pUnderline, pRange, pHeaderFooters, pDefaults, pPages, pPageTotal );
            WriteDocSettings( compoundType, docSettingsXml );
            // Private = Header is the exact marker IsCompoundXObject tests for.
            compoundType[ "Private" ] = new PDFName( "Header", false );
            compoundType[ "LastModified" ] = new PDFDate( DateTime.Now ).DateString;
            PDFDictionary pieceInfo = new PDFDictionary();
            // Nesting under PieceInfo/ADBE_CompoundType on the form object's dictionary builds
            // exactly the path that GetXObject and GetHeaderFooterXML follow.
            pieceInfo[ "ADBE_CompoundType" ] = compoundType;
            ( (DocObject)formObject ).ᐁ()[ "PieceInfo" ] = pieceInfo;
        }

        /// <summary>
        /// Measures the same way LayoutText does but tolerates a null font item, in which case
        /// every width is 0. Height for n lines is n × 1.2105 × size − 0.2105 × size, e.g. 10 for
        /// one 10-point line and 34.21 for three. The box spans from −height up to 0.
        /// </summary>
        public RectangleF GetBBox ( AFontItem pFontItem, float pFontSize )
        {
            string text = contentString;
            // Splitting on both '\r' and '\n' with empty entries removed means "\r\n" and blank
            // lines add no extra lines to the height.
            string[] lines = text.Split ( new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries );
            int count = lines.Length;
            float height = count * pFontSize * 1.2105f - 0.2105f * pFontSize;
            float[] widths = new float[count];
            float maxWidth = 0f;
            for ( int i = 0; i < count; i++ )
            {
                string line = lines[ i ];
                float width = 0f;
                float charWidth = 0f;
                foreach ( char pChar in line )
                {
                    if ( pFontItem != null )
                    {
                        charWidth = pFontItem.Font.GetWidthFromWindows ( pChar ) * pFontSize;
                    }
                    width += charWidth;
                }
                // Italic text gets a quarter of the line's last character width added, as slant
                // allowance.
                if ( pFontItem != null && pFontItem.Italic ) width += charWidth * 0.25f;
                widths [ i ] = width;
                if ( width > maxWidth )
                {
                    maxWidth = width;
                }
                lines [ i ] = line;
            }
            return new RectangleF ( 0f, - height, maxWidth, height );
        }

        private void CreateFormObject( Page pPage, AFontItem pFontItem, HashSet<char> pChars, float pFontSize, Color pFontColor, bool pUnderline, int pPageNumber, int pPageTotal, int pPageProcessCount )
        {
            // Without a template no form object is made.
            if ( template == null ) return;
            page = pPage;
            document = pPage.Document;
            Page targetPage = page;
            if ( targetPage == null )
            {
                targetPage = document.DocCatalog.Pages[ 0 ];
            }
            // Created with an empty rectangle; the real BBox is written by initHandler once the
            // layout size is known.
            formObject = new FormObject ( document, targetPage, new PDFRectangle ( RectangleF.Empty ) );
            // Embeds only the characters in pChars; the returned resource name is what the
            // text-font operator uses.
            PDFFontItem pDFFontItem = formObject.EmbedFont ( pFontItem, pChars );
            string resName = pDFFontItem.ResourceName;
            PDFContentBuilder pcb = new PDFContentBuilder();
            // Also stores contentString and refreshes IsTemplateDynamic for this page.
            string text = BuildContentString( document, pPage, pPageNumber, pPageTotal, pPageProcessCount );
            // Runs once, before the first line: it sets the BBox, fill and stroke colors, begins
            // the text object and selects the font.
            HandlerRectangleF initHandler = delegate(RectangleF pRect)
            {
                ( (DocObject)formObject ).ᐁ()["BBox"] = PDFRectangle.RectangleFToArray( pRect );
                pcb.SetFillRGB( pFontColor );
                pcb.SetStrokeRGB( pFontColor );
                pcb.BeginText();
                pcb.SetTextFont( resName, pFontSize );
            };
            // The moves from LayoutText are relative, which matches how a text line start is
            // positioned relative to the previous line inside a text object.
            HandlerPointFString textHandler = delegate ( PointF pLocation, string pText )
            {
                pcb.TextStartLine( pLocation.X, pLocation.Y );
                pcb.TextShow( pText );
            };
            // The text object must be closed before the underline paths, because PDF does not
            // allow path painting inside BT/ET.
            Handler endTextHandler = delegate
            {
                pcb.EndText();
            };
            HandlerPointFPointF lineHandler = delegate ( PointF pPoint1, PointF pPoint2 )
            {
                pcb.MoveTo( pPoint1 );
                pcb.LineTo( pPoint2 );
                pcb.Stroke();
            };
            // Passing the embedded PDFFontItem makes LayoutText encode each line for the content
            // stream.
            LayoutText( text, pDFFontItem, pFontSize, pUnderline, initHandler, textHandler, endTextHandler, lineHandler );
            formObject.SetContentStream( pcb );
        }

        private void LayoutText( string pText, AFontItem pFontItem, float pFontSize, bool pUnderline, HandlerRectangleF pInitHandler, HandlerPointFString pTextHanlder, Handler pEndTextHandler, HandlerPointFPointF pLineHandler )
        {
            string[] lines = pText.Split ( new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries );
            int count = lines.Length;
            // For example two 10-point lines give 2 × 12.105 − 2.105 = 22.105.
            float height = count * pFontSize * 1.2105f - 0.2105f * pFontSize; // 1.2105 is the ratio between line height and font size
            float[] widths = new float[ count ];
            float maxWidth = 0f;
            for ( int i = 0; i < count; i ++ )
            {
                string line = lines [ i ];
                float width = 0f;
                float charWidth = 0f;
                foreach ( char pChar in line )
                {
                    // Unlike GetBBox, this requires a non-null font item.
                    charWidth = pFontItem.Font.GetWidthFromWindows ( pChar ) * pFontSize;
                    width += charWidth;
                }

                PDFFontItem pdfFontItem = pFontItem as PDFFontItem;
                if ( null != pdfFontItem )
                {
                    // Encoding happens after measurement, so widths come from the original
                    // characters and not from the encoded string.
                    line = pdfFontItem.EncodeStringForContentStream ( line );
                }
                if ( pFontItem.Italic ) width += charWidth * 0.25f;
                widths [ i ] = width;
                if ( width > maxWidth ) // look for the max width
                {
                    maxWidth = width;
                }
                lines [ i ] = line;
            }
            // The box's top edge is at y = 0 and the lines go downward from there, matching the
            // box written by initHandler.
            RectangleF bbox = new RectangleF ( 0f, - height, maxWidth, height );
            if ( null != pInitHandler )
            {
                pInitHandler ( bbox );
            }
            float dx = 0f;
            float lineX = 0f;
            float lineY = 0f; 
            float dy = 0f;
            List<PointF[]> underlines = new List<PointF[]>();
            for ( int j = 0; j < count; j ++ )
            {
                float width = widths [ j ];
                // The first baseline sits 0.7895 × size below the top, and each later one 1.2105 ×
                // size lower. With two 10-point lines the baselines are −7.895 and −20, leaving
                // 0.2105 × size below the last one.
                if ( j == 0 )
                {
                    dy = -( pFontSize - 0.2105f * pFontSize );
                }
                else
                {
                    dy = - pFontSize * 1.2105f;
                }
                lineY += dy;
                // dx is the move from the previous line's x, not an absolute position. Centered
                // lines of width 100 and 60 inside a 100-wide box get dx 0, then 20.
                // Left-justified values (TopLeft, and BottomLeft which has no case) keep dx and
                // lineX at 0.
                switch ( justification )
                {
                case PageHeaderFooterJustificationEnum.TopCenter:
                case PageHeaderFooterJustificationEnum.BottomCenter:
                {
                    float centerX = ( maxWidth - width ) / 2f;
                    dx = centerX - lineX;
                    lineX = centerX;
                    break;
                }
                case PageHeaderFooterJustificationEnum.TopRight:
                case PageHeaderFooterJustificationEnum.BottomRight:
                {
                    float rightX = maxWidth - width;
                    dx = rightX - lineX;
                    lineX = rightX;
                    break;
                }
                case PageHeaderFooterJustificationEnum.TopLeft:
                {
                    break;
                }
                }
                if ( pUnderline )
                {
                    // Underlines use absolute block coordinates, offset from the baseline by the
                    // font's underline position times the size, and run across the measured line
                    // width.
                    float underlineY = lineY + pFontItem.Font.UnderlinePosition * pFontSize;
                    PointF start = new PointF ( lineX, underlineY );
                    PointF end = new PointF ( lineX + width, underlineY );
                    underlines.Add ( new PointF[]
                    {
                        start,
                        end
                    } );
                }
                string lineText = lines [ j ];
                if ( null != pTextHanlder )
                {
                    // The handler receives the relative move (dx, dy), not the absolute line
                    // position.
                    pTextHanlder( new PointF ( dx, dy ), lineText );
                }
            }
            if ( null != pEndTextHandler )
            {
                pEndTextHandler();
            }
            // Underlines are emitted only after the end-text handler, so PDF output strokes them
            // outside the text object.
            if ( !pUnderline ) return;
            using ( List<PointF[]>.Enumerator enumerator = underlines.GetEnumerator() )
            {
                while ( enumerator.MoveNext() )
                {
                    PointF[] segment = enumerator.Current;
                    if ( null != pLineHandler )
                    {
                        pLineHandler ( segment [ 0 ], segment [ 1 ] );
                    }
                }
            }
        }
    }
}
