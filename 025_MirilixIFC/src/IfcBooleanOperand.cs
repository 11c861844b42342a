/*
 * Holds one value of a select that may be a solid model, a half-space solid, a Boolean result or a
 * CSG primitive, kept in four slots; GetValue reports the first non-null slot in that fixed order.
 * The generator either returns a link placeholder or hands the token to the matching type's own
 * generator. ResolveReferences later replaces linked slots with objects from the dictionary and
 * fills empty slots from the entry under this object's own index. Reset runs in every constructor,
 * so all slots start null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcBooleanOperand : IFCSelectType
    {
        /// <summary>
        /// The four slots are not exclusive, because SetValue and ResolveReferences can fill more
        /// than one of them.
        /// </summary>
        protected IfcSolidModel m_oIfcSolidModel;
        protected IfcHalfSpaceSolid m_oIfcHalfSpaceSolid;
        protected IfcBooleanResult m_oIfcBooleanResult;
        protected IfcCsgPrimitive3D m_oIfcCsgPrimitive3D;

        public IfcBooleanOperand(int index = -1) : base(index)
        {
            Reset();
        }
        public IfcBooleanOperand(IFCObjectReference objectReference) : base(objectReference)
        {
            Reset();
        }
        /// <summary>
        /// Wraps an existing object: after Reset, SetValue stores it in each slot whose type it
        /// matches.
        /// </summary>
        public IfcBooleanOperand(IFCBasicObject obj, int index = -1) : base(index)
        {
            Reset();
            SetValue(obj);
        }

        public static IFCBasicObject GenerateIfcBooleanOperandFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if ((null == entityTokens) || (position >= entityTokens.Count)) return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            // This instance is built before the link check, so in the link case it is discarded
            // and the returned placeholder carries only the link number.
            IfcBooleanOperand oIfcBooleanOperand = new IfcBooleanOperand(index);
            // The whole token is upper-cased and compared for equality with each type name, so a
            // token carrying anything beyond the bare name matches none of them.
            string memberToken = entityTokens[position].EntityTokenBuffer.ToUpper();

            int refLink = IFCDataTransformation.GetReferenceIndex(memberToken);
            if (refLink >= 0)
            {
                ++position;
                return new IfcBooleanOperand(new IFCObjectReference(refLink));
            }

            // 1. IfcSolidModel -------------------
            if (memberToken == "IFCSOLIDMODEL")
            {
                // Position is passed on unchanged, so the called generator starts at the type
                // token itself.
                oIfcBooleanOperand.m_oIfcSolidModel = (IfcSolidModel)IfcSolidModel.GenerateIfcSolidModelFromEntityTokenList(entityTokens, ref position, index);
                return oIfcBooleanOperand;
            }

            // 2. IfcHalfSpaceSolid -------------------
            if (memberToken == "IFCHALFSPACESOLID")
            {
                oIfcBooleanOperand.m_oIfcHalfSpaceSolid = (IfcHalfSpaceSolid)IfcHalfSpaceSolid.GenerateIfcHalfSpaceSolidFromEntityTokenList(entityTokens, ref position, index);
                return oIfcBooleanOperand;
            }

            // 3. IfcBooleanResult -------------------
            if (memberToken == "IFCBOOLEANRESULT")
            {
                oIfcBooleanOperand.m_oIfcBooleanResult = (IfcBooleanResult)IfcBooleanResult.GenerateIfcBooleanResultFromEntityTokenList(entityTokens, ref position, index);
                return oIfcBooleanOperand;
            }

            // 4. IfcCsgPrimitive3D -------------------
            if (memberToken == "IFCCSGPRIMITIVE3D")
            {
                oIfcBooleanOperand.m_oIfcCsgPrimitive3D = (IfcCsgPrimitive3D)IfcCsgPrimitive3D.GenerateIfcCsgPrimitive3DFromEntityTokenList(entityTokens, ref position, index);
                return oIfcBooleanOperand;
            }
            // No match returns null and leaves position where it was, so the caller's next read
            // starts at this same token.
            return null;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary) return;

            //resolve references declared in the base class
            base.ResolveReferences(objectDictionary);

            //assign the default link reference index if there is any.
            int iLinkReferenceIndex = 0;
            // Empty slots are filled from the entry stored under this object's own index; if that
            // key is absent, the method returns before resolving any slot, linked ones included.
            iLinkReferenceIndex = this.m_iIndex;

            if (!objectDictionary.ContainsKey(iLinkReferenceIndex)) return;

            if ((null != m_oIfcSolidModel) && (m_oIfcSolidModel.IsReference()))
            {
                // The member's number is looked up directly, so members checked later that are still
                // null are looked up under this object's index.
                IFCBasicObject resolved;
                // A link whose number is missing from the dictionary is left as the placeholder,
                // while a found entry of another type sets the slot to null.
                if (objectDictionary.TryGetValue(m_oIfcSolidModel.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcSolidModel = resolved as IfcSolidModel;
            }
            else if (null == m_oIfcSolidModel)
            {
                // The as cast leaves the slot null when the entry is of another type; because each
                // empty slot is tried in turn, one entry whose type matches several slot types
                // fills each of them.
                this.m_oIfcSolidModel = objectDictionary[iLinkReferenceIndex] as IfcSolidModel;
            }

            if ((null != m_oIfcHalfSpaceSolid) && (m_oIfcHalfSpaceSolid.IsReference()))
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcHalfSpaceSolid.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcHalfSpaceSolid = resolved as IfcHalfSpaceSolid;
            }
            else if (null == m_oIfcHalfSpaceSolid)
            {
                this.m_oIfcHalfSpaceSolid = objectDictionary[iLinkReferenceIndex] as IfcHalfSpaceSolid;
            }

            if ((null != m_oIfcBooleanResult) && (m_oIfcBooleanResult.IsReference()))
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcBooleanResult.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcBooleanResult = resolved as IfcBooleanResult;
            }
            else if (null == m_oIfcBooleanResult)
            {
                this.m_oIfcBooleanResult = objectDictionary[iLinkReferenceIndex] as IfcBooleanResult;
            }

            if ((null != m_oIfcCsgPrimitive3D) && (m_oIfcCsgPrimitive3D.IsReference()))
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcCsgPrimitive3D.ObjectReference.ReferenceIndex, out resolved))
                    this.m_oIfcCsgPrimitive3D = resolved as IfcCsgPrimitive3D;
            }
            else if (null == m_oIfcCsgPrimitive3D)
            {
                this.m_oIfcCsgPrimitive3D = objectDictionary[iLinkReferenceIndex] as IfcCsgPrimitive3D;
            }
        }

        public override void SetValue(IFCBasicObject obj)
        {
            // The tests are independent and nothing is cleared first, so earlier values in other
            // slots survive and an object matching several types lands in each.
            if (obj is IfcSolidModel) this.m_oIfcSolidModel = obj as IfcSolidModel;
            if (obj is IfcHalfSpaceSolid) this.m_oIfcHalfSpaceSolid = obj as IfcHalfSpaceSolid;
            if (obj is IfcBooleanResult) this.m_oIfcBooleanResult = obj as IfcBooleanResult;
            if (obj is IfcCsgPrimitive3D) this.m_oIfcCsgPrimitive3D = obj as IfcCsgPrimitive3D;
        }
        public override IFCBasicObject GetValue()
        {
            // Priority runs solid model, half-space, Boolean result, then CSG primitive; a later
            // slot is hidden while an earlier one is set.
            if (null != m_oIfcSolidModel) return m_oIfcSolidModel;
            if (null != m_oIfcHalfSpaceSolid) return m_oIfcHalfSpaceSolid;
            if (null != m_oIfcBooleanResult) return m_oIfcBooleanResult;
            if (null != m_oIfcCsgPrimitive3D) return m_oIfcCsgPrimitive3D;

            return null;
        }

        protected void Reset()
        {
            m_oIfcSolidModel = null;
            m_oIfcHalfSpaceSolid = null;
            m_oIfcBooleanResult = null;
            m_oIfcCsgPrimitive3D = null;
        }
    }
}
