/*
 * Abstract base for the light entries read from a PRC stream. Read takes the leading type code and
 * hands off to the matching subclass, whose own Read first calls ReadBase for the shared fields
 * and then reads its own. An unknown code yields null rather than an exception.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
	#region Using directives

	using Mirilix.Core.NORTEVEX.PRC.Types;
	#endregion

	/// <summary>
	/// Defines the APRCLight.
	/// </summary>
	public abstract class APRCLight : PRCDataType
	{
		internal abstract void Write(PRCWriter pWriter);
		#region Properties
		public PRCContentPRCBase ContentPRCBase { get; protected set; }

		/// <summary>
		/// Null when the stream's presence flag is false; otherwise the stored value minus one.
		/// </summary>
		public uint? AmbientIndex { get; protected set; }

		public uint DiffuseIndex { get; protected set; }

		public uint EmissiveIndex { get; protected set; }

		public uint SpecularIndex { get; protected set; }
		#endregion

		#region Constructor
		public APRCLight(uint pType)
			: base(pType, true)
		{
			this.ContentPRCBase = null;
			this.AmbientIndex = null;
			this.DiffuseIndex = 0;
			this.EmissiveIndex = 0;
			this.SpecularIndex = 0;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Reads the fields every light shares, in stream order. Stored indices are one-based and
		/// kept zero-based, so a stored 4 becomes 3 and a stored 0 would wrap to uint.MaxValue
		/// under unchecked arithmetic.
		/// </summary>
		protected void ReadBase(PRCReader prcReader)
		{
			this.ContentPRCBase = PRCContentPRCBase.Read(prcReader, this.IsReferenceable, this);
			if (prcReader.ReadBoolean())
				this.AmbientIndex = prcReader.ReadUnsignedInteger() - 1u;
			this.DiffuseIndex = prcReader.ReadUnsignedInteger() - 1u;
			this.EmissiveIndex = prcReader.ReadUnsignedInteger() - 1u;
			this.SpecularIndex = prcReader.ReadUnsignedInteger() - 1u;
		}

		internal static APRCLight Read(PRCReader prcReader)
		{
			uint type = prcReader.ReadUnsignedInteger();
			switch (type)
			{
				case 731u: return PRCAmbientLight.Read(prcReader);
				case 732u: return PRCPointLight.Read(prcReader);
				case 733u: return PRCDirectionalLight.Read(prcReader);
				case 734u: return PRCSpotLight.Read(prcReader);
				default: return null;
			}
		}
		#endregion
	}
}
