/*
 * Wraps a late-bound object for a 3D solid and forwards each property read, property write and
 * method call to it by name through Type.InvokeMember. The held object (m_oThis) is set by the
 * constructor and can be replaced through MirilixInteropHandle; every member reads it at call
 * time, so a replacement redirects all later calls. Object results such as a database, color,
 * dictionary, region or another solid come back inside new wrapper instances, while scalar results
 * are cast directly. Wrapper arguments are unwrapped to their handle before being passed on. Event
 * subscriptions go through a provider built from the handle on first use, and the equality
 * operators compare handles rather than wrappers.
 */
namespace Mirilix.Interop.acad
{
    using System.Runtime.InteropServices;
    using System.Reflection;
    
    
    /// <summary>
    /// The CoClass Acad3DSolid.
    /// </summary>
    [Guid("1DC8FD76-8ECA-4F4C-B7D5-C66F43A68E17")]
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class Acad3DSolid : InteropMirilixBase, IAcad3DSolid, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
    {
        
        /// <summary>
        /// Target of every forwarded call in this class; the constructor also hands it to the base
        /// class.
        /// </summary>
        private object m_oThis;

        /// <summary>
        ///  IAcadObjectEvents_EventProvider.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;
        
        /// <summary>
        /// EventProvider.
        /// </summary>
        public IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
				// The provider is built from whatever handle is current at first access and then
				// kept, so replacing the handle later through MirilixInteropHandle does not move
				// existing or future subscriptions to the new object.
				if (m_oEventProvider == null)
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                return m_oEventProvider;
            }
        }

        /// <summary>
        /// Modified.
        /// </summary>
        public event IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add
            {
				// Subscribing goes through EventProvider, so the first subscription is what
				// creates the provider.
				EventProvider.Modified += value;
            }
            remove
            {
				// Unsubscribing also goes through the property, so removing a handler before any
				// was added still creates a provider.
				EventProvider.Modified -= value;
            }
        }

        /// <summary>
        /// Wraps obj.Value in a new instance without checking it; a null obj throws
        /// NullReferenceException when Value is read.
        /// </summary>
        public static explicit operator Acad3DSolid(ObjectWrapper obj)
        {
            return new Acad3DSolid(obj.Value);
        }

        public static bool operator ==(Acad3DSolid a, Acad3DSolid b)
        {
            // Same reference, including both null, counts as equal; exactly one null counts as
            // unequal. Otherwise the handles are compared as object, which is reference identity:
            // two separate wrappers built around the same underlying object are equal, and two
            // wrappers around different objects are not, even if those objects hold the same data.
            if (!ReferenceEquals(a, b))
            {
                if ((!ReferenceEquals(a, null)) && (!ReferenceEquals(b, null)))
                {
                    return a.MirilixInteropHandle == b.MirilixInteropHandle;
                }

                return false;
            }

            return true;
        }

        public static bool operator !=(Acad3DSolid a, Acad3DSolid b)
        {
            // Defined as the exact negation of the == operator, so null and handle cases match it.
            return !(a == b);
        }
        
        public Acad3DSolid(object acadObjectHandle) : base(acadObjectHandle)
        {
            // Every later member call reads this field, so the handle given here is what they all
            // act on.
            m_oThis = acadObjectHandle;
        }

        public virtual string Handle
        {
			get
			{
				// Property pattern used throughout: look up the runtime type of the held object,
				// ask InvokeMember for the named property, then cast. A string cast lets a null
				// result through unchanged.
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
				return ((string)(Value));
			}
		}
        
        public virtual string ObjectName
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
				return ((string)(Value));
			}
		}
        
        public virtual long ObjectID
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing needs the boxed value to be exactly a long; a boxed int here throws
				// InvalidCastException, and a null result throws NullReferenceException.
				return ((long)(Value));
			}
		}
        
        public virtual object Application
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
				// Returned as the raw object with no wrapper, unlike Database below.
				return Value;
			}
		}
        
        public virtual AcadDatabase Database
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
				// Each read builds a new AcadDatabase, so two reads give two wrapper instances;
				// compare them with == on handles, not by reference.
				return new AcadDatabase(Value);
			}
		}
        
        public virtual bool HasExtensionDictionary
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
				// A null or non-bool result makes this unboxing throw.
				return ((bool)(Value));
			}
		}
        
        public virtual long OwnerID
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
				return ((long)(Value));
			}
		}
        
        public virtual object Document
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
				return Value;
			}
		}
        
        public virtual AcadAcCmColor TrueColor
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("TrueColor", BindingFlags.GetProperty, null, m_oThis, null);
				// Each read returns a new AcadAcCmColor around the fetched value.
				return new AcadAcCmColor(Value);
			}
			set
			{
				System.Type classType = m_oThis.GetType();
				// The wrapper is unwrapped to its handle before being passed on; assigning null
				// throws NullReferenceException here, before any call is made.
				classType.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle});
			}
		}
        
        public virtual string Layer
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("Layer", BindingFlags.GetProperty, null, m_oThis, null);
				return ((string)(Value));
			}
			set
			{
				System.Type classType = m_oThis.GetType();
				// Setters pass the new value as a one-element argument array, the form SetProperty
				// expects.
				classType.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}
        
        public virtual string Linetype
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("Linetype", BindingFlags.GetProperty, null, m_oThis, null);
				return ((string)(Value));
			}
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}
        
        public virtual double LinetypeScale
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
				// The value must come back boxed as a double; a boxed float or int makes this
				// unboxing throw.
				return ((double)(Value));
			}
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}
        
        public virtual bool Visible
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oThis, null);
				return ((bool)(Value));
			}
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}
        
        public virtual string PlotStyleName
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
				return ((string)(Value));
			}
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}
        
        public virtual ACAD_LWEIGHT Lineweight
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("Lineweight", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing to the enum works when the boxed value is the enum itself or its
				// underlying integer type; other types throw.
				return ((ACAD_LWEIGHT)(Value));
			}
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}
        
        public virtual string EntityTransparency
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("EntityTransparency", BindingFlags.GetProperty, null, m_oThis, null);
				return ((string)(Value));
			}
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}
        
        public virtual AcadHyperlinks Hyperlinks
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, m_oThis, null);
				// Wrapped in a new AcadHyperlinks on each read, like the other object-valued
				// properties.
				return new AcadHyperlinks(Value);
			}
		}
        
        public virtual string Material
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("Material", BindingFlags.GetProperty, null, m_oThis, null);
				return ((string)(Value));
			}
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}
        
        public virtual string EntityName
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("EntityName", BindingFlags.GetProperty, null, m_oThis, null);
				return ((string)(Value));
			}
		}
        
        public virtual int EntityType
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("EntityType", BindingFlags.GetProperty, null, m_oThis, null);
				// The result must come back boxed as an int for this unboxing to succeed.
				return ((int)(Value));
			}
		}
        
        public virtual ACAD_COLOR color
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				// The property name is passed in lower case exactly as written; InvokeMember looks
				// it up by this string.
				object Value = classType.InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null);
				return ((ACAD_COLOR)(Value));
			}
			set
			{
				System.Type classType = m_oThis.GetType();
				// The enum value is boxed into the argument array as is, with no conversion.
				classType.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}
        
        /// <summary>
        /// Gets the 'Centroid'.
        /// </summary>
        public virtual object Centroid
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				// Returned as the raw object with no conversion or wrapping, so callers must know
				// its shape; the same holds for the other inertia properties below.
				object Value = classType.InvokeMember("Centroid", BindingFlags.GetProperty, null, m_oThis, null);
				return Value;
			}
		}
        
        /// <summary>
        /// Gets the 'MomentOfInertia'.
        /// </summary>
        public virtual object MomentOfInertia
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("MomentOfInertia", BindingFlags.GetProperty, null, m_oThis, null);
				return Value;
			}
		}
        
        /// <summary>
        /// Gets the 'PrincipalDirections'.
        /// </summary>
        public virtual object PrincipalDirections
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("PrincipalDirections", BindingFlags.GetProperty, null, m_oThis, null);
				return Value;
			}
		}
        
        /// <summary>
        /// Gets the 'PrincipalMoments'.
        /// </summary>
        public virtual object PrincipalMoments
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("PrincipalMoments", BindingFlags.GetProperty, null, m_oThis, null);
				return Value;
			}
		}
        
        /// <summary>
        /// Gets the 'ProductOfInertia'.
        /// </summary>
        public virtual object ProductOfInertia
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("ProductOfInertia", BindingFlags.GetProperty, null, m_oThis, null);
				return Value;
			}
		}
        
        /// <summary>
        /// Gets the 'RadiiOfGyration'.
        /// </summary>
        public virtual object RadiiOfGyration
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("RadiiOfGyration", BindingFlags.GetProperty, null, m_oThis, null);
				return Value;
			}
		}
        
        /// <summary>
        /// Gets the 'Volume'.
        /// </summary>
        public virtual double Volume
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("Volume", BindingFlags.GetProperty, null, m_oThis, null);
				return ((double)(Value));
			}
		}
        
        /// <summary>
        /// Gets the 'SolidType'.
        /// </summary>
        public virtual string SolidType
        {
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("SolidType", BindingFlags.GetProperty, null, m_oThis, null);
				// A null result passes through the string cast as null.
				return ((string)(Value));
			}
		}

		/// <summary>
		/// Gets or sets the 'Position'.
		/// </summary>
		public virtual object Position
		{
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("Position", BindingFlags.GetProperty, null, m_oThis, null);
				// Position is read and written as a raw object, so no unwrapping happens on set.
				return Value;
			}
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("Position", BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		/// <summary>
		/// Gets or sets the 'History'.
		/// </summary>
		public virtual bool History
		{
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("History", BindingFlags.GetProperty, null, m_oThis, null);
				return ((bool)(Value));
			}
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("History", BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		/// <summary>
		/// Gets or sets the 'ShowHistory'.
		/// </summary>
		public virtual bool ShowHistory
		{
			get
			{
				System.Type classType = m_oThis.GetType();
				object Value = classType.InvokeMember("ShowHistory", BindingFlags.GetProperty, null, m_oThis, null);
				return ((bool)(Value));
			}
			set
			{
				System.Type classType = m_oThis.GetType();
				classType.InvokeMember("ShowHistory", BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

        public virtual object MirilixInteropHandle
        {
            get
            {
                // Exposes the held object so other wrappers can pass this solid as an argument and
                // so the equality operators can compare identity.
                return m_oThis;
            }
            set
            {
                // Replacing the handle redirects every later property and method call, but an
                // event provider that already exists stays tied to the old handle.
                m_oThis = value;
            }
        }

		/// <summary>
		/// Gets the data associated with a custom property of an object.
		/// </summary>
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// Out parameters must be assigned before return; these nulls also become the starting
			// contents of the argument slots.
			XDataType = null;
			XDataValue = null;
			System.Type classType = m_oThis.GetType();
			// AppName goes in by value at index 0; indexes 1 and 2 are the slots the callee writes
			// its results into.
			object[] args = new object[] {AppName, XDataType, XDataValue};
            // Marking positions 1 and 2 as by-reference lets InvokeMember copy the values the
            // callee writes back into args.
            ParameterModifier pm = new ParameterModifier(3);
            pm[1] = true;
            pm[2] = true;
            ParameterModifier[] pms = new ParameterModifier[1];
            pms[0] = pm;
			// This InvokeMember overload is used here because it is the one that takes parameter
			// modifiers; the culture is the current one.
			classType.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, args, pms, System.Globalization.CultureInfo.CurrentCulture, null);
			// Results are read back from the array, not from the locals, since only the array
			// slots are updated by the call.
			XDataType = args[1];
			XDataValue = args[2];
		}

		/// <summary>
		/// Sets the data associated with a custom property of an object.
		/// </summary>
		public virtual void SetXData(object XDataType, object XDataValue)
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {XDataType, XDataValue};
			// Both values are passed on unchanged, with no wrapping or unwrapping.
			classType.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		/// <summary>
		/// Deletes the object.
		/// </summary>
		public virtual void Delete()
		{
			System.Type classType = m_oThis.GetType();
			// An empty array, not null, is passed for methods with no arguments.
			object[] args = new object[] {};
			classType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		/// <summary>
		/// Gets the extension dictionary.
		/// </summary>
		public virtual AcadDictionary GetExtensionDictionary()
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {};
			object Value = classType.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, args);
			// Wrapped in a new AcadDictionary around whatever the call returns.
			return new AcadDictionary(Value);
		}

		/// <summary>
		/// Erases the object.
		/// </summary>
		public virtual void Erase()
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {};
			classType.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		/// <summary>
		/// Copies objects in an array at polar coordinates.
		/// </summary>
		public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {NumberOfObjects, AngleToFill, CenterPoint};
			// Arguments are boxed in the declared order; the result is returned as the raw object.
			object Value = classType.InvokeMember("ArrayPolar", BindingFlags.InvokeMethod, null, m_oThis, args);
			return Value;
		}

		/// <summary>
		/// Copies objects in a rectangular array.
		/// </summary>
		public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels};
			// All six arguments are passed in this order; swapping two of them changes which count
			// or spacing the callee receives.
			object Value = classType.InvokeMember("ArrayRectangular", BindingFlags.InvokeMethod, null, m_oThis, args);
			return Value;
		}

		/// <summary>
		/// Highlights the object.
		/// </summary>
		public virtual void Highlight(bool HighlightFlag)
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {HighlightFlag};
			classType.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		/// <summary>
		/// Copies the object.
		/// </summary>
		public virtual object Copy()
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {};
			// The copy comes back as a raw object, not wrapped in a new Acad3DSolid.
			object Value = classType.InvokeMember("Copy", BindingFlags.InvokeMethod, null, m_oThis, args);
			return Value;
		}

		/// <summary>
		/// Moves an object from one location to another.
		/// </summary>
		public virtual void Move(object FromPoint, object ToPoint)
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {FromPoint, ToPoint};
			classType.InvokeMember("Move", BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		/// <summary>
		/// Rotates an object about a base point.
		/// </summary>
		public virtual void Rotate(object BasePoint, double RotationAngle)
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {BasePoint, RotationAngle};
			classType.InvokeMember("Rotate", BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		/// <summary>
		/// Rotates an object at a 3D axis.
		/// </summary>
		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {Point1, Point2, RotationAngle};
			classType.InvokeMember("Rotate3D", BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		/// <summary>
		/// Mirrors an object about an axis defined by two points.
		/// </summary>
		public virtual object Mirror(object Point1, object Point2)
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {Point1, Point2};
			// Returns the raw result object.
			object Value = classType.InvokeMember("Mirror", BindingFlags.InvokeMethod, null, m_oThis, args);
			return Value;
		}

		/// <summary>
		/// Mirrors an object about an arbitrary three-point plane.
		/// </summary>
		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {Point1, Point2, point3};
			object Value = classType.InvokeMember("Mirror3D", BindingFlags.InvokeMethod, null, m_oThis, args);
			return Value;
		}

		/// <summary>
		/// Scales an object.
		/// </summary>
		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {BasePoint, ScaleFactor};
			classType.InvokeMember("ScaleEntity", BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		/// <summary>
		/// Moves, scales, or rotates an object.
		/// </summary>
		public virtual void TransformBy(object TransformationMatrix)
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {TransformationMatrix};
			// The matrix is passed through as a raw object with no conversion.
			classType.InvokeMember("TransformBy", BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		/// <summary>
		/// Updates the object.
		/// </summary>
		public virtual void Update()
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {};
			classType.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		/// <summary>
		/// GetBoundingBox.
		/// </summary>
		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			// Both outputs start as null and stay null if the callee does not write its
			// by-reference slots.
			MinPoint = null;
			MaxPoint = null;
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {MinPoint, MaxPoint};
            // Both positions are by-reference because both are outputs; the method takes no input
            // arguments.
            ParameterModifier pm = new ParameterModifier(2);
            pm[0] = true;
            pm[1] = true;
            ParameterModifier[] pms = new ParameterModifier[1];
            pms[0] = pm;
			classType.InvokeMember("GetBoundingBox", BindingFlags.InvokeMethod, null, m_oThis, args, pms, System.Globalization.CultureInfo.CurrentCulture, null);
			MinPoint = args[0];
			MaxPoint = args[1];
		}

		/// <summary>
		/// IntersectWith.
		/// </summary>
		public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {IntersectObject, option};
			// The enum option is boxed into the argument array unchanged.
			object Value = classType.InvokeMember("IntersectWith", BindingFlags.InvokeMethod, null, m_oThis, args);
			return Value;
		}

		/// <summary>
		/// Boolean.
		/// </summary>
		public virtual void Boolean(AcBooleanType Operation, Acad3DSolid SolidObject)
		{
			System.Type classType = m_oThis.GetType();
			// The other solid is unwrapped to its handle; a null SolidObject throws
			// NullReferenceException before the call is made.
			object[] args = new object[] {Operation, SolidObject.MirilixInteropHandle};
			classType.InvokeMember("Boolean", BindingFlags.InvokeMethod, null, m_oThis, args);
		}

		/// <summary>
		/// CheckInterference.
		/// </summary>
		public virtual Acad3DSolid CheckInterference(Acad3DSolid Object, bool CreateInterferenceSolid, out bool SolidsInterfere)
		{
			// Defaults to false so the output is set even if the call returns nothing in the
			// by-reference slot.
			SolidsInterfere = false;
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {Object.MirilixInteropHandle, CreateInterferenceSolid, SolidsInterfere};
            // Only index 2 is by-reference; the other solid's handle and the create flag go in by
            // value.
            ParameterModifier pm = new ParameterModifier(3);
            pm[2] = true;
            ParameterModifier[] pms = new ParameterModifier[1];
            pms[0] = pm;
			object Value = classType.InvokeMember("CheckInterference", BindingFlags.InvokeMethod, null, m_oThis, args, pms, System.Globalization.CultureInfo.CurrentCulture, null);
			// The output is copied only when the slot holds a bool; any other value leaves
			// SolidsInterfere at false.
			if (args[2] is bool)
				SolidsInterfere = (bool)args[2];
			// The result is always wrapped, so a null result gives a wrapper whose handle is null,
			// and calls on that wrapper throw NullReferenceException at GetType.
			return new Acad3DSolid(Value);
		}

		/// <summary>
		/// SectionSolid.
		/// </summary>
		public virtual AcadRegion SectionSolid(object Point1, object Point2, object point3)
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {Point1, Point2, point3};
			object Value = classType.InvokeMember("SectionSolid", BindingFlags.InvokeMethod, null, m_oThis, args);
			// Wrapped in a new AcadRegion around the returned object.
			return new AcadRegion(Value);
		}

		/// <summary>
		/// SliceSolid.
		/// </summary>
		public virtual Acad3DSolid SliceSolid(object Point1, object Point2, object point3, bool Negative)
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {Point1, Point2, point3, Negative};
			object Value = classType.InvokeMember("SliceSolid", BindingFlags.InvokeMethod, null, m_oThis, args);
			// The Negative flag is passed with the three points, and the returned object is
			// wrapped in a new Acad3DSolid.
			return new Acad3DSolid(Value);
		}

		/// <summary>
		/// Server method ToString.
		/// </summary>
		public virtual string ToString()
		{
			// Declared virtual without override, this hides the inherited ToString, so a call
			// through a variable typed as object or as the base class does not reach it; the same
			// holds for Equals, GetHashCode and GetType below.
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {};
			object Value = classType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, args);
			return ((string)(Value));
		}

		/// <summary>
		/// Server method GetLifetimeService.
		/// </summary>
		public virtual object GetLifetimeService()
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {};
			// Forwarded by name to the held object, with the result returned raw.
			object Value = classType.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, args);
			return Value;
		}

		/// <summary>
		/// Server method InitializeLifetimeService.
		/// </summary>
		public virtual object InitializeLifetimeService()
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {};
			object Value = classType.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, args);
			return Value;
		}

		/// <summary>
		/// Server method CreateObjRef.
		/// </summary>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {requestedType};
			// The cast throws InvalidCastException if the call returns anything other than an
			// ObjRef.
			object Value = classType.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, args);
			return ((System.Runtime.Remoting.ObjRef)(Value));
		}

		/// <summary>
		/// Server method Equals.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			System.Type classType = m_oThis.GetType();
			// A wrapper argument is unwrapped first, so comparing two wrappers around one object
			// passes that object to itself; any other argument, including null, is passed as is.
			object[] args = new object[] {obj is Acad3DSolid ? ((Acad3DSolid)obj).MirilixInteropHandle : obj};
			object Value = classType.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, args);
			// A null result from the callee makes this unboxing throw.
			return ((bool)(Value));
		}

		/// <summary>
		/// Server method GetHashCode.
		/// </summary>
		public virtual int GetHashCode()
		{
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {};
			// The hash comes from the held object, so wrappers around the same object report the
			// same value.
			object Value = classType.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, args);
			return ((int)(Value));
		}

		/// <summary>
		/// Server method GetType.
		/// </summary>
		public virtual System.Type GetType()
		{
			// m_oThis is typed as object, so this call binds to System.Object.GetType rather than
			// the method being declared here, which is why it does not recurse.
			System.Type classType = m_oThis.GetType();
			object[] args = new object[] {};
			object Value = classType.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, args);
			return ((System.Type)(Value));
		}
	}
}
