/*
 * Holds a light's constant, linear and quadratic attenuation factors, read from or written to a
 * U3D block as three 32-bit floats in that order.
 */
namespace Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	public class U3DLightAttenuation
	{
		public float Distance { get; set; }
		public float Constant		{ get; set; }
		public float LinearFactor	{ get; set; }
		public float QuadraticFactor { get; set; }

		public U3DLightAttenuation(U3DBlock pU3DBlock)
		{
			Constant = pU3DBlock.ReadF32();
			LinearFactor = pU3DBlock.ReadF32();
			QuadraticFactor = pU3DBlock.ReadF32();
		}

		/// <summary>
		/// Takes the three factors as given; nothing is read from the block.
		/// </summary>
		public U3DLightAttenuation( U3DBlock pU3DBlock, float constant, float linear, float quadratic )
		{
			Constant = constant;
			LinearFactor = linear;
			QuadraticFactor = quadratic;
		}

		public void Write(IU3DWriter writer)
		{
			writer.WriteF32(Constant);
			writer.WriteF32(LinearFactor);
			writer.WriteF32(QuadraticFactor);
		}
	}
} 
