namespace Mirilix.Windows.PDF.DocComponents
{
    using System;
    using System.Collections.Generic;

    using DradeZa;
    using DradeZa.Dependencies;
    using DradeZa.Dependencies.DocComponents;

    /// <summary>
    /// Encapsulates the management of PdfComponents attached to a document.
    /// </summary>
    public class DocComponentManager : IDocComponentManager<DradeZa.Document>
    {
        /// <summary>
        /// Represents the factory method to construct a new component of a given type,
        /// to be attached to the target object.
        /// </summary>
        /// <param name="target">The document the component will be associated with.</param>
        /// <returns>A new postconstructed doc component of the type suggested by the factory method signature.</returns>
        private delegate IObjectComponent<DradeZa.Document> ComponentFactoryMethod(DradeZa.Document target);

        /// <summary>
        /// Gets an IDocComponentTools object that performs the low-level details of manipulating the
        /// component collection.
        /// </summary>
        private IDocComponentFactory objectComponentTools;

        /// <summary>
        /// Stores the target object.
        /// </summary>
        private DradeZa.Document targetObject;

        /// <summary>
        /// Contains the component factory methods.
        /// </summary>
        private IDictionary<Type, ComponentFactoryMethod> factoryMethods;

        /// <summary>
        /// Contains the managed components.
        /// </summary>
        private IDictionary<Type, IObjectComponent<DradeZa.Document>> managedComponents;

        /// <summary>
        /// Initializes a new instance of the DocComponentManager class.
        /// </summary>
        /// <param name="factory">The concrete factory to manage.</param>
        /// <param name="target">The target document.</param>
        public DocComponentManager(IDocComponentFactory factory, DradeZa.Document target)
        {
            this.objectComponentTools = factory;
            this.targetObject         = target;

            // The factory map must be built before ConstructComponents runs, because the loop
            // reads it; the component dictionary is created first so the loop has somewhere to
            // store results.
            this.factoryMethods    = GetComponentFactoryMethods(this.objectComponentTools);
            this.managedComponents = new Dictionary<Type, IObjectComponent<DradeZa.Document>>();

            // Every known component type is built eagerly here, so GetComponent never constructs
            // anything on demand.
            this.ConstructComponents();
        }

        /// <summary>
        /// Gets aFused document component by type, returning null if it does not exist.
        /// </summary>
        /// <typeparam name="T">The type of the FUSED component.</typeparam>
        /// <returns>The fused component instance.</returns>
        public T GetComponent<T>() where T : class, IObjectComponent<DradeZa.Document>
        {
            IObjectComponent<DradeZa.Document> component;
            // A missing key leaves component null, so the method returns null instead of throwing
            // when no component of that type was built.
            this.managedComponents.TryGetValue(typeof(T), out component);
            // The lookup uses the exact requested type as key, so asking for a base or derived
            // type of a registered key finds nothing and yields null.
            return component as T;
        }

        /// <summary>
        /// Constructs all known component types.
        /// </summary>
        public void ConstructComponents()
        {
            IObjectComponent<DradeZa.Document> newInstance;

            // ReSharper disable once LoopCanBePartlyConvertedToQuery : pattern for extensibility
            foreach (var kvp in this.factoryMethods)
            {
                // Each factory method receives the same target document, so every component built
                // here shares it.
                newInstance = kvp.Value(this.targetObject);
                // A factory may return null to decline a component; that type is then left out of
                // the map and GetComponent returns null for it.
                if (newInstance != null)
                {
                    // The indexer overwrites any earlier instance, so calling ConstructComponents
                    // again replaces components rather than adding duplicates or throwing.
                    this.managedComponents[kvp.Key] = newInstance;
                }
            }
        }

        /// <summary>
        /// Returns the map of factory methods.
        /// </summary>
        /// <param name="factory">The factory type.</param>
        /// <returns>The Type -> <see cref="ComponentFactoryMethod"/> map.</returns>
        private static IDictionary<Type, ComponentFactoryMethod> GetComponentFactoryMethods(
            IDocComponentFactory factory)
        {
            // These keys are the only types GetComponent can return; a new component type needs an
            // entry here and a matching factory method.
            return new Dictionary<Type, ComponentFactoryMethod>
                   {
                       {
                           typeof(ITitleBuilderDocComponent),
                           factory.CreateTitleBuilder
                           },
                       {
                           typeof(IContextMenuBuilderDocComponent),
                           factory.CreateContextMenuBuilder
                           },
                       {
                           typeof(IDocOpenInterceptor),
                           target => (IObjectComponent<DradeZa.Document>)factory.CreateDocOpenInterceptor(target)
                           },
                       {
                           typeof(IStudioProjectDocComponent),
                           factory.CreateStudioProjectComponent
                           }
                   };
        }
    }
}
