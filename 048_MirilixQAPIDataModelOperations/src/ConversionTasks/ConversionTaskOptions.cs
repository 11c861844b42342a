using System;
using System.Text;
using System.Web.Script.Serialization;

namespace Mirilix.Q.API.DataModel.Operations.ConversionTasks
{
    #region Conversion Options
	/// <summary>
	/// QLib task options for DWG2PDF conversions
	/// </summary>
	public class Dwg2PdfOptions : Base.OperationOptions
	{
		public Dwg2PdfOptions()
			: base()
		{
			
		}

		/// <summary>
		/// DWG to PDF sends no parameters, so the body stays empty.
		/// </summary>
		public override string ToParamString()
		{
			return String.Empty;
		}
	}
	
    /// <summary>
	/// Ps2Pdf options object.  If set, you must set all of the fields to their desired values, as defaults are not applied at this level
	/// </summary>
    public class Ps2PdfOptions : Base.OperationOptions
    {
        #region Properties

        private int _imageResolution;
        /// <summary>
        /// The image density to be used in the PDF
        /// </summary>
        public int ImageResolution
        {
            get { return _imageResolution; }
            set { _imageResolution = value; }
        }
        
        private RotationEnum _rotation;
        /// <summary>
        /// Rotation for the Pdf.  Applies to all pages.  Use
        /// <see cref="Mirilix.DataModel.Ps2PdfRotation">Rotation Options</see> for possible values
        /// </summary>
        public RotationEnum Rotation
        {
            get { return _rotation; }
            set { _rotation = value; }
        }
        
        private CompressionEnum _imageCompression;
        /// <summary>
        /// The JPEG Quality level of the PDF.  Params are taken from 
        /// <see cref="Mirilix.DataModel.Ps2PdfQualityLevel">Quality Level</see>
        /// </summary>
        public CompressionEnum ImageCompression
        {
            get { return _imageCompression; }
            set { _imageCompression = value; }
        }
        
        private BlendModeEnum _blendMode;
        /// <summary>
        /// The Blend Mode of the PDF. Taken from <see cref="Mirilix.DataModel.Ps2PdfBlendMode">Blend modes</see>
        /// </summary>
        public BlendModeEnum BlendMode
        {
            get { return _blendMode; }
            set { _blendMode = value; }
        }
        
        private int _blendAlpha;
        /// <summary>
        /// The tranparency of the PDF as a percentage represented by an integer.  Valid params are 0-100. 
        /// If <see cref="Mirilix.DataModel.Ps2PdfOptions.BlendMode">BlendMode</see> 
        /// is set to none, this must be 100.
        /// </summary>
        public int BlendAlpha
        {
            get { return _blendAlpha; }
            set { _blendAlpha = value; }
        }
        
        private bool _lineMergeOn;
        /// <summary>
        /// Whether or not Microsoft Office lines should be joined or not
        /// </summary>
        public bool LineMergeOn
        {
            get { return _lineMergeOn; }
            set { _lineMergeOn = value; }
        }
        #endregion

        /// <summary>
        /// Constructor where the default values are set.
        /// </summary>
        public Ps2PdfOptions()
            : base()
        {
            // These defaults are used whenever a caller does not set a field after construction.
            this.ImageResolution = 300;
            this.Rotation = RotationEnum.Auto;
            this.ImageCompression = CompressionEnum.Flate;
            this.BlendMode = BlendModeEnum.Darken;
            // Kept at 100 by default, the range's upper end of 0 to 100.
            this.BlendAlpha = 100;
            this.LineMergeOn = false;
        }

        /// <summary>
        /// Generates the paramater string that is sent to the server.
        /// </summary>
        /// <returns></returns>
        public override string ToParamString()
        {
            // JavaScriptSerializer writes every public readable property, so TimeoutSeconds from
            // the base class is sent too, and enums go out as numbers.
            StringBuilder sb = new StringBuilder();

            System.Web.Script.Serialization.JavaScriptSerializer ojss = new JavaScriptSerializer();
            // Adding a public property to this class also adds it to the JSON sent to the server.
            sb.Append(ojss.Serialize(this));
           
            return sb.ToString();
        }
    }
	#endregion
}
