/*
 * Wraps a late-bound object held in m_oThis behind typed properties and methods. Each property
 * accessor and method takes the wrapped object's runtime type and calls InvokeMember with the
 * member's name as a string, then casts, wraps or passes on the result. Nothing is cached, so
 * every read goes back to the wrapped object. Some object-valued results come back raw; others are
 * wrapped in a new AcadDatabase, AcadAcCmColor, AcadHyperlinks or AcadDictionary on every call.
 * The Modified event goes through an event provider created on first use, and the == operator
 * compares wrapped handles by reference.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// ComSourceInterfaces names IAcadObjectEvents as the event source interface this class exposes
	/// to COM clients, and the Guid attribute gives the class a fixed COM identity.
	/// </summary>
	[System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
	[System.Runtime.InteropServices.Guid("DEBFEB6D-D92F-45A4-83C0-D352ED182BDF")]
	public class AcadRay : InteropMirilixBase, IAcadRay, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
	{
		#region AcadRay instance members

				/// <summary>
				/// The wrapped automation object. Every member below reaches it by name at run
				/// time. MirilixInteropHandle can replace it.
				/// </summary>
				private object m_oThis;

				/// <summary>
				/// Every Modified subscription goes through this one provider instance, so a later
				/// remove reaches the same provider that the add used.
				/// </summary>
				public IAcadObjectEvents_EventProvider EventProvider
				{
					get
					{
						// Created on first access and bound to whatever m_oThis held then.
						// Replacing MirilixInteropHandle later does not rebind an existing
						// provider.
						if (m_oEventProvider == null)
						{
							m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
						}
						return m_oEventProvider;
					}
				}
				private IAcadObjectEvents_EventProvider m_oEventProvider;
				/// <summary>
				/// The first add creates the event provider as a side effect of reading
				/// EventProvider. A remove before any add also creates it, and then removes from an
				/// empty event.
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

		#endregion

		#region operator overloads

				/// <summary>
				/// Builds a fresh wrapper around obj.Value. A null obj throws
				/// NullReferenceException before any wrapper is made.
				/// </summary>
				public static explicit operator AcadRay (ObjectWrapper obj)
				{
					return new AcadRay(obj.Value);
				}

				/// <summary>
				/// Two wrappers are equal when they are the same instance, or when their handles
				/// are the same object reference. The handles are typed as object, so the last line
				/// compares references, not values. For example, new AcadRay(h) == new AcadRay(h)
				/// is true, while two wrappers around different handle objects are false. Two null
				/// references are equal through ReferenceEquals, and exactly one null gives false.
				/// </summary>
				public static bool operator==(AcadRay a, AcadRay b)
				{
					if(System.Object.ReferenceEquals((object)a, (object)b)) return true;

					if( ((object)a == null) || ((object)b == null) ) return false;

					return a.MirilixInteropHandle == b.MirilixInteropHandle;
				}

				/// <summary>
				/// Defined through == so the two operators cannot disagree.
				/// </summary>
				public static bool operator!=(AcadRay a, AcadRay b)
				{
					return !(a == b);
				}

		#endregion

		#region constructors

		/// <summary>
		/// The base constructor and this field receive the same handle. Setting
		/// MirilixInteropHandle later changes only m_oThis, which is the field every member here
		/// calls through.
		/// </summary>
		public AcadRay(object acadObjectHandle)
            : base(acadObjectHandle)
		{
			m_oThis = acadObjectHandle;
		}

		#endregion

		#region AcadRay Interface

		public virtual string Handle
					{
			get
			{
				// Call object member variable indirectly item by Handle id.
				Type oObjectType = m_oThis.GetType();
				// GetProperty with a null binder and null arguments reads the named property. The
				// type is fetched on each call, so a handle swapped through MirilixInteropHandle
				// is picked up at once.
				object oResult = oObjectType.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				// A string cast on a reference passes null through unchanged. Any other returned
				// type throws InvalidCastException.
				return (string)oResult;
			}
		}
				public virtual string ObjectName
					{
			get
			{
				// Call object member variable indirectly item by ObjectName id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return (string)oResult;
			}
		}
				public virtual System.Int64 ObjectID
					{
			get
			{
				// Call object member variable indirectly item by ObjectID id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				// Unboxing needs the boxed value to be exactly Int64. A boxed Int32 throws
				// InvalidCastException, and a null result throws NullReferenceException.
				return (System.Int64)oResult;
			}
		}
				public virtual object Application
					{
			get
			{
				// Call object member variable indirectly item by Application id.
				Type oObjectType = m_oThis.GetType();
				// The result is returned as-is, without wrapping or conversion.
				object oResult = oObjectType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return oResult;
			}
		}
				public virtual AcadDatabase Database
					{
			get
			{
				// Call object member variable indirectly item by Database id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				// A new AcadDatabase is built on every read, even when the call returns null.
				return new AcadDatabase(oResult);
			}
		}
				public virtual bool HasExtensionDictionary
					{
			get
			{
				// Call object member variable indirectly item by HasExtensionDictionary id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				// A null result or any boxed type other than bool makes this unbox throw.
				return (bool)oResult;
			}
		}
				public virtual System.Int64 OwnerID
					{
			get
			{
				// Call object member variable indirectly item by OwnerID id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return (System.Int64)oResult;
			}
		}
				public virtual object Document
					{
			get
			{
				// Call object member variable indirectly item by Document id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return oResult;
			}
		}
				public virtual AcadAcCmColor TrueColor
					{
			get
			{
				// Call object member variable indirectly item by TrueColor id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				// Each read builds a new AcadAcCmColor around the returned object.
				return new AcadAcCmColor(oResult);
			}
					set
			{
				// Call object member variable indirectly item by TrueColor id.
				Type oObjectType = m_oThis.GetType();
				// The setter unwraps the color and passes its MirilixInteropHandle, so the wrapped
				// object receives the raw value, not the wrapper. A null value throws
				// NullReferenceException before InvokeMember runs.
				object oResult = oObjectType.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] {value.MirilixInteropHandle}
				);

			}
		}
				public virtual string Layer
					{
			get
			{
				// Call object member variable indirectly item by Layer id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return (string)oResult;
			}
					set
			{
				// Call object member variable indirectly item by Layer id.
				Type oObjectType = m_oThis.GetType();
				// SetProperty passes the single-element argument array as the new value. The
				// oResult it returns is not used.
				object oResult = oObjectType.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] {value}
				);

			}
		}
				public virtual string Linetype
					{
			get
			{
				// Call object member variable indirectly item by Linetype id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return (string)oResult;
			}
					set
			{
				// Call object member variable indirectly item by Linetype id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] {value}
				);

			}
		}
				public virtual double LinetypeScale
					{
			get
			{
				// Call object member variable indirectly item by LinetypeScale id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				// Unboxing needs a boxed double. A float or integer result throws
				// InvalidCastException.
				return (double)oResult;
			}
					set
			{
				// Call object member variable indirectly item by LinetypeScale id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] {value}
				);

			}
		}
				public virtual bool Visible
					{
			get
			{
				// Call object member variable indirectly item by Visible id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return (bool)oResult;
			}
					set
			{
				// Call object member variable indirectly item by Visible id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] {value}
				);

			}
		}
				public virtual string PlotStyleName
					{
			get
			{
				// Call object member variable indirectly item by PlotStyleName id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return (string)oResult;
			}
					set
			{
				// Call object member variable indirectly item by PlotStyleName id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] {value}
				);

			}
		}
				public virtual ACAD_LWEIGHT Lineweight
					{
			get
			{
				// Call object member variable indirectly item by Lineweight id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				// The unbox succeeds when the boxed value is this enum or a value of its
				// underlying integer type.
				return (ACAD_LWEIGHT)oResult;
			}
					set
			{
				// Call object member variable indirectly item by Lineweight id.
				Type oObjectType = m_oThis.GetType();
				// The enum value is boxed as ACAD_LWEIGHT and passed on as the new property value.
				object oResult = oObjectType.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] {value}
				);

			}
		}
				public virtual string EntityTransparency
					{
			get
			{
				// Call object member variable indirectly item by EntityTransparency id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return (string)oResult;
			}
					set
			{
				// Call object member variable indirectly item by EntityTransparency id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] {value}
				);

			}
		}
				public virtual AcadHyperlinks Hyperlinks
					{
			get
			{
				// Call object member variable indirectly item by Hyperlinks id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				// A new AcadHyperlinks wrapper is built on every read.
				return new AcadHyperlinks(oResult);
			}
		}
				public virtual string Material
					{
			get
			{
				// Call object member variable indirectly item by Material id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return (string)oResult;
			}
					set
			{
				// Call object member variable indirectly item by Material id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] {value}
				);

			}
		}
				public virtual string EntityName
					{
			get
			{
				// Call object member variable indirectly item by EntityName id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return (string)oResult;
			}
		}
				public virtual System.Int32 EntityType
					{
			get
			{
				// Call object member variable indirectly item by EntityType id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				// Unboxing needs exactly Int32. A null result throws NullReferenceException.
				return (System.Int32)oResult;
			}
		}
				public virtual ACAD_COLOR color
					{
			get
			{
				// Call object member variable indirectly item by color id.
				Type oObjectType = m_oThis.GetType();
				// The member is looked up by the lowercase name color, exactly as written here.
				object oResult = oObjectType.InvokeMember("color", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return (ACAD_COLOR)oResult;
			}
					set
			{
				// Call object member variable indirectly item by color id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("color", System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] {value}
				);

			}
		}
				public virtual object BasePoint
					{
			get
			{
				// Call object member variable indirectly item by BasePoint id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("BasePoint", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				// The point value is handed back as the wrapped object returned it, with no
				// conversion or copying by this wrapper.
				return oResult;
			}
					set
			{
				// Call object member variable indirectly item by BasePoint id.
				Type oObjectType = m_oThis.GetType();
				// Whatever object the caller supplies is passed through unchanged as the new
				// point.
				object oResult = oObjectType.InvokeMember("BasePoint", System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] {value}
				);

			}
		}
				public virtual object SecondPoint
					{
			get
			{
				// Call object member variable indirectly item by SecondPoint id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("SecondPoint", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return oResult;
			}
					set
			{
				// Call object member variable indirectly item by SecondPoint id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("SecondPoint", System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] {value}
				);

			}
		}
				public virtual object DirectionVector
					{
			get
			{
				// Call object member variable indirectly item by DirectionVector id.
				Type oObjectType = m_oThis.GetType();
				object oResult = oObjectType.InvokeMember("DirectionVector", System.Reflection.BindingFlags.GetProperty,
					null,
					m_oThis,
					null);
				return oResult;
			}
					set
			{
				// Call object member variable indirectly item by DirectionVector id.
				Type oObjectType = m_oThis.GetType();
				// Like the point setters, the vector value goes to the wrapped object without any
				// checks here.
				object oResult = oObjectType.InvokeMember("DirectionVector", System.Reflection.BindingFlags.SetProperty,
					null,
					m_oThis,
					new object[] {value}
				);

			}
		}
		/// <summary>
		/// Reading gives the object every member forwards to. Writing retargets all later property
		/// and method calls to the new object.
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
		/// <summary>
		/// Returns both XData results through out parameters by invoking GetXData with by-reference
		/// arguments.
		/// </summary>
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// The out parameters must be assigned before use, and these nulls also become the
			// initial array entries for the two by-reference slots.
			XDataType = null;
			XDataValue = null;
			Type oObjectType = m_oThis.GetType();
			object[] oObjectOutArgs;
				//ByRef Parameter
			System.Reflection.ParameterModifier oOutParameter = new System.Reflection.ParameterModifier(3);
			oOutParameter[1] = true; //Set ByRef to True for XDataType
			oOutParameter[2] = true; //Set ByRef to True for XDataValue
			// One ParameterModifier covers all three arguments, so the array holds a single entry.
			// Index 0, AppName, stays by-value.
			System.Reflection.ParameterModifier[] oOutMods = new System.Reflection.ParameterModifier[] {oOutParameter};
			//End of ByRef Parameter
			oObjectType.InvokeMember("GetXData",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectOutArgs = new object[]{AppName, XDataType, XDataValue},
				oOutMods,
				System.Globalization.CultureInfo.CurrentCulture,
				null);
				// InvokeMember writes the by-reference results back into the argument array, not
				// into the locals. For example, if the array starts as {AppName, null, null}, the
				// returned type and value end up in slots 1 and 2, which are copied out here.
				XDataType = oObjectOutArgs[1];
				XDataValue = oObjectOutArgs[2];
		}

		public virtual void SetXData(object XDataType, object XDataValue)
		{
			// Both arguments are passed by value in the given order, and no application name is
			// sent.
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			oObjectType.InvokeMember("SetXData",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{XDataType, XDataValue});
		}

		public virtual void Delete()
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			// The call is made with an empty argument array, and nothing is returned.
			oObjectType.InvokeMember("Delete",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{});
		}

		public virtual AcadDictionary GetExtensionDictionary()
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			object oResult = oObjectType.InvokeMember("GetExtensionDictionary",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{});
			// The returned dictionary object is wrapped in a new AcadDictionary each call.
			return new AcadDictionary(oResult);
		}

		public virtual void Erase()
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			oObjectType.InvokeMember("Erase",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{});
		}

		public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			// The count and angle are boxed as int and double and sent in this order. The array
			// result is returned unwrapped.
			object oResult = oObjectType.InvokeMember("ArrayPolar",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{NumberOfObjects, AngleToFill, CenterPoint});
			return (object)oResult;
		}

		public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			// Arguments are matched by position, so this order of rows, columns, levels and then
			// the three distances must match the target member's parameter order.
			object oResult = oObjectType.InvokeMember("ArrayRectangular",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels});
			return (object)oResult;
		}

		public virtual void Highlight(bool HighlightFlag)
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			// The flag is boxed and passed as the only argument.
			oObjectType.InvokeMember("Highlight",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{HighlightFlag});
		}

		public virtual object Copy()
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			object oResult = oObjectType.InvokeMember("Copy",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{});
			// The copy comes back as a raw object. To use it through this API, pass it to the
			// AcadRay constructor.
			return (object)oResult;
		}

		public virtual void Move(object FromPoint, object ToPoint)
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			// Both points are passed as given, with no conversion or checks here.
			oObjectType.InvokeMember("Move",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{FromPoint, ToPoint});
		}

		public virtual void Rotate(object BasePoint, double RotationAngle)
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			oObjectType.InvokeMember("Rotate",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{BasePoint, RotationAngle});
		}

		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			// The two points and the angle are passed in declaration order.
			oObjectType.InvokeMember("Rotate3D",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{Point1, Point2, RotationAngle});
		}

		public virtual object Mirror(object Point1, object Point2)
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			object oResult = oObjectType.InvokeMember("Mirror",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{Point1, Point2});
			// The result is returned raw, not wrapped in an AcadRay.
			return (object)oResult;
		}

		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			object oResult = oObjectType.InvokeMember("Mirror3D",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{Point1, Point2, point3});
			return (object)oResult;
		}

		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			oObjectType.InvokeMember("ScaleEntity",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{BasePoint, ScaleFactor});
		}

		public virtual void TransformBy(object TransformationMatrix)
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			// The matrix object is passed through unchanged as the only argument.
			oObjectType.InvokeMember("TransformBy",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{TransformationMatrix});
		}

		public virtual void Update()
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			oObjectType.InvokeMember("Update",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{});
		}

		/// <summary>
		/// Returns the two corner points through out parameters, using the same by-reference
		/// pattern as GetXData.
		/// </summary>
		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			MinPoint = null;
			MaxPoint = null;
			Type oObjectType = m_oThis.GetType();
			object[] oObjectOutArgs;
				//ByRef Parameter
			System.Reflection.ParameterModifier oOutParameter = new System.Reflection.ParameterModifier(2);
			oOutParameter[0] = true; //Set ByRef to True for MinPoint
			oOutParameter[1] = true; //Set ByRef to True for MaxPoint
			// Both argument positions are marked by-reference, so both slots receive results.
			System.Reflection.ParameterModifier[] oOutMods = new System.Reflection.ParameterModifier[] {oOutParameter};
			//End of ByRef Parameter
			oObjectType.InvokeMember("GetBoundingBox",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectOutArgs = new object[]{MinPoint, MaxPoint},
				oOutMods,
				System.Globalization.CultureInfo.CurrentCulture,
				null);
				// The results are read back from the argument array, where InvokeMember stored
				// them.
				MinPoint = oObjectOutArgs[0];
				MaxPoint = oObjectOutArgs[1];
		}

		public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			object oResult = oObjectType.InvokeMember("IntersectWith",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{IntersectObject, option});
			return (object)oResult;
		}

		/// <summary>
		/// Declared virtual without override, so this hides the inherited member. Only calls
		/// through an AcadRay-typed reference reach this forwarding version.
		/// </summary>
		public virtual string ToString()
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			// The text comes from the wrapped object's own ToString.
			object oResult = oObjectType.InvokeMember("ToString",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{});
			return (string)oResult;
		}

		/// <summary>
		/// Forwarded by name to the wrapped object, with the result returned unchanged.
		/// </summary>
		public virtual object GetLifetimeService()
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			object oResult = oObjectType.InvokeMember("GetLifetimeService",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{});
			return (object)oResult;
		}

		public virtual object InitializeLifetimeService()
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			object oResult = oObjectType.InvokeMember("InitializeLifetimeService",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{});
			return (object)oResult;
		}

		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			object oResult = oObjectType.InvokeMember("CreateObjRef",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{requestedType});
			// The cast throws InvalidCastException when the result is a non-null value of any type
			// other than ObjRef.
			return (System.Runtime.Remoting.ObjRef)oResult;
		}

		/// <summary>
		/// Like ToString, this hides the inherited Equals, so calls through an object or base
		/// reference do not reach it. Equality is decided by the wrapped object.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			object oResult = oObjectType.InvokeMember("Equals",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{obj is AcadRay ? ((AcadRay)obj).MirilixInteropHandle : obj});
			return (bool)oResult;
		}

		/// <summary>
		/// The hash comes from the wrapped object. It hides the inherited member, like Equals.
		/// </summary>
		public virtual int GetHashCode()
		{
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			object oResult = oObjectType.InvokeMember("GetHashCode",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{});
			return (int)oResult;
		}

		public virtual System.Type GetType()
		{
			// m_oThis is typed object, so this call uses the wrapped object's own GetType and does
			// not recurse into this method.
			Type oObjectType = m_oThis.GetType();
			object[] oObjectInArgs;
			// Invokes GetType by name on the wrapped object and returns the Type it gives back.
			object oResult = oObjectType.InvokeMember("GetType",
				System.Reflection.BindingFlags.InvokeMethod,
				null,
				m_oThis,
				oObjectInArgs = new object[]{});
			return (System.Type)oResult;
		}
		#endregion


	}
}
