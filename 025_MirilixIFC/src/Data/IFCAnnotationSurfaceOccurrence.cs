/*
 * Annotation surface occurrence built from one parsed record. The static factory method checks the
 * shape of the record, creates the object with its record index and hands the parameter tokens to
 * the inherited member parser. ResolveReferences and GenerateMembersFromEntityTokens only pass
 * straight through to the base class.
 */
using System.Collections.Generic;

using Mirilix.IFC.Parser;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data
{
    public class IFCAnnotationSurfaceOccurrence : IFCAnnotationOccurrence
    {
        #region Constructors and Destructors

        public IFCAnnotationSurfaceOccurrence(int index = -1) : base(index)
        {
        }

        public IFCAnnotationSurfaceOccurrence(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion

        #region Public Methods

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
        }

        #endregion

        #region Protected Methods

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);
        }

        #endregion

        #region Public Methods
        public static IFCBasicObject GenerateAnnotationSurfaceOccurrenceFromEntity(IFCEntity ifcEntity,
                                         Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // A record must hold exactly two tokens, the type token and the parameter list; any
            // other shape returns null rather than an IFCUnknownObject.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return null;



            // A list whose Children is null also gives null, but an empty child list still
            // produces an object.
            var paramEntityTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (paramEntityTokenList == null || paramEntityTokenList.Children == null)
                return null;
            IFCAnnotationSurfaceOccurrence aso = new IFCAnnotationSurfaceOccurrence(index);
            aso.GenerateMembersFromEntityTokens(paramEntityTokenList.Children);
            return aso;
        }

        #endregion
    }
}
