/*
 * Records, for each object pointer, which DocObjects registered a resource name under a base key,
 * and at the end of the outermost traversal calls RemoveNonRootKeys on every recorded DocObject
 * with that base and resource. Add fills the three-level map. Flag marks a pointer/base/resource
 * entry with a null set so the cleanup passes over it. StartTraversal and EndTraversal nest like a
 * counter; once the counter reaches zero the map is dropped, and later Add and Flag calls do
 * nothing.
 */
using System.Collections.Generic;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.Cleanse
{
    internal class ResourcePtrManager
    {
        /// <summary>
        /// Maps pointer to base key to resource name to the objects that registered it; a null set
        /// marks a flagged entry, and the whole map becomes null after the final EndTraversal.
        /// </summary>
        private Dictionary<PDFXRefPtr, Dictionary<string, Dictionary<string, HashSet<DocObject>>>> mMap;
        /// <summary>
        /// Starts at 1, so cleanup runs on one EndTraversal beyond the matching StartTraversal
        /// calls: constructor 1, StartTraversal 2, EndTraversal 1, EndTraversal 0 runs the cleanup.
        /// </summary>
        private int mTraversalCount;

        internal ResourcePtrManager()
        {
            mTraversalCount = 1;
            mMap = new Dictionary<PDFXRefPtr, Dictionary<string, Dictionary<string, HashSet<DocObject>>>>();
        }

        internal bool Add(PDFXRefPtr pPtr, string pBase, string pResource, DocObject pObj)
        {
            // After the final EndTraversal the map is null, so late additions are refused with
            // false.
            if (mMap == null || pPtr == null)
                return false;
            
            HashSet<DocObject> set = null;
            Dictionary<string, Dictionary<string, HashSet<DocObject>>> rType = null;
            Dictionary<string, HashSet<DocObject>> rNames = null;

            if (mMap.TryGetValue(pPtr, out rType))
            {
                if (rType.TryGetValue(pBase, out rNames))
                {
                    if (rNames.TryGetValue(pResource, out set))
                    {
                        // A null set means the entry was flagged, so the object is not recorded
                        // and false is returned.
                        if (set != null)
                        {
                            // Adding an object that is already present leaves the set unchanged
                            // and still returns true.
                            if (!set.Contains(pObj))
                            {
                                set.Add(pObj);
                            }

                            return true;
                        }

                        return false;
                    }
                    
                    set = new HashSet<DocObject>();
                    set.Add(pObj);
                    rNames.Add(pResource, set);

                    return true;
                }

                rNames = new Dictionary<string, HashSet<DocObject>>();
                set = new HashSet<DocObject>();
                set.Add(pObj);
                rNames.Add(pResource, set);
                rType.Add(pBase, rNames);

                return true;
            }
            
            // Missing levels are created on the way down, so the first Add for a pointer builds
            // all three levels holding a one-object set.
            rType = new Dictionary<string, Dictionary<string, HashSet<DocObject>>>();
            rNames = new Dictionary<string, HashSet<DocObject>>();
            set = new HashSet<DocObject>();
            set.Add(pObj);
            rNames.Add(pResource, set);
            rType.Add(pBase, rNames);
            mMap.Add(pPtr, rType);

            return true;
        }

        /// <summary>
        /// Sets the entry's set to null and creates any missing levels, which discards objects
        /// already added for that resource and makes later Add calls for it return false.
        /// </summary>
        internal void Flag(PDFXRefPtr pPtr, string pBase, string pResource)
        {
            if (mMap == null || pPtr == null)
                return;

            Dictionary<string, Dictionary<string, HashSet<DocObject>>> rType = null;
            Dictionary<string, HashSet<DocObject>> rNames = null;
            
            if (mMap.TryGetValue(pPtr, out rType))
            {
                if (rType.TryGetValue(pBase, out rNames))
                {
                    // The indexer either adds the resource with a null set or replaces an existing
                    // set with null.
                    rNames[pResource] = null;
                    return;
                }

                rNames = new Dictionary<string, HashSet<DocObject>>();
                rNames.Add(pResource, null);
                rType.Add(pBase, rNames);
                return;
            }

            rType = new Dictionary<string, Dictionary<string, HashSet<DocObject>>>();
            rNames = new Dictionary<string, HashSet<DocObject>>();
            rNames.Add(pResource, null);
            rType.Add(pBase, rNames);
            mMap.Add(pPtr, rType);
        }
        
        internal void StartTraversal()
        {
            mTraversalCount++;
        }

        /// <summary>
        /// When count goes to zero, remove all objects from references which have null sets (not reachable in traversal)
        /// </summary>
        internal void EndTraversal()
        {
            mTraversalCount--;
            // Only the outermost EndTraversal reaches zero; further calls push the count below
            // zero and do nothing more.
            if (mTraversalCount == 0)
            {
                if (mMap != null)
                {
                    // Remove resources which do not have any mapped objects
                    // If a resource was mapped in another document, 
                    // traversed and removed, this will remove it from here
                    HashSet<DocObject> mSet = null;
                    Dictionary<string, Dictionary<string, HashSet<DocObject>>> mNames = null;
                    Dictionary<string, HashSet<DocObject>> mType = null;
                    foreach (PDFXRefPtr ptr in mMap.Keys)
                    {
                        // In these loops 'name' takes the base keys given to Add and 'baseName'
                        // takes the resource names, so RemoveNonRootKeys receives them in the
                        // order base, resource.
                        mNames = mMap[ptr];
                        if (mNames == null)
                            continue;

                        foreach (string name in mNames.Keys)
                        {
                            mType = mNames[name];
                            if (mType == null)
                                continue;

                            foreach (string baseName in mType.Keys)
                            {
                                mSet = mType[baseName];
                                // Flagged entries have null sets and are skipped here.
                                if (mSet == null)
                                    continue;

                                foreach (DocObject obj in mSet)
                                {
                                    obj.RemoveNonRootKeys(name, baseName);
                                }
                            }
                        }
                    }
                }
                
                // With the map null, Add returns false and Flag returns at once.
                mMap = null;
            }
        }
    }
}
