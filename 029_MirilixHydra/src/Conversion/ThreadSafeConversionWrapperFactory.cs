/*
 * Wraps an IConverterFactory type so that its instance is created, and every later call on it is
 * made, through one InvokableThreadClass gateway. Each public member packs its arguments into an
 * object array, passes a private event and that array to gateway.Invoke, and casts the returned
 * object back. The matching handler unpacks the arguments and calls the inner factory held in
 * self. The constructor subscribes every handler and creates the gateway before invoking
 * CtorEvent, because that handler is what creates self. Converters from the inner factory are
 * wrapped with the same gateway, so their calls take the same route.
 */
using Mirilix.Hydra.Configuration;
using Mirilix.Hydra.Collections;
using System;
using System.Collections;

namespace Mirilix.Hydra.Conversion
{
	internal class ThreadSafeConversionWrapperFactory : IConverterFactory
	{		
		private IConverterFactory self;
		private System.Type selfType;

        private InvokableThreadClass gateway;
		
		#region ConverterDelegates
		public ThreadSafeConversionWrapperFactory(System.Type factoryType, string name)
		{
			// Rejects a null type before any handler is wired or the gateway exists.
			Exceptions.ThrowIfNull(factoryType, Demeanor.StringEncryptor.Decrypt("ᓏᓊᓌᓝᓘᓛᓢᒽᓢᓙᓎ"));
			selfType = factoryType;
            CtorEvent += new InvokeDelegate(ThreadSafeConversionWrapperFactory_CtorEvent);
            ConfigureEvent += new InvokeDelegate(ThreadSafeConversionWrapperFactory_ConfigureEvent);
            PriorityEvent += new InvokeDelegate(ThreadSafeConversionWrapperFactory_PriorityEvent);
            CreateConverterEvent += new InvokeDelegate(ThreadSafeConversionWrapperFactory_CreateConverterEvent);
            IsWellKnownEvent += new InvokeDelegate(ThreadSafeConversionWrapperFactory_IsWellKnownEvent);
            SupportsOutputTypeEvent += new InvokeDelegate(ThreadSafeConversionWrapperFactory_SupportsOutputTypeEvent);
            SupportsInputTypeEvent += new InvokeDelegate(ThreadSafeConversionWrapperFactory_SupportsInputTypeEvent);
            InputTypesEvent += new InvokeDelegate(ThreadSafeConversionWrapperFactory_InputTypesEvent);
            OutputTypesEvent += new InvokeDelegate(ThreadSafeConversionWrapperFactory_OutputTypesEvent);
            DisposeEvent += new InvokeDelegate(ThreadSafeConversionWrapperFactory_DisposeEvent);
            LastErrorEvent += new InvokeDelegate(ThreadSafeConversionWrapperFactory_LastErrorEvent);
            gateway = new InvokableThreadClass(name);
            // Creates self through the gateway. Every other handler dereferences self, so this
            // call must complete before any other member is used.
            gateway.Invoke(CtorEvent, null);
        }

		/// <summary>
		/// Runs the creation handler again, replacing self with a new instance of the same type.
		/// The previous instance is not disposed here.
		/// </summary>
		public void Ctor()
		{
			gateway.Invoke(CtorEvent);
		}

		private event InvokeDelegate CtorEvent;
        private object ThreadSafeConversionWrapperFactory_CtorEvent(params object[] parameters)
		{
			// Activator needs a public parameterless constructor. The as cast yields null instead
			// of throwing when the type is not an IConverterFactory, and the check below turns
			// that into a TypeLoadException.
			self = System.Activator.CreateInstance(selfType) as IConverterFactory;
			if(self == null)
			{
				throw new System.TypeLoadException(Demeanor.StringEncryptor.Decrypt("ᒬᓛᓎᓊᓝᓒᓘᓗᒉᓘᓏᒉᓝᓑᓎᒉᒲᒬᓘᓗᓟᓎᓛᓝᓎᓛᒯᓊᓌᓝᓘᓛᓢᒉᓏᓊᓒᓕᓎᓍᒗ"));
			}
            return null;
		}

		public bool Configure(IConfiguration config)
		{
			InvokableThreadClass d1 = gateway;
            InvokeDelegate d = ConfigureEvent;
            object[] a = new object[1];
            a[0] = config;
            // The configuration travels as element 0 of the array, which the Configure handler
            // reads back from parameters[0]. The boxed bool it returns is unboxed here.
            return (bool)d1.Invoke(d, a);
		}

		private event InvokeDelegate ConfigureEvent;
        private object ThreadSafeConversionWrapperFactory_ConfigureEvent(params object[] parameters)
		{
			return self.Configure((IConfiguration)parameters[0]);
		}

		public int Priority
		{
			get
			{
				// Unboxes the int that the handler boxed from the inner factory's Priority.
				return (int)gateway.Invoke(PriorityEvent);
			}
		}
		private event InvokeDelegate PriorityEvent;
        private object ThreadSafeConversionWrapperFactory_PriorityEvent(params object[] parameters)
		{
			return self.Priority;
		}
		
		public IConverter CreateConverter()
		{
			IConverter innerConverter = (IConverter)gateway.Invoke(CreateConverterEvent);
			// A null from the inner factory is passed through as null instead of being wrapped.
			if(innerConverter == null)
			{
				return null;
			}
			return new ThreadSafeConversionWrapper(gateway, innerConverter);		
		}

		private event InvokeDelegate CreateConverterEvent;
        private object ThreadSafeConversionWrapperFactory_CreateConverterEvent(params object[] parameters)
		{
			return self.CreateConverter();
		}

		public bool IsWellKnown
		{
			get
			{
				return (bool)gateway.Invoke(IsWellKnownEvent);
			}
		}
		
		private event InvokeDelegate IsWellKnownEvent;
        private object ThreadSafeConversionWrapperFactory_IsWellKnownEvent(params object[] parameters)
		{
			return self.IsWellKnown;
		}
		public bool SupportsOutputType(string type)
		{
			InvokableThreadClass d1 = gateway;
            InvokeDelegate d = SupportsOutputTypeEvent;
            object[] a = new object[1];
            a[0] = type;
            // Same packing as Configure: the type string is element 0 and the result is a boxed
            // bool.
            return (bool)d1.Invoke(d, a);
		}
		
		private event InvokeDelegate SupportsOutputTypeEvent;
        private object ThreadSafeConversionWrapperFactory_SupportsOutputTypeEvent(params object[] parameters)
		{
			return self.SupportsOutputType((string)parameters[0]);
		}

		
		public bool SupportsInputType(string type)
		{
			InvokableThreadClass d1 = gateway;
            InvokeDelegate d = SupportsInputTypeEvent;
            object[] a = new object[1];
            a[0] = type;
            return (bool)d1.Invoke(d, a);
		}
		
		private event InvokeDelegate SupportsInputTypeEvent;
        private object ThreadSafeConversionWrapperFactory_SupportsInputTypeEvent(params object[] parameters)
		{
			return self.SupportsInputType((string)parameters[0]);
		}

		public ArrayList InputTypes()
		{
			return (ArrayList)gateway.Invoke(InputTypesEvent);
		}
        private event InvokeDelegate InputTypesEvent;
        private object ThreadSafeConversionWrapperFactory_InputTypesEvent(params object[] parameters)
        {
            return self.InputTypes();
        }

		public ArrayList OutputTypes()
		{
			return (ArrayList)gateway.Invoke(OutputTypesEvent);
		}
        private event InvokeDelegate OutputTypesEvent;
        private object ThreadSafeConversionWrapperFactory_OutputTypesEvent(params object[] parameters)
        {
            return self.OutputTypes();
        }

		public void Dispose()
		{
            gateway.Invoke(DisposeEvent);
		}
        private event InvokeDelegate DisposeEvent;
        private object ThreadSafeConversionWrapperFactory_DisposeEvent(params object[] parameters)
        {
            // Disposes only the inner factory. The gateway and the wiring stay in place.
            self.Dispose();
            return null;
        }

		public string LastError
		{
			get
			{				
				// Read through the gateway like every other member, so even this property needs
				// self to have been created.
				return (string)gateway.Invoke(LastErrorEvent);
			}
		}
		private event InvokeDelegate LastErrorEvent;
        private object ThreadSafeConversionWrapperFactory_LastErrorEvent(params object[] parameters)
        {
            return self.LastError;
        }
		#endregion
	}
}
