/*
 * Pairs an entity's common header with its graphics data. Read and Write handle the header first
 * and the graphics context second, and the writer codes a graphics context equal to the last one
 * written as a single bit.
 */
using Mirilix.Core.NORTEVEX.PRC.Content.FileStructure;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;
using Mirilix.Core.NORTEVEX.PRC.Types.Markup;

namespace Mirilix.Core.NORTEVEX.PRC.Types
{
	public class PRCContentPRCBaseWithGraphics
	{
		public PRCContentPRCBase ContentPRCBase
		{
			get;
			set;
		}
		public PRCGraphicsData GraphicsData
		{
			get;
			set;
		}

		public PRCContentPRCBaseWithGraphics()
		{
		}

		public PRCContentPRCBaseWithGraphics(PRCFile pFile, bool pIsReferenceable, string pName = null)
		{
			ContentPRCBase = new PRCContentPRCBase(pFile, pIsReferenceable, pName);
			// These values match the graphics a new PRCWriter starts with, so the first entity
			// written with them costs one bit.
			GraphicsData   = new PRCGraphicsData(-1, -1, (ushort)65535);
		}

		public PRCContentPRCBaseWithGraphics(PRCFile pFile, bool pIsReferenceable, int pShaderIndex)
		{
			ContentPRCBase = new PRCContentPRCBase(pFile, pIsReferenceable, null);
			// Layer -1, the shader index as line style and behaviour 1, as the single-argument
			// PRCGraphicsData constructor sets them.
			GraphicsData   = new PRCGraphicsData(pShaderIndex);
		}

		public static PRCContentPRCBaseWithGraphics Read(PRCReader prcReader, bool pIsReferenceable, PRCDataType pEntity)
		{
			prcReader.Indent("ContentPRCBaseWithGraphics");
			var content = new PRCContentPRCBaseWithGraphics();
			content.ContentPRCBase = PRCContentPRCBase.Read(prcReader, pIsReferenceable, pEntity);
			content.GraphicsData   = prcReader.ReadGraphicContext();
			prcReader.Dedent("ContentPRCBaseWithGraphics");
			return content;
		}

		public void Write(PRCWriter pWriter, bool pIsReferenceable)
		{
			ContentPRCBase.Write(pWriter, pIsReferenceable);
			pWriter.WriteGraphicContext(GraphicsData);
		}
	}
}
