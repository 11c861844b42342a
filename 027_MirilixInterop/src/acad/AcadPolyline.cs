/*
 * Wraps a late-bound object as a polyline entity. Apart from the constructor, the cast, the
 * equality operators, the event members and MirilixInteropHandle, every property and method
 * forwards by name to the held object through Type.InvokeMember, so nothing is checked until the
 * call runs. The held object lives in m_oThis, which the constructor sets and MirilixInteropHandle
 * can replace; forwarded calls read it afresh each time, while the event provider captures it
 * once. Results come back raw, cast to a primitive or enum, or wrapped in a new wrapper. Warnings
 * 108 and 114 are the ones C# raises for members that hide inherited ones without new or override,
 * as ToString, Equals, GetHashCode and GetType below do.
 */
#pragma warning disable 108, 114

namespace Mirilix.Interop.acad
{

	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The Guid fixes the COM identity of this class, and ComSourceInterfaces exposes
	/// IAcadObjectEvents to COM clients as its outgoing event interface.
	/// </summary>
	[Guid("4AA2143D-2F10-44D3-B43B-CE6E44EE0B54")]
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	public class AcadPolyline : InteropMirilixBase, 
						  IAcadPolyline,
						  IAcadEntity,
						  IAcadObject,
						  IAcadObjectEvents_Event
	{
		/// <summary>
		/// The wrapped object. Each forwarded member first calls GetType on it, so a null handle
		/// throws NullReferenceException before anything reaches the target. Because the field is
		/// typed object, that GetType is System.Object's, not the hiding GetType declared at the
		/// end of this class.
		/// </summary>
		private object m_oThis;
		/// <summary>
		/// Stays null until EventProvider is first read, so a wrapper that never subscribes to
		/// events never creates a provider.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;

		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is created on first use and bound to whatever m_oThis holds at that
				// moment. Later assignments to MirilixInteropHandle do not rebind it, so events
				// keep coming from the first wrapped object.
				if(this.m_oEventProvider == null)
				{
					this.m_oEventProvider = new IAcadObjectEvents_EventProvider(this.m_oThis);
				}
				return this.m_oEventProvider;
			}
		}
		
		/// <summary>
		/// Add and remove both go through the same cached provider, so an unsubscribe reaches the
		/// provider that took the subscription. The first add is what creates it.
		/// </summary>
		public event IAcadObjectEvents_ModifiedEventHandler Modified{
			add
			{
				this.EventProvider.Modified += value;
			}
			remove
			{
				this.EventProvider.Modified -= value;
			}
		}

		/// <summary>
		/// Default Casting operator from ObjectWrapper
		/// </summary>
		/// <param name="obj"></param>
		/// <returns>AcadPolyline</returns>
		public static explicit operator AcadPolyline(ObjectWrapper obj)
		{
			// Builds a new wrapper on every cast, so casting the same ObjectWrapper twice gives
			// two distinct instances. They still compare equal under == because they share one
			// handle.
			return new AcadPolyline (obj.Value);
		}

		public static bool operator == (AcadPolyline a, AcadPolyline b)
		{
			// Covers both operands being the same instance, including both being null, so a null
			// polyline compared with null gives true.
			if(Object.ReferenceEquals(a,b))
			{
				return true;
			}
			// The casts to object force a reference check. Writing a == null here would call this
			// operator again and recurse without end.
			if(((object)a == null) || ((object)b == null))
			{
				return false;
			}
			// The handles are typed object, so this is reference identity. Two separate wrappers
			// around the same underlying object compare equal, and wrappers around different
			// objects never do. An override of MirilixInteropHandle changes what is compared.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		public static bool operator != (AcadPolyline a, AcadPolyline b)
		{
			// Defined through == so both operators give consistent answers for null operands and
			// for shared handles.
			return !(a == b);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="acadObjectHandle">Wrapped object</param>
		public AcadPolyline(object acadObjectHandle)
			: base (acadObjectHandle)
		{
            // Accepts null without a check; such a wrapper fails on the first forwarded call. All
            // members below read this field for the target.
            m_oThis = acadObjectHandle;

		}

		/// <summary>
		/// Property Handle
		/// </summary>
		public virtual string Handle
		{
			get 
			{
				// Pattern shared by every getter: take the handle's runtime type, invoke the named
				// property with no arguments, then cast. A string cast lets null through and
				// throws InvalidCastException for any non-string result.
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"Handle", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (string) oRet;

			}
		}
		/// <summary>
		/// Property ObjectName
		/// </summary>
		public virtual string ObjectName
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"ObjectName", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (string) oRet;

			}
		}
		/// <summary>
		/// Property ObjectID
		/// </summary>
		public virtual long ObjectID
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"ObjectID", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				// Unboxing needs a boxed long exactly. If the target returned a boxed int, this
				// cast would throw InvalidCastException rather than widen the value.
				return (long) oRet;

			}
		}
		/// <summary>
		/// Property Application
		/// </summary>
		public virtual object Application
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"Application", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				// Returned raw, not wrapped, unlike Database just below.
				return  oRet;

			}
		}
		/// <summary>
		/// Property Database
		/// </summary>
		public virtual AcadDatabase Database
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"Database", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				// A fresh AcadDatabase is created on every read, so two reads give two distinct
				// wrapper instances around whatever the target returned.
				return new AcadDatabase (oRet);

			}
		}
		/// <summary>
		/// Property HasExtensionDictionary
		/// </summary>
		public virtual bool HasExtensionDictionary
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"HasExtensionDictionary", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				// Unboxing a null result to bool throws NullReferenceException, and a non-bool
				// result throws InvalidCastException.
				return (bool) oRet;

			}
		}
		/// <summary>
		/// Property OwnerID
		/// </summary>
		public virtual long OwnerID
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"OwnerID", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (long) oRet;

			}
		}
		/// <summary>
		/// Property Document
		/// </summary>
		public virtual object Document
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"Document", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return  oRet;

			}
		}
		/// <summary>
		/// Property TrueColor
		/// </summary>
		public virtual AcadAcCmColor TrueColor
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"TrueColor", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				// Like Database, each read wraps the result in a new AcadAcCmColor.
				return new AcadAcCmColor (oRet);

			}

			set 
			{
				Type t = m_oThis.GetType();
				// The setter unwraps the incoming color to its handle, so the target receives its
				// own kind of object rather than this library's wrapper. A null value throws
				// NullReferenceException when MirilixInteropHandle is read.
				t.InvokeMember 
				(
					@"TrueColor", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value.MirilixInteropHandle}
				);
			}
		}
		/// <summary>
		/// Property Layer
		/// </summary>
		public virtual string Layer
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"Layer", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (string) oRet;

			}

			set 
			{
				Type t = m_oThis.GetType();
				// For SetProperty, InvokeMember takes the last array element as the value to
				// assign. A single element means there are no index arguments.
				t.InvokeMember 
				(
					@"Layer", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value}
				);
			}
		}
		/// <summary>
		/// Property Linetype
		/// </summary>
		public virtual string Linetype
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"Linetype", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (string) oRet;

			}

			set 
			{
				Type t = m_oThis.GetType();
				t.InvokeMember 
				(
					@"Linetype", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value}
				);
			}
		}
		/// <summary>
		/// Property LinetypeScale
		/// </summary>
		public virtual double LinetypeScale
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"LinetypeScale", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (double) oRet;

			}

			set 
			{
				Type t = m_oThis.GetType();
				t.InvokeMember 
				(
					@"LinetypeScale", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value}
				);
			}
		}
		/// <summary>
		/// Property Visible
		/// </summary>
		public virtual bool Visible
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"Visible", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (bool) oRet;

			}

			set 
			{
				Type t = m_oThis.GetType();
				t.InvokeMember 
				(
					@"Visible", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value}
				);
			}
		}
		/// <summary>
		/// Property PlotStyleName
		/// </summary>
		public virtual string PlotStyleName
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"PlotStyleName", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (string) oRet;

			}

			set 
			{
				Type t = m_oThis.GetType();
				t.InvokeMember 
				(
					@"PlotStyleName", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value}
				);
			}
		}
		/// <summary>
		/// Property Lineweight
		/// </summary>
		public virtual ACAD_LWEIGHT Lineweight
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"Lineweight", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				// Unboxing to an enum succeeds only when the boxed result is that enum or its
				// underlying integral type. Any other numeric type throws InvalidCastException.
				return (ACAD_LWEIGHT) oRet;

			}

			set 
			{
				Type t = m_oThis.GetType();
				t.InvokeMember 
				(
					@"Lineweight", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value}
				);
			}
		}
		/// <summary>
		/// Property EntityTransparency
		/// </summary>
		public virtual string EntityTransparency
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"EntityTransparency", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (string) oRet;

			}

			set 
			{
				Type t = m_oThis.GetType();
				t.InvokeMember 
				(
					@"EntityTransparency", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value}
				);
			}
		}
		/// <summary>
		/// Property Hyperlinks
		/// </summary>
		public virtual AcadHyperlinks Hyperlinks
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"Hyperlinks", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				// Wrapped anew on each read, as Database is.
				return new AcadHyperlinks (oRet);

			}
		}
		/// <summary>
		/// Property Material
		/// </summary>
		public virtual string Material
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"Material", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (string) oRet;

			}

			set 
			{
				Type t = m_oThis.GetType();
				t.InvokeMember 
				(
					@"Material", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value}
				);
			}
		}
		/// <summary>
		/// Property EntityName
		/// </summary>
		public virtual string EntityName
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"EntityName", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (string) oRet;

			}
		}
		/// <summary>
		/// Property EntityType
		/// </summary>
		public virtual int EntityType
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"EntityType", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (int) oRet;

			}
		}
		/// <summary>
		/// Property color
		/// </summary>
		public virtual ACAD_COLOR color
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"color", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (ACAD_COLOR) oRet;

			}

			set 
			{
				Type t = m_oThis.GetType();
				t.InvokeMember 
				(
					@"color", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value}
				);
			}
		}
		/// <summary>
		/// Property Coordinates
		/// </summary>
		public virtual object Coordinates
		{
			get 
			{
				Type t = m_oThis.GetType();
				// Both directions pass the value through untouched, so whatever array shape the
				// target uses for vertices reaches the caller as it is, and goes back the same
				// way.
				object oRet = t.InvokeMember 
				(
					@"Coordinates", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return  oRet;

			}

			set 
			{
				Type t = m_oThis.GetType();
				t.InvokeMember 
				(
					@"Coordinates", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value}
				);
			}
		}
		/// <summary>
		/// Property Normal
		/// </summary>
		public virtual object Normal
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"Normal", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return  oRet;

			}

			set 
			{
				Type t = m_oThis.GetType();
				t.InvokeMember 
				(
					@"Normal", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value}
				);
			}
		}
		/// <summary>
		/// Property Thickness
		/// </summary>
		public virtual double Thickness
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"Thickness", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (double) oRet;

			}

			set 
			{
				Type t = m_oThis.GetType();
				t.InvokeMember 
				(
					@"Thickness", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value}
				);
			}
		}
		/// <summary>
		/// Property ConstantWidth
		/// </summary>
		public virtual double ConstantWidth
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"ConstantWidth", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (double) oRet;

			}

			set 
			{
				Type t = m_oThis.GetType();
				t.InvokeMember 
				(
					@"ConstantWidth", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value}
				);
			}
		}
		/// <summary>
		/// Property Elevation
		/// </summary>
		public virtual double Elevation
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"Elevation", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (double) oRet;

			}

			set 
			{
				Type t = m_oThis.GetType();
				t.InvokeMember 
				(
					@"Elevation", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value}
				);
			}
		}
		/// <summary>
		/// Property Type
		/// </summary>
		public virtual AcPolylineType Type
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"Type", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (AcPolylineType) oRet;

			}

			set 
			{
				Type t = m_oThis.GetType();
				t.InvokeMember 
				(
					@"Type", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value}
				);
			}
		}
		/// <summary>
		/// Property Closed
		/// </summary>
		public virtual bool Closed
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"Closed", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (bool) oRet;

			}

			set 
			{
				Type t = m_oThis.GetType();
				t.InvokeMember 
				(
					@"Closed", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value}
				);
			}
		}
		/// <summary>
		/// Property LinetypeGeneration
		/// </summary>
		public virtual bool LinetypeGeneration
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"LinetypeGeneration", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (bool) oRet;

			}

			set 
			{
				Type t = m_oThis.GetType();
				t.InvokeMember 
				(
					@"LinetypeGeneration", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value}
				);
			}
		}
		/// <summary>
		/// Property Area
		/// </summary>
		public virtual double Area
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"Area", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (double) oRet;

			}
		}
		/// <summary>
		/// Property Coordinate
		/// </summary>
		public virtual object Coordinate
		{
			get 
			{
				Type t = m_oThis.GetType();
				// This parameterless form sends no index. The indexed forms get_Coordinate and
				// set_Coordinate below supply one.
				object oRet = t.InvokeMember 
				(
					@"Coordinate", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return  oRet;

			}

			set 
			{
				Type t = m_oThis.GetType();
				t.InvokeMember 
				(
					@"Coordinate", 
					System.Reflection.BindingFlags.SetProperty, 
					null, 
					m_oThis,
					new object[] {(object) value}
				);
			}
		}

		public virtual object get_Coordinate(int Index)
		{
			// Index is the only argument to the property get, so reading vertex 2 sends {2}. The
			// result comes back raw.
			return m_oThis.GetType().InvokeMember(@"Coordinate", System.Reflection.BindingFlags.GetProperty, null, m_oThis, new object[] {Index});
		}

		public virtual void set_Coordinate(int Index, object pVal)
		{
			// Order matters here. With SetProperty, InvokeMember treats the final element as the
			// value and the ones before it as indexes, so {Index, pVal} sets vertex Index to pVal.
			// Swapping them would send pVal as the index.
			m_oThis.GetType().InvokeMember(@"Coordinate", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {Index, pVal});
		}
		/// <summary>
		/// Property Length
		/// </summary>
		public virtual double Length
		{
			get 
			{
				Type t = m_oThis.GetType();
				object oRet = t.InvokeMember 
				(
					@"Length", 
					System.Reflection.BindingFlags.GetProperty, 
					null, 
					m_oThis, 
					null
				);	
				return (double) oRet;

			}
		}
		/// <summary>
		/// Property MirilixInteropHandle
		/// The reference to the wrapped object 
		/// </summary>
		public virtual object MirilixInteropHandle
		{
			get
			{
				return m_oThis;
			}
            set
            {
                // Replacing the handle retargets every later forwarded call and every ==
                // comparison. An event provider that already exists stays on the old object.
                m_oThis = value;
            }
		}
		/// <summary>
		/// Method Offset
		/// </summary>
		public virtual object Offset(double Distance)
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			object oRet;
			// Distance is boxed as a double. Whatever the target returns is passed back without
			// wrapping.
			oArgs = new object[]{Distance};
			oRet = t.InvokeMember 
			(
				@"Offset",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
			return  oRet;
		}
		/// <summary>
		/// Method GetXData
		/// </summary>
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// Out parameters must be definitely assigned before they can be read into oArgs below,
			// hence the null placeholders.
			XDataType = null;
			XDataValue = null;
			Type t = m_oThis.GetType();
			object[] oArgs;
			System.Reflection.ParameterModifier[] parmMods;
			oArgs = new object[]{AppName, XDataType, XDataValue};
			// One modifier covers all three arguments. Entries 1 and 2 mark XDataType and
			// XDataValue as by-reference so the target can write into them. InvokeMember consults
			// ParameterModifier only for calls through COM interop.
			parmMods = new System.Reflection.ParameterModifier[]
			{
				new System.Reflection.ParameterModifier (3)
			};
			parmMods[0][1] = true;
			parmMods[0][2] = true;
			t.InvokeMember 
			(
				@"GetXData",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs,
				parmMods, 
				System.Globalization.CultureInfo.CurrentCulture, 
				null
			);
			// The outputs are read back from the argument array after the call. If the target
			// wrote nothing, both stay null.
			XDataType = oArgs[1];
			XDataValue = oArgs[2];
		}
		/// <summary>
		/// Method SetXData
		/// </summary>
		public virtual void SetXData(object XDataType, object XDataValue)
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			// Both values are forwarded as given, with no conversion or unwrapping.
			oArgs = new object[]{XDataType, XDataValue};
			t.InvokeMember 
			(
				@"SetXData",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
		}
		/// <summary>
		/// Method Delete
		/// </summary>
		public virtual void Delete()
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			oArgs = new object[]{};
			t.InvokeMember 
			(
				@"Delete",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
		}
		/// <summary>
		/// Method GetExtensionDictionary
		/// </summary>
		public virtual AcadDictionary GetExtensionDictionary()
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			object oRet;
			oArgs = new object[]{};
			oRet = t.InvokeMember 
			(
				@"GetExtensionDictionary",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
			// The result is wrapped whatever it is, so a null result is handed to the
			// AcadDictionary constructor rather than returned as null.
			return  new AcadDictionary (oRet);
		}
		/// <summary>
		/// Method Erase
		/// </summary>
		public virtual void Erase()
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			oArgs = new object[]{};
			t.InvokeMember 
			(
				@"Erase",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
		}
		/// <summary>
		/// Method ArrayPolar
		/// </summary>
		public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			object oRet;
			// Arguments bind by position, so their order must match the target's signature: count,
			// angle to fill, centre point.
			oArgs = new object[]{NumberOfObjects, AngleToFill, CenterPoint};
			oRet = t.InvokeMember 
			(
				@"ArrayPolar",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
			return  oRet;
		}
		/// <summary>
		/// Method ArrayRectangular
		/// </summary>
		public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			object oRet;
			// Six values by position: three ints for rows, columns and levels, then the three
			// distances in the same order.
			oArgs = new object[]{NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels};
			oRet = t.InvokeMember 
			(
				@"ArrayRectangular",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
			return  oRet;
		}
		/// <summary>
		/// Method Highlight
		/// </summary>
		public virtual void Highlight(bool HighlightFlag)
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			oArgs = new object[]{HighlightFlag};
			t.InvokeMember 
			(
				@"Highlight",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
		}
		/// <summary>
		/// Method Copy
		/// </summary>
		public virtual object Copy()
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			object oRet;
			oArgs = new object[]{};
			// Copy, Mirror, Mirror3D, Explode and IntersectWith all return the target's result
			// raw. None of them wraps it.
			oRet = t.InvokeMember 
			(
				@"Copy",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
			return  oRet;
		}
		/// <summary>
		/// Method Move
		/// </summary>
		public virtual void Move(object FromPoint, object ToPoint)
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			oArgs = new object[]{FromPoint, ToPoint};
			t.InvokeMember 
			(
				@"Move",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
		}
		/// <summary>
		/// Method Rotate
		/// </summary>
		public virtual void Rotate(object BasePoint, double RotationAngle)
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			oArgs = new object[]{BasePoint, RotationAngle};
			// BasePoint is passed as the raw object the caller supplies, and RotationAngle is
			// boxed as a double.
			t.InvokeMember 
			(
				@"Rotate",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
		}
		/// <summary>
		/// Method Rotate3D
		/// </summary>
		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			oArgs = new object[]{Point1, Point2, RotationAngle};
			t.InvokeMember 
			(
				@"Rotate3D",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
		}
		/// <summary>
		/// Method Mirror
		/// </summary>
		public virtual object Mirror(object Point1, object Point2)
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			object oRet;
			oArgs = new object[]{Point1, Point2};
			oRet = t.InvokeMember 
			(
				@"Mirror",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
			return  oRet;
		}
		/// <summary>
		/// Method Mirror3D
		/// </summary>
		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			object oRet;
			oArgs = new object[]{Point1, Point2, point3};
			oRet = t.InvokeMember 
			(
				@"Mirror3D",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
			return  oRet;
		}
		/// <summary>
		/// Method ScaleEntity
		/// </summary>
		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			oArgs = new object[]{BasePoint, ScaleFactor};
			t.InvokeMember 
			(
				@"ScaleEntity",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
		}
		/// <summary>
		/// Method TransformBy
		/// </summary>
		public virtual void TransformBy(object TransformationMatrix)
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			oArgs = new object[]{TransformationMatrix};
			t.InvokeMember 
			(
				@"TransformBy",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
		}
		/// <summary>
		/// Method Update
		/// </summary>
		public virtual void Update()
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			oArgs = new object[]{};
			t.InvokeMember 
			(
				@"Update",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
		}
		/// <summary>
		/// Method GetBoundingBox
		/// </summary>
		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			// Placeholders for definite assignment, as in GetXData.
			MinPoint = null;
			MaxPoint = null;
			Type t = m_oThis.GetType();
			object[] oArgs;
			System.Reflection.ParameterModifier[] parmMods;
			oArgs = new object[]{MinPoint, MaxPoint};
			// Both entries are marked by-reference. Here they sit at positions 0 and 1 because no
			// input argument comes first, unlike GetXData, where position 0 is AppName.
			parmMods = new System.Reflection.ParameterModifier[]
			{
				new System.Reflection.ParameterModifier (2)
			};
			parmMods[0][0] = true;
			parmMods[0][1] = true;
			t.InvokeMember 
			(
				@"GetBoundingBox",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs,
				parmMods, 
				System.Globalization.CultureInfo.CurrentCulture, 
				null
			);
			// Read back after the call. Without a write from the target, both stay null.
			MinPoint = oArgs[0];
			MaxPoint = oArgs[1];
		}
		/// <summary>
		/// Method IntersectWith
		/// </summary>
		public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			object oRet;
			// The enum travels boxed as its own type.
			oArgs = new object[]{IntersectObject, option};
			oRet = t.InvokeMember 
			(
				@"IntersectWith",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
			return  oRet;
		}
		/// <summary>
		/// Method AppendVertex
		/// </summary>
		public virtual void AppendVertex(object vertex)
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			// The vertex is forwarded as supplied.
			oArgs = new object[]{vertex};
			t.InvokeMember 
			(
				@"AppendVertex",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
		}
		/// <summary>
		/// Method Explode
		/// </summary>
		public virtual object Explode()
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			object oRet;
			oArgs = new object[]{};
			oRet = t.InvokeMember 
			(
				@"Explode",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
			return  oRet;
		}
		/// <summary>
		/// Method GetBulge
		/// </summary>
		public virtual double GetBulge(int Index)
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			object oRet;
			oArgs = new object[]{Index};
			oRet = t.InvokeMember 
			(
				@"GetBulge",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
			// Needs a boxed double, so a result of any other numeric type throws
			// InvalidCastException.
			return (double) oRet;
		}
		/// <summary>
		/// Method SetBulge
		/// </summary>
		public virtual void SetBulge(int Index, double bulge)
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			oArgs = new object[]{Index, bulge};
			t.InvokeMember 
			(
				@"SetBulge",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
		}
		/// <summary>
		/// Method GetWidth
		/// </summary>
		public virtual void GetWidth(int Index, out double StartWidth, ref double EndWidth)
		{
			// StartWidth is out and gets 0.0 so that it can be boxed below. EndWidth is ref, so
			// the caller's value is sent as it is.
			StartWidth = 0.0;
			Type t = m_oThis.GetType();
			object[] oArgs;
			System.Reflection.ParameterModifier[] parmMods;
			// Example: Index 3 with EndWidth 1.5 gives oArgs = {3, 0.0, 1.5}. After the call,
			// positions 1 and 2 hold what the target wrote, or those same values if it wrote
			// nothing.
			oArgs = new object[]{Index, StartWidth, EndWidth};
			parmMods = new System.Reflection.ParameterModifier[]
			{
				new System.Reflection.ParameterModifier (3)
			};
			parmMods[0][1] = true;
			parmMods[0][2] = true;
			t.InvokeMember 
			(
				@"GetWidth",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs,
				parmMods, 
				System.Globalization.CultureInfo.CurrentCulture, 
				null
			);
			// Each slot must hold a boxed double, or the cast throws.
			StartWidth = (double) oArgs[1];
			EndWidth = (double) oArgs[2];
		}
		// IAcadPolyline declares EndWidth as out; this wrapper's own method takes it by ref.
		void IAcadPolyline.GetWidth(int Index, out double StartWidth, out double EndWidth) { EndWidth = 0.0; GetWidth(Index, out StartWidth, ref EndWidth); }
		/// <summary>
		/// Method SetWidth
		/// </summary>
		public virtual void SetWidth(int Index, double StartWidth, double EndWidth)
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			// Arguments go in the order index, start width, end width.
			oArgs = new object[]{Index, StartWidth, EndWidth};
			t.InvokeMember 
			(
				@"SetWidth",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
		}
		/// <summary>
		/// Method ToString
		/// </summary>
		public virtual string ToString()
		{
			// This hides object.ToString without overriding it. A call through an object-typed
			// reference, including string interpolation and Console output, still uses
			// object.ToString and not this forwarded version.
			Type t = m_oThis.GetType();
			object[] oArgs;
			object oRet;
			oArgs = new object[]{};
			oRet = t.InvokeMember 
			(
				@"ToString",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
			return (string) oRet;
		}
		/// <summary>
		/// Method GetLifetimeService
		/// </summary>
		public virtual object GetLifetimeService()
		{
			// Forwarded by name to the target, like every other method here.
			Type t = m_oThis.GetType();
			object[] oArgs;
			object oRet;
			oArgs = new object[]{};
			oRet = t.InvokeMember 
			(
				@"GetLifetimeService",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
			return  oRet;
		}
		/// <summary>
		/// Method InitializeLifetimeService
		/// </summary>
		public virtual object InitializeLifetimeService()
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			object oRet;
			oArgs = new object[]{};
			oRet = t.InvokeMember 
			(
				@"InitializeLifetimeService",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
			return  oRet;
		}
		/// <summary>
		/// Method CreateObjRef
		/// </summary>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			Type t = m_oThis.GetType();
			object[] oArgs;
			object oRet;
			oArgs = new object[]{requestedType};
			oRet = t.InvokeMember 
			(
				@"CreateObjRef",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
			// A null result passes through the cast, and any other type throws
			// InvalidCastException.
			return (System.Runtime.Remoting.ObjRef) oRet;
		}
		/// <summary>
		/// Method Equals
		/// </summary>
		public virtual bool Equals(object obj)
		{
			// Hides object.Equals, so collections and object-typed calls compare wrappers by
			// reference instead. This method is also separate from ==, which compares handles
			// without calling the target.
			Type t = m_oThis.GetType();
			object[] oArgs;
			object oRet;
			// An AcadPolyline argument is unwrapped, so the target compares against the other
			// handle. Any other argument, including other wrapper types, is sent unchanged.
			oArgs = new object[]{obj is AcadPolyline ? ((AcadPolyline)obj).MirilixInteropHandle : obj};
			oRet = t.InvokeMember 
			(
				@"Equals",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
			return (bool) oRet;
		}
		/// <summary>
		/// Method GetHashCode
		/// </summary>
		public virtual int GetHashCode()
		{
			// Also hides object.GetHashCode, so hash-based collections keyed on this wrapper use
			// its own identity hash, not this forwarded one.
			Type t = m_oThis.GetType();
			object[] oArgs;
			object oRet;
			oArgs = new object[]{};
			oRet = t.InvokeMember 
			(
				@"GetHashCode",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
			return (int) oRet;
		}
		/// <summary>
		/// Method GetType
		/// </summary>
		public virtual System.Type GetType()
		{
			// Here m_oThis.GetType() is object's GetType on the handle. The method then forwards a
			// call named GetType to the target, so wrapper.GetType() reports what the target
			// returns, while ((object)wrapper).GetType() reports AcadPolyline.
			Type t = m_oThis.GetType();
			object[] oArgs;
			object oRet;
			oArgs = new object[]{};
			oRet = t.InvokeMember 
			(
				@"GetType",
				System.Reflection.BindingFlags.InvokeMethod, 
				null, 
				m_oThis,
				oArgs
			);
			return (System.Type) oRet;
		}
	}
}
