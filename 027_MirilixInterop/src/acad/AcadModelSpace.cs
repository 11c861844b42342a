/*
 * Wraps a late-bound handle kept in m_oThis and forwards its properties, methods and object
 * members to that handle by name through Type.InvokeMember, so nothing here binds to the handle's
 * type at compile time. Each forwarding member follows the same path: take the handle's runtime
 * type, pack the arguments by position into an object array, invoke, then either unbox the result
 * or wrap it in the wrapper class the signature names. The handle is state shared by all
 * forwarding members, by operator== and by the lazily built event provider. Setting
 * MirilixInteropHandle redirects every later forwarded call. Out parameters work by flagging array
 * slots as by-reference and reading them back after the call.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Globalization;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// The Guid gives the class a fixed COM identity, ComSourceInterfaces declares
	/// IAcadObjectEvents as the event source interface, and DefaultMember marks Item as the default
	/// member that reflection reports through Type.GetDefaultMembers.
	/// </summary>
	[GuidAttribute("4A7435A7-5AFA-44B1-8DA0-411D5EB98E94"),
	ComSourceInterfaces(typeof(Mirilix.Interop.acad.IAcadObjectEvents)),
	DefaultMemberAttribute("Item")
	]
	public class AcadModelSpace : InteropMirilixBase, IAcadModelSpace, IAcadBlock, IAcadObject, IEnumerable, IAcadObjectEvents_Event
	{
		#region Constructors
		/// <summary>
		/// Builds a new wrapper over obj.Value, so converting the same source twice gives two
		/// distinct instances that are equal under == because they hold one handle; a null obj
		/// throws NullReferenceException before any wrapper exists.
		/// </summary>
		public static explicit operator AcadModelSpace (ObjectWrapper obj)
		{
			return new AcadModelSpace(obj.Value);
		}
		/// <summary>
		/// Equality here is identity of the held handles, not of the wrappers: two wrappers built
		/// from the same handle object compare equal, and wrappers over two different handle
		/// objects compare unequal.
		/// </summary>
		public static bool operator==(AcadModelSpace a, AcadModelSpace b)
		{
			// Covers the same wrapper on both sides and null == null; without this line the null
			// test below would return false for two nulls.
			if (ReferenceEquals(a,b)) { return true; }
			// The casts to object make these tests plain reference checks; writing a == null
			// directly would call this operator again and recurse without end.
			if (((object) a==null) || ((object) b==null)) { return false; }
			// Both handles are typed object, so this == is reference equality and never calls the
			// handles' own Equals.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}
		public static bool operator!=(AcadModelSpace a, AcadModelSpace b)
		{
			// Defined through == so the two operators can never disagree.
			return !(a == b);
		}
		/// <summary>
		/// The handle goes to the base class and is also kept in m_oThis, which every forwarding
		/// member reads; a null handle is accepted here, but those members then throw
		/// NullReferenceException at m_oThis.GetType().
		/// </summary>
		public AcadModelSpace(object acadObjectHandle) : base(acadObjectHandle) { m_oThis = acadObjectHandle; }
		#endregion
		#region ComSourceInterfaces IAcadObjectEvents
		/// <summary>
		/// Target of every forwarded call; the constructor sets it and only the
		/// MirilixInteropHandle setter changes it afterwards.
		/// </summary>
		private object m_oThis = null;
		/// <summary>
		/// Once built it is kept for the life of this wrapper; nothing in this class clears or
		/// replaces it.
		/// </summary>
		private Mirilix.Interop.acad.IAcadObjectEvents_EventProvider m_oEventProvider = null;
        /// <summary>
        /// The IAcadObjectEvents_EventProvider object that provides access to the public events for this object. This will be 
        /// created when first accessed, to avoid overhead of the event hookups when not used. 
        /// </summary>
        public IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                if (m_oEventProvider == null) 
                {
                    // The provider captures m_oThis as it is now. Replacing MirilixInteropHandle
                    // afterwards does not move existing or later subscriptions to the new object.
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }

                return m_oEventProvider;
            }
        }
        public event IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add
            {
                // The first handler added is what builds the provider, so the handle current at
                // that moment is the one events are taken from.
                EventProvider.Modified += value;
            }
            remove
            {
                // Removal also reads EventProvider, so removing a handler before any was added
                // still builds a provider.
                EventProvider.Modified -= value;
            }
        }
		
		#endregion ComSourceInterfaces IAcadObjectEvents
		#region Mirilix.Interop.acad.IAcadModelSpace Members
		
		public virtual string Handle {
			get
			{
				// Shared pattern for every getter: GetProperty reads the named property from the
				// handle's runtime type and the boxed result is cast. m_oThis is typed object, so
				// this GetType is Object.GetType and not the GetType declared at the end of this
				// class.
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
				// A null result casts to a null string; a result that is not a string throws
				// InvalidCastException.
				return (string) propVal;
			}
		}
		
		public virtual string ObjectName {
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
				// Same read-and-cast as Handle; only the property name passed by string differs.
				return (string) propVal;
			}
		}
		
		public virtual long ObjectID {
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing needs a box holding exactly a long; a boxed int would throw
				// InvalidCastException rather than widen.
				return (long) propVal;
			}
		}
		
		public virtual object Application {
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
				// Returned as received, with no wrapper, so callers get the raw late-bound object.
				return propVal;
			}
		}
		
		public virtual AcadDatabase Database {
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
				// A new AcadDatabase is built on every read, so two reads give distinct wrapper
				// instances and ReferenceEquals between them is false; the result is wrapped
				// without a null check.
				return new AcadDatabase(propVal);
			}
		}
		
		public virtual bool HasExtensionDictionary {
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
				// Casting a null result to bool throws NullReferenceException, so this getter
				// needs the property to come back as a boxed bool.
				return (bool) propVal;
			}
		}
		
		public virtual long OwnerID {
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
				// Same unboxing rule as ObjectID: the box must hold a long.
				return (long) propVal;
			}
		}
		
		public virtual object Document {
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
				// Like Application, the raw result is passed back unwrapped.
				return propVal;
			}
		}
		
		public virtual int Count {
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("Count", BindingFlags.GetProperty, null, m_oThis, null);
				// Read on each access and never cached, so the value reflects the handle at the
				// moment of the call; the box must hold an int.
				return (int) propVal;
			}
		}
		
		public virtual string Name {
			set
			{
		        Type thisType = m_oThis.GetType();
				// Setters share one pattern: SetProperty with a one-element argument array; value
				// types are boxed and references are forwarded unchanged.
				thisType.InvokeMember("Name", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("Name", BindingFlags.GetProperty, null, m_oThis, null);
				// Same string cast as Handle, so a null name reads back as null.
				return (string) propVal;
			}
		}
		
		public virtual object Origin {
			set
			{
		        Type thisType = m_oThis.GetType();
				// The caller's object is forwarded as it is; a wrapper given here is not swapped
				// for its handle, unlike the Profile arguments further down.
				thisType.InvokeMember("Origin", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("Origin", BindingFlags.GetProperty, null, m_oThis, null);
				// The getter returns the raw result, so reading Origin after setting it need not
				// give back the same instance that was set.
				return propVal;
			}
		}
		
		public virtual bool IsLayout {
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("IsLayout", BindingFlags.GetProperty, null, m_oThis, null);
				// Null or non-bool results throw on the cast, as for HasExtensionDictionary.
				return (bool) propVal;
			}
		}
		
		public virtual AcadLayout Layout {
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("Layout", BindingFlags.GetProperty, null, m_oThis, null);
				// A new AcadLayout is built for each read and the result is not checked for null
				// before wrapping.
				return new AcadLayout(propVal);
			}
		}
		
		public virtual bool IsXRef {
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("IsXRef", BindingFlags.GetProperty, null, m_oThis, null);
				// Same bool read as IsLayout, by a different name.
				return (bool) propVal;
			}
		}
		
		public virtual AcadDatabase XRefDatabase {
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("XRefDatabase", BindingFlags.GetProperty, null, m_oThis, null);
				// Wrapped without a null check, as for Database.
				return new AcadDatabase(propVal);
			}
		}
		
		public virtual string Path {
			set
			{
		        Type thisType = m_oThis.GetType();
				// A null path is forwarded as a null argument.
				thisType.InvokeMember("Path", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("Path", BindingFlags.GetProperty, null, m_oThis, null);
				return (string) propVal;
			}
		}
		
		public virtual string Comments {
			set
			{
		        Type thisType = m_oThis.GetType();
				// Forwarded unchanged; setting and getting are independent calls, each resolving
				// the property by name again.
				thisType.InvokeMember("Comments", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("Comments", BindingFlags.GetProperty, null, m_oThis, null);
				return (string) propVal;
			}
		}
		
		public virtual AcInsertUnits Units {
			set
			{
		        Type thisType = m_oThis.GetType();
				// The enum value is boxed as AcInsertUnits, not as its underlying integer.
				thisType.InvokeMember("Units", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("Units", BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing to the enum works when the box holds that enum or an integer of its
				// underlying type; anything else throws InvalidCastException.
				return (Mirilix.Interop.acad.AcInsertUnits) propVal;
			}
		}
		
		public virtual bool Explodable {
			set
			{
		        Type thisType = m_oThis.GetType();
				// The bool is boxed into the single argument slot.
				thisType.InvokeMember("Explodable", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("Explodable", BindingFlags.GetProperty, null, m_oThis, null);
				return (bool) propVal;
			}
		}
		
		public virtual AcBlockScaling BlockScaling {
			set
			{
		        Type thisType = m_oThis.GetType();
				thisType.InvokeMember("BlockScaling", BindingFlags.SetProperty, null, m_oThis, new object[] { value });
			}
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("BlockScaling", BindingFlags.GetProperty, null, m_oThis, null);
				// Same enum unboxing rule as Units, for AcBlockScaling.
				return (Mirilix.Interop.acad.AcBlockScaling) propVal;
			}
		}
		
		public virtual bool IsDynamicBlock {
			get
			{
				Type thisType = m_oThis.GetType();
				object propVal = thisType.InvokeMember("IsDynamicBlock", BindingFlags.GetProperty, null, m_oThis, null);
				// Read-only here: no setter forwards this name.
				return (bool) propVal;
			}
		}
		
		public virtual object MirilixInteropHandle {
			get
			{
				// The raw handle, read by operator==, Equals and by other wrappers when they pass
				// this object to a callee.
				return m_oThis;
			}
			set
			{
				// Only m_oThis changes: the base class is not touched, and every later forwarded
				// call, operator== and GetHashCode use the new handle.
				m_oThis = value;
			}
		}
		
		public virtual AcadMInsertBlock AddMInsertBlock (object InsertionPoint,
			string Name, double Xscale, double Yscale, double Zscale, double Rotation,
			int NumRows, int NumColumns, int RowSpacing, int ColumnSpacing,
			object Password) 
		{
			// Method wrappers share one pattern: arguments go into an object array in the callee's
			// parameter order, because InvokeMember without names binds by position, and the
			// result is wrapped in the type the signature names. Here there are 11 slots, indices
			// 0 to 10.
			Type thisType = m_oThis.GetType();
			object[] args = new object[11];
			args[0] = InsertionPoint;
			args[1] = Name;
			args[2] = Xscale;
			args[3] = Yscale;
			args[4] = Zscale;
			args[5] = Rotation;
			// Row and column counts and spacings are ints and are boxed as Int32.
			args[6] = NumRows;
			args[7] = NumColumns;
			args[8] = RowSpacing;
			args[9] = ColumnSpacing;
			// Password is forwarded as given; a null goes through as a null argument.
			args[10] = Password;
			// A failure in the callee surfaces as an exception from InvokeMember; nothing here
			// catches it, and no wrapper is built.
			object outVal = thisType.InvokeMember("AddMInsertBlock", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadMInsertBlock(outVal);
		}
		public virtual AcadPolyfaceMesh AddPolyfaceMesh (object VertexList,
			object FaceList) 
		{
			Type thisType = m_oThis.GetType();
			// Two slots; VertexList and FaceList are forwarded unchanged in that order.
			object[] args = new object[2];
			args[0] = VertexList;
			args[1] = FaceList;
			object outVal = thisType.InvokeMember("AddPolyfaceMesh", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadPolyfaceMesh(outVal);
		}
		public virtual AcadMLine AddMLine (object VertexList) 
		{
			Type thisType = m_oThis.GetType();
			// One slot holding the vertex list as received.
			object[] args = new object[1];
			args[0] = VertexList;
			object outVal = thisType.InvokeMember("AddMLine", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadMLine(outVal);
		}
		public virtual AcadDim3PointAngular AddDim3PointAngular (object AngleVertex,
			object FirstEndPoint, object SecondEndPoint, object TextPoint) 
		{
			Type thisType = m_oThis.GetType();
			// Four point slots, kept in the order angle vertex, first end, second end, text point.
			object[] args = new object[4];
			args[0] = AngleVertex;
			args[1] = FirstEndPoint;
			args[2] = SecondEndPoint;
			args[3] = TextPoint;
			object outVal = thisType.InvokeMember("AddDim3PointAngular", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadDim3PointAngular(outVal);
		}
		public virtual AcadExternalReference AttachExternalReference (string PathName,
			string Name, object InsertionPoint, double Xscale, double Yscale, double Zscale,
			double Rotation, bool bOverlay, object Password) 
		{
			Type thisType = m_oThis.GetType();
			// Nine slots; the overlay flag sits at index 7 and the password at index 8.
			object[] args = new object[9];
			args[0] = PathName;
			args[1] = Name;
			args[2] = InsertionPoint;
			args[3] = Xscale;
			args[4] = Yscale;
			args[5] = Zscale;
			args[6] = Rotation;
			args[7] = bOverlay;
			args[8] = Password;
			object outVal = thisType.InvokeMember("AttachExternalReference", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadExternalReference(outVal);
		}
		public virtual void Unload () 
		{
			Type thisType = m_oThis.GetType();
			// An empty array makes this a call with no arguments; any return value is discarded.
			object[] args = new object[0];
			thisType.InvokeMember("Unload", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		public virtual void Reload () 
		{
			Type thisType = m_oThis.GetType();
			// Same no-argument call as Unload, with only the name changed.
			object[] args = new object[0];
			thisType.InvokeMember("Reload", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		public virtual void Bind (bool bPrefixName) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[1];
			// The bool is boxed into the only slot.
			args[0] = bPrefixName;
			thisType.InvokeMember("Bind", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		public virtual void Detach () 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[0];
			// No arguments, and the result is ignored as for Unload.
			thisType.InvokeMember("Detach", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		public virtual AcadTable AddTable (object InsertionPoint, int NumRows,
			int NumColumns, double RowHeight, double ColWidth) 
		{
			Type thisType = m_oThis.GetType();
			// Five slots; the counts are boxed as Int32 and the sizes as Double.
			object[] args = new object[5];
			args[0] = InsertionPoint;
			args[1] = NumRows;
			args[2] = NumColumns;
			args[3] = RowHeight;
			args[4] = ColWidth;
			object outVal = thisType.InvokeMember("AddTable", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadTable(outVal);
		}
		public virtual AcadDimArcLength AddDimArc (object ArcCenter, object FirstEndPoint,
			object SecondEndPoint, object ArcPoint) 
		{
			Type thisType = m_oThis.GetType();
			// Four point arguments are forwarded unchanged in declared order.
			object[] args = new object[4];
			args[0] = ArcCenter;
			args[1] = FirstEndPoint;
			args[2] = SecondEndPoint;
			args[3] = ArcPoint;
			object outVal = thisType.InvokeMember("AddDimArc", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadDimArcLength(outVal);
		}
		public virtual AcadDimRadialLarge AddDimRadialLarge (object Center,
			object ChordPoint, object OverrideCenter, object JogPoint, double JogAngle) 
		{
			Type thisType = m_oThis.GetType();
			// The jog angle is the only value type here and sits in the last slot.
			object[] args = new object[5];
			args[0] = Center;
			args[1] = ChordPoint;
			args[2] = OverrideCenter;
			args[3] = JogPoint;
			args[4] = JogAngle;
			object outVal = thisType.InvokeMember("AddDimRadialLarge", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadDimRadialLarge(outVal);
		}
		public virtual IAcadSection AddSection (object FromPoint, object ToPoint, object planeVector) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[3];
			args[0] = FromPoint;
			args[1] = ToPoint;
			args[2] = planeVector;
			// The declared return is the interface IAcadSection, while the object built is the
			// concrete AcadSection wrapper.
			object outVal = thisType.InvokeMember("AddSection", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new Mirilix.Interop.acad.AcadSection(outVal);
		}
		public virtual AcadMLeader AddMLeader (object PointsArray, out int leaderLineIndex) 
		{
			// An out parameter must be assigned first, so it starts at 0, and that boxed 0 is what
			// slot 1 carries into the call.
			leaderLineIndex = 0;
			Type thisType = m_oThis.GetType();
			object[] args = new object[2];
			args[0] = PointsArray;
			args[1] = leaderLineIndex;
			// ParameterModifier holds one flag per argument; setting flag 1 marks the second slot
			// as by-reference, so InvokeMember copies the callee's written value back into
			// args[1].
			ParameterModifier[] paraMods = new ParameterModifier[1];
			paraMods[0] = new ParameterModifier(2);
			paraMods[0][1] = true;
			// This overload is used because only it accepts modifiers; the current culture is
			// passed and no named parameters are given.
			object outVal = thisType.InvokeMember("AddMLeader", BindingFlags.InvokeMethod, null, m_oThis, args, paraMods, CultureInfo.CurrentCulture, null);
			// Example: if the callee writes 2, args[1] now holds a boxed 2 and the out receives 2;
			// if it writes nothing, the 0 stays. The cast needs a boxed int.
			leaderLineIndex = (int) args[1];
			return new AcadMLeader(outVal);
		}
		
		public virtual void GetXData (string AppName, out object XDataType, out object XDataValue) 
		{
			// Both outs start as null and go into slots 1 and 2 as the starting by-reference
			// values.
			XDataType = null;
			XDataValue = null;
			Type thisType = m_oThis.GetType();
			object[] args = new object[3];
			args[0] = AppName;
			args[1] = XDataType;
			args[2] = XDataValue;
			ParameterModifier[] paraMods = new ParameterModifier[1];
			// Three flags for three arguments; slot 0, the application name, stays by value while
			// slots 1 and 2 are by-reference.
			paraMods[0] = new ParameterModifier(3);
			paraMods[0][1] = true;
			paraMods[0][2] = true;
			thisType.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, args, paraMods, CultureInfo.CurrentCulture, null);
			// Read back from the array after the call; if the callee writes nothing, both stay
			// null.
			XDataType = args[1];
			XDataValue = args[2];
		}
		public virtual void SetXData (object XDataType, object XDataValue) 
		{
			Type thisType = m_oThis.GetType();
			// Both values are forwarded by value, so, unlike GetXData, no modifiers are needed.
			object[] args = new object[2];
			args[0] = XDataType;
			args[1] = XDataValue;
			thisType.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		public virtual void Delete () 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[0];
			// After this call the wrapper is unchanged, and m_oThis still refers to the same
			// handle.
			thisType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		public virtual AcadDictionary GetExtensionDictionary () 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[0];
			object outVal = thisType.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, args);
			// The result is wrapped in a new AcadDictionary with no null check.
			return new AcadDictionary(outVal);
		}
		public virtual void Erase () 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[0];
			// Separate by-name call from Delete; this wrapper does nothing afterwards.
			thisType.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, args);
		}
		
		public virtual AcadEntity Item (object Index) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[1];
			args[0] = Index;
			// Index is forwarded unchanged, so whatever key type the callee accepts works here;
			// every result is wrapped as the general AcadEntity, never a more specific entity
			// wrapper.
			object outVal = thisType.InvokeMember("Item", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadEntity(outVal);
		}
		public virtual IEnumerator GetEnumerator () 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[0];
			object outVal = thisType.InvokeMember("GetEnumerator", BindingFlags.InvokeMethod, null, m_oThis, args);
			// foreach over this wrapper iterates this InteropGenericEnumerator<AcadEntity> built
			// over the handle's own enumerator; the cast throws InvalidCastException if the handle
			// returns something that is not an IEnumerator.
			System.Collections.IEnumerator retValue = new InteropGenericEnumerator<AcadEntity>((IEnumerator)outVal);
			return retValue;
		}
		public virtual object AddCustomObject (string ClassName) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[1];
			args[0] = ClassName;
			object outVal = thisType.InvokeMember("AddCustomObject", BindingFlags.InvokeMethod, null, m_oThis, args);
			// Returned raw, unlike most Add methods, so callers receive the unwrapped result.
			return outVal;
		}
		public virtual Acad3DFace Add3DFace (object Point1, object Point2, object point3,
			object Point4) 
		{
			Type thisType = m_oThis.GetType();
			// Four corner slots; Point4 is always sent, even when it is null.
			object[] args = new object[4];
			args[0] = Point1;
			args[1] = Point2;
			args[2] = point3;
			args[3] = Point4;
			object outVal = thisType.InvokeMember("Add3DFace", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new Acad3DFace(outVal);
		}
		public virtual AcadPolygonMesh Add3DMesh (int M, int N, object PointsMatrix) 
		{
			Type thisType = m_oThis.GetType();
			// M and N go first as boxed ints and the matrix goes third unchanged.
			object[] args = new object[3];
			args[0] = M;
			args[1] = N;
			args[2] = PointsMatrix;
			object outVal = thisType.InvokeMember("Add3DMesh", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadPolygonMesh(outVal);
		}
		public virtual Acad3DPolyline Add3DPoly (object PointsArray) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[1];
			args[0] = PointsArray;
			// Result wrapped as Acad3DPolyline.
			object outVal = thisType.InvokeMember("Add3DPoly", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new Acad3DPolyline(outVal);
		}
		public virtual AcadArc AddArc (object Center, double Radius, double StartAngle,
			double EndAngle) 
		{
			Type thisType = m_oThis.GetType();
			// Radius and both angles are boxed as Double after the centre.
			object[] args = new object[4];
			args[0] = Center;
			args[1] = Radius;
			args[2] = StartAngle;
			args[3] = EndAngle;
			object outVal = thisType.InvokeMember("AddArc", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadArc(outVal);
		}
		public virtual AcadAttribute AddAttribute (double Height, AcAttributeMode Mode,
			string Prompt, object InsertionPoint, string Tag, string Value) 
		{
			Type thisType = m_oThis.GetType();
			// Mode is boxed as the AcAttributeMode enum; the text arguments go through as strings
			// and may be null.
			object[] args = new object[6];
			args[0] = Height;
			args[1] = Mode;
			args[2] = Prompt;
			args[3] = InsertionPoint;
			args[4] = Tag;
			args[5] = Value;
			object outVal = thisType.InvokeMember("AddAttribute", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadAttribute(outVal);
		}
		public virtual Acad3DSolid AddBox (object Origin, double Length, double Width,
			double Height) 
		{
			Type thisType = m_oThis.GetType();
			// Origin here is the method parameter, not the Origin property of this class.
			object[] args = new object[4];
			args[0] = Origin;
			args[1] = Length;
			args[2] = Width;
			args[3] = Height;
			object outVal = thisType.InvokeMember("AddBox", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new Acad3DSolid(outVal);
		}
		public virtual AcadCircle AddCircle (object Center, double Radius) 
		{
			Type thisType = m_oThis.GetType();
			// Two slots: centre unchanged, radius boxed as Double.
			object[] args = new object[2];
			args[0] = Center;
			args[1] = Radius;
			object outVal = thisType.InvokeMember("AddCircle", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadCircle(outVal);
		}
		public virtual Acad3DSolid AddCone (object Center, double BaseRadius, double Height) 
		{
			Type thisType = m_oThis.GetType();
			// Returns Acad3DSolid, the same wrapper type as the other solid builders here.
			object[] args = new object[3];
			args[0] = Center;
			args[1] = BaseRadius;
			args[2] = Height;
			object outVal = thisType.InvokeMember("AddCone", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new Acad3DSolid(outVal);
		}
		public virtual Acad3DSolid AddCylinder (object Center, double Radius, double Height) 
		{
			Type thisType = m_oThis.GetType();
			// Same layout as AddCone, with the radius in slot 1.
			object[] args = new object[3];
			args[0] = Center;
			args[1] = Radius;
			args[2] = Height;
			object outVal = thisType.InvokeMember("AddCylinder", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new Acad3DSolid(outVal);
		}
		public virtual AcadDimAligned AddDimAligned (object ExtLine1Point, object ExtLine2Point,
			object TextPosition) 
		{
			Type thisType = m_oThis.GetType();
			// Three point arguments, forwarded unchanged.
			object[] args = new object[3];
			args[0] = ExtLine1Point;
			args[1] = ExtLine2Point;
			args[2] = TextPosition;
			object outVal = thisType.InvokeMember("AddDimAligned", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadDimAligned(outVal);
		}
		public virtual AcadDimAngular AddDimAngular (object AngleVertex, object FirstEndPoint,
			object SecondEndPoint, object TextPoint) 
		{
			Type thisType = m_oThis.GetType();
			// Same argument order as AddDim3PointAngular, under a different method name.
			object[] args = new object[4];
			args[0] = AngleVertex;
			args[1] = FirstEndPoint;
			args[2] = SecondEndPoint;
			args[3] = TextPoint;
			object outVal = thisType.InvokeMember("AddDimAngular", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadDimAngular(outVal);
		}
		public virtual AcadDimDiametric AddDimDiametric (object ChordPoint, object FarChordPoint,
			double LeaderLength) 
		{
			Type thisType = m_oThis.GetType();
			// Leader length is the only value type and goes last.
			object[] args = new object[3];
			args[0] = ChordPoint;
			args[1] = FarChordPoint;
			args[2] = LeaderLength;
			object outVal = thisType.InvokeMember("AddDimDiametric", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadDimDiametric(outVal);
		}
		public virtual AcadDimRotated AddDimRotated (object ExtLine1Point, object ExtLine2Point,
			object DimLineLocation, double RotationAngle) 
		{
			Type thisType = m_oThis.GetType();
			// The rotation angle is boxed as Double in the fourth slot.
			object[] args = new object[4];
			args[0] = ExtLine1Point;
			args[1] = ExtLine2Point;
			args[2] = DimLineLocation;
			args[3] = RotationAngle;
			object outVal = thisType.InvokeMember("AddDimRotated", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadDimRotated(outVal);
		}
		public virtual AcadDimOrdinate AddDimOrdinate (object DefinitionPoint,
			object LeaderEndPoint, int UseXAxis) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[3];
			args[0] = DefinitionPoint;
			args[1] = LeaderEndPoint;
			// UseXAxis is an int and is forwarded as a boxed Int32, with no conversion to bool.
			args[2] = UseXAxis;
			object outVal = thisType.InvokeMember("AddDimOrdinate", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadDimOrdinate(outVal);
		}
		public virtual AcadDimRadial AddDimRadial (object Center, object ChordPoint, double LeaderLength) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[3];
			args[0] = Center;
			args[1] = ChordPoint;
			// Like AddDimDiametric, the leader length goes in the last slot.
			args[2] = LeaderLength;
			object outVal = thisType.InvokeMember("AddDimRadial", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadDimRadial(outVal);
		}
		public virtual AcadEllipse AddEllipse (object Center, object MajorAxis, double RadiusRatio) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[3];
			args[0] = Center;
			args[1] = MajorAxis;
			// The ratio is boxed as Double after the two unchanged point arguments.
			args[2] = RadiusRatio;
			object outVal = thisType.InvokeMember("AddEllipse", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadEllipse(outVal);
		}
		public virtual Acad3DSolid AddEllipticalCone (object Center, double MajorRadius,
			double MinorRadius, double Height) 
		{
			Type thisType = m_oThis.GetType();
			// Two radii, then height, all boxed as Double after the centre.
			object[] args = new object[4];
			args[0] = Center;
			args[1] = MajorRadius;
			args[2] = MinorRadius;
			args[3] = Height;
			object outVal = thisType.InvokeMember("AddEllipticalCone", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new Acad3DSolid(outVal);
		}
		public virtual Acad3DSolid AddEllipticalCylinder (object Center, double MajorRadius,
			double MinorRadius, double Height) 
		{
			Type thisType = m_oThis.GetType();
			// Same argument layout as AddEllipticalCone.
			object[] args = new object[4];
			args[0] = Center;
			args[1] = MajorRadius;
			args[2] = MinorRadius;
			args[3] = Height;
			object outVal = thisType.InvokeMember("AddEllipticalCylinder", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new Acad3DSolid(outVal);
		}
		public virtual Acad3DSolid AddExtrudedSolid (AcadRegion Profile, double Height,
			double TaperAngle) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[3];
			// Profile is passed as the handle the AcadRegion wrapper holds.
			// AddExtrudedSolidAlongPath and AddRevolvedSolid do the same.
			args[0] = Profile != null ? Profile.MirilixInteropHandle : null;
			// Height and taper angle follow the profile handle as boxed doubles.
			args[1] = Height;
			args[2] = TaperAngle;
			object outVal = thisType.InvokeMember("AddExtrudedSolid", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new Acad3DSolid(outVal);
		}
		public virtual Acad3DSolid AddExtrudedSolidAlongPath (AcadRegion Profile,
			object Path) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[2];
			args[0] = Profile != null ? Profile.MirilixInteropHandle : null;
			// Path, unlike Profile, is forwarded unchanged; a wrapper given here reaches the
			// callee as the wrapper object itself.
			args[1] = Path;
			object outVal = thisType.InvokeMember("AddExtrudedSolidAlongPath", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new Acad3DSolid(outVal);
		}
		public virtual AcadLeader AddLeader (object PointsArray, AcadEntity Annotation,
			AcLeaderType Type) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[3];
			args[0] = PointsArray;
			// Annotation is passed as the handle the AcadEntity wrapper holds, in the same way as
			// the region profiles.
			args[1] = Annotation != null ? Annotation.MirilixInteropHandle : null;
			// The leader type is boxed as AcLeaderType.
			args[2] = Type;
			object outVal = thisType.InvokeMember("AddLeader", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadLeader(outVal);
		}
		public virtual AcadMText AddMText (object InsertionPoint, double Width, string Text) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[3];
			args[0] = InsertionPoint;
			args[1] = Width;
			// Width is boxed as Double between the insertion point and the text.
			args[2] = Text;
			object outVal = thisType.InvokeMember("AddMText", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadMText(outVal);
		}
		public virtual AcadPoint AddPoint (object Point) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[1];
			args[0] = Point;
			// A single point, forwarded unchanged.
			object outVal = thisType.InvokeMember("AddPoint", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadPoint(outVal);
		}
		public virtual AcadLWPolyline AddLightWeightPolyline (object VerticesList) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[1];
			args[0] = VerticesList;
			// The vertex list goes through as received.
			object outVal = thisType.InvokeMember("AddLightWeightPolyline", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadLWPolyline(outVal);
		}
		public virtual AcadPolyline AddPolyline (object VerticesList) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[1];
			args[0] = VerticesList;
			// Same call shape as AddLightWeightPolyline, but the result is wrapped as
			// AcadPolyline.
			object outVal = thisType.InvokeMember("AddPolyline", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadPolyline(outVal);
		}
		public virtual AcadRay AddRay (object Point1, object Point2) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[2];
			args[0] = Point1;
			args[1] = Point2;
			// Both points are forwarded unchanged.
			object outVal = thisType.InvokeMember("AddRay", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadRay(outVal);
		}
		public virtual object AddRegion (object ObjectList) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[1];
			args[0] = ObjectList;
			object outVal = thisType.InvokeMember("AddRegion", BindingFlags.InvokeMethod, null, m_oThis, args);
			// Returned raw like AddCustomObject, so the regions the callee produces reach the
			// caller unwrapped.
			return outVal;
		}
		public virtual Acad3DSolid AddRevolvedSolid (AcadRegion Profile, object AxisPoint,
			object AxisDir, double Angle) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[4];
			args[0] = Profile != null ? Profile.MirilixInteropHandle : null;
			args[1] = AxisPoint;
			// The axis point and direction are forwarded unchanged after the profile handle.
			args[2] = AxisDir;
			args[3] = Angle;
			object outVal = thisType.InvokeMember("AddRevolvedSolid", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new Acad3DSolid(outVal);
		}
		public virtual AcadShape AddShape (string Name, object InsertionPoint,
			double ScaleFactor, double RotationAngle) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[4];
			args[0] = Name;
			args[1] = InsertionPoint;
			args[2] = ScaleFactor;
			args[3] = RotationAngle;
			// Result wrapped as AcadShape.
			object outVal = thisType.InvokeMember("AddShape", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadShape(outVal);
		}
		public virtual AcadSolid AddSolid (object Point1, object Point2, object point3,
			object Point4) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[4];
			args[0] = Point1;
			args[1] = Point2;
			args[2] = point3;
			args[3] = Point4;
			// Same four-point layout as Add3DFace, but the result is wrapped as AcadSolid.
			object outVal = thisType.InvokeMember("AddSolid", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadSolid(outVal);
		}
		public virtual Acad3DSolid AddSphere (object Center, double Radius) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[2];
			args[0] = Center;
			args[1] = Radius;
			// Result wrapped as Acad3DSolid.
			object outVal = thisType.InvokeMember("AddSphere", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new Acad3DSolid(outVal);
		}
		public virtual AcadSpline AddSpline (object PointsArray, object StartTangent,
			object EndTangent) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[3];
			args[0] = PointsArray;
			args[1] = StartTangent;
			args[2] = EndTangent;
			// Both tangents are forwarded unchanged after the points.
			object outVal = thisType.InvokeMember("AddSpline", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadSpline(outVal);
		}
		public virtual AcadText AddText (string TextString, object InsertionPoint,
			double Height) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[3];
			args[0] = TextString;
			args[1] = InsertionPoint;
			args[2] = Height;
			// Text goes first, then point, then height, which is boxed as Double.
			object outVal = thisType.InvokeMember("AddText", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadText(outVal);
		}
		public virtual AcadTolerance AddTolerance (string Text, object InsertionPoint,
			object Direction) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[3];
			args[0] = Text;
			args[1] = InsertionPoint;
			args[2] = Direction;
			// Direction is forwarded as received.
			object outVal = thisType.InvokeMember("AddTolerance", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadTolerance(outVal);
		}
		public virtual Acad3DSolid AddTorus (object Center, double TorusRadius,
			double TubeRadius) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[3];
			args[0] = Center;
			args[1] = TorusRadius;
			args[2] = TubeRadius;
			// Both radii are boxed as Double.
			object outVal = thisType.InvokeMember("AddTorus", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new Acad3DSolid(outVal);
		}
		public virtual AcadTrace AddTrace (object PointsArray) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[1];
			args[0] = PointsArray;
			// One slot holding the point array.
			object outVal = thisType.InvokeMember("AddTrace", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadTrace(outVal);
		}
		public virtual Acad3DSolid AddWedge (object Center, double Length, double Width,
			double Height) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[4];
			args[0] = Center;
			args[1] = Length;
			args[2] = Width;
			args[3] = Height;
			// Same slot layout as AddBox, with Center in place of Origin.
			object outVal = thisType.InvokeMember("AddWedge", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new Acad3DSolid(outVal);
		}
		public virtual AcadXline AddXline (object Point1, object Point2) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[2];
			args[0] = Point1;
			args[1] = Point2;
			// Two points, forwarded unchanged.
			object outVal = thisType.InvokeMember("AddXline", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadXline(outVal);
		}
		public virtual AcadBlockReference InsertBlock (object InsertionPoint, string Name,
			double Xscale, double Yscale, double Zscale, double Rotation, object Password) 
		{
			Type thisType = m_oThis.GetType();
			// Seven slots; the layout matches AddMInsertBlock up to Rotation, followed by
			// Password.
			object[] args = new object[7];
			args[0] = InsertionPoint;
			args[1] = Name;
			args[2] = Xscale;
			args[3] = Yscale;
			args[4] = Zscale;
			args[5] = Rotation;
			args[6] = Password;
			object outVal = thisType.InvokeMember("InsertBlock", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadBlockReference(outVal);
		}
		public virtual AcadHatch AddHatch (int PatternType, string PatternName,
			bool Associativity, object HatchObjectType) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[4];
			// PatternType is an int, not an enum, and is boxed as Int32.
			args[0] = PatternType;
			args[1] = PatternName;
			args[2] = Associativity;
			args[3] = HatchObjectType;
			object outVal = thisType.InvokeMember("AddHatch", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadHatch(outVal);
		}
		public virtual AcadRasterImage AddRaster (string imageFileName,
			object InsertionPoint, double ScaleFactor, double RotationAngle) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[4];
			args[0] = imageFileName;
			args[1] = InsertionPoint;
			args[2] = ScaleFactor;
			args[3] = RotationAngle;
			// Result wrapped as AcadRasterImage.
			object outVal = thisType.InvokeMember("AddRaster", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadRasterImage(outVal);
		}
		public virtual AcadLine AddLine (object StartPoint, object EndPoint) 
		{
			Type thisType = m_oThis.GetType();
			object[] args = new object[2];
			args[0] = StartPoint;
			args[1] = EndPoint;
			// Start and end points are forwarded unchanged.
			object outVal = thisType.InvokeMember("AddLine", BindingFlags.InvokeMethod, null, m_oThis, args);
			return new AcadLine(outVal);
		}
		#endregion
		#region Object Method Overrides
		/// <summary>
		/// Returns a String that represents the current Object.
		/// </summary>
		/// <returns></returns>
        public virtual string ToString()
        {
            // The text comes from the handle's ToString, invoked by name, so it describes the
            // handle rather than this wrapper; a non-string result throws on the cast.
            Type thisType = m_oThis.GetType();
            object[] args = new object[0];
			object outVal = thisType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (string) outVal;
        }
		/// <summary>
		/// Server object can control its own lifetime by returning an object 
		/// implementing System.Runtime.Remoting.Lifetime.ILease interface. This method 
		/// allows client objects to obtain the lease and register itself as a sponsor.
		/// Sponsor is any object implementing 
		/// System.Runtime.Remoting.Lifetime.ISponsor interface, and is in charge of 
		/// renewing the lease for the client object.
		/// </summary>
		/// <returns></returns>
        public virtual object GetLifetimeService()
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[0];
			// Forwarded by name to the handle, and the result is returned raw.
			object outVal = thisType.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, args);
			return outVal;
        }
		/// <summary>
		/// Returns a new ILease instance to control its lifetime. You can override this 
		/// method to provide an initial lease or return a sponsor ILease instance by 
		/// calling the Lease.GetSponsorOrNew() method.
		/// </summary>
		/// <returns></returns>
        public virtual object InitializeLifetimeService()
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[0];
			// Same forwarding as GetLifetimeService.
			object outVal = thisType.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, args);
			return outVal;
        }
		/// <summary>
		/// Creates an object that contains all the relevant information required to 
		/// generate a proxy used to communicate with a remote object.
		/// </summary>
		/// <returns></returns>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[1];
            args[0] = requestedType;
			// A null result passes the cast; any result that is not an ObjRef throws
			// InvalidCastException.
			object outVal = thisType.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (System.Runtime.Remoting.ObjRef) outVal;
        }
		/// <summary>
		/// Determines whether the specified Object is equal to the current Object.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
        public virtual bool Equals(object obj)
        {
            // The handle's own Equals decides the result. Example: for two wrappers over one
            // handle, a.Equals(b) passes that handle to itself; a non-bool result throws on the
            // cast.
            Type thisType = m_oThis.GetType();
            object[] args = new object[1];
            // Another wrapper is replaced by the handle it holds before obj is passed.
            args[0] = obj is AcadModelSpace ? ((AcadModelSpace)obj).MirilixInteropHandle : obj;
			object outVal = thisType.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (bool) outVal;
        }
		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns></returns>
        public virtual int GetHashCode()
        {
            Type thisType = m_oThis.GetType();
            object[] args = new object[0];
			// The hash comes from the handle, so two wrappers over one handle give the same value.
			object outVal = thisType.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (int) outVal;
        }
		/// <summary>
		/// Gets the Type of the current instance.
		/// </summary>
		/// <returns></returns>
        public virtual Type GetType()
        {
            // m_oThis is typed object, so this is Object.GetType, and it does not recurse into the
            // GetType being declared here.
            Type thisType = m_oThis.GetType();
            object[] args = new object[0];
			// Returns the Type the handle reports from its own GetType, called by name, so callers
			// using this method see the handle's type, not AcadModelSpace.
			object outVal = thisType.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, args);
			return (Type) outVal;
        }
		#endregion

	}
}
