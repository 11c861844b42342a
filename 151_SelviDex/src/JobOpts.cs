using System;
using System.Xml;
using Mirilix.Brewery;

namespace SelviDex
{
	/// <summary>
	/// The Job options.
	/// </summary>
	public class JobOpts : MarshalByRefObject
	{
		#region Private Members
		/// <summary>
		/// Null until one of the Load/FindBest methods succeeds or an object is passed to the
		/// constructor; every property and method other than Load, FindBest and Copy dereferences
		/// it without a check, so they throw NullReferenceException while it is null.
		/// </summary>
		private JobOptions	m_oJobOptions = null;

		/// <summary>
		/// Element name of the wrapper written by Save; the reader passed to SetValues is expected
		/// to be positioned on this element, since the child lookups are relative to it.
		/// </summary>
		internal const string JOB_OPTIONS_KEY = "JobOptions";
		/// <summary>
		/// These element names are shared by SetValues and Save; renaming one breaks reading files
		/// written with the old name, because the missing element is silently skipped.
		/// </summary>
		private const string IMAGE_COMPRESSION_KEY = "ImageComp";
		private const string JPEG_QUALITY_KEY = "JpegQuality";
		private const string IMAGE_RESOLUTION_KEY = "ImageResolution";
		private const string ALIASING_GRAPHICS_KEY = "AliasGraphics";
		private const string ALIASING_TEXT_KEY = "AliasText";
		private const string LINE_MERGE_ON_KEY = "LineMergeOn";
		private const string BLEND_ALPHA_KEY = "BlendAlpha";
		private const string BLEND_MODE_KEY = "BlendMode";
		private const string ORIENT_KEY = "Orient";
		private const string HEIGHT_KEY = "Height";
		private const string WIDTH_KEY = "Width";
		private const string PDF_POST_PROCESS_KEY = "PDFPostProcess";
		private const string PDF_VERSION_KEY = "PDFVersion";
		private const string PDF_PROCESS_MASKS = "PDFProcessMasks";
		private const string PDF_FIX_STRIPED_IMAGE_TRANSPARENCY = "PDFFixStripedImageTransparency";
		private const string PDF_COMBINE_ADJACENT_IMAGES = "PDFCombineAdjacentImages";
		private const string PDF_OPTIMIZE_SOLID_IMAGES = "PDFOptimizeSolidImages";
		private const string PDF_TEXTCLIPPING_REMOVE_KEY = "PDFTextClippingRemove";
		private const string PDF_SIMPLIFY_CLIPPING_PATHS = "PDFSimplifyClippingPaths";

		#endregion

		#region Constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		public JobOpts()
		{
			m_oJobOptions = null;
		}

		/// <summary>
		/// A constructor.
		/// </summary>
		/// <param name="opts">Job options object.</param>
		public JobOpts(JobOptions opts)
		{
			m_oJobOptions = opts;
		}
		#endregion

		#region Internal Properties
		#region JobOptionsObj
		/// <summary>
		/// The job options object associated with this object.
		/// </summary>
		internal JobOptions JobOptionsObj
		{
			get
			{
				return m_oJobOptions;
			}
			set
			{
				m_oJobOptions = value;
			}
		}
		#endregion //JobOptionsObj
		#endregion // Internal Properties

		#region Internal Methods
		#region SetValues
		/// <summary>
		/// To set values based on Xml node.
		/// </summary>
		/// <param name="pXmlNode">The xml node to process.</param>
		/// <returns>true if succeed, false if fail.</returns>
		internal bool SetValues(XmlNode pXmlNode)
		{
			// Each element is optional: a missing element leaves that option at its current value,
			// so a partial file only overrides what it contains. A present but malformed value
			// makes int.Parse, bool.Parse or double.Parse throw, and any options set before it
			// stay applied. Despite the return type, this method only ever returns true or throws.
			XmlNode node = pXmlNode.SelectSingleNode(IMAGE_COMPRESSION_KEY+"/text()");
			if (node != null)
				m_oJobOptions.SetImageCompression(int.Parse(node.Value));

			node = pXmlNode.SelectSingleNode(JPEG_QUALITY_KEY+"/text()");
			if (node != null)
				m_oJobOptions.SetJpegQuality(int.Parse(node.Value));

			node = pXmlNode.SelectSingleNode(IMAGE_RESOLUTION_KEY+"/text()");
			if (node != null)
				m_oJobOptions.SetImageResolution(int.Parse(node.Value));

			node = pXmlNode.SelectSingleNode(ALIASING_GRAPHICS_KEY+"/text()");
			if (node != null)
				m_oJobOptions.SetImageAliasingGraphics(int.Parse(node.Value));

			node = pXmlNode.SelectSingleNode(ALIASING_TEXT_KEY+"/text()");
			if (node != null)
				m_oJobOptions.SetImageAliasingText(int.Parse(node.Value));
			
			node = pXmlNode.SelectSingleNode(LINE_MERGE_ON_KEY+"/text()");
			// bool.Parse accepts "True"/"False" in any case, which matches what bool.ToString
			// writes in Save.
			if (node != null)
				m_oJobOptions.SetLineMergeOn(bool.Parse(node.Value));
			
			node = pXmlNode.SelectSingleNode(BLEND_ALPHA_KEY+"/text()");
			// Doubles are parsed with PushbuttonPub.NFI, the same format Save writes with, so the
			// decimal separator does not depend on the user's locale. Parsing with the current
			// culture here would misread "0.5" on a machine that uses a comma.
			if (node != null)
				m_oJobOptions.SetBlendAlpha(double.Parse(node.Value, PushbuttonPub.NFI));
			
			node = pXmlNode.SelectSingleNode(BLEND_MODE_KEY+"/text()");
			if (node != null)
				m_oJobOptions.SetBlendMode(int.Parse(node.Value));
			
			node = pXmlNode.SelectSingleNode(ORIENT_KEY+"/text()");
			if (node != null)
				m_oJobOptions.SetOrient(int.Parse(node.Value));
			
			node = pXmlNode.SelectSingleNode(HEIGHT_KEY+"/text()");
			if (node != null)
				m_oJobOptions.SetHeight(double.Parse(node.Value, PushbuttonPub.NFI));
			
			node = pXmlNode.SelectSingleNode(WIDTH_KEY+"/text()");
			if (node != null)
				m_oJobOptions.SetWidth(double.Parse(node.Value, PushbuttonPub.NFI));

			node = pXmlNode.SelectSingleNode(PDF_POST_PROCESS_KEY+"/text()");
			if (node != null)
				m_oJobOptions.SetPDFPostProcess(bool.Parse(node.Value));

			node = pXmlNode.SelectSingleNode(PDF_VERSION_KEY+"/text()");
			if (node != null)
				m_oJobOptions.SetPostProcessPDFVersion(int.Parse(node.Value));

			node = pXmlNode.SelectSingleNode(PDF_PROCESS_MASKS + "/text()");
			if (node != null)
				m_oJobOptions.SetPostProcessProcessMasks(bool.Parse(node.Value));

			node = pXmlNode.SelectSingleNode(PDF_FIX_STRIPED_IMAGE_TRANSPARENCY + "/text()");
			if (node != null)
				m_oJobOptions.SetPostProcessFixStripedImageTransparency(bool.Parse(node.Value));

			node = pXmlNode.SelectSingleNode(PDF_COMBINE_ADJACENT_IMAGES + "/text()");
			if (node != null)
				m_oJobOptions.SetPostProcessCombineStripedImages(bool.Parse(node.Value));

			node = pXmlNode.SelectSingleNode(PDF_OPTIMIZE_SOLID_IMAGES + "/text()");
			if (node != null)
				m_oJobOptions.SetPostProcessOptimizeSolidColorImages(bool.Parse(node.Value));

			node = pXmlNode.SelectSingleNode(PDF_TEXTCLIPPING_REMOVE_KEY + "/text()");
			if (node != null)
				m_oJobOptions.SetPostProcessRemoveTextClipping(bool.Parse(node.Value));

			node = pXmlNode.SelectSingleNode(PDF_SIMPLIFY_CLIPPING_PATHS+"/text()");
			if (node != null)
				m_oJobOptions.SetPostProcessSimplifyClippingPaths(bool.Parse(node.Value));

			return true;
		}
		#endregion //SetValues

		#region Save
		/// <summary>
		/// Save the object's value to given XML stream.
		/// </summary>
		/// <param name="pXW">The XML stream to save result.</param>
		/// <returns> true if successfully save the object.</returns>
		internal bool	Save(XmlTextWriter pXW)
		{
			// The write order here does not have to match SetValues, which looks each element up
			// by name; integers and booleans use the default ToString, while the three doubles use
			// PushbuttonPub.NFI so they round-trip through SetValues.
			pXW.WriteStartElement(JOB_OPTIONS_KEY);
			pXW.WriteElementString(IMAGE_COMPRESSION_KEY,	m_oJobOptions.GetImageCompression().ToString());
			pXW.WriteElementString(JPEG_QUALITY_KEY, m_oJobOptions.GetJpegQuality().ToString());
			pXW.WriteElementString(IMAGE_RESOLUTION_KEY, m_oJobOptions.GetImageResolution().ToString());
			pXW.WriteElementString(ALIASING_GRAPHICS_KEY, m_oJobOptions.GetImageAliasingGraphics().ToString());
			pXW.WriteElementString(ALIASING_TEXT_KEY, m_oJobOptions.GetImageAliasingText().ToString());
			pXW.WriteElementString(LINE_MERGE_ON_KEY, m_oJobOptions.GetLineMergeOn().ToString());
			pXW.WriteElementString(BLEND_ALPHA_KEY, m_oJobOptions.GetBlendAlpha().ToString(PushbuttonPub.NFI));
			pXW.WriteElementString(BLEND_MODE_KEY, m_oJobOptions.GetBlendMode().ToString());
			pXW.WriteElementString(ORIENT_KEY, m_oJobOptions.GetOrient().ToString());
			pXW.WriteElementString(HEIGHT_KEY, m_oJobOptions.GetHeight().ToString(PushbuttonPub.NFI));
			pXW.WriteElementString(WIDTH_KEY, m_oJobOptions.GetWidth().ToString(PushbuttonPub.NFI));
			pXW.WriteElementString(PDF_POST_PROCESS_KEY, m_oJobOptions.GetPDFPostProcess().ToString());
			pXW.WriteElementString(PDF_VERSION_KEY, m_oJobOptions.GetPostProcessPDFVersion().ToString());
			pXW.WriteElementString(PDF_PROCESS_MASKS, m_oJobOptions.GetPostProcessProcessMasks().ToString());
			pXW.WriteElementString(PDF_FIX_STRIPED_IMAGE_TRANSPARENCY, m_oJobOptions.GetPostProcessFixStripedImageTransparency().ToString());
			pXW.WriteElementString(PDF_COMBINE_ADJACENT_IMAGES, m_oJobOptions.GetPostProcessCombineStripedImages().ToString());
			pXW.WriteElementString(PDF_OPTIMIZE_SOLID_IMAGES, m_oJobOptions.GetPostProcessOptimizeSolidColorImages().ToString());
			pXW.WriteElementString(PDF_TEXTCLIPPING_REMOVE_KEY, m_oJobOptions.GetPostProcessRemoveTextClipping().ToString());
			pXW.WriteElementString(PDF_SIMPLIFY_CLIPPING_PATHS, m_oJobOptions.GetPostProcessSimplifyClippingPaths().ToString());
			pXW.WriteEndElement();
			// Always returns true; writer failures surface as exceptions instead.
			return true;
		}
		#endregion //Save
		#endregion // Internal Methods
		#region Private Methods

		#region	GetBreweryStaticFunctions
		/// <summary>
		/// A new helper is created on every call, so the Load and FindBest methods share no state
		/// through it.
		/// </summary>
		private static BrewStaticFunctions GetBreweryStaticFunctions()
		{
			return new BrewStaticFunctions();
		}
		#endregion //GetBreweryStaticFunctions

		#endregion //Private Methods

		#region Public Members
		/// <summary>
		/// Load job options xml file.
		/// </summary>
		/// <param name="pFullPathFileName">Full path file name of the job options file.</param>
		/// <returns>true if succeed, false if fail.</returns>
		public bool Load(string pFullPathFileName)
		{
			BrewStaticFunctions funcs = GetBreweryStaticFunctions();
			// The current options are replaced even when loading fails, so after a false return
			// the object holds null rather than the previous options.
			m_oJobOptions = funcs.LoadJobOptions(pFullPathFileName);
			return m_oJobOptions != null;
		}

		/// <summary>
		/// Load job options.
		/// </summary>
		/// <param name="pNativeAppName">Application name.</param>
		/// <param name="pJobOptions">Joboption name without extension .xml</param>
		/// <returns></returns>
		public bool Load(string pNativeAppName, string pJobOptions)
		{
			BrewStaticFunctions funcs = GetBreweryStaticFunctions();
			m_oJobOptions = funcs.LoadJobOptions(pNativeAppName, pJobOptions);
			return m_oJobOptions != null;
		}

		/// <summary>
		/// Find the best job options available based on the names
		/// </summary>
		/// <param name="pAppName">Application name.</param>
		/// <returns></returns>
		public bool FindBest(string pAppName)
		{
			BrewStaticFunctions funcs = GetBreweryStaticFunctions();
			// The same name is passed for both arguments of FindBestJobOptions. As with Load, a
			// failed search leaves this object holding null.
			m_oJobOptions = funcs.FindBestJobOptions(pAppName, pAppName);
			return m_oJobOptions != null;
		}

		#region Height
		/// <summary>
		/// Get/Set target PDF file's height.
		/// </summary>
		public double Height
		{
			get
			{
				return m_oJobOptions.GetHeight();
			}
			set
			{
				m_oJobOptions.SetHeight(value);
			}
		}
		#endregion //Height

		#region Width
		/// <summary>
		/// Get/Set target PDF file's width.
		/// </summary>
		public double Width
		{
			get
			{
				return m_oJobOptions.GetWidth();
			}
			set
			{
				m_oJobOptions.SetWidth(value);
			}
		}
		#endregion //Width

		#region Orient
		/// <summary>
		/// Determine whether output files should be generated in portrait or landscape.
		/// </summary>
		public int Orient
		{
			get
			{
				return m_oJobOptions.GetOrient();
			}
			set
			{
				m_oJobOptions.SetOrient(value);
			}
		}
		#endregion //Orient

		#region ImageCompression
		/// <summary>
		/// Value of the image compression.1 for Low Compression, 2 for Medium Compression, 3 for High Compression.
		/// </summary>
		public int ImageCompression
		{
			get
			{
				return m_oJobOptions.GetImageCompression();
			}
			set
			{
				m_oJobOptions.SetImageCompression(value);
			}
		}
		#endregion //ImageCompression

		#region ImageResolution
		/// <summary>
		/// Camera resolution in DPI.
		/// </summary>
		public int ImageResolution
		{
			get
			{
				return m_oJobOptions.GetImageResolution();
			}
			set
			{
				m_oJobOptions.SetImageResolution(value);
			}
		}
		#endregion //ImageResolution

		#region JpegQuality
		/// <summary>
		/// Value of JPEG quality.
		/// </summary>
		public int JpegQuality
		{
			get
			{
				return m_oJobOptions.GetJpegQuality();
			}
			set
			{
				m_oJobOptions.SetJpegQuality(value);
			}
		}
		#endregion //JpegQuality

		#region ImageAliasingText
		/// <summary>
		/// The number of pixels used to oversample text.
		/// </summary>
		public int ImageAliasingText
		{
			get
			{
				return m_oJobOptions.GetImageAliasingText();
			}
			set
			{
				m_oJobOptions.SetImageAliasingText(value);
			}
		}
		#endregion //ImageAliasingText

		#region ImageAliasingGraphics
		/// <summary>
		/// The number of pixels used to oversample images.
		/// </summary>
		public int ImageAliasingGraphics
		{
			get
			{
				return m_oJobOptions.GetImageAliasingGraphics();
			}
			set
			{
				m_oJobOptions.SetImageAliasingGraphics(value);
			}
		}
		#endregion //ImageAliasingGraphics

		#region LineMergeOn
		/// <summary>
		/// Whether the line merge feature is turned on.
		/// </summary>
		public bool LineMergeOn
		{
			get
			{
				return m_oJobOptions.GetLineMergeOn();
			}
			set
			{
				m_oJobOptions.SetLineMergeOn(value);
			}
		}
		#endregion //LineMergeOn

		#region BlendMode
		/// <summary>
		/// Blend mode to use if page transparency is enabled.
		/// </summary>
		public int BlendMode
		{
			get
			{
				return m_oJobOptions.GetBlendMode();
			}
			set
			{
				m_oJobOptions.SetBlendMode(value);
			}
		}
		#endregion //BlendMode

		#region BlendAlpha
		/// <summary>
		/// Blend Alpha value to use if page transparency is enabled.
		/// </summary>
		public double BlendAlpha
		{
			get
			{
				return m_oJobOptions.GetBlendAlpha();
			}
			set
			{
				m_oJobOptions.SetBlendAlpha(value);
			}
		}
		#endregion //BlendAlpha

		#region SetPageTransparentcy
		/// <summary>
		/// To set page transparency based on given blend mode and alpha.
		/// </summary>
		/// <param name="pBlendMode">Blend mode</param>
		/// <param name="pAlpha">Alpha.</param>
		public void SetPageTransparentcy(string pBlendMode, double pAlpha)
		{
			// Takes the blend mode as a string, unlike the BlendMode property, which is an int;
			// the conversion is done by JobOptions.
			m_oJobOptions.SetPageTransparentcy(pBlendMode, pAlpha);
		}
		#endregion // SetPageTransparentcy

		#region PDFPostProcess
		/// <summary>
		/// Whether the post process of the converted PDF is activated.
		/// </summary>
		public bool PDFPostProcess
		{
			get
			{
				return m_oJobOptions.GetPDFPostProcess();
			}
			set
			{
				m_oJobOptions.SetPDFPostProcess(value);
			}
		}
		#endregion //PDFPostProcess

		#region PDFVersion
		/// <summary>
		/// The PDF Version of the converted PDF.
		/// </summary>
		public int PDFVersion
		{
			get
			{
				return m_oJobOptions.GetPostProcessPDFVersion();
			}
			set
			{
				m_oJobOptions.SetPostProcessPDFVersion(value);
			}
		}
		#endregion //PDFVersion

		#region PDFProcessMasks
		/// <summary>
		/// Whether the masks of the converted PDF should be processed.
		/// </summary>
		public bool PDFProcessMasks
		{
			get
			{
				return m_oJobOptions.GetPostProcessProcessMasks();
			}
			set
			{
				m_oJobOptions.SetPostProcessProcessMasks(value);
			}
		}
		#endregion //PDFProcessMasks

		#region PDFFixStripedImageTransparency
		/// <summary>
		/// Whether the striped image transparency of the converted PDF should be fixed.
		/// </summary>
		public bool PDFFixStripedImageTransparency
		{
			get
			{
				return m_oJobOptions.GetPostProcessFixStripedImageTransparency();
			}
			set
			{
				m_oJobOptions.SetPostProcessFixStripedImageTransparency(value);
			}
		}
		#endregion //PDFFixStripedImageTransparency

		#region PDFCombineAdjacentImages
		/// <summary>
		/// Whether adjacent images of the converted PDF should be combined.
		/// </summary>
		public bool PDFCombineAdjacentImages
		{
			get
			{
				return m_oJobOptions.GetPostProcessCombineStripedImages();
			}
			set
			{
				m_oJobOptions.SetPostProcessCombineStripedImages(value);
			}
		}
		#endregion //PDFCombineAdjacentImages

		#region PDFOptimizeSolidColorImages
		/// <summary>
		/// Whether solid color images should be optimized.
		/// </summary>
		public bool PDFOptimizeSolidColorImages
		{
			get
			{
				return m_oJobOptions.GetPostProcessOptimizeSolidColorImages();
			}
			set
			{
				m_oJobOptions.SetPostProcessOptimizeSolidColorImages(value);
			}
		}
		#endregion //PDFOptimizeSolidColorImages

		#region PDFRemoveTextClipping
		/// <summary>
		/// Whether text clipping should be removed.
		/// </summary>
		public bool PDFRemoveTextClipping
		{
			get
			{
				return m_oJobOptions.GetPostProcessRemoveTextClipping();
			}
			set
			{
				m_oJobOptions.SetPostProcessRemoveTextClipping(value);
			}
		}
		#endregion //PDFRemoveTextClipping

		#region PDFSimplifyClippingPaths
		/// <summary>
		/// Whether clipping paths should be simplified.
		/// </summary>
		public bool PDFSimplifyClippingPaths
		{
			get
			{
				return m_oJobOptions.GetPostProcessSimplifyClippingPaths();
			}
			set
			{
				m_oJobOptions.SetPostProcessSimplifyClippingPaths(value);
			}
		}
		#endregion //PDFSimplifyClippingPaths

		#region Reload
		/// <summary>
		/// Reload the job option.
		/// </summary>
		public void  Reload()
		{
			// Delegates to the wrapped object; this wrapper holds no state of its own to refresh.
			m_oJobOptions.Reload();
		}
		#endregion //Reload

		#region Save
		/// <summary>
		/// To save the job option as an xml file under users directory.
		/// </summary>
		/// <returns>true if succeed, false if fail.</returns>
		public bool Save()
		{
			return m_oJobOptions.Save();
		}
		#endregion //Save

		#region ToString
		/// <summary>
		/// Return all job options key value pairs in xml format.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return	m_oJobOptions.ToString();
		}
		#endregion //ToString

		#region Copy
		/// <summary>
		/// Perform a deep copy of this JobOptions object. 
		/// </summary>
		/// <returns>A deep copy of this object.</returns>
		public JobOpts Copy()
		{
			JobOpts jobOpts = new JobOpts();
			// Only the wrapped options are copied, through DoCopy, so later changes to the copy do
			// not show up through this object's m_oJobOptions reference. Throws if this object has
			// no options loaded.
			jobOpts.m_oJobOptions = m_oJobOptions.DoCopy();
			return jobOpts;
		}
		#endregion //Copy

		#endregion //Public Members
	}
}
