/*
 * Holds a single integer read from tokens, either wrapped as IFCDIMENSIONCOUNT(...) or given bare
 * in the enclosing attribute list. The factory creates the result before it inspects the token. It
 * then fills the result from the wrapped list's children, returns a reference placeholder instead,
 * or reads the integer straight from the outer list at the shared position.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDimensionCount : IFCBasicObject
	{
		public IfcDimensionCount(int index = - 1) : base(index) { }
		
		public IfcDimensionCount(IFCObjectReference objectReference) : base(objectReference) { }


        public  int Value
        {
            get;
            set;
        }
        
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The integer is read after any base members, so the two share one running position.
            Value = IFCDataTransformation.Convert2Int(entityTokens, ref position);

		}
		
        public static IFCBasicObject GenerateIfcDimensionCountFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}

			if (entityTokens[position].IsOptional())
			{
				position ++;
				return null;
			}

            var results = new IfcDimensionCount(index);
            var value = entityTokens[position].EntityTokenBuffer;
            var type = IFCDataTransformation.GetType(value);
            if (type == "IFCDIMENSIONCOUNT")
            {
                position ++;
                var entityTokenValues = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenValues == null)
                {
                    return null;
                }
	            var dummy1 = 0;
                results.GenerateMembersFromEntityTokens(entityTokenValues.Children, ref dummy1);

                // Steps past the wrapped list so the caller's next attribute starts after it; the
                // inner parse used its own counter starting at zero.
                position ++;
            }
            else
            {
                var reference = IFCDataTransformation.GetReferenceIndex(value);
                if (reference >= 0)
                {
                    position ++;
                    return new IfcDimensionCount(new IFCObjectReference(reference));
                }
                // In the bare case the current token is the value itself, so members are read in
                // place and position moves as far as the conversion moves it.
                results.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return results;
        }
	}
}
