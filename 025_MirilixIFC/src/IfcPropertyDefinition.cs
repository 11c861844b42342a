using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;
namespace Mirilix.IFC
{
    /// <summary>
    /// Partial of IAI IFC 4.0.2.1
    /// 
    /// IFC STEP syntax uses specific enumeration values declared as .(dot)ENUM_VALUE.(dot).  When we convert these
    /// to 'First-level' IFC entities, we have removed the (dot) decorators for readabililty and understanding.
    /// Please add the (dot)'s where appropriate.
    /// </summary>
    public class IfcPropertyDefinition : IfcRoot
    {
        //**********************************************************
        //    Enumerations...
        //**********************************************************
        //**********************************************************
        //    Utility Methods...
        //**********************************************************
        #region Constructors...
        /// <summary>
        /// Default constructor...
        /// </summary>
        /// <param name="index"></param>
        public IfcPropertyDefinition(int index = -1) :
            base(index)
        {
            //    Initialize any collection properties...
        }
        /// <summary>
        /// Reference Object constructor...
        /// </summary>
        /// <param name="objetReference"></param>
        public IfcPropertyDefinition(IFCObjectReference objectReference) :
            base(objectReference) { }
        /// <summary>
        /// Virtual function to take the entity definition provided or derive each property value...
        /// </summary>
        /// <param name="entityTokens"></param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // This type declares no fields of its own. Everything it reads is done by IfcRoot, and
            // position advances only as far as the base reads.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

        }
        /// <summary>
        /// Generate an IfcPropertyDefinition object from an entity token list...
        /// </summary>
        /// <param name="entityTokens"></param>
        /// <param name="position"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcPropertyDefinitionFromEntityTokenList(List<IFCEntityToken> entityTokens,
                                                                                        ref int position,
                                                                                        int index = -1)
        {
            //  Ensure we are not trying to read past the end of the list...
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            //  If this is an optional value, return...
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string valueString = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(valueString);
            // The type name is consumed first. The parenthesised list that follows is then parsed
            // as for a bare list.
            if (type == "IFCPROPERTYDEFINITION")
            {
                position++;
            }
            else
            {
                //  Access to an entity via an 'Instance Name'. For example, "#42='IFCFLOWTERMINAL'..."
                int refIndex = IFCDataTransformation.GetReferenceIndex(valueString);
                if (refIndex >= 0)
                {
                    //  Set up Reference to item ID...
                    position++;
                    // This returns a placeholder holding only the reference index, resolved later
                    // by the object dictionary.
                    return new IfcPropertyDefinition(new IFCObjectReference(refIndex));
                }
            }
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // Without a list token, null is returned and position is not advanced.
            if (entityTokenList == null)
                return null;

            IfcPropertyDefinition dataObject = new IfcPropertyDefinition(index);
            position++;

            int subPosition = 0;
            // The children are parsed from index zero. The outer position has already stepped past
            // the list.
            dataObject.GenerateMembersFromEntityTokens(entityTokenList.Children, ref subPosition);
            return dataObject;
        }
        /// <summary>
        /// Replace uint references with references to their associated objects...
        /// </summary>
        /// <param name="objectDictionary"></param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            // There is nothing of this type's own to resolve. Only the base references are
            // replaced.
            base.ResolveReferences(objectDictionary);
        }
        #endregion
    }
}
