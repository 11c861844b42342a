/*
 * Directional light. After ReadBase fills the shared fields, Read takes three doubles as the X, Y
 * and Z of Direction and one more for Intensity. Write throws NotSupportedException.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
    /// <summary>
	/// Defines the PRCDirectionalLight.
	/// </summary>
	public partial class PRCDirectionalLight : APRCLight
	{
		#region Properties
		public BBVector3 Direction { get; private set; }

		public double Intensity { get; private set; }
		#endregion

		#region Constructor
		public PRCDirectionalLight()
			: base(733u)
		{
			this.Direction = BBVector3.Zero;
			this.Intensity = 0.0;
		}
		#endregion

		#region Methods
		internal static PRCDirectionalLight Read(PRCReader prcReader)
		{
			PRCDirectionalLight light = new PRCDirectionalLight();
			light.ReadBase(prcReader);
			// The components are read in X, Y, Z order before the vector is built, because the
			// stream holds them in that sequence.
			double x = prcReader.ReadDouble();
			double y = prcReader.ReadDouble();
			double z = prcReader.ReadDouble();
			light.Direction = new BBVector3(x, y, z);
			light.Intensity = prcReader.ReadDouble();

			return light;
		}
		#endregion
	
        internal override void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
