/*
 * Wraps an IConverter so that every interface call except ClassName is queued on an
 * InvokableThreadClass gateway and run by that gateway's single background thread. Each public
 * method boxes its arguments into an object array and passes a private event delegate to Invoke,
 * which blocks the caller until the gateway thread has run the handler and stored a result or an
 * exception. The handler unpacks the array by position, calls the wrapped converter and returns
 * its result, which the public method casts back to its declared type. An exception thrown by the
 * wrapped converter is rethrown to the caller by Invoke.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Runtime.Remoting;

using Mirilix.Hydra.Jobs;
using Mirilix.Hydra.Collections;
using static Mirilix.Hydra.Logger;

namespace Mirilix.Hydra.Conversion
{
	#region ThreadSafeConversionWrapper
	/// <summary>
	/// A wrapper to force all calls to its wrapped convert driver to be made on the same thread.
	/// </summary>
	internal class ThreadSafeConversionWrapper : IConverter
	{
		/// <summary>
		/// Runs queued delegates one at a time in arrival order on one thread; wrappers built with
		/// the same gateway share that thread, so their calls are serialized against each other
		/// too.
		/// </summary>
		private InvokableThreadClass mGateway;
		/// <summary>
		/// Within this class it is reached only from the handlers below, which run on the gateway
		/// thread, and from ClassName.
		/// </summary>
		internal IConverter mSelf;

		public string ClassName
		{
			// Read directly rather than through the gateway, so this getter runs on the calling
			// thread and does not wait behind queued jobs.
			get { return mSelf.ClassName; }
		}

		internal ThreadSafeConversionWrapper(InvokableThreadClass gateway, IConverter self)
		{
			Exceptions.ThrowIfNull(gateway, "gateway");
			Exceptions.ThrowIfNull(self, "self");			
			
			mGateway = gateway;
			mSelf = self;

			#region Delegate Setup	
			
			// Each private event gets exactly one handler here, and the event field itself is the
			// delegate handed to Invoke; an unsubscribed event would reach the gateway as null,
			// fail on the gateway thread and be rethrown to the caller.
			DisposeEvent += new InvokeDelegate(ThreadSafeConversionWrapper_DisposeEvent);
			OutputTypesEvent += new InvokeDelegate(ThreadSafeConversionWrapper_OutputTypesEvent);
			InputTypesEvent += new InvokeDelegate(ThreadSafeConversionWrapper_InputTypesEvent);
			SupportsOutputTypeEvent += new InvokeDelegate(ThreadSafeConversionWrapper_SupportsOutputTypeEvent);
			SupportsInputTypeEvent += new InvokeDelegate(ThreadSafeConversionWrapper_SupportsInputTypeEvent);
			ConvertEvent += new InvokeDelegate(ThreadSafeConversionWrapper_ConvertEvent);
			ConvertEvent2 += new InvokeDelegate(ThreadSafeConversionWrapper_ConvertEvent2);
			PreConvertEvent += new InvokeDelegate(ThreadSafeConversionWrapper_PreConvertEvent);
			DoConvertEvent += new InvokeDelegate(ThreadSafeConversionWrapper_DoConvertEvent);
			PostConvertEvent += new InvokeDelegate(ThreadSafeConversionWrapper_PostConvertEvent);
			GetEvent += new InvokeDelegate(ThreadSafeConversionWrapper_GetEvent);
			SetEvent += new InvokeDelegate(ThreadSafeConversionWrapper_SetEvent);
			NameEvent += new InvokeDelegate(ThreadSafeConversionWrapper_NameEvent);


			#endregion
		}

		#region Interface
		public void Dispose()
		{
			// Blocks until the gateway thread has disposed the wrapped converter; the handler's
			// null return is discarded.
			mGateway.Invoke(DisposeEvent);
		}
		private event InvokeDelegate DisposeEvent;
		private object ThreadSafeConversionWrapper_DisposeEvent(params object[] parameters)
		{
			mSelf.Dispose();
			return null;
		}

		public System.Collections.ArrayList OutputTypes()
		{
			return (System.Collections.ArrayList) mGateway.Invoke(OutputTypesEvent);
		}
		private event InvokeDelegate OutputTypesEvent;
		private object ThreadSafeConversionWrapper_OutputTypesEvent(params object[] parameters)
		{
			return mSelf.OutputTypes();
		}

		public System.Collections.ArrayList InputTypes()
		{
			return (System.Collections.ArrayList) mGateway.Invoke(InputTypesEvent);
		}
		private event InvokeDelegate InputTypesEvent;
		private object ThreadSafeConversionWrapper_InputTypesEvent(params object[] parameters)
		{
			return mSelf.InputTypes();
		}

		public bool SupportsOutputType(string type)
		{
			// The type string travels as parameters[0]; the handler's bool result is boxed on the
			// gateway thread and unboxed here.
			return (bool) mGateway.Invoke(SupportsOutputTypeEvent, type);
		}
		private event InvokeDelegate SupportsOutputTypeEvent;
		private object ThreadSafeConversionWrapper_SupportsOutputTypeEvent(params object[] parameters)
		{
			return mSelf.SupportsOutputType((string)parameters[0]);
		}

		public bool SupportsInputType(string type)
		{
			return (bool) mGateway.Invoke(SupportsInputTypeEvent, type);
		}
		private event InvokeDelegate SupportsInputTypeEvent;
		private object ThreadSafeConversionWrapper_SupportsInputTypeEvent(params object[] parameters)
		{
			return mSelf.SupportsInputType((string)parameters[0]);
		}

		public StringCollection Convert(string inputFileName, string outputFileName, IJob job, int subJobIndex)
		{
			// Argument order must match the indices the handler reads: input name 0, output name
			// 1, job 2, sub-job index 3, which is boxed here and unboxed with an int cast.
			return (StringCollection) mGateway.Invoke(ConvertEvent, inputFileName, outputFileName, job, subJobIndex);
		}
		private event InvokeDelegate ConvertEvent;
		private object ThreadSafeConversionWrapper_ConvertEvent(params object[] parameters)
		{
			return mSelf.Convert((string)parameters[0], (string)parameters[1], (IJob)parameters[2], (int)parameters[3]);
		}

		/// <summary>
		/// Uses its own event because both overloads share one parameter layout and differ only in
		/// the type of element 0.
		/// </summary>
		public StringCollection Convert(StringCollection inputFileName, string outputFileName, IJob job, int subJobIndex)
		{
			return (StringCollection) mGateway.Invoke(ConvertEvent2, inputFileName, outputFileName, job, subJobIndex);
		}
		private event InvokeDelegate ConvertEvent2;
		private object ThreadSafeConversionWrapper_ConvertEvent2(params object[] parameters)
		{
			return mSelf.Convert((StringCollection)parameters[0], (string)parameters[1], (IJob)parameters[2], (int)parameters[3]);
		}

		public bool PreConvert(string inputFileName, string outputFileName, IJob job, int subJobIndex)
		{
			return (bool) mGateway.Invoke(PreConvertEvent, inputFileName, outputFileName, job, subJobIndex);
		}
		private event InvokeDelegate PreConvertEvent;
		private object ThreadSafeConversionWrapper_PreConvertEvent(params object[] parameters)
		{
			return mSelf.PreConvert((string)parameters[0], (string)parameters[1], (IJob)parameters[2], (int)parameters[3]);
		}

		/// <summary>
		/// No arguments are passed between PreConvert, DoConvert and PostConvert; each step reaches
		/// the wrapped converter only through the gateway thread.
		/// </summary>
		public bool DoConvert()
		{
			return (bool) mGateway.Invoke(DoConvertEvent);
		}
		private event InvokeDelegate DoConvertEvent;
		private object ThreadSafeConversionWrapper_DoConvertEvent(params object[] parameters)
		{
			return mSelf.DoConvert();
		}

		public StringCollection PostConvert()
		{
			return (StringCollection) mGateway.Invoke(PostConvertEvent);
		}
		private event InvokeDelegate PostConvertEvent;
		private object ThreadSafeConversionWrapper_PostConvertEvent(params object[] parameters)
		{
			return mSelf.PostConvert();
		}

		public string Get(string variable)
		{
			return (string) mGateway.Invoke(GetEvent, variable);
		}
		private event InvokeDelegate GetEvent;
		private object ThreadSafeConversionWrapper_GetEvent(params object[] parameters)
		{
			return mSelf.Get((string)parameters[0]);
		}

		public bool Set(string variable, string value)
		{
			return (bool) mGateway.Invoke(SetEvent, variable, value);
		}
		private event InvokeDelegate SetEvent;
		private object ThreadSafeConversionWrapper_SetEvent(params object[] parameters)
		{
			return mSelf.Set((string)parameters[0], (string)parameters[1]);
		}

		public string Name
		{
			// Unlike ClassName, this goes through the gateway, so reading it waits for any job
			// queued ahead of it.
			get { return (string) mGateway.Invoke(NameEvent); }
		}
		private event InvokeDelegate NameEvent;
		private object ThreadSafeConversionWrapper_NameEvent(params object[] parameters)
		{ return mSelf.Name; }

		#endregion
	}
	#endregion
}
