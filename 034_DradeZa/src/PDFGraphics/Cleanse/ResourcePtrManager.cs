/*
 * Collects which content objects want a shared resource removed, across nested cleanse passes that
 * share one instance, and performs those removals only after every pass has ended. Entries are
 * keyed by the resource's cross-reference pointer, then by resource type, then by name. The value
 * is the set of objects that asked for deletion, or null once any object has asked to keep it.
 * StartResourceCount and EndResourceCount must be balanced around nested passes: the call that
 * brings the depth to zero deletes every pending name from each object that asked, then discards
 * the table.
 */
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using System;
using System.Collections.Generic;

namespace DradeZa.PDFGraphics.Cleanse
{
    internal class ResourcePtrManager
    {
        /// <summary>
        /// A null set is a keep marker, and it outweighs any deletion request whether that request
        /// arrived before or after it.
        /// </summary>
        private Dictionary<PDFXRefPtr, Dictionary<string, Dictionary<string, HashSet<DocObject>>>> m_oResourcePtrDict;

        /// <summary>
        /// Starts at one for the outermost pass, so the flush needs one more EndResourceCount than
        /// StartResourceCount: two starts need three ends.
        /// </summary>
        private int m_iResourceDepth;
        internal ResourcePtrManager()
        {
            m_iResourceDepth = 1;
            m_oResourcePtrDict = new Dictionary<PDFXRefPtr, Dictionary<string, Dictionary<string, HashSet<DocObject>>>>();
        }

        /// <summary>
        /// Records pPDFDocObject as wanting the name deleted and returns true. It returns false
        /// without recording anything when the pointer is null, when the name is already marked
        /// kept, or after the flush has cleared the table.
        /// </summary>
        internal bool TryDelete(PDFXRefPtr pPDFXRefPtr, string pTypeKey, string pResKey, DocObject pPDFDocObject)
        {
            if(m_oResourcePtrDict == null || pPDFXRefPtr == null)
            {
                return false;
            }

            HashSet<DocObject> list = null;
            Dictionary<string, Dictionary<string, HashSet<DocObject>>> dicType = null;
            Dictionary<string, HashSet<DocObject>> dicRes = null;
            if(m_oResourcePtrDict.TryGetValue(pPDFXRefPtr, out dicType))
            {
                if(dicType.TryGetValue(pTypeKey, out dicRes))
                {
                    if(dicRes.TryGetValue(pResKey, out list))
                    {
                        if(list != null)
                        {
                            // Each object is recorded only once, however often it asks.
                            if(!list.Contains(pPDFDocObject))
                            {
                                list.Add(pPDFDocObject);
                            }

                            return true;
                        }

                        return false;
                    }
                    else
                    {
                        list = new HashSet<DocObject>();
                        list.Add(pPDFDocObject);
                        dicRes.Add(pResKey, list);
                        return true;
                    }
                }
                else
                {
                    dicRes = new Dictionary<string, HashSet<DocObject>>();
                    list = new HashSet<DocObject>();
                    list.Add(pPDFDocObject);
                    dicRes.Add(pResKey, list);
                    dicType.Add(pTypeKey, dicRes);
                    return true;
                }
            }

            dicType = new Dictionary<string, Dictionary<string, HashSet<DocObject>>>();
            dicRes = new Dictionary<string, HashSet<DocObject>>();
            list = new HashSet<DocObject>();
            list.Add(pPDFDocObject);
            dicRes.Add(pResKey, list);
            dicType.Add(pTypeKey, dicRes);

            m_oResourcePtrDict.Add(pPDFXRefPtr, dicType);
            return true;
        }

        /// <summary>
        /// Overwrites the entry with the null keep marker and drops any objects already queued to
        /// delete it, so a resource counted as used by any pass survives. After the flush this does
        /// nothing.
        /// </summary>
        internal void ForceKeep(PDFXRefPtr pPDFXRefPtr, string pTypeKey, string pResKey)
        {
            if(m_oResourcePtrDict == null || pPDFXRefPtr == null)
            {
                return;
            }

            Dictionary<string, Dictionary<string, HashSet<DocObject>>> dicType = null;
            Dictionary<string, HashSet<DocObject>> dicRes = null;
            if(m_oResourcePtrDict.TryGetValue(pPDFXRefPtr, out dicType))
            {
                if(dicType.TryGetValue(pTypeKey, out dicRes))
                {
                    dicRes[pResKey] = null;
                }
                else
                {
                    dicRes = new Dictionary<string, HashSet<DocObject>>();
                    dicRes.Add(pResKey, null);
                    dicType.Add(pTypeKey, dicRes);
                }
            }
            else
            {
                dicType = new Dictionary<string, Dictionary<string, HashSet<DocObject>>>();
                dicRes = new Dictionary<string, HashSet<DocObject>>();
                dicRes.Add(pResKey, null);
                dicType.Add(pTypeKey, dicRes);

                m_oResourcePtrDict.Add(pPDFXRefPtr, dicType);
            }
        }

        internal void StartResourceCount()
        {
            m_iResourceDepth++;
        }

        internal void EndResourceCount()
        {
            m_iResourceDepth--;

            // Only the outermost end flushes; earlier ends just lower the depth.
            if(m_iResourceDepth == 0)
            {
                if(m_oResourcePtrDict != null)
                {
                    HashSet<DocObject> list = null;
                    Dictionary<string, Dictionary<string, HashSet<DocObject>>> dicType = null;
                    Dictionary<string, HashSet<DocObject>> dicRes = null;
                    foreach(var ptr in m_oResourcePtrDict.Keys)
                    {
                        dicType = m_oResourcePtrDict[ptr];
                        if(dicType != null)
                        {
                            foreach(var type in dicType.Keys)
                            {
                                dicRes = dicType[type];
                                if(dicRes != null)
                                {
                                    foreach(var res in dicRes.Keys)
                                    {
                                        list = dicRes[res];
                                        if(list != null)
                                        {
                                            foreach(var pdfDoc in list)
                                            {
                                                // Each requesting object loses the name from its own
                                                // resources. Entries marked kept are skipped because
                                                // their set is null.
                                                pdfDoc.DeleteResource(type, res);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // With the table cleared, later TryDelete calls return false and ForceKeep calls
                // do nothing, so requests made after the flush have no effect.
                m_oResourcePtrDict = null;
            }
        }
    }
}
