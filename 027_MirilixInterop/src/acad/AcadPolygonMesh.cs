/*
 * Wraps one late-bound object held in m_oThis and exposes it through the IAcadPolygonMesh members.
 * Each property read or write and each method call is forwarded by name with Type.InvokeMember, so
 * nothing is checked at compile time against the wrapped object. Results come back raw, cast to a
 * primitive or enum, or inside a new wrapper (AcadDatabase, AcadAcCmColor, AcadHyperlinks,
 * AcadDictionary) built on every call. The Modified event is routed through an event provider
 * built lazily from the same m_oThis. The == operator compares held handles, while Equals and
 * GetHashCode defer to the wrapped object, and replacing the handle through MirilixInteropHandle
 * retargets every forwarded member.
 */
namespace Mirilix.Interop.acad
{
	using System;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	
	/// <summary>
	/// ComSourceInterfaces names IAcadObjectEvents as the event interface this class exposes to COM
	/// clients; implementing IAcadObjectEvents_Event gives it the matching Modified event.
	/// </summary>
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
    [Guid("7B4B6353-6F65-4964-BD6D-7917F7E1EF29")]    
    public class AcadPolygonMesh : InteropMirilixBase, IAcadPolygonMesh, IAcadObjectEvents_Event
    {
        #region Constructor
		/// <summary>
		/// The same handle goes to the base constructor and into m_oThis. Every forwarded member
		/// starts with m_oThis.GetType(), so with a null handle each of them throws
		/// NullReferenceException.
		/// </summary>
		public AcadPolygonMesh(Object acadObjectHandle) : base(acadObjectHandle){ m_oThis = acadObjectHandle; }
        #endregion

		#region Helper Classes and Event Helpers

        /// <summary>
        /// Target of every forwarded call and the object the event provider is built from; it is
        /// read and replaced through MirilixInteropHandle.
        /// </summary>
        private object m_oThis;

		/// <summary>
		/// This is created only when first needed, from whatever m_oThis holds at that moment.
		/// Replacing MirilixInteropHandle afterwards does not move an existing provider or its
		/// subscribers to the new object.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;
		/// <summary>
		/// Subscribing to Modified on this provider is the same as subscribing to the class's
		/// Modified event, because both accessors of that event go through this property.
		/// </summary>
		public IAcadObjectEvents_EventProvider EventProvider
		{
		    get
		    {
		        // Once created, the same provider serves both accessors of Modified, so a handler
		        // removed later is taken off the provider it was added to.
		        if (m_oEventProvider == null)
		        {
		            m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
		        }
		        return m_oEventProvider;
		    }
		}

		#endregion

		#region IAcadObjectEvents_Event Members

        public event IAcadObjectEvents_ModifiedEventHandler Modified
		{
			add { EventProvider.Modified +=value;}
			// Unsubscribing also goes through the property, so a remove before any add still
			// creates a provider bound to the current m_oThis.
			remove {EventProvider.Modified -=value;}
		}

		#endregion

		#region IAcadPolygonMesh Members

         #region Cast
        /// <summary>
        /// Each cast builds a new wrapper around obj.Value, so two casts give distinct instances;
        /// they still compare equal under == as long as Value returns the same object.
        /// </summary>
        public static explicit operator AcadPolygonMesh(ObjectWrapper obj)
        {
            return new AcadPolygonMesh(obj.Value);
        }
        #endregion
		#region Operators
        /// <summary>
        /// Two distinct wrappers are equal only when both hold the same object in
        /// MirilixInteropHandle. The casts to object below make those null checks reference
        /// checks, so this operator does not call itself.
        /// </summary>
        public static bool operator ==(AcadPolygonMesh a, AcadPolygonMesh b)
        {
            // can't be a == b
            if (ReferenceEquals(a, b))
                return true;

            if ((object)a == null || (object)b == null)
                return false;

            // The handle is typed object, so this == is a reference comparison. Two distinct
            // handle objects compare unequal even when the wrapped object's Equals would call them
            // equal, so == and Equals can disagree.
            return a.MirilixInteropHandle == b.MirilixInteropHandle;
        }

        public static bool operator !=(AcadPolygonMesh a, AcadPolygonMesh b)
        {
            // Defined as the negation of ==, so null against null gives false and a wrapper
            // against null gives true.
            return !(a == b);
        }
		#endregion	
        /// <summary>
        /// Every getter below follows this pattern: take the runtime type of m_oThis, read the
        /// property of the same name with BindingFlags.GetProperty and no arguments, then cast. A
        /// string cast passes a null result through as null, while a result of another type throws
        /// InvalidCastException.
        /// </summary>
        virtual public System.String Handle 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.String)o;
			}             
        } 

        virtual public System.String ObjectName 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.String)o;
			}             
        } 

        /// <summary>
        /// Unboxing to Int64 succeeds only when the wrapped object returns a boxed Int64. A boxed
        /// Int32 holding 5, for example, throws InvalidCastException instead of widening, and a
        /// null result throws NullReferenceException.
        /// </summary>
        virtual public System.Int64 ObjectID 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Int64)o;
			}             
        } 

        /// <summary>
        /// Returned without a wrapper, so callers get the raw value and must wrap or late-bind it
        /// themselves; Document below works the same way.
        /// </summary>
        virtual public System.Object Application 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
				return o;
			}             
        } 

        /// <summary>
        /// A new AcadDatabase is built around the returned object on each read, so two reads give
        /// two distinct wrapper instances.
        /// </summary>
        virtual public AcadDatabase Database 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadDatabase(o);
			}             
        } 

        /// <summary>
        /// The Boolean cast is an unboxing, so the wrapped object must hand back a boxed Boolean;
        /// the same holds for Visible, MClose and NClose.
        /// </summary>
        virtual public System.Boolean HasExtensionDictionary 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Boolean)o;
			}             
        } 

        virtual public System.Int64 OwnerID 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Int64)o;
			}             
        } 

        virtual public System.Object Document 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
				return o;
			}             
        } 

        /// <summary>
        /// The getter wraps each result in a fresh AcadAcCmColor, like Database above.
        /// </summary>
        virtual public AcadAcCmColor TrueColor 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("TrueColor", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadAcCmColor(o);
			}             
			set
			{			
				Type type = m_oThis.GetType();                			
				// The setter sends the color's MirilixInteropHandle rather than the wrapper
				// itself, so the wrapped object receives the held handle. A null value throws
				// NullReferenceException here, before any call is made.
				type.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, new object[]{value.MirilixInteropHandle});
			}             
        } 

        virtual public System.String Layer 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("Layer", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.String)o;
			}             
			set
			{			
				Type type = m_oThis.GetType();                			
				// Setters pass the value as the only element of the argument array; with
				// BindingFlags.SetProperty and no index, that element is the new value.
				type.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}             
        } 

        virtual public System.String Linetype 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("Linetype", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.String)o;
			}             
			set
			{			
				Type type = m_oThis.GetType();                			
				type.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}             
        } 

        virtual public System.Double LinetypeScale 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Double)o;
			}             
			set
			{			
				Type type = m_oThis.GetType();                			
				type.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}             
        } 

        virtual public System.Boolean Visible 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Boolean)o;
			}             
			set
			{			
				Type type = m_oThis.GetType();                			
				type.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}             
        } 

        virtual public System.String PlotStyleName 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.String)o;
			}             
			set
			{			
				Type type = m_oThis.GetType();                			
				type.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}             
        } 

        /// <summary>
        /// The enum cast unboxes, so the result must be a boxed ACAD_LWEIGHT or a boxed value of
        /// its underlying integer type. On write, the enum goes over boxed as is.
        /// </summary>
        virtual public ACAD_LWEIGHT Lineweight 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("Lineweight", BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_LWEIGHT)o;
			}             
			set
			{			
				Type type = m_oThis.GetType();                			
				type.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}             
        } 

        virtual public System.String EntityTransparency 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("EntityTransparency", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.String)o;
			}             
			set
			{			
				Type type = m_oThis.GetType();                			
				type.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}             
        } 

        /// <summary>
        /// Wrapped in a new AcadHyperlinks on each read.
        /// </summary>
        virtual public AcadHyperlinks Hyperlinks 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, m_oThis, null);
				return new AcadHyperlinks(o);
			}             
        } 

        virtual public System.String Material 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("Material", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.String)o;
			}             
			set
			{			
				Type type = m_oThis.GetType();                			
				type.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}             
        } 

        /// <summary>
        /// EntityName and EntityType are read-only here; no setter is forwarded for either.
        /// </summary>
        virtual public System.String EntityName 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("EntityName", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.String)o;
			}             
        } 

        virtual public System.Int32 EntityType 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("EntityType", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Int32)o;
			}             
        } 

        virtual public ACAD_COLOR color 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_COLOR)o;
			}             
			set
			{			
				Type type = m_oThis.GetType();                			
				type.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}             
        } 

        /// <summary>
        /// The value passes through untouched in both directions. Its shape is whatever the wrapped
        /// object returns or accepts, and this class does not check it.
        /// </summary>
        virtual public System.Object Coordinates 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("Coordinates", BindingFlags.GetProperty, null, m_oThis, null);
				return o;
			}             
			set
			{			
				Type type = m_oThis.GetType();                			
				type.InvokeMember("Coordinates", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}             
        } 

        virtual public System.Boolean MClose 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("MClose", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Boolean)o;
			}             
			set
			{			
				Type type = m_oThis.GetType();                			
				type.InvokeMember("MClose", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}             
        } 

        virtual public System.Boolean NClose 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("NClose", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Boolean)o;
			}             
			set
			{			
				Type type = m_oThis.GetType();                			
				type.InvokeMember("NClose", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}             
        } 

        /// <summary>
        /// The returned box must hold an Int32 exactly for this unboxing to succeed; NDensity,
        /// MVertexCount and NVertexCount have the same rule.
        /// </summary>
        virtual public System.Int32 MDensity 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("MDensity", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Int32)o;
			}             
			set
			{			
				Type type = m_oThis.GetType();                			
				type.InvokeMember("MDensity", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}             
        } 

        virtual public System.Int32 NDensity 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("NDensity", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Int32)o;
			}             
			set
			{			
				Type type = m_oThis.GetType();                			
				type.InvokeMember("NDensity", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}             
        } 

        /// <summary>
        /// Read-only here; no setter is forwarded, and the same holds for NVertexCount.
        /// </summary>
        virtual public System.Int32 MVertexCount 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("MVertexCount", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Int32)o;
			}             
        } 

        virtual public System.Int32 NVertexCount 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("NVertexCount", BindingFlags.GetProperty, null, m_oThis, null);
				return (System.Int32)o;
			}             
        } 

        /// <summary>
        /// In the local declarations "Type type" in these accessors, the name is looked up as a
        /// type, so it means System.Type and not this property.
        /// </summary>
        virtual public AcPolymeshType Type 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("Type", BindingFlags.GetProperty, null, m_oThis, null);
				return (AcPolymeshType)o;
			}             
			set
			{			
				Type type = m_oThis.GetType();                			
				type.InvokeMember("Type", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}             
        } 

        /// <summary>
        /// This unindexed form reads or writes Coordinate with no index argument; get_Coordinate
        /// and set_Coordinate below carry the index.
        /// </summary>
        virtual public System.Object Coordinate 
        { 
			get
			{			
				Type type = m_oThis.GetType();                			
				Object o = type.InvokeMember("Coordinate", BindingFlags.GetProperty, null, m_oThis, null);
				return o;
			}             
			set
			{			
				Type type = m_oThis.GetType();                			
				type.InvokeMember("Coordinate", BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}             
        } 

        virtual public System.Object get_Coordinate (System.Int32 Index)
        {
			// The index is the only argument, so get_Coordinate(3) reads Coordinate with index 3
			// on the wrapped object.
			return m_oThis.GetType().InvokeMember("Coordinate", BindingFlags.GetProperty, null, m_oThis, new object[]{Index});
        }

        virtual public void set_Coordinate (System.Int32 Index, System.Object pVal)
        {
			// With SetProperty the last array element is the value and the ones before it are
			// indexes. So set_Coordinate(3, p) sends {3, p}, and reversing them would make p the
			// index.
			m_oThis.GetType().InvokeMember("Coordinate", BindingFlags.SetProperty, null, m_oThis, new object[]{Index, pVal});
        }

        /// <summary>
        /// The vertex object is passed exactly as given; what form it must take is decided by the
        /// wrapped object.
        /// </summary>
        virtual public void AppendVertex (System.Object vertex) 
        {         
			Type type = m_oThis.GetType();                			
 			Object[] arguments={vertex};
			type.InvokeMember("AppendVertex", BindingFlags.InvokeMethod, null, m_oThis, arguments);
         } 

        /// <summary>
        /// The result is returned raw, without a wrapper, as are the results of Copy, Mirror,
        /// Mirror3D, ArrayPolar, ArrayRectangular and IntersectWith.
        /// </summary>
        virtual public System.Object Explode () 
        { 			
			Type type = m_oThis.GetType();                			
			Object[] arguments = new Object[]{}; 			
			Object result = type.InvokeMember("Explode", BindingFlags.InvokeMethod, null, m_oThis, arguments);
 			return result;
         } 

        /// <summary>
        /// Both outputs come back through by-reference arguments. They are set to null first
        /// because C# requires out parameters to be assigned before they are read into the argument
        /// array.
        /// </summary>
        virtual public void GetXData (System.String AppName, out System.Object XDataType, out System.Object XDataValue) 
        {         
			XDataType=null;
			XDataValue=null;
			Type type = m_oThis.GetType();                			
 			Object[] arguments={AppName,XDataType,XDataValue}; 			
			// The modifier marks positions 1 and 2 as by-reference and leaves AppName at position
			// 0 by value, so the wrapped object can write back into those two slots only.
			ParameterModifier pm = new ParameterModifier(3);
			pm[1]=true; pm[2]=true;
			var modifiers = new []{pm};		
			type.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, arguments, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);
			// InvokeMember writes the by-reference results into the same arguments array. The
			// outputs are therefore read from it after the call; the out parameters themselves
			// still hold null at this point.
			XDataType=arguments[1]; 			
			XDataValue=arguments[2]; 			
         } 

        /// <summary>
        /// Type and value go through positionally, in that order; unlike GetXData, no by-reference
        /// marking is used.
        /// </summary>
        virtual public void SetXData (System.Object XDataType, System.Object XDataValue) 
        {         
			Type type = m_oThis.GetType();                			
 			Object[] arguments={XDataType,XDataValue};
			type.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, arguments);
         } 

        /// <summary>
        /// After the call the wrapper still holds the same handle, so any later member call still
        /// goes to that object.
        /// </summary>
        virtual public void Delete () 
        {         
			Type type = m_oThis.GetType();                			
 			Object[] arguments={};
			type.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, arguments);
         }
         /// <summary>
         /// Wrapped in a new AcadDictionary on each call, the same way Database wraps its result.
         /// </summary>
         virtual public AcadDictionary GetExtensionDictionary () 
        { 			
			Type type = m_oThis.GetType();                			
			Object[] arguments = new Object[]{}; 			
			Object result = type.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, arguments);
 			return new AcadDictionary(result);
         } 

        virtual public void Erase () 
        {         
			Type type = m_oThis.GetType();                			
 			Object[] arguments={};
			type.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, arguments);
         } 

        /// <summary>
        /// Arguments keep their declared order, and binding is by position: the count goes over as
        /// a boxed Int32 and the angle as a boxed Double.
        /// </summary>
        virtual public System.Object ArrayPolar (System.Int32 NumberOfObjects, System.Double AngleToFill, System.Object CenterPoint) 
        { 			
			Type type = m_oThis.GetType();                			
 			Object[] arguments={NumberOfObjects,AngleToFill,CenterPoint}; 			
			Object result = type.InvokeMember("ArrayPolar", BindingFlags.InvokeMethod, null, m_oThis, arguments);
 			return result;
         } 

        /// <summary>
        /// The order is rows, columns and levels, then the three spacings; swapping entries would
        /// pair counts with distances, because nothing is matched by name.
        /// </summary>
        virtual public System.Object ArrayRectangular (System.Int32 NumberOfRows, System.Int32 NumberOfColumns, System.Int32 NumberOfLevels, System.Double DistBetweenRows, System.Double DistBetweenCols, System.Double DistBetweenLevels) 
        { 			
			Type type = m_oThis.GetType();                			
 			Object[] arguments={NumberOfRows,NumberOfColumns,NumberOfLevels,DistBetweenRows,DistBetweenCols,DistBetweenLevels}; 			
			Object result = type.InvokeMember("ArrayRectangular", BindingFlags.InvokeMethod, null, m_oThis, arguments);
 			return result;
         } 

        virtual public void Highlight (System.Boolean HighlightFlag) 
        {         
			Type type = m_oThis.GetType();                			
 			Object[] arguments={HighlightFlag};
			type.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, m_oThis, arguments);
         } 

        virtual public System.Object Copy () 
        { 			
			Type type = m_oThis.GetType();                			
			Object[] arguments = new Object[]{}; 			
			Object result = type.InvokeMember("Copy", BindingFlags.InvokeMethod, null, m_oThis, arguments);
 			return result;
         } 

        /// <summary>
        /// Both points go through as given; any check of their format happens in the wrapped
        /// object.
        /// </summary>
        virtual public void Move (System.Object FromPoint, System.Object ToPoint) 
        {         
			Type type = m_oThis.GetType();                			
 			Object[] arguments={FromPoint,ToPoint};
			type.InvokeMember("Move", BindingFlags.InvokeMethod, null, m_oThis, arguments);
         } 

        virtual public void Rotate (System.Object BasePoint, System.Double RotationAngle) 
        {         
			Type type = m_oThis.GetType();                			
 			Object[] arguments={BasePoint,RotationAngle};
			type.InvokeMember("Rotate", BindingFlags.InvokeMethod, null, m_oThis, arguments);
         } 

        virtual public void Rotate3D (System.Object Point1, System.Object Point2, System.Double RotationAngle) 
        {         
			Type type = m_oThis.GetType();                			
 			Object[] arguments={Point1,Point2,RotationAngle};
			type.InvokeMember("Rotate3D", BindingFlags.InvokeMethod, null, m_oThis, arguments);
         } 

        /// <summary>
        /// The points and the returned result are passed raw in both directions, as in Mirror3D.
        /// </summary>
        virtual public System.Object Mirror (System.Object Point1, System.Object Point2) 
        { 			
			Type type = m_oThis.GetType();                			
 			Object[] arguments={Point1,Point2}; 			
			Object result = type.InvokeMember("Mirror", BindingFlags.InvokeMethod, null, m_oThis, arguments);
 			return result;
         } 

        virtual public System.Object Mirror3D (System.Object Point1, System.Object Point2, System.Object point3) 
        { 			
			Type type = m_oThis.GetType();                			
 			Object[] arguments={Point1,Point2,point3}; 			
			Object result = type.InvokeMember("Mirror3D", BindingFlags.InvokeMethod, null, m_oThis, arguments);
 			return result;
         } 

        virtual public void ScaleEntity (System.Object BasePoint, System.Double ScaleFactor) 
        {         
			Type type = m_oThis.GetType();                			
 			Object[] arguments={BasePoint,ScaleFactor};
			type.InvokeMember("ScaleEntity", BindingFlags.InvokeMethod, null, m_oThis, arguments);
         } 

        virtual public void TransformBy (System.Object TransformationMatrix) 
        {         
			Type type = m_oThis.GetType();                			
 			Object[] arguments={TransformationMatrix};
			type.InvokeMember("TransformBy", BindingFlags.InvokeMethod, null, m_oThis, arguments);
         } 

        virtual public void Update () 
        {         
			Type type = m_oThis.GetType();                			
 			Object[] arguments={};
			type.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, arguments);
         } 

        /// <summary>
        /// Uses the same by-reference pattern as GetXData, but both positions are outputs. The
        /// modifier therefore marks 0 and 1, and the results are read back from arguments[0] and
        /// arguments[1].
        /// </summary>
        virtual public void GetBoundingBox (out System.Object MinPoint, out System.Object MaxPoint) 
        {         
			MinPoint=null;
			MaxPoint=null;
			Type type = m_oThis.GetType();                			
 			Object[] arguments={MinPoint,MaxPoint}; 			
			ParameterModifier pm = new ParameterModifier(2);
			pm[0]=true; pm[1]=true;
			var modifiers = new []{pm};		
			type.InvokeMember("GetBoundingBox", BindingFlags.InvokeMethod, null, m_oThis, arguments, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);
			MinPoint=arguments[0]; 			
			MaxPoint=arguments[1]; 			
         } 

        /// <summary>
        /// The option enum is boxed into the argument array unchanged.
        /// </summary>
        virtual public System.Object IntersectWith (System.Object IntersectObject, AcExtendOption option) 
        { 			
			Type type = m_oThis.GetType();                			
 			Object[] arguments={IntersectObject,option}; 			
			Object result = type.InvokeMember("IntersectWith", BindingFlags.InvokeMethod, null, m_oThis, arguments);
 			return result;
         } 

        /// <summary>
        /// Declared virtual instead of override, so this hides the inherited ToString. It runs only
        /// through a reference typed as AcadPolygonMesh or a subclass; string formatting and calls
        /// through object use the inherited version.
        /// </summary>
        virtual public string ToString () 
        { 			
			Type type = m_oThis.GetType();                			
			Object[] arguments = new Object[]{}; 			
			Object result = type.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, arguments);
 			return (string)result;
         } 

        /// <summary>
        /// Forwarded by name to the wrapped object like the other members, so the answer comes from
        /// that object and not from this wrapper.
        /// </summary>
        virtual public System.Object GetLifetimeService () 
        { 			
			Type type = m_oThis.GetType();                			
			Object[] arguments = new Object[]{}; 			
			Object result = type.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, arguments);
 			return result;
         } 

        virtual public System.Object InitializeLifetimeService () 
        { 			
			Type type = m_oThis.GetType();                			
			Object[] arguments = new Object[]{}; 			
			Object result = type.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, arguments);
 			return result;
         } 

        /// <summary>
        /// The requested type is sent as the only argument, and the result is cast to ObjRef, so
        /// any other returned type throws InvalidCastException.
        /// </summary>
        virtual public System.Runtime.Remoting.ObjRef CreateObjRef (System.Type requestedType) 
        { 			
			Type type = m_oThis.GetType();                			
 			Object[] arguments={requestedType}; 			
			Object result = type.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, arguments);
 			return (System.Runtime.Remoting.ObjRef)result;
         } 

        /// <summary>
        /// Another AcadPolygonMesh passed as obj is replaced by the handle it holds before it goes
        /// to the wrapped object's Equals.
        /// </summary>
        virtual public System.Boolean Equals (System.Object obj) 
        { 			
			Type type = m_oThis.GetType();                			
 			// This hides the inherited Equals rather than overriding it, so callers that go
 			// through object, such as collections, do not reach this method.
 			Object[] arguments={obj is AcadPolygonMesh ? ((AcadPolygonMesh)obj).MirilixInteropHandle : obj}; 			
			Object result = type.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, arguments);
 			// The wrapped object's answer must be a boxed Boolean for this unboxing to succeed.
 			return (System.Boolean)result;
         } 

        /// <summary>
        /// The hash comes from the wrapped object, so it changes if MirilixInteropHandle is
        /// replaced.
        /// </summary>
        virtual public System.Int32 GetHashCode () 
        { 			
			// This also hides the inherited GetHashCode, so hashed collections keyed on this
			// wrapper do not use this value.
			Type type = m_oThis.GetType();                			
			Object[] arguments = new Object[]{}; 			
			Object result = type.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, arguments);
 			return (System.Int32)result;
         } 

        /// <summary>
        /// This hides object.GetType: on an AcadPolygonMesh-typed reference it returns the wrapped
        /// object's type rather than this class. Inside, m_oThis is typed object, so
        /// m_oThis.GetType() binds to object.GetType and this method does not call itself.
        /// </summary>
        virtual public System.Type GetType () 
        { 			
			Type type = m_oThis.GetType();                			
			Object[] arguments = new Object[]{}; 			
			Object result = type.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, arguments);
 			return (System.Type)result;
         }

         /// <summary>
         /// The setter only replaces m_oThis; it does nothing with the value given to the base
         /// constructor. == and Equals read the handle through this property, so replacing it
         /// changes how this wrapper compares.
         /// </summary>
         virtual public Object MirilixInteropHandle 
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

        #endregion
    }
}
