/*
 * Reads and writes a view node block: name, parent nodes, view resource name, attribute bits, clip
 * distances, projection data chosen by the attributes, and a viewport. ParseData, WriteData and
 * GetSize each branch on the same attribute bits. They must stay in step, or stored sizes and
 * stream offsets drift apart. The named constructor builds an orthographic view with one unnamed
 * parent and stores its size.
 */
using System;
using Mirilix.U3D.Blocks.U3DExtTypes;
using SlimDX; 

namespace Mirilix.U3D.Blocks
{
    public class U3DBlockViewNode : U3DBlockNode
    {
        private String m_sResourceName;
        public String ResourceName
        {
            get { return m_sResourceName; }
            private set { m_sResourceName = value; }
        }

        private uint m_iAttributes;
        public uint Attributes
        {
            get { return m_iAttributes; }
            private set { m_iAttributes = value; }
        }

        private float m_fNearClip;
        public float NearClip
        {
            get { return m_fNearClip; }
            private set { m_fNearClip = value; }
        }

        private float m_fFarClip;
        public float FarClip
        {
            get { return m_fFarClip; }
            private set { m_fFarClip = value; }
        }

        private float m_fFieldOFView;
        public float FieldOFView
        {
            get { return m_fFieldOFView; }
            private set { m_fFieldOFView = value; }
        }

        private float m_fOrthographicHeight;
        public float OrthographicHeight
        {
            get { return m_fOrthographicHeight; }
            private set { m_fOrthographicHeight = value; }
        }

        private Vector3 m_vProjectionVector;
        public Vector3 ProjectionVector
        {
            get { return m_vProjectionVector; }
            private set { m_vProjectionVector = value; }
        }

        private U3DViewPort m_structViewPort;
        public U3DViewPort ViewPort
        {
            get { return m_structViewPort; }
            private set { m_structViewPort = value; }
        }


        public U3DBlockViewNode(U3DFile pU3DFile, 
            uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }

        public U3DBlockViewNode(String name, String resourceName)
            : base(0xFFFFFF24u)
        {
            Name = name;
            U3DParentNode parentNode = new U3DParentNode(String.Empty);
            SetParentNode(parentNode);
            // With value 2, (Attributes & 6) equals 2, so only the orthographic height is written,
            // with neither field of view nor projection vector.
            Attributes = 2u;
            
            ResourceName = resourceName;

            OrthographicHeight = 200;
            NearClip = 1;
            FarClip = 1.8446743e+19f;
            ViewPort = new U3DViewPort();

            // Computed after every field that GetSize reads has been set, including ViewPort.
            m_iDataSize = GetSize();
        }

        protected override void WriteData()
        {
            WriteString(Name);
            WriteParents();
            WriteString(ResourceName);
            WriteU32(Attributes);
            WriteF32(NearClip);
            WriteF32(FarClip);
            // The bits valued 2 and 4 select the projection data. A masked value of 0 writes a
            // field of view, 2 writes an orthographic height, and 4 or 6 writes a projection
            // vector, because the third test passes whenever the 4 bit is set. Example: Attributes
            // 6 writes only the vector.
            if ((Attributes & 6u) == 0u)
            {
                WriteF32(FieldOFView);
            }
            if ((Attributes & 6u) == 2u)
            {
                WriteF32(OrthographicHeight);
            }
            if ((Attributes & 4u) == 4u
                || (Attributes & 6u) == 6u)
            {
                U3DVector.WriteVector3(ProjectionVector, this);
            }
            ViewPort.Write(this);
        }

        protected override void ParseData()
        {
            Name = ReadString();
            ParseParents();
            ResourceName = ReadString();
            Attributes = ReadU32();
            NearClip = ReadF32();
            FarClip = ReadF32();
            // Reads the same optional fields as WriteData, in the same order, so a field absent
            // from the stream keeps its default value.
            if ((Attributes & 6u) == 0u)
            {
                FieldOFView = ReadF32();
            }
            if ((Attributes & 6u) == 2u)
            {
                OrthographicHeight = ReadF32();
            }
            if ((Attributes & 4u) == 4u
                || (Attributes & 6u) == 6u)
            {
                ProjectionVector = U3DVector.ReadVector3(this);
            }
            ViewPort = new U3DViewPort(this);
            GetSize();
        }

        /// <summary>
        /// Byte length: 2 plus the name length, 4 before the parent entries plus each parent's own
        /// size, and 2 plus the resource name length. Then 12 for the attributes and both clip
        /// distances, 4 for a field of view or an orthographic height, or 12 for a projection
        /// vector, and finally the viewport. Example: Attributes 2 adds 4, while Attributes 4 adds
        /// 12.
        /// </summary>
        public int GetSize()
        {
            int size = 2;
            if (Name != null) {
                size += Name.Length;
            }
            size += 4;
            if (ParentNodes != null) {
                int nodesCount = ParentNodes.Count;
                for(int i=0; i<nodesCount; i++) {
                    U3DParentNode pnode = ParentNodes[i];
                    size += pnode.GetSize();
                }
            }
            size += 2;
            if (ResourceName != null) {
                size += ResourceName.Length;
            }
            size += 12;
            if ((Attributes & 6u) == 0u) {
                size += 4;
            }
            if ((Attributes & 6u) == 2u) {
                size += 4;
            }
            if((Attributes & 4u) == 4u
                || (Attributes & 6u) == 6u) {
                size += 12;
            }
            size += ViewPort.GetSize();

            return size;
        }

        public override String ToString()
        {
            return "Block ViewNode";
        }
    }
}
