/*
 * Wraps a late-bound block-insert object held in m_oThis and exposes its properties and methods as
 * typed C# members. Each forwarding member gets the runtime type of the held object, calls
 * Type.InvokeMember by name with GetProperty, SetProperty or InvokeMethod, and then either casts
 * the result, wraps it in a new AcadDatabase, AcadAcCmColor, AcadHyperlinks or AcadDictionary, or
 * returns it as is. The handle comes from the constructor, which the explicit conversion from
 * ObjectWrapper also uses, and it must be non-null before any forwarding member is called. The
 * Modified event is routed through an event provider that is created on first use. The equality
 * operators compare the held handles by reference, while Equals and GetHashCode ask the held
 * object itself.
 */
namespace Mirilix.Interop.acad
{
	using Mirilix;

	
	[System.Runtime.InteropServices.ComSourceInterfaces(typeof(Mirilix.Interop.acad.IAcadObjectEvents))]
	[System.Runtime.InteropServices.GuidAttribute("1F50A6D7-176E-4D22-8E22-A29B4D7CE3E9")]
	public class AcadMInsertBlock : Mirilix.Interop.acad.InteropMirilixBase, Mirilix.Interop.acad.IAcadMInsertBlock, Mirilix.Interop.acad.IAcadBlockReference, Mirilix.Interop.acad.IAcadEntity, Mirilix.Interop.acad.IAcadObject, Mirilix.Interop.acad.IAcadObjectEvents_Event
	{
		/// <summary>
		/// The target that every forwarding member calls into. The constructor sets it and the
		/// MirilixInteropHandle setter replaces it. Each forwarding member starts with
		/// m_oThis.GetType(), so a null here throws NullReferenceException before any call is made.
		/// </summary>
		private object m_oThis;
		/// <summary>
		/// Stays null until EventProvider is first read, and is then reused for every later
		/// subscription.
		/// </summary>
		private Mirilix.Interop.acad.IAcadObjectEvents_EventProvider m_oEventProvider;
	
		/// <summary>
		/// Exposes the held object so code can unwrap this wrapper, as the TrueColor setter, Equals
		/// and the == operator do with their arguments. The setter assigns only m_oThis, so all
		/// later forwarded calls go to the new object.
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
		/// InvokeMember with GetProperty and no arguments fetches the value by name at call time.
		/// When the held object is a COM object, its runtime type is the generic COM wrapper and
		/// the name is resolved through IDispatch, so a wrong name fails only when the property is
		/// read.
		/// </summary>
		public virtual string Handle
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("Handle", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				// The cast gives null when the target returns null. It throws InvalidCastException
				// when anything other than a string comes back.
				return (string)oRet;
			}
		}
			
		public virtual string ObjectName
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("ObjectName", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (string)oRet;
			}
		}
			
		public virtual long ObjectID
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("ObjectID", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				// The (long) cast unboxes, so the value must be boxed exactly as a 64-bit integer.
				// A boxed Int32 makes it throw InvalidCastException even when the number would
				// fit.
				return (long)oRet;
			}
		}
			
		/// <summary>
		/// The result is returned raw, with no wrapper type, so the caller gets whatever object the
		/// target hands back. Document below works the same way.
		/// </summary>
		public virtual object Application
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("Application", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return oRet;
			}
		}
			
		public virtual Mirilix.Interop.acad.AcadDatabase Database
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("Database", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				// Each read builds a new AcadDatabase around the returned object, so two reads
				// give two distinct wrapper instances.
				return new Mirilix.Interop.acad.AcadDatabase(oRet);
			}
		}
			
		public virtual bool HasExtensionDictionary
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("HasExtensionDictionary", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				// The cast requires a boxed Boolean; any other boxed type throws
				// InvalidCastException.
				return (bool)oRet;
			}
		}
			
		public virtual long OwnerID
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("OwnerID", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (long)oRet;
			}
		}
			
		public virtual object Document
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("Document", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return oRet;
			}
		}
			
		public virtual Mirilix.Interop.acad.AcadAcCmColor TrueColor
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("TrueColor", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				// Like Database, each read creates a fresh AcadAcCmColor wrapper.
				return new Mirilix.Interop.acad.AcadAcCmColor(oRet);
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				// The wrapper is unwrapped to its MirilixInteropHandle, so the target receives the
				// held color object rather than the managed wrapper. A null value throws
				// NullReferenceException at this dereference.
				tThis.InvokeMember("TrueColor", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value.MirilixInteropHandle});
			}
		}
			
		public virtual string Layer
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("Layer", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (string)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				// Setters pass the value unchanged as a one-element argument array. This wrapper
				// does no checking of its own, so any rejection comes from the target as an
				// exception.
				tThis.InvokeMember("Layer", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual string Linetype
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("Linetype", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (string)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("Linetype", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual double LinetypeScale
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("LinetypeScale", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (double)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("LinetypeScale", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual bool Visible
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("Visible", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (bool)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("Visible", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual string PlotStyleName
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("PlotStyleName", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (string)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("PlotStyleName", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual Mirilix.Interop.acad.ACAD_LWEIGHT Lineweight
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("Lineweight", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				// The boxed result is cast straight to the enum, and the setter below passes the
				// enum value boxed as it is.
				return (Mirilix.Interop.acad.ACAD_LWEIGHT)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("Lineweight", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual string EntityTransparency
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("EntityTransparency", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (string)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("EntityTransparency", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual Mirilix.Interop.acad.AcadHyperlinks Hyperlinks
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("Hyperlinks", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				// Each read wraps the result in a new AcadHyperlinks instance.
				return new Mirilix.Interop.acad.AcadHyperlinks(oRet);
			}
		}
			
		public virtual string Material
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("Material", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (string)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("Material", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual string EntityName
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("EntityName", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (string)oRet;
			}
		}
			
		public virtual int EntityType
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("EntityType", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				// The System.Int32 cast needs a boxed 32-bit integer; the same rule holds for
				// Columns and Rows.
				return (System.Int32)oRet;
			}
		}
			
		public virtual Mirilix.Interop.acad.ACAD_COLOR color
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				// The member name is sent exactly as written here, in lower case.
				object oRet = tThis.InvokeMember("color", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (Mirilix.Interop.acad.ACAD_COLOR)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("color", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual object InsertionPoint
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("InsertionPoint", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				// Points travel as object in both directions, with no conversion or checking in
				// this wrapper.
				return oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("InsertionPoint", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual string Name
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("Name", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (string)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("Name", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual object Normal
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("Normal", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("Normal", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual double Rotation
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("Rotation", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (double)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("Rotation", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual double XScaleFactor
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("XScaleFactor", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				// Scale factors are unboxed as double, so the target must return a boxed Double.
				// The setter forwards the double as is.
				return (double)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("XScaleFactor", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual double YScaleFactor
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("YScaleFactor", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (double)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("YScaleFactor", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual double ZScaleFactor
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("ZScaleFactor", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (double)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("ZScaleFactor", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual bool HasAttributes
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("HasAttributes", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (bool)oRet;
			}
		}
			
		public virtual string EffectiveName
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("EffectiveName", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (string)oRet;
			}
		}
			
		public virtual bool IsDynamicBlock
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("IsDynamicBlock", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (bool)oRet;
			}
		}
			
		public virtual double XEffectiveScaleFactor
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("XEffectiveScaleFactor", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				// The effective scale factors follow the same get and set pattern as the plain
				// XScaleFactor, YScaleFactor and ZScaleFactor properties.
				return (double)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("XEffectiveScaleFactor", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual double YEffectiveScaleFactor
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("YEffectiveScaleFactor", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (double)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("YEffectiveScaleFactor", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual double ZEffectiveScaleFactor
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("ZEffectiveScaleFactor", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (double)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("ZEffectiveScaleFactor", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual string InsUnits
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("InsUnits", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				// InsUnits and InsUnitsFactor are read-only here, so neither has a setter to
				// forward.
				return (string)oRet;
			}
		}
			
		public virtual double InsUnitsFactor
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("InsUnitsFactor", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (double)oRet;
			}
		}
			
		public virtual int Columns
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("Columns", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (System.Int32)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				// The int is boxed and passed as the only SetProperty argument; Rows below works
				// the same way.
				tThis.InvokeMember("Columns", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual double ColumnSpacing
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("ColumnSpacing", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (double)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("ColumnSpacing", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual int Rows
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("Rows", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (System.Int32)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("Rows", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual double RowSpacing
		{
			get
			{
				System.Type tThis = m_oThis.GetType();

				object oRet = tThis.InvokeMember("RowSpacing", 
					System.Reflection.BindingFlags.GetProperty, null, 
					m_oThis, null);
				return (double)oRet;
			}
			set
			{
				System.Type tThis = m_oThis.GetType();

				tThis.InvokeMember("RowSpacing", 
					System.Reflection.BindingFlags.SetProperty, null, 
					m_oThis, new object[] {value});
			}
		}
			
		public virtual object Explode()
		{
			System.Type tThis = m_oThis.GetType();

			// InvokeMethod with an empty argument array calls the method with no parameters. The
			// result goes back unwrapped.
			object oRet = tThis.InvokeMember("Explode", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {});
			return oRet;
		}
			
		public virtual object GetAttributes()
		{
			System.Type tThis = m_oThis.GetType();

			object oRet = tThis.InvokeMember("GetAttributes", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {});
			// The result is returned as a raw object, as with GetConstantAttributes and
			// GetDynamicBlockProperties.
			return oRet;
		}
			
		public virtual object GetConstantAttributes()
		{
			System.Type tThis = m_oThis.GetType();

			object oRet = tThis.InvokeMember("GetConstantAttributes", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {});
			return oRet;
		}
			
		public virtual object GetDynamicBlockProperties()
		{
			System.Type tThis = m_oThis.GetType();

			object oRet = tThis.InvokeMember("GetDynamicBlockProperties", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {});
			return oRet;
		}
			
		public virtual void ResetBlock()
		{
			System.Type tThis = m_oThis.GetType();

			tThis.InvokeMember("ResetBlock", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {});
		}
			
		public virtual void ConvertToAnonymousBlock()
		{
			System.Type tThis = m_oThis.GetType();

			tThis.InvokeMember("ConvertToAnonymousBlock", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {});
		}
			
		public virtual void ConvertToStaticBlock(string newBlockName)
		{
			System.Type tThis = m_oThis.GetType();

			// The name is the only argument and is forwarded even when it is null.
			tThis.InvokeMember("ConvertToStaticBlock", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {newBlockName});
		}
			
		public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
		{
			// Out parameters must be assigned before they can be placed in oParams, so both start
			// as null.
			XDataType = null;
			XDataValue = null;

			System.Type tThis = m_oThis.GetType();

			// The array order is the target's parameter order: AppName at index 0, the type output
			// at 1 and the value output at 2.
			object[] oParams = new object[] { AppName, XDataType, XDataValue };

			System.Reflection.ParameterModifier[] oMods;
			// The three-slot modifier marks indexes 1 and 2 as by-reference. Index 0 stays false,
			// so AppName is passed by value.
			System.Reflection.ParameterModifier oMod = new System.Reflection.ParameterModifier(3);

			oMod[1] = true;
			oMod[2] = true;

			oMods = new System.Reflection.ParameterModifier[1];
			oMods[0] = oMod;

			// This InvokeMember overload takes the modifier array and a culture. The trailing null
			// means no named parameters are used.
			tThis.InvokeMember("GetXData", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, oParams, oMods, System.Globalization.CultureInfo.CurrentCulture, null);

			// InvokeMember writes by-reference results back into oParams, so the outputs are read
			// from the array after the call and not from the locals.
			XDataType = oParams[1];
			XDataValue = oParams[2];
		}
			
		public virtual void SetXData(object XDataType, object XDataValue)
		{
			System.Type tThis = m_oThis.GetType();

			// Both arguments are forwarded positionally with no unwrapping, so callers pass raw
			// objects.
			tThis.InvokeMember("SetXData", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {XDataType, XDataValue});
		}
			
		public virtual void Delete()
		{
			System.Type tThis = m_oThis.GetType();

			// The wrapper keeps m_oThis after Delete, as it does after Erase, so later calls still
			// go to the same target.
			tThis.InvokeMember("Delete", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {});
		}
			
		public virtual Mirilix.Interop.acad.AcadDictionary GetExtensionDictionary()
		{
			System.Type tThis = m_oThis.GetType();

			object oRet = tThis.InvokeMember("GetExtensionDictionary", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {});
			// A new AcadDictionary is built around the returned object on each call.
			return new Mirilix.Interop.acad.AcadDictionary(oRet);
		}
			
		public virtual void Erase()
		{
			System.Type tThis = m_oThis.GetType();

			tThis.InvokeMember("Erase", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {});
		}
			
		public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
		{
			System.Type tThis = m_oThis.GetType();

			object oRet = tThis.InvokeMember("ArrayPolar", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {NumberOfObjects, AngleToFill, CenterPoint});
			return oRet;
		}
			
		public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			System.Type tThis = m_oThis.GetType();

			object oRet = tThis.InvokeMember("ArrayRectangular", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {NumberOfRows, NumberOfColumns, NumberOfLevels, DistBetweenRows, DistBetweenCols, DistBetweenLevels});
			return oRet;
		}
			
		public virtual void Highlight(bool HighlightFlag)
		{
			System.Type tThis = m_oThis.GetType();

			tThis.InvokeMember("Highlight", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {HighlightFlag});
		}
			
		public virtual object Copy()
		{
			System.Type tThis = m_oThis.GetType();

			object oRet = tThis.InvokeMember("Copy", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {});
			// Copy returns the target's result raw, not as a new AcadMInsertBlock.
			return oRet;
		}
			
		public virtual void Move(object FromPoint, object ToPoint)
		{
			System.Type tThis = m_oThis.GetType();

			tThis.InvokeMember("Move", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {FromPoint, ToPoint});
		}
			
		public virtual void Rotate(object BasePoint, double RotationAngle)
		{
			System.Type tThis = m_oThis.GetType();

			tThis.InvokeMember("Rotate", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {BasePoint, RotationAngle});
		}
			
		public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
		{
			System.Type tThis = m_oThis.GetType();

			tThis.InvokeMember("Rotate3D", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {Point1, Point2, RotationAngle});
		}
			
		public virtual object Mirror(object Point1, object Point2)
		{
			System.Type tThis = m_oThis.GetType();

			object oRet = tThis.InvokeMember("Mirror", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {Point1, Point2});
			// Mirror and Mirror3D both return the target's result unwrapped.
			return oRet;
		}
			
		public virtual object Mirror3D(object Point1, object Point2, object point3)
		{
			System.Type tThis = m_oThis.GetType();

			object oRet = tThis.InvokeMember("Mirror3D", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {Point1, Point2, point3});
			return oRet;
		}
			
		public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
		{
			System.Type tThis = m_oThis.GetType();

			tThis.InvokeMember("ScaleEntity", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {BasePoint, ScaleFactor});
		}
			
		public virtual void TransformBy(object TransformationMatrix)
		{
			System.Type tThis = m_oThis.GetType();

			tThis.InvokeMember("TransformBy", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {TransformationMatrix});
		}
			
		public virtual void Update()
		{
			System.Type tThis = m_oThis.GetType();

			tThis.InvokeMember("Update", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {});
		}
			
		public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
		{
			// Both outputs are pre-set to null so they can be placed in oParams before the call.
			MinPoint = null;
			MaxPoint = null;

			System.Type tThis = m_oThis.GetType();

			object[] oParams = new object[] { MinPoint, MaxPoint };

			System.Reflection.ParameterModifier[] oMods;
			// Both slots are marked by-reference. Unlike GetXData, there is no input argument
			// ahead of them.
			System.Reflection.ParameterModifier oMod = new System.Reflection.ParameterModifier(2);

			oMod[0] = true;
			oMod[1] = true;

			oMods = new System.Reflection.ParameterModifier[1];
			oMods[0] = oMod;

			tThis.InvokeMember("GetBoundingBox", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, oParams, oMods, System.Globalization.CultureInfo.CurrentCulture, null);

			// The corner points are read back from oParams, where InvokeMember stored the
			// by-reference results.
			MinPoint = oParams[0];
			MaxPoint = oParams[1];
		}
			
		public virtual object IntersectWith(object IntersectObject, Mirilix.Interop.acad.AcExtendOption option)
		{
			System.Type tThis = m_oThis.GetType();

			object oRet = tThis.InvokeMember("IntersectWith", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {IntersectObject, option});
			return oRet;
		}
	
		/// <summary>
		/// Because this is declared virtual and not override, it hides object.ToString. A call
		/// through a variable typed as object does not reach this forwarding version.
		/// </summary>
		public virtual string ToString()
		{
			System.Type tThis = m_oThis.GetType();

			object oRet = tThis.InvokeMember("ToString", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {});
			return (string)oRet;
		}
			
		public virtual object GetLifetimeService()
		{
			System.Type tThis = m_oThis.GetType();

			// The lifetime methods are forwarded by name to the held object, and their results are
			// returned raw.
			object oRet = tThis.InvokeMember("GetLifetimeService", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {});
			return oRet;
		}
			
		public virtual object InitializeLifetimeService()
		{
			System.Type tThis = m_oThis.GetType();

			object oRet = tThis.InvokeMember("InitializeLifetimeService", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {});
			return oRet;
		}
			
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
		{
			System.Type tThis = m_oThis.GetType();

			object oRet = tThis.InvokeMember("CreateObjRef", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {requestedType});
			// The result is cast to ObjRef: null stays null, and any other type throws
			// InvalidCastException.
			return (System.Runtime.Remoting.ObjRef)oRet;
		}
			
		/// <summary>
		/// Another wrapper is replaced by the handle it holds before obj is forwarded, so the
		/// wrapped object compares itself against that handle.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			System.Type tThis = m_oThis.GetType();

			// Only AcadMInsertBlock arguments are unwrapped here; wrappers of other types reach
			// the target as they are.
			object oRet = tThis.InvokeMember("Equals", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {obj is AcadMInsertBlock ? ((AcadMInsertBlock)obj).MirilixInteropHandle : obj});
			return (bool)oRet;
		}
			
		public virtual int GetHashCode()
		{
			System.Type tThis = m_oThis.GetType();

			// The hash comes from the held object, so wrappers around the same handle give the
			// same hash. This pairs with Equals, which also asks the target, rather than with ==,
			// which compares references.
			object oRet = tThis.InvokeMember("GetHashCode", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {});
			return (System.Int32)oRet;
		}
			
		public virtual System.Type GetType()
		{
			System.Type tThis = m_oThis.GetType();

			// The result is the held object's type as reported by its own GetType. The
			// m_oThis.GetType() calls inside this class use object.GetType on the field, not this
			// method.
			object oRet = tThis.InvokeMember("GetType", 
				System.Reflection.BindingFlags.InvokeMethod, null,
				m_oThis, new object[] {});
			return (System.Type)oRet;
		}
	
		public Mirilix.Interop.acad.IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is bound to m_oThis as it is at this moment. A later change of
				// MirilixInteropHandle does not reach a provider that already exists.
				if (m_oEventProvider == null)
					m_oEventProvider = new Mirilix.Interop.acad.IAcadObjectEvents_EventProvider(m_oThis);
				return m_oEventProvider;
			}
		}

		public event Mirilix.Interop.acad.IAcadObjectEvents_ModifiedEventHandler Modified
		{
			add
			{
				// Adding or removing a handler reads EventProvider first, so the first
				// subscription creates the provider for the current handle.
				this.EventProvider.Modified += value;
			}
			remove
			{
				this.EventProvider.Modified -= value;
			}
		}
		public static explicit operator AcadMInsertBlock(ObjectWrapper obj)
		{
			// A null obj throws NullReferenceException. Each cast builds a new wrapper, even when
			// it is over the same Value.
			return new AcadMInsertBlock(obj.Value);
		}

		public static bool operator == (AcadMInsertBlock a, AcadMInsertBlock b)
		{
			// Two nulls, or the same instance, count as equal.
			if (ReferenceEquals(a, b))
				return true;

			// Exactly one null means not equal.
			if ((object) a == null || (object) b == null)
				return false;

			// Both operands are typed object, so this is reference equality on the handles. For
			// example, new AcadMInsertBlock(h) == new AcadMInsertBlock(h) is true for the same h.
			return a.MirilixInteropHandle == b.MirilixInteropHandle;
		}

		public static bool operator != (AcadMInsertBlock a, AcadMInsertBlock b)
		{
			// This is the exact negation of ==, so two nulls give false.
			return !(a == b);
		}

		public AcadMInsertBlock(object acadObjectHandle)
			: base(acadObjectHandle)
		{
			// The handle is passed to the base constructor and also kept in m_oThis. Nothing is
			// checked here, so a null handle only fails at the first forwarded call.
			this.m_oThis = acadObjectHandle;
		}

	}
}
