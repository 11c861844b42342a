using Mirilix.Core.Utilities;

namespace Mirilix.NORTEVEX.BooleanOps
{
    /// <summary>
    /// Represents an index into a collection.  Typically used to make auto updating collections
    /// for compaction, or a collection that is always compact
    /// </summary>
    public class IndexHouse
    {
        public int Value;
      
        public  IndexHouse(int pResident)
        {
            this.Value = pResident;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
