namespace Mirilix.Hydra.LightProgrammaticInterface
{
	/// <summary>
	/// A list of the common paper sizes available.
	/// The PageSize enums used for page lists.
	/// </summary>
	public enum PageSizeEnum
	{
		/// <summary>
		/// 8.5 x 11 inches
		/// </summary>
		Letter = 0,

		/// <summary>
		/// 11 x 17 inches
		/// </summary>
		Tabloid,
		
		/// <summary>
		/// 17 x 11 inches
		/// </summary>
		Ledger,
		
		/// <summary>
		/// 8.5 x 14 inches
		/// </summary>
		Legal,
		
		/// <summary>
		/// 7.25 x 10.5 inches
		/// </summary>
		Executive,

		/// <summary>
		/// 8.5 x 11 inches
		/// </summary>
		ANSI_A,
		
		/// <summary>
		/// 11 x 17 inches
		/// </summary>
		ANSI_B,
		
		/// <summary>
		/// 17 x 22 inches
		/// </summary>
		ANSI_C,
		
		/// <summary>
		/// 22 x 34 inches
		/// </summary>
		ANSI_D,
		
		/// <summary>
		/// 34 x 44 inches
		/// </summary>
		ANSI_E,
		
		/// <summary>
		/// 24 x 36 inches
		/// </summary>
		ANSI_J4,
		
		/// <summary>
		/// 36 x 48 inches
		/// </summary>
		ANSI_J6,

		/// <summary>
		/// 24 x 36 inches
		/// </summary>
		ARCH_C,
		
		/// <summary>
		/// 30 x 42 inches
		/// </summary>
		ARCH_D,
		
		/// <summary>
		/// 36 x 48 inches
		/// </summary>
		ARCH_E,
		
		/// <summary>
		/// 30 x 42 inches
		/// </summary>
		ARCH_E1,

		/// <summary>
		/// 841 x 1189 milimeters
		/// </summary>
		ISO_A0,
		
		/// <summary>
		/// 594 x 841 milimeters
		/// </summary>
		ISO_A1,
		
		/// <summary>
		/// 420 x 594 milimeters
		/// </summary>
		ISO_A2,
		
		/// <summary>
		/// 297 x 420 milimeters
		/// </summary>
		ISO_A3,
		
		/// <summary>
		/// 210 x 297 milimeters
		/// </summary>
		ISO_A4,

		/// <summary>
		/// 24 x 34 inches
		/// </summary>
		BIND_ANSI_D,

		/// <summary>
		/// 30 x 42 inches
		/// </summary>
		BIND_ARCH_D,

		/// <summary>
		/// 34 x 46 inches
		/// </summary>
		BIND_ANSI_E,

		/// <summary>
		/// 36 x 48 inches
		/// </summary>
		BIND_ARCH_E,

		/// <summary>
		/// 43 x 30 inches
		/// </summary>
		ARCH_E1_H,

		/// <summary>
		/// 841 x 1189 milimeters
		/// </summary>
		ISO_A0_24,

		/// <summary>
		/// 841 x 1189 milimeters
		/// </summary>
		ISO_A0_26,

		/// <summary>
		/// 1030 x 1456 milimeters
		/// </summary>
		ISO_B0,
		
		/// <summary>
		/// 728 x 1030 milimeters
		/// </summary>
		ISO_B1,
		
		/// <summary>
		/// 514 x 728 milimeters
		/// </summary>
		ISO_B2,
		
		/// <summary>
		/// 364 x 514 milimeters
		/// </summary>
		ISO_B3,
		
		/// <summary>
		/// 257 x 364 milimeters
		/// </summary>
		ISO_B4,
		
		/// <summary>
		/// 917 x 1297 milimeters
		/// </summary>
		ISO_C0,
		
		/// <summary>
		/// 648 x 917 milimeters
		/// </summary>
		ISO_C1,
		
		/// <summary>
		/// 458 x 648 milimeters
		/// </summary>
		ISO_C2,
		
		/// <summary>
		/// 324 x 458 milimeters
		/// </summary>
		ISO_C3,
		
		/// <summary>
		/// 229 x 324 milimeters
		/// </summary>
		ISO_C4,

		/// <summary>
		/// 9 x 12 inches
		/// </summary>
		ARCH_A,

		/// <summary>
		/// 12 x 18 inches
		/// </summary>
		ARCH_B,

		/// <summary>
		/// 7.5 x 10 inches
		/// </summary>
		SLIDE,

		/// <summary>
		/// The page size set by the converter's own width and height
		/// </summary>
		PageSizeUserDefined
	}
	
	/// <summary>
	/// The color depth of the output of a task.
	/// </summary>
	public enum BbColorDepth
	{
		/// <summary>
		/// 1-bit colors
		/// </summary>
		mono = 0,
		
		/// <summary>
		/// 2-bit colors, 4 shades of gray.
		/// </summary>
		grey,
		
		/// <summary>
		/// 4-bit colors -- 16 color palette.
		/// </summary>
		color16,
		
		/// <summary>
		/// 8-bit colors -- 256 color palette.
		/// </summary>	  
		color256,
		
		/// <summary>
		/// 24-bit colors -- true color.
		/// </summary>
		bit24
	}

	/// <summary>
	/// The direction the page should be set to.
	/// </summary>
	public enum BbOrientation
	{
		/// <summary>
		/// Portrait orientation - page is vertical.
		/// </summary>
		Portrait = 0,
		
		/// <summary>
		/// Landscape orientation - page is horizontal.
		/// </summary>
		Landscape = 1
	}

	/// <summary>
	/// BbScaleType gives the possible scales when converting.
	/// </summary>
	public enum BbScaleType
	{
		/// <summary>
		/// Scale to the page size.
		/// </summary>
		ScaleToFit = 0,
		
		/// <summary>
		/// Scale to 400% of the original size).
		/// </summary>
		Percent400,
		
		/// <summary>
		/// Scale to 200% of the original size).
		/// </summary>
		Percent200,
		
		/// <summary>
		/// Scale 100%, or original size.
		/// </summary>
		Percent100,
		
		/// <summary>
		/// Scale to 50% of the original size.
		/// </summary>
		Percent50,
		
		/// <summary>
		/// Scale to 25% of the original size.
		/// </summary>
		Percent25,
		
		/// <summary>
		/// Custom scale from the settings.
		/// </summary>
		Custom
	}
	
	/// <summary>
	/// This enumeration is used to report the fate of the task.
	/// </summary>
	public enum RunResultEnum
	{
		/// <summary>
		/// Conversion failed.
		/// </summary>
		UnSpecifiedError=0,
		
		/// <summary>
		/// No error occured.
		/// </summary>
		Success=1
	}
}
