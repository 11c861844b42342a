namespace Mirilix.Hydra.LightProgrammaticInterface
{
	/// <summary>
	/// The IStamp describes a stamp to be placed on a PDF page.
	/// </summary>
	public interface IStamp
	{
		/// <summary>
		/// The rotation in degrees to rotate the stamp.
		/// </summary>
		int Rotation
		{
			get;
			set;
		}

		/// <summary>
		/// The filename for the stamp.
		/// </summary>
		string BRXFilename
		{
			get;
			set;
		}

		/// <summary>
		/// The x-coordinate in pixels of the placed stamp.
		/// </summary>
		int X
		{
			get;
			set;
		}

		/// <summary>
		/// The y-coordinate in pixels of the placed stamp.
		/// </summary>
		int Y
		{
			get;
			set;
		}

		/// <summary>
		/// The mode used to blend the stamp into the page.
		/// </summary>
		BlendModeEnum BlendMode
		{
			get;
			set;
		}

		/// <summary>
		/// The opacity percentage of the stamp.
		/// </summary>
		int Opacity
		{
			get;
			set;
		}

		/// <summary>
		/// The number of the PDF page for the stamp to be overlain.
		/// </summary>
		int Page
		{
			get;
			set;
		}

		/// <summary>
		/// The origin in the PDF page to start the stamp at.
		/// </summary>
		OriginEnum PageOrigin
		{
			get;
			set;
		}

		/// <summary>
		/// The origin in the stamp to start the stamp at.
		/// </summary>
		OriginEnum StampOrigin
		{
			get;
			set;
		}
	}
}
