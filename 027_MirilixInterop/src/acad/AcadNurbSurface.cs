/*
 * Wraps a late-bound surface object so callers can use it through typed members. Each property and
 * method gets the runtime type of the held object m_oThis and calls InvokeMember with the member's
 * name. The result is then converted to the declared type or wrapped in another wrapper class. Out
 * parameters go through a ParameterModifier so the callee's values are copied back into the
 * argument array. The equality operators compare the held objects by reference, and the Modified
 * event is routed through a provider that is built lazily from m_oThis.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// The attribute names IAcadObjectEvents as the source interface whose events COM clients may
	/// sink on instances of this class.
	/// </summary>
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	[Guid("53BBD354-CDC2-4059-87AF-88A310D4A356")]
	public class AcadNurbSurface : InteropMirilixBase, IAcadNurbSurface, IAcadObjectEvents_Event
	{
		/// <summary>
		/// The wrapped object that every member calls into. The constructor sets it and
		/// MirilixInteropHandle can replace it. It is read afresh on each call, so a replacement
		/// reaches every forwarded member.
		/// </summary>
		private object m_oThis;

		#region IAcadObjectEvents_Event Members

		/// <summary>
		/// Stays null until the first access to EventProvider, which happens on the first add or
		/// remove of a Modified handler.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider = null;

		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is built on first use from whatever m_oThis holds at that moment.
				// It is kept from then on, so a later change through MirilixInteropHandle does
				// not move existing event hookups to the new object.
				if(this.m_oEventProvider == null)
					this.m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				return m_oEventProvider;
			}
		}

		/// <summary>
		/// Adding or removing a handler goes through EventProvider, so the first such call creates
		/// the provider; removing a handler that was never added still creates it.
		/// </summary>
		public event IAcadObjectEvents_ModifiedEventHandler Modified
		{
			add { this.EventProvider.Modified += value; }
			remove { this.EventProvider.Modified -= value	; }
		}

		#endregion

		/// <summary>
		/// Builds a new wrapper around obj.Value on every cast, so two casts of the same
		/// ObjectWrapper give distinct instances that still compare equal with == because they hold
		/// one object. obj must not be null, or reading Value throws.
		/// </summary>
		public static explicit operator AcadNurbSurface(ObjectWrapper obj)
		{
			return new AcadNurbSurface(obj.Value);
		}

		public static bool operator ==(AcadNurbSurface a, AcadNurbSurface b)
		{
			// Covers the same instance on both sides and the case where both operands are null,
			// which therefore count as equal.
			if(System.Object.ReferenceEquals(a, b)){return true;}
			// Casting to object makes these null tests compare references instead of calling this
			// operator again, which would recurse without end.
			if(((object)a == null) || ((object)b == null)){return false;}
			// Both handles are typed object, so this is a reference comparison. Two wrappers over
			// the same underlying object are equal, while wrappers over two distinct objects are
			// not, whatever those objects report about themselves.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		/// <summary>
		/// Defined as the negation of == so the two operators cannot disagree, including for null
		/// operands.
		/// </summary>
		public static bool operator !=(AcadNurbSurface a, AcadNurbSurface b)
		{
			return !(a == b);
		}

		/// <summary>
		/// The same object goes to the base constructor and to m_oThis; a later assignment to
		/// MirilixInteropHandle changes only m_oThis here.
		/// </summary>
		public AcadNurbSurface(object acadObjectHandle) : base(acadObjectHandle)
		{
			this.m_oThis = acadObjectHandle;
		}

		#region IAcadSurface Members

		public virtual string SurfaceType
		{
			get
			{
				// m_oThis is typed object, so this calls System.Object.GetType on the held object,
				// not the GetType member declared further down in this class.
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("SurfaceType", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// The cast accepts a string or null; any other returned type throws
				// InvalidCastException.
				return (string)value;
			}
		}

		/// <summary>
		/// Getter and setter each make a separate late-bound call and nothing is cached, so reading
		/// right after writing asks the wrapped object again.
		/// </summary>
		public virtual int UIsolineDensity
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("UIsolineDensity", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// Unboxing to int needs the boxed value to be exactly an int. A boxed short or
				// long, or null, throws instead of converting.
				return (int)value;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				// The value is boxed into a one-element argument array, which is how SetProperty
				// receives the new value.
				type.InvokeMember("UIsolineDensity", 
					System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
			}
		}

		public virtual int VIsolineDensity
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("VIsolineDensity", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (int)value;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("VIsolineDensity", 
					System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
			}
		}

		public virtual AcWireframeType WireframeType
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("WireframeType", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// Unboxing to the enum succeeds when the boxed value is that enum or its
				// underlying integer type; anything else throws.
				return (AcWireframeType)value;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("WireframeType", 
					System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
			}
		}

		public virtual int MaintainAssociativity
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("MaintainAssociativity", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (int)value;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("MaintainAssociativity", 
					System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
			}
		}

		public virtual bool ShowAssociativity
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("ShowAssociativity", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (bool)value;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("ShowAssociativity", 
					System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
			}
		}

		/// <summary>
		/// The value passes through untouched in both directions, so callers deal with whatever
		/// object the wrapped member returns or accepts.
		/// </summary>
		public virtual object EdgeExtensionDistances
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("EdgeExtensionDistances", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return value;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("EdgeExtensionDistances", 
					System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
			}
		}

		public virtual object SurfTrimAssociativity
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("SurfTrimAssociativity", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return value;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("SurfTrimAssociativity", 
					System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
			}
		}

		#endregion

		#region IAcadNurbSurface Members

		/// <summary>
		/// Read and written as a boxed bool; the getter throws InvalidCastException if the wrapped
		/// object returns anything else.
		/// </summary>
		public virtual bool CvHullDisplay
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("CvHullDisplay", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (bool)value;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("CvHullDisplay", 
					System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
			}
		}

		#endregion
		#region IAcadEntity Members

		public virtual string EntityName
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (string)value;
			}
		}

		public virtual int EntityType
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (int)value;
			}
		}

		/// <summary>
		/// Reading returns an AcadAcCmColor around the returned object, and writing unwraps the
		/// wrapper that is passed in.
		/// </summary>
		public virtual AcadAcCmColor TrueColor
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// Each read builds a new wrapper, so two reads give different instances; compare
				// them by their handles rather than by reference.
				return new AcadAcCmColor(value);
			}
			set
			{
				Type type = this.m_oThis.GetType();
				// The wrapper itself is not passed, only its MirilixInteropHandle, so value must
				// be non-null or reading its handle throws NullReferenceException.
				type.InvokeMember("TrueColor", 
					System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value.MirilixInteropHandle});
			}
		}

		public virtual ACAD_COLOR color
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (ACAD_COLOR)value;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("color", 
					System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
			}
		}

		public virtual string Layer
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (string)value;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("Layer", 
					System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
			}
		}

		public virtual string Linetype
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (string)value;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("Linetype", 
					System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
			}
		}

		public virtual double LinetypeScale
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (double)value;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("LinetypeScale", 
					System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
			}
		}

		public virtual bool Visible
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (bool)value;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("Visible", 
					System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
			}
		}

		public virtual string PlotStyleName
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (string)value;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("PlotStyleName", 
					System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
			}
		}

		public virtual ACAD_LWEIGHT Lineweight
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (ACAD_LWEIGHT)value;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("Lineweight", 
					System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
			}
		}

		public virtual string EntityTransparency
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (string)value;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("EntityTransparency", 
					System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
			}
		}

		public virtual AcadHyperlinks Hyperlinks
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// As with TrueColor, each read wraps the returned collection in a new
				// AcadHyperlinks instance.
				return new AcadHyperlinks(value);
			}
		}

		public virtual string Material
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (string)value;
			}
			set
			{
				Type type = this.m_oThis.GetType();
				type.InvokeMember("Material", 
					System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {value});
			}
		}

		#endregion
		#region IAcadObject Members

		/// <summary>
		/// Exposes m_oThis directly. It is what == compares and what Equals in another wrapper of
		/// this class reads when this instance is passed to it.
		/// </summary>
		public virtual object MirilixInteropHandle
		{
			get
			{
				return this.m_oThis;
			}
			set
			{
				// Assigning here redirects all later forwarded calls and changes what == compares
				// this wrapper by.
				this.m_oThis = value;
			}
		}

		public virtual string Handle
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (string)value;
			}
		}

		/// <summary>
		/// Returns the extended data for AppName through the two out parameters, using a
		/// by-reference late-bound call.
		/// </summary>
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// Out parameters must be assigned before they can be placed into the args array below;
			// these nulls are only placeholders for the callee to replace.
			XDataType = null;
			XDataValue = null;

			Type type = this.m_oThis.GetType();
			// Positions matter: index 0 carries the application name in, and indexes 1 and 2
			// receive the results and are read back after the call.
			object[] args = new object[] {AppName, XDataType, XDataValue};
			// One flag per argument. Marking positions 1 and 2 as by-reference makes the
			// late-bound call copy the callee's output back into args, which would otherwise keep
			// its nulls; position 0 stays by value.
			ParameterModifier modifier = new ParameterModifier(3);
			modifier[1] = true;
			modifier[2] = true;
			ParameterModifier[] aModifier = new ParameterModifier[]{modifier};
			// This overload is the one that takes the modifier array. The named-parameter list is
			// null, so arguments bind by position.
			type.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args, aModifier, 
				System.Globalization.CultureInfo.CurrentCulture, null);

			// The results come from the array elements, not from the local variables, since only
			// args is updated by the call.
			XDataType = args[1];
			XDataValue = args[2];
		}

		/// <summary>
		/// Both arguments go in by value, so nothing is read back after the call.
		/// </summary>
		public virtual void SetXData(object XDataType, object XDataValue)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {XDataType, XDataValue};
			type.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
		}

		public virtual string ObjectName
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (string)value;
			}
		}

		public virtual long ObjectID
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				// Unboxing to long needs a boxed long; a boxed int result would throw
				// InvalidCastException here.
				return (long)value;
			}
		}

		public virtual object Application
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return value;
			}
		}

		/// <summary>
		/// Forwards a parameterless call by name. The wrapper keeps its reference afterwards, so
		/// later calls still go to the same object.
		/// </summary>
		public virtual void Delete()
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {};
			type.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
		}

		public virtual AcadDatabase Database
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return new AcadDatabase(value);
			}
		}

		/// <summary>
		/// Each call returns a new AcadDictionary around the result.
		/// </summary>
		public virtual AcadDictionary GetExtensionDictionary()
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {};
			object value = type.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
			return new AcadDictionary(value);
		}

		public virtual bool HasExtensionDictionary
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (bool)value;
			}
		}

		public virtual long OwnerID
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return (long)value;
			}
		}

		public virtual object Document
		{
			get
			{
				Type type = this.m_oThis.GetType();
				object value = type.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, null);
				return value;
			}
		}

		public virtual void Erase()
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {};
			type.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
		}

		/// <summary>
		/// Arguments bind by position, so their order in args must match the wrapped method's
		/// parameter order; the result is returned unwrapped.
		/// </summary>
		public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {NumberOfObjects, AngleToFill, CenterPoint};
			object returnvalue = type.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
			return returnvalue;
		}

		/// <summary>
		/// Six arguments bound by position: the three int counts first, then the three double
		/// distances.
		/// </summary>
		public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels};
			object returnvalue = type.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
			return returnvalue;
		}

		public virtual void Highlight(bool HighlightFlag)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {HighlightFlag};
			type.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
		}

		/// <summary>
		/// The copy is returned as the raw object; wrap it with the constructor to use typed
		/// members on it.
		/// </summary>
		public virtual object Copy()
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {};
			object returnvalue = type.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
			return returnvalue;
		}

		public virtual void Move(object FromPoint, object ToPoint)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {FromPoint, ToPoint};
			type.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
		}

		public virtual void Rotate(object BasePoint, double RotationAngle)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {BasePoint, RotationAngle};
			type.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
		}

		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {Point1, Point2, RotationAngle};
			type.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
		}

		public virtual object Mirror(object Point1, object Point2)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {Point1, Point2};
			object returnvalue = type.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
			return returnvalue;
		}

		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {Point1, Point2, point3};
			object returnvalue = type.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
			return returnvalue;
		}

		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {BasePoint, ScaleFactor};
			type.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
		}

		public virtual void TransformBy(object TransformationMatrix)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {TransformationMatrix};
			type.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
		}

		public virtual void Update()
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {};
			type.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
		}

		/// <summary>
		/// Same out-parameter pattern as GetXData, but here both positions are results.
		/// </summary>
		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			MinPoint = null;
			MaxPoint = null;

			Type type = this.m_oThis.GetType();
			object[] args = new object[] {MinPoint, MaxPoint};
			// Two flags for the two arguments, both by-reference; without them MinPoint and
			// MaxPoint would come back as the null placeholders.
			ParameterModifier modifier = new ParameterModifier(2);
			modifier[0] = true;
			modifier[1] = true;
			ParameterModifier[] aModifier = new ParameterModifier[]{modifier};
			type.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args, aModifier, 
				System.Globalization.CultureInfo.CurrentCulture, null);

			MinPoint = args[0];
			MaxPoint = args[1];
		}

		/// <summary>
		/// option is boxed and passed as the enum value, and the intersection result is returned
		/// unwrapped.
		/// </summary>
		public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {IntersectObject, option};
			object returnvalue = type.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
			return returnvalue;
		}

		/// <summary>
		/// Forwards equality to the wrapped object's own Equals, so the answer is decided there
		/// rather than by the reference test that == uses.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			Type type = this.m_oThis.GetType();
			// An AcadNurbSurface argument is unwrapped to its handle; any other argument,
			// including null, passes as it is. Example: x.Equals(y), where y wraps the same object
			// as x, passes that object itself.
			object[] args = new object[] {obj is AcadNurbSurface ? ((AcadNurbSurface)obj).MirilixInteropHandle : obj};
			object returnvalue = type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
			// Unboxing to bool throws if the wrapped Equals returns anything other than a boxed
			// bool.
			return (bool)returnvalue;
		}

		/// <summary>
		/// ToString, GetHashCode, GetLifetimeService, InitializeLifetimeService and CreateObjRef
		/// follow one pattern. Each makes a late-bound call by name and casts the result to the
		/// declared type.
		/// </summary>
		public virtual string ToString()
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {};
			object returnvalue = type.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
			return (string)returnvalue;
		}

		public virtual object GetLifetimeService()
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {};
			object returnvalue = type.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
			return returnvalue;
		}

		public virtual object InitializeLifetimeService()
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {};
			object returnvalue = type.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
			return returnvalue;
		}

		/// <summary>
		/// The hash is the value the wrapped object's GetHashCode returns, unboxed to int.
		/// </summary>
		public virtual int GetHashCode()
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {};
			object returnvalue = type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
			return (int)returnvalue;
		}

		/// <summary>
		/// Returns the type that the wrapped object's own GetType member reports, reached by a
		/// late-bound call.
		/// </summary>
		public virtual System.Type GetType()
		{
			// As elsewhere, this is System.Object.GetType on m_oThis because the receiver is typed
			// object, so it does not recurse into this method.
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {};
			object returnvalue = type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
			return (System.Type)returnvalue;
		}

		/// <summary>
		/// requestedType passes through as the only argument. The cast gives null for a null result
		/// and throws for any other type.
		/// </summary>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			Type type = this.m_oThis.GetType();
			object[] args = new object[] {requestedType};
			object returnvalue = type.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod,
				null, this.m_oThis, args);
			return (System.Runtime.Remoting.ObjRef)returnvalue;
		}

		#endregion
	}
}
#pragma warning restore 1591
