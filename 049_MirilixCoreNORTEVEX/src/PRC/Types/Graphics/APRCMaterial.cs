/*
 * Abstract base for materials. Read consumes the type code itself, so it calls the subclass
 * readers with false to stop them reading it again. Codes other than 702 and 711 yield null, and
 * each subclass supplies Write.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
	#region Using directives

	using Mirilix.Core.NORTEVEX.PRC.Types;
	#endregion

	/// <summary>
	/// Defines the APRCMaterial.
	/// </summary>
	public abstract class APRCMaterial : PRCDataType
	{
		#region Base Class

		#region Constructor

		public APRCMaterial(uint pType)
			: base(pType, true)
		{ }
		#endregion

		#region Methods

		#region Internal Methods

		internal static APRCMaterial Read(PRCReader prcReader)
		{
			uint type = prcReader.ReadUnsignedInteger();
			switch (type)
			{
				case 702u:
					return PRCGenericMaterial.Read(prcReader, false);
				case 711u:
					return PRCTextureApplication.Read(prcReader, false);
				default:
					return null;
			}
		}

		internal abstract void Write(PRCWriter pWriter);
		#endregion

		#endregion
		#endregion
	}
}
