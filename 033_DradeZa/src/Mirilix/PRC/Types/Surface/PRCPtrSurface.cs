/*
 * Resolves a surface field that is either stored inline or points back to a surface read earlier
 * in the same topology context. Inline surfaces are registered in the context's
 * SurfaceReferenceDictionary under 1-based ids assigned in read order. Later references look them
 * up by that id.
 */
using System;
using Mirilix.Util.Logging;
using Mirilix.Util.Collections;
using Mirilix.PRC.Types.Surface;
using Mirilix.PRC.Types.Topology;
using Mirilix.PRC.Types.ASM;

namespace Mirilix.PRC.Types.Surface {
    /// <summary>
    /// PRC:Surface:PtrSurface
    /// </summary>
    public class PRCPtrSurface {
        private bool m_bIsReference;
        private APRCSurface m_oActualEntity;
        private uint m_iEntityId;

        /// <summary>
        /// PRC:Surface:PtrSurface:IsReference
        /// </summary>
        public bool IsReference {
            get { return m_bIsReference; }
            private set { m_bIsReference = value; }
        }

        /// <summary>
        /// PRC:Surface:PtrSurface:Index
        /// </summary>
        public APRCSurface ActualEntity {
            get { return m_oActualEntity; }
            private set { m_oActualEntity = value; }
        }

        /// <summary>
        /// PRC:Surface:PtrSurface:EntityId
        /// </summary>
        public uint EntityId {
            get { return m_iEntityId; }
            private set { m_iEntityId = value; }
        }

        public PRCPtrSurface() {
            IsReference = false;
            ActualEntity = null;
            EntityId = 0;
        }

        internal static PRCPtrSurface ReadFromFile( PRCReader prcReader, PRCTopoContext prcTopoContext ) {
            PRCPtrSurface PRCPtrSurface = new PRCPtrSurface();
            prcReader.Indent( "PtrSurface" );
            PRCPtrSurface.IsReference = prcReader.ReadBoolean( "IsReference" );
            if ( !PRCPtrSurface.IsReference ) {
                // The slot is reserved before reading so that surfaces nested inside this one get
                // later ids. With an empty dictionary this surface gets id 1, and a nested inline
                // surface read during the call gets id 2.
                int iIndex = prcTopoContext.SurfaceReferenceDictionary.Count + 1;
                prcTopoContext.SurfaceReferenceDictionary[ iIndex ] = null;
                PRCPtrSurface.ActualEntity = APRCSurface.ReadFromFile( prcReader, prcTopoContext );
                // resolve reference
                prcTopoContext.SurfaceReferenceDictionary[ iIndex ] = PRCPtrSurface.ActualEntity;
            } else {
                PRCPtrSurface.EntityId = prcReader.ReadUnsignedInteger( "Index" );
                // A reference to a slot still reserved by an enclosing surface that is being read
                // yields null here.
                PRCPtrSurface.ActualEntity = prcTopoContext.SurfaceReferenceDictionary[ (int) PRCPtrSurface.EntityId ];
            }
            prcReader.Dedent( "PtrSurface" );
            return PRCPtrSurface;
        }

        /// <summary>
        /// References are looked up again on each call, so a slot filled after ReadFromFile
        /// returned is seen here, unlike the value cached in ActualEntity.
        /// </summary>
        internal APRCSurface GetActualEntity( PRCTopoContext prcTopoContext ) {
            if ( IsReference ) {
                return prcTopoContext.SurfaceReferenceDictionary[ (int) EntityId ];
            } else {
                return ActualEntity;
            }
        }
    }
}
