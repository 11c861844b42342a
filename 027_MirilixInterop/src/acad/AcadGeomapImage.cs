/*
 * Wraps a late-bound geomap image object so callers get typed properties and methods instead of
 * reflection calls. Apart from MirilixInteropHandle, every property and method follows one
 * pattern. It takes the runtime type of the wrapped object, calls InvokeMember with the member's
 * name and GetProperty, SetProperty or InvokeMethod, and then casts or wraps the boxed result.
 * Results that are library objects, such as the database, true color, hyperlinks and extension
 * dictionary, come back inside a fresh wrapper built from the returned handle; points, arrays and
 * other values come back as raw objects. Out parameters use a ParameterModifier so the binder
 * writes values back into the argument array. Equality compares the wrapped handles, and several
 * System.Object members are hidden here and forwarded to the wrapped object.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Microsoft.Win32;
namespace Mirilix.Interop.acad
{
	/// <summary>
	/// The fixed Guid attribute gives the class a stable identity when it is exposed to COM.
	/// </summary>
	[System.Runtime.InteropServices.Guid("58B9CE99-3C5A-4E27-A774-5446E5C58D04")]
	public class AcadGeomapImage : global::Mirilix.Interop.acad.InteropMirilixBase, global::Mirilix.Interop.acad.IAcadGeomapImage, global::Mirilix.Interop.acad.IAcadRasterImage, global::Mirilix.Interop.acad.IAcadEntity, global::Mirilix.Interop.acad.IAcadObject
	{
		/// <summary>
		/// The wrapped automation object. Every member resolves its target by name through this
		/// field on each call and nothing is cached, so replacing it through MirilixInteropHandle
		/// redirects all later calls at once.
		/// </summary>
		private object m_oThis;
		/// <summary>
		/// Builds a new wrapper around obj.Value on each conversion and caches nothing, so two
		/// conversions of the same value give two distinct wrappers. Those wrappers still compare
		/// equal with == as long as they hold the same handle reference.
		/// </summary>
		public static explicit operator Mirilix.Interop.acad.AcadGeomapImage(Mirilix.Interop.acad.ObjectWrapper obj)
		{
			return new global::Mirilix.Interop.acad.AcadGeomapImage(obj.Value);
		}
		
		/// <summary>
		/// Reference equality is checked first, so two nulls compare equal and a wrapper always
		/// equals itself. Otherwise two wrappers are equal only when MirilixInteropHandle returns
		/// the same object reference. Because the handle is typed object, the == below is a
		/// reference comparison, not a value comparison.
		/// </summary>
		public static bool operator == (Mirilix.Interop.acad.AcadGeomapImage a, Mirilix.Interop.acad.AcadGeomapImage b)
		{
			if (object.ReferenceEquals(a, b))
				return true;
			// Casting to object makes these null tests compare references directly, so they do not
			// call back into this operator and recurse.
			if ((object)a == null || (object)b == null)
				return false;
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}
		
		public static bool operator != (global::Mirilix.Interop.acad.AcadGeomapImage a, global::Mirilix.Interop.acad.AcadGeomapImage b)
		{
			// Defined as the negation of ==, so the two operators cannot disagree, including in
			// the null cases.
			return !(a == b);
		}
		
		/// <summary>
		/// The same handle goes to the base class and to m_oThis. m_oThis is assigned only after
		/// the base constructor returns.
		/// </summary>
		public AcadGeomapImage(object acadObjectHandle) : base(acadObjectHandle)
		{
			m_oThis = acadObjectHandle;
		}
		
		public virtual string Handle
		{
			get
			{
				// m_oThis.GetType() resolves to System.Object.GetType on the wrapped object, not
				// to the GetType declared at the end of this class, so the lookup uses the wrapped
				// object's real runtime type. The type is fetched again on every access and is
				// never stored.
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// A null result passes through as a null string. A non-string result throws
				// InvalidCastException here.
				return (string)retVal;
			}
		}
		
		public virtual string ObjectName
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
		}
		
		public virtual long ObjectID
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Unboxing needs exactly a boxed long. A boxed int, for example, would throw
				// InvalidCastException rather than widen.
				return (long)retVal;
			}
		}
		
		public virtual object Application
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// The application object is handed back unwrapped, so callers must bind to it
				// themselves.
				return retVal;
			}
		}
		
		public virtual global::Mirilix.Interop.acad.AcadDatabase Database
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Each read builds a new AcadDatabase around whatever handle came back. Two reads
				// therefore never give the same wrapper instance, and a null handle still gets a
				// wrapper.
				global::Mirilix.Interop.acad.AcadDatabase temp = new global::Mirilix.Interop.acad.AcadDatabase(retVal);
				return temp;
			}
		}
		
		public virtual bool HasExtensionDictionary
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// The result must be a boxed bool. This is only a query; it does not create a
				// dictionary.
				return (bool)retVal;
			}
		}
		
		public virtual long OwnerID
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (long)retVal;
			}
		}
		
		public virtual object Document
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Like Application, the document comes back as the raw object with no wrapper.
				return retVal;
			}
		}
		
		public virtual global::Mirilix.Interop.acad.AcadAcCmColor TrueColor
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// A fresh AcadAcCmColor wrapper is built on every read. Changes made through it
				// act on the returned handle, not on a copy held here.
				global::Mirilix.Interop.acad.AcadAcCmColor temp = new global::Mirilix.Interop.acad.AcadAcCmColor(retVal);
				return temp;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// The setter passes the wrapped handle, not the wrapper itself, so the target
				// receives its own kind of object. A null value throws NullReferenceException
				// before the call is made.
				type.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value.MirilixInteropHandle});
			}
		}
		
		public virtual string Layer
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// The string goes across unchanged; any check of the layer name happens on the
				// wrapped object's side.
				type.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual string Linetype
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual double LinetypeScale
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// The double is boxed into the argument array and passed as is.
				type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual bool Visible
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual string PlotStyleName
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual Mirilix.Interop.acad.ACAD_LWEIGHT Lineweight
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// The boxed result is converted to ACAD_LWEIGHT by an unboxing cast. It must be a
				// boxed ACAD_LWEIGHT or a boxed value of the enum's underlying type.
				return (global::Mirilix.Interop.acad.ACAD_LWEIGHT)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// The enum value is boxed with its enum type and passed without being converted to
				// a number.
				type.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual string EntityTransparency
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual global::Mirilix.Interop.acad.AcadHyperlinks Hyperlinks
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// The hyperlinks collection comes back in a new AcadHyperlinks wrapper on each
				// read.
				global::Mirilix.Interop.acad.AcadHyperlinks temp = new global::Mirilix.Interop.acad.AcadHyperlinks(retVal);
				return temp;
			}
		}
		
		public virtual string Material
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual string EntityName
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
		}
		
		public virtual int EntityType
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// The value must be a boxed int. Other integral boxes, such as short, throw
				// InvalidCastException.
				return (int)retVal;
			}
		}
		
		public virtual Mirilix.Interop.acad.ACAD_COLOR color
		{
			get
			{
				System.Type type = m_oThis.GetType();
				// The member name is passed to InvokeMember exactly as written, in lowercase.
				object retVal = type.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (global::Mirilix.Interop.acad.ACAD_COLOR)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// The boxed ACAD_COLOR is passed as the single argument.
				type.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual int Brightness
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("Brightness", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (int)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// No range check happens here; whatever int is given is forwarded.
				type.InvokeMember("Brightness", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual int Contrast
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("Contrast", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (int)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Contrast", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual int Fade
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("Fade", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (int)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Fade", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual object Origin
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("Origin", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// The origin comes back as a raw object. Its shape, for example a coordinate
				// array, is decided by the wrapped object.
				return retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// The setter forwards the caller's object unchanged and does no conversion.
				type.InvokeMember("Origin", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual double Rotation
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("Rotation", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Rotation", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual double ImageWidth
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("ImageWidth", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// Forwards the width unchanged. Any link between ImageWidth and ImageHeight is
				// kept on the wrapped object's side, not here.
				type.InvokeMember("ImageWidth", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual double ImageHeight
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("ImageHeight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("ImageHeight", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual string Name
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual string ImageFile
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("ImageFile", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (string)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// Only the path string is sent; nothing here checks that the file exists.
				type.InvokeMember("ImageFile", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual bool ImageVisibility
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("ImageVisibility", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("ImageVisibility", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual bool ClippingEnabled
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("ClippingEnabled", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("ClippingEnabled", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual bool transparency
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("transparency", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// The lowercase name is passed verbatim, separate from the string property
				// EntityTransparency.
				type.InvokeMember("transparency", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual double Height
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// Height has only a getter, so it can only be read through this wrapper.
				return (double)retVal;
			}
		}
		
		public virtual double Width
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("Width", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
		}
		
		public virtual bool ShowRotation
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("ShowRotation", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (bool)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("ShowRotation", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual double ScaleFactor
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// The factor is forwarded as a boxed double without validation.
				type.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual int GeoImageBrightness
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("GeoImageBrightness", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (int)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("GeoImageBrightness", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual int GeoImageContrast
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("GeoImageContrast", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (int)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("GeoImageContrast", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual int GeoImageFade
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("GeoImageFade", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (int)retVal;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("GeoImageFade", System.Reflection.BindingFlags.SetProperty, null, m_oThis, new object[]{value});
			}
		}
		
		public virtual object GeoImagePosition
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("GeoImagePosition", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// GeoImagePosition has no setter and returns the raw object unwrapped.
				return retVal;
			}
		}
		
		public virtual double GeoImageWidth
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("GeoImageWidth", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				// GeoImageWidth and GeoImageHeight are read-only, unlike ImageWidth and
				// ImageHeight above.
				return (double)retVal;
			}
		}
		
		public virtual double GeoImageHeight
		{
			get
			{
				System.Type type = m_oThis.GetType();
				object retVal = type.InvokeMember("GeoImageHeight", System.Reflection.BindingFlags.GetProperty, null, m_oThis, null);
				return (double)retVal;
			}
		}
		
		public virtual object MirilixInteropHandle
		{
			get
			{
				// Returns the same reference that == compares, so it also gives the identity of
				// the wrapper.
				return m_oThis;
			}
			set
			{
				// Assigning null here makes every later forwarded member throw
				// NullReferenceException at m_oThis.GetType().
				m_oThis = value;
			}
		}
		
		public virtual void ClipBoundary(object boundry)
		{
			System.Type type = m_oThis.GetType();
			// The boundary object goes as the only argument without any conversion.
			object[] p = new object[]{boundry};
			type.InvokeMember("ClipBoundary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// The out parameters must be set before use, and their nulls also seed the argument
			// array below.
			XDataType = null;
			XDataValue = null;
			System.Type type = m_oThis.GetType();
			// Slot 0 carries AppName by value, and slots 1 and 2 are placeholders the target
			// fills.
			object[] p = new object[]{AppName, XDataType, XDataValue};
			// The modifier marks slots 1 and 2 as by-reference, so the binder copies the values
			// the target wrote back into p.
			System.Reflection.ParameterModifier pm = new System.Reflection.ParameterModifier(3);
			pm[1] = true;
			pm[2] = true;
			System.Reflection.ParameterModifier[] pms = new System.Reflection.ParameterModifier[]{pm};
			type.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p, pms, System.Globalization.CultureInfo.CurrentCulture, null);
			// After the call, p[1] and p[2] hold whatever the target wrote. If nothing was written
			// they are still null.
			XDataType = p[1];
			XDataValue = p[2];
		}
		
		public virtual void SetXData(object XDataType, object XDataValue)
		{
			System.Type type = m_oThis.GetType();
			// Unlike GetXData, both values are sent in and nothing is read back, so no
			// ParameterModifier is needed.
			object[] p = new object[]{XDataType, XDataValue};
			type.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		public virtual void Delete()
		{
			System.Type type = m_oThis.GetType();
			// An empty argument array tells the binder to pick the parameterless overload.
			object[] p = new object[]{};
			type.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		public virtual global::Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary()
		{
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{};
			object retVal = type.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
			// The result is wrapped in a new AcadDictionary. If the call returned null, that
			// wrapper holds null and its members would throw.
			global::Mirilix.Interop.acad.AcadDictionary temp = new global::Mirilix.Interop.acad.AcadDictionary(retVal);
			return temp;
		}
		
		public virtual void Erase()
		{
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{};
			type.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
		{
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{NumberOfObjects, AngleToFill, CenterPoint};
			// Arguments are boxed in the order number, angle, center, and that order must match
			// the target signature because binding is by position. The resulting copies come back
			// as a raw object.
			object retVal = type.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
			return retVal;
		}
		
		public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			System.Type type = m_oThis.GetType();
			// Rows, columns and levels come first, then the three spacings in the same order.
			// Swapping any two silently changes the layout, since the binder only matches by
			// position and type.
			object[] p = new object[]{NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels};
			object retVal = type.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
			return retVal;
		}
		
		public virtual void Highlight(bool HighlightFlag)
		{
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{HighlightFlag};
			// The flag is boxed and passed as the only argument.
			type.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		public virtual object Copy()
		{
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{};
			// The copy is returned raw, not wrapped in an AcadGeomapImage. To use it through this
			// class, construct a new wrapper from it.
			object retVal = type.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
			return retVal;
		}
		
		public virtual void Move(object FromPoint, object ToPoint)
		{
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{FromPoint, ToPoint};
			// FromPoint and ToPoint are passed in that order and without conversion.
			type.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		public virtual void Rotate(object BasePoint, double RotationAngle)
		{
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{BasePoint, RotationAngle};
			type.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{Point1, Point2, RotationAngle};
			// The two points define the axis and the angle follows them; all three are positional.
			type.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		public virtual object Mirror(object Point1, object Point2)
		{
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{Point1, Point2};
			// The mirrored object is returned raw, like Copy.
			object retVal = type.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
			return retVal;
		}
		
		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{Point1, Point2, point3};
			object retVal = type.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
			return retVal;
		}
		
		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{
			System.Type type = m_oThis.GetType();
			// Inside this method, ScaleFactor names the double parameter, which hides the
			// ScaleFactor property. The property is neither read nor changed here.
			object[] p = new object[]{BasePoint, ScaleFactor};
			type.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		public virtual void TransformBy(object TransformationMatrix)
		{
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{TransformationMatrix};
			// The matrix object is forwarded as given; its layout is up to the caller and the
			// target.
			type.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		public virtual void Update()
		{
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{};
			// Update takes no arguments, so the binder gets an empty array.
			type.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
		}
		
		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			// Both out parameters start as null so the argument array has placeholders to fill.
			MinPoint = null;
			MaxPoint = null;
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{MinPoint, MaxPoint};
			// A modifier of size 2 marks both slots as by-reference, so the binder writes the two
			// corner points back into p.
			System.Reflection.ParameterModifier pm = new System.Reflection.ParameterModifier(2);
			pm[0] = true;
			pm[1] = true;
			System.Reflection.ParameterModifier[] pms = new System.Reflection.ParameterModifier[]{pm};
			type.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p, pms, System.Globalization.CultureInfo.CurrentCulture, null);
			// p[0] is the minimum and p[1] the maximum, matching the order in the argument array.
			MinPoint = p[0];
			MaxPoint = p[1];
		}
		
		public virtual object IntersectWith(object IntersectObject, global::Mirilix.Interop.acad.AcExtendOption option)
		{
			System.Type type = m_oThis.GetType();
			// The AcExtendOption value is boxed with its enum type, and IntersectObject is passed
			// as given.
			object[] p = new object[]{IntersectObject, option};
			object retVal = type.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
			return retVal;
		}
		
		/// <summary>
		/// Declared virtual without override, this hides System.Object.ToString. Calls through an
		/// object-typed reference, including string formatting, use the inherited method instead of
		/// this one.
		/// </summary>
		public virtual string ToString()
		{
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{};
			object retVal = type.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
			return (string)retVal;
		}
		
		public virtual object GetLifetimeService()
		{
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{};
			// Forwarded by name like the other members, and the result is returned unchanged.
			object retVal = type.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
			return retVal;
		}
		
		public virtual object InitializeLifetimeService()
		{
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{};
			object retVal = type.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
			return retVal;
		}
		
		public virtual global::System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{requestedType};
			object retVal = type.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
			// The result is cast to ObjRef, so a null result stays null and any other type throws
			// InvalidCastException.
			return (System.Runtime.Remoting.ObjRef)retVal;
		}
		
		/// <summary>
		/// Another wrapper is replaced by the handle it holds before obj is forwarded. This method
		/// hides rather than overrides System.Object.Equals, so calls through an object-typed
		/// reference do not reach it.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			System.Type type = m_oThis.GetType();
			// For any other argument, obj goes across as it is, so comparisons with unrelated
			// objects are left to the target.
			object[] p = new object[]{obj is AcadGeomapImage ? ((AcadGeomapImage)obj).MirilixInteropHandle : obj};
			object retVal = type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
			return (bool)retVal;
		}
		
		/// <summary>
		/// This hides System.Object.GetHashCode, so hash-based collections that call through an
		/// object reference use the inherited hash. The == operator above does not use either hash.
		/// </summary>
		public virtual int GetHashCode()
		{
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{};
			object retVal = type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
			return (int)retVal;
		}
		
		/// <summary>
		/// The new modifier hides System.Object.GetType. This method returns what the wrapped
		/// object's GetType call returns, while a call through an object reference still returns
		/// AcadGeomapImage.
		/// </summary>
		public virtual new System.Type GetType()
		{
			System.Type type = m_oThis.GetType();
			object[] p = new object[]{};
			object retVal = type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, p);
			return (System.Type)retVal;
		}
	}
}
