using System;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    /**
     * This block specifies properties of a view and indicates which view resource
     * should be applied to that view.
     */
    public class U3DBlockViewNode : U3DBlockNode
    {
        /**
         * bit 0-1 these two bits indicate the perspective projection to apply to the view.
         * value : 0 one point perspective
         *         1 two point perspective
         *         2 three point perspective.
         *         3 orthographic projection
         */
        public const int ATTRIB_THREE_POINT_PERSPECTIVE = 0;

        /**
         * This flag pertains only to orthographic views. If set the orthographic
         * width and orthographic height are specified in units of screen space,
         * as indicated pixels, as opposed to the units of 3D space.
         */
        public const int ATTRIB_SCREEN_POS_UNITS = 1;

        /**
         * This flag indicates that the view uses orthographic projection.
         */
        public const int ATTRIB_ORTHOGRAPHIC_PROJECTION = 2;

        /**
         * This flag indicates that the projection vector is specified. It is
         * exclusive to perpective projections.
         */
        public const int ATTRIB_TWO_POINT_PERSPECTIVE = 4;

        /**
         * This flag indicates that the projection vector is specified. It is
         * exclusive to perpective projections.
         */
        public const int ATTRIB_ONE_POINT_PERSPECTIVE =6;


         //---------------------------------------------------------------
         // Rendering

         /**
         * A resource name attribute that of a name string of a view resource that represent the
         * root of the view tree.
         */
        private string m_rootNodeName;
        public string ResourceName {
            get
            {
                return m_rootNodeName;
            }
            private set
            {
                m_rootNodeName = value;
            }
        }

        private uint m_Attributes;
        /**
         * Rendering attributes:
         * bit 0-1 these two bits indicate the perspective projection (see ATTRIB_ constants)
         * bit 1 screen space attribute, if the view uses orthographic projection, this bit
         *       indicates the units of values in the orthopheic port (see ATTRIB_SCREEN_POS_UNITS
         *       constant)
         * bit 2 indicates orthographic projection
         * bit 4 projection vector is specified for two point perspecive
         * bit 6 is the projection vector is specified for one point perspective
         */
        public uint Attributes {
            get
            {
                return m_Attributes;
            }
            set
            {
                m_Attributes = value;
            }
        }

        /**
         * Clipping attributes: specifies in camera space the planes perpendicular
         * to the camera view vector that give the near and far clipping planes. For
         * purposes of clipping , the camera occures at the origin and views down the -z axis.
         * If the orthographic attribute is X formed with the near clip and -mNearClip
         * and far clip -mFarClip may be selected.
         */

        public float NearClip { get; set; }

        public float FarClip { get; set; }

        public float FieldOFView { get; set; }

        public float OrthographicHeight { get; set; }

        /**
         * Projection vector used for two and one point perspective.
         */
        public BBVector3 ProjectionVector { get; set; }

        /**
         * View port header.
         */
        public U3DViewPort ViewPort { get; set; }

        /**
         * Constructor for U3DBlockViewNode.
         * Calls the U3DBlockNode constructor.
         *
         * @param pU3DFile
         *            U3D file.
         * @param pType
         *            Type of this block.
         * @param pU3DData
         *            Data read from the U3D file.
         */
        public U3DBlockViewNode(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader):base(pU3DFile, pType, pU3DReader)
        {

        }

        /// <summary>
        /// Builds a view node in memory with an orthographic projection, a height of 200 and a
        /// near/far clip range of 1 to a very large far value, then caches its size.
        /// </summary>
        public U3DBlockViewNode(string name, string resourceName):base(0xFFFFFF24u)
        {
            Name = name;

            U3DParentNode pU3dParentNode = new U3DParentNode("");
            // A view node always carries a parent entry, here one with an empty name, so the
            // parent count written is at least one.
            SetParentNode(pU3dParentNode);

            Attributes = (uint)U3DBlockViewNode.ATTRIB_ORTHOGRAPHIC_PROJECTION;
            ResourceName = resourceName;
            OrthographicHeight = 200;

            NearClip = 1.0f;
            FarClip = 1.8446743E19f;
            ViewPort = new U3DViewPort();
            // The size is taken after every field is set, since it depends on the names, the
            // attributes and the view port.
            m_iDataSize = GetSize();
        }

        /**
         * Writes the data for this block.
         * This method is used to write an edited U3D file.
         *
         */
        protected override void WriteData()
        {
            WriteString(Name);
            WriteParents();

            WriteString(ResourceName);
            WriteU32(Attributes);

            WriteF32(NearClip);
            WriteF32(FarClip);

            if ((Attributes & ATTRIB_ONE_POINT_PERSPECTIVE) == ATTRIB_THREE_POINT_PERSPECTIVE)
            {
                WriteF32(FieldOFView);
            }

            if((Attributes & ATTRIB_ONE_POINT_PERSPECTIVE) == ATTRIB_ORTHOGRAPHIC_PROJECTION)
            {
                WriteF32(OrthographicHeight);
            }

            // ATTRIB_ONE_POINT_PERSPECTIVE is 6, so its test needs both bits 2 and 4; the first
            // test already covers bit 4 alone.
            if(((Attributes & ATTRIB_TWO_POINT_PERSPECTIVE) == ATTRIB_TWO_POINT_PERSPECTIVE) ||
                ((Attributes & ATTRIB_ONE_POINT_PERSPECTIVE) == ATTRIB_ONE_POINT_PERSPECTIVE))
            {
                U3DVector.WriteU3DVector3(ProjectionVector,this);
            }
            ViewPort.Write(this);
        }

        /**
         * Parses the block data.
         *
         */
        protected override void ParseData()
        {
            Name = ReadString();
            ParseParents();

            ResourceName = ReadString();
            Attributes = ReadU32();

            NearClip = ReadF32();
            FarClip = (float)ReadF32();

            if ((Attributes & ATTRIB_ONE_POINT_PERSPECTIVE) == ATTRIB_THREE_POINT_PERSPECTIVE)
            {
                FieldOFView = (float)ReadF32();
            }

            if((Attributes & ATTRIB_ONE_POINT_PERSPECTIVE) == ATTRIB_ORTHOGRAPHIC_PROJECTION)
            {
                OrthographicHeight = (float)ReadF32();
            }

            if(((Attributes & ATTRIB_TWO_POINT_PERSPECTIVE) == ATTRIB_TWO_POINT_PERSPECTIVE) ||
                ((Attributes & ATTRIB_ONE_POINT_PERSPECTIVE) == ATTRIB_ONE_POINT_PERSPECTIVE))
            {
                ProjectionVector = (BBVector3)U3DVector.ReadU3DVector3(this);
            }

            ViewPort = new U3DViewPort(this);

            // The result is discarded here.
            GetSize();
        }

        /**
         * This method returns the data size of this block.
         *
         * @return size of block.
         */
        public int GetSize()
        {
            int dataSize = 2; //NodeName Length
            if (Name != null)
            {
                // Adds characters, not encoded bytes, so it matches the written length only when
                // each character writes as one byte.
                dataSize += Name.Length;
            }
            dataSize += 4; //Parent Node Count
            if (ParentNodes != null)
            {
                int size = ParentNodes.Count;

                for (int i = 0; i < size; i++)
                {
                    U3DParentNode pParentNode = (U3DParentNode)ParentNodes[i];
                    dataSize += pParentNode.GetSize(); // PARENT data
                }
            }
            dataSize += 2; //ResourceName Length

            if (ResourceName != null)
            {
                dataSize += ResourceName.Length;
            }

            dataSize += 4; // Node Attributes
            dataSize += 8; // ClipData  Near, Far

            if ((Attributes & ATTRIB_ONE_POINT_PERSPECTIVE) == ATTRIB_THREE_POINT_PERSPECTIVE)
            {
                dataSize += 4; // Perspective data
            }
            if ((Attributes & ATTRIB_ONE_POINT_PERSPECTIVE) == ATTRIB_ORTHOGRAPHIC_PROJECTION)
            {
                dataSize += 4; // Orthographic data
            }
            if (((Attributes & ATTRIB_TWO_POINT_PERSPECTIVE) == ATTRIB_TWO_POINT_PERSPECTIVE) ||
                ((Attributes & ATTRIB_ONE_POINT_PERSPECTIVE) == ATTRIB_ONE_POINT_PERSPECTIVE))
            {
                // Three 4-byte floats.
                dataSize += 12; //Projection Vector
            }
            dataSize += ViewPort.GetSize();

            return dataSize;
        }

        /**
         * Returns a string representation of the object.
         *
         * @return a string representation of the block.
         */
        public override string ToString()
        {
            return "Block ViewNode";
        }
    }
}
