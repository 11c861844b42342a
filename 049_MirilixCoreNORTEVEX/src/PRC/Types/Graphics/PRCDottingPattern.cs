/*
 * Dotting fill pattern, produced by APRCFillPattern.Read after that method has consumed the type
 * code, so Read here starts at the content block. It fills the shared NextPatternIndex, then its
 * own spacing, odd-row flag and colour index.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
#region Using directives
    using System;
#endregion

    /// <summary>
	/// Defines the PRCDottingPattern.
	/// </summary>
	internal class PRCDottingPattern : APRCFillPattern
	{
		#region Properties
		public double SpacingPitch { get; private set; }

		public Boolean OddRowOffset { get; private set; }

		public int ColorIndex { get; private set; }
		#endregion

		#region Constructor
		public PRCDottingPattern()
			: base(723u)
		{
			this.SpacingPitch = 0.0;
			this.OddRowOffset = false;
			this.ColorIndex = 0;
		}
		#endregion

		#region Methods
		internal static PRCDottingPattern Read(PRCReader prcReader)
		{
			PRCDottingPattern pattern = new PRCDottingPattern();
			pattern.ContentPRCBase = PRCContentPRCBase.Read(prcReader, pattern.IsReferenceable, pattern);
			pattern.NextPatternIndex = prcReader.ReadUnsignedInteger() - 1;
			pattern.SpacingPitch = prcReader.ReadDouble();
			pattern.OddRowOffset = prcReader.ReadBoolean();
			// ColorIndex is signed, so a stored 0 becomes -1 here.
			pattern.ColorIndex = prcReader.ReadInteger() - 1;

			return pattern;
		}
		#endregion
	}
}
