/*
 * Wraps a late-bound plot configuration object held as a plain object and exposes its properties,
 * methods and Modified event through a typed class. Each member looks up the held object's runtime
 * type and calls the member of the same name through Type.InvokeMember, so nothing is checked at
 * compile time: a missing member or a mismatched result type only fails at run time. Results that
 * are themselves objects are either returned raw or wrapped in a new AcadDatabase or
 * AcadDictionary. Methods with output parameters pass an argument array marked by-reference and
 * read the results back out of that array after the call. The handle can be swapped through
 * MirilixInteropHandle, and every later call then goes to the new object.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Globalization;

namespace Mirilix.Interop.acad 
{
	/// <summary>
	/// The class exposes IAcadObjectEvents as its COM event source, and its Modified event is
	/// served by the forwarding provider rather than by a delegate field of its own.
	/// </summary>
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	[Guid("0F8A73CC-B84B-48E3-B524-856774046AFA")]
	public class AcadPlotConfiguration : InteropMirilixBase, IAcadPlotConfiguration, IAcadObject, IAcadObjectEvents_Event
	{
		/// <summary>
		/// Every member dispatches through this field; if it is null, each call fails with a
		/// NullReferenceException at the GetType call before any reflection happens.
		/// </summary>
		private Object m_oThis;
		/// <summary>
		/// Stays null until the first add or remove on Modified, so wrappers whose event is never
		/// touched never build a provider.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;
		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is built on first use from the handle held at that moment.
				// Replacing MirilixInteropHandle afterwards does not rebind it, so existing and
				// later subscriptions stay on the first object.
				if (m_oEventProvider == null)
				{
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}
		/// <summary>
		/// Both accessors go through EventProvider, so the first subscribe or unsubscribe creates
		/// the provider, and removing a handler that was never added is handled by the provider.
		/// </summary>
		public event IAcadObjectEvents_ModifiedEventHandler Modified
		{
			add
			{
				EventProvider.Modified += value;
			}
			remove
			{
				EventProvider.Modified -= value;
			}
		}

      // Explicit cast.
		public static explicit operator AcadPlotConfiguration(ObjectWrapper obj)
		{
			// Builds a fresh wrapper over obj.Value with no check of its type, so a mismatched
			// value only shows up when a member is first called and InvokeMember cannot find it; a
			// null obj throws NullReferenceException here.
			return new AcadPlotConfiguration(obj.Value);
		}

		/// <summary>
		/// Two distinct wrappers are equal when their handles are the same reference, because both
		/// handles are typed object and == on object compares references; two separate handles to
		/// one underlying object therefore compare unequal here even if Equals says otherwise.
		/// </summary>
		public static bool operator ==(AcadPlotConfiguration a, AcadPlotConfiguration b)
		{
			// If both are null, or both are same instance, return true.
			if (System.Object.ReferenceEquals(a, b))
			{
				return true;
			}

			// If one is null, but not both, return false.
			if (((object)a == null) || ((object)b == null))
			{
				return false;
			}

			// Return true if the fields match:
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		public static bool operator !=(AcadPlotConfiguration a, AcadPlotConfiguration b)
		{
			return !(a == b);
		}

      /// <summary>
      /// The same handle is given to the base constructor and kept in m_oThis, which every member
      /// below uses for dispatch.
      /// </summary>
      public AcadPlotConfiguration(object acadObjectHandle) : base(acadObjectHandle)
		{
			this.m_oThis =  acadObjectHandle;
		}
		public virtual string Handle
		{
			get
			{
				// Getters share one pattern: take the held object's runtime type, read the named
				// property with BindingFlags.GetProperty and no arguments, then cast. An exception
				// raised inside the call reaches the caller wrapped in a
				// TargetInvocationException.
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
				// A direct cast, so a null result comes back as null, while a result of any other
				// non-string type throws InvalidCastException.
				return (string)property;
			}
		}
		public virtual string ObjectName
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)property;
			}
		}
		public virtual long ObjectID
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing needs the boxed value to be exactly a long; a boxed int would throw
				// InvalidCastException here, as would a null result.
				return (long)property;
			}
		}
		public virtual Object Application
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
				// Returned as the raw late-bound object, with no wrapper around it.
				return (object)property;
			}
		}
		public virtual AcadDatabase Database
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
				// Every read builds a new AcadDatabase, so two reads give two wrapper instances
				// that only compare equal through the handle check in their own == operator.
				return new AcadDatabase(property);
			}
		}
		public virtual bool HasExtensionDictionary
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)property;
			}
		}
		public virtual long OwnerID
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
				return (long)property;
			}
		}
		public virtual Object Document
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
				return (object)property;
			}
		}
		public virtual string Name
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("Name", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				// Setters pass the value as the only element of the argument array under
				// BindingFlags.SetProperty, and nothing is read back, so a failed set surfaces
				// only as an exception.
				type.InvokeMember("Name", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual string ConfigName
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("ConfigName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ConfigName", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual string CanonicalMediaName
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("CanonicalMediaName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("CanonicalMediaName", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcPlotPaperUnits PaperUnits
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("PaperUnits", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing into an enum also accepts a boxed value of the enum's underlying
				// integer type, so a plain integer result converts without error.
				return (AcPlotPaperUnits)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("PaperUnits", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual bool PlotViewportBorders
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("PlotViewportBorders", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("PlotViewportBorders", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual bool ShowPlotStyles
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("ShowPlotStyles", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ShowPlotStyles", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcPlotRotation PlotRotation
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("PlotRotation", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcPlotRotation)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("PlotRotation", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual bool CenterPlot
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("CenterPlot", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("CenterPlot", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual bool PlotHidden
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("PlotHidden", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("PlotHidden", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcPlotType PlotType
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("PlotType", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcPlotType)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("PlotType", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual string ViewToPlot
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("ViewToPlot", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ViewToPlot", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual bool UseStandardScale
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("UseStandardScale", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("UseStandardScale", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual AcPlotScale StandardScale
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("StandardScale", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcPlotScale)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("StandardScale", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual bool ScaleLineweights
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("ScaleLineweights", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("ScaleLineweights", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual bool PlotWithLineweights
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("PlotWithLineweights", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("PlotWithLineweights", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual bool PlotViewportsFirst
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("PlotViewportsFirst", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("PlotViewportsFirst", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual string StyleSheet
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("StyleSheet", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("StyleSheet", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual Object PlotOrigin
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("PlotOrigin", BindingFlags.GetProperty, null, m_oThis, null);
				return (object)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				// The origin is passed through as an untyped object in both directions; its shape
				// is whatever the held object accepts and returns.
				type.InvokeMember("PlotOrigin", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual bool PlotWithPlotStyles
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("PlotWithPlotStyles", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)property;
			}
			set
			{
				Type type = m_oThis.GetType();
				type.InvokeMember("PlotWithPlotStyles", BindingFlags.SetProperty, null, m_oThis, new Object[]{value});
			}
		}
		public virtual bool ModelType
		{
			get
			{
				Type type = m_oThis.GetType();
				Object property = type.InvokeMember("ModelType", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)property;
			}
		}
      /// <summary>
      /// Reading returns the live dispatch target. Assigning redirects every later property and
      /// method call to the new object without any type check.
      /// </summary>
      public virtual object MirilixInteropHandle
      {
         get
         {
				return m_oThis;
			}
         set
         {
				m_oThis = value;
         }
      }

		public virtual string GetLocaleMediaName(string Name)
		{
			Object o;
			Type type = m_oThis.GetType();
			Object[] args = new Object[]{Name};
			// The single Name argument is passed by value, and the result is cast to string, so a
			// null result comes back as null.
			o = type.InvokeMember("GetLocaleMediaName", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (string)o;
		}

		/// <summary>
		/// The two outputs are set to null first because C# requires out parameters to be assigned,
		/// and those nulls also seed their slots in the argument array.
		/// </summary>
		public virtual void GetXData(string AppName, out Object XDataType, out Object XDataValue)
		{
			XDataType = null;
			XDataValue = null;

			Type type = m_oThis.GetType();
			object[] args = new Object[]{AppName, XDataType, XDataValue};
			// The modifier marks slots 1 and 2 as by-reference so the late-bound call can write
			// results into the args array; slot 0, AppName, stays by-value. Without the marks the
			// outputs would come back as the null placeholders.
			ParameterModifier typeM = new ParameterModifier(3);
			typeM[1] = true;
			typeM[2] = true;
			ParameterModifier[] mods = new ParameterModifier[] {typeM};
			type.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, args, mods, CultureInfo.CurrentCulture, null);
			// The results are read from the array rather than from the locals, because
			// InvokeMember writes into args and never into XDataType or XDataValue.
			XDataType = args[1];
			XDataValue = args[2];
		}

		public virtual void SetXData(Object XDataType, Object XDataValue)
		{
			Type type = m_oThis.GetType();
			Object[] args = new Object[]{XDataType, XDataValue};
			// Both arguments go by value in the order given; nothing is returned or read back.
			type.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		public virtual void Delete()
		{
			Type type = m_oThis.GetType();
			Object[] args = new Object[]{};
			// Delete and Erase both pass an empty argument array and return nothing.
			type.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		public virtual AcadDictionary GetExtensionDictionary()
		{
			Type type = m_oThis.GetType();
			Object[] args = new Object[]{};
			object retObj = type.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, args);
			// The result is always wrapped in a new AcadDictionary, even when the call returns
			// null, so a null result shows up later as a wrapper over null rather than as a null
			// here.
			return new AcadDictionary(retObj);
		}

		public virtual void Erase()
		{
			Type type = m_oThis.GetType();
			Object[] args = new Object[]{};
			type.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		public virtual void GetCustomScale(out double Numerator, out double Denominator)
		{
			// Zero defaults satisfy the out rule and set the boxed placeholders in args; the
			// placeholders are boxed copies, so the results have to be unboxed from args
			// afterwards.
			Numerator = default(double);
			Denominator = default(double);

			Type type = m_oThis.GetType();
			object[] args = new Object[]{Numerator, Denominator};
			// Both slots are marked by-reference, so a call that writes, say, 1.0 and 48.0 leaves
			// those boxed doubles in args[0] and args[1].
			ParameterModifier typeM = new ParameterModifier(2);
			typeM[0] = true;
			typeM[1] = true;
			ParameterModifier[] mods = new ParameterModifier[] {typeM};
			type.InvokeMember("GetCustomScale", BindingFlags.InvokeMethod, null, m_oThis, args, mods, CultureInfo.CurrentCulture, null);
			// Unboxing needs exact doubles; a boxed float or int written back would throw
			// InvalidCastException.
			Numerator = (double)args[0];
			Denominator = (double)args[1];
		}

		public virtual void SetCustomScale(double Numerator, double Denominator)
		{
			Type type = m_oThis.GetType();
			Object[] args = new Object[]{Numerator, Denominator};
			type.InvokeMember("SetCustomScale", BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		public virtual void GetPaperMargins(out Object LowerLeft, out Object UpperRight)
		{
			LowerLeft = null;
			UpperRight = null;

			Type type = m_oThis.GetType();
			object[] args = new Object[]{LowerLeft, UpperRight};
			ParameterModifier typeM = new ParameterModifier(2);
			typeM[0] = true;
			typeM[1] = true;
			ParameterModifier[] mods = new ParameterModifier[] {typeM};
			// The corner values arrive as untyped objects in args and are handed back as-is, with
			// no conversion into points.
			type.InvokeMember("GetPaperMargins", BindingFlags.InvokeMethod, null, m_oThis, args, mods, CultureInfo.CurrentCulture, null);
			LowerLeft = args[0];
			UpperRight = args[1];
		}

		public virtual void GetPaperSize(out double Width, out double Height)
		{
			Width = default(double);
			Height = default(double);

			Type type = m_oThis.GetType();
			object[] args = new Object[]{Width, Height};
			ParameterModifier typeM = new ParameterModifier(2);
			typeM[0] = true;
			typeM[1] = true;
			ParameterModifier[] mods = new ParameterModifier[] {typeM};
			// Same by-reference pattern as GetCustomScale, with width in slot 0 and height in slot
			// 1.
			type.InvokeMember("GetPaperSize", BindingFlags.InvokeMethod, null, m_oThis, args, mods, CultureInfo.CurrentCulture, null);
			Width = (double)args[0];
			Height = (double)args[1];
		}

		public virtual void GetWindowToPlot(out Object LowerLeft, out Object UpperRight)
		{
			LowerLeft = null;
			UpperRight = null;

			Type type = m_oThis.GetType();
			object[] args = new Object[]{LowerLeft, UpperRight};
			ParameterModifier typeM = new ParameterModifier(2);
			typeM[0] = true;
			typeM[1] = true;
			ParameterModifier[] mods = new ParameterModifier[] {typeM};
			type.InvokeMember("GetWindowToPlot", BindingFlags.InvokeMethod, null, m_oThis, args, mods, CultureInfo.CurrentCulture, null);
			LowerLeft = args[0];
			UpperRight = args[1];
		}

		public virtual void SetWindowToPlot(Object LowerLeft, Object UpperRight)
		{
			Type type = m_oThis.GetType();
			Object[] args = new Object[]{LowerLeft, UpperRight};
			// The two corners are passed by value as untyped objects, in the same order that
			// GetWindowToPlot returns them.
			type.InvokeMember("SetWindowToPlot", BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		public virtual void CopyFrom(AcadPlotConfiguration pPlotConfig)
		{
			Type type = m_oThis.GetType();
			// A null pPlotConfig becomes a null argument instead of a NullReferenceException on
			// the handle access, so the held object decides how it handles null.
			Object[] args = new Object[]{(object)pPlotConfig == null ? null : pPlotConfig.MirilixInteropHandle};
			// The wrapper's MirilixInteropHandle is passed as the argument, not the wrapper itself.
			type.InvokeMember("CopyFrom", BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		public virtual Object GetCanonicalMediaNames()
		{
			Type type = m_oThis.GetType();
			Object[] args = new Object[]{};
			// The collection of names comes back unconverted; its element type and shape depend on
			// the held object.
			object retObj = type.InvokeMember("GetCanonicalMediaNames", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (object)retObj;
		}

		public virtual Object GetPlotDeviceNames()
		{
			Type type = m_oThis.GetType();
			Object[] args = new Object[]{};
			object retObj = type.InvokeMember("GetPlotDeviceNames", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (object)retObj;
		}

		public virtual Object GetPlotStyleTableNames()
		{
			Type type = m_oThis.GetType();
			Object[] args = new Object[]{};
			object retObj = type.InvokeMember("GetPlotStyleTableNames", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (object)retObj;
		}

		public virtual void RefreshPlotDeviceInfo()
		{
			Type type = m_oThis.GetType();
			Object[] args = new Object[]{};
			type.InvokeMember("RefreshPlotDeviceInfo", BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		/// <summary>
		/// Declared virtual rather than override, so this hides object.ToString; code that calls
		/// ToString through an object reference gets the base result instead of this forwarded one.
		/// </summary>
		public virtual string ToString()
		{
			Type type = m_oThis.GetType();
			Object[] args = new Object[]{};
			object retObj = type.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (string)retObj;
		}

		public virtual Object GetLifetimeService()
		{
			Type type = m_oThis.GetType();
			Object[] args = new Object[]{};
			object retObj = type.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (object)retObj;
		}

		public virtual Object InitializeLifetimeService()
		{
			Type type = m_oThis.GetType();
			Object[] args = new Object[]{};
			object retObj = type.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (object)retObj;
		}

		/// <summary>
		/// The requested type is forwarded as the only argument, and the result is cast to ObjRef,
		/// so any other result type throws InvalidCastException.
		/// </summary>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
		{
			Type type = m_oThis.GetType();
			Object[] args = new Object[]{requestedType};
			object retObj = type.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (System.Runtime.Remoting.ObjRef)retObj;
		}

		public virtual bool Equals(Object obj)
		{
			Type type = m_oThis.GetType();
			// A wrapper argument is unwrapped to its handle so the held object compares against
			// its peer and not the wrapper; any other value, including null, is passed as given.
			Object[] args = new Object[]{obj is AcadPlotConfiguration ? ((AcadPlotConfiguration)obj).MirilixInteropHandle : obj};
			object retObj = type.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (bool)retObj;
		}

		/// <summary>
		/// Forwards to the held object's own hash, and like Equals it hides rather than overrides
		/// the object version, so hashing collections that see the wrapper as object do not call
		/// it.
		/// </summary>
		public virtual int GetHashCode()
		{
			Type type = m_oThis.GetType();
			Object[] args = new Object[]{};
			object retObj = type.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (int)retObj;
		}

		/// <summary>
		/// Returns what the held object's GetType member returns, which describes the wrapped
		/// object, not this wrapper class.
		/// </summary>
		public virtual Type GetType()
		{
			Type type = m_oThis.GetType();
			Object[] args = new Object[]{};
			object retObj = type.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (Type)retObj;
		}
	}
}
