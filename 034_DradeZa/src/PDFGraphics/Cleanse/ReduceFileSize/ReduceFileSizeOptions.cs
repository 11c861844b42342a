/*
 * Holds the settings for shrinking a PDF's size: how images are converted, downsampled, compressed
 * and reduced in color depth, plus switches for dropping fonts, metadata, unused resources and
 * free cross-reference entries. Image settings are kept once for each source color class (full
 * color, 8-bit indexed color, grayscale, monochrome), and the Get* methods pick the field that
 * matches a given ReduceColorDepthEnum. LoadUserSettings and SaveUserSettings persist the same
 * fields under matching XML element names, so a saved block can be read back into an instance.
 * GetPreset hands out independent copies of five built-in option sets that are built once, when
 * the class is first used.
 */
namespace DradeZa.PDFGraphics.Cleanse.ReduceFileSize
{
	/// <summary>
	/// Mutable, public-field settings object. Callers read the fields directly or through the
	/// lookup methods, which map a source color class to its setting.
	/// </summary>
	public class ReduceFileSizeOptions
	{
		/// <summary>
		/// Target color depth for each source class. There is no monochrome entry, so
		/// GetReducedColorDepth always answers NoChange for monochrome images.
		/// </summary>
		public ReduceColorDepthEnum ColorDepthGrayscale;
		public ReduceColorDepthEnum ColorDepth8BitColor;
		public ReduceColorDepthEnum ColorDepthFullColor;

		/// <summary>
		/// Each flag enables conversion for one color class, and the matching ReduceImageFormat
		/// field names the output format. GetConvertFlag and GetNewImageFormat read these pairs.
		/// </summary>
		public bool ConvertFullColorFlag;
		public ReduceImageFormat ConvertFullColor;
		public bool Convert8BitColorFlag;
		public ReduceImageFormat Convert8BitColor;
		public bool ConvertGrayscaleFlag;
		public ReduceImageFormat ConvertGrayscale;
		public bool ConvertMonochromeFlag;
		public ReduceImageFormat ConvertMonochrome;

		/// <summary>
		/// Resolution caps per color class, read through GetMaxDPI.
		/// </summary>
		public int MaxFullColorDPI;
		public int Max8BitColorDPI;
		public int MaxGrayscaleDPI;
		public int MaxMonochromeDPI;

		/// <summary>
		/// Compression quality per color class. There is no monochrome field, so GetQuality returns
		/// ImageQualityLevel.None for monochrome.
		/// </summary>
		public ImageQualityLevel QualityFullColor;
		public ImageQualityLevel Quality8BitColor;
		public ImageQualityLevel QualityGrayscale;

		public bool AutoReduceBitDepth;
		public bool RemoveICCProfiles;
		public bool CombineIndexedColorspaces;
		public bool FontsDropEmbedded;
		public bool FontsConsolidate;
		public bool DropMetaData;
		public bool DropEmbeddedThumbnails;
		public bool DropPrivateData;
		public bool DropUnusedResources;
		public bool CompressAllStreams;
		public bool DropFreeXRefs;
		public bool CropToCropBox;
		public bool DereferenceNumbers;
		public string Name;
		/// <summary>
		/// ReduceOnly is copied by the copy constructor, but SaveUserSettings does not write it and
		/// LoadUserSettings does not read it, so it keeps whatever value it had before a load.
		/// </summary>
		public bool ReduceOnly;

		/// <summary>
		/// Builds the baseline settings that LoadUserSettings falls back on for any element it
		/// doesn't find, and that every preset starts from. With these defaults, conversion is on
		/// for all four color classes, so ConvertImages is true.
		/// </summary>
		public ReduceFileSizeOptions()
		{
			ReduceOnly = true;

			//Initialize the default options...
			ColorDepthGrayscale = ReduceColorDepthEnum.NoChange;
			ColorDepth8BitColor = ReduceColorDepthEnum.NoChange;
			ColorDepthFullColor = ReduceColorDepthEnum.NoChange;

			ConvertFullColorFlag = true;
			Convert8BitColorFlag = true;
			ConvertGrayscaleFlag = true;
			ConvertMonochromeFlag = true;

			// Full color defaults to JPEG2000, indexed color and grayscale to PNG, and monochrome
			// to JBIG2.
			ConvertFullColor = ReduceImageFormat.JPEG2000;			
			Convert8BitColor = ReduceImageFormat.PNG;
			ConvertGrayscale = ReduceImageFormat.PNG;
			ConvertMonochrome = ReduceImageFormat.JBIG2;

			// Monochrome gets a higher cap than the others: 600 DPI versus 150.
			MaxFullColorDPI = 150;
			Max8BitColorDPI = 150;
			MaxGrayscaleDPI = 150;
			MaxMonochromeDPI = 600;

			QualityFullColor = ImageQualityLevel.Medium;
			Quality8BitColor = ImageQualityLevel.Medium;
			QualityGrayscale = ImageQualityLevel.Medium;

			FontsConsolidate = true;
			FontsDropEmbedded = true;
			AutoReduceBitDepth = true;
			RemoveICCProfiles = true;
			CombineIndexedColorspaces = true;
			DropMetaData = true;
			DropEmbeddedThumbnails = true;
			DropPrivateData = true;
			DropUnusedResources = true;
			CompressAllStreams = true;
			DropFreeXRefs = true;
			CropToCropBox = true;
			DereferenceNumbers = true;
			// Name starts empty rather than null, so SaveUserSettings writes an empty Name element
			// instead of passing null to WriteElementString.
			Name = "";
		}

		/// <summary>
		/// Copies every field one by one. All fields are enums, ints, bools or a string, so the
		/// copy shares no mutable state with pOptions, and changing one afterwards does not affect
		/// the other. A null pOptions throws NullReferenceException on the first read. Any new
		/// field must be added here too, or clones and presets will silently carry its default
		/// instead.
		/// </summary>
		public ReduceFileSizeOptions(ReduceFileSizeOptions pOptions)
		{
			ReduceOnly = pOptions.ReduceOnly;

			ColorDepthGrayscale = pOptions.ColorDepthGrayscale;
			ColorDepth8BitColor = pOptions.ColorDepth8BitColor;
			ColorDepthFullColor = pOptions.ColorDepthFullColor;

			ConvertFullColorFlag = pOptions.ConvertFullColorFlag;
			Convert8BitColorFlag = pOptions.Convert8BitColorFlag;
			ConvertGrayscaleFlag = pOptions.ConvertGrayscaleFlag;
			ConvertMonochromeFlag = pOptions.ConvertMonochromeFlag;

			ConvertFullColor = pOptions.ConvertFullColor;
			Convert8BitColor = pOptions.Convert8BitColor;
			ConvertGrayscale = pOptions.ConvertGrayscale;
			ConvertMonochrome = pOptions.ConvertMonochrome;

			MaxFullColorDPI = pOptions.MaxFullColorDPI;
			Max8BitColorDPI = pOptions.Max8BitColorDPI;
			MaxGrayscaleDPI = pOptions.MaxGrayscaleDPI;
			MaxMonochromeDPI = pOptions.MaxMonochromeDPI;

			QualityFullColor = pOptions.QualityFullColor;
			Quality8BitColor = pOptions.Quality8BitColor;
			QualityGrayscale = pOptions.QualityGrayscale;

			FontsConsolidate = pOptions.FontsConsolidate;
			FontsDropEmbedded = pOptions.FontsDropEmbedded;
			AutoReduceBitDepth = pOptions.AutoReduceBitDepth;
			RemoveICCProfiles = pOptions.RemoveICCProfiles;
			CombineIndexedColorspaces = pOptions.CombineIndexedColorspaces;
			DropMetaData = pOptions.DropMetaData;
			DropEmbeddedThumbnails = pOptions.DropEmbeddedThumbnails;
			DropPrivateData = pOptions.DropPrivateData;
			DropUnusedResources = pOptions.DropUnusedResources;
			CompressAllStreams = pOptions.CompressAllStreams;
			DropFreeXRefs = pOptions.DropFreeXRefs;
			CropToCropBox = pOptions.CropToCropBox;
			DereferenceNumbers = pOptions.DereferenceNumbers;
			Name = pOptions.Name;
		}
		/// <summary>
		/// Clone the existing options
		/// </summary>
		/// <returns></returns>
		public ReduceFileSizeOptions Clone()
		{
			// Goes through the copy constructor, so Clone copies exactly the fields that
			// constructor lists.
			return new ReduceFileSizeOptions(this);
		}
		/// <summary>
		/// Checks to see if the options include converting images
		/// </summary>
		public bool ConvertImages
		{
			get
			{
				// True if any one of the four per-class flags is set. It is false only when all
				// four are off.
				return (ConvertFullColorFlag || Convert8BitColorFlag || ConvertGrayscaleFlag || ConvertMonochromeFlag);
			}
		}
		/// <summary>
		/// Returns the maximum DPI for the specified color depth
		/// </summary>
		/// <param name="pColorDepth"></param>
		/// <returns></returns>
		public int GetMaxDPI(ReduceColorDepthEnum pColorDepth)
		{
			// Unknown values, such as NoChange, fall through to 600 DPI. So with the defaults,
			// GetMaxDPI(Grayscale) gives 150, while GetMaxDPI(NoChange) gives 600 whatever the
			// fields hold.
			switch(pColorDepth)
			{
				case ReduceColorDepthEnum.FullColor:
					return MaxFullColorDPI;
				case ReduceColorDepthEnum.Color8Bit:
					return Max8BitColorDPI;
				case ReduceColorDepthEnum.Grayscale:
					return MaxGrayscaleDPI;
				case ReduceColorDepthEnum.Monochrome:
					return MaxMonochromeDPI;
				default:
					return 600; //Return some max default
			}
		}
		/// <summary>
		/// Returns the new image format based on the specified color depth
		/// </summary>
		/// <param name="pColorDepth"></param>
		/// <returns></returns>
		public ReduceImageFormat GetNewImageFormat(ReduceColorDepthEnum pColorDepth)
		{
			// Any value other than the four color classes yields ReduceImageFormat.NoChange.
			switch(pColorDepth)
			{
				case ReduceColorDepthEnum.FullColor:
					return ConvertFullColor;
				case ReduceColorDepthEnum.Color8Bit:
					return Convert8BitColor;
				case ReduceColorDepthEnum.Grayscale:
					return ConvertGrayscale;
				case ReduceColorDepthEnum.Monochrome:
					return ConvertMonochrome;
				default:
					return ReduceImageFormat.NoChange;
			}
		}
		/// <summary>
		/// Returns the convert flag based on the color depth
		/// </summary>
		/// <param name="pColorDepth"></param>
		/// <returns></returns>
		public bool GetConvertFlag(ReduceColorDepthEnum pColorDepth)
		{
			// Any value other than the four color classes yields false, so callers that check this
			// flag first never convert an image whose class is unrecognised.
			switch(pColorDepth)
			{
				case ReduceColorDepthEnum.FullColor:
					return ConvertFullColorFlag;
				case ReduceColorDepthEnum.Color8Bit:
					return Convert8BitColorFlag;
				case ReduceColorDepthEnum.Grayscale:
					return ConvertGrayscaleFlag;
				case ReduceColorDepthEnum.Monochrome:
					return ConvertMonochromeFlag;
				default:
					return false;
			}
		}
		/// <summary>
		/// Returns the reduced color depth for the requested color depth
		/// </summary>
		/// <param name="pColorDepth"></param>
		/// <returns></returns>
		public ReduceColorDepthEnum GetReducedColorDepth(ReduceColorDepthEnum pColorDepth)
		{
			// Only three classes are mapped. Monochrome and any other value return NoChange, so a
			// monochrome image is never given a different depth through this method.
			switch(pColorDepth)
			{
				case ReduceColorDepthEnum.FullColor:
					return ColorDepthFullColor;
				case ReduceColorDepthEnum.Color8Bit:
					return ColorDepth8BitColor;
				case ReduceColorDepthEnum.Grayscale:
					return ColorDepthGrayscale;
				default:
					return ReduceColorDepthEnum.NoChange;
			}
		}
		/// <summary>
		/// Retrieves the image quality setting for the requested color depth
		/// </summary>
		/// <param name="pColorDepth"></param>
		/// <returns></returns>
		public ImageQualityLevel GetQuality(ReduceColorDepthEnum pColorDepth)
		{
			// Monochrome and any other value fall to ImageQualityLevel.None, because only the
			// three color classes carry a quality setting.
			switch(pColorDepth)
			{
				case ReduceColorDepthEnum.FullColor:
					return QualityFullColor;
				case ReduceColorDepthEnum.Color8Bit:
					return Quality8BitColor;
				case ReduceColorDepthEnum.Grayscale:
					return QualityGrayscale;
				default:
					return ImageQualityLevel.None; //No image compression set
			}
		}
		/// <summary>
		/// Reads settings written by SaveUserSettings from the children of pXel. Every element and
		/// group is optional, and a missing one leaves the current field value untouched, so
		/// loading onto a freshly constructed instance fills the gaps with constructor defaults.
		/// int.Parse and bool.Parse throw on malformed text, and nothing here catches that, so a
		/// bad value stops the load part-way with earlier fields already changed. Enum casts from
		/// parsed ints are not range-checked, so an unknown number is stored as-is.
		/// </summary>
		public void LoadUserSettings(System.Xml.Linq.XElement pXel)
		{
			System.Xml.Linq.XElement lxelSetting = pXel.Element(KEY_NAME);
			// Name keeps its previous value when the element is absent. An empty element gives an
			// empty string.
			this.Name = (lxelSetting != null) ? lxelSetting.Value : this.Name;

			// The Colordepth group has no Monochrome child, matching the three ColorDepth fields.
			// A Monochrome child here would be ignored.
			lxelSetting = pXel.Element(KEY_COLORDEPTH);
			if(lxelSetting != null)
			{
				System.Xml.Linq.XElement lxelDepth = lxelSetting.Element(KEY_FULLCOLOR);
				this.ColorDepthFullColor = (lxelDepth != null) ? (ReduceColorDepthEnum)int.Parse(lxelDepth.Value) : this.ColorDepthFullColor;
				
				lxelDepth = lxelSetting.Element(KEY_8BITCOLOR);
				this.ColorDepth8BitColor = (lxelDepth != null) ? (ReduceColorDepthEnum)int.Parse(lxelDepth.Value) : this.ColorDepth8BitColor;
				
				lxelDepth = lxelSetting.Element(KEY_GRAYSCALE);
				this.ColorDepthGrayscale = (lxelDepth != null) ? (ReduceColorDepthEnum)int.Parse(lxelDepth.Value) : this.ColorDepthGrayscale;
			}

			lxelSetting = pXel.Element(KEY_CONVERT_FLAGS);
			if(lxelSetting != null)
			{
				System.Xml.Linq.XElement lxelFlag = lxelSetting.Element(KEY_FULLCOLOR);
				// bool.Parse accepts "True" and "False" in any letter case, which covers the
				// output of bool.ToString in SaveUserSettings.
				this.ConvertFullColorFlag = (lxelFlag != null) ? bool.Parse(lxelFlag.Value) : this.ConvertFullColorFlag;
				
				lxelFlag = lxelSetting.Element(KEY_8BITCOLOR);
				this.Convert8BitColorFlag = (lxelFlag != null) ? bool.Parse(lxelFlag.Value) : this.Convert8BitColorFlag;
				
				lxelFlag = lxelSetting.Element(KEY_GRAYSCALE);
				this.ConvertGrayscaleFlag = (lxelFlag != null) ? bool.Parse(lxelFlag.Value) : this.ConvertGrayscaleFlag;
				
				lxelFlag = lxelSetting.Element(KEY_MONOCHROME);
				this.ConvertMonochromeFlag = (lxelFlag != null) ? bool.Parse(lxelFlag.Value) : this.ConvertMonochromeFlag;
			}

			// Formats are stored as their integer enum values, matching the (int) casts in
			// SaveUserSettings, so renumbering ReduceImageFormat would change what older saved
			// numbers mean.
			lxelSetting = pXel.Element(KEY_CONVERT_FORMAT);
			if(lxelSetting != null)
			{
				System.Xml.Linq.XElement lxelFormat = lxelSetting.Element(KEY_FULLCOLOR);
				this.ConvertFullColor = (lxelFormat != null) ? (ReduceImageFormat)int.Parse(lxelFormat.Value) : this.ConvertFullColor;
				
				lxelFormat = lxelSetting.Element(KEY_8BITCOLOR);
				this.Convert8BitColor = (lxelFormat != null) ? (ReduceImageFormat)int.Parse(lxelFormat.Value) : this.Convert8BitColor;
				
				lxelFormat = lxelSetting.Element(KEY_GRAYSCALE);
				this.ConvertGrayscale = (lxelFormat != null) ? (ReduceImageFormat)int.Parse(lxelFormat.Value) : this.ConvertGrayscale;

				lxelFormat = lxelSetting.Element(KEY_MONOCHROME);
				this.ConvertMonochrome = (lxelFormat != null) ? (ReduceImageFormat)int.Parse(lxelFormat.Value) : this.ConvertMonochrome;
			}

			// DPI values are parsed as plain ints with no range check. Zero or negative values are
			// stored as given.
			lxelSetting = pXel.Element(KEY_MAX_DPI);
			if(lxelSetting != null)
			{
				System.Xml.Linq.XElement lxelMax = lxelSetting.Element(KEY_FULLCOLOR);
				this.MaxFullColorDPI = (lxelMax != null) ? int.Parse(lxelMax.Value) : this.MaxFullColorDPI;
				
				lxelMax = lxelSetting.Element(KEY_8BITCOLOR);
				this.Max8BitColorDPI = (lxelMax != null) ? int.Parse(lxelMax.Value) : this.Max8BitColorDPI;
				
				lxelMax = lxelSetting.Element(KEY_GRAYSCALE);
				this.MaxGrayscaleDPI = (lxelMax != null) ? int.Parse(lxelMax.Value) : this.MaxGrayscaleDPI;

				lxelMax = lxelSetting.Element(KEY_MONOCHROME);
				this.MaxMonochromeDPI = (lxelMax != null) ? int.Parse(lxelMax.Value) : this.MaxMonochromeDPI;
			}

			// Quality has no Monochrome child, just as there is no monochrome quality field.
			lxelSetting = pXel.Element(KEY_COMPRESSION_QUALITY);
			if(lxelSetting != null)
			{
				System.Xml.Linq.XElement lxelQuality = lxelSetting.Element(KEY_FULLCOLOR);
				this.QualityFullColor = (lxelQuality != null) ? (ImageQualityLevel)int.Parse(lxelQuality.Value) : this.QualityFullColor;
				
				lxelQuality = lxelSetting.Element(KEY_8BITCOLOR);
				this.Quality8BitColor = (lxelQuality != null) ? (ImageQualityLevel)int.Parse(lxelQuality.Value) : this.Quality8BitColor;
				
				lxelQuality = lxelSetting.Element(KEY_GRAYSCALE);
				this.QualityGrayscale = (lxelQuality != null) ? (ImageQualityLevel)int.Parse(lxelQuality.Value) : this.QualityGrayscale;
			}

			// The remaining switches are single top-level elements rather than grouped children.
			// Each keeps its current value when its element is missing.
			lxelSetting = pXel.Element(KEY_AUTOREDUCE_BITDDEPTH);
			AutoReduceBitDepth = (lxelSetting != null) ? bool.Parse(lxelSetting.Value) : this.AutoReduceBitDepth;

			lxelSetting = pXel.Element(KEY_REMOVE_ICCPROFILES);
			RemoveICCProfiles = (lxelSetting != null) ? bool.Parse(lxelSetting.Value) : this.RemoveICCProfiles;

			lxelSetting = pXel.Element(KEY_COMBINE_INDEXED_COLORSPACES);
			CombineIndexedColorspaces = (lxelSetting != null) ? bool.Parse(lxelSetting.Value) : this.CombineIndexedColorspaces;

			lxelSetting = pXel.Element(KEY_DROP_EMBEDDED_FONTS);
			FontsDropEmbedded = (lxelSetting != null) ? bool.Parse(lxelSetting.Value) : this.FontsDropEmbedded;

			lxelSetting = pXel.Element(KEY_CONSOLIDATE_FONTS);
			FontsConsolidate = (lxelSetting != null) ? bool.Parse(lxelSetting.Value) : this.FontsConsolidate;

			lxelSetting = pXel.Element(KEY_DROP_METADATA);
			DropMetaData = (lxelSetting != null) ? bool.Parse(lxelSetting.Value) : this.DropMetaData;

			lxelSetting = pXel.Element(KEY_DROP_THUMBNAILS);
			DropEmbeddedThumbnails = (lxelSetting != null) ? bool.Parse(lxelSetting.Value) : this.DropEmbeddedThumbnails;

			lxelSetting = pXel.Element(KEY_DROP_PRIVATEDATA);
			DropPrivateData = (lxelSetting != null) ? bool.Parse(lxelSetting.Value) : this.DropPrivateData;

			lxelSetting = pXel.Element(KEY_DROP_UNUSED_RESOURCES);
			DropUnusedResources = (lxelSetting != null) ? bool.Parse(lxelSetting.Value) : this.DropUnusedResources;

			lxelSetting = pXel.Element(KEY_COMPRESS_STREAMS);
			CompressAllStreams = (lxelSetting != null) ? bool.Parse(lxelSetting.Value) : this.CompressAllStreams;

			lxelSetting = pXel.Element(KEY_DROP_FREE_XREFS);
			DropFreeXRefs = (lxelSetting != null) ? bool.Parse(lxelSetting.Value) : this.DropFreeXRefs;

			lxelSetting = pXel.Element(KEY_CROP_TO_CROPBOX);
			CropToCropBox = (lxelSetting != null) ? bool.Parse(lxelSetting.Value) : this.CropToCropBox;

			lxelSetting = pXel.Element(KEY_DEREFERENCE_NUMBER_XREFS);
			DereferenceNumbers = (lxelSetting != null) ? bool.Parse(lxelSetting.Value) : this.DereferenceNumbers;
		}
		/// <summary>
		/// Writes each setting as an element at the writer's current position: Name first, then the
		/// five grouped blocks, then the single switches. The caller is expected to wrap them in an
		/// enclosing element, and that element is what LoadUserSettings later receives as pXel.
		/// Enums are written as integers and bools as "True" or "False". Any exception is passed to
		/// Report.Err and not rethrown, so the writer may be left holding a partial block.
		/// </summary>
		public void SaveUserSettings(System.Xml.XmlWriter pXmlTextWriter)
		{
			try
			{
				pXmlTextWriter.WriteElementString(KEY_NAME, this.Name);
				
				// Each group opens with WriteStartElement and must close with its WriteEndElement
				// before the next group starts, or later elements would nest inside it.
				pXmlTextWriter.WriteStartElement(KEY_COLORDEPTH);
				pXmlTextWriter.WriteElementString(KEY_FULLCOLOR,((int)this.ColorDepthFullColor).ToString());
				pXmlTextWriter.WriteElementString(KEY_8BITCOLOR,((int)this.ColorDepth8BitColor).ToString());
				pXmlTextWriter.WriteElementString(KEY_GRAYSCALE,((int)this.ColorDepthGrayscale).ToString());
				pXmlTextWriter.WriteEndElement();
			
				pXmlTextWriter.WriteStartElement(KEY_CONVERT_FLAGS);
				pXmlTextWriter.WriteElementString(KEY_FULLCOLOR,this.ConvertFullColorFlag.ToString());
				pXmlTextWriter.WriteElementString(KEY_8BITCOLOR,this.Convert8BitColorFlag.ToString());
				pXmlTextWriter.WriteElementString(KEY_GRAYSCALE,this.ConvertGrayscaleFlag.ToString());
				pXmlTextWriter.WriteElementString(KEY_MONOCHROME,this.ConvertMonochromeFlag.ToString());
				pXmlTextWriter.WriteEndElement();
			
				pXmlTextWriter.WriteStartElement(KEY_CONVERT_FORMAT);
				pXmlTextWriter.WriteElementString(KEY_FULLCOLOR,((int)this.ConvertFullColor).ToString());
				pXmlTextWriter.WriteElementString(KEY_8BITCOLOR,((int)this.Convert8BitColor).ToString());
				pXmlTextWriter.WriteElementString(KEY_GRAYSCALE,((int)this.ConvertGrayscale).ToString());
				pXmlTextWriter.WriteElementString(KEY_MONOCHROME,((int)this.ConvertMonochrome).ToString());
				pXmlTextWriter.WriteEndElement();
			
				pXmlTextWriter.WriteStartElement(KEY_MAX_DPI);
				pXmlTextWriter.WriteElementString(KEY_FULLCOLOR,this.MaxFullColorDPI.ToString());
				pXmlTextWriter.WriteElementString(KEY_8BITCOLOR,this.Max8BitColorDPI.ToString());
				pXmlTextWriter.WriteElementString(KEY_GRAYSCALE,this.MaxGrayscaleDPI.ToString());
				pXmlTextWriter.WriteElementString(KEY_MONOCHROME,this.MaxMonochromeDPI.ToString());
				pXmlTextWriter.WriteEndElement();
			
				pXmlTextWriter.WriteStartElement(KEY_COMPRESSION_QUALITY);
				pXmlTextWriter.WriteElementString(KEY_FULLCOLOR,((int)this.QualityFullColor).ToString());
				pXmlTextWriter.WriteElementString(KEY_8BITCOLOR,((int)this.Quality8BitColor).ToString());
				pXmlTextWriter.WriteElementString(KEY_GRAYSCALE,((int)this.QualityGrayscale).ToString());
				pXmlTextWriter.WriteEndElement();

				// Element names here must match the keys read in LoadUserSettings. A key read
				// there but never written here would always fall back to the current value.
				pXmlTextWriter.WriteElementString(KEY_AUTOREDUCE_BITDDEPTH, this.AutoReduceBitDepth.ToString());
				pXmlTextWriter.WriteElementString(KEY_REMOVE_ICCPROFILES, this.RemoveICCProfiles.ToString());
				pXmlTextWriter.WriteElementString(KEY_COMBINE_INDEXED_COLORSPACES, this.CombineIndexedColorspaces.ToString());
				pXmlTextWriter.WriteElementString(KEY_DROP_EMBEDDED_FONTS, this.FontsDropEmbedded.ToString());
				pXmlTextWriter.WriteElementString(KEY_CONSOLIDATE_FONTS, this.FontsConsolidate.ToString());
				pXmlTextWriter.WriteElementString(KEY_DROP_METADATA, this.DropMetaData.ToString());
				pXmlTextWriter.WriteElementString(KEY_DROP_THUMBNAILS, this.DropEmbeddedThumbnails.ToString());
				pXmlTextWriter.WriteElementString(KEY_DROP_PRIVATEDATA, this.DropPrivateData.ToString());
				pXmlTextWriter.WriteElementString(KEY_DROP_UNUSED_RESOURCES, this.DropUnusedResources.ToString());
				pXmlTextWriter.WriteElementString(KEY_COMPRESS_STREAMS, this.CompressAllStreams.ToString());
				pXmlTextWriter.WriteElementString(KEY_DROP_FREE_XREFS, this.DropFreeXRefs.ToString());
				pXmlTextWriter.WriteElementString(KEY_CROP_TO_CROPBOX, this.CropToCropBox.ToString());
				pXmlTextWriter.WriteElementString(KEY_DEREFERENCE_NUMBER_XREFS, this.DereferenceNumbers.ToString());
			}
			catch(System.Exception lexc)
			{
				DradeZa.Util.PDFUtil.Report.Err(lexc);
			}
		}
		/// <summary>
		/// Retrieve the preset options based on index values
		/// </summary>
		/// <param name="pPresetIndex"></param>
		/// <returns></returns>
		public static ReduceFileSizeOptions GetPreset(int pPresetIndex)
		{
			if(pPresetIndex >= 0 && pPresetIndex < 5)
				return m_oPresetOptions[pPresetIndex].Clone();

			return new ReduceFileSizeOptions();
		}
		/// <summary>
		/// Builds the five presets, each starting from constructor defaults and then overriding
		/// fields. FontsConsolidate is never set here, so every preset keeps its default of true.
		/// Going from index 0 to 4, the DPI caps shrink from 600 to 144 and the formats move from
		/// PNG toward JPEG, JPEG2000 and JBIG2.
		/// </summary>
		private static ReduceFileSizeOptions[] InitializePresets()
		{
			ReduceFileSizeOptions[] loOptions = new ReduceFileSizeOptions[5];

			// Preset 0 keeps images PNG at up to 600 DPI with High quality, stores monochrome as
			// MonochromeTiff, and leaves CropToCropBox and RemoveICCProfiles off, unlike every
			// later preset.
			ReduceFileSizeOptions loOption = new ReduceFileSizeOptions();
			loOption.CompressAllStreams = true;
			loOption.AutoReduceBitDepth = true;
			loOption.CombineIndexedColorspaces = true;
			loOption.DereferenceNumbers = true;
			loOption.DropFreeXRefs = true;
			loOption.DropUnusedResources = true;
			loOption.FontsDropEmbedded = true;

			//Metadata
			loOption.DropMetaData = true;
			loOption.DropEmbeddedThumbnails = true;
			loOption.DropPrivateData = true;

			//Image Conversion...
			loOption.CropToCropBox = false;
			loOption.RemoveICCProfiles = false;
			loOption.ConvertFullColorFlag = true;
			loOption.ConvertFullColor = ReduceImageFormat.PNG;
			loOption.ColorDepthFullColor = ReduceColorDepthEnum.NoChange;
			loOption.MaxFullColorDPI = 600;
			loOption.QualityFullColor = ImageQualityLevel.High;

			loOption.Convert8BitColorFlag = true;
			loOption.Convert8BitColor = ReduceImageFormat.PNG;
			loOption.ColorDepth8BitColor = ReduceColorDepthEnum.NoChange;
			loOption.Max8BitColorDPI = 600;
			loOption.Quality8BitColor = ImageQualityLevel.High;

			loOption.ConvertGrayscaleFlag = true;
			loOption.ConvertGrayscale = ReduceImageFormat.PNG;
			loOption.ColorDepthGrayscale = ReduceColorDepthEnum.NoChange;
			loOption.MaxGrayscaleDPI = 600;
			loOption.QualityGrayscale = ImageQualityLevel.High;

			// Monochrome quality isn't set because there is no monochrome quality field.
			// GetQuality returns None for that class anyway.
			loOption.ConvertMonochromeFlag = true;
			loOption.ConvertMonochrome = ReduceImageFormat.MonochromeTiff;
			loOption.MaxMonochromeDPI = 600;

			loOptions[0] = loOption;

			//Medquality
			loOption = new ReduceFileSizeOptions();
			loOption.CompressAllStreams = true;
			loOption.AutoReduceBitDepth = true;
			loOption.CombineIndexedColorspaces = true;
			loOption.DereferenceNumbers = true;
			loOption.DropFreeXRefs = true;
			loOption.DropUnusedResources = true;
			loOption.RemoveICCProfiles = true;

			//Font Options
			loOption.FontsDropEmbedded = true;

			//Metadata
			loOption.DropMetaData = true;
			loOption.DropEmbeddedThumbnails = true;
			loOption.DropPrivateData = true;

			//Image Conversion...
			loOption.CropToCropBox = true;
			loOption.ConvertFullColorFlag = true;
			loOption.ConvertFullColor = ReduceImageFormat.JPEG;
			loOption.ColorDepthFullColor = ReduceColorDepthEnum.NoChange;
			loOption.MaxFullColorDPI = 300;
			loOption.QualityFullColor = ImageQualityLevel.Medium;

			loOption.Convert8BitColorFlag = true;
			loOption.Convert8BitColor = ReduceImageFormat.JPEG;
			loOption.ColorDepth8BitColor = ReduceColorDepthEnum.NoChange;
			loOption.Max8BitColorDPI = 300;
			loOption.Quality8BitColor = ImageQualityLevel.Medium;

			loOption.ConvertGrayscaleFlag = true;
			loOption.ConvertGrayscale = ReduceImageFormat.JPEG;
			loOption.ColorDepthGrayscale = ReduceColorDepthEnum.NoChange;
			loOption.MaxGrayscaleDPI = 300;
			loOption.QualityGrayscale = ImageQualityLevel.Medium;

			loOption.ConvertMonochromeFlag = true;
			loOption.ConvertMonochrome = ReduceImageFormat.JBIG2;
			loOption.MaxMonochromeDPI = 300;

			loOptions[1] = loOption;

			// Preset 2 keeps preset 1's formats and quality but lowers the color caps to 150 DPI,
			// while monochrome stays at 300.
			loOption = new ReduceFileSizeOptions();
			loOption.CompressAllStreams = true;
			loOption.AutoReduceBitDepth = true;
			loOption.CombineIndexedColorspaces = true;
			loOption.DereferenceNumbers = true;
			loOption.DropFreeXRefs = true;
			loOption.DropUnusedResources = true;
			loOption.CropToCropBox = true;
			loOption.DropMetaData = true;
			loOption.DropPrivateData = true;

			//Font Options
			loOption.FontsDropEmbedded = true;

			loOption.DropEmbeddedThumbnails = true;
			loOption.RemoveICCProfiles = true;
			loOption.ConvertFullColorFlag = true;
			loOption.ConvertFullColor = ReduceImageFormat.JPEG;
			loOption.ColorDepthFullColor = ReduceColorDepthEnum.NoChange;
			loOption.MaxFullColorDPI = 150;
			loOption.QualityFullColor = ImageQualityLevel.Medium;
			
			loOption.Convert8BitColorFlag = true;
			loOption.Convert8BitColor = ReduceImageFormat.JPEG;
			loOption.ColorDepth8BitColor = ReduceColorDepthEnum.NoChange;
			loOption.Max8BitColorDPI = 150;
			loOption.Quality8BitColor = ImageQualityLevel.Medium;

			loOption.ConvertGrayscaleFlag = true;
			loOption.ConvertGrayscale = ReduceImageFormat.JPEG;
			loOption.ColorDepthGrayscale = ReduceColorDepthEnum.NoChange;
			loOption.MaxGrayscaleDPI = 150;
			loOption.QualityGrayscale = ImageQualityLevel.Medium;
			
			loOption.ConvertMonochromeFlag = true;
			loOption.ConvertMonochrome = ReduceImageFormat.JBIG2;
			loOption.MaxMonochromeDPI = 300;

			loOptions[2] = loOption;

			// Preset 3 switches full and indexed color to JPEG2000 at 150 DPI, and also reduces
			// grayscale to Monochrome depth, stored as MonochromeTiff.
			loOption = new ReduceFileSizeOptions();
			loOption.CompressAllStreams = true;
			loOption.AutoReduceBitDepth = true;
			loOption.CombineIndexedColorspaces = true;
			loOption.DereferenceNumbers = true;
			loOption.DropFreeXRefs = true;
			loOption.DropUnusedResources = true;
			loOption.CropToCropBox = true;
			loOption.DropMetaData = true;
			loOption.DropPrivateData = true;

			//Font Options
			loOption.FontsDropEmbedded = true;

			loOption.DropEmbeddedThumbnails = true;
			loOption.RemoveICCProfiles = true;
			loOption.ConvertFullColorFlag = true;
			loOption.ConvertFullColor = ReduceImageFormat.JPEG2000;
			loOption.ColorDepthFullColor = ReduceColorDepthEnum.NoChange;
			loOption.MaxFullColorDPI = 150;
			loOption.QualityFullColor = ImageQualityLevel.Medium;

			loOption.Convert8BitColorFlag = true;
			loOption.Convert8BitColor = ReduceImageFormat.JPEG2000;
			loOption.ColorDepth8BitColor = ReduceColorDepthEnum.NoChange;
			loOption.Max8BitColorDPI = 150;
			loOption.Quality8BitColor = ImageQualityLevel.Medium;

			loOption.ConvertGrayscaleFlag = true;
			// Grayscale images here get both a Monochrome target depth and a monochrome output
			// format, so the chosen depth and format agree.
			loOption.ConvertGrayscale = ReduceImageFormat.MonochromeTiff;
			loOption.ColorDepthGrayscale = ReduceColorDepthEnum.Monochrome;
			loOption.MaxGrayscaleDPI = 150;
			loOption.QualityGrayscale = ImageQualityLevel.Medium;
			
			loOption.ConvertMonochromeFlag = true;
			loOption.ConvertMonochrome = ReduceImageFormat.JBIG2;
			loOption.MaxMonochromeDPI = 150;
			
			loOptions[3] = loOption;

			// Preset 4 has the lowest caps, 144 DPI for every class, and Low quality for full and
			// indexed color. Grayscale is reduced to Monochrome and stored as JBIG2.
			loOption = new ReduceFileSizeOptions();
			loOption.CompressAllStreams = true;
			loOption.AutoReduceBitDepth = true;
			loOption.CombineIndexedColorspaces = true;
			loOption.DereferenceNumbers = true;
			loOption.DropFreeXRefs = true;
			loOption.DropUnusedResources = true;
			loOption.CropToCropBox = true;
			loOption.DropMetaData = true;
			loOption.DropPrivateData = true;

			//Font Options
			loOption.FontsDropEmbedded = true;

			loOption.DropEmbeddedThumbnails = true;
			loOption.RemoveICCProfiles = true;
			loOption.ConvertFullColorFlag = true;
			loOption.ConvertFullColor = ReduceImageFormat.JPEG2000;
			loOption.ColorDepthFullColor = ReduceColorDepthEnum.NoChange;
			loOption.MaxFullColorDPI = 144;
			loOption.QualityFullColor = ImageQualityLevel.Low;

			loOption.Convert8BitColorFlag = true;
			loOption.Convert8BitColor = ReduceImageFormat.JPEG2000;
			loOption.ColorDepth8BitColor = ReduceColorDepthEnum.NoChange;
			loOption.Max8BitColorDPI = 144;
			loOption.Quality8BitColor = ImageQualityLevel.Low;

			loOption.ConvertGrayscaleFlag = true;
			loOption.ConvertGrayscale = ReduceImageFormat.JBIG2;
			loOption.ColorDepthGrayscale = ReduceColorDepthEnum.Monochrome;
			loOption.MaxGrayscaleDPI = 144;
			// Grayscale quality is High even though the color classes drop to Low.
			loOption.QualityGrayscale = ImageQualityLevel.High;
			
			loOption.ConvertMonochromeFlag = true;
			loOption.ConvertMonochrome = ReduceImageFormat.JBIG2;
			loOption.MaxMonochromeDPI = 144;

			loOptions[4] = loOption;

			return loOptions;
		}

		/// <summary>
		/// These XML element names are shared by LoadUserSettings and SaveUserSettings. Renaming
		/// one stops previously saved settings from loading that value, which then keeps its
		/// current value.
		/// </summary>
		private static string KEY_NAME = "Name";

		private static string KEY_COLORDEPTH = "Colordepth";

		private static string KEY_CONVERT_FLAGS = "ConvertFlags";
		private static string KEY_CONVERT_FORMAT = "ConvertFormat";
		private static string KEY_MAX_DPI = "MaxDPI";
		private static string KEY_COMPRESSION_QUALITY = "CompressionQuality";

		private static string KEY_MONOCHROME = "Monochrome";
		private static string KEY_GRAYSCALE = "Grayscale";
		/// <summary>
		/// The 8-bit color settings are stored under the element name "IndexedColor" in every
		/// group.
		/// </summary>
		private static string KEY_8BITCOLOR = "IndexedColor";
		private static string KEY_FULLCOLOR = "FullColor";

		private static string KEY_AUTOREDUCE_BITDDEPTH = "AutoreduceBitDepth";
		private static string KEY_REMOVE_ICCPROFILES = "RemoveICCProfiles";
		private static string KEY_COMBINE_INDEXED_COLORSPACES = "CombineIndexedColorspaces";
		private static string KEY_DROP_EMBEDDED_FONTS = "DropEmbeddedFonts";
		private static string KEY_CONSOLIDATE_FONTS = "ConsolidateFonts";
		private static string KEY_DROP_METADATA = "DropMetadata";
		private static string KEY_DROP_THUMBNAILS = "DropThumbnails";
		private static string KEY_DROP_PRIVATEDATA = "DropPrivateData";
		private static string KEY_DROP_UNUSED_RESOURCES = "DropUnusedResources";
		private static string KEY_COMPRESS_STREAMS = "CompressStreams";
		private static string KEY_DROP_FREE_XREFS = "DropFreeXRefs";
		private static string KEY_CROP_TO_CROPBOX = "CropToCropbox";
		private static string KEY_DEREFERENCE_NUMBER_XREFS = "DereferenceNumberXRefs";

		//Default presets
		private static ReduceFileSizeOptions[] m_oPresetOptions =  InitializePresets();
	}
}
