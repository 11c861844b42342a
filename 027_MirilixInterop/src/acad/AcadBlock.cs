using System;
using Mirilix.Interop;
using Mirilix.Interop.acad;

namespace Mirilix.Interop.acad
{
   /// <summary>
   /// Marks Item as the default member, so late-bound and reflection callers that use the default
   /// member reach the Item method below. The class forwards every property and method to the
   /// wrapped object by name through Type.InvokeMember. Results that are other automation objects
   /// come back inside new wrapper instances.
   /// </summary>
   [System.Reflection.DefaultMember("Item")]
   [System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
   [System.Runtime.InteropServices.Guid("40CAB1F1-F618-4A38-A641-5D89B1CDF3F5")]
   public class AcadBlock : InteropMirilixBase, IAcadBlock, IAcadObject, System.Collections.IEnumerable, IAcadObjectEvents_Event
   {
      /// <summary>
      /// The wrapped automation object. All calls go through it, MirilixInteropHandle exposes it,
      /// and == compares it.
      /// </summary>
      object m_oThis;
      /// <summary>
      /// Stays null until the EventProvider getter first runs, either directly or through adding or
      /// removing a Modified handler.
      /// </summary>
      IAcadObjectEvents_EventProvider m_oEventProvider;
      public IAcadObjectEvents_EventProvider EventProvider
      {
         get {
            // The provider is built once, from the handle held at first access. Later assignments
            // to MirilixInteropHandle leave an existing provider bound to the earlier object.
            if (m_oEventProvider == null)
            {
               // The provider gets the raw wrapped object, not this wrapper.
               m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
            }
            return m_oEventProvider;
         }
      }

      /// <summary>
      /// Both accessors go through the EventProvider getter, so the first add or remove creates the
      /// provider. Handlers are kept on the provider, not on this class.
      /// </summary>
      public event IAcadObjectEvents_ModifiedEventHandler Modified
      {
         add { EventProvider.Modified += value; }
         remove { EventProvider.Modified -= value; }
      }

      /// <summary>
      /// Builds a fresh wrapper around obj.Value on every cast. Two casts of the same wrapper
      /// therefore give distinct AcadBlock instances, which still compare equal under == because
      /// they hold the same value.
      /// </summary>
      public static explicit operator AcadBlock(ObjectWrapper obj)
      {
         return new AcadBlock(obj.Value);
      }

      public static bool operator == (AcadBlock a, AcadBlock b)
      {
         // Covers both operands null and the same wrapper passed twice.
         if (object.ReferenceEquals (a, b))
           return true;
 
         // The casts to object make these null tests plain reference checks. Without them the
         // comparison would call this operator again and recurse.
         if (((object) a == null) || ((object) b == null))
           return false;
 
         // MirilixInteropHandle is typed object, so this is reference equality on the wrapped
         // objects. Two separate wrappers around the same instance compare equal, and the result
         // never depends on the Equals method below.
         return a.MirilixInteropHandle == b.MirilixInteropHandle;
      }
      
      /// <summary>
      /// Defined as the negation of ==, so the two operators always agree. For example, null !=
      /// null is false.
      /// </summary>
      public static bool operator != (AcadBlock a, AcadBlock b)
      {
         return !(a == b);
      }

      /// <summary>
      /// Hands the handle to the base constructor and also keeps it in m_oThis, which every member
      /// below dispatches through. Null is not rejected here. A null handle makes each later
      /// property or method throw NullReferenceException at m_oThis.GetType().
      /// </summary>
      public AcadBlock(object acadObjectHandle)
         : base(acadObjectHandle)
      {
          m_oThis = acadObjectHandle;
      }
      /// <summary>
      /// Each read goes to the wrapped object by name. Nothing is cached, so two reads can differ
      /// if the object changed in between.
      /// </summary>
      public virtual string Handle
      {
         get {
            // GetType on m_oThis runs on the wrapped object's runtime type. The reflection call is
            // then late bound by member name, and a misspelt name fails only at run time.
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            // The string cast lets a null reply through as null. A non-string reply throws
            // InvalidCastException.
            return ((string)(result));
         }
      }
      public virtual string ObjectName
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return ((string)(result));
         }
      }
      /// <summary>
      /// The reply is unboxed straight to long, so it must arrive as a boxed long. Any other boxed
      /// numeric type throws InvalidCastException, and a null reply throws NullReferenceException.
      /// </summary>
      public virtual long ObjectID
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return ((long)(result));
         }
      }
      /// <summary>
      /// Returned as the raw object, with no wrapper, unlike Database below.
      /// </summary>
      public virtual object Application
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return result;
         }
      }
      /// <summary>
      /// Wraps the reply in a new AcadDatabase on every read, even if the reply is null. Repeated
      /// reads give distinct wrapper instances.
      /// </summary>
      public virtual AcadDatabase Database
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return new AcadDatabase(result);
         }
      }
      /// <summary>
      /// Unboxing to bool needs a boxed bool. A null reply throws NullReferenceException instead of
      /// yielding false.
      /// </summary>
      public virtual bool HasExtensionDictionary
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return ((bool)(result));
         }
      }
      /// <summary>
      /// Same unboxing rule as ObjectID: only a boxed long succeeds.
      /// </summary>
      public virtual long OwnerID
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return ((long)(result));
         }
      }
      /// <summary>
      /// Passed back unwrapped, like Application.
      /// </summary>
      public virtual object Document
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return result;
         }
      }
      /// <summary>
      /// Unboxed to int, so the reply must be a boxed int.
      /// </summary>
      public virtual int Count
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return ((int)(result));
         }
      }
      public virtual string Name
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return ((string)(result));
         }
         set {
            Type type = m_oThis.GetType();
            // SetProperty takes the new value as the only element of the argument array. The
            // assignment is forwarded as it is, with no local check on value.
            type.InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                        value});
         }
      }
      /// <summary>
      /// Both accessors pass the value through as a plain object, in whatever form the wrapped
      /// object uses for a point. Nothing here converts it.
      /// </summary>
      public virtual object Origin
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("Origin", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return result;
         }
         set {
            Type type = m_oThis.GetType();
            type.InvokeMember("Origin", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                        value});
         }
      }
      /// <summary>
      /// Unboxed to bool like the other flags. Paired with Layout below, which wraps whatever comes
      /// back.
      /// </summary>
      public virtual bool IsLayout
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("IsLayout", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return ((bool)(result));
         }
      }
      /// <summary>
      /// A new AcadLayout is built around the reply on each read, also when IsLayout is false and
      /// the reply is null.
      /// </summary>
      public virtual AcadLayout Layout
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("Layout", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return new AcadLayout(result);
         }
      }
      /// <summary>
      /// A bool flag read by name. XRefDatabase below wraps its reply whatever this flag says.
      /// </summary>
      public virtual bool IsXRef
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("IsXRef", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return ((bool)(result));
         }
      }
      /// <summary>
      /// Wraps the reply in a new AcadDatabase, also when the reply is null.
      /// </summary>
      public virtual AcadDatabase XRefDatabase
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("XRefDatabase", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return new AcadDatabase(result);
         }
      }
      /// <summary>
      /// Both accessors forward to the wrapped object's Path member. The name matches
      /// System.IO.Path, but this property has no link to that class.
      /// </summary>
      public virtual string Path
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("Path", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return ((string)(result));
         }
         set {
            Type type = m_oThis.GetType();
            type.InvokeMember("Path", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                        value});
         }
      }
      /// <summary>
      /// A plain string property. A null reply reads back as null, and a null value is forwarded as
      /// it is.
      /// </summary>
      public virtual string Comments
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("Comments", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return ((string)(result));
         }
         set {
            Type type = m_oThis.GetType();
            type.InvokeMember("Comments", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                        value});
         }
      }
      /// <summary>
      /// Unboxing to an enum succeeds only when the boxed reply is that enum or its exact
      /// underlying integral type. Otherwise InvalidCastException is thrown.
      /// </summary>
      public virtual AcInsertUnits Units
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("Units", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return ((Mirilix.Interop.acad.AcInsertUnits)(result));
         }
         set {
            Type type = m_oThis.GetType();
            // The enum value is boxed as AcInsertUnits and sent in that form, not as a bare
            // integer.
            type.InvokeMember("Units", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                        value});
         }
      }
      /// <summary>
      /// Read as a boxed bool and written back as one, through the same name.
      /// </summary>
      public virtual bool Explodable
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("Explodable", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return ((bool)(result));
         }
         set {
            Type type = m_oThis.GetType();
            type.InvokeMember("Explodable", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                        value});
         }
      }
      /// <summary>
      /// Same enum unboxing rule as Units. The setter sends the value boxed as AcBlockScaling.
      /// </summary>
      public virtual AcBlockScaling BlockScaling
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("BlockScaling", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return ((Mirilix.Interop.acad.AcBlockScaling)(result));
         }
         set {
            Type type = m_oThis.GetType();
            type.InvokeMember("BlockScaling", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] {
                        value});
         }
      }
      /// <summary>
      /// Unboxed to bool. A null reply throws NullReferenceException.
      /// </summary>
      public virtual bool IsDynamicBlock
      {
         get {
            Type type = m_oThis.GetType();
            object result = type.InvokeMember("IsDynamicBlock", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
            return ((bool)(result));
         }
      }
      /// <summary>
      /// Replacing the handle retargets every later call in this class, because each one reads
      /// m_oThis anew. It does not touch the value given to the base constructor or an event
      /// provider that already exists.
      /// </summary>
      public virtual object MirilixInteropHandle { get { return m_oThis; } set { m_oThis = value; } }
      /// <summary>
      /// The late-bound call binds arguments by position. The order of argArray must therefore
      /// match the wrapped method's parameter order, and reordering the list silently swaps values.
      /// Password is forwarded unchanged as an object.
      /// </summary>
      public virtual AcadMInsertBlock AddMInsertBlock(object InsertionPoint, string Name, double Xscale, double Yscale, double Zscale, double Rotation, int NumRows, int NumColumns, int RowSpacing, int ColumnSpacing, object Password)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                InsertionPoint,
                Name,
                Xscale,
                Yscale,
                Zscale,
                Rotation,
                NumRows,
                NumColumns,
                RowSpacing,
                ColumnSpacing,
                Password};
         object result = type.InvokeMember("AddMInsertBlock", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadMInsertBlock(result);
      }
      /// <summary>
      /// The two lists pass through as given. The reply is wrapped in a new AcadPolyfaceMesh.
      /// </summary>
      public virtual AcadPolyfaceMesh AddPolyfaceMesh(object VertexList, object FaceList)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                VertexList,
                FaceList};
         object result = type.InvokeMember("AddPolyfaceMesh", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadPolyfaceMesh(result);
      }
      /// <summary>
      /// The one vertex list is forwarded unchanged, and the reply is wrapped in AcadMLine.
      /// </summary>
      public virtual AcadMLine AddMLine(object VertexList)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                VertexList};
         object result = type.InvokeMember("AddMLine", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadMLine(result);
      }
      /// <summary>
      /// The four points pass through in this order: angle vertex, the two end points, then the
      /// text point.
      /// </summary>
      public virtual AcadDim3PointAngular AddDim3PointAngular(object AngleVertex, object FirstEndPoint, object SecondEndPoint, object TextPoint)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                AngleVertex,
                FirstEndPoint,
                SecondEndPoint,
                TextPoint};
         object result = type.InvokeMember("AddDim3PointAngular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadDim3PointAngular(result);
      }
      /// <summary>
      /// Nine positional arguments. bOverlay is boxed as bool and Password is forwarded unchanged.
      /// </summary>
      public virtual AcadExternalReference AttachExternalReference(string PathName, string Name, object InsertionPoint, double Xscale, double Yscale, double Zscale, double Rotation, bool bOverlay, object Password)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                PathName,
                Name,
                InsertionPoint,
                Xscale,
                Yscale,
                Zscale,
                Rotation,
                bOverlay,
                Password};
         object result = type.InvokeMember("AttachExternalReference", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadExternalReference(result);
      }
      /// <summary>
      /// Calls with an empty argument array, so the wrapped method is matched by name with no
      /// parameters. Reload, Detach, Delete and Erase follow the same pattern.
      /// </summary>
      public virtual void Unload()
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {};
         type.InvokeMember("Unload", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
      }
      public virtual void Reload()
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {};
         type.InvokeMember("Reload", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
      }
      /// <summary>
      /// The single flag is boxed and sent as the only argument. Nothing is returned.
      /// </summary>
      public virtual void Bind(bool bPrefixName)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                bPrefixName};
         type.InvokeMember("Bind", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
      }
      public virtual void Detach()
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {};
         type.InvokeMember("Detach", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
      }
      /// <summary>
      /// NumRows and NumColumns are boxed as int and the sizes as double. The wrapped method must
      /// accept those boxed types.
      /// </summary>
      public virtual AcadTable AddTable(object InsertionPoint, int NumRows, int NumColumns, double RowHeight, double ColWidth)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                InsertionPoint,
                NumRows,
                NumColumns,
                RowHeight,
                ColWidth};
         object result = type.InvokeMember("AddTable", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadTable(result);
      }
      /// <summary>
      /// The C# name differs from the returned type: the call goes to AddDimArc and the reply is
      /// wrapped as AcadDimArcLength.
      /// </summary>
      public virtual AcadDimArcLength AddDimArc(object ArcCenter, object FirstEndPoint, object SecondEndPoint, object ArcPoint)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                ArcCenter,
                FirstEndPoint,
                SecondEndPoint,
                ArcPoint};
         object result = type.InvokeMember("AddDimArc", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadDimArcLength(result);
      }
      /// <summary>
      /// Four point objects pass through unchanged, followed by JogAngle boxed as double.
      /// </summary>
      public virtual AcadDimRadialLarge AddDimRadialLarge(object Center, object ChordPoint, object OverrideCenter, object JogPoint, double JogAngle)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Center,
                ChordPoint,
                OverrideCenter,
                JogPoint,
                JogAngle};
         object result = type.InvokeMember("AddDimRadialLarge", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadDimRadialLarge(result);
      }
      /// <summary>
      /// Declared to return the IAcadSection interface, but the value is always a new AcadSection
      /// built around the reply.
      /// </summary>
      public virtual IAcadSection AddSection(object FromPoint, object ToPoint, object planeVector)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                FromPoint,
                ToPoint,
                planeVector};
         object result = type.InvokeMember("AddSection", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadSection(result);
      }
      /// <summary>
      /// The out parameter must be given a value before it can be put in the array. Its 0 is only a
      /// starting value that the call is expected to overwrite.
      /// </summary>
      public virtual AcadMLeader AddMLeader(object PointsArray, out int leaderLineIndex)
      {
         leaderLineIndex = 0;
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                PointsArray,
                leaderLineIndex};
         // One ParameterModifier covers the two arguments. Setting index 1 to true marks
         // leaderLineIndex as passed by reference, so the late-bound call can write into
         // argArray[1].
         System.Reflection.ParameterModifier[] modifiers = new System.Reflection.ParameterModifier[1];
         modifiers[0] = new System.Reflection.ParameterModifier(2);
         modifiers[0][1] = true;
         object result = type.InvokeMember("AddMLeader", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);
         // The out value is read back from the array slot, not from the local. For example,
         // argArray starts as {PointsArray, 0}. If the call stores 3 in slot 1, leaderLineIndex
         // becomes 3. A reply that is not a boxed int throws InvalidCastException.
         leaderLineIndex = ((int)(argArray[1]));
         return new AcadMLeader(result);
      }
      /// <summary>
      /// Both out values start as null so they can go into the array. After the call they are
      /// copied from slots 1 and 2, which the modifiers below mark as by-reference.
      /// </summary>
      public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
      {
         XDataType = null;
         XDataValue = null;
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                AppName,
                XDataType,
                XDataValue};
         System.Reflection.ParameterModifier[] modifiers = new System.Reflection.ParameterModifier[1];
         // Three arguments: AppName at index 0 is passed by value, and indices 1 and 2 are
         // by-reference.
         modifiers[0] = new System.Reflection.ParameterModifier(3);
         modifiers[0][1] = true;
         modifiers[0][2] = true;
         type.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);
         // If the call leaves a slot unchanged, the caller gets back the null it started with.
         XDataType = ((object)(argArray[1]));
         XDataValue = ((object)(argArray[2]));
      }
      /// <summary>
      /// Both values are forwarded unchanged as plain objects, and no by-reference modifiers are
      /// used.
      /// </summary>
      public virtual void SetXData(object XDataType, object XDataValue)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                XDataType,
                XDataValue};
         type.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
      }
      public virtual void Delete()
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {};
         type.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
      }
      /// <summary>
      /// Wraps the reply in a new AcadDictionary.
      /// </summary>
      public virtual AcadDictionary GetExtensionDictionary()
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {};
         object result = type.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadDictionary(result);
      }
      public virtual void Erase()
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {};
         type.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
      }
      /// <summary>
      /// Index is forwarded unchanged, so its meaning is whatever the wrapped object accepts. Every
      /// reply is wrapped as the base AcadEntity, whatever its concrete kind, so callers needing a
      /// specific entity type must convert it themselves.
      /// </summary>
      public virtual AcadEntity Item(object Index)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Index};
         object result = type.InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadEntity(result);
      }
      /// <summary>
      /// Lets foreach run over the block. The wrapped object's own enumerator is fetched by name
      /// and must implement IEnumerator, or the cast throws InvalidCastException. It is then handed
      /// to InteropGenericEnumerator&lt;AcadEntity&gt;.
      /// </summary>
      public virtual System.Collections.IEnumerator GetEnumerator()
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {};
         object result = type.InvokeMember("GetEnumerator", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new InteropGenericEnumerator<AcadEntity>((System.Collections.IEnumerator)result);
      }
      /// <summary>
      /// Returns the raw reply without a wrapper, because the class of the new object depends on
      /// ClassName.
      /// </summary>
      public virtual object AddCustomObject(string ClassName)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                ClassName};
         object result = type.InvokeMember("AddCustomObject", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return result;
      }
      /// <summary>
      /// The four corner points pass through in order. The third parameter's lower-case name does
      /// not affect positional binding.
      /// </summary>
      public virtual Acad3DFace Add3DFace(object Point1, object Point2, object point3, object Point4)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Point1,
                Point2,
                point3,
                Point4};
         object result = type.InvokeMember("Add3DFace", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new Acad3DFace(result);
      }
      /// <summary>
      /// M and N are boxed as int ahead of the point matrix. The reply is wrapped as
      /// AcadPolygonMesh.
      /// </summary>
      public virtual AcadPolygonMesh Add3DMesh(int M, int N, object PointsMatrix)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                M,
                N,
                PointsMatrix};
         object result = type.InvokeMember("Add3DMesh", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadPolygonMesh(result);
      }
      /// <summary>
      /// The point array is forwarded unchanged, and the reply is wrapped in Acad3DPolyline.
      /// </summary>
      public virtual Acad3DPolyline Add3DPoly(object PointsArray)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                PointsArray};
         object result = type.InvokeMember("Add3DPoly", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new Acad3DPolyline(result);
      }
      /// <summary>
      /// Center is passed as given, and the radius and both angles are boxed as double.
      /// </summary>
      public virtual AcadArc AddArc(object Center, double Radius, double StartAngle, double EndAngle)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Center,
                Radius,
                StartAngle,
                EndAngle};
         object result = type.InvokeMember("AddArc", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadArc(result);
      }
      /// <summary>
      /// Mode is boxed as the AcAttributeMode enum, not as an integer. The six arguments keep the
      /// order of the parameter list.
      /// </summary>
      public virtual AcadAttribute AddAttribute(double Height, Mirilix.Interop.acad.AcAttributeMode Mode, string Prompt, object InsertionPoint, string Tag, string Value)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Height,
                Mode,
                Prompt,
                InsertionPoint,
                Tag,
                Value};
         object result = type.InvokeMember("AddAttribute", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadAttribute(result);
      }
      /// <summary>
      /// Like the other solid builders in this class, the reply is wrapped as Acad3DSolid.
      /// </summary>
      public virtual Acad3DSolid AddBox(object Origin, double Length, double Width, double Height)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Origin,
                Length,
                Width,
                Height};
         object result = type.InvokeMember("AddBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new Acad3DSolid(result);
      }
      /// <summary>
      /// Center and Radius are forwarded in that order, and the reply is wrapped as AcadCircle.
      /// </summary>
      public virtual AcadCircle AddCircle(object Center, double Radius)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Center,
                Radius};
         object result = type.InvokeMember("AddCircle", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadCircle(result);
      }
      /// <summary>
      /// Three positional arguments, with the reply wrapped as Acad3DSolid.
      /// </summary>
      public virtual Acad3DSolid AddCone(object Center, double BaseRadius, double Height)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Center,
                BaseRadius,
                Height};
         object result = type.InvokeMember("AddCone", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new Acad3DSolid(result);
      }
      public virtual Acad3DSolid AddCylinder(object Center, double Radius, double Height)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Center,
                Radius,
                Height};
         object result = type.InvokeMember("AddCylinder", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new Acad3DSolid(result);
      }
      /// <summary>
      /// The two extension-line points come first and the text position last, all forwarded
      /// unchanged.
      /// </summary>
      public virtual AcadDimAligned AddDimAligned(object ExtLine1Point, object ExtLine2Point, object TextPosition)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                ExtLine1Point,
                ExtLine2Point,
                TextPosition};
         object result = type.InvokeMember("AddDimAligned", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadDimAligned(result);
      }
      public virtual AcadDimAngular AddDimAngular(object AngleVertex, object FirstEndPoint, object SecondEndPoint, object TextPoint)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                AngleVertex,
                FirstEndPoint,
                SecondEndPoint,
                TextPoint};
         object result = type.InvokeMember("AddDimAngular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadDimAngular(result);
      }
      /// <summary>
      /// The leader length is boxed as double after the two chord points.
      /// </summary>
      public virtual AcadDimDiametric AddDimDiametric(object ChordPoint, object FarChordPoint, double LeaderLength)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                ChordPoint,
                FarChordPoint,
                LeaderLength};
         object result = type.InvokeMember("AddDimDiametric", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadDimDiametric(result);
      }
      /// <summary>
      /// RotationAngle is boxed as double after the three point objects.
      /// </summary>
      public virtual AcadDimRotated AddDimRotated(object ExtLine1Point, object ExtLine2Point, object DimLineLocation, double RotationAngle)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                ExtLine1Point,
                ExtLine2Point,
                DimLineLocation,
                RotationAngle};
         object result = type.InvokeMember("AddDimRotated", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadDimRotated(result);
      }
      /// <summary>
      /// UseXAxis is sent as a boxed int, not a bool. The value passes through unchanged.
      /// </summary>
      public virtual AcadDimOrdinate AddDimOrdinate(object DefinitionPoint, object LeaderEndPoint, int UseXAxis)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                DefinitionPoint,
                LeaderEndPoint,
                UseXAxis};
         object result = type.InvokeMember("AddDimOrdinate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadDimOrdinate(result);
      }
      /// <summary>
      /// Same shape as AddDimDiametric, but starting from a center point rather than a far chord
      /// point.
      /// </summary>
      public virtual AcadDimRadial AddDimRadial(object Center, object ChordPoint, double LeaderLength)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Center,
                ChordPoint,
                LeaderLength};
         object result = type.InvokeMember("AddDimRadial", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadDimRadial(result);
      }
      /// <summary>
      /// The major axis is passed as an object and the ratio is boxed as double.
      /// </summary>
      public virtual AcadEllipse AddEllipse(object Center, object MajorAxis, double RadiusRatio)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Center,
                MajorAxis,
                RadiusRatio};
         object result = type.InvokeMember("AddEllipse", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadEllipse(result);
      }
      /// <summary>
      /// Four positional arguments, with the reply wrapped as Acad3DSolid.
      /// </summary>
      public virtual Acad3DSolid AddEllipticalCone(object Center, double MajorRadius, double MinorRadius, double Height)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Center,
                MajorRadius,
                MinorRadius,
                Height};
         object result = type.InvokeMember("AddEllipticalCone", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new Acad3DSolid(result);
      }
      public virtual Acad3DSolid AddEllipticalCylinder(object Center, double MajorRadius, double MinorRadius, double Height)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Center,
                MajorRadius,
                MinorRadius,
                Height};
         object result = type.InvokeMember("AddEllipticalCylinder", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new Acad3DSolid(result);
      }
      /// <summary>
      /// Typed wrapper arguments are unwrapped to their raw handle before the call, and null stays
      /// null. Object-typed parameters elsewhere in this class are forwarded with no unwrapping.
      /// </summary>
      public virtual Acad3DSolid AddExtrudedSolid(AcadRegion Profile, double Height, double TaperAngle)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Profile != null ? Profile.MirilixInteropHandle : null,
                Height,
                TaperAngle};
         object result = type.InvokeMember("AddExtrudedSolid", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new Acad3DSolid(result);
      }
      /// <summary>
      /// Profile is unwrapped to its handle, but Path is an object parameter and is forwarded as
      /// given.
      /// </summary>
      public virtual Acad3DSolid AddExtrudedSolidAlongPath(AcadRegion Profile, object Path)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Profile != null ? Profile.MirilixInteropHandle : null,
                Path};
         object result = type.InvokeMember("AddExtrudedSolidAlongPath", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new Acad3DSolid(result);
      }
      /// <summary>
      /// In the array, Type names the AcLeaderType parameter. The local declaration above it still
      /// means System.Type, because type names are looked up apart from parameters. Annotation is
      /// unwrapped to its handle, or null.
      /// </summary>
      public virtual AcadLeader AddLeader(object PointsArray, AcadEntity Annotation, Mirilix.Interop.acad.AcLeaderType Type)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                PointsArray,
                Annotation != null ? Annotation.MirilixInteropHandle : null,
                Type};
         object result = type.InvokeMember("AddLeader", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadLeader(result);
      }
      /// <summary>
      /// InsertionPoint, Width and Text are forwarded in that order, and the reply is wrapped as
      /// AcadMText.
      /// </summary>
      public virtual AcadMText AddMText(object InsertionPoint, double Width, string Text)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                InsertionPoint,
                Width,
                Text};
         object result = type.InvokeMember("AddMText", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadMText(result);
      }
      public virtual AcadPoint AddPoint(object Point)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Point};
         object result = type.InvokeMember("AddPoint", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadPoint(result);
      }
      /// <summary>
      /// One vertex list is forwarded. The reply is wrapped as AcadLWPolyline, whereas AddPolyline
      /// below wraps its reply as AcadPolyline.
      /// </summary>
      public virtual AcadLWPolyline AddLightWeightPolyline(object VerticesList)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                VerticesList};
         object result = type.InvokeMember("AddLightWeightPolyline", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadLWPolyline(result);
      }
      public virtual AcadPolyline AddPolyline(object VerticesList)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                VerticesList};
         object result = type.InvokeMember("AddPolyline", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadPolyline(result);
      }
      /// <summary>
      /// Two points pass through unchanged, and the reply is wrapped in AcadRay.
      /// </summary>
      public virtual AcadRay AddRay(object Point1, object Point2)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Point1,
                Point2};
         object result = type.InvokeMember("AddRay", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadRay(result);
      }
      /// <summary>
      /// Returns the raw reply with no wrapper, unlike most Add methods here.
      /// </summary>
      public virtual object AddRegion(object ObjectList)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                ObjectList};
         object result = type.InvokeMember("AddRegion", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return result;
      }
      /// <summary>
      /// Profile is unwrapped as in AddExtrudedSolid, and the axis point and direction are
      /// forwarded as given.
      /// </summary>
      public virtual Acad3DSolid AddRevolvedSolid(AcadRegion Profile, object AxisPoint, object AxisDir, double Angle)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Profile != null ? Profile.MirilixInteropHandle : null,
                AxisPoint,
                AxisDir,
                Angle};
         object result = type.InvokeMember("AddRevolvedSolid", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new Acad3DSolid(result);
      }
      /// <summary>
      /// Name is the first argument here, unlike AddText, where the string also comes first but is
      /// followed by a height rather than scale and rotation.
      /// </summary>
      public virtual AcadShape AddShape(string Name, object InsertionPoint, double ScaleFactor, double RotationAngle)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Name,
                InsertionPoint,
                ScaleFactor,
                RotationAngle};
         object result = type.InvokeMember("AddShape", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadShape(result);
      }
      /// <summary>
      /// Same four-point form as Add3DFace, but the reply is wrapped as AcadSolid.
      /// </summary>
      public virtual AcadSolid AddSolid(object Point1, object Point2, object point3, object Point4)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Point1,
                Point2,
                point3,
                Point4};
         object result = type.InvokeMember("AddSolid", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadSolid(result);
      }
      /// <summary>
      /// Center and Radius are forwarded, and the reply is wrapped as Acad3DSolid.
      /// </summary>
      public virtual Acad3DSolid AddSphere(object Center, double Radius)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Center,
                Radius};
         object result = type.InvokeMember("AddSphere", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new Acad3DSolid(result);
      }
      /// <summary>
      /// Both tangents are passed as plain objects after the point array.
      /// </summary>
      public virtual AcadSpline AddSpline(object PointsArray, object StartTangent, object EndTangent)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                PointsArray,
                StartTangent,
                EndTangent};
         object result = type.InvokeMember("AddSpline", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadSpline(result);
      }
      /// <summary>
      /// The text comes first, then the insertion point, then the height boxed as double.
      /// </summary>
      public virtual AcadText AddText(string TextString, object InsertionPoint, double Height)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                TextString,
                InsertionPoint,
                Height};
         object result = type.InvokeMember("AddText", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadText(result);
      }
      /// <summary>
      /// Direction is an object and is forwarded unchanged.
      /// </summary>
      public virtual AcadTolerance AddTolerance(string Text, object InsertionPoint, object Direction)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Text,
                InsertionPoint,
                Direction};
         object result = type.InvokeMember("AddTolerance", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadTolerance(result);
      }
      /// <summary>
      /// The two radii are boxed as double after the center.
      /// </summary>
      public virtual Acad3DSolid AddTorus(object Center, double TorusRadius, double TubeRadius)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Center,
                TorusRadius,
                TubeRadius};
         object result = type.InvokeMember("AddTorus", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new Acad3DSolid(result);
      }
      /// <summary>
      /// The point array is forwarded, and the reply is wrapped as AcadTrace.
      /// </summary>
      public virtual AcadTrace AddTrace(object PointsArray)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                PointsArray};
         object result = type.InvokeMember("AddTrace", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadTrace(result);
      }
      /// <summary>
      /// Same argument layout as AddBox, with a center point in place of the origin.
      /// </summary>
      public virtual Acad3DSolid AddWedge(object Center, double Length, double Width, double Height)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Center,
                Length,
                Width,
                Height};
         object result = type.InvokeMember("AddWedge", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new Acad3DSolid(result);
      }
      /// <summary>
      /// Two points are forwarded unchanged, and the reply is wrapped as AcadXline.
      /// </summary>
      public virtual AcadXline AddXline(object Point1, object Point2)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                Point1,
                Point2};
         object result = type.InvokeMember("AddXline", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadXline(result);
      }
      /// <summary>
      /// Seven positional arguments, with the three scales and the rotation boxed as double. The
      /// reply is wrapped as AcadBlockReference.
      /// </summary>
      public virtual AcadBlockReference InsertBlock(object InsertionPoint, string Name, double Xscale, double Yscale, double Zscale, double Rotation, object Password)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                InsertionPoint,
                Name,
                Xscale,
                Yscale,
                Zscale,
                Rotation,
                Password};
         object result = type.InvokeMember("InsertBlock", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadBlockReference(result);
      }
      /// <summary>
      /// PatternType is boxed as int and Associativity as bool. HatchObjectType is forwarded
      /// unchanged as an object.
      /// </summary>
      public virtual AcadHatch AddHatch(int PatternType, string PatternName, bool Associativity, object HatchObjectType)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                PatternType,
                PatternName,
                Associativity,
                HatchObjectType};
         object result = type.InvokeMember("AddHatch", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadHatch(result);
      }
      /// <summary>
      /// The file name is forwarded as a string, and the scale and rotation are boxed as double.
      /// </summary>
      public virtual AcadRasterImage AddRaster(string imageFileName, object InsertionPoint, double ScaleFactor, double RotationAngle)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                imageFileName,
                InsertionPoint,
                ScaleFactor,
                RotationAngle};
         object result = type.InvokeMember("AddRaster", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadRasterImage(result);
      }
      /// <summary>
      /// Both end points are forwarded unchanged, and the reply is wrapped as AcadLine.
      /// </summary>
      public virtual AcadLine AddLine(object StartPoint, object EndPoint)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                StartPoint,
                EndPoint};
         object result = type.InvokeMember("AddLine", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return new AcadLine(result);
      }
      /// <summary>
      /// Marked virtual, not override, so it adds a new slot next to Object.ToString. Only calls
      /// made through an AcadBlock-typed reference reach this forwarding version. Calls made
      /// through object reach Object.ToString.
      /// </summary>
      public virtual string ToString()
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {};
         object result = type.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return ((string)(result));
      }
      /// <summary>
      /// Forwarded by name to the wrapped object, and the reply is returned unwrapped.
      /// </summary>
      public virtual object GetLifetimeService()
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {};
         object result = type.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return result;
      }
      /// <summary>
      /// Forwarded by name like GetLifetimeService, with no arguments.
      /// </summary>
      public virtual object InitializeLifetimeService()
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {};
         object result = type.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return result;
      }
      /// <summary>
      /// requestedType is sent as the only argument. The reply is cast to ObjRef, so null stays
      /// null and any other type throws InvalidCastException.
      /// </summary>
      public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                requestedType};
         object result = type.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return ((System.Runtime.Remoting.ObjRef)(result));
      }
      /// <summary>
      /// Another AcadBlock passed as obj is replaced by the handle it holds before it goes to the
      /// wrapped object's Equals.
      /// </summary>
      public virtual bool Equals(object obj)
      {
         // Any obj that is not an AcadBlock, null included, is forwarded unchanged. The reply is
         // unboxed to bool.
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {
                obj is AcadBlock ? ((AcadBlock)obj).MirilixInteropHandle : obj};
         object result = type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return ((bool)(result));
      }
      /// <summary>
      /// The hash comes from the wrapped object. Two wrappers around the same instance therefore
      /// report the same value, in line with the == operator.
      /// </summary>
      public virtual int GetHashCode()
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {};
         object result = type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return ((int)(result));
      }
      /// <summary>
      /// Through an AcadBlock-typed reference, this returns the type reported by the wrapped object
      /// rather than AcadBlock. The m_oThis.GetType() calls across the class still reach
      /// Object.GetType, because m_oThis is typed object.
      /// </summary>
      public virtual System.Type GetType()
      {
         Type type = m_oThis.GetType();
         object[] argArray = new object[] {};
         object result = type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, argArray);
         return ((System.Type)(result));
      }
   }
}
