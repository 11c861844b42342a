namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
	#region Using directives

	using Mirilix.Core.NORTEVEX.PRC.Types;
    #endregion
	
	/// <summary>
	/// Defines the APRCFillPattern.
	/// </summary>
	public abstract class APRCFillPattern : PRCDataType
	{
		#region Properties
		public PRCContentPRCBase ContentPRCBase { get; protected set; }

		public uint NextPatternIndex { get; protected set; }
		#endregion

		#region Base Class
		#region Constructor
		public APRCFillPattern(uint pType)
			: base(pType, true)
		{
			this.ContentPRCBase = null;
			this.NextPatternIndex = 0u;
		}
		#endregion

		#region Methods
		#region Internal Methods
		internal static APRCFillPattern Read(PRCReader prcReader)
		{
			uint type = prcReader.ReadUnsignedInteger();
			switch (type)
			{
				case 723u:
					return PRCDottingPattern.Read(prcReader);
				case 724u:
					return PRCHatchingPattern.Read(prcReader);
				case 725u:
					return PRCSolidPattern.Read(prcReader);
				case 726u:
					return PRCVPicturePattern.Read(prcReader);
				default:
					return null;
			}
		}
		#endregion
		#endregion
		#endregion
	
        /// <summary>
        /// This library's PRC writer does not serialize fill patterns; writing one is refused, as for the
        /// other entity kinds it only reads.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
