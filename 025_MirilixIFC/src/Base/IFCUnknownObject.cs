namespace Mirilix.IFC.Base
{
    /// <summary>
    /// This class represents an IFCObject that is not known to us.
    /// </summary>
    public class IFCUnknownObject : IFCBasicObject
    {
        /// <summary>
        /// Holds only an index, for entities that have no typed class.
        /// </summary>
        public IFCUnknownObject(int index = -1) : base(index) { }
    }
}
