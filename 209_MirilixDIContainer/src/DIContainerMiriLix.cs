/*
 * Wraps Autofac behind a small interface so that types and instances can be registered at any
 * time, even after resolving has started. Each registration becomes an item that is applied to the
 * current ContainerBuilder and also kept in a list. The first Resolve builds the container. A
 * later registration drops that container and replays every kept item into a fresh builder, so the
 * next Resolve builds again. IsRegistered reads the kept items before a build and the built
 * container afterwards, and all of these steps share one lock on the item list.
 */
using System;
using Autofac;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Mirilix.DIContainer
{
    public interface IDIContainer
    {
        T Resolve<T>(string pName = null);
        void RegisterInstance<TInterface>(TInterface instance, string name = null) where TInterface : class;
        void RegisterType<T>();
        void RegisterType<TFrom, TTo>(string name = null) where TTo : TFrom;
        bool IsRegistered<T>(string name = null);
    }

    public class DIContainerAutofac : IDIContainer
    {


        ContainerBuilder _builder;
        IContainer _container;

        public DIContainerAutofac()
        {
            _builder = new ContainerBuilder();
            _container = null;
            _typeMapCache = new List<DIItemRegister>();
        }

      

        private interface DIItemRegister
        {
            void Register(ContainerBuilder pBuilder);
            bool IsRegistered(Type pType, string pName);
        }

        private List<DIItemRegister> _typeMapCache;

        /// <summary>
        /// Builds the container lazily under the lock. When the type, or the type under that name,
        /// is not registered, it returns default(T) instead of throwing: Resolve&lt;IFoo&gt;("a")
        /// with only an unnamed IFoo registered gives null.
        /// </summary>
        public T Resolve<T>(string pName = null)
        {

            lock (_typeMapCache)
            {
                if (_container == null)
                    _container = _builder.Build();

                T ret = default(T);

                if (pName == null && _container.IsRegistered<T>())
                    ret = _container.Resolve<T>();
                else if (pName != null && _container.IsRegisteredWithName<T>(pName))
                    ret = _container.ResolveNamed<T>(pName);

                return ret;
            }
            
        }

        public void RegisterInstance<TInterface>(TInterface pInstance, string pName = null) where TInterface : class
        {
            Register(new DIItemTypeInstance<TInterface>(pInstance, pName));
        }

        public void RegisterType<T>()        
        {      
            // Throws before anything is recorded, so a type with only private constructors never
            // reaches the builder.
            CheckConstructors<T>();
            Register(new DIItemType<T>());
        }


        public void RegisterType<TFrom, TTo>(string pName = null) where TTo : TFrom
        {
            CheckConstructors<TTo>();
            Register( new DIItemTypeFromTo<TFrom, TTo>(pName));
        }

        public bool IsRegistered<T>(string pName = null)
        {
            // Before a build, the kept items answer. A plain DIItemType matches only an unnamed
            // lookup, while named items need both the name and the type to be equal.
            lock (_typeMapCache)
            {
                if (_container == null)
                {
                    var type = typeof(T);
                    foreach (var item in _typeMapCache)
                        if (item.IsRegistered(type, pName))
                            return true;
                    return false;
                }
                else
                {
                    if (pName == null)
                        return _container.IsRegistered<T>();
                    return _container.IsRegisteredWithName<T>(pName);
                }
            }
        }

        private void Register(DIItemRegister pDIItem)
        {

            // CheckContainer must run first, because after a build the old builder has been used.
            // The new item is applied and recorded only after the replay, so the new builder does
            // not receive it twice.
            lock (_typeMapCache)
            {
                CheckContainer();
                pDIItem.Register(_builder);
                _typeMapCache.Add(pDIItem);
            }
        }
        
        /// <summary>
        /// Replays all earlier items into a new builder and clears the container. The next Resolve
        /// then builds with the full set of registrations.
        /// </summary>
        private void CheckContainer()
        {
		 	if (_container != null)
            {
                _builder = new ContainerBuilder();

                foreach (var type in _typeMapCache)
                {
                    type.Register(_builder);
                }

                _container = null;
			}
        }

        /// <summary>
        /// Registers T under its own type. The custom constructor finder lets Autofac use any
        /// instance constructor, not only public ones.
        /// </summary>
        private class DIItemType<T> : DIItemRegister
        {
            public virtual void Register(ContainerBuilder pBuilder)
            {
                pBuilder.RegisterType<T>()
                    .FindConstructorsWith(FindConstructors);
            }

            public virtual bool IsRegistered(Type pType, string pName)
            {
                return pName == null && pType == typeof(T);
            }
        }

        /// <summary>
        /// Inherits from DIItemType&lt;TFrom&gt; only for the virtual members, and overrides both.
        /// With a key, the implementation is exposed under that name only, so an unnamed
        /// Resolve&lt;TFrom&gt; does not find it.
        /// </summary>
        private class DIItemTypeFromTo<TFrom, TTo> : DIItemType<TFrom> where TTo : TFrom
        {
            private string _key;
            internal DIItemTypeFromTo(string pKey = null)
            {
                _key = pKey;
            }

            public override void Register(ContainerBuilder pBuilder) 
            {
                var reg = pBuilder.RegisterType<TTo>();
                reg = _key == null ? reg.As<TFrom>() : reg.Named<TFrom>(_key);
                reg.FindConstructorsWith(FindConstructors);
            }

            public override bool IsRegistered(Type pType, string pName)
            {
                return pName == _key && pType == typeof(TFrom);
            }
        }


        /// <summary>
        /// Keeps the given object and hands that same object to Autofac on every replay, adding a
        /// named service when a key is set.
        /// </summary>
        private class DIItemTypeInstance<TInterface> : DIItemType<TInterface> where TInterface : class
        {
            string _key;
            TInterface _instance;

            internal DIItemTypeInstance(TInterface pInstance, string pKey = null) : base()
            {
                _instance = pInstance;
                _key = pKey;
            }


            public override void Register(ContainerBuilder pBuilder)
            {
                var reg = pBuilder.RegisterInstance<TInterface>(_instance);

                if (_key != null)
                    reg.Named<TInterface>(_key);
            }

            public override bool IsRegistered(Type pType, string pName)
            {
                return pName == _key && pType == typeof(TInterface);
            }
        }


        /// <summary>
        /// Autofac calls this in place of its default public-only lookup. It returns every declared
        /// non-static constructor, including private and protected ones.
        /// </summary>
        static ConstructorInfo[] FindConstructors(Type targetType)
        {
            var typeInfo = targetType.GetTypeInfo();
            return typeInfo.DeclaredConstructors
                .Where(con => !con.IsStatic)
                .ToArray();
        }

        /// <summary>
        /// Counts declared instance constructors that are not private. A class that declares none
        /// gets the compiler's public default constructor and passes, while a class with only
        /// private constructors throws.
        /// </summary>
        bool CheckConstructors<T>()
        {
            var type = typeof(T);
			var typeInfo = type.GetTypeInfo();
            if (typeInfo.DeclaredConstructors.Where(con => !con.IsStatic && !con.IsPrivate).Count() == 0)
            {
                throw new NotSupportedException("DIFactory requires a protected or public constructor");
            }
            return true;
        }
    }
}
