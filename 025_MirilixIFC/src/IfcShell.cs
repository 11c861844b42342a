/*
 * Wraps a closed or an open shell as a select value. The generator uppercases the current token
 * and either returns a reference placeholder, or hands the same position to the matching type's
 * generator and stores the result. The type names must match the whole token. GetValue returns
 * whichever field is set, checking the closed shell first, and SetValue fills the field that
 * matches the object's type. ResolveReferences swaps reference fields for dictionary entries. It
 * can also fill empty fields from the entry at this wrapper's own index.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcShell : IFCSelectType
    {
        protected IfcClosedShell m_oIfcClosedShell = null;
        protected IfcOpenShell m_oIfcOpenShell = null;

        /// <summary>
        /// Every constructor clears both fields before SetValue runs, so a new wrapper starts
        /// empty.
        /// </summary>
        public IfcShell(int index = -1) : base(index) { Reset(); }
        public IfcShell(IFCObjectReference objectReference) : base(objectReference) { Reset(); }
        public IfcShell(IFCBasicObject obj, int index = -1) : base(index) { Reset(); SetValue(obj); }

        #region Generators

        public static IFCBasicObject GenerateIfcShellFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            IfcShell obj = new IfcShell(index);

            // The comparisons below use the whole uppercased buffer, so the type names match
            // regardless of letter case; the reference test also sees the uppercased text.
            string tokenUpperCase = entityTokens[position].EntityTokenBuffer.ToUpper();
            int refernceIndex = IFCDataTransformation.GetReferenceIndex(tokenUpperCase);
            if (refernceIndex >= 0)
            {
                ++position;
                return new IfcShell(new IFCObjectReference(refernceIndex));
            }
            if (tokenUpperCase == "IFCCLOSEDSHELL")
            {
                // Position is not advanced here because the inner generator consumes the type
                // token and its list itself. index is passed on so the inner object gets the same
                // index. A null result still returns the wrapper, with that field empty.
                obj.m_oIfcClosedShell = (IfcClosedShell)IfcClosedShell.GenerateIfcClosedShellFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            if (tokenUpperCase == "IFCOPENSHELL")
            {
                obj.m_oIfcOpenShell = (IfcOpenShell)IfcOpenShell.GenerateIfcOpenShellFromEntityTokenList(entityTokens, ref position, index);
                return obj;
            }
            // Any other token returns null without advancing. The item loop in
            // IfcShellBasedSurfaceModel copes with this by capping iterations at the child count.
            return null;
        }

        #endregion

        #region Resolve References

        /// <summary>
        /// Nothing changes unless m_iIndex is a key. If it is, a reference field is replaced by its
        /// entry, or left as it is when that index is missing. An empty field takes the entry at
        /// m_iIndex when that entry has the field's type. Example: for a wrapper with index 40
        /// whose entry is an IfcOpenShell, the closed field stays null and the open field receives
        /// the entry.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;
            referenceIndex = m_iIndex;
            if (!objectDictionary.ContainsKey(referenceIndex))
            {
                return;
            }

            if (m_oIfcClosedShell != null && m_oIfcClosedShell.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcClosedShell.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcClosedShell = resolved as IfcClosedShell;
            }
            else if (m_oIfcClosedShell == null)
            {
                m_oIfcClosedShell = objectDictionary[referenceIndex] as IfcClosedShell;
            }
            if (m_oIfcOpenShell != null && m_oIfcOpenShell.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcOpenShell.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcOpenShell = resolved as IfcOpenShell;
            }
            else if (m_oIfcOpenShell == null)
            {
                m_oIfcOpenShell = objectDictionary[referenceIndex] as IfcOpenShell;
            }
        }

        #endregion

        /// <summary>
        /// Every type test runs. An object of neither type leaves both fields as they were.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj is IfcClosedShell) { m_oIfcClosedShell = obj as IfcClosedShell; }
            if (obj is IfcOpenShell) { m_oIfcOpenShell = obj as IfcOpenShell; }
        }
        /// <summary>
        /// The closed shell is returned when both fields are set.
        /// </summary>
        public override IFCBasicObject GetValue()
        {
            if (m_oIfcClosedShell != null) { return m_oIfcClosedShell; }
            if (m_oIfcOpenShell != null) { return m_oIfcOpenShell; }

            return null;
        }

        protected void Reset()
        {
            m_oIfcClosedShell = null;
            m_oIfcOpenShell = null;
        }
    }
}
