/*
 * Hatching fill pattern, read after APRCFillPattern.Read has taken the type code. Read fills the
 * content block and NextPatternIndex, then LineCount entries of HatchingData, each holding two 2D
 * points, an angle and a style index.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
	#region Using directives
	using System;
	using System.Collections.Generic;

	using Mirilix.Core.NORTEVEX.PRC.Types;
	#endregion

	/// <summary>
	/// Defines the PRCHatchingPattern.
	/// </summary>
	internal class PRCHatchingPattern : APRCFillPattern
	{
		#region Properties

		public uint LineCount
		{
			get;
			private set;
		}

		public HatchingData[] Lines
		{
			get;
			private set;
		}
		#endregion

		#region Structs

		/// <summary>
		/// One hatch line in stream layout: start X and Y, end X and Y, angle, then a one-based
		/// style index that is kept here zero-based, so a stored 0 gives -1.
		/// </summary>
		public struct HatchingData
		{
			public BBVector2 StartPoint;
			public BBVector2 EndPoint;
			public Double Angle;
			public Int32 StyleIndex;
		}
		#endregion

		#region Constructor
		public PRCHatchingPattern()
			: base(724u)
		{
			this.LineCount = 0u;
			this.Lines = null;
		}
		#endregion

		#region Methods
		internal static PRCHatchingPattern Read(PRCReader prcReader)
		{
			PRCHatchingPattern pattern = new PRCHatchingPattern();
			pattern.ContentPRCBase = PRCContentPRCBase.Read(prcReader, pattern.IsReferenceable, pattern);
			pattern.NextPatternIndex = prcReader.ReadUnsignedInteger() - 1;
			pattern.LineCount = prcReader.ReadUnsignedInteger();
			List<HatchingData> lines = new List<HatchingData>();
			// When LineCount is zero the loop is skipped, and Lines becomes an empty array, not
			// null.
			for (uint i = 0u; i < pattern.LineCount; ++i)
			{
				HatchingData line = new HatchingData();
				line.StartPoint.X = prcReader.ReadDouble();
				line.StartPoint.Y = prcReader.ReadDouble();
				line.EndPoint.X = prcReader.ReadDouble();
				line.EndPoint.Y = prcReader.ReadDouble();
				line.Angle = prcReader.ReadDouble();
				line.StyleIndex = prcReader.ReadInteger() - 1;
				lines.Add(line);
			}
			pattern.Lines = lines.ToArray();

			return pattern;
		}
		#endregion
	}
}
