namespace Mirilix.Interop.acad
{
	using System;
	using System.Reflection;
	using System.Runtime.InteropServices;	
	// CLASS:      AcadXline
	// INTERFACES: IAcadXline, IAcadEntity, IAcadObject, IAcadObjectEvents_Event

	[
		Guid("AA819B76-19FF-4033-93BD-C329A5FDF5AE"),
		ComSourceInterfaces(typeof(IAcadObjectEvents))
	]
	public class AcadXline : InteropMirilixBase, IAcadXline, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
	{
		private object m_oThis;
	
		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is built once, on first access, from whatever m_oThis holds at that
				// moment. Replacing MirilixInteropHandle afterwards does not rebuild or rebind
				// it.
				if (m_oEventProvider == null)
				{ 
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}
		public event IAcadObjectEvents_ModifiedEventHandler Modified
		{
			add
			{
				// The first subscription is what creates the provider, so a wrapper nobody listens
				// to never builds one.
				EventProvider.Modified += value;
			}
			remove
			{
				EventProvider.Modified -= value;
			}
		}
		private IAcadObjectEvents_EventProvider m_oEventProvider;
		public static explicit operator AcadXline(ObjectWrapper obj)
		{
			// obj.Value becomes the target of a new wrapper. A null obj throws
			// NullReferenceException before any wrapper is built.
			return new AcadXline(obj.Value);
		}

		public static bool operator ==(AcadXline a, AcadXline b)
		{
			// This covers two wrappers that are the same instance, including both being null.
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			// The casts to object keep these null checks from re-entering this operator and
			// recursing.
			if ((object)a == null || (object)b == null)
			{
				return false;
			}
			// MirilixInteropHandle is typed object, so this == compares references. Two distinct
			// wrappers are equal only when they hold the very same wrapped instance.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		public static bool operator !=(AcadXline a, AcadXline b)
		{
			// This is defined through == so the two operators can never disagree.
			return !(a == b);
		}
	
	
		public AcadXline(object acadObjectHandle) : base(acadObjectHandle)
		{
			// Every property and method below dispatches on m_oThis, and the same object is also
			// handed to the base constructor.
			m_oThis = acadObjectHandle;
		}
	
	
		// PROPERTIES
	
		// Read-Only Property Handle As string
		public virtual string Handle
		{
			get
			{
				// m_oThis is typed object, so this GetType binds to System.Object.GetType, not to
				// the GetType declared at the end of this class. Member lookup therefore runs
				// against the runtime type of the wrapped object, and the same holds in every
				// member below.
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
				// If the application returns null, the string cast passes it through as null. Any
				// non-string value throws InvalidCastException.
				return (string)ret;
			}
		}
	
		// Read-Only Property ObjectName As string
		public virtual string ObjectName
		{
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			}
		}
	
		// Read-Only Property ObjectID As long
		/// <summary>The ObjectID should not be used to validate whether or not an object has been erased.  Use the IsErased property instead</summary>
		public virtual long ObjectID
		{
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
				// (long)ret is an unboxing cast and succeeds only when the returned value is boxed
				// exactly as a long. A boxed int or double throws InvalidCastException.
				return (long)ret;
			}
		}
	
		// Read-Only Property Application As object
		public virtual object Application
		{
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
				return ret;
			}
		}
	
		// Read-Only Property Database As _AcadDatabase
		public virtual AcadDatabase Database
		{
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
				// Like TrueColor, this wraps the returned object in a new AcadDatabase on each
				// read.
				return new AcadDatabase(ret);
			}
		}
	
		// Read-Only Property HasExtensionDictionary As Boolean
		/// <summary>This method returns a Boolean value, indicating whether an extension dictionary exists for this entity.</summary>
		public virtual bool HasExtensionDictionary
		{
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)ret;
			}
		}
	
		// Read-Only Property OwnerID As long
		/// <summary>This method retrieves the ObjectID of the owner of the object, which is either a BlockTableRecord or a DBDictionary.</summary>
		public virtual long OwnerID
		{
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
				return (long)ret;
			}
		}
	
		// Read-Only Property Document As object
		/// <summary>This method retrieves an AcadDocument object, representing the document in which this entity lives.</summary>
		public virtual object Document
		{
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
				return ret;
			}
		}
	
		// Get/Set Property TrueColor As _AcadAcCmColor
		/// <summary>The color of the xline.  This can be BYLayer, ByBlock or something special, indicated by ByColor</summary>
		public virtual AcadAcCmColor TrueColor
		{
			set
			{
				// The setter passes value.MirilixInteropHandle, the object held inside the color
				// wrapper, rather than the wrapper itself. A null value throws
				// NullReferenceException before the application is called.
				Type type = m_oThis.GetType();
				object[] args = new object[] 
				{
					value.MirilixInteropHandle
				};
	
				type.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, args);
			}
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("TrueColor", BindingFlags.GetProperty, null, m_oThis, null);
				// A new AcadAcCmColor wrapper is built on every read, so two reads never return
				// the same wrapper instance.
				return new AcadAcCmColor(ret);
			}
		}
	
		// Get/Set Property Layer As string
		/// <summary>The layer in which the xline is constructed</summary>
		public virtual string Layer
		{
			set
			{
				Type type = m_oThis.GetType();
				object[] args = new object[] 
				{
					value
				};
	
				type.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, args);
			}
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("Layer", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			}
		}
	
		// Get/Set Property Linetype As string
		/// <summary>The linetype of the xline</summary>
		public virtual string Linetype
		{
			set
			{
				Type type = m_oThis.GetType();
				object[] args = new object[] 
				{
					value
				};
	
				type.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, args);
			}
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("Linetype", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			}
		}
	
		// Get/Set Property LinetypeScale As Double
		/// <summary>The linetype scale.</summary>
		public virtual double LinetypeScale
		{
			set
			{
				Type type = m_oThis.GetType();
				object[] args = new object[] 
				{
					value
				};
	
				type.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, args);
			}
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
				return (double)ret;
			}
		}
	
		// Get/Set Property Visible As Boolean
		/// <summary>The visibility of the xline</summary>
		public virtual bool Visible
		{
			set
			{
				Type type = m_oThis.GetType();
				object[] args = new object[] 
				{
					value
				};
	
				type.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, args);
			}
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)ret;
			}
		}
	
		// Get/Set Property PlotStyleName As string
		/// <summary>The plotstyle name of the xline</summary>
		public virtual string PlotStyleName
		{
			set
			{
				Type type = m_oThis.GetType();
				object[] args = new object[] 
				{
					value
				};
	
				type.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, args);
			}
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			}
		}
	
		// Get/Set Property Lineweight As _ACAD_LWEIGHT
		/// <summary>The lineweight of the xline.  This can be ByLayer, ByBlock or a real lineweight</summary>
		public virtual ACAD_LWEIGHT Lineweight
		{
			set
			{
				Type type = m_oThis.GetType();
				object[] args = new object[] 
				{
					value
				};
	
				type.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, args);
			}
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("Lineweight", BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_LWEIGHT)ret;
			}
		}
	
		// Get/Set Property EntityTransparency As string
		/// <summary>Transparency value of the xline</summary>
		public virtual string EntityTransparency
		{
			set
			{
				Type type = m_oThis.GetType();
				object[] args = new object[] 
				{
					value
				};
	
				type.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis, args);
			}
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("EntityTransparency", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			}
		}
	
		// Read-Only Property Hyperlinks As _AcadHyperlinks
		/// <summary>This method retrieves a _AcadHyperlinks collection that is defined for this entity.</summary>
		public virtual AcadHyperlinks Hyperlinks
		{
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, m_oThis, null);
				// This is a new wrapper per read around the collection the application returns.
				return new AcadHyperlinks(ret);
			}
		}
	
		// Get/Set Property Material As string
		/// <summary>This Property attaches a material to an entity.</summary>
		public virtual string Material
		{
			set
			{
				Type type = m_oThis.GetType();
				object[] args = new object[] 
				{
					value
				};
	
				type.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, args);
			}
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("Material", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			}
		}
	
		// Read-Only Property EntityName As string
		public virtual string EntityName
		{
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("EntityName", BindingFlags.GetProperty, null, m_oThis, null);
				return (string)ret;
			}
		}
	
		// Read-Only Property EntityType As Integer
		public virtual int EntityType
		{
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("EntityType", BindingFlags.GetProperty, null, m_oThis, null);
				// This unboxing succeeds only for a boxed int. Any other numeric type throws
				// InvalidCastException.
				return (int)ret;
			}
		}
	
		// Get/Set Property color As _ACAD_COLOR
		public virtual ACAD_COLOR color
		{
			set
			{
				Type type = m_oThis.GetType();
				object[] args = new object[] 
				{
					value
				};
	
				type.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, args);
			}
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null);
				return (ACAD_COLOR)ret;
			}
		}
	
		// Get/Set Property BasePoint As Variant
		/// <summary>This method defines the base point from which all points are defined.  sample = ;visual basic : Dim pt#(2) ‘ The world coordinate sys. base point ‘ Set the base point to (0,1,2) pt(0) = 0# : pt(1) = 1# : pt(2) = 2# AcadXline1.BasePoint = pt</summary>
		public virtual object BasePoint
		{
			set
			{
				Type type = m_oThis.GetType();
				// The point goes over as a single variant argument. The sample above builds it as
				// three doubles, x, y and z, for example (0, 1, 2).
				object[] objVal = {value};
	
				type.InvokeMember("BasePoint", BindingFlags.SetProperty, null, m_oThis, objVal);
			}
			get
			{
				Type type = m_oThis.GetType();
				// The point is returned exactly as the application gives it, typed object. Callers
				// must cast it to the array they expect.
				object ret = type.InvokeMember("BasePoint", BindingFlags.GetProperty, null, m_oThis, null);
				return ret;
			}
		}
	
		// Get/Set Property SecondPoint As Variant
		/// <summary>This method defines the second point from which all points are defined.  sample = ;visual basic : Dim pt#(2) ‘ The world coordinate sys. base point ‘ Set the base point to (0,1,2) pt(0) = 0# : pt(1) = 1# : pt(2) = 2# AcadXline1.BasePoint = pt</summary>
		public virtual object SecondPoint
		{
			set
			{
				Type type = m_oThis.GetType();
				// This is the same single-argument form as BasePoint: one three-double point.
				object[] objVal = {value};
	
				type.InvokeMember("SecondPoint", BindingFlags.SetProperty, null, m_oThis, objVal);
			}
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("SecondPoint", BindingFlags.GetProperty, null, m_oThis, null);
				return ret;
			}
		}
	
		// Get/Set Property DirectionVector As Variant
		/// <summary>This method defines the direction vector sample = ;visual basic : Dim pt#(2) ‘ The world coordinate system base point ‘ Set the base point to (0,1,2) pt(0) = 0# : pt(1) = 1# : pt(2) = 2# AcadXline1.BasePoint = pt</summary>
		public virtual object DirectionVector
		{
			set
			{
				Type type = m_oThis.GetType();
				// The vector is passed the same way as the points, as one variant argument.
				object[] objVal = {value};
	
				type.InvokeMember("DirectionVector", BindingFlags.SetProperty, null, m_oThis, objVal);
			}
			get
			{
				Type type = m_oThis.GetType();
				object ret = type.InvokeMember("DirectionVector", BindingFlags.GetProperty, null, m_oThis, null);
				return ret;
			}
		}
	
		public virtual object MirilixInteropHandle
		{
			get
			{
				return m_oThis;
			}
			set
			{
				// Assigning a new handle redirects every later call, ==, and TrueColor's argument
				// to the new object. An event provider that already exists keeps the old one.
				m_oThis = value;
			}
		}
	
		
		// METHODS
		
		// Member GetXData(string, t& XDataType, t& XDataValue)
		/// <summary>Retrieves complex data associated with the entity.</summary>
		/// <param name="AppName">parameter in1.</param>
		/// <param name="XDataType">parameter out2</param>
		/// <param name="XDataValue">parameter out3</param>
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// Out parameters must be assigned before they can be read into args, so null is what
			// goes in as the initial by-ref value for both outputs.
			XDataType = null;
			XDataValue = null;

			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
				AppName, XDataType, XDataValue
			};

			// The ParameterModifier marks args[1] and args[2] as by-ref so the late-bound call can
			// write XDataType and XDataValue back into the array. Without it both outputs stay
			// null. Its length, 3, must equal args.Length, and AppName at index 0 stays by value.
			type.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, args, new ParameterModifier[] { new ParameterModifier(3) { [1] = true, [2] = true } }, System.Globalization.CultureInfo.CurrentCulture, null);

			// The results are read from the array slots, not from the locals, because InvokeMember
			// writes by-ref values back into args only.
			XDataType = args[1];
			XDataValue = args[2];
		}
	

		// Member SetXData(t XDataType, t XDataValue)
		/// <summary>Attaches complex data to the entity.</summary>
		/// <param name="XDataType">parameter in1.</param>
		/// <param name="XDataValue">parameter in2.</param>
		public virtual void SetXData(object XDataType, object XDataValue)
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
				XDataType,
				XDataValue
			};
	
			// SetXData has no by-ref arguments, so no ParameterModifier is passed and nothing is
			// read back from args.
			type.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
	

		// Member Delete()
		/// <summary>This method removes the reference to this entity from the drawing database.  Note: Only database-resident DBObjects may be deleted. sample = ;visual basic : AcadLine1.Delete ‘ Removes AcadLine1 from the drawing ;vba_code : Set AcadXline1 = AcadModelSpace.AddXline(InsertionPoint, BasePoint) AcadXline1.Delete ‘ Removes the Xline from the drawing</summary>
		public virtual void Delete()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
			};
	
			// An empty args array makes this a call with no parameters.
			type.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, args);
	
		}
	

		// Member GetExtensionDictionary() As _AcadDictionary
		/// <summary>This method retrieves the dictionary objects for this entity. Returned dictionaries will have a special “owned-by” relationship with this entity, to protect them from subsequent purges of unused objects.  Only use this method on drawing objects.</summary>
		/// <returns>_AcadDictionary</returns>
		public virtual AcadDictionary GetExtensionDictionary()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
			};
	
			object ret = type.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, args);
	
			return new AcadDictionary(ret);
		}
	

		// Member Erase()
		/// <summary>This method deletes this entity from the drawing regardless of whether it’s a database resident object. An erased database-resident object cannot be restored except by using undo. A non-database-resident object is completely destroyed when erased. sample = ;visual basic : Dim pt#(2) ‘ The world coordinate sys. base point ‘ Set the base point to (0,1,2) pt(0) = 0# : pt(1) = 1# : pt(2) = 2# AcadXline1.BasePoint = pt ‘ Delete the object AcadXline1.Erase</summary>
		public virtual void Erase()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
			};
	
			type.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, args);
	
		}
	

		// Member ArrayPolar(Integer&, Double#, t) As t
		/// <summary>This method creates polar arrays. sample = ;visual basic : Dim objects(1) As AcadObject Dim pt1(2) As Double Dim pt2(2) As Double Set objects(0) = ThisDrawing.HandleToObject (“e1”) ‘ specify the base points pt1(0) = 0#: pt1(1) = 0#: pt1(2) = 0# pt2(0) = 10#: pt2(1) = 10#: pt2(2) = 0# ‘ break objects(0).Explode ‘ create the array objects.ArrayPolar 6, 180, pt1 ;api_code : ;c++_code : ;vba_code : Dim objects(1) As AcadObject Dim pt1(2) As Double Dim pt2(2) As Double Set objects(0) = ThisDrawing.HandleToObject (“e1”) ‘ specify the base points pt1(0) = 0#: pt1(1) = 0#: pt1(2) = 0# pt2(0) = 10#: pt2(1) = 10#: pt2(2) = 0# ‘ break objects(0).Explode ‘ create the array objects.ArrayPolar 6, 180, pt1</summary>
		/// <param name="NumberOfObjects">parameter in1.</param>
		/// <param name="AngleToFill">parameter in2.</param>
		/// <param name="CenterPoint">parameter in3.</param>
		public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
				NumberOfObjects,
				AngleToFill,
				CenterPoint
			};
	
			// The result is returned untyped, as the application gives it. No wrapper is built
			// around the created objects.
			object ret = type.InvokeMember("ArrayPolar", BindingFlags.InvokeMethod, null, m_oThis, args);
	
			return ret;
	
		}
	

		// Member ArrayRectangular(Integer&, Integer&, Integer&, Double#, Double#, Double#) As t
		/// <summary>This method creates rectangular arrays</summary>
		/// <param name="NumberOfRows">parameter in1.</param>
		/// <param name="NumberOfColumns">parameter in2.</param>
		/// <param name="NumberOfLevels">parameter in3.</param>
		/// <param name="DistBetweenRows">parameter in4.</param>
		/// <param name="DistBetweenCols">parameter in5.</param>
		/// <param name="DistBetweenLevels">parameter in6.</param>
		public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
				NumberOfRows,
				NumberOfColumns,
				NumberOfLevels,
				DistBetweenRows,
				DistBetweenCols,
				DistBetweenLevels
			};
	
			// Six arguments go over in the order rows, columns, levels, then the three distances.
			// The application matches them by position, not by name.
			object ret = type.InvokeMember("ArrayRectangular", BindingFlags.InvokeMethod, null, m_oThis, args);
	
			return ret;
	
		}
	

		// Member Highlight(Boolean)
		/// <summary>This method highlights an entity.</summary>
		/// <param name="HighlightFlag">parameter in1.</param>
		public virtual void Highlight(bool HighlightFlag)
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
				HighlightFlag
			};
	
			type.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, m_oThis, args);
	
		}
	

		// Member Copy() As _AcadEntity
		/// <summary>This method creates a copy of an entity.</summary>
		/// <returns>_AcadEntity</returns>
		public virtual object Copy()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
			};
	
			// The copy comes back raw. Unlike Database or TrueColor, it is not wrapped in an
			// AcadXline.
			object ret = type.InvokeMember("Copy", BindingFlags.InvokeMethod, null, m_oThis, args);
	
			return ret;
		}
	

		// Member Move(t, t)
		/// <summary>This method moves an entity from one point to another. Z-coordinate value is ignored. sample = ;visual basic : Dim p1(0 To 2) As Double Dim p2(0 To 2) As Double Dim lineObj As AcadLine Set line1 = ThisDrawing.ModelSpace.AddLine(p1, p2) p1(0) = 3#: p1(1) = 5#: p1(2) = 0# p2(0) = 8#: p2(1) = 9#: p1(2) = 0# ‘ Move the line line1.Move p1, p2</summary>
		/// <param name="FromPoint">parameter in1.</param>
		/// <param name="ToPoint">parameter in2.</param>
		public virtual void Move(object FromPoint, object ToPoint)
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
				FromPoint,
				ToPoint
			};
	
			type.InvokeMember("Move", BindingFlags.InvokeMethod, null, m_oThis, args);
	
		}
	

		// Member Rotate(t, Double)
		/// <summary>This method rotates an entity. sample = ;visual basic : Dim center(0 To 2) As Double Dim radius As Double Dim startAngle As Double Dim endAngle As Double Dim arcObj As AcadArc center(0) = 5#: center(1) = 5#: center(2) = 0# radius = 3# ‘ All angles in radians startAngle = 0# endAngle = 1.570796 Set arcObj = ThisDrawing.ModelSpace.AddArc(center, radius, startAngle, endAngle) ‘ Rotate the y axis 30 degrees clockwise arcObj.Rotate center, 0.523599</summary>
		/// <param name="BasePoint">parameter in1.</param>
		/// <param name="RotationAngle">parameter in2.</param>
		public virtual void Rotate(object BasePoint, double RotationAngle)
		{
			// RotationAngle is in radians, as the sample shows. For example, 30 degrees is 30 × π
			// / 180 ≈ 0.523599.
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
				BasePoint,
				RotationAngle
			};
	
			type.InvokeMember("Rotate", BindingFlags.InvokeMethod, null, m_oThis, args);
	
		}
	

		// Member Rotate3D(t, t, Double)
		/// <summary>This method rotates an entity.</summary>
		/// <param name="Point1">parameter in1.</param>
		/// <param name="Point2">parameter in2.</param>
		/// <param name="RotationAngle">parameter in3.</param>
		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{
			// Point1 and Point2 are passed in that order, then the angle. Swapping the points
			// changes the call the application receives.
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
				Point1,
				Point2,
				RotationAngle
			};
	
			type.InvokeMember("Rotate3D", BindingFlags.InvokeMethod, null, m_oThis, args);
	
		}
	

		// Member Mirror(t, t) As t
		/// <summary>This method mirrors an entity about a plane. Note Points are ignored. sample = ;visual basic : Dim pt1(0 To 2) As Double Dim pt2(0 To 2) As Double pt1(0) = 1: pt1(1) = 1: pt1(2) = 0 pt2(0) = 9: pt2(1) = 1: pt2(2) = 0 Set lineObj = ThisDrawing.ModelSpace.AddLine (pt1, pt2) Dim point1(0 to 2) as Double Dim point2(0 to 2) as Double point1(0) = 3: point1(1) = 8: point1(2) = 0 point2(0) = 3: point2(1) = 10: point2(2) = 0 ‘ Mirror a line using a reflection line Set mirrorObj = lineObj.Mirror (point1, point2) ;c#_code : AcDbEntityPtr pEnt; … ;c++_code : AcDbEntity *pEnt; … ;vba_code :</summary>
		/// <param name="Point1">parameter in1.</param>
		/// <param name="Point2">parameter in2.</param>
		/// <returns>t</returns>
		public virtual object Mirror(object Point1, object Point2)
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
				Point1,
				Point2
			};
	
			// The mirrored entity is returned raw, without a wrapper.
			object ret = type.InvokeMember("Mirror", BindingFlags.InvokeMethod, null, m_oThis, args);
	
			return ret;
	
		}
	

		// Member Mirror3D(t, t, t) As t
		/// <summary>This method mirrors an entity about a plane. NOTE Point3 is ignored</summary>
		/// <param name="Point1">parameter in1.</param>
		/// <param name="Point2">parameter in2.</param>
		/// <param name="point3">parameter in3.</param>
		/// <returns>t</returns>
		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
				Point1,
				Point2,
				point3
			};
	
			// All three points are forwarded in order, and the result is returned without a
			// wrapper.
			object ret = type.InvokeMember("Mirror3D", BindingFlags.InvokeMethod, null, m_oThis, args);
	
			return ret;
		}
	

		// Member ScaleEntity(t, Double)
		/// <summary>This method scales an entity. The BasePoint specified is ignored</summary>
		/// <param name="BasePoint">parameter in1.</param>
		/// <param name="ScaleFactor">parameter in2.</param>
		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
				BasePoint,
				ScaleFactor
			};
	
			// BasePoint is forwarded even though the summary above says the application ignores
			// it, so the argument count stays at two.
			type.InvokeMember("ScaleEntity", BindingFlags.InvokeMethod, null, m_oThis, args);
	
		}
	

		// Member TransformBy(t)
		/// <summary>This method modifies the object by applying a 4×4 transformation matrix.</summary>
		/// <param name="TransformationMatrix">parameter in1.</param>
		public virtual void TransformBy(object TransformationMatrix)
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
				TransformationMatrix
			};
	
			type.InvokeMember("TransformBy", BindingFlags.InvokeMethod, null, m_oThis, args);
	
		}
	

		// Member Update()
		/// <summary>This method regenerates the specified AutoCAD entity.</summary>
		public virtual void Update()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
			};
	
			type.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, args);
	
		}
	

		// Member GetBoundingBox(t&, t&)
		/// <summary>This method gets the window corner coordinates that enclose the xline.</summary>
		/// <param name="MinPoint">parameter out1</param>
		/// <param name="MaxPoint">parameter out2</param>
		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			MinPoint = null;
			MaxPoint = null;

			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
				MinPoint, MaxPoint
			};

			// This uses the same by-ref marking as GetXData, but both slots, 0 and 1, are outputs.
			// The modifier length, 2, must match args.Length, or the late-bound call will not
			// write the corners back.
			type.InvokeMember("GetBoundingBox", BindingFlags.InvokeMethod, null, m_oThis, args, new ParameterModifier[] { new ParameterModifier(2) { [0] = true, [1] = true  } }, System.Globalization.CultureInfo.CurrentCulture, null);

			// MinPoint and MaxPoint come from the array after the call. The locals set to null
			// above are never updated by the call itself.
			MinPoint = args[0];
			MaxPoint = args[1];
		}
	

		// Member IntersectWith(t, AcExtendOption) As t
		/// <summary>This method returns the points at which two entities intersect. Use the IAcadEntity::IntersectWith method to determine where the intersections of two objects would appear given particular conditions.</summary>
		/// <param name="IntersectObject">parameter in1.</param>
		/// <param name="option">parameter in2.</param>
		/// <returns>t</returns>
		public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
				IntersectObject,
				option
			};
	
			// IntersectObject is forwarded as given. A wrapper would have to be unwrapped by the
			// caller, as TrueColor's setter does, before it reaches the application.
			object ret = type.InvokeMember("IntersectWith", BindingFlags.InvokeMethod, null, m_oThis, args);
	
			return ret;
		}
	

		// Member Offset(Double#) As t
		/// <summary>This method offsets the entity by the specified distance. The return variant is an array of objects.</summary>
		/// <param name="Distance">parameter in1.</param>
		/// <returns>t</returns>
		public virtual object Offset(double Distance)
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
				Distance
			};
	
			// The summary above says the application returns an array of objects. It is handed
			// back untyped and unwrapped.
			object ret = type.InvokeMember("Offset", BindingFlags.InvokeMethod, null, m_oThis, args);
	
			return ret;
		}
	

		// Member ToString() As string
		/// <summary>Returns a String that represents the current Object.</summary>
		/// <returns>string</returns>
		public virtual string ToString()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
			};
	
			// The text comes from the wrapped object's ToString. The cast throws
			// InvalidCastException if the result is not a string.
			object ret = type.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, args);
	
			return (string)ret;
		}
	

		// Member GetLifetimeService() As t
		/// <summary>Retrieves the current lifetime service object that controls the lifetime policy for this instance.</summary>
		/// <returns>t</returns>
		public virtual object GetLifetimeService()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
			};
	
			object ret = type.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, args);
	
			return ret;
		}
	

		// Member InitializeLifetimeService() As t
		/// <summary>Obtains a lifetime service object to control the lifetime policy for this instance.</summary>
		/// <returns>t</returns>
		public virtual object InitializeLifetimeService()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
			};
	
			object ret = type.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, args);
	
			return ret;
		}
	

		// Member CreateObjRef(t3) As _ObjRef
		/// <summary>Creates an object that contains all the relevant information required to generate a proxy used to communicate with a remote object.</summary>
		/// <param name="requestedType">parameter in1.</param>
		/// <returns>_ObjRef</returns>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
				requestedType
			};
	
			object ret = type.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, args);
	
			// The cast to ObjRef throws InvalidCastException if the application returns some other
			// type.
			return (System.Runtime.Remoting.ObjRef)ret;
		}
	

		// Member Equals(t) As Boolean
		/// <summary>Determines whether the specified Object is equal to the current Object.</summary>
		/// <param name="obj">parameter in1.</param>
		/// <returns>bool</returns>
		public virtual bool Equals(object obj)
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
				obj is AcadXline ? ((AcadXline)obj).MirilixInteropHandle : obj
			};
	
			object ret = type.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, args);
	
			// The answer comes from the wrapped object's Equals, not from the reference rule used
			// by ==.
			return (bool)ret;
		}
	

		// Member GetHashCode() As Integer
		/// <summary>Serves as a hash function for a particular type.</summary>
		/// <returns>int</returns>
		public virtual int GetHashCode()
		{
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
			};
	
			object ret = type.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, args);
	
			// The hash comes from the wrapped object, not from MirilixInteropHandle, so it is not
			// derived from the rule == uses.
			return (int)ret;
		}
	

		// Member GetType() As Type
		/// <summary>Gets the Type of the current instance.</summary>
		/// <returns>Type</returns>
		public virtual System.Type GetType()
		{
			// This is again object's GetType, because m_oThis is typed object, so this method does
			// not call itself recursively.
			Type type = m_oThis.GetType();
			object[] args = new object[] 
			{
			};
	
			object ret = type.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, args);
	
			return (Type)ret;
		}
	}

//end of root namespace
}
