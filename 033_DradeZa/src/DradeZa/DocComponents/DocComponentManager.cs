/*
 * Builds and holds one component per abstract component type for a single Document. The
 * constructor maps four base types to the factory's create methods, then ConstructComponents calls
 * each with the target document and keeps the non-null results. GetComponent then returns them by
 * exact type key.
 */
using System;
using System.Collections.Generic;

namespace DradeZa.DocComponents
{
    public class DocComponentManager
    {        
        IDocComponentFactory m_oFactory;
        Document m_oTargetDoc;
        IDictionary<Type, ComponentFactoryMethod> m_oComponentFactoryMap;
        IDictionary<Type, IDocComponent> m_oComponentConstructionMap;

        /// <summary>
        /// Each factory method returns a subclass of IDocComponent, which binds here through
        /// delegate return-type covariance.
        /// </summary>
        delegate IDocComponent ComponentFactoryMethod(Document target);

        public DocComponentManager(IDocComponentFactory factory, Document target)
        {
            m_oFactory = factory;
            m_oTargetDoc = target;
            m_oComponentFactoryMap = BuildFactoryMap(m_oFactory);
            m_oComponentConstructionMap = new Dictionary<Type, IDocComponent>();
            // Construct components
            ConstructComponents();
        }
        
        /// <summary>
        /// T must be exactly one of the four mapped abstract types, because lookup uses typeof(T)
        /// and not the runtime type.
        /// </summary>
        public T GetComponent<T>() where T : class, IDocComponent
        {
            // If the factory returned null for T, no key exists and the dictionary indexer throws
            // KeyNotFoundException.
            return m_oComponentConstructionMap[typeof(T)] as T;
        }

        public void ConstructComponents()
        {
            IDocComponent lTempRef;
            foreach (var lEntry in m_oComponentFactoryMap)
            {
                lTempRef = lEntry.Value(m_oTargetDoc);
                // Null results are skipped rather than stored. A repeated call overwrites entries,
                // but it keeps an older entry whose factory now returns null.
                if (lTempRef != null)
                {
                    m_oComponentConstructionMap[lEntry.Key] = lTempRef;
                }
            }
        }

        private static IDictionary<Type, ComponentFactoryMethod> BuildFactoryMap(IDocComponentFactory factory)
        {
            return new Dictionary<Type, ComponentFactoryMethod>()
            {
                {typeof(ATitleBuilderDocComponent), factory.CreateTitleBuilder},
                {typeof(AContextMenuBuilderDocComponent), factory.CreateContextMenuBuilder},
                {typeof(ADocOpenInterceptorDocComponent), factory.CreateDocOpenInterceptor},
                {typeof(AStudioProjectDocComponent), factory.CreateStudioProjectComponent}
            };
        }        
    }
}
