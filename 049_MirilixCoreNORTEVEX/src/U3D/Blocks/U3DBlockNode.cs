/*
 * Models a scene-graph node block with its parent entries, child nodes and at most one shading and
 * one animation modifier. ParseParents reads the parent list, and WriteParents writes it as a
 * count followed by each entry. Either ParseParents or DefaultParents must run before
 * AddChildNode, since only those two create the child list. AddModifier routes modifiers from the
 * node's chain: the first shading or animation modifier is kept, a later one is logged and
 * dropped.
 */
using System.Collections.Generic;
using ExtTypes = Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class U3DBlockNode : U3DBlock
    {
        /// <summary>
        /// Null until DefaultParents or ParseParents runs; ChildernCount and ResetChildren treat
        /// null as empty.
        /// </summary>
        protected List<U3DBlockNode> m_oChildren;
        protected U3DBlockShadingModifier m_oShadingModifier;
        protected U3DBlockAnimationModifier m_oAnimationModifier;
        
        public List<ExtTypes.U3DParentNode> ParentNodes { get; set; }

        public List<U3DBlockNode> ChildrenNodes
        {
            get { return m_oChildren; }
        }
        
        public U3DBlockShadingModifier ShadingModifier
        {
            get { return m_oShadingModifier; } 
        }
        
        public U3DBlockNode(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
        {
            ;
        }

        public U3DBlockNode(uint pType) : base(pType)
        {
            ;
        }

        /// <summary>
        /// Starts a node with an empty parent list and an empty child list.
        /// </summary>
        protected void DefaultParents()
        {
            uint iParentCount = 0;

            this.ParentNodes = new System.Collections.Generic.List<Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DParentNode>((int)iParentCount);

            m_oChildren = new List<U3DBlockNode>();
        }

        /// <summary>
        /// Replaces any existing shading modifier with a new one named after the node at the time
        /// of the call.
        /// </summary>
        public void SetShadingModifier(string shaderName, ShaderAttribFlags flags)
        {
            m_oShadingModifier = new U3DBlockShadingModifier(this.Name, shaderName, flags);
        }

        public void SetShadingModifier(List<string> shaderNames, ShaderAttribFlags flags)
        {
            m_oShadingModifier = new U3DBlockShadingModifier(this.Name, shaderNames, flags);
        }

        /// <summary>
        /// Renames the shading modifier along with the node, so the two keep the same name.
        /// </summary>
        public override void SetName(string name)
        {
            base.SetName(name);

            if (m_oShadingModifier != null)
                m_oShadingModifier.SetName(name);
        }

        /// <summary>
        /// A null list, or one whose first parent has an empty name, is replaced by a new list
        /// before the add. For example, a list holding a parent named "" becomes a list holding
        /// only parentNode.
        /// </summary>
        public void SetParentNode(Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DParentNode parentNode)
        {
            if (this.ParentNodes == null || (this.ParentNodes.Count > 0 && this.ParentNodes[0].Name == ""))//HACK: For some reason the output is imploding on groups that use the cad exporter
                this.ParentNodes = new System.Collections.Generic.List<Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DParentNode>();

            this.ParentNodes.Add(parentNode);
        }

        /// <summary>
        /// Writes the parent list to the Nodes
        /// </summary>
        protected void WriteParents()
        {
            int count = 0;
            if (this.ParentNodes != null)
                count = this.ParentNodes.Count;

            this.WriteU32( (uint)count);

            for (int i = 0; i < count; i++)
            {
                this.ParentNodes[i].Write(this);
            }
        }

        /// <summary>
        /// Parse the Parents off of the U3D File.
        /// </summary>
        protected void ParseParents()
        {
            uint iParentCount = this.ReadU32();

            this.ParentNodes = new System.Collections.Generic.List<Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DParentNode>();

            for (int i = 0; i < iParentCount; i++)
            {
                this.ParentNodes.Add( new Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes.U3DParentNode(this));
            }

            m_oChildren = new List<U3DBlockNode>();
        }

        /// <summary>
        /// Resets child nodes collection - used for cache manager
        /// </summary>
        public void ResetChildren()
        {
            if (m_oChildren != null)
                this.m_oChildren.Clear();
        }

        /// <summary>
        /// This function is called by other Nodes. This function is called When building up the data structure from an imported U3D scene.
        /// </summary>
        public void AddChildNode(U3DBlockNode pChildNode)
        {
            this.m_oChildren.Add(pChildNode);
        }

        /// <summary>
        /// Returns the Childen Node count to a given node.
        /// </summary>
        public int ChildernCount()
        {
            if (m_oChildren != null)
                return m_oChildren.Count;
            else
                return 0;
        }

        /// <summary>
        /// Glyph, bone-weight and CLOD modifiers are accepted without being stored or logged. Any
        /// other modifier type is logged as unknown, and a null argument is logged as a
        /// non-modifier.
        /// </summary>
        internal void AddModifier(U3DBlockModifier pU3DBlockModifier)
        {
            if (pU3DBlockModifier != null)
            {
                if (pU3DBlockModifier is U3DBlockAnimationModifier)
                {
                    if (this.m_oAnimationModifier == null)
                        this.m_oAnimationModifier = pU3DBlockModifier as U3DBlockAnimationModifier;
                    else
                        Logging.DoMessageDebug("More than one Animation Modifier");
                    return;
                }

                if (pU3DBlockModifier is U3DBlockShadingModifier)
                {
                    if (this.m_oShadingModifier == null) 
                        this.m_oShadingModifier = pU3DBlockModifier as U3DBlockShadingModifier;
                    else
                        Logging.DoMessageDebug("More than one Shading Modifier");
                    return;
                }

                if ((pU3DBlockModifier is U3DBlock2DGlyphModifier) || 
                    (pU3DBlockModifier is U3DBlockBoneWeightModifier) || 
                    (pU3DBlockModifier is U3DBlockCLODModifier))
                {
                    return;
                }
                Logging.DoMessageDebug("Unknown Modifier");
                return;
            }
            Logging.DoMessageDebug("Non Modifier in Chain");
        }
    }
}
