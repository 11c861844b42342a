/*
 * Wraps one held object and exposes spline, entity and object members that forward each call to it
 * by name through late-bound reflection. Each forwarding member reads m_oThis, gets its runtime
 * type, packs any arguments into an object array in the callee's parameter order, and calls
 * Type.InvokeMember with InvokeMethod, GetProperty or SetProperty. It then casts the result, wraps
 * it in another wrapper class, or returns it raw. The handle comes from the constructor or the
 * explicit conversion from ObjectWrapper and can be replaced through MirilixInteropHandle, and
 * each call reads it afresh. The Modified event is the exception: it binds through an event
 * provider built once, on first use.
 */
using System;
namespace Mirilix.Interop.acad
{
	/// <summary>
	/// The Guid fixes this class's COM identity, and ComSourceInterfaces declares IAcadObjectEvents
	/// as the event interface the class sources to COM clients; the Modified event below is the
	/// member that interface pairs with.
	/// </summary>
	[System.Runtime.InteropServices.Guid("6BE676F9-7069-4582-BBFB-507A22B9F9EE")]
	[System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
	public class AcadSpline:InteropMirilixBase,IAcadSpline,IAcadEntity,IAcadObject,IAcadObjectEvents_Event
	{
		/// <summary>
		/// Every forwarding member calls through this object. It holds whatever the constructor
		/// received or MirilixInteropHandle last set. If it is null, every such member throws
		/// NullReferenceException at m_oThis.GetType().
		/// </summary>
		private object m_oThis=null;
		/// <summary>
		/// Stays null until EventProvider is first read. Both the add and remove accessors of
		/// Modified read that getter, so the first subscribe or unsubscribe is what creates the
		/// provider.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider=null;
		public  IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider captures m_oThis as it is at this first access. A later assignment
				// to MirilixInteropHandle does not rebind it, so handlers stay attached to the
				// earlier object.
				if(m_oEventProvider==null)
				{
					m_oEventProvider=new IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}

		/// <summary>
		/// Handlers are stored on the provider, not on this wrapper. A remove before any add still
		/// builds a provider, bound to the current m_oThis, and then removes nothing from it.
		/// </summary>
		public event IAcadObjectEvents_ModifiedEventHandler Modified
		{
			add{EventProvider.Modified+=value;}
			remove{EventProvider.Modified-=value;}
		}

		/// <summary>
		/// Builds a fresh wrapper on each conversion, around whatever obj.Value holds. A null obj
		/// throws NullReferenceException here, before any wrapper exists.
		/// </summary>
		public static explicit operator AcadSpline(ObjectWrapper obj)
		{
			return new AcadSpline(obj.Value);
		}

		/// <summary>
		/// Two distinct wrappers compare equal when they hold the same object. For example, new
		/// AcadSpline(h) == new AcadSpline(h) is true, and so is null == null through the
		/// ReferenceEquals test; a wrapper compared with null is false.
		/// </summary>
		public static bool operator ==(AcadSpline a,AcadSpline b)
		{
			if(System.Object.ReferenceEquals(a,b))
			{
				return true;
			}

			if(((object)a==null)||((object)b==null))
			{
				return false;
			}

			// MirilixInteropHandle is typed object, so this == compares references. It does not
			// call the live objects' own Equals.
			return (a.MirilixInteropHandle==b.MirilixInteropHandle);
		}

		/// <summary>
		/// Defined as the exact negation of ==, so the two operators can never disagree for the
		/// same pair.
		/// </summary>
		public static bool operator !=(AcadSpline a,AcadSpline b)
		{
			return !(a==b);
		}
		/// <summary>
		/// The handle is handed to the base constructor and also kept here, because every
		/// forwarding member in this class reads m_oThis directly. A null handle is accepted here
		/// and only fails later, at the first forwarding call.
		/// </summary>
		public AcadSpline( System.Object acadObjectHandle ) : base(acadObjectHandle)
		{
			m_oThis=acadObjectHandle;
		}
		//---------------------------------------
		//	GetType method
		//---------------------------------------
		public new virtual System.Type GetType()
		{
			// m_oThis is typed object, so this GetType is System.Object's and does not recurse
			// into the hiding method. The held object's own GetType is then invoked by name and
			// its result cast to Type. A call through a variable typed object bypasses this method
			// and reaches System.Object's version.
			System.Type oType=m_oThis.GetType();
			return (System.Type)
				oType.InvokeMember("GetType"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,new System.Object[]{}
				);
		}
		#region IAcadSpline Members


		/// <summary>
		/// The setter assigns only m_oThis. Later forwarding calls and the == operator use the new
		/// object at once, but an event provider that already exists keeps its earlier one.
		/// </summary>
		public virtual object MirilixInteropHandle
		{

			set
			{
				m_oThis=value;
			}
			get
			{
				return  m_oThis;
			}
		}

		/// <summary>
		/// Pattern shared by every forwarding method: arguments are boxed into aoItem in the
		/// callee's own parameter order, so reordering them changes which parameter receives which
		/// value. A member name the held object lacks makes InvokeMember throw instead of
		/// returning. An exception raised inside the invoked member surfaces wrapped in
		/// TargetInvocationException.
		/// </summary>
		public virtual void SetControlPoint(int Index, object controlPoint)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{Index,controlPoint}
			;
			oType.InvokeMember("SetControlPoint"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return;
		}

		/// <summary>
		/// The point comes back as whatever object the held member returns, without conversion or
		/// wrapping. Any check that Index is in range is left to the held object.
		/// </summary>
		public virtual object GetControlPoint(int Index)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{Index}
			;
			object oResult=oType.InvokeMember("GetControlPoint"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return oResult;
		}

		public virtual void SetFitPoint(int Index, object fitPoint)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{Index,fitPoint}
			;
			oType.InvokeMember("SetFitPoint"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return;
		}

		public virtual object GetFitPoint(int Index)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{Index}
			;
			object oResult=oType.InvokeMember("GetFitPoint"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return oResult;
		}

		/// <summary>
		/// weight is boxed as a double and Index as an int. The default binder then matches them
		/// against the callee's parameter types.
		/// </summary>
		public virtual void SetWeight(int Index, double weight)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{Index,weight}
			;
			oType.InvokeMember("SetWeight"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return;
		}

		/// <summary>
		/// The unboxing cast succeeds only if the boxed result is exactly a double. A boxed float
		/// or a null result throws here, after the call has already run.
		/// </summary>
		public virtual double GetWeight(int Index)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{Index}
			;
			object oResult=oType.InvokeMember("GetWeight"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return (double)oResult;
		}

		/// <summary>
		/// The index and the point are passed in this order. Any shifting of later fit points is
		/// done by the held object, not by this wrapper.
		/// </summary>
		public virtual void AddFitPoint(int Index, object fitPoint)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{Index,fitPoint}
			;
			oType.InvokeMember("AddFitPoint"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return;
		}

		public virtual void DeleteFitPoint(int Index)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{Index}
			;
			oType.InvokeMember("DeleteFitPoint"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return;
		}

		public virtual void ElevateOrder(int Order)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{Order}
			;
			oType.InvokeMember("ElevateOrder"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return;
		}

		/// <summary>
		/// The offset result is returned raw, not wrapped in AcadSpline. A caller that wants
		/// wrapper members must construct a wrapper around it.
		/// </summary>
		public virtual object Offset(double Distance)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{Distance}
			;
			object oResult=oType.InvokeMember("Offset"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return oResult;
		}

		public virtual void PurgeFitData()
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{}
			;
			oType.InvokeMember("PurgeFitData"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return;
		}

		public virtual void Reverse()
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{}
			;
			oType.InvokeMember("Reverse"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return;
		}

		/// <summary>
		/// Fills both out values from the held member through by-reference argument slots rather
		/// than from a return value.
		/// </summary>
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{

			// C# forbids reading an out parameter before it is assigned, so both are set to null
			// first. Only after that can they be copied into the argument array.
			XDataType=null;
			XDataValue=null;
			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{AppName,XDataType,XDataValue}
			;
			//Define the Modifier object which represents a single element in type attribute
			System.Reflection.ParameterModifier oModifier=new System.Reflection.ParameterModifier(3);
			oModifier[1]=true;
			oModifier[2]=true;
			System.Reflection.ParameterModifier[] oModifiers=new System.Reflection.ParameterModifier[]{oModifier}
			;
			// This overload of InvokeMember is the one that accepts modifiers. It also needs a
			// culture for binder conversions and takes null for named parameters.
			oType.InvokeMember("GetXData"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				,oModifiers
				,System.Globalization.CultureInfo.CurrentCulture
				,null
				);

			// The results are read from aoItem, not from the locals. InvokeMember writes by-ref
			// outputs back into the array elements, and the locals only held the initial nulls.
			XDataType=aoItem[1];
			XDataValue=aoItem[2];
		}

		/// <summary>
		/// Both values are passed by value, unlike GetXData. Nothing here checks that the type and
		/// value arrays line up; that is left to the held member.
		/// </summary>
		public virtual void SetXData(object XDataType, object XDataValue)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{XDataType,XDataValue}
			;
			oType.InvokeMember("SetXData"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return;
		}
		#endregion

		#region IAcadEntity Members


		public virtual string Handle
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("Handle"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				// A reference cast, not an unboxing, so a null result passes through as a null
				// string instead of throwing.
				return (string)oResult;

			}
		}

		public virtual string ObjectName
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("ObjectName"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (string)oResult;

			}
		}

		public virtual long ObjectID
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("ObjectID"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				// Unboxing to long requires the boxed result to be exactly a long. A boxed int,
				// for example, throws InvalidCastException even though the value would fit.
				return (long)oResult;

			}
		}

		public virtual object Application
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("Application"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return  oResult;

			}
		}

		public virtual AcadDatabase Database
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("Database"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				// Each read builds a new AcadDatabase around the returned object, so two reads
				// give two distinct wrapper instances.
				return new AcadDatabase(oResult);

			}
		}

		public virtual bool HasExtensionDictionary
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("HasExtensionDictionary"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (bool)oResult;

			}
		}

		public virtual long OwnerID
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("OwnerID"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (long)oResult;

			}
		}

		public virtual object Document
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("Document"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return  oResult;

			}
		}

		public virtual AcadAcCmColor TrueColor
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("TrueColor"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return new AcadAcCmColor(oResult);

			}

			// The setter passes the inner handle of the wrapper, not the wrapper itself, so the
			// held object receives its own kind of object.
			set
			{
				System.Type oType=m_oThis.GetType();
				// A null value throws NullReferenceException here, before any call reaches the
				// held object.
				object[] aoItem=new object[]{value.MirilixInteropHandle}
				;
				oType.InvokeMember("TrueColor"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		public virtual string Layer
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("Layer"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (string)oResult;

			}

			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("Layer"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		public virtual string Linetype
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("Linetype"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (string)oResult;

			}

			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("Linetype"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		public virtual double LinetypeScale
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("LinetypeScale"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (double)oResult;

			}

			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("LinetypeScale"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		public virtual bool Visible
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("Visible"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (bool)oResult;

			}

			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("Visible"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		public virtual string PlotStyleName
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("PlotStyleName"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (string)oResult;

			}

			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("PlotStyleName"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		public virtual ACAD_LWEIGHT Lineweight
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("Lineweight"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				// Unboxing to an enum succeeds when the boxed result is that enum or a value of
				// its underlying integral type; any other boxed type throws.
				return (ACAD_LWEIGHT)oResult;

			}

			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("Lineweight"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		public virtual string EntityTransparency
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("EntityTransparency"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (string)oResult;

			}

			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("EntityTransparency"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		public virtual AcadHyperlinks Hyperlinks
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("Hyperlinks"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				// As with Database, a new wrapper is built on every read, around whatever the held
				// property returned.
				return new AcadHyperlinks(oResult);

			}
		}

		public virtual string Material
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("Material"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (string)oResult;

			}

			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("Material"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		public virtual string EntityName
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("EntityName"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (string)oResult;

			}
		}

		public virtual int EntityType
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("EntityType"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (int)oResult;

			}
		}

		public virtual ACAD_COLOR color
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("color"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (ACAD_COLOR)oResult;

			}

			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("color"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		/// <summary>
		/// Afterwards the wrapper still holds the same handle, because nothing here clears m_oThis.
		/// Later calls keep going to that object.
		/// </summary>
		public virtual void Delete()
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{}
			;
			oType.InvokeMember("Delete"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return;
		}

		public virtual AcadDictionary GetExtensionDictionary()
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{}
			;
			object oResult=oType.InvokeMember("GetExtensionDictionary"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			// A new dictionary wrapper is built around the returned object on each call.
			return new AcadDictionary(oResult);
		}

		public virtual void Erase()
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{}
			;
			oType.InvokeMember("Erase"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return;
		}

		/// <summary>
		/// All three arguments are boxed in the order NumberOfObjects, AngleToFill, CenterPoint.
		/// The created objects come back as one raw result that is neither unpacked nor wrapped.
		/// </summary>
		public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{NumberOfObjects,AngleToFill,CenterPoint}
			;
			object oResult=oType.InvokeMember("ArrayPolar"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return oResult;
		}

		public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{NumberOfRows,NumberOfColumns,NumberOfLevels,DistBetweenRows,DistBetweenCols,DistBetweenLevels}
			;
			object oResult=oType.InvokeMember("ArrayRectangular"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return oResult;
		}

		public virtual void Highlight(bool HighlightFlag)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{HighlightFlag}
			;
			oType.InvokeMember("Highlight"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return;
		}

		/// <summary>
		/// The copy is returned raw. Wrapping it with new AcadSpline(result) gives a wrapper that
		/// == treats as different from this one, because the held references differ.
		/// </summary>
		public virtual object Copy()
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{}
			;
			object oResult=oType.InvokeMember("Copy"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return oResult;
		}

		public virtual void Move(object FromPoint, object ToPoint)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{FromPoint,ToPoint}
			;
			oType.InvokeMember("Move"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return;
		}

		public virtual void Rotate(object BasePoint, double RotationAngle)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{BasePoint,RotationAngle}
			;
			oType.InvokeMember("Rotate"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return;
		}

		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{Point1,Point2,RotationAngle}
			;
			oType.InvokeMember("Rotate3D"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return;
		}

		public virtual object Mirror(object Point1, object Point2)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{Point1,Point2}
			;
			object oResult=oType.InvokeMember("Mirror"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return oResult;
		}

		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{Point1,Point2,point3}
			;
			object oResult=oType.InvokeMember("Mirror3D"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return oResult;
		}

		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{BasePoint,ScaleFactor}
			;
			oType.InvokeMember("ScaleEntity"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return;
		}

		public virtual void TransformBy(object TransformationMatrix)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{TransformationMatrix}
			;
			oType.InvokeMember("TransformBy"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return;
		}

		public virtual void Update()
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{}
			;
			oType.InvokeMember("Update"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return;
		}

		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{

			// The same reason as in GetXData applies: the out parameters must be assigned before
			// they can be placed in the argument array.
			MinPoint=null;
			MaxPoint=null;
			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{MinPoint,MaxPoint}
			;
			//Define the Modifier object which represents a single element in type attribute
			System.Reflection.ParameterModifier oModifier=new System.Reflection.ParameterModifier(2);
			oModifier[0]=true;
			oModifier[1]=true;
			System.Reflection.ParameterModifier[] oModifiers=new System.Reflection.ParameterModifier[]{oModifier}
			;
			oType.InvokeMember("GetBoundingBox"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				,oModifiers
				,System.Globalization.CultureInfo.CurrentCulture
				,null
				);

			// Both corners are copied out of aoItem, where the invocation wrote them. If the
			// member leaves a slot untouched, the caller receives the initial null.
			MinPoint=aoItem[0];
			MaxPoint=aoItem[1];
		}

		/// <summary>
		/// The other entity is passed exactly as given. A wrapper passed here is not replaced by
		/// its handle, unlike the argument of Equals.
		/// </summary>
		public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
		{

			System.Type oType=m_oThis.GetType();
			object[] aoItem=new object[]{IntersectObject,option}
			;
			object oResult=oType.InvokeMember("IntersectWith"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,aoItem
				);

			return oResult;
		}

		#endregion

		#region IAcadObject Members

		/// <summary>
		/// Hides rather than overrides, so string formatting and calls through object use
		/// System.Object's ToString. A null args array to InvokeMember means no arguments, the same
		/// as an empty array.
		/// </summary>
		public new virtual string ToString()
		{
			System.Type oType=m_oThis.GetType();
			object oResult=oType.InvokeMember("ToString"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,null
				);
			// A reference cast, so a null result is returned as null instead of throwing.
			return (string)oResult;
		}

		/// <summary>
		/// Both lifetime members are forwarded by name like any other method. The result is
		/// returned raw and uncast.
		/// </summary>
		public virtual object GetLifetimeService()
		{
			System.Type oType=m_oThis.GetType();
			object oResult=oType.InvokeMember("GetLifetimeService"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,null
				);
			return  oResult;
		}

		public virtual object InitializeLifetimeService()
		{
			System.Type oType=m_oThis.GetType();
			object oResult=oType.InvokeMember("InitializeLifetimeService"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,null
				);
			return  oResult;
		}

		/// <summary>
		/// requestedType is passed through unchanged. The result must be an ObjRef or null, or the
		/// cast after the call throws.
		/// </summary>
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
		{
			System.Type oType=m_oThis.GetType();
			object oResult=oType.InvokeMember("CreateObjRef"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,new object[] {requestedType}
				);
			return (System.Runtime.Remoting.ObjRef)oResult;
		}

		/// <summary>
		/// Forwards to the live object's Equals, another wrapper replaced by the handle it holds.
		/// This is separate from operator ==, which compares held references. Because it hides
		/// rather than overrides, Object.Equals calls and collections keep the base behaviour.
		/// </summary>
		public new virtual bool Equals(object obj)
		{
			System.Type oType=m_oThis.GetType();
			object oResult=oType.InvokeMember("Equals"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,new object[] {obj is AcadSpline ? ((AcadSpline)obj).MirilixInteropHandle : obj}
				);
			return (bool)oResult;
		}
		/// <summary>
		/// Hidden rather than overridden, so dictionaries and hash sets keep using System.Object's
		/// hash of the wrapper itself. Calls through an AcadSpline variable return the held
		/// object's hash, which requires the boxed result to be exactly an int.
		/// </summary>
		public new virtual int GetHashCode()
		{
			System.Type oType=m_oThis.GetType();
			object oResult=oType.InvokeMember("GetHashCode"
				,System.Reflection.BindingFlags.InvokeMethod
				,null
				,m_oThis
				,null
				);
			return (int)oResult;
		}
		#endregion

		#region IAcadSpline Members


		/// <summary>
		/// Read live on every access; nothing is cached, so the count reflects any point added or
		/// removed since the last read.
		/// </summary>
		public virtual int NumberOfControlPoints
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("NumberOfControlPoints"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (int)oResult;

			}
		}

		public virtual object ControlPoints
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("ControlPoints"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return  oResult;

			}

			// The whole value is passed as a single argument. Its shape, such as a flat array of
			// coordinates, is checked only by the held object.
			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("ControlPoints"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		public virtual int NumberOfFitPoints
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("NumberOfFitPoints"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (int)oResult;

			}
		}

		public virtual object FitPoints
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("FitPoints"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return  oResult;

			}

			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("FitPoints"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		public virtual int Degree
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("Degree"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (int)oResult;

			}
		}

		public virtual bool Closed
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("Closed"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (bool)oResult;

			}
		}

		public virtual bool IsPlanar
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("IsPlanar"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (bool)oResult;

			}
		}

		public virtual bool IsRational
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("IsRational"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (bool)oResult;

			}
		}

		public virtual bool IsPeriodic
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("IsPeriodic"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (bool)oResult;

			}
		}

		/// <summary>
		/// Get and set both exchange the raw vector object, without conversion in either direction.
		/// </summary>
		public virtual object StartTangent
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("StartTangent"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return  oResult;

			}

			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("StartTangent"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		public virtual object EndTangent
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("EndTangent"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return  oResult;

			}

			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("EndTangent"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		public virtual double FitTolerance
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("FitTolerance"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (double)oResult;

			}

			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("FitTolerance"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		/// <summary>
		/// The same exact-double unboxing rule as in GetWeight applies: any other boxed numeric
		/// type throws.
		/// </summary>
		public virtual double Area
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("Area"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (double)oResult;

			}
		}

		public virtual object Knots
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("Knots"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return  oResult;

			}

			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("Knots"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		public virtual object Weights
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("Weights"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return  oResult;

			}

			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("Weights"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		/// <summary>
		/// The setter passes the enum boxed as itself. The getter accepts either the enum or its
		/// underlying integral type when unboxing.
		/// </summary>
		public virtual AcSplineKnotParameterizationType KnotParameterization
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("KnotParameterization"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (AcSplineKnotParameterizationType)oResult;

			}

			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("KnotParameterization"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		public virtual AcSplineFrameType SplineFrame
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("SplineFrame"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (AcSplineFrameType)oResult;

			}

			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("SplineFrame"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		public virtual AcSplineMethodType SplineMethod
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("SplineMethod"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (AcSplineMethodType)oResult;

			}

			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("SplineMethod"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		public virtual int Degree2
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("Degree2"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (int)oResult;

			}

			// The value is boxed as an int and forwarded without a range check.
			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("Degree2"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}

		public virtual bool Closed2
		{

			get
			{
				System.Type oType=m_oThis.GetType();
				object oResult=oType.InvokeMember("Closed2"
					,System.Reflection.BindingFlags.GetProperty
					,null
					,m_oThis
					,null
					);
				return (bool)oResult;

			}

			// The bool is forwarded as given. Any reshaping of the spline that follows from it
			// happens inside the held object.
			set
			{
				System.Type oType=m_oThis.GetType();
				object[] aoItem=new object[]{value}
				;
				oType.InvokeMember("Closed2"
					,System.Reflection.BindingFlags.SetProperty
					,null
					,m_oThis
					,aoItem
					);

				return;
			}
		}
		#endregion

	}
}
