using System;
using Mirilix.NORTEVEX.U3D.Blocks;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.U3D.Blocks
{
	public class U3DBlockGroupNode : U3DBlockNode
	{
		/// <summary>
		/// Initialization method that creates a U3DBlockGroupNode
		/// using a U3DFile as its only parameter.
		/// </summary>
		/// <param name="pU3DFile">
		/// The file that will contain this U3DBlockGroupNode.
		/// </param>
		/// <returns>The U3DBlockGroupNode that resulted from using the only state of
		/// a U3DFile.</returns>
		internal static U3DBlockGroupNode Create(U3DFile pU3DFile )
		{
			return new U3DBlockGroupNode( pU3DFile, BLOCK_GROUP_NODE, null );
		}

		public U3DBlockGroupNode( U3DFile pU3DFile, uint pType, IU3DReader pU3DReader ) :
			base( pU3DFile, pType, pU3DReader )
		{
			if( pU3DReader == null )
			{
				Name = String.Empty;
				DefaultParents();
			}
		}

		/// <summary>
		/// Constructor for a U3DBlockGroupNode that has one node.
		/// </summary>
		/// <param name="name">
		/// The name of the node.
		/// </param>
		public U3DBlockGroupNode( String name ) :
			base( 0xFFFFFF21u )
		{
			Name = name;
			var oParent = new U3DParentNode( "" );
			SetParentNode( oParent );
			m_iDataSize = GetSize();
		}

		public U3DBlockGroupNode( String name, String parentNodeName ) :
			base( 0xFFFFFF21u )
		{
			Name = name;
			DefaultParents();

			var oParent = new U3DParentNode( parentNodeName );
			SetParentNode( oParent );
			m_iDataSize = GetSize();
		}

		public U3DBlockGroupNode( String name, String parentNodeName, BBMatrix44 parentMatrix ) :
			base( 0xFFFFFF21u )
		{
			Name = name;
			DefaultParents();

			var oParent = new U3DParentNode( parentNodeName, parentMatrix );
			SetParentNode( oParent );
			m_iDataSize = GetSize();
		}

		/// <summary>
		/// Returns the block's size.
		/// </summary>
		public Int32 GetSize()
		{
			var iSize = 2; // Name length
			if( Name != null )
				iSize += Name.Length;
			iSize += 4; // Number of parents
			if( ParentNodes != null )
			{
				foreach( var oParent in ParentNodes )
				{
					iSize += oParent.GetSize();
				}
				
			}
			return iSize;
		}

		protected override void ParseData()
		{
			Name = ReadString();
			ParseParents();
		}

		protected override void WriteData()
		{
			WriteString( Name );
			WriteParents();
		}

		public override string ToString()
		{
			return "Block GroupNode";
		}
	}
}
