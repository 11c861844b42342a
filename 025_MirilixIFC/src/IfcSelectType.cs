/*
 * Base for select types. IsSelectType returns true, so the ResolveReferences methods of owning
 * objects rebuild the value from its index instead of taking the dictionary entry directly.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    public class IFCSelectType : IFCBasicObject
    {
        public IFCSelectType(int index = -1) : base(index)
        {
        }

        public IFCSelectType(IFCObjectReference objectReference) : base(objectReference)
        {
        }


        public virtual void SetValue(IFCBasicObject obj)
        {
            // this is a base method
        }
        public virtual IFCBasicObject GetValue()
        {
            return null;
        }

        public override bool IsSelectType()
        {
            return true;
        }
    }
}
