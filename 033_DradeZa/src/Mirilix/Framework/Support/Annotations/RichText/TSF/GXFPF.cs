using System;

namespace Mirilix.Framework.Support.Annotations.RichText.TSF
{
	/// <summary>
	/// reimplement it here just to make it referenceable 
	/// </summary>
	[Flags]
	public enum GXFPF : int
	{
		/// <summary>
		/// This is a flags enum: GXFPF_ROUND_NEAREST | GXFPF_NEAREST = 3. No member is zero.
		/// </summary>
		GXFPF_ROUND_NEAREST = 1,

		GXFPF_NEAREST = 2
	}

}
