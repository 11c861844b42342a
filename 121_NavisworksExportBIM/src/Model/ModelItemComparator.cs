/*
 * Compares model items by instance identity through IsSameInstance and hashes them by
 * InstanceGuid, for use in sets and dictionaries of model items.
 */
using System.Collections.Generic;
using Autodesk.Navisworks.Api;

namespace NavisworksExportBIM.Model
{
    public class ModelItemComparator : IEqualityComparer<ModelItem>
    {
        public bool Equals(ModelItem item1, ModelItem item2)
        {
            return item1.IsSameInstance(item2);
        }

        public int GetHashCode(ModelItem item)
        {
            return item.InstanceGuid.GetHashCode();
        }
    }
}
