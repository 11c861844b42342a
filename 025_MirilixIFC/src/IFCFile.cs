/*
 * Loads an ISO 10303-21 file into IFCBasicObject instances and writes the header and data sections
 * back out. LoadFromFile has IFCParser read the file and turns each entity into an object through
 * IFCObjectFactory. It does this either as the parser reports each entity or, in parallel mode,
 * afterwards on the thread pool through TokenizeEntities and ThreadPoolCallback. All objects
 * gather in m_oIFCObjects, which is locked because pool callbacks add to it at the same time. Once
 * every object is built, the factory resolves references, and a final pass copies relationship
 * data onto the related objects.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using Mirilix.IFC.Header;
using Mirilix.IFC.Parser;
using Mirilix.IFC;

namespace Mirilix.IFC
{
    /// <summary>
    /// Work item for one pool callback: the entity to tokenize, and the event shared by every item
    /// of one TokenizeEntities call.
    /// </summary>
    public class ThreadContext
    {
        public IFCEntity IfcEntity;
        public ManualResetEvent ResetEvent;
    };


    public class IFCFile : IFCBasicObject
    {

        #region propeties
        public IFCHeader IFCHeader
        {
            get { return m_oIFCHeader; }
            set { m_oIFCHeader = value; }
        }
        public IFCData IFCData
        {
            get { return m_oIFCData; }
            set { m_oIFCData = value; }
        }
        #endregion

        protected IFCHeader m_oIFCHeader;
        protected IFCData m_oIFCData;
        protected IFCObjectFactory m_oObjectfactory;
        protected List<IFCBasicObject>  m_oIFCObjects;
        /// <summary>
        /// Total and remaining counts for the current parallel run; m_iToProcess is decremented
        /// under m_objLock, and reaching zero releases the waiting thread.
        /// </summary>
        protected int m_iItemCount;
        protected int m_iToProcess;

        public event ParsingHandler EntityParsed;
        public event TokenizingHandler EntityTokenized;

        public IFCFile() : base(-1)
        {
            m_oIFCHeader = new IFCHeader();
            m_oIFCData = new IFCData();
        }

        public const string IFC_ISO_10303_21 = "ISO-10303-21";
        public const string IFC_END_ISO_10303_21 = "END-ISO-10303-21";

        /// <summary>
        /// Called from pool threads while m_objLock is held, so handlers run on those threads one
        /// at a time.
        /// </summary>
        protected virtual void OnIfcEntityTokenized(int index, int itemCount)
        {
            if (EntityTokenized != null)
            {
                EntityTokenized(index, itemCount);
            }
        }
        protected virtual void OnIfcEntityParsed(StreamReader sr)
        {
            if (EntityParsed != null)
            {
                EntityParsed(sr);
            }
        }
        /// <summary>
        /// Returns null without building anything until LoadFromFile has created the factory; a
        /// null result from the factory is not stored.
        /// </summary>
        public IFCBasicObject GenerateIFCObjectFromEntity(IFCEntity ifcEntity)
        {
            IFCBasicObject ifcObject = null;
            if (m_oObjectfactory == null)
            {
                return null;
            }
            ifcObject = m_oObjectfactory.GenerateIFCObject(ifcEntity);
            if (ifcObject != null)
            {
                // Locked because ThreadPoolCallback calls this from several pool threads at once.
                lock (m_oIFCObjects)
                {
                    m_oIFCObjects.Add(ifcObject);
                }

            }
            return ifcObject;
        }
        public List<IFCBasicObject> IFCObjects
        {
            get { return m_oIFCObjects; }
        }
        #region concurrency

        protected object m_objLock = new object();
        /// <summary>
        /// Tokenizes and converts one entity. Any exception is swallowed, so a failing entity
        /// simply adds no object, while the counter is still decremented and the run can finish.
        /// </summary>
        protected void ThreadPoolCallback(Object threadContext)
        {
            ThreadContext ctx = (ThreadContext)threadContext;
            try
            {
                ctx.IfcEntity.Tokenize();
                GenerateIFCObjectFromEntity(ctx.IfcEntity);
            }
            catch
            {

            }
            lock (m_objLock)
            {
                try
                {
                    // Progress is measured before this item is counted. With 200 items and 180
                    // left, (200 - 180) / 200 * 100 = 10, so the event fires; the truncating cast
                    // also gives 10 when 21 are done, so one multiple of 10 can fire more than
                    // once.
                    int percent = (int)(((double)(m_iItemCount - m_iToProcess) / (double)m_iItemCount) * 100);
                    if (percent % 10 == 0)
                    {
                        OnIfcEntityTokenized(m_iItemCount - m_iToProcess, m_iItemCount);
                    }
                }
                catch { 
                }
                // The last callback to finish sets the event; Set is its final use of the event
                // before TokenizeEntities disposes of it.
                if (--m_iToProcess == 0)
                {
                    ctx.ResetEvent.Set();
                }
            }
        }
        /// <summary>
        /// Blocks until every queued entity has been processed.
        /// </summary>
        protected void TokenizeEntities(List<IFCEntity> ifcEntity)
        {
            if (ifcEntity == null)
            {
                return;
            }
            int itemCount = ifcEntity.Count;
            m_iItemCount = itemCount;
            m_iToProcess = itemCount;
            // An empty list returns before the event is created, since no callback would ever set
            // it.
            if (itemCount == 0)
            {
                return;
            }
            using (ManualResetEvent resetEvent = new ManualResetEvent(false))
            {
                for (int i = 0; i < itemCount; i++)
                {
                    ThreadPool.QueueUserWorkItem(ThreadPoolCallback, new ThreadContext() { IfcEntity  = ifcEntity[i], ResetEvent = resetEvent });
                }

                // Waits for the callback that brings m_iToProcess to zero; the using block
                // disposes of the event only after that.
                resetEvent.WaitOne();
            }
        }
        #endregion

        /// <summary>
        /// Builds a fresh object list and factory on every call, so objects from an earlier load
        /// are no longer in IFCObjects.
        /// </summary>
        public void LoadFromFile(string inputFileName, bool parallelTokenizer = false)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            m_oIFCObjects = new List<IFCBasicObject>();
            m_oObjectfactory = new IFCObjectFactory();

            IFCParser parser = new IFCParser(inputFileName, parallelTokenizer);
            
            TimeSpan ts;
            if (parallelTokenizer == false)
            {
                // Sequential mode builds objects through the EntityFound handler as the parser
                // reports each entity.
                parser.EntityFound += GenerateIFCObjectFromEntity;
                parser.EntityParsed += OnIfcEntityParsed;
                List<IFCEntity> entityList = parser.ParseFile();
            }
            else
            {
                // Parallel mode clears the parser's Tokenize flag and hands the returned entities
                // to TokenizeEntities, which tokenizes and converts them on the thread pool.
                parser.Tokenize = false;
                parser.EntityParsed += OnIfcEntityParsed;
                List<IFCEntity> entityList = parser.ParseFile();
                TokenizeEntities(entityList);                
            }

            stopwatch.Stop();
            ts = stopwatch.Elapsed;

            // References are resolved over the whole list first; the pass below then reads the
            // relation objects' members.
            m_oObjectfactory.ResolveReferences(m_oIFCObjects);

            foreach (IFCBasicObject obj in m_oIFCObjects)
            {
                // A styled item pushes its style list onto the item it styles and, for a mapped
                // item, onto every item of its source representation.
                if (obj is IfcStyledItem)
                {
                    IfcStyledItem styledItem = obj as IfcStyledItem;
                    if (styledItem.Item != null && styledItem.Styles != null)
                    {
                        styledItem.Item.RepresentationStyles = styledItem.Styles;
                        if (styledItem.Item is IfcMappedItem)
                        {
                            IfcMappedItem mappedItem = styledItem.Item as IfcMappedItem;
                            foreach (var item in mappedItem.MappingSource.MappedRepresentation.Items)
                            {
                                item.RepresentationStyles = styledItem.Styles;
                            }
                        }
                    }
                }
                else if (obj is IfcRelVoidsElement)
                {
                    // A void relation registers the opening with its building element.
                    IfcRelVoidsElement relVoidElts = obj as IfcRelVoidsElement;
                    if (relVoidElts.RelatingBuildingElement != null)
                    {
                        relVoidElts.RelatingBuildingElement.AddOpeningElement(relVoidElts.RelatedOpeningElement as IfcOpeningElement);
                    }
                }
                else if (obj is IfcRelDefinesByProperties)
                {
                    // Only a property definition that is an IfcPropertySet is attached; each
                    // non-null related object gets it added to PropertySets.
                    IfcRelDefinesByProperties relDefineProp = obj as IfcRelDefinesByProperties;
                    IfcPropertySet propSet = relDefineProp.RelatingPropertyDefinition as IfcPropertySet;
                    if (propSet != null && relDefineProp.RelatedObjects != null)
                    {
                        foreach (IfcObject ifcObj in relDefineProp.RelatedObjects)
                        {
                            if (ifcObj != null)
                            {
                                ifcObj.PropertySets.Add(propSet);
                            }
                        }
                    }
                }
                else if (obj is IfcRelDefinesByType)
                {
                    // A type relation sets RelatingType on each non-null related object.
                    IfcRelDefinesByType relDefineByType = obj as IfcRelDefinesByType;
                    IfcTypeObject ifcTypeObj = relDefineByType.RelatingType;
                    if (ifcTypeObj != null && relDefineByType.RelatedObjects != null)
                    {
                        foreach (IfcObject ifcObj in relDefineByType.RelatedObjects)
                        {
                            if (ifcObj != null)
                            {
                                ifcObj.RelatingType = ifcTypeObj;
                            }
                        }
                    }
                }
            }
        }
        public override void WriteToStream(Stream outputStream)
        {
            // Writes the opening marker, the header section, the data section and the closing
            // marker in that order, with a WriteEmptyLine call of count 1 between each.
            WriteLine(IFC_ISO_10303_21, outputStream, ";");
            WriteEmptyLine(outputStream, 1);

            m_oIFCHeader.WriteToStream(outputStream);
            WriteEmptyLine(outputStream, 1);
            m_oIFCData.WriteToStream(outputStream);
            WriteEmptyLine(outputStream, 1);

            WriteLine(IFC_END_ISO_10303_21, outputStream, ";");
        }
    }
}
