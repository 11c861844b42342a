/*
 * IfcColour is a select type that holds either an IfcColourSpecification or an
 * IfcPreDefinedColour. The generator returns a placeholder for a reference token; otherwise it
 * dispatches on the uppercased token to the matching member generator, which consumes the tokens.
 * ResolveReferences replaces member placeholders. When a member is empty, it takes the dictionary
 * entry at this object's own index, provided that entry's type fits. GetValue returns whichever
 * member is set, checking the specification first.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System;

namespace Mirilix.IFC
{
    public class IfcColour : IFCSelectType
    {
        /// <summary>
        /// Reset clears both fields, and SetValue fills only the field that matches the object's
        /// type.
        /// </summary>
        protected IfcColourSpecification m_oIfcColourSpecification;
        protected IfcPreDefinedColour m_oIfcPreDefinedColour;

        public IfcColour(int index = INVALID_INDEX) : base(index)
        {
            Reset();
        }

        public IfcColour(IFCObjectReference objectReference) : base(objectReference)
        {
            Reset();
        }

		/// <summary>
		/// Reset runs first so that an object of neither type leaves both fields null.
		/// </summary>
		public IfcColour(IFCBasicObject obj, int index = INVALID_INDEX) : base(index)
        {
            Reset();
            SetValue(obj);
        }
 
        /// <summary>
        /// Returns null for a null list, an out-of-range position, an optional token or an
        /// unmatched token. Returns a placeholder for a reference, and otherwise a select wrapping
        /// the generated member.
        /// </summary>
        public static IFCBasicObject GenerateIfcColourFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = INVALID_INDEX)
        {
            #region * sanify check

            if (null == entityTokens || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            #endregion * sanify check

            var returnValue = new IfcColour(index);
            #region * get value and check is the same type

            // Uppercasing makes both the reference test and the name comparisons case-insensitive.
            string tokenValue = entityTokens[position].EntityTokenBuffer.ToUpper();

            var referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenValue);
            // A reference token returns a fresh placeholder and advances position; the returnValue
            // built above is dropped.
            if (referenceIndex >= 0)
            {
                position++;
                return new IfcColour(new IFCObjectReference(referenceIndex));
            }

            #endregion * get value

         
            // The whole uppercased token is compared. The member generator is called at the same
            // position, so it reads that token itself and advances past the entity.
            if (tokenValue == "IFCCOLOURSPECIFICATION")
            {
                returnValue.m_oIfcColourSpecification = (IfcColourSpecification)IfcColourSpecification.GenerateIfcColourSpecificationFromEntityTokenList(entityTokens, ref position, index);
                return returnValue;
            }
            else if (tokenValue == "IFCPREDEFINEDCOLOUR")
            {
                returnValue.m_oIfcPreDefinedColour = (IfcPreDefinedColour)IfcPreDefinedColour.GenerateIfcPreDefinedColourFromEntityTokenList(entityTokens, ref position, index);
                return returnValue;
            }

            // Any other token returns null without advancing position.
            return null;
        }

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            int index = 0;

            index = m_iIndex;
            // An object whose own index has no dictionary entry keeps its members exactly as
            // parsed.
            if (objectDictionary.ContainsKey(index) == false)
            {
                return;
            }
        

            // A member placeholder is replaced only when its index is found; otherwise the
            // placeholder stays.
            if (m_oIfcColourSpecification != null && m_oIfcColourSpecification.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcColourSpecification.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcColourSpecification = resolved as IfcColourSpecification;
            }
            else if (m_oIfcColourSpecification == null)
            {
                // An empty member takes the object stored at this select's own index. The `as`
                // cast leaves the field null unless that object has the matching type.
                m_oIfcColourSpecification = objectDictionary[index] as IfcColourSpecification;
            }
            if (m_oIfcPreDefinedColour != null && m_oIfcPreDefinedColour.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcPreDefinedColour.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcPreDefinedColour = resolved as IfcPreDefinedColour;
            }
            else if (m_oIfcPreDefinedColour == null)
            {
                m_oIfcPreDefinedColour = objectDictionary[index] as IfcPreDefinedColour;
            }
        }
         
        /// <summary>
        /// Both checks run on the runtime type. A null obj, or one of another type, changes neither
        /// field.
        /// </summary>
        public override void SetValue(IFCBasicObject obj) 
        {
            if (obj is IfcColourSpecification)
            {
                m_oIfcColourSpecification = obj as IfcColourSpecification;
            }
            if (obj is IfcPreDefinedColour)
            {
                m_oIfcPreDefinedColour = obj as IfcPreDefinedColour;
            }
        }

        /// <summary>
        /// The order of these checks decides which member wins if both are set.
        /// </summary>
        public override IFCBasicObject GetValue()
        {
            if (m_oIfcColourSpecification !=null)
            {
                return m_oIfcColourSpecification;
            }
            if (m_oIfcPreDefinedColour !=null)
            {
                return m_oIfcPreDefinedColour;
            }
            return null;
        }

        /// <summary>
        /// Called by every constructor, so both fields start null.
        /// </summary>
        protected void Reset()
        {
            m_oIfcColourSpecification = null;
            m_oIfcPreDefinedColour = null;
        }

    }    
}
