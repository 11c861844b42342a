/*
 * Material with four colour indices, a shininess and four alpha values. Read optionally checks the
 * 702 type code, then reads the content block and fields between Indent and Dedent, logging each
 * index through the reader's WriteString. Write emits the code and the same fields in order,
 * adding one back to each index, so a read followed by a write reproduces the stored values.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
#region Using directives
#endregion

    /// <summary>
	/// Defines the PRCGenericMaterial.
	/// </summary>
	public class PRCGenericMaterial : APRCMaterial
	{
		#region Properties
		public PRCContentPRCBase ContentPRCBase { get; private set; }

		public uint AmbientIndex { get; private set; }

		public uint DiffuseIndex { get; private set; }

		public uint EmissiveIndex { get; private set; }

		public uint SpecularIndex { get; private set; }

		public double Shininess { get; private set; }

		public double AmbientAlpha { get; private set; }

		public double DiffuseAlpha { get; private set; }

		public double EmissiveAlpha { get; private set; }

		public double SpecularAlpha { get; private set; }
		#endregion

		#region Base Class
		#region Constructor
		public PRCGenericMaterial()
			: base(702u)
		{
			this.ContentPRCBase = null;
			this.AmbientIndex = 0u;
			this.DiffuseIndex = 0u;
			this.EmissiveIndex = 0u;
			this.SpecularIndex = 0u;
			this.Shininess = 0.0;
			this.AmbientAlpha = 0.0;
			this.DiffuseAlpha = 0.0;
			this.EmissiveAlpha = 0.0;
			this.SpecularAlpha = 0.0;
		}
		#endregion

		#region Methods
		#region Internal Methods
		internal static PRCGenericMaterial Read(PRCReader prcReader, bool pReadType = true)
		{
			// APRCMaterial.Read passes false because it has already read the code. With the
			// default true, this method checks the code itself and returns null on a mismatch.
			if (pReadType && prcReader.ReadUnsignedInteger() != 702u)
				return null;

			prcReader.Indent("GenericMaterial");
			PRCGenericMaterial material = new PRCGenericMaterial();
			// Records on the material which file structure the reader is currently in, before the
			// content block is read.
			material.FileStructure = prcReader.CurrentFileStructure;
			material.ContentPRCBase = PRCContentPRCBase.Read(prcReader, material.IsReferenceable, material);
			// Indices are stored one-based and kept zero-based: for a stored 3, AmbientIndex
			// becomes 2, and Write emits 3 again.
			material.AmbientIndex = prcReader.ReadUnsignedInteger() - 1;
			prcReader.WriteString("AmbientIndex: " + material.AmbientIndex);
			material.DiffuseIndex = prcReader.ReadUnsignedInteger() - 1;
			prcReader.WriteString("DiffuseIndex: " + material.DiffuseIndex);
			material.EmissiveIndex = prcReader.ReadUnsignedInteger() - 1;
			prcReader.WriteString("EmissiveIndex: " + material.EmissiveIndex);
			material.SpecularIndex = prcReader.ReadUnsignedInteger() - 1;
			prcReader.WriteString("SpecularIndex: " + material.SpecularIndex);
			material.Shininess = prcReader.ReadDouble("Shininess");
			material.AmbientAlpha = prcReader.ReadDouble("AmbientAlpha");
			material.DiffuseAlpha = prcReader.ReadDouble("DiffuseAlpha");
			material.EmissiveAlpha = prcReader.ReadDouble("EmissiveAlpha");
			material.SpecularAlpha = prcReader.ReadDouble("SpecularAlpha");
			prcReader.Dedent("GenericMaterial");

			return material;
		}

		/// <summary>
		/// Unlike Read, Write always emits the type code, even for a material that was read with
		/// pReadType false.
		/// </summary>
		internal override void Write(PRCWriter pWriter)
		{
			pWriter.WriteUnsignedInteger(702u);
			this.ContentPRCBase.Write(pWriter, this.IsReferenceable);
			pWriter.WriteUnsignedInteger(this.AmbientIndex + 1);
			pWriter.WriteUnsignedInteger(this.DiffuseIndex + 1);
			pWriter.WriteUnsignedInteger(this.EmissiveIndex + 1);
			pWriter.WriteUnsignedInteger(this.SpecularIndex + 1);
			pWriter.WriteDouble(this.Shininess);
			pWriter.WriteDouble(this.AmbientAlpha);
			pWriter.WriteDouble(this.DiffuseAlpha);
			pWriter.WriteDouble(this.EmissiveAlpha);
			pWriter.WriteDouble(this.SpecularAlpha);
		}
		#endregion
		#endregion
		#endregion
	}
}
