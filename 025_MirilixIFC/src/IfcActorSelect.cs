/*
 * Wraps a choice among an organization, a person and a person-and-organization in three fields.
 * GenerateIfcActorSelectFromEntityTokenList gives one of two results. A reference token yields an
 * instance that holds only the reference. A recognised entity name makes it hand the unchanged
 * position to that entity's own generator. ResolveReferences later swaps reference placeholders
 * for objects from the dictionary. SetValue stores one alternative, and GetValue reports the first
 * one that is not null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcActorSelect : IFCSelectType
    {
        /// <summary>
        /// Each field holds one alternative of the select. GetValue checks them in declaration
        /// order, so if more than one is set the organization is returned.
        /// </summary>
        protected IfcOrganization m_oIfcOrganization;
        protected IfcPerson m_oIfcPerson;
        protected IfcPersonAndOrganization m_oIfcPersonAndOrganization;

        /// <summary>
        /// Every constructor clears all three alternatives first, so a new instance reports null
        /// from GetValue until a value is set or parsed.
        /// </summary>
        public IfcActorSelect(int index = -1)
            : base(index)
        {
            Reset();
        }
        public IfcActorSelect(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Reset();
        }
        public IfcActorSelect(IFCBasicObject obj, int index = -1)
            : base(index)
        {
            Reset();
            // SetValue ignores objects of any other type, so such an obj leaves all three fields
            // null.
            SetValue(obj);
        }

        /// <summary>
        /// Reads one select value at position and advances position past what it consumed. It
        /// returns null for a null list, an exhausted list or an optional token, which is consumed.
        /// It also returns null for an unrecognised entity name, and then position is left
        /// unchanged.
        /// </summary>
        public static IFCBasicObject GenerateIfcActorSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null
                || position >= entityTokens.Count)
            {
                return null;
            }
            IFCEntityToken currentEntityToken = entityTokens[position];
            if (currentEntityToken.IsOptional())
            {
                position++;
                return null;
            }
            IfcActorSelect controller = new IfcActorSelect(index);

            // The whole token buffer is upper-cased and compared with the entity names, so a token
            // written as ifcperson still selects the person branch.
            string type = currentEntityToken.EntityTokenBuffer.ToUpper();
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(type);
            if (referenceIndex >= 0)
            {
                position++;
                return new IfcActorSelect(new IFCObjectReference(referenceIndex));
            }

            if (type == "IFCORGANIZATION")
            {
                // position is not advanced here. The entity generator consumes the type token and
                // its member list itself, and the parsed entity becomes the only set alternative
                // of controller.
                controller.m_oIfcOrganization = (IfcOrganization)IfcOrganization.GenerateIfcOrganizationFromEntityTokenList(entityTokens, ref position, index);
                return controller;
            }
            if (type == "IFCPERSON")
            {
                controller.m_oIfcPerson = (IfcPerson)IfcPerson.GenerateIfcPersonFromEntityTokenList(entityTokens, ref position, index);
                return controller;
            }
            if (type == "IFCPERSONANDORGANIZATION")
            {
                controller.m_oIfcPersonAndOrganization = (IfcPersonAndOrganization)IfcPersonAndOrganization.GenerateIfcPersonAndOrganizationFromEntityTokenList(entityTokens, ref position, index);
                return controller;
            }

            return null;
        }

        /// <summary>
        /// Swaps reference placeholders in the alternatives for the objects they point to. Nothing
        /// happens unless this object's own index m_iIndex is a key in objectDictionary.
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
            // A referencing alternative is replaced by the dictionary entry at its reference
            // index, and the as-cast yields null if that entry is of another type. A null
            // alternative is instead filled from the entry at referenceIndex, again null unless
            // that entry has the matching type.
            if (m_oIfcOrganization != null
                && m_oIfcOrganization.IsReference()
                && objectDictionary.ContainsKey(m_oIfcOrganization.ObjectReference.ReferenceIndex))
            {
                referenceIndex = m_oIfcOrganization.ObjectReference.ReferenceIndex;
                m_oIfcOrganization = objectDictionary[referenceIndex] as IfcOrganization;
            }
            else if (m_oIfcOrganization == null)
            {
                m_oIfcOrganization = objectDictionary[referenceIndex] as IfcOrganization;
            }
            if (m_oIfcPerson != null
                && m_oIfcPerson.IsReference()
                && objectDictionary.ContainsKey(m_oIfcPerson.ObjectReference.ReferenceIndex))
            {
                referenceIndex = m_oIfcPerson.ObjectReference.ReferenceIndex;
                m_oIfcPerson = objectDictionary[referenceIndex] as IfcPerson;
            }
            else if (m_oIfcPerson == null)
            {
                m_oIfcPerson = objectDictionary[referenceIndex] as IfcPerson;
            }
            if (m_oIfcPersonAndOrganization != null
                && m_oIfcPersonAndOrganization.IsReference()
                && objectDictionary.ContainsKey(m_oIfcPersonAndOrganization.ObjectReference.ReferenceIndex))
            {
                referenceIndex = m_oIfcPersonAndOrganization.ObjectReference.ReferenceIndex;
                m_oIfcPersonAndOrganization = objectDictionary[referenceIndex] as IfcPersonAndOrganization;
            }
            else if (m_oIfcPersonAndOrganization == null)
            {
                m_oIfcPersonAndOrganization = objectDictionary[referenceIndex] as IfcPersonAndOrganization;
            }
        }

        /// <summary>
        /// A matching type check clears all fields before storing obj, so the previous alternative
        /// is dropped. Null, or an object of none of the three types, leaves the fields as they
        /// were.
        /// </summary>
        public override void SetValue(IFCBasicObject obj)
        {
            if (obj is IfcOrganization)
            {
                Reset();
                m_oIfcOrganization = obj as IfcOrganization;
            }
            if (obj is IfcPerson)
            {
                Reset();
                m_oIfcPerson = obj as IfcPerson;
            }
            if (obj is IfcPersonAndOrganization)
            {
                Reset();
                m_oIfcPersonAndOrganization = obj as IfcPersonAndOrganization;
            }
        }

        /// <summary>
        /// Returns the first non-null alternative in the order organization, person,
        /// person-and-organization, or null when none is set.
        /// </summary>
        public override IFCBasicObject GetValue()
        {
            if (m_oIfcOrganization != null)
            {
                return m_oIfcOrganization;
            }
            if (m_oIfcPerson != null)
            {
                return m_oIfcPerson;
            }
            if (m_oIfcPersonAndOrganization != null)
            {
                return m_oIfcPersonAndOrganization;
            }
            return null;
        }

        protected void Reset()
        {
            m_oIfcOrganization = null;
            m_oIfcPerson = null;
            m_oIfcPersonAndOrganization = null;
        }
    }
}
