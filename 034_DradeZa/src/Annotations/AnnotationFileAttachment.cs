using System;
using System.Text;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Types.Core.Enums;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Util;

namespace DradeZa.Annotations
{
   /// <summary>
   /// File attachment annotation (PDF subtype FileAttachment): an icon of a fixed size, chosen by
   /// its Name entry (Graph, Paperclip, PushPin, Tag), that carries an embedded file through its
   /// FS file specification. The file name can be shown beside the icon.
   /// </summary>
   public class AnnotationFileAttachment : AnnotationMarkup
   {
      public const String NAME = "DradeZa.Annotations.AnnotationFileAttachment";

      // dictionary keys of the PDF file attachment annotation
      private const String KEY_FS = "FS";
      private const String KEY_NAME = "Name";

      // resource name and size of the font that writes the file name
      private const String FONT_RESOURCE_NAME = "Helv";
      private const float FONT_SIZE = 8.0f;
      private const float TEXT_GAP = 2.0f;

      // the icon that the PDF standard takes when Name is missing or unknown
      private const FileAttachmentIconEnum DEFAULT_ICON = FileAttachmentIconEnum.PushPin;

      private FileAttachmentIconEnum m_eIcon = DEFAULT_ICON;
      private bool m_bShowFileName;
      private FileAttachment m_oFileAttachment;

      internal AnnotationFileAttachment( Page pParent, PDFDictionary pDict ) : base( pParent, pDict ) { }

      /// <summary>
      /// Constructor for creating a new Annotation
      /// </summary>
      internal AnnotationFileAttachment( Page pParent ) : base( pParent ) { }

      public override AnnotationTypeEnu TYPE
      {
         get { return AnnotationTypeEnu.FileAttachment; }
      }

      /// <summary>The embedded file of this annotation, or null while no file is attached.</summary>
      public FileAttachment FileAttachment
      {
         get { return m_oFileAttachment; }
      }

      /// <summary>The name of the attached file, or an empty string while no file is attached.</summary>
      public String FileName
      {
         get { return m_oFileAttachment != null ? (m_oFileAttachment.FileName ?? String.Empty) : String.Empty; }
      }

      public FileAttachmentIconEnum Icon
      {
         get { return m_eIcon; }
         set { m_eIcon = value; }
      }

      /// <summary>When set, the appearance writes the file name beside the icon.</summary>
      public bool ShowFileName
      {
         get { return m_bShowFileName; }
         set { m_bShowFileName = value; }
      }

      // it doesn't need a rectangle because the icon (and the file name) determine its size
      public BBPointF PointF
      {
         get { return m_rRectBox.Location; }
         set
         {
            BBSizeF oSize = GetAppearanceSize();
            m_rRectBox = new BBRectangleF( value.X, value.Y, oSize.Width, oSize.Height );
         }
      }

      /// <summary>
      /// Embeds the file in the document and points the FS entry of this annotation at it.
      /// Returns false when the file does not exist or cannot be embedded.
      /// </summary>
      public bool AttachFile( String pFileName )
      {
         try
         {
            if ( String.IsNullOrEmpty( pFileName ) || !UtilitiesFactory.Worker.CreateFileSourceFactory().Create( pFileName, false ).FileExists() )
               return false;

            PDFFileSpec oFileSpec = new PDFFileSpec( new WinMIMETypeResolver(), m_oDoc, pFileName, false, true );

            m_oDict[KEY_FS] = oFileSpec.PDFXrefPtr;
            m_oFileAttachment = new FileAttachment( m_oDoc, null, oFileSpec.PDFXrefPtr, this );

            return true;
         }
         catch ( Exception ex )
         {
            PDFUtil.Report.Err( ex );
            return false;
         }
      }

      internal override String GetData( PDFDictionary pDict, GetDataFlgs pGetDataFlgs )
      {
         GetDataItem( pDict, KEY_NAME );

         return base.GetData( pDict, pGetDataFlgs );
      }

      internal override void SetData( PDFDictionary pDict )
      {
         SetDataItem( pDict, KEY_NAME );

         base.SetData( pDict );
      }

      public override BBSizeF LayoutSize
      {
         get
         {
            // the icon fixes the size; only a grouped parent forwards the size to the base class
            return IsGroupedParent ? base.LayoutSize : BBSizeF.Empty;
         }
         set
         {
            if ( IsGroupedParent )
               base.LayoutSize = value;
         }
      }

      public override AnnotationPropertyEnu SupportedProperties
      {
         get { return AnnotationPropertyEnu.Color | AnnotationPropertyEnu.Opacity | AnnotationPropertyEnu.Icon | AnnotationPropertyEnu.LayoutLocation; }
      }

      public override void SetSubject()
      {
         m_sSubject = Resources.MsgSubjectFileAttachment;
         m_oDict[KEY_SUBJ] = new PDFTextString( m_sSubject ).Encode();
      }

      protected override void CreateDefault()
      {
         base.CreateDefault();

         m_oDict[KEY_SUBTYPE] = new PDFName( ANNOT_FILEATTACHMENT, false );
         m_oDict[KEY_NAME] = new PDFName( DEFAULT_ICON.ToString(), false );

         // Print (4) + NoZoom (8) + NoRotate (16), as for the other icon annotations
         m_oColor = BBColor.Blue;
         m_oDict["C"] = ColorToPDFArray( m_oColor );
         m_oDict["F"] = new PDFNumberInt( 28 );
      }

      protected override void ParseData( bool pBuildStreams, bool pApplyUserUnitScale )
      {
         // always call base method first
         base.ParseData( pBuildStreams, pApplyUserUnitScale );

         // the icon name is read as a PDF name; a missing or unknown name takes the default icon
         PDFName oName = m_oDoc.GetXRefItem( m_oDict[KEY_NAME] ) as PDFName;
         FileAttachmentIconEnum eIcon;
         if ( oName != null && Enum.TryParse( oName.Value, true, out eIcon ) && Enum.IsDefined( typeof( FileAttachmentIconEnum ), eIcon ) )
            m_eIcon = eIcon;
         else
            m_eIcon = DEFAULT_ICON;

         // the FS entry (written by AttachFile) is the embedded file's specification
         PDFObject oFS = m_oDict[KEY_FS];
         m_oFileAttachment = ( oFS != null && m_oDoc.GetXRefItem( oFS ) != null ) ? new FileAttachment( m_oDoc, null, oFS, this ) : null;

         // the rectangle is wider than the icon only when the file name is written beside it
         BBSizeF oIconSize = GetIconSize( m_eIcon );
         m_bShowFileName = m_oFileAttachment != null && m_rRectBox.Width > oIconSize.Width + TEXT_GAP;
      }

      protected override void RebuildData()
      {
         m_oDict[KEY_NAME] = new PDFName( m_eIcon.ToString(), false );

         bool bNew;
         FormObject oUP = GetAppearanceStream( out bNew ).FormObject;

         PDFContentBuilder cbUP = new PDFContentBuilder();

         if ( m_fOpacity != 1 )
         {
            PDFExtendedGraphicsState oEGS = GetExtendedGraphicsState( oUP );
            oEGS.AlphaFill = m_fOpacity;
            oEGS.AlphaStroke = m_fOpacity;
            cbUP.SetGraphicsState( EXTENDED_GRAPHICS_STATE_NAME );
         }

         StringBuilder b = new StringBuilder();
         b.Append( ( (float)Color.R / 255 ).ToString( PDFUtil.NFI ) );
         b.Append( ' ' );
         b.Append( ( (float)Color.G / 255 ).ToString( PDFUtil.NFI ) );
         b.Append( ' ' );
         b.Append( ( (float)Color.B / 255 ).ToString( PDFUtil.NFI ) );

         BBSizeF oIconSize = GetIconSize( m_eIcon );
         BBSizeF oSize = GetAppearanceSize();

         cbUP.WriteString( GetIconContent( m_eIcon ).Replace( "{COLOR}", b.ToString() ) );

         if ( m_bShowFileName && FileName.Length > 0 )
         {
            // a standard Type 1 font needs no embedding
            PDFDictionary oFont = new PDFDictionary();
            oFont["Type"] = new PDFName( "Font", false );
            oFont["Subtype"] = new PDFName( "Type1", false );
            oFont["BaseFont"] = new PDFName( "Helvetica", false );
            oFont["Encoding"] = new PDFName( "WinAnsiEncoding", false );
            oUP.AddResource( RES_KEY_FONT, FONT_RESOURCE_NAME, oFont );

            float fTextX = oIconSize.Width + TEXT_GAP;
            float fTextY = ( oIconSize.Height - FONT_SIZE ) / 2 + 1;
            StringBuilder t = new StringBuilder();
            t.Append( " 0 g BT /" ).Append( FONT_RESOURCE_NAME ).Append( ' ' ).Append( FONT_SIZE.ToString( PDFUtil.NFI ) ).Append( " Tf " );
            t.Append( fTextX.ToString( PDFUtil.NFI ) ).Append( ' ' ).Append( fTextY.ToString( PDFUtil.NFI ) ).Append( " Td (" );
            t.Append( EscapeText( DisplayFileName ) ).Append( ") Tj ET " );
            cbUP.WriteString( t.ToString() );
         }

         m_rRectBox = new BBRectangleF( m_rRectBox.X, m_rRectBox.Y, oSize.Width, oSize.Height );

         PDFArray oMatrix = new PDFArray();
         oMatrix.Add( new PDFNumberFloat( 1.0f ) );
         oMatrix.Add( new PDFNumberFloat( 0.0f ) );
         oMatrix.Add( new PDFNumberFloat( 0.0f ) );
         oMatrix.Add( new PDFNumberFloat( 1.0f ) );
         oMatrix.Add( new PDFNumberFloat( 0.0f ) );
         oMatrix.Add( new PDFNumberFloat( 0.0f ) );

         SetFormObject( oUP, cbUP, oMatrix, bNew, new BBRectangleF( 0, 0, oSize.Width, oSize.Height ) );

         // call base method last
         base.RebuildData();
      }

      /// <summary>The file name without its folder, as written beside the icon.</summary>
      private String DisplayFileName
      {
         get { String s = FileName; return s.Substring( s.LastIndexOfAny( new[] { '/', '\\' } ) + 1 ); }
      }

      /// <summary>Icon size, widened by the file name when it is shown.</summary>
      private BBSizeF GetAppearanceSize()
      {
         BBSizeF oIconSize = GetIconSize( m_eIcon );
         if ( !m_bShowFileName || FileName.Length == 0 )
            return oIconSize;

         // Helvetica's average glyph is about half the font size wide
         float fTextWidth = DisplayFileName.Length * FONT_SIZE * 0.5f;
         return new BBSizeF( oIconSize.Width + TEXT_GAP + fTextWidth, oIconSize.Height );
      }

      private static BBSizeF GetIconSize( FileAttachmentIconEnum pIcon )
      {
         switch ( pIcon )
         {
            case FileAttachmentIconEnum.Graph: return new BBSizeF( 20, 20 );
            case FileAttachmentIconEnum.Paperclip: return new BBSizeF( 10, 20 );
            case FileAttachmentIconEnum.Tag: return new BBSizeF( 20, 14 );
            case FileAttachmentIconEnum.FileIcon: return new BBSizeF( 16, 20 );
            case FileAttachmentIconEnum.Capture: return new BBSizeF( 20, 16 );
            case FileAttachmentIconEnum.PushPin:
            default: return new BBSizeF( 14, 20 );
         }
      }

      /// <summary>
      /// Content of each icon inside its own box; {COLOR} is the annotation color, filled ("rg")
      /// or, for the paperclip, stroked ("RG").
      /// </summary>
      private static String GetIconContent( FileAttachmentIconEnum pIcon )
      {
         switch ( pIcon )
         {
            case FileAttachmentIconEnum.Graph:
               return "0 G 1 w {COLOR} rg 0.5 0.5 19 19 re S 3 2 3 8 re 8.5 2 3 13 re 14 2 3 16 re B ";
            case FileAttachmentIconEnum.Paperclip:
               return "{COLOR} RG 1.5 w 1 J 1 j 7 6 m 7 15.5 l 7 17.6 5.7 19 4 19 c 2.3 19 1 17.6 1 15.5 c " +
                      "1 4 l 1 2.3 2.3 1 4.5 1 c 6.7 1 9 2.3 9 4.5 c 9 16 l S ";
            case FileAttachmentIconEnum.Tag:
               return "0 G 1 w {COLOR} rg 1 7 m 6 13 l 19 13 l 19 1 l 6 1 l h " +
                      "8.5 7 m 8.5 7.83 7.83 8.5 7 8.5 c 6.17 8.5 5.5 7.83 5.5 7 c 5.5 6.17 6.17 5.5 7 5.5 c 7.83 5.5 8.5 6.17 8.5 7 c h B* ";
            case FileAttachmentIconEnum.FileIcon:
               return "0 G 1 w {COLOR} rg 1 1 m 1 19 l 11 19 l 15 15 l 15 1 l h B 11 19 m 11 15 l 15 15 l S ";
            case FileAttachmentIconEnum.Capture:
               return "0 G 1 w {COLOR} rg 1 1 18 11 re 6 12 m 7.5 15 l 12.5 15 l 14 12 l h B " +
                      "0 g 13 6.5 m 13 8.16 11.66 9.5 10 9.5 c 8.34 9.5 7 8.16 7 6.5 c 7 4.84 8.34 3.5 10 3.5 c 11.66 3.5 13 4.84 13 6.5 c f ";
            case FileAttachmentIconEnum.PushPin:
            default:
               return "0 G 1 w 7 8 m 7 0.5 l S {COLOR} rg 3 8 m 11 8 l 9.5 10 l 9.5 16 l 11 18 l 11 19.5 l 3 19.5 l 3 18 l 4.5 16 l 4.5 10 l h B ";
         }
      }

      /// <summary>Escapes a text for a PDF literal string; characters outside Latin-1 become '?'.</summary>
      private static String EscapeText( String pText )
      {
         StringBuilder b = new StringBuilder( pText.Length );
         foreach ( char c in pText )
         {
            if ( c == '(' || c == ')' || c == '\\' )
               b.Append( '\\' ).Append( c );
            else if ( c < ' ' || c > '\u00FF' )
               b.Append( '?' );
            else
               b.Append( c );
         }
         return b.ToString();
      }
   }
}
