/*
 * Wraps a single integer read from entity tokens. The factory covers an optional token (null), a
 * typed form whose value sits in the list after the type name, a reference placeholder for later
 * resolution, and a bare integer read from the current list. GetValueString converts the number
 * back to text.
 */
using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcInteger : IFCBasicObject
    {
        #region constructors
        public IfcInteger(int index = -1):base(index)
        {}

        public IfcInteger(IFCObjectReference objectReference)
        : base(objectReference)
        { }

        #endregion

        #region Attributes
        /// <summary>
        /// Default 0 remains when the object comes from a reference and is never filled.
        /// </summary>
        public int Value
        { get; set; }
        #endregion

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Base Genertor
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            #region Read Value
            Value = IFCDataTransformation.Convert2Int(entityTokens, ref position);
            #endregion
        }

        public static IFCBasicObject GenerateIfcIntegerFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            IfcInteger instance = new IfcInteger(index);

            string item = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(item);
            if (type == "IFCINTEGER")
            {
                position++;
                // The type name has been consumed; the list that follows must hold the integer, or
                // null is returned.
                IFCEntityTokenList getTypeEntityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (getTypeEntityTokenList == null)
                {
                    return null;
                }

                int subposition = 0;
                instance.GenerateMembersFromEntityTokens(getTypeEntityTokenList.Children, ref subposition);
                // Skips the list as one token; its children were read with their own counter.
                position++;
            }
            else
            {
                int refNo = IFCDataTransformation.GetReferenceIndex(item);
                if (refNo >= 0)
                {
                    position++;
                    return new IfcInteger(new IFCObjectReference(refNo));
                }
                else
                {
                    // No type name and no reference: the integer is read in place from the
                    // caller's list.
                    instance.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }
            return instance;
        }

        public override string GetValueString()
        {
            // XmlConvert writes culture-invariant text, so -42 becomes "-42".
            return XmlConvert.ToString(Value);
        }

    }
}
