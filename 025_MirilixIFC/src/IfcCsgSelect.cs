/*
 * Wraps either a boolean result or a 3D primitive as one select value, with at most one of the two
 * fields expected to be set. The static generator checks the current token for a reference first
 * and then for one of the two type names. A match is handed, at the same position, to that type's
 * own generator. ResolveReferences fills or replaces the fields from the dictionary, and GetValue
 * returns whichever field is set, checking the boolean result first.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcCsgSelect : IFCSelectType
    {
        /// <summary>
        /// The two fields hold the candidate values; Reset and the constructors start both at null.
        /// </summary>
        protected IfcBooleanResult m_oIfcBooleanResult = null;
        protected IfcCsgPrimitive3D m_oIfcCsgPrimitive3D = null;


        public IfcCsgSelect(int index = -1)
            : base(index)
        {
            Reset();
        }
        public IfcCsgSelect(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Reset();
        }
        /// <summary>
        /// Stores obj in the field matching its type; an object of neither type leaves both fields
        /// null.
        /// </summary>
        public IfcCsgSelect(IFCBasicObject obj, int index = -1)
            : base(index)
        {
            Reset();
            SetValue(obj);
        }

        /// <summary>
        /// Returns a select placeholder for a reference, a select wrapping a parsed member, or null
        /// when the token matches neither type name.
        /// </summary>
        public static IFCBasicObject GenerateIfcCsgSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcCsgSelect ifcClass = new IfcCsgSelect(index);

            // check if this select
            string sType = entityTokens[position].EntityTokenBuffer.ToUpper();
            // is a reference to an object
            int refIndex = IFCDataTransformation.GetReferenceIndex(sType);
            if (refIndex >= 0)
            {
                // A reference consumes one token and returns a new placeholder instead of the
                // object created above.
                ++position;
                return new IfcCsgSelect(new IFCObjectReference(refIndex));
            }

            // check if IfcBooleanResult
            if ("IFCBOOLEANRESULT" == sType)
            {
                // Position is not advanced here; the member's own generator starts at the same
                // token and receives the same index.
                ifcClass.m_oIfcBooleanResult = (IfcBooleanResult)IfcBooleanResult.GenerateIfcBooleanResultFromEntityTokenList(entityTokens, ref position, index);
                return ifcClass;
            }

            // check if IfcCsgPrimitive3D
            if ("IFCCSGPRIMITIVE3D" == sType)
            {
                ifcClass.m_oIfcCsgPrimitive3D = (IfcCsgPrimitive3D)IfcCsgPrimitive3D.GenerateIfcCsgPrimitive3DFromEntityTokenList(entityTokens, ref position, index);
                return ifcClass;
            }


            // An unmatched token leaves position unchanged and discards the object created above.
            return null;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary) return;
            base.ResolveReferences(objectDictionary);

            int objectIndex = 0;
            // The lookup uses the index held by the base rather than either member's reference.
            objectIndex = m_iIndex;
            // If this select's own index is not in the dictionary, neither field is resolved or
            // filled.
            if (false == objectDictionary.ContainsKey(objectIndex)) return; // if this couldn't find the object at the index given

            // A member that is a reference is replaced only when its index is found. Otherwise the
            // placeholder stays.
            if (m_oIfcBooleanResult != null && m_oIfcBooleanResult.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcBooleanResult.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcBooleanResult = resolved as IfcBooleanResult;
            }
            else if (null == m_oIfcBooleanResult)
                m_oIfcBooleanResult = objectDictionary[objectIndex] as IfcBooleanResult;

            if (m_oIfcCsgPrimitive3D != null && m_oIfcCsgPrimitive3D.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcCsgPrimitive3D.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcCsgPrimitive3D = resolved as IfcCsgPrimitive3D;
            }
            else if (null == m_oIfcCsgPrimitive3D)
                m_oIfcCsgPrimitive3D = objectDictionary[objectIndex] as IfcCsgPrimitive3D;


        } // end ResolveReferences


        /// <summary>
        /// The two checks are independent and neither clears the other field, so calling this again
        /// can leave both fields set.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj is IfcBooleanResult)
                m_oIfcBooleanResult = obj as IfcBooleanResult;

            if (obj is IfcCsgPrimitive3D)
                m_oIfcCsgPrimitive3D = obj as IfcCsgPrimitive3D;

        }

        /// <summary>
        /// The boolean result wins when both fields are set.
        /// </summary>
        public override IFCBasicObject GetValue()
        {
            if (null != m_oIfcBooleanResult)
                return m_oIfcBooleanResult;

            if (null != m_oIfcCsgPrimitive3D)
                return m_oIfcCsgPrimitive3D;

            return null;
        }

        /// <summary>
        /// Clears both fields so that SetValue in the third constructor starts from an empty
        /// select.
        /// </summary>
        protected void Reset()
        {
            m_oIfcBooleanResult = null;
            m_oIfcCsgPrimitive3D = null;
        }
    }
}
