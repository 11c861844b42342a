using System;
using System.Linq;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Content.FileStructure;
using System.IO;

namespace Mirilix.Core.NORTEVEX.PRC.Types
{
	/// <summary>
	/// Base class for all entity types that are contained in a PRC file.
	/// </summary>
	public class PRCDataType
	{
		//
		// Properties
		//

		public uint Type
		{
			get;
			protected set;
		}

		protected bool IsReferenceable
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the file structure which contains this entity.
		/// </summary>
		/// <value>The file structure.</value>
		public PRCFileStructure FileStructure
		{
			get;
			set;
		}

		//
		// Constructors
		//

		public PRCDataType()
		{
		}

		public PRCDataType(uint pPRCType, bool pIsReferenceable)
		{
			Type           = pPRCType;
			IsReferenceable = pIsReferenceable;
		}

		//
		// Static Methods
		//

		public static string GetUniqueIdString(PRCUniqueId fileStructureId, uint type, uint entityUniqueIdentifier)
		{
			// Encodes the ID triple as a compressed bit stream and hex-formats it. Close pads the
			// last byte, and ByteCount limits the output to the bytes written.
			var memStm = new MemoryStream();

			var writer = new PRCWriter(memStm);
			fileStructureId.WriteCompressed(writer);
			writer.WriteUnsignedInteger(type);
			writer.WriteUnsignedInteger(entityUniqueIdentifier);

			writer.Close();

			string result      = "";
			byte[] resultBytes = memStm.ToArray();
			for (int i = 0; i < writer.ByteCount; i++)
			{
				result += resultBytes[i].ToString("x2");
			}

			return result;
		}
	}
}
