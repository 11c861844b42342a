using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    /// <summary>
    /// <para>IfcTextStyleSelect represents an enumeration of all types that could be used as IfcTextStyle.</para>
    /// <para>Example: TEXTSTYLE('Standard',#321,$) ,or where as #321=IFCTEXTSTYLETEXTMODEL($,$,$,'START',$.,$.,$) </para>
    /// </summary>
    public class IfcTextStyleSelect : IFCSelectType
    {
        /// <summary>
        /// At most one of these two fields is meant to hold the selected style. GetValue prefers
        /// the box characteristics when both are set.
        /// </summary>
        protected IfcTextStyleWithBoxCharacteristics m_oIfcTextStyleWithBoxCharacteristics;
        protected IfcTextStyleTextModel m_oIfcTextStyleTextModel;

        /// <summary>
        /// Constructor for IfcTextStyle Class
        /// </summary>
        public IfcTextStyleSelect(int index = -1) : base(index)
        {
            // Both fields start out null, so GetValue returns null until a value is set.
            Reset();
        }

        /// <summary>
        /// Constructor for IfcTextStyle Class
        /// </summary>
        public IfcTextStyleSelect(IFCObjectReference objectReference) : base(objectReference)
        {
            Reset();
        }

        /// <summary>
        /// Constructor for IfcTextStyle Class
        /// </summary>
        public IfcTextStyleSelect(IFCBasicObject obj, int index = -1) : base(index)
        {
            Reset();
            // An object of neither accepted type leaves both fields null.
            SetValue(obj);
        }

        /// <summary>
        /// Generate Ifc Text Style From Entity Token List
        /// </summary>
        public static IFCBasicObject GenerateIfcTextStyleSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            IfcTextStyleSelect container = new IfcTextStyleSelect(index);
            // The upper-cased buffer is used for both the reference check and the type-name
            // comparisons.
            string type = entityTokens[position].EntityTokenBuffer.ToUpper();

            // Check if the next token is a reference
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(type);
            // A reference is checked before any type name, and the returned placeholder resolves
            // itself through ResolveReferences.
            if (referenceIndex >= 0)
            {
                position++;
                IfcTextStyleSelect obj = new IfcTextStyleSelect(new IFCObjectReference(referenceIndex));
                return obj;
            }

            if (type == "IFCTEXTSTYLEWITHBOXCHARACTERISTICS")
            {
                // The member parser reads the type token and its attribute list and moves position
                // on. If that parse fails, the container is still returned with this field null.
                container.m_oIfcTextStyleWithBoxCharacteristics = (IfcTextStyleWithBoxCharacteristics)IfcTextStyleWithBoxCharacteristics.GenerateIfcTextStyleWithBoxCharacteristicsFromEntityTokenList(entityTokens, ref position, index);                return container;
            }

            if (type == "IFCTEXTSTYLETEXTMODEL")
            {
                container.m_oIfcTextStyleTextModel = (IfcTextStyleTextModel)IfcTextStyleTextModel.GenerateIfcTextStyleTextModelFromEntityTokenList(entityTokens, ref position, index);                return container;
            }

            // An unknown type returns null without moving position.
            return null;
        }

        /// <summary>
        /// <para>Any Ifc Object that have reference to the Ifc Object Dictionary will have to implement this method to make sure that all the reference are being resolved.</para>
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            base.ResolveReferences(objectDictionary);

            int index = 0;
            // A select is looked up by its own index rather than by an ObjectReference, so it must
            // carry the index of the record it stands for.
            index = m_iIndex;
            // If that index is not in the dictionary, both fields are left unchanged, including
            // any placeholders.
            if (!objectDictionary.ContainsKey(index)) { return; }

            if (m_oIfcTextStyleWithBoxCharacteristics != null && m_oIfcTextStyleWithBoxCharacteristics.IsReference())
            {
                // A reference index that is not in the dictionary leaves the field as it is.
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcTextStyleWithBoxCharacteristics.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcTextStyleWithBoxCharacteristics = resolved as IfcTextStyleWithBoxCharacteristics;
            }
            else if (m_oIfcTextStyleWithBoxCharacteristics == null)
            {
                // When the field is empty it is filled from the entry under this select's own
                // index. The as cast leaves it null if that entry is of the other type.
                m_oIfcTextStyleWithBoxCharacteristics = objectDictionary[index] as IfcTextStyleWithBoxCharacteristics;
            }

            if (m_oIfcTextStyleTextModel != null && m_oIfcTextStyleTextModel.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcTextStyleTextModel.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcTextStyleTextModel = resolved as IfcTextStyleTextModel;
            }
            else if (m_oIfcTextStyleTextModel == null)
            {
                m_oIfcTextStyleTextModel = objectDictionary[index] as IfcTextStyleTextModel;
            }
        }

        /// <summary>
        /// Set Value
        /// </summary>
        /// <param name="obj"></param>
        public override void SetValue(IFCBasicObject obj)
        {
            // The two checks are independent. An object of any other type changes neither field.
            if (obj is IfcTextStyleWithBoxCharacteristics)
            {
                m_oIfcTextStyleTextModel = null;
                m_oIfcTextStyleWithBoxCharacteristics = obj as IfcTextStyleWithBoxCharacteristics;
            }
            if (obj is IfcTextStyleTextModel)
            {
                m_oIfcTextStyleWithBoxCharacteristics = null;
                m_oIfcTextStyleTextModel = obj as IfcTextStyleTextModel;
            }
        }

        /// <summary>
        /// Get Value
        /// </summary>
        /// <returns></returns>
        public override IFCBasicObject GetValue()
        {
            // The box characteristics come first, so when both are set the text model is never
            // returned.
            if (m_oIfcTextStyleWithBoxCharacteristics != null)
            { return m_oIfcTextStyleWithBoxCharacteristics; }

            if (m_oIfcTextStyleTextModel != null)
            { return m_oIfcTextStyleTextModel; }

            return null;
        }


        /// <summary>
        /// Reset all variables to Null
        /// </summary>
	    protected void Reset()
        {
            m_oIfcTextStyleWithBoxCharacteristics = null;
            m_oIfcTextStyleTextModel = null;
        }
    }
}
