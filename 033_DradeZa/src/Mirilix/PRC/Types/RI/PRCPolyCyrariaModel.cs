/*
 * Represents a polygonal model item whose geometry is stored in a shared tessellation table and
 * referenced by TessIndex, not held inline. It can be created from an in-memory mesh, which
 * registers that mesh in the file structure's tessellation list. It can also be read from a PRC
 * stream, and Write emits fields in the same order ReadFromFile reads them. BuildPart turns it
 * into a renderable group: it resolves the transform, chooses a shader, looks up the tessellation
 * and hands mesh creation to it.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using Mirilix.Util.Logging;
using Mirilix.NORTEVEX;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.FileStructure;
using Mirilix.PRC.Types.GeneralTopology;
using Mirilix.PRC.Types.ASM;
using Mirilix.PRC.Types.Tess;

namespace Mirilix.PRC.Types.RI {
    public class PRCPolyCyrariaModel : APRCRepresentationItem {
        /// <summary>
        /// True when the tessellation encloses a volume; BuildPart then makes only front faces
        /// visible.
        /// </summary>
        private bool m_bHasClosedTessellation;
        private PRCUserData m_oUserData;

        /// <summary>
        /// PRC:Analytical:CyrariaData:PolyCyrariaModel:HasClosedTessellation
        /// </summary>
        public bool HasClosedTesselation {
            get { return m_bHasClosedTessellation; }
            private set { m_bHasClosedTessellation = value; }
        }

        /// <summary>
        /// PRC:Analytical:CyrariaData:PolyCyrariaModel:UserData
        /// </summary>
        public PRCUserData UserData {
            get { return m_oUserData; }
            private set { m_oUserData = value; }
        }

        /// <summary>
        /// Leaves graphics data and the tessellation index unset; ReadFromFile uses this
        /// constructor and then fills the fields from the stream.
        /// </summary>
        public PRCPolyCyrariaModel() : base( TYPE_RI_PolyCyrariaModel ) {
            HasClosedTesselation = false;
            UserData = null;
        }

        /// <summary>
        /// Registers pMesh with the file structure's tessellation store and keeps the returned
        /// index. A LocalCoordSystemIndex of -1 means no local transform, so BuildPart uses the
        /// parent matrix unchanged.
        /// </summary>
        public PRCPolyCyrariaModel( PRCFileStructure pFileStructure, PDF.PDFGraphics3D.Part3DMesh pMesh, uint pMeshType ) : base( TYPE_RI_PolyCyrariaModel ) {
            ContentPRCBaseWithGraphics = new PRCContentPRCBaseWithGraphics( pFileStructure.ParentFile, IsReferenceable, "surface" );
            LocalCoordSystemIndex = -1;
            TessIndex = pFileStructure.FileStructureTessellation.PRCTessBaseDataAdd( pMesh, pMeshType );
            HasClosedTesselation = false;
            UserData = new PRCUserData();
        }

        /// <summary>
        /// When bReadEntityTypeFirst is true, the type code is read and checked, and on a mismatch
        /// null is returned with that integer already consumed. Callers that have already read the
        /// code pass false.
        /// </summary>
        internal static PRCPolyCyrariaModel ReadFromFile( PRCReader a, PRCFileStructure b, bool bReadEntityTypeFirst = true ) {
            if ( bReadEntityTypeFirst ) {
                if ( a.ReadUnsignedInteger() != TYPE_RI_PolyCyrariaModel ) {
                    return null;
                }
            }
            a.Indent( "PolyCyrariaModel" );
            PRCPolyCyrariaModel PolyCyrariaModel = new PRCPolyCyrariaModel();
            // Set here because BuildPart resolves coordinate systems, shaders and tessellations
            // through it.
            PolyCyrariaModel.FileStructure = b;
            PolyCyrariaModel.ReadBase( a );
            PolyCyrariaModel.HasClosedTesselation = a.ReadBoolean( "HasClosedTessellation" );
            PolyCyrariaModel.UserData = PRCUserData.Read( a );
            a.Dedent( "PolyCyrariaModel" );
            return PolyCyrariaModel;
        }


        /// <summary>
        /// Emits the type code first so that ReadFromFile with bReadEntityTypeFirst true accepts
        /// the output, then the fields in read order.
        /// </summary>
        internal override void Write( PRCWriter pWriter ) {
            pWriter.WriteUnsignedInteger( TYPE_RI_PolyCyrariaModel );
            WriteBase( pWriter );
            pWriter.WriteBool( HasClosedTesselation );
            UserData.PRCUserDataWrite( pWriter );
        }

        internal override APart3D BuildPart( Device pDevice, Annotation3D pAnnotation3D, Matrix pParentMatrix, Shader3D pShader, PRCProductOccurrence pParentPO ) {
            Matrix f = pParentMatrix;
            if ( LocalCoordSystemIndex != -1 ) {
                // The local matrix is multiplied on the left of the parent, so with SlimDX's
                // row-vector convention the local transform is applied first and the parent
                // transform second.
                f = FileStructure.FileStructureGlobals.GlobalData.CoordSystems[ LocalCoordSystemIndex ].ToMatrix() * f;
            }
            // A line style index on this item overrides the inherited shader. With neither, gss
            // stays null and is passed on as null.
            int n = ContentPRCBaseWithGraphics.GraphicsData.IndexOfLineStyle;
            List<Shader3D> gss = null;
            if ( n != -1 ) {
                Shader3D s = FileStructure.GetFileStructureShader( n, pDevice );
                gss = new List<Shader3D>( 1 );
                gss.Add( s );
            } else if ( pShader != null ) {
                gss = new List<Shader3D>( 1 );
                gss.Add( pShader );
            }
            string name = ContentPRCBaseWithGraphics.ContentPRCBase.Name;

            APRCTessBase v = FileStructure.FileStructureTessellation.Tessellations[ TessIndex ];

            if ( v == null ) {
                throw new Exception( "null tessellation data - can't build " + name );
            }

            // Both sides are drawn unless the tessellation is marked closed, in which case only
            // front faces are visible.
            ModelVisible vis = ModelVisible.FrontAndBack;
            if ( HasClosedTesselation ) {
                vis = ModelVisible.Front;
            }

            APart3D ap3d = v.BuildPart( pDevice, pAnnotation3D, name, f, vis, gss );
            List<APart3D> l = new List<APart3D>( 1 );
            if ( ap3d != null ) { l.Add( ap3d ); }
            string nodeName = name ?? "node";
            // The node id joins the name, a dot, the element type in decimal and the parent
            // occurrence's reference count. The list is empty if the tessellation built nothing.
            return new Part3DGroup( pDevice, pAnnotation3D, nodeName, nodeName + "." + ElementType.ToString( "D" ) + pParentPO.RefCountData.Refcount, l, f );
        }
    }
}
