/*
 * Holds one value that is either an external reference or a light intensity distribution, naming
 * where light distribution data comes from. Parsing works token by token. An optional marker is
 * consumed and yields null, a reference token produces a select carrying only that reference, and
 * a matching type keyword delegates to the chosen entity's generator, which advances the shared
 * position. After the object dictionary is built, ResolveReferences fills or replaces the fields,
 * and GetValue reports the one that is set, checking the external reference first.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcLightDistributionDataSourceSelect : IFCSelectType
    {
        //SELECT (IfcExternalReference, IfcLightIntensityDistribution);
        protected IfcExternalReference m_oIfcExternalReference = null;
        /// <summary>
        /// Every constructor clears both fields through Reset; SetValue sets only the field whose
        /// type matches.
        /// </summary>
        protected IfcLightIntensityDistribution m_oIfcLightIntensityDistribution = null;

        public IfcLightDistributionDataSourceSelect(int index = -1)
            : base(index)
        {
            Reset();
        }

        public IfcLightDistributionDataSourceSelect(IFCObjectReference objectReference)
            : base(objectReference)
        {
            Reset();
        }

        public IfcLightDistributionDataSourceSelect(IFCBasicObject obj, int index = -1)
            : base(index)
        {
            Reset();
            // An object matching neither alternative leaves the select empty, so GetValue returns
            // null.
            SetValue(obj);
        }

        public static IFCBasicObject GenerateIfcLightDistributionDataSourceSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            IfcLightDistributionDataSourceSelect ret = new IfcLightDistributionDataSourceSelect(index);
            // Keywords are compared in uppercase, so the casing in the source does not matter.
            string type = entityTokens[position].EntityTokenBuffer.ToUpper();
            int refIndex = IFCDataTransformation.GetReferenceIndex(type);
            if (refIndex >= 0)
            {
                position++;
                // A reference token consumes one token and returns a placeholder; ret is
                // discarded.
                return new IfcLightDistributionDataSourceSelect(new IFCObjectReference(refIndex));
            }

            //SELECT (IfcExternalReference, IfcLightIntensityDistribution);
            if (type == "IFCEXTERNALREFERENCE")
            {
                // position ends after the last token the external reference generator reads.
                ret.m_oIfcExternalReference = (IfcExternalReference)IfcExternalReference.GenerateIfcExternalReferenceFromEntityTokenList(entityTokens, ref position, index);
                return ret;
            }
            if (type == "IFCLIGHTINTENSITYDISTRIBUTION")
            {
                ret.m_oIfcLightIntensityDistribution = (IfcLightIntensityDistribution)IfcLightIntensityDistribution.GenerateIfcLightIntensityDistributionFromEntityTokenList(entityTokens, ref position, index);
                return ret;
            }
            // When no keyword matches, null is returned and position still points at the unread
            // token.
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
            // The select's own index must be in the dictionary, or both fields keep their current
            // state.
            if (!objectDictionary.ContainsKey(refIndex))
            {
                return;
            }

            //SELECT (IfcExternalReference, IfcLightIntensityDistribution);
            if (m_oIfcExternalReference != null && m_oIfcExternalReference.IsReference())
            {
                IFCBasicObject resolved;
                // A field holding a reference is resolved by that reference's index; an unknown
                // index keeps the placeholder.
                if (objectDictionary.TryGetValue(m_oIfcExternalReference.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcExternalReference = resolved as IfcExternalReference;
            }
            else if (m_oIfcExternalReference == null)
            {
                // An empty field takes the entry stored under the select's own index, or null when
                // that entry is not an external reference.
                m_oIfcExternalReference = objectDictionary[refIndex] as IfcExternalReference;
            }
            if (m_oIfcLightIntensityDistribution != null && m_oIfcLightIntensityDistribution.IsReference())
            {
                IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcLightIntensityDistribution.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcLightIntensityDistribution = resolved as IfcLightIntensityDistribution;
            }
            else if (m_oIfcLightIntensityDistribution == null)
            {
                // Same fallback: only an entry that is a light intensity distribution fills this
                // field.
                m_oIfcLightIntensityDistribution = objectDictionary[refIndex] as IfcLightIntensityDistribution;
            }
        }

        public override void SetValue(IFCBasicObject obj)
        {
            //SELECT (IfcExternalReference, IfcLightIntensityDistribution);
            if (obj is IfcExternalReference)
            {
                m_oIfcExternalReference = obj as IfcExternalReference;
            }
            if (obj is IfcLightIntensityDistribution)
            {
                m_oIfcLightIntensityDistribution = obj as IfcLightIntensityDistribution;
            }
        }

        public override IFCBasicObject GetValue()
        {
            //SELECT (IfcExternalReference, IfcLightIntensityDistribution);
            if (m_oIfcExternalReference != null)
            {
                // The external reference wins when both fields are set.
                return m_oIfcExternalReference;
            }
            if (m_oIfcLightIntensityDistribution != null)
            {
                return m_oIfcLightIntensityDistribution;
            }
            return null;
        }

        protected void Reset()
        {
            m_oIfcExternalReference = null;
            m_oIfcLightIntensityDistribution = null;
        }
    }
}
