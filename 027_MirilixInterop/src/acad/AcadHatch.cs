/*
 * Wraps a late-bound hatch entity object and passes property reads, property writes and method
 * calls to it by name at run time through Type.InvokeMember. The constructor stores the wrapped
 * object in m_oThis, and each forwarding member reads that field at the moment it is called.
 * Results are cast to the expected CLR type, or wrapped in a new AcadDatabase, AcadAcCmColor,
 * AcadHyperlinks or AcadDictionary. Wrapper arguments are unwrapped to their handles before they
 * are sent. Methods with out parameters mark their by-ref slots with a ParameterModifier and read
 * the results back from the argument array, and the Modified event is routed through an event
 * provider that is created on first use.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// The class implements the hatch, entity and object interfaces by forwarding, and it exposes
	/// the object-events source interface. Because every member is late-bound by name, a misspelled
	/// member string or a wrapped object of the wrong kind compiles cleanly and only fails when
	/// that member is called, with an exception raised by the reflection call.
	/// </summary>
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	[Guid("3D09C590-EB10-499C-A3AD-BD0B9266FB74")]
	public class AcadHatch : InteropMirilixBase, IAcadHatch, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
	{
		/// <summary>
		/// Every forwarding member calls GetType and InvokeMember on this field, so if it is null
		/// the first such call throws NullReferenceException.
		/// </summary>
		private object m_oThis;
		/// <summary>
		/// Stays null until EventProvider is first read, and after that the same instance is
		/// reused.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;

		public IAcadObjectEvents_EventProvider EventProvider
		{ 
			get
			{
				if (m_oEventProvider == null)
				{
					// The provider captures m_oThis as it is at this moment. Later changes through
					// MirilixInteropHandle do not reach it.
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}

		/// <summary>
		/// Adding and removing handlers both go through EventProvider, so the first add or remove
		/// creates the provider. Removing a handler before any was added still creates one.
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

		/// <summary>
		/// Builds a new wrapper around obj.Value without checking what that value is, so a value
		/// that is not a hatch only fails when a member is later invoked by name. A null obj throws
		/// when Value is read.
		/// </summary>
		public static explicit operator AcadHatch(ObjectWrapper obj)
		{
			return new AcadHatch(obj.Value);
		}
		
		/// <summary>
		/// Equality here depends on the wrapped handle, not on the wrapper. For example, two
		/// separate AcadHatch instances built from the same handle pass the null checks and then
		/// compare equal at the last line. Both handles are typed object, so that last comparison
		/// is reference equality and does not call the handle's own Equals.
		/// </summary>
		public static bool operator == ( AcadHatch a, AcadHatch b ) 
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

		/// <summary>
		/// Defined as the exact negation of ==, so the null and same-instance rules above also
		/// apply here.
		/// </summary>
		public static bool operator !=( AcadHatch a, AcadHatch b ) 
		{
			return !( a==b);
		} 


		/// <summary>
		/// The handle is passed to the base constructor and also stored in m_oThis. The forwarding
		/// members only ever read m_oThis.
		/// </summary>
		public AcadHatch(object acadObjectHandle) : base(acadObjectHandle)
		{
			m_oThis = acadObjectHandle;
		}

		/// <summary>
		/// Reads the property by name. If the call returns null, the string cast gives null; if it
		/// returns any other non-string type, the cast throws InvalidCastException.
		/// </summary>
		public virtual string Handle
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("Handle",BindingFlags.GetProperty, null, m_oThis,null);
				return (string)oPropVal;
			}
		}

		public virtual string ObjectName
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("ObjectName",BindingFlags.GetProperty, null, m_oThis,null);
				return (string)oPropVal;
			}
		}

		/// <summary>
		/// The result is unboxed straight to Int64, so the box must hold exactly a long. A boxed
		/// int would throw InvalidCastException, and a null result throws NullReferenceException.
		/// </summary>
		public virtual System.Int64 ObjectID
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("ObjectID",BindingFlags.GetProperty, null, m_oThis,null);
				return (System.Int64)oPropVal;
			}
		}

		/// <summary>
		/// Returned as the raw object without a wrapper, unlike Database below.
		/// </summary>
		public virtual object Application
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("Application",BindingFlags.GetProperty, null, m_oThis,null);
				return oPropVal;
			}
		}

		/// <summary>
		/// Each read builds a new AcadDatabase around the returned object, so two reads give two
		/// different wrapper instances.
		/// </summary>
		public virtual AcadDatabase Database
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("Database",BindingFlags.GetProperty, null, m_oThis,null);
				return new AcadDatabase(oPropVal);
			}
		}

		/// <summary>
		/// Unboxed straight to bool, so a null or non-bool result throws.
		/// </summary>
		public virtual bool HasExtensionDictionary
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("HasExtensionDictionary",BindingFlags.GetProperty, null, m_oThis,null);
				return (bool)oPropVal;
			}
		}

		public virtual System.Int64 OwnerID
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("OwnerID",BindingFlags.GetProperty, null, m_oThis,null);
				return (System.Int64)oPropVal;
			}
		}

		public virtual object Document
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("Document",BindingFlags.GetProperty, null, m_oThis,null);
				return oPropVal;
			}
		}

		/// <summary>
		/// The getter wraps the result in a new AcadAcCmColor on each read. The setter sends
		/// value.MirilixInteropHandle rather than the wrapper itself, and a null value throws
		/// NullReferenceException before any call is made.
		/// </summary>
		public virtual AcadAcCmColor TrueColor
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("TrueColor",BindingFlags.GetProperty, null, m_oThis,null);
				return new AcadAcCmColor(oPropVal);
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle });
			}
		}

		/// <summary>
		/// The setter sends the string unchanged as the single element of the argument array.
		/// Whether null or an unknown layer name is accepted is up to the wrapped object.
		/// </summary>
		public virtual string Layer
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("Layer",BindingFlags.GetProperty, null, m_oThis,null);
				return (string)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		public virtual string Linetype
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("Linetype",BindingFlags.GetProperty, null, m_oThis,null);
				return (string)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		public virtual double LinetypeScale
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("LinetypeScale",BindingFlags.GetProperty, null, m_oThis,null);
				return (double)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		public virtual bool Visible
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("Visible",BindingFlags.GetProperty, null, m_oThis,null);
				return (bool)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		public virtual string PlotStyleName
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("PlotStyleName",BindingFlags.GetProperty, null, m_oThis,null);
				return (string)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		/// <summary>
		/// Unboxing to the enum works when the box holds the enum itself or its underlying integer
		/// type; a box of any other integer width throws InvalidCastException. The setter sends the
		/// enum value boxed.
		/// </summary>
		public virtual ACAD_LWEIGHT Lineweight
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("Lineweight",BindingFlags.GetProperty, null, m_oThis,null);
				return (ACAD_LWEIGHT)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		public virtual string EntityTransparency
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("EntityTransparency",BindingFlags.GetProperty, null, m_oThis,null);
				return (string)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		/// <summary>
		/// A new AcadHyperlinks wrapper is built on each read, as with Database.
		/// </summary>
		public virtual AcadHyperlinks Hyperlinks
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("Hyperlinks",BindingFlags.GetProperty, null, m_oThis,null);
				return new AcadHyperlinks(oPropVal);
			}
		}

		public virtual string Material
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("Material",BindingFlags.GetProperty, null, m_oThis,null);
				return (string)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		public virtual string EntityName
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("EntityName",BindingFlags.GetProperty, null, m_oThis,null);
				return (string)oPropVal;
			}
		}

		/// <summary>
		/// Unboxed to int, so the wrapped property must return a 32-bit integer.
		/// </summary>
		public virtual int EntityType
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("EntityType",BindingFlags.GetProperty, null, m_oThis,null);
				return (int)oPropVal;
			}
		}

		/// <summary>
		/// The member name is sent exactly as written, lowercase included, and it must match the
		/// name the wrapped object answers to.
		/// </summary>
		public virtual ACAD_COLOR color
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("color",BindingFlags.GetProperty, null, m_oThis,null);
				return (ACAD_COLOR)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		/// <summary>
		/// Passed and returned as a raw object, so the caller must supply and unpack whatever array
		/// form the wrapped object uses for a vector.
		/// </summary>
		public virtual object Normal
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("Normal",BindingFlags.GetProperty, null, m_oThis,null);
				return oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("Normal", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		public virtual int NumberOfLoops
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("NumberOfLoops",BindingFlags.GetProperty, null, m_oThis,null);
				return (int)oPropVal;
			}
		}

		/// <summary>
		/// There is no setter. The pattern type can only be changed through SetPattern, which also
		/// takes the name.
		/// </summary>
		public virtual AcPatternType PatternType
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("PatternType",BindingFlags.GetProperty, null, m_oThis,null);
				return (AcPatternType)oPropVal;
			}
		}

		public virtual string PatternName
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("PatternName",BindingFlags.GetProperty, null, m_oThis,null);
				return (string)oPropVal;
			}
		}

		/// <summary>
		/// A double is passed through unchanged; no range or unit is checked here.
		/// </summary>
		public virtual double PatternAngle
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("PatternAngle",BindingFlags.GetProperty, null, m_oThis,null);
				return (double)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("PatternAngle", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		public virtual double PatternScale
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("PatternScale",BindingFlags.GetProperty, null, m_oThis,null);
				return (double)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("PatternScale", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		public virtual double PatternSpace
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("PatternSpace",BindingFlags.GetProperty, null, m_oThis,null);
				return (double)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("PatternSpace", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		public virtual AcISOPenWidth ISOPenWidth
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("ISOPenWidth",BindingFlags.GetProperty, null, m_oThis,null);
				return (AcISOPenWidth)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("ISOPenWidth", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		public virtual bool PatternDouble
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("PatternDouble",BindingFlags.GetProperty, null, m_oThis,null);
				return (bool)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("PatternDouble", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		public virtual double Elevation
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("Elevation",BindingFlags.GetProperty, null, m_oThis,null);
				return (double)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("Elevation", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		public virtual bool AssociativeHatch
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("AssociativeHatch",BindingFlags.GetProperty, null, m_oThis,null);
				return (bool)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("AssociativeHatch", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		public virtual AcHatchStyle HatchStyle
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("HatchStyle",BindingFlags.GetProperty, null, m_oThis,null);
				return (AcHatchStyle)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("HatchStyle", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		/// <summary>
		/// Works like TrueColor: it wraps on read and unwraps the handle on write, so a null value
		/// throws before the call.
		/// </summary>
		public virtual AcadAcCmColor GradientColor1
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("GradientColor1",BindingFlags.GetProperty, null, m_oThis,null);
				return new AcadAcCmColor(oPropVal);
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("GradientColor1", BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle });
			}
		}

		public virtual AcadAcCmColor GradientColor2
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("GradientColor2",BindingFlags.GetProperty, null, m_oThis,null);
				return new AcadAcCmColor(oPropVal);
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("GradientColor2", BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle });
			}
		}

		public virtual double GradientAngle
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("GradientAngle",BindingFlags.GetProperty, null, m_oThis,null);
				return (double)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("GradientAngle", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		public virtual bool GradientCentered
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("GradientCentered",BindingFlags.GetProperty, null, m_oThis,null);
				return (bool)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("GradientCentered", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		public virtual string GradientName
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("GradientName",BindingFlags.GetProperty, null, m_oThis,null);
				return (string)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("GradientName", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		/// <summary>
		/// The result is unboxed to the enum, under the same unboxing rule as Lineweight.
		/// </summary>
		public virtual AcHatchObjectType HatchObjectType
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("HatchObjectType",BindingFlags.GetProperty, null, m_oThis,null);
				return (AcHatchObjectType)oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("HatchObjectType", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		/// <summary>
		/// Read-only. The value is computed by the wrapped object and returned unboxed as a double.
		/// </summary>
		public virtual double Area
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("Area",BindingFlags.GetProperty, null, m_oThis,null);
				return (double)oPropVal;
			}
		}

		/// <summary>
		/// Raw object in both directions, as with Normal.
		/// </summary>
		public virtual object Origin
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("Origin",BindingFlags.GetProperty, null, m_oThis,null);
				return oPropVal;
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("Origin", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
		}

		/// <summary>
		/// The same wrap and unwrap pattern as the other color properties.
		/// </summary>
		public virtual AcadAcCmColor BackgroundColor
		{
			get 
			{
				Type thisType = m_oThis.GetType();
				object oPropVal = thisType.InvokeMember("BackgroundColor",BindingFlags.GetProperty, null, m_oThis,null);
				return new AcadAcCmColor(oPropVal);
			}
			set
			{
				Type thisType = m_oThis.GetType();
				thisType.InvokeMember("BackgroundColor", BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle });
			}
		}

		/// <summary>
		/// Setting this retargets every forwarding member at once, because each one reads m_oThis
		/// at call time.
		/// </summary>
		public virtual object MirilixInteropHandle  {
			get { return m_oThis; }
			set { m_oThis = value; }
		}

		/// <summary>
		/// The arguments are sent in the order PatternType, then PatternName. The int is passed as
		/// is, with no conversion to AcPatternType.
		/// </summary>
		public virtual void SetPattern(int PatternType, string PatternName)
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{PatternType,PatternName};
			thisType.InvokeMember("SetPattern", BindingFlags.InvokeMethod, null, m_oThis, aParams);
		}

		/// <summary>
		/// ObjectArray is passed through unchanged as the only argument, so any wrappers it
		/// contains are not unwrapped here.
		/// </summary>
		public virtual void AppendOuterLoop(object ObjectArray)
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{ObjectArray};
			thisType.InvokeMember("AppendOuterLoop", BindingFlags.InvokeMethod, null, m_oThis, aParams);
		}

		public virtual void AppendInnerLoop(object ObjectArray)
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{ObjectArray};
			thisType.InvokeMember("AppendInnerLoop", BindingFlags.InvokeMethod, null, m_oThis, aParams);
		}

		/// <summary>
		/// The three arguments are packed in the order Index, LoopType, ObjectArray, and this order
		/// must match the positions on the wrapped object.
		/// </summary>
		public virtual void InsertLoopAt(int Index, AcLoopType LoopType, object ObjectArray)
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{Index,LoopType,ObjectArray};
			thisType.InvokeMember("InsertLoopAt", BindingFlags.InvokeMethod, null, m_oThis, aParams);
		}

		/// <summary>
		/// The out value cannot be passed straight to InvokeMember. It travels through the argument
		/// array and is copied back out after the call.
		/// </summary>
		public virtual void GetLoopAt(int Index, out object ObjectArray) 
		{
			// An out parameter must be assigned before the method returns, and this null also
			// fills the array slot that the call will overwrite.
			ObjectArray = null;
			Type thisType = m_oThis.GetType();
			object[] aParams;
			ParameterModifier p1;
			// The modifier covers both arguments. Only slot 1 (ObjectArray) is marked by-ref, and
			// Index in slot 0 stays by value.
			p1 = new ParameterModifier ( 2 );
			p1[1] = true;
			ParameterModifier[] paramMod1 = new ParameterModifier[1];
			paramMod1[0] = p1;
			aParams = new object[]{Index,ObjectArray};
			// This overload is used because it is the one that accepts ParameterModifier; the
			// shorter overload used elsewhere cannot mark by-ref slots.
			thisType.InvokeMember("GetLoopAt", BindingFlags.InvokeMethod, null, m_oThis, aParams, paramMod1, System.Globalization.CultureInfo.CurrentCulture, null);

			// The call writes the loop's objects into aParams[1]. The local was only copied into
			// the array, so it must be read back from there.
			ObjectArray = aParams[1];
		}

		/// <summary>
		/// An empty argument array means the method takes no parameters.
		/// </summary>
		public virtual void Evaluate()
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{};
			thisType.InvokeMember("Evaluate", BindingFlags.InvokeMethod, null, m_oThis, aParams);
		}

		/// <summary>
		/// Uses the same by-ref technique as GetLoopAt, but with three slots: AppName in slot 0
		/// goes by value, and the type and value slots 1 and 2 are by-ref.
		/// </summary>
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue) 
		{
			XDataType = null;
			XDataValue = null;
			Type thisType = m_oThis.GetType();
			object[] aParams;
			ParameterModifier p1;
			p1 = new ParameterModifier ( 3 );
			p1[1] = true;
			p1[2] = true;
			ParameterModifier[] paramMod1 = new ParameterModifier[1];
			paramMod1[0] = p1;
			aParams = new object[]{AppName,XDataType,XDataValue};
			thisType.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, aParams, paramMod1, System.Globalization.CultureInfo.CurrentCulture, null);

			// Both outputs are copied back from the slots the call filled, and they keep the order
			// type first, value second.
			XDataType = aParams[1];
			XDataValue = aParams[2];
		}

		/// <summary>
		/// Both arrays are passed unchanged. Pairing the types with the values is the caller's job.
		/// </summary>
		public virtual void SetXData(object XDataType, object XDataValue)
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{XDataType,XDataValue};
			thisType.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, aParams);
		}

		public virtual void Delete()
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{};
			thisType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, aParams);
		}

		/// <summary>
		/// The result is wrapped in a new AcadDictionary. A null return still produces a wrapper,
		/// and it only fails when that wrapper is used.
		/// </summary>
		public virtual AcadDictionary GetExtensionDictionary()
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{};
			object oRet = thisType.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return new AcadDictionary(oRet);
		}

		public virtual void Erase()
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{};
			thisType.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, aParams);
		}

		/// <summary>
		/// The result is returned raw, not wrapped, so the caller must wrap any returned entities
		/// before it can use these members on them.
		/// </summary>
		public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{NumberOfObjects,AngleToFill,CenterPoint};
			object oRet = thisType.InvokeMember("ArrayPolar", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return (object)oRet;
		}

		public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{NumberOfRows,NumberOfColumns,NumberOfLevels,DistBetweenRows,DistBetweenCols,DistBetweenLevels};
			object oRet = thisType.InvokeMember("ArrayRectangular", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return (object)oRet;
		}

		public virtual void Highlight(bool HighlightFlag)
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{HighlightFlag};
			thisType.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, m_oThis, aParams);
		}

		/// <summary>
		/// Returns the raw copied object. To use it with these members, wrap it through the
		/// AcadHatch constructor or the explicit conversion.
		/// </summary>
		public virtual object Copy()
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{};
			object oRet = thisType.InvokeMember("Copy", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return (object)oRet;
		}

		public virtual void Move(object FromPoint, object ToPoint)
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{FromPoint,ToPoint};
			thisType.InvokeMember("Move", BindingFlags.InvokeMethod, null, m_oThis, aParams);
		}

		/// <summary>
		/// BasePoint is a raw point object and RotationAngle a double, both passed through
		/// unchanged.
		/// </summary>
		public virtual void Rotate(object BasePoint, double RotationAngle)
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{BasePoint,RotationAngle};
			thisType.InvokeMember("Rotate", BindingFlags.InvokeMethod, null, m_oThis, aParams);
		}

		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{Point1,Point2,RotationAngle};
			thisType.InvokeMember("Rotate3D", BindingFlags.InvokeMethod, null, m_oThis, aParams);
		}

		public virtual object Mirror(object Point1, object Point2)
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{Point1,Point2};
			object oRet = thisType.InvokeMember("Mirror", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return (object)oRet;
		}

		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{Point1,Point2,point3};
			object oRet = thisType.InvokeMember("Mirror3D", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return (object)oRet;
		}

		/// <summary>
		/// Both arguments are forwarded unchanged; a zero or negative factor is not checked here.
		/// </summary>
		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{BasePoint,ScaleFactor};
			thisType.InvokeMember("ScaleEntity", BindingFlags.InvokeMethod, null, m_oThis, aParams);
		}

		public virtual void TransformBy(object TransformationMatrix)
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{TransformationMatrix};
			thisType.InvokeMember("TransformBy", BindingFlags.InvokeMethod, null, m_oThis, aParams);
		}

		public virtual void Update()
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{};
			thisType.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, aParams);
		}

		/// <summary>
		/// Unlike GetLoopAt, both slots are marked by-ref here, because both parameters are outputs
		/// and there is no input argument.
		/// </summary>
		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint) 
		{
			MinPoint = null;
			MaxPoint = null;
			Type thisType = m_oThis.GetType();
			object[] aParams;
			ParameterModifier p1;
			p1 = new ParameterModifier ( 2 );
			p1[0] = true;
			p1[1] = true;
			ParameterModifier[] paramMod1 = new ParameterModifier[1];
			paramMod1[0] = p1;
			aParams = new object[]{MinPoint,MaxPoint};
			thisType.InvokeMember("GetBoundingBox", BindingFlags.InvokeMethod, null, m_oThis, aParams, paramMod1, System.Globalization.CultureInfo.CurrentCulture, null);

			// Both corners are read from the array the call filled in, index 0 for the minimum and
			// index 1 for the maximum.
			MinPoint = aParams[0];
			MaxPoint = aParams[1];
		}

		/// <summary>
		/// The enum option is boxed into the array and the result comes back raw.
		/// </summary>
		public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{IntersectObject,option};
			object oRet = thisType.InvokeMember("IntersectWith", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return (object)oRet;
		}

		/// <summary>
		/// Forwards to the wrapped object's ToString by name and casts the result to string.
		/// </summary>
		public virtual string ToString()
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{};
			object oRet = thisType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return (string)oRet;
		}

		public virtual object GetLifetimeService()
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{};
			object oRet = thisType.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return (object)oRet;
		}

		public virtual object InitializeLifetimeService()
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{};
			object oRet = thisType.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return (object)oRet;
		}

		/// <summary>
		/// The requested type is forwarded and the result is cast to ObjRef, so any other return
		/// type throws InvalidCastException.
		/// </summary>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{requestedType};
			object oRet = thisType.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return (System.Runtime.Remoting.ObjRef)oRet;
		}

		/// <summary>
		/// An AcadHatch argument is unwrapped to its handle first, so the comparison is made
		/// between the wrapped objects. Any other argument, including null, is passed as is.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{obj is AcadHatch ? ((AcadHatch)obj).MirilixInteropHandle : obj};
			object oRet = thisType.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return (bool)oRet;
		}

		/// <summary>
		/// Unboxed to int from the wrapped object's answer.
		/// </summary>
		public virtual int GetHashCode()
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{};
			object oRet = thisType.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return (int)oRet;
		}

		/// <summary>
		/// Inside this class, m_oThis.GetType() still binds to Object.GetType because the field is
		/// typed object, so this method does not call itself.
		/// </summary>
		public virtual System.Type GetType()
		{
			Type thisType = m_oThis.GetType();
			object[] aParams;
			aParams = new object[]{};
			object oRet = thisType.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, aParams);
			return (System.Type)oRet;
		}
	}
}
