/*
 * Groups a list of representation items read from a PRC stream and renders them as one node.
 * ReadFromFile reads the count, then reads each child through the generic ReadPRCObject
 * dispatcher, so sets can nest, and finally reads the user data. BuildPart builds every child with
 * the caller's matrix, shader and product occurrence. It collects the non-null results under a
 * group with an identity matrix, since the children already carry the full transform.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using Mirilix.NORTEVEX;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Utilities;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.FileStructure;
using Mirilix.PRC.Types.GeneralTopology;
using Mirilix.PRC.Types.ASM;
using Mirilix.PRC.Types.RI.Representation.Set;

namespace Mirilix.PRC.Types.RI {
    public class PRCSet : APRCRepresentationItem {
        /// <summary>
        /// Shared by all instances for the life of the process. Each BuildPart of an unnamed set
        /// increments it, so names run set1, set2 and so on, and building the same set again gives
        /// it a new name.
        /// </summary>
        private static int m_iNodeCount;
        private UInt32 m_iItemCount;
        private APRCRepresentationItem[] m_oItems;
        private PRCUserData m_oUserData;

        /// <summary>
        /// PRC:Geometry:Set:ItemCount
        /// </summary>
        public UInt32 ItemCount {
            get { return m_iItemCount; }
            private set { m_iItemCount = value; }
        }
        /// <summary>
        /// Get the items
        /// </summary>
        public APRCRepresentationItem[] Items {
            get { return m_oItems; }
            private set { m_oItems = value; }
        }

        /// <summary>
        /// PRC:Geometry:Set:UserData
        /// </summary>
        public PRCUserData UserData {
            get { return m_oUserData; }
            private set { m_oUserData = value; }
        }

        static PRCSet() { m_iNodeCount = 0; }

        public PRCSet() : base( TYPE_RI_SET ) {
            ItemCount = 0;
            Items = null;
            UserData = null;
        }

        internal static PRCSet ReadFromFile( PRCReader a, PRCFileStructure b, bool bReadEntityTypeFirst = true ) {
            if ( bReadEntityTypeFirst ) {
                if ( a.ReadUnsignedInteger() != TYPE_RI_SET ) {
                    return null;
                }
            }
            a.Indent( "Set" );
            PRCSet PRCSet = new PRCSet();
            PRCSet.FileStructure = b;
            PRCSet.ReadBase( a );
            PRCSet.ItemCount = a.ReadUnsignedInteger( "ItemCount" );
            List<APRCRepresentationItem> items = new List<APRCRepresentationItem>();
            // An ItemCount of zero gives an empty Items array, not null. Each child is read in
            // full before the next, so nested sets are consumed depth-first.
            for ( uint i = 0; i < PRCSet.ItemCount; i++ ) {
                items.Add( APRCRepresentationItem.ReadPRCObject( a, b ) );
            }
            PRCSet.Items = items.ToArray();
            PRCSet.UserData = PRCUserData.Read( a );
            a.Dedent( "Set" );
            return PRCSet;
        }

        internal override void Write( PRCWriter pWriter ) {
            throw new NotImplementedException();
        }

        internal override APart3D BuildPart( Device pDevice, Annotation3D pAnnotation3D, Matrix pParentMatrix, Shader3D pShader, PRCProductOccurrence pParentPO ) {
            List<APart3D> l = new List<APart3D>();
            // Children that build to null are left out, so the group may hold fewer parts than
            // ItemCount.
            for ( int i = 0; i < ItemCount; i++ ) {
                APart3D ap3d = Items[ i ].BuildPart( pDevice, pAnnotation3D, pParentMatrix, pShader, pParentPO );
                if ( ap3d != null ) { l.Add( ap3d ); }
            }
            string name = ContentPRCBaseWithGraphics.ContentPRCBase.Name;
            if ( name == null ) {
                // Pre-increment makes the first generated name set1, not set0.
                name = "set" + ( ++m_iNodeCount );
            }
            return new Part3DGroup( pDevice, pAnnotation3D, name, name + "." + ElementType.ToString( "D" ) + pParentPO.RefCountData.Refcount, l, Matrix.Identity );
        }
    }
}
