/*
 * Dash pattern for lines, with type code 721. Read checks the code and returns null on any other
 * value. It then reads the content block, a count, that many dash and gap lengths, an offset and a
 * view-scaling flag between Indent and Dedent. Write emits the same sequence.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
	#region Using directives
	using System;
	using System.Collections.Generic;

	using Mirilix.Core.NORTEVEX.PRC.Types;
    #endregion
	
	/// <summary>
	/// Defines the PRCLinePattern.
	/// </summary>
	public class PRCLinePattern : PRCDataType
	{
		#region Properties
		public PRCContentPRCBase ContentPRCBase { get; private set; }

		public uint DashArrayElementCount { get; private set; }

		public double[] DashGapLengths { get; private set; }

		public double Offset { get; private set; }

		public Boolean ScalesWithView { get; private set; }
		#endregion

		#region Base Class
		#region Constructor
		public PRCLinePattern()
			: base(721u, true)
		{
			this.ContentPRCBase = null;
			this.DashArrayElementCount = 0u;
			this.DashGapLengths = null;
			this.Offset = 0d;
			this.ScalesWithView = false;
		}
		/// <summary>
		/// Builds a pattern for a given file with a fresh content block, so Write can be called
		/// without a prior Read.
		/// </summary>
		public PRCLinePattern(PRCFile pFile)
			: base(721u, true)
		{
			this.ContentPRCBase = new PRCContentPRCBase(pFile, this.IsReferenceable);
			this.DashArrayElementCount = 0u;
			this.DashGapLengths = null;
			this.Offset = 0d;
			this.ScalesWithView = false;
		}
		#endregion

		#region Methods
		#region Internal Methods
		internal static PRCLinePattern Read(PRCReader prcReader)
		{
			if (prcReader.ReadUnsignedInteger() != 721u)
				return null;

			prcReader.Indent("LinePattern");
			PRCLinePattern linePattern = new PRCLinePattern();
			linePattern.ContentPRCBase = PRCContentPRCBase.Read(prcReader, linePattern.IsReferenceable, linePattern);
			linePattern.DashArrayElementCount = prcReader.ReadUnsignedInteger("DashArrayElementCount");
			List<double> dashGapLengths = new List<double>();
			// When the count is 0, DashGapLengths ends up as an empty array.
			for (uint i = 0u; i < linePattern.DashArrayElementCount; i++)
			{
				dashGapLengths.Add(prcReader.ReadDouble("DashGapLengths[" + i + "]"));
			}
			linePattern.DashGapLengths = dashGapLengths.ToArray();
			linePattern.Offset = prcReader.ReadDouble("Offset");
			linePattern.ScalesWithView = prcReader.ReadBoolean("ScalesWithView");
			prcReader.Dedent("LinePattern");

			return linePattern;
		}

		internal void Write(PRCWriter pWriter)
		{
			pWriter.WriteUnsignedInteger(721u);
			this.ContentPRCBase.Write(pWriter, this.IsReferenceable);
			pWriter.WriteUnsignedInteger(this.DashArrayElementCount);
			// The loop runs over DashArrayElementCount, not over the array length, so the count
			// must not exceed DashGapLengths.Length. Both constructors leave the count at zero,
			// which gives no loop passes.
			for (uint i = 0u; i < this.DashArrayElementCount; i++)
			{
				pWriter.WriteDouble(this.DashGapLengths[i]);
			}
			pWriter.WriteDouble(this.Offset);
			pWriter.WriteBoolean(this.ScalesWithView);
		}
		#endregion
		#endregion
		#endregion
	}
}
