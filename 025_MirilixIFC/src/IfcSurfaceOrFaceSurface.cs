/*
 * Holds one of three alternatives — a surface, a face surface or a face-based surface model — as a
 * select value, with one field per alternative and all three null after construction. The static
 * generator returns a reference-only wrapper for a reference token, or delegates to the matching
 * alternative's generator and stores its result in that field. ResolveReferences fills fields from
 * the model dictionary, and GetValue reports the first non-null field in a fixed order. SetValue
 * and resolution can leave more than one field set.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcSurfaceOrFaceSurface : IFCSelectType
    {
        /// <summary>
        /// The static generator sets at most one of these three fields; GetValue checks them in
        /// declaration order.
        /// </summary>
        protected IfcSurface m_oIfcSurface;
        protected IfcFaceSurface m_oIfcFaceSurface;
        protected IfcFaceBasedSurfaceModel m_oIfcFaceBasedSurfaceModel;

        #region Class Constructor(s)

        public IfcSurfaceOrFaceSurface(int index = -1)
            : base(index)
        {
            Reset();
        }

        public IfcSurfaceOrFaceSurface(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Reset();
        }

        /// <summary>
        /// Wraps an existing object: Reset clears all fields, then SetValue stores obj in each
        /// field whose type it matches.
        /// </summary>
        public IfcSurfaceOrFaceSurface(IFCBasicObject obj, int index = -1)
            : base(index)
        {
            Reset();
            SetValue(obj);
        }

        #endregion

        /// <summary>
        /// The reference check runs before the name checks, so a reference token becomes a
        /// placeholder carrying the reference index, not the index argument. The name comparisons
        /// use the whole upper-cased token buffer. On a match position is not advanced here, so the
        /// alternative's generator reads the same token. Any other token returns null and leaves
        /// position unchanged.
        /// </summary>
        public static IFCBasicObject GenerateIfcSurfaceOrFaceSurfaceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            // Created before the token is inspected so that each branch can store its result in
            // the matching field; the index argument is also passed on to that alternative's
            // generator.
            IfcSurfaceOrFaceSurface obj = new IfcSurfaceOrFaceSurface(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer.ToUpper();
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
            if (referenceIndex >= 0)
            {
                ++position;
                return new IfcSurfaceOrFaceSurface(new IFCObjectReference(referenceIndex));
            }

            if (entityTokenBuffer == "IFCSURFACE")
            {
                obj.m_oIfcSurface = (IfcSurface) IfcSurface.GenerateIfcSurfaceFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            if (entityTokenBuffer == "IFCFACESURFACE")
            {
                obj.m_oIfcFaceSurface = (IfcFaceSurface) IfcFaceSurface.GenerateIfcFaceSurfaceFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            if (entityTokenBuffer == "IFCFACEBASEDSURFACEMODEL")
            {
                obj.m_oIfcFaceBasedSurfaceModel = (IfcFaceBasedSurfaceModel) IfcFaceBasedSurfaceModel.GenerateIfcFaceBasedSurfaceModelFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
    
            return null;
        }

        /// <summary>
        /// Does nothing unless the wrapper's own index, m_iIndex, is a dictionary key. A field
        /// holding a placeholder is swapped for the entry at that field's own reference index. A
        /// null field is filled with the entry at the wrapper's index, cast with as. For example,
        /// with m_iIndex 40 and objectDictionary[40] an IfcFaceSurface, the null m_oIfcFaceSurface
        /// gets that object; the other two fields get it only if it is also of their type.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

            referenceIndex = this.m_iIndex;
            if (!objectDictionary.ContainsKey(referenceIndex))
            {
                return;
            }
            if (this.m_oIfcSurface != null && this.m_oIfcSurface.IsReference())
            {
                // The member keeps its reference when the member's own index is absent; only the
                // wrapper's index was checked above.
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcSurface.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcSurface = resolved as IfcSurface;
            }
            else if (m_oIfcSurface == null)
            {
                m_oIfcSurface = objectDictionary[referenceIndex] as IfcSurface;
            }

            if (this.m_oIfcFaceSurface != null && this.m_oIfcFaceSurface.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcFaceSurface.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcFaceSurface = resolved as IfcFaceSurface;
            }
            else if (m_oIfcFaceSurface == null)
            {
                m_oIfcFaceSurface = objectDictionary[referenceIndex] as IfcFaceSurface;
            }


            if (this.m_oIfcFaceBasedSurfaceModel != null && this.m_oIfcFaceBasedSurfaceModel.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(this.m_oIfcFaceBasedSurfaceModel.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcFaceBasedSurfaceModel = resolved as IfcFaceBasedSurfaceModel;
            }
            else if (m_oIfcFaceBasedSurfaceModel == null)
            {
                m_oIfcFaceBasedSurfaceModel = objectDictionary[referenceIndex] as IfcFaceBasedSurfaceModel;
            }
        }

        /// <summary>
        /// Fields are not cleared first, so a later call adds to earlier values instead of
        /// replacing a different alternative. An obj that matches none of the three types, or a
        /// null obj, changes nothing.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj as IfcSurface != null)
            {
                this.m_oIfcSurface = obj as IfcSurface;
            }
            if (obj as IfcFaceSurface != null)
            {
                this.m_oIfcFaceSurface = obj as IfcFaceSurface;
            }
            if (obj as IfcFaceBasedSurfaceModel != null)
            {
                this.m_oIfcFaceBasedSurfaceModel = obj as IfcFaceBasedSurfaceModel;
            }
        }

        /// <summary>
        /// Priority is surface, then face surface, then face-based surface model; null means no
        /// alternative is set.
        /// </summary>
        public override IFCBasicObject GetValue()
        {
            if (this.m_oIfcSurface != null)
            {
                return this.m_oIfcSurface;
            }
            if (this.m_oIfcFaceSurface != null)
            {
                return this.m_oIfcFaceSurface;
            }
            if (this.m_oIfcFaceBasedSurfaceModel != null)
            {
                return this.m_oIfcFaceBasedSurfaceModel;
            }

            return null;
        }

        /// <summary>
        /// Called by every constructor so that all fields start null before any value is stored.
        /// </summary>
        protected void Reset()
        {
            m_oIfcSurface = null;
            m_oIfcFaceSurface = null;
            m_oIfcFaceBasedSurfaceModel = null;
        }


    }
}
