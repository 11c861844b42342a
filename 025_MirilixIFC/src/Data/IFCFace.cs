using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// The face is a subtype of the topological representation item. A face represents a bounded surface, usually a
    /// boundary representation for a shape element.
    /// </summary>
    public class IFCFace : IFCTopologicalRepresentationItem
    {
        public List<IFCFaceBound> Bounds { get { return m_oBounds; } set { m_oBounds = value; } }

        protected List<IFCFaceBound> m_oBounds = new List<IFCFaceBound>();

        public IFCFace(int index = -1) : base (index)
        {

        }
        public IFCFace(IFCObjectReference objectReference):base(objectReference)
        {

        }
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);

            if (objectDictionary == null || Bounds == null) { return; }
            int cnt = Bounds.Count;
            // cnt is fixed before the loop, which is valid because each replacement keeps the list
            // length.
            for (int i = 0; i < cnt; i++)
            {
                if (!Bounds[i].IsReference()) { continue; }

                int iRef = Bounds[i].ObjectReference.ReferenceIndex;
                IFCFaceBound replacement = null;

                if (objectDictionary.ContainsKey(iRef))
                {
                    // A missing entry or one of another type leaves replacement null, and that
                    // null still takes the slot.
                    replacement = objectDictionary[iRef] as IFCFaceBound;
                }
                // RemoveAt followed by Insert at the same index keeps the bound's position and the
                // count unchanged.
                m_oBounds.RemoveAt(i);
                m_oBounds.Insert(i, replacement);
            }
        }

        public static IFCBasicObject GenerateFaceFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // Malformed input yields an IFCUnknownObject rather than null, unlike several sibling
            // generators.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return new IFCUnknownObject(index); }

            IFCEntityTokenList entityTokens = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokens == null)
            {
                return new IFCUnknownObject(index);
            }

            // the Entity[2]/EntityTokenList always has one child - a list of the bound ids.
            entityTokens = entityTokens.Children[0] as IFCEntityTokenList;
            if (entityTokens == null)
            {
                return new IFCUnknownObject(index);
            }

            IFCFace result = new IFCFace(index);

            System.Collections.Generic.List<IFCEntityToken> children = entityTokens.Children;
            foreach (IFCEntityToken e in children)
            {
                string s = e.EntityTokenBuffer;
                // Matches '#' with optional spaces, CR or LF around it, then digits; for example "
                // # 12" captures 12. Tokens without a match add nothing.
                System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"[ \r\n]*#[ \r\n]*(?<index>([0-9]+))");
                System.Text.RegularExpressions.Match m = r.Match(s); //As faceNs are built upon IFCFaceBounds, that list link to IFCPolyLoop

                if (m.Success)
                {
                    System.Text.RegularExpressions.Group g = m.Groups["index"];
                    string indexStr = g.Value;
                    int i;
                    // A digit string too large for int leaves i at 0, which is then looked up like
                    // any other index.
                    int.TryParse(indexStr, out i);
                    if (objectDictionary.ContainsKey(i))
                    {
                        IFCBasicObject o = objectDictionary[i];
                        // An existing object of another type is dropped, so Bounds can end up
                        // shorter than the token list.
                        if (o is IFCFaceBound)
                        {
                            result.Bounds.Add((IFCFaceBound)o);
                        }
                    }
                    else
                    {
                        IFCObjectReference objectReference = new IFCObjectReference(i);
                        result.Bounds.Add(new IFCFaceBound(objectReference));
                    }
                }
            }
            return result;
        }
    }
}
