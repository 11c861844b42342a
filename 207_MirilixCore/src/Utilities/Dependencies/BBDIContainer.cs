using System;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Dependencies
{
    /// <summary>
    /// The core DI container.
    /// </summary>
    public class BBDIContainer : IBBDIContainer
    {
        /// <summary>
        /// The map of static instance objects.
        /// </summary>
        private readonly Dictionary<Type, Object> _instanceMap;

        /// <summary>
        /// The mapping of interfaces to creatable types.
        /// </summary>
        private readonly Dictionary<Type, Type> _typeCreators;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BBDIContainer()
        {
            _instanceMap = new Dictionary<Type, Object>();
            _typeCreators = new Dictionary<Type, Type>();
        }

        /// <summary>
        /// This resets all the DI data in the container.
        /// </summary>
        public void Reset()
        {
            // After a reset, Resolve throws for every type until it is registered again.
            _instanceMap.Clear();
            _typeCreators.Clear();
        }

        /// <summary>
        /// Resolves an instance object or creates an instance of a registered type.
        /// </summary>
        /// <typeparam name="T">The interface type to create an object of.</typeparam>
        /// <returns>The requested object.</returns>
        public T Resolve<T>()
        {
            Type key = typeof(T);

            // Check for a static instance.
            Object instance;
            // Instances take precedence. A type registered both ways always resolves to the
            // instance.
            if (_instanceMap.TryGetValue(key, out instance))
            {
                // A null instance registered for a reference type resolves to null.
                return (T)instance;
            }

            // Check for a type to create.
            Type type;
            if (_typeCreators.TryGetValue(key, out type))
            {
                // A new object is made on every call. The new() constraint on registration
                // guarantees a parameterless constructor. A constructor exception arrives wrapped
                // in TargetInvocationException.
                return (T)Activator.CreateInstance(type, new object[0]);
            }

            // The type is not supported.
            throw new InvalidOperationException("BBDIContainer does not contain a fixed instance or a type creator for type " + key.Name);
        }

        /// <summary>
        /// Determines if the specified type is registered in the DI container.
        /// </summary>
        /// <typeparam name="T">The type to check.</typeparam>
        public bool IsRegistered<T>()
        {
            Type key = typeof(T);
            // Both instance and type registrations count.
            return _instanceMap.ContainsKey(key) || _typeCreators.ContainsKey(key);
        }

        /// <summary>
        /// Registers an interface to create with the type provided.
        /// </summary>
        /// <typeparam name="T">The type to create for the given interface.</typeparam>
        public void RegisterType<T>()
            where T : class, new()
        {
            Type key = typeof(T);
            // The type is registered as itself, so Resolve<T> creates T.
            _typeCreators[key] = key;
        }

        /// <summary>
        /// Registers an interface to create with the type provided.
        /// </summary>
        /// <typeparam name="TFrom">The interface to register.</typeparam>
        /// <typeparam name="TTo">The type to create for the given interface.</typeparam>
        public void RegisterType<TFrom, TTo>()
            where TTo : class, TFrom, new()
        {
            Type key = typeof(TFrom);
            Type value = typeof(TTo);
            // A later registration for the same key replaces the earlier one.
            _typeCreators[key] = value;
        }

        /// <summary>
        /// Registers a singleton instance object for an interface.
        /// </summary>
        /// <typeparam name="TInterface">The interface type to associate with the instance.</typeparam>
        /// <param name="instance">The singleton instance object.</param>
        public void RegisterInstance<TInterface>(TInterface instance)
        {
            Type key = typeof(TInterface);
            // Replaces any earlier instance for the same key. The key is the declared type
            // argument, not the object's runtime type.
            _instanceMap[key] = instance;
        }
    }
}
