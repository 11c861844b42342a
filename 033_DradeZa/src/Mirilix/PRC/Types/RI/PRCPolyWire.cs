/*
 * Represents a polyline wire item whose line segments are stored in the shared tessellation table
 * and referenced by TessIndex. It is either built from in-memory lines, which are registered in
 * the file structure, or read from a PRC stream. Write outputs the type code, base fields and user
 * data in the order ReadFromFile reads them. BuildPart applies any local coordinate system,
 * fetches the tessellation and wraps the resulting part in a one-child group.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using Mirilix.PRC.Content.FileStructure;
using Mirilix.PRC.Types.GeneralTopology;
using Mirilix.PRC.Types.ASM;
using Mirilix.PRC.Types.Tess;
using Mirilix.NORTEVEX;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.Util.Logging;

namespace Mirilix.PRC.Types.RI {
    public class PRCPolyWire : APRCRepresentationItem {
        private PRCUserData m_oUserData;

        /// <summary>
        /// PRC:Analytical:WireData:UserData
        /// </summary>
        public PRCUserData UserData {
            get { return m_oUserData; }
            private set { m_oUserData = value; }
        }

        public PRCPolyWire() : base( TYPE_RI_PolyWire ) {
            UserData = null;
        }

        /// <summary>
        /// Adds pLines to the tessellation store and keeps the returned index. A coordinate system
        /// index of -1 means the parent matrix is used unchanged.
        /// </summary>
        public PRCPolyWire( PRCFileStructure pFileStructure, Part3DLines pLines ) : base( TYPE_RI_PolyWire ) {
            ContentPRCBaseWithGraphics = new PRCContentPRCBaseWithGraphics( pFileStructure.ParentFile, IsReferenceable, "surface" );
            LocalCoordSystemIndex = -1;
            TessIndex = pFileStructure.FileStructureTessellation.PRCTessBaseDataAdd( pLines );
            UserData = new PRCUserData();
        }

        /// <summary>
        /// Returns null when the leading type code, read only if bReadEntityTypeFirst is true, does
        /// not match.
        /// </summary>
        internal static PRCPolyWire ReadFromFile( PRCReader a, bool bReadEntityTypeFirst = true ) {
            if ( bReadEntityTypeFirst ) {
                if ( a.ReadUnsignedInteger() != TYPE_RI_PolyWire ) {
                    return null;
                }
            }
            a.Indent( "PolyWire" );
            PRCPolyWire PolyWire = new PRCPolyWire();
            PolyWire.ReadBase( a );
            PolyWire.UserData = PRCUserData.Read( a );
            a.Dedent( "PolyWire" );
            return PolyWire;
        }
        internal override void Write( PRCWriter pWriter ) {
            pWriter.WriteUnsignedInteger( TYPE_RI_PolyWire );
            WriteBase( pWriter );
            UserData.PRCUserDataWrite( pWriter );
        }

        internal override APart3D BuildPart( Device pDevice, Annotation3D pAnnotation3D, Matrix pParentMatrix, Shader3D pShader, PRCProductOccurrence pParentPO ) {
            Matrix f = pParentMatrix;
            if ( LocalCoordSystemIndex != -1 ) {
                // The local matrix goes on the left, so it is applied before the parent transform.
                f = FileStructure.FileStructureGlobals.GlobalData.CoordSystems[ LocalCoordSystemIndex ].ToMatrix() * f;
            }
            string name = ContentPRCBaseWithGraphics.ContentPRCBase.Name;
            APRCTessBase v = FileStructure.FileStructureTessellation.Tessellations[ TessIndex ];

            if ( v == null ) {
                throw new Exception( "null tessellation data - can't build " + name );
            }

            // No shader list is passed, and visibility is always FrontAndBack for wires.
            APart3D ap3d = v.BuildPart( pDevice, pAnnotation3D, name, f, ModelVisible.FrontAndBack, null );
            List<APart3D> l = new List<APart3D>( 1 );
            l.Add( ap3d );
            string nodeName = name ?? "node";
            // The group id is the name, a dot, the element type in decimal and the parent
            // reference count joined together. The group carries the same matrix f that was given
            // to the part.
            return new Part3DGroup( pDevice, pAnnotation3D, nodeName, nodeName + "." + ElementType.ToString( "D" ) + pParentPO.RefCountData.Refcount, l, f );
        }
    }
}
