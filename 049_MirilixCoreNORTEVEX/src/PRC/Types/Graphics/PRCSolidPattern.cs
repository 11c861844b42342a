/*
 * Solid fill pattern, read after APRCFillPattern.Read has taken the type code: a content block,
 * NextPatternIndex, a material flag and an index. The flag is stored, but it does not change how
 * the index is read.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
	#region Using directives
	using System;

	using Mirilix.Core.NORTEVEX.PRC.Types;
	#endregion

	/// <summary>
	/// Defines the PRCSolidPattern.
	/// </summary>
	internal class PRCSolidPattern : APRCFillPattern
	{
		#region Properties

		public Boolean IsMaterial
		{
			get;
			private set;
		}

		public uint ColorIndex
		{
			get;
			private set;
		}
		#endregion

		#region Constructor

		public PRCSolidPattern()
			: base(725u)
		{
			this.IsMaterial = false;
			this.ColorIndex = 0u;
		}
		#endregion

		#region Methods

		internal static PRCSolidPattern Read(PRCReader prcReader)
		{
			PRCSolidPattern pattern = new PRCSolidPattern();
			pattern.ContentPRCBase = PRCContentPRCBase.Read(prcReader, pattern.IsReferenceable, pattern);
			pattern.NextPatternIndex = prcReader.ReadUnsignedInteger() - 1;
			pattern.IsMaterial = prcReader.ReadBoolean();
			// Stored one-based and kept zero-based, like NextPatternIndex above.
			pattern.ColorIndex = prcReader.ReadUnsignedInteger() - 1;

			return pattern;
		}
		#endregion
	}
}
