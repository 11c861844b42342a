/*
 * Holds one value that is either a library reference or library information, built from a parsed
 * token list and later linked to the objects it points at. The static generator reads the token at
 * the current position. An optional marker is consumed and yields null, a reference token yields a
 * select carrying only that reference, and a recognised type keyword hands the tokens to that
 * entity's own generator, which advances the position. ResolveReferences runs once the object
 * dictionary is complete and swaps placeholders for dictionary entries; GetValue then reports
 * whichever field is set.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcLibrarySelect : IFCSelectType
    {
        //SELECT (IfcLibraryReference, IfcLibraryInformation);
        protected IfcLibraryReference m_oIfcLibraryReference = null;
        /// <summary>
        /// SetValue fills the field that matches the object's runtime type; when both fields are
        /// set, GetValue returns the library reference.
        /// </summary>
        protected IfcLibraryInformation m_oIfcLibraryInformation = null;
        
        public IfcLibrarySelect(int index = -1)
            : base(index)
        {
            Reset();
        }

        /// <summary>
        /// Holds only an object reference; both fields stay null until ResolveReferences fills
        /// them.
        /// </summary>
        public IfcLibrarySelect(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Reset();
        }

        public IfcLibrarySelect(IFCBasicObject obj, int index = -1)
            : base(index)
        {
            // Reset runs first, so an object of neither type leaves both fields null.
            Reset();
            SetValue(obj);
        }

        public static IFCBasicObject GenerateIfcLibrarySelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null tokens or an exhausted list return null without moving position.
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcLibrarySelect ret = new IfcLibrarySelect(index);
            // Uppercasing makes the keyword comparisons below case-insensitive.
            string type = entityTokens[position].EntityTokenBuffer.ToUpper();
            int refIndex = IFCDataTransformation.GetReferenceIndex(type);
            // A non-negative index marks the token as a reference to another entity; one token is
            // consumed and the partly built ret is dropped.
            if (refIndex >= 0)
            {
                position++;
                return new IfcLibrarySelect(new IFCObjectReference(refIndex));
            }

            //SELECT (IfcLibraryReference, IfcLibraryInformation);
            if (type == "IFCLIBRARYREFERENCE")
            {
                // The entity generator moves position past every token it reads, and it receives
                // the same index.
                ret.m_oIfcLibraryReference = (IfcLibraryReference)IfcLibraryReference.GenerateIfcLibraryReferenceFromEntityTokenList(entityTokens, ref position, index);
                return ret;
            }
            if (type == "IFCLIBRARYINFORMATION")
            {
                ret.m_oIfcLibraryInformation = (IfcLibraryInformation)IfcLibraryInformation.GenerateIfcLibraryInformationFromEntityTokenList(entityTokens, ref position, index);
                return ret;
            }
            // An unrecognised keyword returns null and leaves position on that token.
            return null;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);

            int refIndex = 0;
            refIndex = m_iIndex;
            // The select's own index is the lookup key; when it is absent, neither field is
            // resolved, even one that holds its own reference.
            if (!objectDictionary.ContainsKey(refIndex))
            {
                return;
            }

            //SELECT (IfcLibraryReference, IfcLibraryInformation);
            if (m_oIfcLibraryReference != null && m_oIfcLibraryReference.IsReference())
            {
                IFCBasicObject resolved;
                // A field that is itself a reference is looked up by its own index; if that index
                // is missing the placeholder stays, and an entry of another type turns the field
                // to null through the as cast.
                if (objectDictionary.TryGetValue(m_oIfcLibraryReference.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcLibraryReference = resolved as IfcLibraryReference;
            }
            else if (m_oIfcLibraryReference == null)
            {
                // An empty field takes the entry stored under the select's own index; the as cast
                // yields null when that entry is not a library reference.
                m_oIfcLibraryReference = objectDictionary[refIndex] as IfcLibraryReference;
            }
            if (m_oIfcLibraryInformation != null && m_oIfcLibraryInformation.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcLibraryInformation.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcLibraryInformation = resolved as IfcLibraryInformation;
            }
            else if (m_oIfcLibraryInformation == null)
            {
                m_oIfcLibraryInformation = objectDictionary[refIndex] as IfcLibraryInformation;
            }
        }

        public override void SetValue(IFCBasicObject obj)
        {
            //SELECT (IfcLibraryReference, IfcLibraryInformation);
            if (obj is IfcLibraryReference)
            {
                m_oIfcLibraryReference = obj as IfcLibraryReference;
            }
            if (obj is IfcLibraryInformation)
            {
                m_oIfcLibraryInformation = obj as IfcLibraryInformation;
            }
        }

        public override IFCBasicObject GetValue()
        {
            //SELECT (IfcLibraryReference, IfcLibraryInformation);
            if (m_oIfcLibraryReference != null)
            {
                return m_oIfcLibraryReference;
            }
            if (m_oIfcLibraryInformation != null)
            {
                return m_oIfcLibraryInformation;
            }
            return null;
        }

        protected void Reset()
        {
            m_oIfcLibraryReference = null;
            m_oIfcLibraryInformation = null;
        }
    }
}
