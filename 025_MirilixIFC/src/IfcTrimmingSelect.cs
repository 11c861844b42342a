/*
 * Holds one of two values, a Cartesian point or a parameter value, behind a common select wrapper.
 * The generator compares the upper-cased token with each type name and delegates to that type's
 * generator, or returns a reference-only instance. ResolveReferences later fills the held value
 * from the dictionary, using either the member's own reference or this object's index. SetValue
 * and GetValue set and read whichever member is held, and the point takes precedence.
 */
using System.Collections.Generic;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// IfcTrimmingSelect = SELECT
    ///  (IfcCartesianPoint
    ///  ,IfcParameterValue)
    /// )
    /// ;
    /// </summary>
    public class IfcTrimmingSelect : IFCSelectType
    {
        /// <summary>
        /// At most one of these is expected to be set; Reset clears both.
        /// </summary>
        protected IfcCartesianPoint m_oIfcCartesianPoint;
        protected IfcParameterValue m_oIfcParameterValue;

        #region Constructors

        public IfcTrimmingSelect(int index = -1)
            : base(index)
        {
            Reset();
        }

        public IfcTrimmingSelect(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Reset();
        }

        /// <summary>
        /// Reset runs before SetValue, so an object of neither type leaves both members null.
        /// </summary>
        public IfcTrimmingSelect(IFCBasicObject obj, int index = -1)
            : base(index)
        {
            Reset();
            SetValue(obj);
        }

        #endregion Constructors

        public static new IFCBasicObject GenerateIfcTrimmingSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcTrimmingSelect ret = new IfcTrimmingSelect(index);
            // The buffer is upper-cased before comparison, so the type names match whatever the
            // input case.
            string tokenBuffer = entityTokens[position].EntityTokenBuffer.ToUpper();
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
            // A reference returns a fresh reference-only instance, and the ret built above is
            // discarded.
            if (referenceIndex >= 0)
            {
                position++;
                return new IfcTrimmingSelect(new IFCObjectReference(referenceIndex));
            }
            else if (tokenBuffer == "IFCCARTESIANPOINT")
            {
                // Position is not advanced here; the point generator starts on the same token and
                // moves position as it consumes.
                ret.m_oIfcCartesianPoint = IfcCartesianPoint.GenerateIfcCartesianPointFromEntityTokenList(entityTokens, ref position, index) as IfcCartesianPoint;

                return ret;
            }
            else if (tokenBuffer == "IFCPARAMETERVALUE")
            {
                ret.m_oIfcParameterValue = IfcParameterValue.GenerateIfcParameterValueFromEntityTokenList(entityTokens, ref position, index) as IfcParameterValue;

                return ret;
            }

            // Could not match the real class
            return null;
        }

        /// <summary>
        /// Unlike the entity classes, a reference whose index is missing is left in place rather
        /// than set to null.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            // Only atom / enumeration class hold a m_oObjectReference member
            // and thus requires resolving. All non-atom / non-enum classes
            // only hold the actual typed members.
            int resolvedIndex = 0;

            // IfcCartesianPoint
            resolvedIndex = m_iIndex;
            // Resolution goes on only when this object's own index is a key; otherwise neither
            // member changes.
            if (!objectDictionary.ContainsKey(resolvedIndex))
            {
                return;
            }

            if (null != m_oIfcCartesianPoint && m_oIfcCartesianPoint.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcCartesianPoint.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcCartesianPoint = resolved as IfcCartesianPoint;
            }
            else if (null == m_oIfcCartesianPoint)
            {
                // A null member is filled from the entry at this object's own index; the as cast
                // yields null unless that entry is a point.
                m_oIfcCartesianPoint = objectDictionary[resolvedIndex] as IfcCartesianPoint;
            }

            // IfcParameterValue
            if (null != m_oIfcParameterValue && m_oIfcParameterValue.IsReference())
            {
                // resolvedIndex still holds m_iIndex here, which the null branch below uses.
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcParameterValue.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcParameterValue = resolved as IfcParameterValue;
            }
            else if (null == m_oIfcParameterValue)
            {
                // Uses the same lookup as the point branch, so a stored object that is not a
                // parameter value leaves this member null.
                m_oIfcParameterValue = objectDictionary[resolvedIndex] as IfcParameterValue;
            }
        }

        public override void SetValue(IFCBasicObject obj)
        {
            // These are two separate checks, not an else-if, and the other member is not cleared.
            // Setting a value of the second type therefore leaves both set, and GetValue keeps
            // returning the point.
            if (obj is IfcCartesianPoint)
            {
                m_oIfcCartesianPoint = obj as IfcCartesianPoint;
            }

            if (obj is IfcParameterValue)
            {
                m_oIfcParameterValue = obj as IfcParameterValue;
            }
        }

        /// <summary>
        /// Returns the point first, then the parameter value, then null when neither is held.
        /// </summary>
        public override IFCBasicObject GetValue()
        {
            if (null != m_oIfcCartesianPoint)
            {
                return m_oIfcCartesianPoint;
            }

            if (null != m_oIfcParameterValue)
            {
                return m_oIfcParameterValue;
            }

            return null;
        }

        protected void Reset()
        {
            m_oIfcCartesianPoint = null;
            m_oIfcParameterValue = null;
        }
    }
}
