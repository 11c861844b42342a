using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Mirilix.Framework.Actions;

namespace Mirilix.Framework.DocComponents
{
	public class DocComponentManager
	{
		/// <summary>
		/// Function prototype for a document component factory method.
		/// </summary>
		/// <param name="target">The document the component is built for</param>
		/// <returns>May return null</returns>
		private delegate IDocComponent ComponentFactoryMethod( DradeZa.Document target );

		public DocComponentManager( IDocComponentFactory factory, DradeZa.Document target )
		{
			m_oFactory = factory;
			m_oTargetDocument = target;

			// The factory methods are bound here, so a factory swapped in later is never used.
			m_bAvailableComponents = BuildAvailableComponentList( m_oFactory );
			m_bInitializedComponents = new Dictionary<Type, IDocComponent>();

			//attempt to initialize all components
			ConstructComponents();
		}

		/// <summary>
		/// Attempt to get a component of the supplied type.
		/// </summary>
		/// <typeparam name="T">Type of component, must be IDocComponent</typeparam>
		/// <returns>Returns the component instance or null</returns>
		public T GetComponent<T>() where T : class, IDocComponent
		{
			IDocComponent comp;
			if ( !m_bInitializedComponents.TryGetValue( typeof( T ), out comp ) )
			{
				return null;
			}
			// The key is the abstract component type, so T must be exactly that type. Asking for a
			// concrete subclass such as DefaultDocOpenInterceptor finds nothing and returns null.
			return comp as T;
		}

		/// <summary>
		/// Runs every factory method again and overwrites stored components by type. A null result
		/// leaves any earlier instance in place, so a component is never removed.
		/// </summary>
		public void ConstructComponents()
		{
			foreach ( KeyValuePair<Type, ComponentFactoryMethod> entry in m_bAvailableComponents )
			{
				IDocComponent comp = entry.Value( m_oTargetDocument );
				if ( comp != null )
				{
					m_bInitializedComponents[ entry.Key ] = comp;
				}
			}
		}

		#region Implementation

		private IDocComponentFactory m_oFactory;
		private DradeZa.Document m_oTargetDocument;

		private IDictionary<Type, ComponentFactoryMethod> m_bAvailableComponents;
		private IDictionary<Type, IDocComponent> m_bInitializedComponents;

		/// <summary>
		/// One entry per abstract component type. A new component kind needs an entry here, or
		/// GetComponent never finds it.
		/// </summary>
		private static IDictionary<Type, ComponentFactoryMethod> BuildAvailableComponentList( IDocComponentFactory factory )
		{
			return new Dictionary<Type, ComponentFactoryMethod>()
            {
                { typeof(ATitleBuilderDocComponent), factory.CreateTitleBuilder },
                { typeof(AContextMenuBuilderDocComponent), factory.CreateContextMenuBuilder },
                { typeof(ADocOpenInterceptorDocComponent), factory.CreateDocOpenInterceptor },
                { typeof(AStudioProjectDocComponent), factory.CreateStudioProjectComponent } 
            };
		}

		#endregion
	}
} //namespace
