/*
 * Light with no fields beyond the shared ones: Read only runs ReadBase, and Write throws
 * NotSupportedException, so a scene holding one cannot be written.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
	#region Using directives
	#endregion

	/// <summary>
	/// Defines the PRCAmbientLight.
	/// </summary>
	public partial class PRCAmbientLight : APRCLight
	{
		#region Constructor
		public PRCAmbientLight()
			: base(731u)
		{ }
		#endregion

		#region Methods
		internal static PRCAmbientLight Read(PRCReader prcReader)
		{
			PRCAmbientLight light = new PRCAmbientLight();
			light.ReadBase(prcReader);

			return light;
		}
		#endregion
	
        internal override void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
