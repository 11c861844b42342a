/*
 * Tallies how often each named resource of one content object is used, per resource type, and then
 * hands every name to a shared ResourcePtrManager to be either queued for deletion or kept. The
 * constructor seeds ColorSpace, ExtGState and Shading with each name already in the object's
 * resources at zero. Add raises counts, Drop lowers them and marks the command droppable, and
 * ResouceCounterFinalize is called last to turn the tallies into delete-or-keep requests.
 * MergeColorSpace folds colour-space uses counted by another counter into this one.
 */
using System.Collections.Generic;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.Cleanse
{
    internal class ResourceCounter
    {
        /// <summary>
        /// Starting value for a name that Add counts without it having been seeded from the
        /// resource dictionary. MergeColorSpace treats values at or above it as new uses, and since
        /// it is positive, finalize keeps such a name.
        /// </summary>
        private const int SUB_FORM_START = 1000000;

        private DocObject m_oDocObject;

        private Dictionary<string, Dictionary<string, int>> m_oResCounter;
        private ResourcePtrManager m_oResourcePtrManager;

        internal ResourceCounter(DocObject pDocObject, ResourcePtrManager pResourcePtrManager)
        {
            m_oDocObject = pDocObject;
            m_oResourcePtrManager = pResourcePtrManager;
            m_oResCounter = new Dictionary<string, Dictionary<string, int>>();
            InitSubTable(ResTypes.ColorSpace);
            InitSubTable(ResTypes.ExtGState);
            InitSubTable(ResTypes.Shading);
        }


        /// <summary>
        /// Initiliazes a hashtable for a given resource type, resource name by resource name value pair.
        /// </summary>
        /// <param name="pResType">Resource type to initiliaze</param>
        private void InitSubTable(string pResType)
        {
            // Replaces any earlier table for this type. A name found in the resource dictionary
            // starts at zero, so it is queued for deletion at finalize unless some command counts
            // it.
            Dictionary<string, int> adResCounter = new Dictionary<string, int>();
            m_oResCounter[pResType] = adResCounter;

            var resources = m_oDocObject.GetResources(pResType);
            if (resources != null)
            {
                // Keys are copied into a list first, and a name that appears twice in the keys is
                // seeded only once.
                List<string> listKeys = new List<string>(resources.GetKeys());
                foreach (string key in listKeys)
                {
                    if (!adResCounter.ContainsKey(key))
                    {
                        adResCounter[key] = 0;
                    }
                }
            }
        }


        internal string Add(ParseCommandItem pParseCmdItem, string pResType, string pLastGS = null)
        {
            PDFName name = new PDFName(pParseCmdItem.GetParameter(0).ToString(), true);

            string pResKey = name.Value;

            // When the name equals pLastGS, the command is marked droppable and the method returns
            // without touching any count.
            if (pLastGS != null && pLastGS == pResKey)
            {
                pParseCmdItem.Droppable = true;
                return pResKey;
            }

            Dictionary<string, int> adSubCounter = null;
            if (m_oResCounter.ContainsKey(pResType))
                adSubCounter = m_oResCounter[pResType];
            else
            {
                adSubCounter = new Dictionary<string, int>();
                m_oResCounter[pResType] = adSubCounter;
            }
            // A seeded name at 0 goes to 1. An unseeded one jumps to SUB_FORM_START and counts up
            // from there, so 1000002 means three uses.
            if (adSubCounter.ContainsKey(pResKey))
                adSubCounter[pResKey]++;
            else
                adSubCounter[pResKey] = SUB_FORM_START; //counter for image used in sub containers

            return pResKey;
        }

        /// <summary>
        /// Counts the same way as the command overload, but from a name directly, with no pLastGS
        /// check and no droppable marking. A null name counts nothing and returns null.
        /// </summary>
        internal string Add(PDFName pResKeyName, string pResType, string pLastGS = null)
        {
            if (pResKeyName != null)
            {
                string pResKey = pResKeyName.Value;

                Dictionary<string, int> adSubCounter = null;
                if (m_oResCounter.ContainsKey(pResType))
                    adSubCounter = m_oResCounter[pResType];
                else
                {
                    adSubCounter = new Dictionary<string, int>();
                    m_oResCounter[pResType] = adSubCounter;
                }
                if (adSubCounter.ContainsKey(pResKey))
                    adSubCounter[pResKey]++;
                else
                    adSubCounter[pResKey] = SUB_FORM_START; //counter for image used in sub containers

                return pResKey;
            }

            return null;
        }

        /// <summary>
        /// This drops an img element by decreasing its count.
        /// </summary>
        /// <param name="pParseCmdItem"></param>
        /// <param name="pResType"></param>
        internal void Drop(ParseCommandItem pParseCmdItem, string pResType)
        {
            string pResKey = new PDFName(pParseCmdItem.GetParameter(0).ToString(), true).Value;

            Dictionary<string, int> adSubCounter = null;
            if (m_oResCounter.ContainsKey(pResType))
                adSubCounter = m_oResCounter[pResType];
            else
            {
                adSubCounter = new Dictionary<string, int>();
                m_oResCounter[pResType] = adSubCounter;
            }
            // The count can go below zero when drops outnumber counted uses, and an unknown name
            // is set to zero. Both cases lead to TryDelete at finalize.
            if (adSubCounter.ContainsKey(pResKey))
                adSubCounter[pResKey]--;
            else
                adSubCounter[pResKey] = 0;

            pParseCmdItem.Droppable = true;
        }

        /// <summary>
        /// Apply the refcount to the shared pool;
        /// if it's deleted at data cleanse process or counted 0
        /// it will be deleted from the pool, otherwise will be
        /// forced to be kept
        /// </summary>
        internal void ResouceCounterFinalize()
        {
            foreach (var finkv in m_oResCounter)
            {
                Dictionary<string, int> counter = finkv.Value;
                foreach (var kv in counter)
                {
                    var list = m_oDocObject.GetResourceRootPtr(finkv.Key, kv.Key);

                    // A count at or below zero asks the shared manager to delete the name from
                    // this object. Any positive count, including SUB_FORM_START values, marks it
                    // kept for every object that reports the same root pointer.
                    if (kv.Value <= 0)
                    {
                        m_oResourcePtrManager.TryDelete(list, finkv.Key, kv.Key, m_oDocObject);
                    }
                    else
                    {
                        m_oResourcePtrManager.ForceKeep(list, finkv.Key, kv.Key);
                    }
                }
            }
        }

        internal void MergeColorSpace(ResourceCounter pResourceCounter)
        {
            // Both counters need a ColorSpace table. The constructor always creates one, so in
            // practice this mainly guards a null argument.
            if (pResourceCounter != null 
                && pResourceCounter.m_oResCounter.ContainsKey(ResTypes.ColorSpace)
                && m_oResCounter != null
                && m_oResCounter.ContainsKey(ResTypes.ColorSpace))
            {
                var pCounter = pResourceCounter.m_oResCounter[ResTypes.ColorSpace];
                var counter = m_oResCounter[ResTypes.ColorSpace];

                foreach (var key in pCounter.Keys)
                {
                    // Only those newly added resources in xobjects will be merged
                    if (pCounter[key] >= SUB_FORM_START)
                    {
                        // An entry at SUB_FORM_START + n stands for n + 1 uses, so merging 1000002
                        // into an existing 1 gives 4. A name missing here is copied with its raw
                        // value, which keeps it at or above SUB_FORM_START.
                        if (counter.ContainsKey(key))
                        {
                            counter[key] += pCounter[key] - SUB_FORM_START + 1;
                        }
                        else
                        {
                            counter[key] = pCounter[key];
                        }
                    }
                }
            }
        }
    }
}
