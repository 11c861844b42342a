/*
 * Exposes a late-bound preferences object, held as a plain object reference, through typed
 * properties and methods that each forward by name with Type.InvokeMember. The constructor stores
 * the handle in m_oThis and also passes it to InteropMirilixBase. Every getter, setter and method
 * then asks m_oThis for its runtime type on each call, invokes the member of the same name and
 * casts the result. Nothing is cached, so swapping the handle through MirilixInteropHandle
 * redirects all later calls. The equality operators compare wrapped handles rather than wrapper
 * instances, and Application wraps its result in a new AcadApplication.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// COM Wrapper for AcadPreferencesFiles
	/// </summary>
	[System.Runtime.InteropServices.GuidAttribute("1D5A59AE-FF0B-4366-BCB6-06D8465F2D5B")]
	[System.Reflection.DefaultMember("SupportPath")]
	public class AcadPreferencesFiles : InteropMirilixBase , IAcadPreferencesFiles
	{
		#region Private Variables
		/// <summary>
		/// This is the target of every forwarded call. The constructor sets it, and
		/// MirilixInteropHandle reads and writes it directly. Nothing guards against null, so a
		/// null handle makes each forwarder throw NullReferenceException at m_oThis.GetType().
		/// </summary>
		private object m_oThis;
		#endregion

		#region Conversion
		public static explicit operator AcadPreferencesFiles(ObjectWrapper obj)
		{
			// Wraps obj.Value without checking it, so a null ObjectWrapper throws
			// NullReferenceException here. A null Value gives a wrapper whose forwarders all fail
			// later.
			return new AcadPreferencesFiles(obj.Value);
		}
		#endregion

		#region Overloaded Operators
		/// <summary>
		/// Perform a Reference test on the objects to see if they are equal.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool operator==(AcadPreferencesFiles a, AcadPreferencesFiles b)
		{
			// One test catches both the same instance and the case where both sides are null.
			if (object.ReferenceEquals(a, b))
			{
				return true;
			}
			// The casts to object make these null checks compare references instead of calling
			// this operator again, which would recurse without end.
			if (((object)a == null) || ((object)b == null))
			{
				return false;
			}

			// Both handles are typed object, so this == is a reference comparison. Two distinct
			// wrappers built around the same handle h compare equal, so new
			// AcadPreferencesFiles(h) == new AcadPreferencesFiles(h) is true, while two different
			// objects with equal contents compare unequal.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		/// <summary>
		///  Perform a not Reference test on the objects to see if they are equal.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool operator!=(AcadPreferencesFiles a, AcadPreferencesFiles b)
		{
			// Negates ==, so the null and handle rules above hold in reverse; for example, a
			// non-null wrapper and null give true.
			return !(a == b);
		}
		#endregion


		#region Constructors

		/// <summary>
		/// The handle goes to the base and is also kept here. The MirilixInteropHandle setter
		/// replaces only this field.
		/// </summary>
		public AcadPreferencesFiles(object acadObjectHandle):base(acadObjectHandle)
		{
			m_oThis = acadObjectHandle;
		}

		#endregion

		#region COM Interop Forwarders
		/// <summary>
		/// Get-only, and the wrapped object's Application value is fetched again on every read.
		/// </summary>
		public virtual AcadApplication Application
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("Application",
					BindingFlags.GetProperty,null,m_oThis,null);

				// Each read builds a fresh AcadApplication around the returned object, so repeated
				// reads give different wrapper instances. Compare them with ==, which checks
				// handles, rather than with ReferenceEquals.
				return new AcadApplication(oFoo);
			}
		}


		public virtual string SupportPath
		{
			get
			{
				Type classType = m_oThis.GetType();
				// A null args array tells InvokeMember to call the getter with no arguments.
				object oFoo = classType.InvokeMember("SupportPath",
					BindingFlags.GetProperty,null,m_oThis,null);

				// The cast passes a null result through as null, but any non-string result throws
				// InvalidCastException. The same rule holds for every string getter below.
				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                // SetProperty takes the new value as a one-element argument array. With a null
                // binder the default binder matches it, and an exception thrown by the target
                // reaches the caller wrapped in TargetInvocationException.
                classType.InvokeMember("SupportPath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		/// <summary>
		/// Same get/set forwarding as SupportPath. The member is addressed only by its name string,
		/// so a misspelled name compiles and fails only at run time, when InvokeMember cannot find
		/// the member.
		/// </summary>
		public virtual string DriversPath
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("DriversPath",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                // value goes into the argument array as it is, so a null string is forwarded to
                // the wrapped object as a null argument rather than being rejected here.
                classType.InvokeMember("DriversPath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string MenuFile
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("MenuFile",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("MenuFile",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string EnterpriseMenuFile
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("EnterpriseMenuFile",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("EnterpriseMenuFile",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string CustomIconPath
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("CustomIconPath",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("CustomIconPath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string HelpFilePath
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("HelpFilePath",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("HelpFilePath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string DefaultInternetURL
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("DefaultInternetURL",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("DefaultInternetURL",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		/// <summary>
		/// Read-only because no setter is declared, so code that assigns ConfigFile through this
		/// class does not compile.
		/// </summary>
		public virtual string ConfigFile
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("ConfigFile",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
		}


		/// <summary>
		/// Get-only like ConfigFile, and it forwards a plain read of the wrapped member.
		/// </summary>
		public virtual string LicenseServer
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("LicenseServer",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
		}


		public virtual string TextEditor
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("TextEditor",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("TextEditor",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string MainDictionary
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("MainDictionary",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("MainDictionary",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string CustomDictionary
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("CustomDictionary",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("CustomDictionary",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string AltFontFile
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("AltFontFile",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("AltFontFile",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string FontFileMap
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("FontFileMap",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("FontFileMap",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string PrintFile
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("PrintFile",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("PrintFile",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string PrintSpoolExecutable
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("PrintSpoolExecutable",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("PrintSpoolExecutable",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string PostScriptPrologFile
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("PostScriptPrologFile",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("PostScriptPrologFile",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string PrintSpoolerPath
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("PrintSpoolerPath",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("PrintSpoolerPath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string AutoSavePath
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("AutoSavePath",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("AutoSavePath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string TemplateDwgPath
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("TemplateDwgPath",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("TemplateDwgPath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string LogFilePath
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("LogFilePath",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("LogFilePath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });
            }
		}


		public virtual string TempFilePath
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("TempFilePath",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("TempFilePath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string TempXrefPath
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("TempXrefPath",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("TempXrefPath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string TextureMapPath
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("TextureMapPath",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("TextureMapPath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string AltTabletMenuFile
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("AltTabletMenuFile",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("AltTabletMenuFile",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string PrinterConfigPath
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("PrinterConfigPath",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("PrinterConfigPath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });
            }
		}


		public virtual string PrinterDescPath
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("PrinterDescPath",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("PrinterDescPath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });
            }
		}


		public virtual string PrinterStyleSheetPath
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("PrinterStyleSheetPath",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("PrinterStyleSheetPath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string WorkspacePath
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("WorkspacePath",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("WorkspacePath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string ObjectARXPath
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("ObjectARXPath",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("ObjectARXPath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string ColorBookPath
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("ColorBookPath",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("ColorBookPath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string ToolPalettePath
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("ToolPalettePath",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("ToolPalettePath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string QNewTemplateFile
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("QNewTemplateFile",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("QNewTemplateFile",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string PlotLogFilePath
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("PlotLogFilePath",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("PlotLogFilePath",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string PageSetupOverridesTemplateFile
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("PageSetupOverridesTemplateFile",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("PageSetupOverridesTemplateFile",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		public virtual string ActiveInvProject
		{
			get
			{
				Type classType = m_oThis.GetType();
				object oFoo = classType.InvokeMember("ActiveInvProject",
					BindingFlags.GetProperty,null,m_oThis,null);

				return (string)oFoo;
			}
            set
            {
                Type classType = m_oThis.GetType();
                classType.InvokeMember("ActiveInvProject",
                    BindingFlags.SetProperty, null, m_oThis, new Object[] { value });

            }
		}


		/// <summary>
		/// The arguments are passed by position in the order ProjectName, ProjectFilePath, and any
		/// value the wrapped method returns is discarded.
		/// </summary>
		public virtual void SetProjectFilePath(string ProjectName, string ProjectFilePath)
		{
			Type classType = m_oThis.GetType();
			classType.InvokeMember("SetProjectFilePath",
				BindingFlags.InvokeMethod,null,m_oThis,new object[] {ProjectName, ProjectFilePath});
		}


		public virtual string GetProjectFilePath(string ProjectName)
		{
			Type classType = m_oThis.GetType();
			// The single ProjectName argument is forwarded as the only element of the argument
			// array.
			object oFoo = classType.InvokeMember("GetProjectFilePath",
				BindingFlags.InvokeMethod,null,m_oThis,new object[] {ProjectName});

			// The same cast rule as the string getters applies: null passes through and a
			// non-string result throws InvalidCastException.
			return (string)oFoo;
		}


		/// <summary>
		/// Exposes the raw wrapped object; operator== and Equals both read it from the other
		/// wrapper so they compare underlying objects.
		/// </summary>
		public virtual object MirilixInteropHandle
		{
			get
			{
				 return m_oThis;  
			}
			set
			{
				// The new handle takes effect on the next forwarded call, because every forwarder
				// reads m_oThis again instead of keeping an earlier type or target.
				m_oThis = value;
			}
		}


		/// <summary>
		/// Declared virtual without override, so it hides the inherited ToString instead of
		/// overriding it. A call through a reference typed as this class reaches the wrapped
		/// object's ToString, but string formatting or a call through an object-typed reference
		/// uses the inherited one.
		/// </summary>
		public virtual string ToString()
		{
			Type classType = m_oThis.GetType();
			// An empty argument array, like a null one, means the member is called with no
			// arguments.
			object oFoo = classType.InvokeMember("ToString",
				BindingFlags.InvokeMethod,null,m_oThis,new object[] {});

			return (string)oFoo;
		}


		/// <summary>
		/// Forwarded by name to the wrapped object's member of this name, and the result is
		/// returned as a plain object without a cast.
		/// </summary>
		public virtual object GetLifetimeService()
		{
			Type classType = m_oThis.GetType();
			object oFoo = classType.InvokeMember("GetLifetimeService",
				BindingFlags.InvokeMethod,null,m_oThis,new object[] {});

			return oFoo;
		}


		/// <summary>
		/// Works like GetLifetimeService: the wrapped object's result comes back uncast, and an
		/// exception thrown inside it arrives wrapped in TargetInvocationException.
		/// </summary>
		public virtual object InitializeLifetimeService()
		{
			Type classType = m_oThis.GetType();
			object oFoo = classType.InvokeMember("InitializeLifetimeService",
				BindingFlags.InvokeMethod,null,m_oThis,new object[] {});

			return oFoo;
		}


		/// <summary>
		/// requestedType is forwarded as the only argument. The cast gives null for a null result
		/// and throws InvalidCastException for any other non-ObjRef result.
		/// </summary>
		public virtual ObjRef CreateObjRef(Type requestedType)
		{
			Type classType = m_oThis.GetType();
			object oFoo = classType.InvokeMember("CreateObjRef",
				BindingFlags.InvokeMethod,null,m_oThis,new object[] {requestedType});

			return (ObjRef)oFoo;
		}


		/// <summary>
		/// obj is compared against the wrapped object, another wrapper replaced by the handle it
		/// holds. The result is unboxed to bool, and any other return type throws
		/// InvalidCastException.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			// Like ToString, this hides rather than overrides the inherited Equals. Collections,
			// default equality comparers and object.Equals(a, b) therefore do not route through
			// this forwarder.
			Type classType = m_oThis.GetType();
			object oFoo = classType.InvokeMember("Equals",
				BindingFlags.InvokeMethod,null,m_oThis,new object[] {obj is AcadPreferencesFiles ? ((AcadPreferencesFiles)obj).MirilixInteropHandle : obj});

			return (bool)oFoo;
		}


		/// <summary>
		/// Hides the inherited GetHashCode the same way, so hash-based collections use the
		/// inherited hash rather than the wrapped object's one.
		/// </summary>
		public virtual int GetHashCode()
		{
			Type classType = m_oThis.GetType();
			object oFoo = classType.InvokeMember("GetHashCode",
				BindingFlags.InvokeMethod,null,m_oThis,new object[] {});

			// The boxed result is unboxed to int, and any other return type throws
			// InvalidCastException.
			return (int)oFoo;
		}


		public virtual Type GetType()
		{
			// m_oThis is typed object, so this call binds to object.GetType and does not recurse
			// into the method being defined here.
			Type classType = m_oThis.GetType();
			object oFoo = classType.InvokeMember("GetType",
				BindingFlags.InvokeMethod,null,m_oThis,new object[] {});

			// Returns whatever the wrapped object's GetType yields, cast to Type, rather than this
			// wrapper's own type.
			return (Type)oFoo;
		}


		#endregion
	}

}
