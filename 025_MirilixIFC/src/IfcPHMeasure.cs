using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Xml;
namespace Mirilix.IFC
{
    /// <summary>
    /// pH value wrapper. It holds one double and has no references to resolve.
    /// </summary>
    public class IfcPHMeasure : IFCBasicObject
    {
        #region constructors
        public IfcPHMeasure(int index = -1)
            : base(index)
        {

        }
        public IfcPHMeasure(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }
        #endregion


        #region members
		public double Value { get; set; }
        #endregion


        #region Methods
        /// <summary>
        /// generate the member variables from the EntityTokens list
        /// </summary>
        /// <param name="entityTokens">entity token list that are used to generate the member variables</param>
        /// <param name="position">the start token position and return the position where to stop</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
				// Reads one numeric token and advances position past it.
				Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }
        /// <summary>
        /// generate the IfcBasicObject from EntityTokens
        /// </summary>
        /// <param name="entityTokens">entity token list that are used to generate the target object</param>
        /// <param name="position">the start token position and return the position where to stop</param>
        /// <returns>the generated bascic object</returns>
        public static IFCBasicObject GenerateIfcPHMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
        	if (entityTokens == null || position >= entityTokens.Count)
        	{
        	    return null;
        	}
        	if (entityTokens[position].IsOptional())
        	{
        	    position++;//skip the optional entity 
        	    return null;
        	}
        	// Created before the branch because a bare value with no type keyword is parsed into
        	// it directly.
        	IfcPHMeasure targetObject = new IfcPHMeasure(index);
        	string entityTokenString = entityTokens[position].EntityTokenBuffer;
        	string type = IFCDataTransformation.GetType(entityTokenString);
        	if (type == "IFCPHMEASURE")
        	{
        	    position++;//skip the type keyword 
        	    // The typed form, for example IFCPHMEASURE(7.0), has its value inside the list
        	    // that follows.
        	    IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
        	    if (entityTokenList == null)
        	    {
        	        // Null when the keyword is not followed by a list; position stays past the
        	        // keyword.
        	        return null;
        	    }
        	    int i = 0;
        	    targetObject.GenerateMembersFromEntityTokens(entityTokenList.Children, ref i);
        	    // Position moves past the list only after its children are parsed, which differs
        	    // from entity records but has the same net effect.
        	    position++;//skip the entity token list
        	}
        	else
        	{
        	    int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenString);
        	    if (referenceIndex >= 0)
        	    {
        	        position++;//skip the reference token
        	        return new IfcPHMeasure(new IFCObjectReference(referenceIndex));
        	    }
        	    else
        	    {
        	        // With no keyword and no reference, the current token is read directly as the
        	        // value.
        	        targetObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
        	    }
        	}
        
            return targetObject;
        }

        #endregion

        #region Helper Methods

        public override string GetValueString()
        {
            // XmlConvert gives culture-independent text, so 7.5 is written as "7.5" and never as
            // "7,5".
            return XmlConvert.ToString(Value);
        }
        #endregion
    }
}
