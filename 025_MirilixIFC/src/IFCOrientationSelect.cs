/*
 * Holds a value that is either a plane angle measure or a direction, with one field for each
 * alternative. Reset clears both fields, SetValue fills the field that matches the object's
 * runtime type, and GetValue returns whichever field is set. The static generator builds the
 * holder from a token. ResolveReferences later fills or replaces the fields from the object
 * dictionary, using a field's own reference index or the holder's own index.
 */
using System.Collections.Generic;

namespace Mirilix.IFC
{
    public class IfcOrientationSelect : IFCSelectType
    {
        //*** CONSTRUCTORS ***
        #region Constructors

        public IfcOrientationSelect(int index = -1)
            : base(index)
        {
            Reset();
        }

        public IfcOrientationSelect(Data.IFCObjectReference objectReference)
            : base(objectReference)
        {
            Reset();
        }

        public IfcOrientationSelect(Base.IFCBasicObject obj, int index = -1)
            : base(index)
        {
            Reset();
            SetValue(obj);
        }

        #endregion

        //*** VARIABLES ***
        #region Variables

        protected IfcPlaneAngleMeasure m_oIfcPlaneAngleMeasure;
        protected IfcDirection m_oIfcDirection;

        #endregion

        //*** STATIC METHOD ***
        #region Static Method

        public static Base.IFCBasicObject GenerateIfcOrientationSelectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcOrientationSelect oRetObject = new IfcOrientationSelect(index);
            // The whole upper-cased buffer is compared with each type name, so only a token
            // consisting of the name alone selects an alternative. Any other token returns null
            // and the new holder is discarded.
            string strBuffer = entityTokens[position].EntityTokenBuffer.ToUpper();

            int refIndex = IFCDataTransformation.GetReferenceIndex(strBuffer);
            if (refIndex >= 0)
            {
                position++;
                return new IfcOrientationSelect(new Data.IFCObjectReference(refIndex));
            }

            if(strBuffer == "IFCPLANEANGLEMEASURE")
            {
                // position is passed on unchanged, so the alternative's generator sees the same
                // type name token this method just matched.
                oRetObject.m_oIfcPlaneAngleMeasure = (IfcPlaneAngleMeasure)IfcPlaneAngleMeasure.GenerateIfcPlaneAngleMeasureFromEntityTokenList(entityTokens, ref position, index);
                return oRetObject;
            }

            if (strBuffer == "IFCDIRECTION")
            {
                oRetObject.m_oIfcDirection = (IfcDirection)IfcDirection.GenerateIfcDirectionFromEntityTokenList(entityTokens, ref position, index);
                return oRetObject;
            }
            return null;
        }

        #endregion

        //*** METHOD ***
        #region Methods

        public override void ResolveReferences(Dictionary<int, Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);
            // The holder's own index is the key here. A select placeholder rebuilt as new
            // X(nIndex) by another entity carries the referenced index, so its value comes from
            // that entry.
            int nIndex = m_iIndex;
            // When the holder's index is absent, neither field is touched, even a field that still
            // holds a reference.
            if (!objectDictionary.ContainsKey(nIndex))
                return;

            // A field holding a reference is swapped for the dictionary object, or for null when
            // that object is of another type; a missing key keeps the reference. An empty field is
            // filled from the holder's own entry only when that entry is an IfcPlaneAngleMeasure.
            if (m_oIfcPlaneAngleMeasure != null && m_oIfcPlaneAngleMeasure.IsReference())
            {
                Base.IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcPlaneAngleMeasure.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcPlaneAngleMeasure = resolved as IfcPlaneAngleMeasure;
            }
            else if (m_oIfcPlaneAngleMeasure == null)
                m_oIfcPlaneAngleMeasure = objectDictionary[nIndex] as IfcPlaneAngleMeasure;

            // The direction field follows the same steps. Because the holder's own entry is a
            // single object, at most one empty field is filled from it.
            if (m_oIfcDirection != null && m_oIfcDirection.IsReference())
            {
                Base.IFCBasicObject resolved;
                if (objectDictionary.TryGetValue(m_oIfcDirection.ObjectReference.ReferenceIndex, out resolved))
                    m_oIfcDirection = resolved as IfcDirection;
            }
            else if (m_oIfcDirection == null)
                m_oIfcDirection = objectDictionary[nIndex] as IfcDirection;
        }

        public override void SetValue(Mirilix.IFC.Base.IFCBasicObject obj)
        {
            // Neither check clears the other field, which is why the constructors call Reset
            // before SetValue.
            if (obj is IfcPlaneAngleMeasure)
                m_oIfcPlaneAngleMeasure = obj as IfcPlaneAngleMeasure;

            if (obj is IfcDirection)
                m_oIfcDirection = obj as IfcDirection;
        }

        public override Mirilix.IFC.Base.IFCBasicObject GetValue()
        {
            // The angle measure is checked first, so it wins whenever both fields are set.
            if (m_oIfcPlaneAngleMeasure != null)
                return m_oIfcPlaneAngleMeasure;

            if (m_oIfcDirection != null)
                return m_oIfcDirection;

            return null;
        }

        protected void Reset()
        {
            m_oIfcPlaneAngleMeasure = null;
            m_oIfcDirection = null;
        }

        #endregion
    }
}
