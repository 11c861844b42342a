/*
 * Point light. Read runs ReadBase for the shared fields, then reads three doubles into Location
 * and three attenuation factors in constant, linear, quadratic order. Write throws
 * NotSupportedException, so a scene holding this light cannot be written through
 * PRCSceneDisplayParameters.Write.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
    /// <summary>
	/// Defines the PRCPointLight.
	/// </summary>
	public partial class PRCPointLight : APRCLight
	{
		#region Properties
		public BBVector3 Location { get; private set; }

		public double ConstantAttenuationFactor { get; private set; }

		public double LinearAttenuationFactor { get; private set; }

		public double QuadAttenuationFactor { get; private set; }
		#endregion

		#region Constructor
		public PRCPointLight()
			: base(732u)
		{
			this.Location = BBVector3.Zero;
			this.ConstantAttenuationFactor = 0.0;
			this.LinearAttenuationFactor = 0.0;
			this.QuadAttenuationFactor = 0.0;
		}
		#endregion

		#region Methods
		internal static PRCPointLight Read(PRCReader prcReader)
		{
			PRCPointLight light = new PRCPointLight();
			light.ReadBase(prcReader);
			double x = prcReader.ReadDouble();
			double y = prcReader.ReadDouble();
			double z = prcReader.ReadDouble();
			light.Location = new BBVector3(x, y, z);
			// The three factors follow the location directly in the stream, and the order of these
			// reads fixes which value lands in which property.
			light.ConstantAttenuationFactor = prcReader.ReadDouble();
			light.LinearAttenuationFactor = prcReader.ReadDouble();
			light.QuadAttenuationFactor = prcReader.ReadDouble();

			return light;
		}
		#endregion
	
        internal override void Write(PRCWriter pWriter)
        {
            throw new System.NotSupportedException();
        }
    }
}
