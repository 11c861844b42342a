/*
 * Wraps a late-bound point-cloud entity object and exposes it through the typed IAcadPointCloud,
 * IAcadEntity and IAcadObject interfaces. Each forwarding property and method takes the object
 * held in m_oThis, asks that object's runtime type to invoke the member of the same name through
 * Type.InvokeMember, and returns the boxed result either cast to the declared type or wrapped in
 * another wrapper class. The TrueColor setter and Equals unwrap wrapper arguments to their
 * MirilixInteropHandle before passing them on. Modified subscriptions go to an event provider
 * built lazily from the same wrapped object. The equality operators compare wrapped objects by
 * reference.
 */
namespace Mirilix.Interop.acad
{
	using System;
using System.Runtime.InteropServices;
using System.Reflection;

	/// <summary>
	/// Declares IAcadObjectEvents as the event source interface seen by COM clients; Modified below
	/// is the event that interface carries.
	/// </summary>
	[Guid("5F75C60C-8B5A-4487-81E5-C7E46439B6A7")]
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	
	public class AcadPointCloud : InteropMirilixBase, IAcadPointCloud, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
	{
		/// <summary>
		/// The wrapped object that every forwarding member acts on, set by the constructor and
		/// replaceable through MirilixInteropHandle. Its runtime type is read afresh on each call,
		/// so a replacement takes effect on the next access. If it is null, the first
		/// m_oThis.GetType() throws NullReferenceException.
		/// </summary>
		private object m_oThis;
		/// <summary>
		/// Stays null until EventProvider is first read and is never reset afterwards.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;
		
		#region IAcadObjectEvents_EventProvider
		/// <summary>
		/// The provider is created on first use from whatever m_oThis holds at that moment, and it
		/// is kept from then on. Setting MirilixInteropHandle afterwards leaves existing Modified
		/// subscriptions bound to the earlier object.
		/// </summary>
		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				if (m_oEventProvider == null)
				{
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}

		public event IAcadObjectEvents_ModifiedEventHandler Modified
		{
			// Both accessors go through EventProvider, so even a remove made before any add
			// creates the provider.
			add { EventProvider.Modified += value; }
			remove { EventProvider.Modified -= value;}
		}

		#endregion

		#region cast operator

		/// <summary>
		/// Wraps whatever ObjectWrapper.Value returns, with no check of its type. A null obj throws
		/// NullReferenceException at obj.Value. Each cast creates a new wrapper, so compare the
		/// results with == and not by reference.
		/// </summary>
		public static explicit operator AcadPointCloud(ObjectWrapper obj)
		{
			return new AcadPointCloud(obj.Value);
		}

		/// <summary>
		/// Example: two wrappers built from the same handle h fail ReferenceEquals and pass both
		/// null checks. They then compare h == h, which on object-typed operands is reference
		/// equality, so the result is true. Two nulls return true at the first step, and exactly
		/// one null returns false.
		/// </summary>
		public static bool operator == (AcadPointCloud a, AcadPointCloud b)
		{
			if(System.Object.ReferenceEquals(a, b))
				return true;
			// DUT are reference-type so:
			if(((object)a == null) || ((object)b == null))
				return false;
			// We compare handles as we can not rely on overloaded "=="
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		public static bool operator != (AcadPointCloud a, AcadPointCloud b)
		{
			// Defined as the negation of == so the two operators can never disagree.
			return !(a == b);
		}

		#endregion 

		#region Constructors
		/// <summary>
		/// The same handle goes to the base class and to m_oThis; no null or type check is made
		/// here.
		/// </summary>
		public AcadPointCloud(System.Object acadObjectHandle) : base(acadObjectHandle)
		{
			m_oThis = acadObjectHandle;
		}
		#endregion

		#region IAcadPointCloud impelementation
		
		public virtual System.String Handle
		{
			get
			{
				// Every property below follows this pattern: the member is found by name on the
				// wrapped object's runtime type at call time, so a name it lacks fails only when
				// run, as an exception from InvokeMember. Errors raised by the member itself
				// arrive wrapped in TargetInvocationException.
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
				// A null result casts to a null string, while a non-string result throws
				// InvalidCastException.
				return ((System.String)(ret));
			}
		}

		public virtual System.String ObjectName
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.String)(ret));
			}
		}

		public virtual long ObjectID
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing needs the boxed value to be exactly a long; a null result throws
				// NullReferenceException here.
				return ((long)(ret));
			}
		}

		public virtual System.Object Application
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
				// Returned as the raw object, with no wrapper around it.
				return ret;
			}
		}

		public virtual AcadDatabase Database
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
				// Builds a new AcadDatabase wrapper on every read around whatever the call
				// returned, including null.
				return new AcadDatabase(ret);
			}
		}

		public virtual System.Boolean HasExtensionDictionary
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing to bool needs a boxed bool; a null result throws
				// NullReferenceException.
				return ((System.Boolean)(ret));
			}
		}

		public virtual long OwnerID
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
				return ((long)(ret));
			}
		}

		public virtual System.Object Document
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
				return ret;
			}
		}

		public virtual AcadAcCmColor TrueColor
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("TrueColor", BindingFlags.GetProperty, null, m_oThis, null);
				// Builds a new AcadAcCmColor wrapper on every read, so two reads give distinct
				// wrapper instances.
				return new AcadAcCmColor(ret);
			}
			set
			{
				Type t = m_oThis.GetType();
				// Passes the wrapped color object, not the wrapper itself. A null value throws
				// NullReferenceException before the wrapped object is called.
				System.Object ret = t.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value.MirilixInteropHandle});
				
			}
		}

		public virtual System.String Layer
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Layer", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.String)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				// Setters pass the new value as the only element of the argument array, and
				// BindingFlags.SetProperty assigns it to the property of that name on the wrapped
				// object.
				System.Object ret = t.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual System.String Linetype
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Linetype", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.String)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual System.Double LinetypeScale
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.Double)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual System.Boolean Visible
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.Boolean)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual System.String PlotStyleName
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.String)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual ACAD_LWEIGHT Lineweight
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Lineweight", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing to an enum accepts a boxed value of that enum or of its underlying
				// integral type; any other type throws InvalidCastException.
				return ((ACAD_LWEIGHT)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual System.String EntityTransparency
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("EntityTransparency", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.String)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual AcadHyperlinks Hyperlinks
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, m_oThis, null);
				// Builds a new AcadHyperlinks wrapper on every read around the returned collection
				// object.
				return new AcadHyperlinks(ret);
			}
		}

		public virtual System.String Material
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Material", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.String)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual System.String EntityName
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("EntityName", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.String)(ret));
			}
		}

		public virtual System.Int32 EntityType
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("EntityType", BindingFlags.GetProperty, null, m_oThis, null);
				// Returned as a plain Int32 rather than an enum; the unboxing needs a boxed Int32.
				return ((System.Int32)(ret));
			}
		}

		public virtual ACAD_COLOR color
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null);
				return ((ACAD_COLOR)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual AcPointCloudColorType UseEntityColor
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("UseEntityColor", BindingFlags.GetProperty, null, m_oThis, null);
				// Cast to AcPointCloudColorType under the same unboxing rule as the other enum
				// properties.
				return ((AcPointCloudColorType)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("UseEntityColor", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual System.Boolean ShowIntensity
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("ShowIntensity", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.Boolean)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("ShowIntensity", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual AcPointCloudIntensityStyle IntensityColorScheme
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("IntensityColorScheme", BindingFlags.GetProperty, null, m_oThis, null);
				return ((AcPointCloudIntensityStyle)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("IntensityColorScheme", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual System.Object InsertionPoint
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("InsertionPoint", BindingFlags.GetProperty, null, m_oThis, null);
				// Returned and accepted as a raw object with no conversion, so callers get and
				// supply whatever point representation the wrapped object uses.
				return ret;
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("InsertionPoint", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual System.Double Rotation
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Rotation", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.Double)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Rotation", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual System.Double Width
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Width", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.Double)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Width", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual System.Double Length
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Length", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.Double)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Length", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual System.Double Height
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Height", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.Double)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Height", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual System.Double scale
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("scale", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.Double)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("scale", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual System.String Name
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Name", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.String)(ret));
			}
		}

		public virtual System.String Path
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Path", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.String)(ret));
			}
		}

		public virtual System.Boolean ShowClipped
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("ShowClipped", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.Boolean)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("ShowClipped", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual System.Boolean Locked
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Locked", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.Boolean)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Locked", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual AcPointCloudStylizationType Stylization
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Stylization", BindingFlags.GetProperty, null, m_oThis, null);
				return ((AcPointCloudStylizationType)(ret));
			}
			set
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Stylization", BindingFlags.SetProperty, null, m_oThis, new System.Object[] {value});
				
			}
		}

		public virtual System.String Unit
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("Unit", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.String)(ret));
			}
		}

		public virtual System.Double UnitFactor
		{
			get
			{
				Type t = m_oThis.GetType();
				System.Object ret = t.InvokeMember("UnitFactor", BindingFlags.GetProperty, null, m_oThis, null);
				return ((System.Double)(ret));
			}
		}

		public virtual System.Object MirilixInteropHandle
		{
			// Reads and replaces m_oThis directly. A new value redirects every forwarding member
			// and the == operators from the next call on, but not an EventProvider that already
			// exists.
			get{ return m_oThis; }
			set{ m_oThis = value; }
		}

		public virtual void GetXData(System.String AppName, out System.Object XDataType, out System.Object XDataValue)
		{
			// Out parameters must be assigned before use, and these nulls also become the initial
			// contents of the by-reference slots in t_params.
			XDataType = null;
			XDataValue = null;
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				AppName, XDataType, XDataValue
			};
			// Marks argument positions 1 and 2 as by-reference so the late-bound call can write
			// XDataType and XDataValue back. Position 0, AppName, stays by-value.
			ParameterModifier pcd = new ParameterModifier(3);
			pcd[1] = true;
			pcd[2] = true;
			ParameterModifier[] pcds = {pcd};
			t.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, t_params, pcds, System.Globalization.CultureInfo.CurrentCulture, null);
			// The outputs are read from the array and not from the locals, because InvokeMember
			// writes by-reference results into t_params. Example: the call starts with t_params =
			// {AppName, null, null}, and afterwards slots 1 and 2 hold what the wrapped object
			// returned.
			XDataType = (System.Object)(t_params[1]);
			XDataValue = (System.Object)(t_params[2]);
		}

		public virtual void SetXData(System.Object XDataType, System.Object XDataValue)
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				XDataType, XDataValue
			};
			// Both arguments are passed by value and nothing is read back, so no ParameterModifier
			// is needed here.
			t.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, t_params);
		}

		public virtual void Delete()
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				
			};
			// An empty argument array makes this a zero-argument call; Erase, Update, Copy and the
			// other parameterless methods below use the same form.
			t.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, t_params);
		}

		public virtual AcadDictionary GetExtensionDictionary()
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				
			};
			System.Object ret = t.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, t_params);
			// Wraps the returned dictionary object in a new AcadDictionary on every call.
			return new AcadDictionary(ret);
		}

		public virtual void Erase()
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				
			};
			t.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, t_params);
		}

		public virtual System.Object ArrayPolar(System.Int32 NumberOfObjects, System.Double AngleToFill, System.Object CenterPoint)
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				NumberOfObjects, AngleToFill, CenterPoint
			};
			// No range check is made here on NumberOfObjects or AngleToFill. They are boxed and
			// passed as given, and the result comes back as a raw object, not as wrappers.
			System.Object ret = t.InvokeMember("ArrayPolar", BindingFlags.InvokeMethod, null, m_oThis, t_params);
			return ret;
		}

		public virtual System.Object ArrayRectangular(System.Int32 NumberOfRows, System.Int32 NumberOfColumns, System.Int32 NumberOfLevels, System.Double DistBetweenRows, System.Double DistBetweenCols, System.Double DistBetweenLevels)
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels
			};
			// The six values are passed in the declared order without validation, and the raw
			// result is returned unchanged.
			System.Object ret = t.InvokeMember("ArrayRectangular", BindingFlags.InvokeMethod, null, m_oThis, t_params);
			return ret;
		}

		public virtual void Highlight(System.Boolean HighlightFlag)
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				HighlightFlag
			};
			// The flag is passed as a boxed bool, and nothing is returned.
			t.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, m_oThis, t_params);
		}

		public virtual System.Object Copy()
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				
			};
			// Returns the raw copied object, not an AcadPointCloud; wrap it with the constructor
			// to use the typed members.
			System.Object ret = t.InvokeMember("Copy", BindingFlags.InvokeMethod, null, m_oThis, t_params);
			return ret;
		}

		public virtual void Move(System.Object FromPoint, System.Object ToPoint)
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				FromPoint, ToPoint
			};
			// Both points are passed as raw objects in whatever representation the wrapped object
			// accepts, with no conversion here.
			t.InvokeMember("Move", BindingFlags.InvokeMethod, null, m_oThis, t_params);
		}

		public virtual void Rotate(System.Object BasePoint, System.Double RotationAngle)
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				BasePoint, RotationAngle
			};
			// The angle is passed as given, with no unit conversion or normalisation here.
			t.InvokeMember("Rotate", BindingFlags.InvokeMethod, null, m_oThis, t_params);
		}

		public virtual void Rotate3D(System.Object Point1, System.Object Point2, System.Double RotationAngle)
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				Point1, Point2, RotationAngle
			};
			// The axis runs through Point1 and Point2, both passed as raw point objects together
			// with the angle.
			t.InvokeMember("Rotate3D", BindingFlags.InvokeMethod, null, m_oThis, t_params);
		}

		public virtual System.Object Mirror(System.Object Point1, System.Object Point2)
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				Point1, Point2
			};
			// The mirror line is defined by the two points, and the raw result object is returned
			// unwrapped.
			System.Object ret = t.InvokeMember("Mirror", BindingFlags.InvokeMethod, null, m_oThis, t_params);
			return ret;
		}

		public virtual System.Object Mirror3D(System.Object Point1, System.Object Point2, System.Object point3)
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				Point1, Point2, point3
			};
			// Passes three raw point objects defining the mirror plane and returns the raw result.
			System.Object ret = t.InvokeMember("Mirror3D", BindingFlags.InvokeMethod, null, m_oThis, t_params);
			return ret;
		}

		public virtual void ScaleEntity(System.Object BasePoint, System.Double ScaleFactor)
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				BasePoint, ScaleFactor
			};
			// The factor is passed without a check for zero or negative values.
			t.InvokeMember("ScaleEntity", BindingFlags.InvokeMethod, null, m_oThis, t_params);
		}

		public virtual void TransformBy(System.Object TransformationMatrix)
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				TransformationMatrix
			};
			// The matrix is passed as a raw object, with no conversion or shape check here.
			t.InvokeMember("TransformBy", BindingFlags.InvokeMethod, null, m_oThis, t_params);
		}

		public virtual void Update()
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				
			};
			t.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, t_params);
		}

		public virtual void GetBoundingBox(out System.Object MinPoint, out System.Object MaxPoint)
		{
			MinPoint = null;
			MaxPoint = null;
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				MinPoint, MaxPoint
			};
			// Both positions are marked by-reference because each one receives a corner point from
			// the wrapped object.
			ParameterModifier pcd = new ParameterModifier(2);
			pcd[0] = true;
			pcd[1] = true;
			ParameterModifier[] pcds = {pcd};
			t.InvokeMember("GetBoundingBox", BindingFlags.InvokeMethod, null, m_oThis, t_params, pcds, System.Globalization.CultureInfo.CurrentCulture, null);
			// Example: t_params starts as {null, null}, and after the call slot 0 holds the
			// minimum corner and slot 1 the maximum corner.
			MinPoint = (System.Object)(t_params[0]);
			MaxPoint = (System.Object)(t_params[1]);
		}

		public virtual System.Object IntersectWith(System.Object IntersectObject, AcExtendOption option)
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				IntersectObject, option
			};
			// IntersectObject is passed as given; unlike Equals, no handle is extracted from a
			// wrapper argument.
			System.Object ret = t.InvokeMember("IntersectWith", BindingFlags.InvokeMethod, null, m_oThis, t_params);
			return ret;
		}

		public virtual System.String ToString()
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				
			};
			System.Object ret = t.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, t_params);
			// The string comes from the wrapped object's own ToString, and a null result stays
			// null.
			return ((System.String)(ret));
		}

		public virtual System.Object GetLifetimeService()
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				
			};
			System.Object ret = t.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, t_params);
			// Forwards by name to the wrapped object and returns its result without conversion.
			return ret;
		}

		public virtual System.Object InitializeLifetimeService()
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				
			};
			System.Object ret = t.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, t_params);
			return ret;
		}

		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				requestedType
			};
			System.Object ret = t.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, t_params);
			// The cast throws InvalidCastException if the wrapped object returns anything other
			// than an ObjRef or null.
			return ((System.Runtime.Remoting.ObjRef)(ret));
		}

		public virtual System.Boolean Equals(System.Object obj)
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				obj is AcadPointCloud ? ((AcadPointCloud)obj).MirilixInteropHandle : obj
			};
			System.Object ret = t.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, t_params);
			return ((System.Boolean)(ret));
		}

		public virtual System.Int32 GetHashCode()
		{
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				
			};
			// Taken from the wrapped object, so two wrappers around the same handle produce the
			// same hash code.
			System.Object ret = t.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, t_params);
			return ((System.Int32)(ret));
		}

		public virtual System.Type GetType()
		{
			// m_oThis is typed as object, so this call is Object.GetType on the wrapped object and
			// not a recursive call into this method.
			Type t = m_oThis.GetType();
			object[] t_params = new object[]
			{
				
			};
			// Forwards a call named GetType to the wrapped object and returns its result cast to
			// System.Type.
			System.Object ret = t.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, t_params);
			return ((System.Type)(ret));
		}


		#endregion
	}
}
