using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.U3D.Blocks;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
	/// <summary>
	/// Base U3DBlockNode class for generic node methods (this includes
	/// model and group nodes).
	/// </summary>
	public class U3DBlockNode : U3DBlock
	{
		/// <summary>
		/// The names of all the parent nodes contained in this node.
		/// </summary>
		private List<U3DParentNode> m_oParentNodes;

		public List<U3DParentNode> ParentNodes
		{
			get { return m_oParentNodes; }
			set { m_oParentNodes = value; }
		}

		/// <summary>
		/// Unmodifiable children node properties.
		/// </summary>
		protected List<U3DBlockNode> m_oChildren;

		public List<U3DBlockNode> ChildrenNodes
		{
			get { return m_oChildren; }
		}

		/// <summary>
		/// Shading modifier block data. Only available with ModelNode.
		/// </summary>
		protected U3DBlockShadingModifier m_oShadingModifier;
		
		/// <summary>
		/// A block animation modifier that governs parameters off all nodes it's applied to.
		/// </summary>
		protected U3DBlockAnimationModifier m_oAnimationModifier;
		
		/// <summary>
		/// PU3DBlockShadingModifier property with get and set.
		/// </summary>
		public U3DBlockShadingModifier ShadingModifier
		{
			get { return m_oShadingModifier; }
			set { m_oShadingModifier = value; }
		}

		public U3DBlockNode( U3DFile pU3DFile, uint pType, IU3DReader pU3DReader ) :
			base( pU3DFile, pType, pU3DReader )
		{
		}

		public U3DBlockNode( uint pType ) :
			base( pType )
		{
		}

		/// <summary>
		/// Initializes an object that has a U3DBlockNode
		/// super--creates empty parent and child node lists.
		/// </summary>
		protected void DefaultParents()
		{
			var iNumParents = (uint)0;
			ParentNodes = new List<U3DParentNode>( (Int32) iNumParents );
			m_oChildren = new List<U3DBlockNode>();
		}

		/// <summary>
		/// Adds a U3DParentNode to this node.
		/// </summary>
		/// <param name="parentNode">
		/// The parentnode to add--the name and local parent transform.
		/// </param>
		public void SetParentNode( U3DParentNode parentNode )
		{
			if( ParentNodes == null ||
			    ( ParentNodes.Count > 0 && ParentNodes[0].Name == "" ) )
			{
				ParentNodes = new List<U3DParentNode>();
			}

			ParentNodes.Add( parentNode );
		}

		/// <summary>
		/// Write the U3DParentNodes.
		/// </summary>
		protected void WriteParents()
		{
			var iNumParents = 0;

			if( ParentNodes != null )
			{
				iNumParents = ParentNodes.Count;
			}

			WriteU32( (uint) iNumParents );

			for( Int32 i = 0; i < iNumParents; i++ )
			{
				U3DParentNode pParent = ParentNodes[i];
				pParent.Write( this );
			}
		}

		/// <summary>
		/// Parse the U3DParentNodes.
		/// </summary>
		protected void ParseParents()
		{
			//Read Parents
			var iNumParents = ReadU32();
			ParentNodes = new List<U3DParentNode>( (Int32) iNumParents );

			for( Int32 i = 0; i < iNumParents; i++ )
			{
				ParentNodes.Add( new U3DParentNode( this ) );
			}

			m_oChildren = new List<U3DBlockNode>();
		}

		public void ResetChildren()
		{
			m_oChildren.Clear();
		}

		public void AddChildNode( U3DBlockNode pChildNode )
		{
			m_oChildren.Add( pChildNode );
		}

		public int ChildernCount()
		{
			if( m_oChildren != null )
				return m_oChildren.Count;
			else
				return 0;
		}

		internal void AddModifier(U3DBlockModifier pModifier )
		{
			if (pModifier != null)
			{
				if (pModifier is U3DBlockAnimationModifier)
				{
					if (this.m_oAnimationModifier == null)
					{
						this.m_oAnimationModifier = pModifier as U3DBlockAnimationModifier;
					}
					else
					{
						Logging.DoMessageDebug("More than one Animation Modifier");
					}
				}
				else if (pModifier is U3DBlockShadingModifier)
				{
					if (this.m_oShadingModifier == null)
					{
						this.m_oShadingModifier = pModifier as U3DBlockShadingModifier;
					}
					else
					{
						Logging.DoMessageDebug("More than one Shading Modifier");
					}
				}
				else if( pModifier is U3DBlock2DGlyphModifier )
				{
				}
				else if( pModifier is U3DBlockBoneWeightModifier )
				{
				}
				else if( pModifier is U3DBlockCLODModifier )
				{
				}
				else
				{
					Logging.DoMessageDebug("Unknown Modifier");
				}
			}
			else
			{
				Logging.DoMessageDebug("Non Modifier in Chain");
			}
		}
	}
}
