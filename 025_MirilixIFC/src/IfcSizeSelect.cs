/*
 * Holds a size value that can be any one of six measure types, each kept in its own field.
 * GenerateIfcSizeSelectFromEntityTokenList either returns a reference object or picks the field
 * from the current token's type word and lets that measure's own generator read it.
 * ResolveReferences fills fields from the object dictionary, and GetValue reads back the first
 * non-null field in a fixed order. SetValue and Reset also change the fields, and every
 * constructor calls Reset first.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcSizeSelect : IFCSelectType
    {
        /// <summary>
        /// Only these six fields hold the value, and GetValue checks them in this declaration
        /// order.
        /// </summary>
        protected IFC.IfcRatioMeasure m_oIfcRatioMeasure;
        protected IFC.IfcLengthMeasure m_oIfcLengthMeasure;
        protected IFC.IfcDescriptiveMeasure m_oIfcDescriptiveMeasure;
        protected IFC.IfcPositiveLengthMeasure m_oIfcPositiveLengthMeasure;
        protected IFC.IfcNormalisedRatioMeasure m_oIfcNormalisedRatioMeasure;
        protected IFC.IfcPositiveRatioMeasure m_oIfcPositiveRatioMeasure;

        public IfcSizeSelect(int index = -1)
            :base(index)
        {
            Reset();
        }
        
        public IfcSizeSelect(IFC.Data.IFCObjectReference objectReference)
          : base(objectReference)
        {
          Reset();
        }

        public IfcSizeSelect(IFC.Base.IFCBasicObject obj, int index = -1)
            :base(index)
        {
            Reset();
            // Reset runs before SetValue, so an obj of none of the six types leaves every field
            // null.
            SetValue(obj);
        }

        /// <summary>
        /// Unlike the entity generators, this method does not step past the type word. The matching
        /// measure generator is called at the same position and consumes what it needs.
        /// </summary>
        public static IFC.Base.IFCBasicObject GenerateIfcSizeSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if(entityTokens[position].IsOptional()) 
            {
                ++ position;
                return null;
            }
            
            IfcSizeSelect obj = new IfcSizeSelect(index);
            
            // The type word is upper-cased and compared whole. It therefore matches in any casing,
            // but only when the token is exactly the measure type name.
            string typeWord = entityTokens[position].EntityTokenBuffer.ToUpper();
            int referenceIndex = IFCDataTransformation.GetReferenceIndex(typeWord);

            // References are checked before type names. The reference object is built without the
            // index argument.
            if (referenceIndex >= 0)
            {
                // token is a reference
                ++position;
                return new IfcSizeSelect(new Mirilix.IFC.Data.IFCObjectReference(referenceIndex));
            }
            
            // Example: a token reading IfcLengthMeasure becomes IFCLENGTHMEASURE. The length
            // generator reads from the same position with this index, and only m_oIfcLengthMeasure
            // is set. If that generator returns null or another type, the select comes back with
            // no value.
            if (typeWord == "IFCRATIOMEASURE")
            {
            	obj.m_oIfcRatioMeasure = IFC.IfcRatioMeasure.GenerateIfcRatioMeasureFromEntityTokenList(entityTokens, ref position, index) as IFC.IfcRatioMeasure;
            	
            	return obj;
            }
            if (typeWord == "IFCLENGTHMEASURE")
            {
            	obj.m_oIfcLengthMeasure = IFC.IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position, index) as IFC.IfcLengthMeasure;
            	
            	return obj;
            }
            if (typeWord == "IFCDESCRIPTIVEMEASURE")
            {
            	obj.m_oIfcDescriptiveMeasure = IFC.IfcDescriptiveMeasure.GenerateIfcDescriptiveMeasureFromEntityTokenList(entityTokens, ref position, index) as IFC.IfcDescriptiveMeasure;
            	
            	return obj;
            }
            if (typeWord == "IFCPOSITIVELENGTHMEASURE")
            {
            	obj.m_oIfcPositiveLengthMeasure = IFC.IfcPositiveLengthMeasure.GenerateIfcPositiveLengthMeasureFromEntityTokenList(entityTokens, ref position, index) as IFC.IfcPositiveLengthMeasure;
            	
            	return obj;
            }
            if (typeWord == "IFCNORMALISEDRATIOMEASURE")
            {
            	obj.m_oIfcNormalisedRatioMeasure = IFC.IfcNormalisedRatioMeasure.GenerateIfcNormalisedRatioMeasureFromEntityTokenList(entityTokens, ref position, index) as IFC.IfcNormalisedRatioMeasure;
            	
            	return obj;
            }
            if (typeWord == "IFCPOSITIVERATIOMEASURE")
            {
            	obj.m_oIfcPositiveRatioMeasure = IFC.IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position, index) as IFC.IfcPositiveRatioMeasure;
            	
            	return obj;
            }
            // An unrecognised type word returns null and leaves position unmoved.
            return null;
        }

        /// <summary>
        /// Resolve WEAK references by mapping a member as a reference to a certain IFCObject in the objectDictionary.
        /// 
        /// Example:
        /// 
        /// IFCDISTRIBUTIONPORT( 's8jx0YNN9BSOhZB2b2ATIl' , $,$,$,$,$,.NULL., .SINK., .PIPE.,.NOTDEFINED.);
        /// 
        /// 
        ///  ( ,  ,  ,  ,  , IfcPort????FlowType, IfcPort????FlowDirection, IfcPort????PredefinedType, IfcPort????FlowTypeOverride, IfcPort????FlowDirectionOverride, IfcPort????PredefinedTypeOverride, IfcDistributionPort????UserDefinedFlowType, IfcDistributionPort????UserDefinedFlowDirection)
        /// 
        /// In this case, .PIPE. is IfcPort????PredefinedType. and the others just remain NULL.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFC.Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;

            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // The key for filling empty fields is this object's own index, not any field's
            // reference index.
            referenceIndex = m_iIndex;

            // If the own index is absent, the method stops here, so even fields holding references
            // stay unresolved. Because of this check, the direct indexer reads below always find
            // their key.
            if (!objectDictionary.ContainsKey(referenceIndex)) return;
            
            // Each field is handled the same way. A reference is swapped for the object under its
            // own reference index, while an empty field takes the object stored under this
            // select's index.
            if (m_oIfcRatioMeasure != null && m_oIfcRatioMeasure.IsReference())
            {
            	// A field that holds a reference is replaced by the object under that index; a
            	// missing key leaves the reference in place.
            	
            	IFC.Base.IFCBasicObject resolved;
            	if (objectDictionary.TryGetValue(m_oIfcRatioMeasure.ObjectReference.ReferenceIndex, out resolved))
            		m_oIfcRatioMeasure = resolved as IFC.IfcRatioMeasure;
            }
            else if (m_oIfcRatioMeasure == null)
            {
            	// The cast yields null unless the object at the own index is an IfcRatioMeasure,
            	// so only fields whose type that object has get filled. Example: if the own index
            	// maps to an IfcLengthMeasure, this field stays null and the length field below is
            	// set.
            	m_oIfcRatioMeasure = objectDictionary[referenceIndex] as IFC.IfcRatioMeasure;
            }
            if (m_oIfcLengthMeasure != null && m_oIfcLengthMeasure.IsReference())
            {
            	IFC.Base.IFCBasicObject resolved;
            	if (objectDictionary.TryGetValue(m_oIfcLengthMeasure.ObjectReference.ReferenceIndex, out resolved))
            		m_oIfcLengthMeasure = resolved as IFC.IfcLengthMeasure;
            }
            else if (m_oIfcLengthMeasure == null)
            {
            	m_oIfcLengthMeasure = objectDictionary[referenceIndex] as IFC.IfcLengthMeasure;
            }
            if (m_oIfcDescriptiveMeasure != null && m_oIfcDescriptiveMeasure.IsReference())
            {
            	IFC.Base.IFCBasicObject resolved;
            	if (objectDictionary.TryGetValue(m_oIfcDescriptiveMeasure.ObjectReference.ReferenceIndex, out resolved))
            		m_oIfcDescriptiveMeasure = resolved as IFC.IfcDescriptiveMeasure;
            }
            else if (m_oIfcDescriptiveMeasure == null)
            {
            	m_oIfcDescriptiveMeasure = objectDictionary[referenceIndex] as IFC.IfcDescriptiveMeasure;
            }
            if (m_oIfcPositiveLengthMeasure != null && m_oIfcPositiveLengthMeasure.IsReference())
            {
            	IFC.Base.IFCBasicObject resolved;
            	if (objectDictionary.TryGetValue(m_oIfcPositiveLengthMeasure.ObjectReference.ReferenceIndex, out resolved))
            		m_oIfcPositiveLengthMeasure = resolved as IFC.IfcPositiveLengthMeasure;
            }
            else if (m_oIfcPositiveLengthMeasure == null)
            {
            	m_oIfcPositiveLengthMeasure = objectDictionary[referenceIndex] as IFC.IfcPositiveLengthMeasure;
            }
            if (m_oIfcNormalisedRatioMeasure != null && m_oIfcNormalisedRatioMeasure.IsReference())
            {
            	IFC.Base.IFCBasicObject resolved;
            	if (objectDictionary.TryGetValue(m_oIfcNormalisedRatioMeasure.ObjectReference.ReferenceIndex, out resolved))
            		m_oIfcNormalisedRatioMeasure = resolved as IFC.IfcNormalisedRatioMeasure;
            }
            else if (m_oIfcNormalisedRatioMeasure == null)
            {
            	m_oIfcNormalisedRatioMeasure = objectDictionary[referenceIndex] as IFC.IfcNormalisedRatioMeasure;
            }
            if (m_oIfcPositiveRatioMeasure != null && m_oIfcPositiveRatioMeasure.IsReference())
            {
            	IFC.Base.IFCBasicObject resolved;
            	if (objectDictionary.TryGetValue(m_oIfcPositiveRatioMeasure.ObjectReference.ReferenceIndex, out resolved))
            		m_oIfcPositiveRatioMeasure = resolved as IFC.IfcPositiveRatioMeasure;
            }
            else if (m_oIfcPositiveRatioMeasure == null)
            {
            	// This is the last field. A field already holding a non-reference value is never
            	// changed by this method.
            	m_oIfcPositiveRatioMeasure = objectDictionary[referenceIndex] as IFC.IfcPositiveRatioMeasure;
            }
        }
        
        /// <summary>
        /// The checks are independent rather than else-if, and no field is cleared. So an obj
        /// matching several types fills several fields, a null obj changes nothing, and an earlier
        /// value of another type stays in place.
        /// </summary>
        public override void SetValue(IFC.Base.IFCBasicObject obj)
        {
        	if (obj is IFC.IfcRatioMeasure) m_oIfcRatioMeasure = obj as IFC.IfcRatioMeasure;
        	if (obj is IFC.IfcLengthMeasure) m_oIfcLengthMeasure = obj as IFC.IfcLengthMeasure;
        	if (obj is IFC.IfcDescriptiveMeasure) m_oIfcDescriptiveMeasure = obj as IFC.IfcDescriptiveMeasure;
        	if (obj is IFC.IfcPositiveLengthMeasure) m_oIfcPositiveLengthMeasure = obj as IFC.IfcPositiveLengthMeasure;
        	if (obj is IFC.IfcNormalisedRatioMeasure) m_oIfcNormalisedRatioMeasure = obj as IFC.IfcNormalisedRatioMeasure;
        	if (obj is IFC.IfcPositiveRatioMeasure) m_oIfcPositiveRatioMeasure = obj as IFC.IfcPositiveRatioMeasure;
        }
        
        /// <summary>
        /// Returns the first non-null field in declaration order. If SetValue or ResolveReferences
        /// filled more than one field, the earlier field wins. Returns null when all fields are
        /// empty.
        /// </summary>
        public override IFC.Base.IFCBasicObject GetValue()
        {
        	if (m_oIfcRatioMeasure != null) return m_oIfcRatioMeasure;
        	if (m_oIfcLengthMeasure != null) return m_oIfcLengthMeasure;
        	if (m_oIfcDescriptiveMeasure != null) return m_oIfcDescriptiveMeasure;
        	if (m_oIfcPositiveLengthMeasure != null) return m_oIfcPositiveLengthMeasure;
        	if (m_oIfcNormalisedRatioMeasure != null) return m_oIfcNormalisedRatioMeasure;
        	if (m_oIfcPositiveRatioMeasure != null) return m_oIfcPositiveRatioMeasure;
        	
        	return null;
        }
        
        /// <summary>
        /// Clears all six fields, so GetValue returns null right after construction.
        /// </summary>
        protected void Reset()
        {
			m_oIfcRatioMeasure = null;
        	m_oIfcLengthMeasure = null;
        	m_oIfcDescriptiveMeasure = null;
        	m_oIfcPositiveLengthMeasure = null;
        	m_oIfcNormalisedRatioMeasure = null;
        	m_oIfcPositiveRatioMeasure = null;
        }
    }
}
