/*
 * Wraps a late-bound object, held only as a plain object reference, and exposes its attribute and
 * entity members as typed C# properties and methods. Every getter, setter and method looks up the
 * member by name on the wrapped object's runtime type through Type.InvokeMember, then unboxes,
 * casts or wraps the result. All of them share the one handle stored in m_oThis, so replacing it
 * sends later calls to the new object. The Modified event goes through a lazily built
 * IAcadObjectEvents_EventProvider. The equality operators compare wrappers by handle.
 */
namespace Mirilix.Interop.acad
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// ComSourceInterfaces names IAcadObjectEvents as the event source interface this class exposes
	/// to COM clients. The GUID gives the class a fixed identity when it is registered for COM, so
	/// changing it changes that identity.
	/// </summary>
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	[GuidAttribute("05508F02-2B73-41DB-A1DF-D012BA4E2AC6")]
	public class AcadAttribute : InteropMirilixBase, IAcadAttribute, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
	{
		/// <summary>
		/// This is the object every member forwards to. Each member reads it afresh, so replacing
		/// it through MirilixInteropHandle redirects all later calls. If it is null, every
		/// forwarding member throws NullReferenceException at its GetType call.
		/// </summary>
		private object m_oThis;
		/// <summary>
		/// Stays null until the EventProvider getter is first read. After that, the same provider
		/// instance serves every later subscription and removal.
		/// </summary>
		IAcadObjectEvents_EventProvider m_oEventProvider = null;

		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider captures m_oThis as it is now. A handle set later through
				// MirilixInteropHandle does not rebind it, so events keep coming from the object
				// held at first access.
				if( m_oEventProvider == null )
				{
					m_oEventProvider = new IAcadObjectEvents_EventProvider( m_oThis );
				}
				return m_oEventProvider;
			}
		}

		/// <summary>
		/// Both accessors read EventProvider, so even a remove on an instance that never had a
		/// subscriber creates the provider. That provider binds to whatever m_oThis holds at that
		/// moment.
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
		/// Each cast builds a new wrapper around obj.Value, so casting the same ObjectWrapper twice
		/// gives two distinct instances. A null obj throws NullReferenceException when Value is
		/// read.
		/// </summary>
		public static explicit operator AcadAttribute( ObjectWrapper obj )
		{
			return new AcadAttribute( obj.Value );
		}

		/// <summary>
		/// Two distinct wrappers are equal when they hold the same handle. MirilixInteropHandle is
		/// typed object, so the handles are compared by reference. Values the objects report, such
		/// as Handle or ObjectID, play no part.
		/// </summary>
		public static bool operator ==( AcadAttribute a, AcadAttribute b ) 
		{
			// ReferenceEquals returns true when both operands are null, or when both are the same
			// instance. The casts to object in the next test stop this operator from calling
			// itself recursively.
			if( object.ReferenceEquals( a, b ) )
			{
				return true;
			}
			if( ( ( object ) a == null ) || ( ( object ) b == null ) )
			{
				return false;
			}
			// For example, new AcadAttribute(h) == new AcadAttribute(h) is true for the same
			// reference h. Wrappers around two separate objects are false, even if those objects
			// describe the same drawing item.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		public static bool operator !=( AcadAttribute a, AcadAttribute b ) 
		{
			// Defined as the negation of ==, so the null cases mirror it: two nulls give false,
			// and one null gives true.
			return !( a == b );
		}

		/// <summary>
		/// The same handle goes to the base constructor and into m_oThis. Nothing checks it here,
		/// so a null handle only fails later, at the first forwarded call.
		/// </summary>
		public AcadAttribute( object acadObjectHandle )
			:
			base( acadObjectHandle )
		{
			m_oThis = acadObjectHandle;
		}

		public virtual string Handle
		{
			get
			{
				// Shows the pattern every property follows. It takes the runtime type of m_oThis
				// and asks InvokeMember to get the property by its string name. For a COM object
				// this becomes a late-bound dispatch call, so a wrong name fails at run time
				// rather than at compile time.
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// A null result passes through the string cast. A result that is not a string
				// throws InvalidCastException.
				return (string)getProperty;
			}
		}

		public virtual string ObjectName
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)getProperty;
			}
		}

		public virtual long ObjectID
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing to long needs the boxed value to be exactly an Int64. A boxed Int32
				// would throw InvalidCastException rather than widen, and the same rule applies to
				// OwnerID.
				return (long)getProperty;
			}
		}

		public virtual object Application
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Returned raw, without a wrapper, so the caller gets the late-bound object
				// itself. The same holds for Document and the point properties.
				return getProperty;
			}
		}

		public virtual AcadDatabase Database
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Each read builds a new AcadDatabase around the returned object. There is no null
				// check before wrapping.
				return new AcadDatabase(getProperty);
			}
		}

		public virtual bool HasExtensionDictionary
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing to bool needs a boxed Boolean. Any other boxed type throws
				// InvalidCastException.
				return (bool)getProperty;
			}
		}

		public virtual long OwnerID
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (long)getProperty;
			}
		}

		public virtual object Document
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return getProperty;
			}
		}

		public virtual AcadAcCmColor TrueColor
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Each read returns a new AcadAcCmColor wrapper around whatever the object hands
				// back.
				return new AcadAcCmColor(getProperty);
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				// The setter unwraps the supplied wrapper to its handle before the call. Passing
				// null throws NullReferenceException here, before the wrapped object is touched.
				myType.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle});
			}
		}

		public virtual string Layer
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				// Shows the setter pattern used by all settable properties. The value is boxed
				// into a one-element argument array and sent with SetProperty; a null string is
				// passed on as null.
				myType.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual string Linetype
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual double LinetypeScale
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual bool Visible
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual string PlotStyleName
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual ACAD_LWEIGHT Lineweight
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// The result is cast straight to the enum. Which numeric values are valid is
				// decided by the wrapped object, not checked here.
				return (ACAD_LWEIGHT)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual string EntityTransparency
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual AcadHyperlinks Hyperlinks
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// As with Database, each read returns a new wrapper with no null check.
				return new AcadHyperlinks(getProperty);
			}
		}

		public virtual string Material
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual string EntityName
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)getProperty;
			}
		}

		public virtual int EntityType
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxed as int, so the wrapped object must return a boxed Int32. The same holds
				// for FieldLength, TextGenerationFlag and Mode.
				return (int)getProperty;
			}
		}

		public virtual ACAD_COLOR color
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// The lowercase string "color" is the member name sent to the wrapped object.
				// Renaming the C# property must leave this string unchanged.
				return (ACAD_COLOR)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual int FieldLength
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("FieldLength", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// The getter and setter send the same name. A value written and then read back
				// passes through the wrapped object's own rules, not through any check here.
				return (int)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("FieldLength", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual string TagString
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("TagString", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("TagString", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual string PromptString
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("PromptString", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("PromptString", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual string TextString
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("TextString", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("TextString", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual string StyleName
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("StyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("StyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual AcAlignment Alignment
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Alignment", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Alignment, HorizontalAlignment and VerticalAlignment are separate properties on
				// the wrapped object, each forwarded on its own. Setting one here does not touch
				// the others.
				return (AcAlignment)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("Alignment", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual AcHorizontalAlignment HorizontalAlignment
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("HorizontalAlignment", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcHorizontalAlignment)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("HorizontalAlignment", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual AcVerticalAlignment VerticalAlignment
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("VerticalAlignment", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcVerticalAlignment)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("VerticalAlignment", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual double Height
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("Height", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual double Rotation
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Rotation", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("Rotation", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual double ScaleFactor
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual double ObliqueAngle
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("ObliqueAngle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("ObliqueAngle", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual object TextAlignmentPoint
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("TextAlignmentPoint", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Points are handed back as the raw object, with no conversion to a typed array or
				// point class.
				return getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				// The point value goes out exactly as the caller gave it. Its shape must be one
				// the wrapped object accepts.
				myType.InvokeMember("TextAlignmentPoint", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual object InsertionPoint
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("InsertionPoint", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("InsertionPoint", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual object Normal
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Normal", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("Normal", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual int TextGenerationFlag
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("TextGenerationFlag", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// The unboxing cast to int applies here just as it does for EntityType.
				return (int)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("TextGenerationFlag", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual double Thickness
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Thickness", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("Thickness", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual int Mode
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Mode", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (int)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("Mode", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual bool UpsideDown
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("UpsideDown", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("UpsideDown", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual bool Backward
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Backward", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("Backward", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual bool Invisible
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Invisible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("Invisible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual bool Constant
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Constant", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("Constant", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual bool Verify
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Verify", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("Verify", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual bool Preset
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("Preset", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("Preset", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual bool LockPosition
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("LockPosition", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("LockPosition", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual bool MTextAttribute
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("MTextAttribute", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("MTextAttribute", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual string MTextAttributeContent
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("MTextAttributeContent", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("MTextAttributeContent", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual double MTextBoundaryWidth
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("MTextBoundaryWidth", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("MTextBoundaryWidth", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual AcDrawingDirection MTextDrawingDirection
		{
			get
			{
				System.Type myType = m_oThis.GetType();
				object getProperty = myType.InvokeMember("MTextDrawingDirection", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (AcDrawingDirection)getProperty;
			}
			set
			{
				System.Type myType = m_oThis.GetType();
				myType.InvokeMember("MTextDrawingDirection", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[] { value});
			}
		}

		public virtual object MirilixInteropHandle
		{
			get
			{
				// Returns the stored reference itself. This is the value that == compares and that
				// the TrueColor setter reads from its argument.
				return m_oThis;
			}
			set
			{
				// Only this class's field is replaced. The copy passed to the base constructor is
				// not updated here, and there is no null check.
				m_oThis = value;
			}
		}

		public virtual void UpdateMTextAttribute()
		{
			System.Type myType = m_oThis.GetType();
			// Methods with no parameters pass an empty argument array and use InvokeMethod. The
			// same pattern is used by Delete, Erase, Update, Copy and the other no-argument
			// methods.
			object[] oArgs = new object[0];
			myType.InvokeMember("UpdateMTextAttribute", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
		}

		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// The out parameters must be assigned before they can be placed in the argument array.
			// They start as null, so the call receives null placeholders in those slots.
			XDataType = null;
			XDataValue = null;
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[] { AppName,XDataType,XDataValue};
			// One modifier covering three parameters marks positions 1 and 2 as by-reference and
			// leaves AppName at position 0 by value. The count must match the argument array's
			// length.
			System.Reflection.ParameterModifier pm = new System.Reflection.ParameterModifier(3);pm[1] = true;pm[2] = true;System.Reflection.ParameterModifier[] pmArr = { pm};
			// This overload takes the modifiers, so values written to by-ref parameters are copied
			// back into oArgs. The default binder, the current culture and no named parameters are
			// used.
			myType.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs, pmArr, System.Globalization.CultureInfo.CurrentCulture, null);
			// The results are read back from the same array slots that were marked by-ref. Reading
			// the local variables instead would still give the null placeholders.
			XDataType =  (System.Object)oArgs[1];
			XDataValue =  (System.Object)oArgs[2];
		}

		public virtual void SetXData(object XDataType, object XDataValue)
		{
			System.Type myType = m_oThis.GetType();
			// Both arguments are passed by value, exactly as given. Whether the type and value
			// arrays match is left to the wrapped object.
			object[] oArgs = new object[] { XDataType,XDataValue};
			myType.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
		}

		public virtual void Delete()
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[0];
			myType.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
		}

		public virtual AcadDictionary GetExtensionDictionary()
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[0];
			object invRet = myType.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			// Returns a new AcadDictionary around the result, with no null check. This parallels
			// the wrapping done by the Database and Hyperlinks getters.
			return new AcadDictionary(invRet);
		}

		public virtual void Erase()
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[0];
			myType.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
		}

		public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[] { NumberOfObjects,AngleToFill,CenterPoint};
			// The raw result is returned as object; the cast does not change it. The new objects
			// come back unwrapped, the same as from ArrayRectangular, Mirror and Mirror3D.
			object invRet = myType.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			return  (System.Object)invRet;
		}

		public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[] { NumberOfRows,NumberOfColumns,NumberOfLevels,DistBetweenRows,DistBetweenCols,DistBetweenLevels};
			object invRet = myType.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			return  (System.Object)invRet;
		}

		public virtual void Highlight(bool HighlightFlag)
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[] { HighlightFlag};
			// The bool is boxed into the argument array and passed by value.
			myType.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
		}

		public virtual object Copy()
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[0];
			object invRet = myType.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			// The copy comes back as the raw object, not as an AcadAttribute. To use it through
			// this class, pass it to the constructor.
			return  (System.Object)invRet;
		}

		public virtual void Move(object FromPoint, object ToPoint)
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[] { FromPoint,ToPoint};
			myType.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
		}

		public virtual void Rotate(object BasePoint, double RotationAngle)
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[] { BasePoint,RotationAngle};
			myType.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
		}

		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[] { Point1,Point2,RotationAngle};
			myType.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
		}

		public virtual object Mirror(object Point1, object Point2)
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[] { Point1,Point2};
			object invRet = myType.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			return  (System.Object)invRet;
		}

		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[] { Point1,Point2,point3};
			object invRet = myType.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			return  (System.Object)invRet;
		}

		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[] { BasePoint,ScaleFactor};
			// Inside this method, ScaleFactor means the double parameter and not the property of
			// the same name. So the argument array carries the caller's factor, and the property
			// is not read.
			myType.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
		}

		public virtual void TransformBy(object TransformationMatrix)
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[] { TransformationMatrix};
			myType.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
		}

		public virtual void Update()
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[0];
			myType.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
		}

		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			MinPoint = null;
			MaxPoint = null;
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[] { MinPoint,MaxPoint};
			// Here both parameters are outputs, so the two-slot modifier marks positions 0 and 1
			// as by-ref. The two points are then read back from those slots after the call.
			System.Reflection.ParameterModifier pm = new System.Reflection.ParameterModifier(2);pm[0] = true;pm[1] = true;System.Reflection.ParameterModifier[] pmArr = { pm};
			myType.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs, pmArr, System.Globalization.CultureInfo.CurrentCulture, null);
			MinPoint =  (System.Object)oArgs[0];
			MaxPoint =  (System.Object)oArgs[1];
		}

		public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[] { IntersectObject,option};
			// IntersectObject is passed as given. If the caller passes an AcadAttribute wrapper it
			// is not unwrapped, unlike the argument to Equals.
			object invRet = myType.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			return  (System.Object)invRet;
		}

		public virtual string ToString()
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[0];
			// The text comes from the wrapped object's own ToString, cast to string.
			object invRet = myType.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			return (string)invRet;
		}

		public virtual object GetLifetimeService()
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[0];
			object invRet = myType.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			// The lifetime and ObjRef calls are forwarded by name just like the other methods.
			// Their results come from the wrapped object, not from this wrapper.
			return  (System.Object)invRet;
		}

		public virtual object InitializeLifetimeService()
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[0];
			object invRet = myType.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			return  (System.Object)invRet;
		}

		public virtual System.Runtime.Remoting.ObjRef	CreateObjRef(System.Type requestedType)
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[] { requestedType};
			object invRet = myType.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			// The result is cast to ObjRef. Anything that is neither null nor an ObjRef throws
			// InvalidCastException.
			return (System.Runtime.Remoting.ObjRef)invRet;
		}

		public virtual bool Equals(object obj)
		{
			System.Type myType = m_oThis.GetType();
			// An AcadAttribute argument is replaced by its handle, so the wrapped object compares
			// itself with another raw object rather than with a wrapper. Any other argument,
			// including null, is passed unchanged.
			object[] oArgs = new object[] { obj is AcadAttribute ? ((AcadAttribute)obj).MirilixInteropHandle : obj};
			object invRet = myType.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			return (bool)invRet;
		}

		public virtual int	GetHashCode()
		{
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[0];
			object invRet = myType.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			// The hash comes from the wrapped object's GetHashCode, unboxed as int.
			return (int)invRet;
		}

		public virtual System.Type	GetType()
		{
			// Because m_oThis is typed object, this line calls object.GetType and not this method,
			// so there is no recursion. The returned Type is that of the wrapped object, not
			// AcadAttribute.
			System.Type myType = m_oThis.GetType();
			object[] oArgs = new object[0];
			object invRet = myType.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, oArgs);
			return (System.Type)invRet;
		}
	}
}
