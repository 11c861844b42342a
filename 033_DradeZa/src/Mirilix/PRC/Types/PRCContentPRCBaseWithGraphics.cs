/*
 * Pairs a PRCContentPRCBase with graphics data. Read reads the base, passing pEntity along for
 * registration, and then the graphic context; Write emits the two in the same order.
 */
namespace Mirilix.PRC.Types
{
    public class PRCContentPRCBaseWithGraphics
    {
        private PRCContentPRCBase contentPRCBase;

        private PRCGraphicsData graphicsData;

        public PRCContentPRCBase ContentPRCBase
        {
            get
            {
                return this.contentPRCBase;
            }
            set
            {
                this.contentPRCBase = value;
            }
        }

        public PRCGraphicsData GraphicsData
        {
            get
            {
                return this.graphicsData;
            }
            set
            {
                this.graphicsData = value;
            }
        }

        /// <summary>
        /// Leaves both parts null; Read fills them, and Write needs both to be set.
        /// </summary>
        public PRCContentPRCBaseWithGraphics()
        { }

        /// <summary>
        /// Both building constructors create a fresh base through pFile, so a referenceable entity
        /// takes a new identifier here. This one also takes a name, while the shader-index overload
        /// takes no name.
        /// </summary>
        public PRCContentPRCBaseWithGraphics(PRCFile pFile, bool pIsReferenceable, string pName = null)
        {
            this.ContentPRCBase = new PRCContentPRCBase(pFile, pIsReferenceable, pName);
            this.GraphicsData = new PRCGraphicsData(-1, -1, 65535);
        }

        public PRCContentPRCBaseWithGraphics(PRCFile pFile, bool pIsReferenceable, int pShaderIndex)
        {
            this.ContentPRCBase = new PRCContentPRCBase(pFile, pIsReferenceable, null);
            this.GraphicsData = new PRCGraphicsData(pShaderIndex);
        }

        public static PRCContentPRCBaseWithGraphics Read(PRCReader prcReader, bool pIsReferenceable, PRCDataType pEntity)
        {
            prcReader.Indent("ContentPRCBaseWithGraphics");
            PRCContentPRCBaseWithGraphics prccontentPRCBaseWithGraphics = new PRCContentPRCBaseWithGraphics();
            prccontentPRCBaseWithGraphics.ContentPRCBase = PRCContentPRCBase.Read(prcReader, pIsReferenceable, pEntity);
            prccontentPRCBaseWithGraphics.GraphicsData = prcReader.ReadGraphicContext();
            prcReader.Dedent("ContentPRCBaseWithGraphics");
            return prccontentPRCBaseWithGraphics;
        }

        public void Write(PRCWriter pWriter, bool pIsReferenceable)
        {
            this.ContentPRCBase.Write(pWriter, pIsReferenceable);
            pWriter.WriteGraphicContext(this.GraphicsData);
        }
    }
}
