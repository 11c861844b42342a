using System;
using System.Xml;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
    /// <summary>
    /// Contains all of the options needed to reduce the file size of a PDF
    /// </summary>
    public class ReduceFileSizeOptions
    {
        /// <summary>
        /// Maximum resolution in dots-per-inch (DPI) for full color images
        /// </summary>
        public int MaxFullColorDPI;

        /// <summary>
        /// Maximum resolution in dots-per-inch (DPI) for 8 bit color images
        /// </summary>
        public int Max8BitColorDPI;

        /// <summary>
        /// Maximum resolution in dots-per-inch (DPI) for grayscale images
        /// </summary>
        public int MaxGrayscaleDPI;

        /// <summary>
        /// Maximum resolution in dots-per-inch (DPI) for monochrome images
        /// </summary>
        public int MaxMonochromeDPI;

        /// <summary>
        /// Target color depth for grayscale images
        /// </summary>
        public ReduceColorDepthEnum ColorDepthGrayscale;

        /// <summary>
        /// Target color depth for 8 bit color images
        /// </summary>
        public ReduceColorDepthEnum ColorDepth8BitColor;

        /// <summary>
        /// Target color depth for full color images
        /// </summary>
        public ReduceColorDepthEnum ColorDepthFullColor;

        // Some predefined key strings go here
        private static String
            NameKey = "Name",
            ColordepthKey      = "Colordepth",
            ConvertFlagsKey    = "ConvertFlags",
            ConvertFormatKey   = "ConvertFormat",
            MaxDPIKey          = "MaxDPI",
            CompressionQuality = "CompressionQuality",
            Monochrome         = "Monochrome",
            Grayscale          = "Grayscale",
            IndexedColor       = "IndexedColor",
            FullColor          = "FullColor",
            AutoreduceBitDepth         = "AutoreduceBitDepth",
            RemoveICCProfilesKey       = "RemoveICCProfiles",
            CombineIndexedColorspacesKey = "CombineIndexedColorspaces",
            DropEmbeddedFonts          = "DropEmbeddedFonts",
            ConsolidateFonts           = "ConsolidateFonts",
            DropMetadata               = "DropMetadata",
            DropThumbnails             = "DropThumbnails",
            DropPrivateDataKey         = "DropPrivateData",
            DropUnusedResourcesKey     = "DropUnusedResources",
            CompressStreams            = "CompressStreams",
            DropFreeXRefsKey           = "DropFreeXRefs",
            CropToCropBoxKey           = "CropToCropbox",
            DereferenceNumberXRefs     = "DereferenceNumberXRefs";
        
        /// <summary>
        /// Determines if full color images are converted
        /// </summary>
        public bool ConvertFullColorFlag;

        /// <summary>
        /// Determines if 8 bit color images are converted
        /// </summary>
        public bool Convert8BitColorFlag;

        /// <summary>
        /// Determines if grayscale images are converted
        /// </summary>
        public bool ConvertGrayscaleFlag;

        /// <summary>
        /// Determines if monochrome images are converted
        /// </summary>
        public bool ConvertMonochromeFlag;

        /// <summary>
        /// Determines what format full color images are converted to (if they are converted)
        /// </summary>
        public ReduceImageFormat ConvertFullColor;

        /// <summary>
        /// Determines what format 8 bit color images are converted to (if they are converted)
        /// </summary>
        public ReduceImageFormat Convert8BitColor;

        /// <summary>
        /// Determines what format grayscale images are converted to (if they are converted)
        /// </summary>
        public ReduceImageFormat ConvertGrayscale;

        /// <summary>
        /// Determines what format monochrome images are converted to (if they are converted)
        /// </summary>
        public ReduceImageFormat ConvertMonochrome;

        /// <summary>
        /// Compression quality desired for full color images ( a high compression factor means more file size reduction but lower image quality )
        /// </summary>
        public ImageQualityLevel QualityFullColor;

        /// <summary>
        /// Compression quality desired for 8 bit color images ( a high compression factor means more file size reduction but lower image quality )
        /// </summary>
        public ImageQualityLevel Quality8BitColor;

        /// <summary>
        /// Compression quality desired for grayscale images ( a high compression factor means more file size reduction but lower image quality )
        /// </summary>
        public ImageQualityLevel QualityGrayscale;

        /// <summary>
        /// Should we automatically reduce the bitdepth of full color, 8bit indexed, and grayscale images without compression if it helps the file size?
        /// </summary>
        public bool AutoReduceBitDepth;

        /// <summary>
        /// Should embedded ICC profiles be removed from the file (if the document contains them).
        /// </summary>
        public bool RemoveICCProfiles;

        /// <summary>
        /// Should all indexed colorspaces that use the same palette be combined into a single colorspace entry?
        /// </summary>
        public bool CombineIndexedColorspaces;

        /// <summary>
        /// Should all embedded fonts in the document be dereferenced?
        /// </summary>
        public bool FontsDropEmbedded;

        /// <summary>
        /// Should all font subsets in the document be consolidated and reduced to a single font?
        /// </summary>
        public bool FontsConsolidate;

        /// <summary>
        /// Should all of the document metadata (Document Info dictionary and XMP Metadata stream) be removed?
        /// </summary>
        public bool DropMetaData;

        /// <summary>
        /// Should all of the embedded thumbnails be removed? Thumbnails are small preview images associated with pages in a document.
        /// </summary>
        public bool DropEmbeddedThumbnails;

        /// <summary>
        /// Should all objects marked as private data in the document be removed? Removing private data may make the file smaller and more secure.
        /// </summary>
        public bool DropPrivateData;

        /// <summary>
        /// Should all unused fonts, xobjects, and other resource items be removed from the document?
        /// </summary>
        public bool DropUnusedResources;

        /// <summary>
        /// Should all streams in the document be compressed?
        /// </summary>
        public bool CompressAllStreams;

        /// <summary>
        /// Should all free XRef entries in the document be dropped?
        /// </summary>
        public bool DropFreeXRefs;

        /// <summary>
        /// Should the contents of each page be cropped to its CropBox, if it has one?
        /// </summary>
        public bool CropToCropBox;

        /// <summary>
        /// Should any numbers that are referenced indirectly by an xref be written as direct numbers instead?
        /// </summary>
        public bool DereferenceNumbers;

        /// <summary>
        /// Name of this set of options
        /// </summary>
        public string Name;

        /// <summary>
        /// Defaults leave colour depth unchanged but turn on every conversion, resolution cap,
        /// clean-up and font option, so a freshly built instance reduces as much as the settings
        /// allow.
        /// </summary>
        public ReduceFileSizeOptions()
        {
            // defaults
            ColorDepthGrayscale       = ReduceColorDepthEnum.NoChange;
            // NoChange here means an image keeps its depth unless a caller or loaded XML sets a
            // target depth.
            ColorDepth8BitColor       = ReduceColorDepthEnum.NoChange;
            ColorDepthFullColor       = ReduceColorDepthEnum.NoChange;

            // With all four flags true, ConvertImages is true until each flag is cleared.
            ConvertFullColorFlag       = true;        // convert full colors
            Convert8BitColorFlag       = true;        // convert 8 bit colors
            ConvertGrayscaleFlag       = true;        // convert grayscale
            ConvertMonochromeFlag      = true;        // convert monochrome

            // Each format applies only while the matching convert flag is set; GetNewImageFormat
            // returns it regardless of the flag.
            ConvertFullColor           = ReduceImageFormat.JPEG2000;
            Convert8BitColor           = ReduceImageFormat.PNG;
            ConvertGrayscale           = ReduceImageFormat.PNG;
            ConvertMonochrome          = ReduceImageFormat.JBIG2;

            // The monochrome cap is higher than the others at 600; it is also the value GetMaxDPI
            // returns for an unmatched depth.
            MaxFullColorDPI            = 150;         // max resolution
            Max8BitColorDPI            = 150;
            MaxGrayscaleDPI            = 150;
            MaxMonochromeDPI           = 600;

            // There is no monochrome quality field; GetQuality returns ImageQualityLevel.None for
            // monochrome.
            QualityFullColor           = ImageQualityLevel.Medium;
            Quality8BitColor           = ImageQualityLevel.Medium;
            QualityGrayscale           = ImageQualityLevel.Medium;
            FontsConsolidate           = true;
            FontsDropEmbedded          = true;
            AutoReduceBitDepth         = true;
            RemoveICCProfiles          = true;
            CombineIndexedColorspaces  = true;

            DropMetaData               = true;
            DropEmbeddedThumbnails     = true;
            DropPrivateData            = true;
            DropUnusedResources        = true;
            CompressAllStreams         = true;
            DropFreeXRefs              = true;

            CropToCropBox              = true;

            DereferenceNumbers         = true;

            // Empty rather than null, so SaveUserSettings always has a string to write for the
            // Name element.
            Name                       = "";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:DradeZa.PDFGraphics.Cleanse.ReduceFileSize.ReduceFileSizeOptions"/> class.
        /// </summary>
        /// <param name="pOptions">options to copy</param>
        public ReduceFileSizeOptions(ReduceFileSizeOptions pOptions)
        {
            // Every field is copied one by one; a field added to the class must also be added
            // here, or Clone will leave it at its type default.
            ColorDepthGrayscale        = pOptions.ColorDepthGrayscale;
            ColorDepth8BitColor        = pOptions.ColorDepth8BitColor;
            ColorDepthFullColor        = pOptions.ColorDepthFullColor;

            ConvertFullColorFlag       = pOptions.ConvertFullColorFlag;
            Convert8BitColorFlag       = pOptions.Convert8BitColorFlag;
            ConvertGrayscaleFlag       = pOptions.ConvertGrayscaleFlag;
            ConvertMonochromeFlag      = pOptions.ConvertMonochromeFlag;

            ConvertFullColor           = pOptions.ConvertFullColor;
            Convert8BitColor           = pOptions.Convert8BitColor;
            ConvertGrayscale           = pOptions.ConvertGrayscale;
            ConvertMonochrome          = pOptions.ConvertMonochrome;
            
            MaxFullColorDPI            = pOptions.MaxFullColorDPI;
            Max8BitColorDPI            = pOptions.Max8BitColorDPI;
            MaxGrayscaleDPI            = pOptions.MaxGrayscaleDPI;
            MaxMonochromeDPI           = pOptions.MaxMonochromeDPI;
            
            QualityFullColor           = pOptions.QualityFullColor;
            Quality8BitColor           = pOptions.Quality8BitColor;
            QualityGrayscale           = pOptions.QualityGrayscale;
            FontsConsolidate           = pOptions.FontsConsolidate;
            FontsDropEmbedded          = pOptions.FontsDropEmbedded;
            AutoReduceBitDepth         = pOptions.AutoReduceBitDepth;
            RemoveICCProfiles          = pOptions.RemoveICCProfiles;
            CombineIndexedColorspaces  = pOptions.CombineIndexedColorspaces;

            DropMetaData               = pOptions.DropMetaData;
            DropEmbeddedThumbnails     = pOptions.DropEmbeddedThumbnails;
            DropPrivateData            = pOptions.DropPrivateData;
            DropUnusedResources        = pOptions.DropUnusedResources;
            CompressAllStreams         = pOptions.CompressAllStreams;
            DropFreeXRefs              = pOptions.DropFreeXRefs;

            CropToCropBox              = pOptions.CropToCropBox;

            DereferenceNumbers         = pOptions.DereferenceNumbers;

            // Strings are immutable, so sharing the reference leaves the copy independent of later
            // changes to the source.
            Name                       = pOptions.Name;
        }

        /// <summary>
        /// Makes a copy of this ReduceFileSizeOptions.
        /// </summary>
        /// <returns>ReduceFileSizeOptions</returns>
        public ReduceFileSizeOptions Clone()
        {
            // Clone uses the copy constructor, so it copies exactly the fields listed there.
            var options = new ReduceFileSizeOptions( this );
            return options;
        }

        /// <summary>
        /// True when at least one of the four colour classes is set to convert; false only when all
        /// four flags are false.
        /// </summary>
        public bool ConvertImages
        {
            // Example: with only ConvertMonochromeFlag true, this returns true.
            get { return ConvertFullColorFlag || Convert8BitColorFlag || ConvertGrayscaleFlag || ConvertMonochromeFlag; }
        }

        /// <summary>
        /// Get the maximum DPI for the specified color depth
        /// </summary>
        /// <param name="pColorDepth">ReduceColorDepthEnum</param>
        /// <returns>int</returns>
        public int GetMaxDPI( ReduceColorDepthEnum pColorDepth )
        {
            // Monochrome has its own DPI field, unlike the depth and quality lookups, which have
            // no monochrome case.
            switch( pColorDepth )
            {
                case ReduceColorDepthEnum.FullColor : return MaxFullColorDPI;
                case ReduceColorDepthEnum.Color8Bit : return Max8BitColorDPI;
                case ReduceColorDepthEnum.Grayscale : return MaxGrayscaleDPI;
                case ReduceColorDepthEnum.Monochrome: return MaxMonochromeDPI;
                // Any other value, including NoChange, gets the same 600 as the default monochrome
                // cap.
                default: return 600;
            }
        }

        /// <summary>
        /// Get the format that images of the specified color depth will be converted to
        /// </summary>
        /// <param name="pColorDepth">ReduceColorDepthEnum</param>
        /// <returns>ReduceImageFormat</returns>
        public ReduceImageFormat GetNewImageFormat( ReduceColorDepthEnum pColorDepth )
        {
            switch( pColorDepth )
            {
                case ReduceColorDepthEnum.FullColor : return ConvertFullColor;
                case ReduceColorDepthEnum.Color8Bit : return Convert8BitColor;
                case ReduceColorDepthEnum.Grayscale : return ConvertGrayscale;
                case ReduceColorDepthEnum.Monochrome: return ConvertMonochrome;
                // An unmatched depth maps to NoChange, so callers see "keep the format" rather
                // than an error.
                default: return ReduceImageFormat.NoChange;
            }
        }

        /// <summary>
        /// Is the specified color depth being converted?
        /// </summary>
        /// <param name="pColorDepth">ReduceColorDepthEnum</param>
        /// <returns>bool</returns>
        public bool GetConvertFlag( ReduceColorDepthEnum pColorDepth )
        {
            switch( pColorDepth )
            {
                case ReduceColorDepthEnum.FullColor : return ConvertFullColorFlag;
                case ReduceColorDepthEnum.Color8Bit : return Convert8BitColorFlag;
                case ReduceColorDepthEnum.Grayscale : return ConvertGrayscaleFlag;
                case ReduceColorDepthEnum.Monochrome: return ConvertMonochromeFlag;
                // Unmatched depths are reported as not converted.
                default: return false;
            }
        }

        /// <summary>
        /// Get the new colordepth that the specified color depth will be converted to
        /// </summary>
        /// <param name="pColorDepth">ReduceColorDepthEnum</param>
        /// <returns>ReduceColorDepthEnum</returns>
        public ReduceColorDepthEnum GetReducedColorDepth( ReduceColorDepthEnum pColorDepth )
        {
            // Monochrome falls to the default, so it is never given a target depth.
            switch( pColorDepth )
            {
                case ReduceColorDepthEnum.FullColor : return ColorDepthFullColor;
                case ReduceColorDepthEnum.Color8Bit : return ColorDepth8BitColor;
                case ReduceColorDepthEnum.Grayscale : return ColorDepthGrayscale;
                // NoChange also covers Monochrome and any value not listed above.
                default: return ReduceColorDepthEnum.NoChange;
            }
        }

        /// <summary>
        /// Get the compression quality level for the specified color depth
        /// </summary>
        /// <param name="pColorDepth">ReduceColorDepthEnum</param>
        /// <returns>ImageQualityLevel</returns>
        public ImageQualityLevel GetQuality( ReduceColorDepthEnum pColorDepth )
        {
            switch( pColorDepth )
            {
                case ReduceColorDepthEnum.FullColor : return QualityFullColor;
                case ReduceColorDepthEnum.Color8Bit : return Quality8BitColor;
                case ReduceColorDepthEnum.Grayscale : return QualityGrayscale;
                // None covers Monochrome and any other unmatched depth.
                default: return ImageQualityLevel.None;
            }
        }

        /// <summary>
        /// Reads the elements written by SaveUserSettings. A missing element or group keeps the
        /// current value, so a partial file only overrides what it contains.
        /// </summary>
        public void LoadUserSettings( XmlNode pXmlNode )
        {
            XmlNode node;
            XmlNode subnode;

            // Name uses InnerText, so an empty Name element gives an empty string, where the other
            // keys would fail on a missing FirstChild.
            node = pXmlNode.SelectSingleNode( NameKey );
            this.Name = ( node != null ) ? node.InnerText : this.Name  ;

            // The "Colordepth" group has no Monochrome child, matching the three fields written
            // for it.
            node = pXmlNode.SelectSingleNode( ColordepthKey );
            if( node != null )
            {
                subnode = node.SelectSingleNode( FullColor   );
                // An empty element has no FirstChild, so FirstChild.Value throws
                // NullReferenceException; non-numeric text makes int.Parse throw FormatException.
                // Nothing here catches either.
                this.ColorDepthFullColor = ( subnode != null ) ? (ReduceColorDepthEnum) int.Parse( subnode.FirstChild.Value ) : this.ColorDepthFullColor;

                subnode = node.SelectSingleNode( IndexedColor );
                this.ColorDepth8BitColor = ( subnode != null ) ? (ReduceColorDepthEnum) int.Parse( subnode.FirstChild.Value ) : this.ColorDepth8BitColor;
                
                subnode = node.SelectSingleNode( Grayscale );
                this.ColorDepthGrayscale = ( subnode != null ) ? (ReduceColorDepthEnum) int.Parse( subnode.FirstChild.Value ) : this.ColorDepthGrayscale;
            }

            // convert options
            node = pXmlNode.SelectSingleNode( ConvertFlagsKey );
            // Flags are parsed with bool.Parse, which accepts "True" or "False" in any case, the
            // form bool.ToString writes.
            if( node != null )
            {
                subnode = node.SelectSingleNode( FullColor );
                this.ConvertFullColorFlag = ( subnode != null ) ? bool.Parse( subnode.FirstChild.Value ) : this.ConvertFullColorFlag;

                subnode = node.SelectSingleNode( IndexedColor );
                this.Convert8BitColorFlag = ( subnode != null ) ? bool.Parse( subnode.FirstChild.Value ) : this.Convert8BitColorFlag;

                subnode = node.SelectSingleNode( Grayscale );
                this.ConvertGrayscaleFlag = ( subnode != null ) ? bool.Parse( subnode.FirstChild.Value ) : this.ConvertGrayscaleFlag;

                subnode = node.SelectSingleNode( Monochrome );
                this.ConvertMonochromeFlag = ( subnode != null ) ? bool.Parse( subnode.FirstChild.Value ) : this.ConvertMonochromeFlag;
            }

            // image convert formats
            node = pXmlNode.SelectSingleNode( ConvertFormatKey );
            // Enums are stored as their integer value; the cast does not check that the integer is
            // a defined member.
            if( node != null )
            {
                subnode = node.SelectSingleNode( FullColor );
                this.ConvertFullColor = ( subnode != null ) ? (ReduceImageFormat) int.Parse( subnode.FirstChild.Value ) : this.ConvertFullColor;

                subnode = node.SelectSingleNode( IndexedColor );
                this.Convert8BitColor = ( subnode != null ) ? (ReduceImageFormat) int.Parse( subnode.FirstChild.Value ) : this.Convert8BitColor;

                subnode = node.SelectSingleNode( Grayscale );
                this.ConvertGrayscale = ( subnode != null ) ? (ReduceImageFormat) int.Parse( subnode.FirstChild.Value ) : this.ConvertGrayscale;

                subnode = node.SelectSingleNode( Monochrome );
                this.ConvertMonochrome = ( subnode != null ) ? (ReduceImageFormat) int.Parse( subnode.FirstChild.Value ) : this.ConvertMonochrome;
            }

            // max dpi
            node = pXmlNode.SelectSingleNode( MaxDPIKey );
            if( node != null )
            {
                subnode = node.SelectSingleNode( FullColor );
                // DPI values are taken as parsed, with no range check; zero or negative values
                // pass through unchanged.
                this.MaxFullColorDPI = ( subnode != null ) ? int.Parse( subnode.FirstChild.Value ) : this.MaxFullColorDPI;

                subnode = node.SelectSingleNode( IndexedColor );
                this.Max8BitColorDPI = ( subnode != null ) ? int.Parse( subnode.FirstChild.Value ) : this.Max8BitColorDPI;

                subnode = node.SelectSingleNode( Grayscale );
                this.MaxGrayscaleDPI = ( subnode != null ) ? int.Parse( subnode.FirstChild.Value ) : this.MaxGrayscaleDPI;

                subnode = node.SelectSingleNode( Monochrome );
                this.MaxMonochromeDPI = ( subnode != null ) ? int.Parse( subnode.FirstChild.Value ) : this.MaxMonochromeDPI;
            }

            // quality level
            node = pXmlNode.SelectSingleNode( CompressionQuality );
            // The CompressionQuality group has no Monochrome child, matching SaveUserSettings.
            if( node != null )
            {
                subnode = node.SelectSingleNode( FullColor );
                this.QualityFullColor = ( subnode != null ) ? (ImageQualityLevel) int.Parse( subnode.FirstChild.Value ) : this.QualityFullColor;

                subnode = node.SelectSingleNode( IndexedColor );
                this.Quality8BitColor = ( subnode != null ) ? (ImageQualityLevel) int.Parse( subnode.FirstChild.Value ) : this.Quality8BitColor;

                subnode = node.SelectSingleNode( Grayscale );
                this.QualityGrayscale = ( subnode != null ) ? (ImageQualityLevel) int.Parse( subnode.FirstChild.Value ) : this.QualityGrayscale;
            }

            // auto reduce images
            node = pXmlNode.SelectSingleNode( AutoreduceBitDepth );
            // From here on, each setting is a single top-level element, not a group; it keeps its
            // current value when the element is absent.
            this.AutoReduceBitDepth = ( node != null ) ? bool.Parse( node.FirstChild.Value ) : this.AutoReduceBitDepth;

            // remove ICC profiles
            node = pXmlNode.SelectSingleNode( RemoveICCProfilesKey );
            this.RemoveICCProfiles = ( node != null ) ? bool.Parse( node.FirstChild.Value ) : this.RemoveICCProfiles;

            // combine indexed colorspaces
            node = pXmlNode.SelectSingleNode( CombineIndexedColorspacesKey );
            this.CombineIndexedColorspaces = ( node != null ) ? bool.Parse( node.FirstChild.Value ) : this.CombineIndexedColorspaces;

            // drop embedded fonts
            node = pXmlNode.SelectSingleNode( DropEmbeddedFonts );
            this.FontsDropEmbedded = ( node != null ) ? bool.Parse( node.FirstChild.Value ) : this.FontsDropEmbedded;

            // consolidate fonts
            node = pXmlNode.SelectSingleNode( ConsolidateFonts );
            this.FontsConsolidate = ( node != null ) ? bool.Parse( node.FirstChild.Value ) : this.FontsConsolidate;

            // drop metadata
            node = pXmlNode.SelectSingleNode( DropMetadata );
            this.DropMetaData = ( node != null ) ? bool.Parse( node.FirstChild.Value ) : this.DropMetaData;

            // drop tumbnails
            node = pXmlNode.SelectSingleNode( DropThumbnails );
            this.DropEmbeddedThumbnails = ( node != null ) ? bool.Parse( node.FirstChild.Value ) : this.DropEmbeddedThumbnails;

            // drop private data
            node = pXmlNode.SelectSingleNode( DropPrivateDataKey );
            this.DropPrivateData = ( node != null ) ? bool.Parse( node.FirstChild.Value ) : this.DropPrivateData;

            // remove unused resources
            node = pXmlNode.SelectSingleNode( DropUnusedResourcesKey );
            this.DropUnusedResources = ( node != null ) ? bool.Parse( node.FirstChild.Value ) : this.DropUnusedResources;

            // compress all streams
            node = pXmlNode.SelectSingleNode( CompressStreams );
            this.CompressAllStreams = ( node != null ) ? bool.Parse( node.FirstChild.Value ) : this.CompressAllStreams;

            // drop free xrefs
            node = pXmlNode.SelectSingleNode( DropFreeXRefsKey );
            this.DropFreeXRefs = ( node != null ) ? bool.Parse( node.FirstChild.Value ) : this.DropFreeXRefs;

            // crop to cropbox
            node = pXmlNode.SelectSingleNode( CropToCropBoxKey );
            this.CropToCropBox = ( node != null ) ? bool.Parse( node.FirstChild.Value ) : this.CropToCropBox;

            // dereference numbers
            node = pXmlNode.SelectSingleNode( DereferenceNumberXRefs );
            this.DereferenceNumbers = ( node != null ) ? bool.Parse( node.FirstChild.Value ) : this.DereferenceNumbers;
        }

        /// <summary>
        /// The element names must match the keys LoadUserSettings looks for, or a saved value is
        /// silently skipped when loading.
        /// </summary>
        public void SaveUserSettings( XmlTextWriter pXmlTextWriter )
        {
			// An exception is reported and swallowed. Output can then stop part-way, possibly with
			// an element left open.
			try
			{
                // general
	            pXmlTextWriter.WriteElementString( NameKey, this.Name );

	            // bit depth
	            pXmlTextWriter.WriteStartElement( ColordepthKey );
	            // Enum values are written as integers, so renumbering an enum changes what
	            // existing saved files mean.
	            pXmlTextWriter.WriteElementString( FullColor,   ((int)this.ColorDepthFullColor).ToString() );
	            pXmlTextWriter.WriteElementString( IndexedColor,((int)this.ColorDepth8BitColor).ToString() );
	            pXmlTextWriter.WriteElementString( Grayscale,   ((int)this.ColorDepthGrayscale).ToString() );
	            pXmlTextWriter.WriteEndElement();
	
	            // convert flags
	            pXmlTextWriter.WriteStartElement( ConvertFlagsKey );
	            // bool.ToString writes "True" or "False", which bool.Parse reads back.
	            pXmlTextWriter.WriteElementString( FullColor,   this.ConvertFullColorFlag.ToString()   );
	            pXmlTextWriter.WriteElementString( IndexedColor,this.Convert8BitColorFlag.ToString()   );
	            pXmlTextWriter.WriteElementString( Grayscale,   this.ConvertGrayscaleFlag.ToString()   );
	            pXmlTextWriter.WriteElementString( Monochrome,  this.ConvertMonochromeFlag.ToString()  );
	            pXmlTextWriter.WriteEndElement();
	
	            // convert formats
	            pXmlTextWriter.WriteStartElement( ConvertFormatKey );
	            pXmlTextWriter.WriteElementString( FullColor,   ((int)this.ConvertFullColor).ToString()  );
	            pXmlTextWriter.WriteElementString( IndexedColor,((int)this.Convert8BitColor).ToString()  );
	            pXmlTextWriter.WriteElementString( Grayscale,   ((int)this.ConvertGrayscale).ToString()  );
	            pXmlTextWriter.WriteElementString( Monochrome,  ((int)this.ConvertMonochrome).ToString() );
	            pXmlTextWriter.WriteEndElement();
	
	            // max dpi
	            pXmlTextWriter.WriteStartElement( MaxDPIKey );
	            pXmlTextWriter.WriteElementString( FullColor,   this.MaxFullColorDPI.ToString()  );
	            pXmlTextWriter.WriteElementString( IndexedColor,this.Max8BitColorDPI.ToString()  );
	            pXmlTextWriter.WriteElementString( Grayscale,   this.MaxGrayscaleDPI.ToString()  );
	            pXmlTextWriter.WriteElementString( Monochrome,  this.MaxMonochromeDPI.ToString() );
	            pXmlTextWriter.WriteEndElement();

	            // quality level
	            pXmlTextWriter.WriteStartElement( CompressionQuality );
	            pXmlTextWriter.WriteElementString( FullColor,   ((int)this.QualityFullColor).ToString()  );
	            pXmlTextWriter.WriteElementString( IndexedColor,((int)this.Quality8BitColor).ToString()  );
	            pXmlTextWriter.WriteElementString( Grayscale,   ((int)this.QualityGrayscale).ToString()  );
	            pXmlTextWriter.WriteEndElement();

                // auto reduce images
	            pXmlTextWriter.WriteElementString( AutoreduceBitDepth, this.AutoReduceBitDepth.ToString() );

                // remove ICC profiles
	            pXmlTextWriter.WriteElementString( RemoveICCProfilesKey, this.RemoveICCProfiles.ToString() );

                // combine indexed colorspaces
	            pXmlTextWriter.WriteElementString( CombineIndexedColorspacesKey, this.CombineIndexedColorspaces.ToString() );

                // drop embedded fonts
	            pXmlTextWriter.WriteElementString( DropEmbeddedFonts, this.FontsDropEmbedded.ToString() );

                // consolidate fonts
	            pXmlTextWriter.WriteElementString( ConsolidateFonts, this.FontsConsolidate.ToString() );

                // drop metadata
	            pXmlTextWriter.WriteElementString( DropMetadata, this.DropMetaData.ToString() );

                // drop thumbnails
	            pXmlTextWriter.WriteElementString( DropThumbnails, this.DropEmbeddedThumbnails.ToString() );

                // drop private data
	            pXmlTextWriter.WriteElementString( DropPrivateDataKey, this.DropPrivateData.ToString() );

                // remove unused resources
	            pXmlTextWriter.WriteElementString( DropUnusedResourcesKey, this.DropUnusedResources.ToString() );

                // compress all streams
	            pXmlTextWriter.WriteElementString( CompressStreams, this.CompressAllStreams.ToString() );

                // drop free xrefs
	            pXmlTextWriter.WriteElementString( DropFreeXRefsKey, this.DropFreeXRefs.ToString() );

                // crop to cropbox
	            pXmlTextWriter.WriteElementString( CropToCropBoxKey, this.CropToCropBox.ToString() );

                // write dereference number xrefs
	            pXmlTextWriter.WriteElementString( DereferenceNumberXRefs, this.DereferenceNumbers.ToString() );
            }
			catch( Exception except)
			{
                // This reports the error and does not rethrow; callers get no sign that the save
                // failed.
                PDFUtil.Report.Err( except );
			}
		}
    }
}
