/*
 * Wraps one runtime object for an attribute reference and forwards almost every property and
 * method to it by name, through Type.InvokeMember on that object's runtime type. Getters cast the
 * returned value to the declared C# type. Database, TrueColor, Hyperlinks and
 * GetExtensionDictionary instead wrap the result in a new wrapper object. Setters and methods pass
 * their arguments through unchanged, except TrueColor, which is unwrapped to its handle first.
 * Every forwarded call targets whatever m_oThis holds at that moment, and MirilixInteropHandle can
 * replace it. The Modified event goes to an event provider created on first use, and == compares
 * wrappers by the reference of the object they wrap.
 */
using System;
using System.Runtime.InteropServices;
using Mirilix.Interop;

namespace Mirilix.Interop.acad
{
	/// <summary>
	/// ComSourceInterfaces names IAcadObjectEvents as the event source interface this class exposes
	/// to COM clients; the Modified event below belongs to that interface.
	/// </summary>
	[ComSourceInterfaces(typeof(IAcadObjectEvents))]
	[Guid("D19B44C9-E8A6-4629-8F44-6E012D2AF868")]
	public class AcadAttributeReference : InteropMirilixBase, IAcadAttributeReference, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
	{
		/// <summary>
		/// This is the wrapped runtime object. All forwarded calls, equality and
		/// MirilixInteropHandle use it.
		/// </summary>
		private object m_oThis;
		/// <summary>
		/// Stays null until EventProvider or Modified is first used, so a wrapper that never
		/// subscribes to events never creates a provider.
		/// </summary>
		private IAcadObjectEvents_EventProvider m_oEventProvider;
		public IAcadObjectEvents_EventProvider EventProvider
		{
			get
			{
				// The provider is built from m_oThis as it is at first access. It is then cached,
				// so a later swap through MirilixInteropHandle leaves event subscriptions bound to
				// the earlier object.
				if (m_oEventProvider == null)
				{
					m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
				}
				return m_oEventProvider;
			}
		}
		/// <summary>
		/// Subscribing and unsubscribing go through the EventProvider getter, so the first add
		/// creates the provider and attaches it to the wrapped object.
		/// </summary>
		public event IAcadObjectEvents_ModifiedEventHandler Modified
		{
			add { EventProvider.Modified += value; }
			// Removing a handler before any was added still creates the provider through the
			// getter, and only then removes nothing.
			remove { EventProvider.Modified -= value; }
		}
		/// <summary>
		/// Each conversion builds a fresh wrapper around obj.Value, so two conversions of the same
		/// ObjectWrapper are distinct objects and must be compared with ==, not by reference. A
		/// null obj throws NullReferenceException when Value is read.
		/// </summary>
		public static explicit operator AcadAttributeReference(ObjectWrapper obj)
		{
			return new AcadAttributeReference(obj.Value);
		}
		public static bool operator ==(AcadAttributeReference a, AcadAttributeReference b)
		{
			// Also covers both operands being null, which returns true. The casts to object on the
			// next line keep the null checks from calling this operator again and recursing.
			if (object.ReferenceEquals(a, b)) { return true; }
			else if ((object)a != null && (object)b != null) { return a.MirilixInteropHandle == b.MirilixInteropHandle; }
			else { return false; }

		}
		public static bool operator !=(AcadAttributeReference a, AcadAttributeReference b)
		{
			// Defined as the negation of == so the two operators cannot disagree, including in the
			// null cases.
			return !(a == b);
		}
		
		/// <summary>
		/// The handle goes to the base class and is also kept here. Later changes through
		/// MirilixInteropHandle affect only this copy.
		/// </summary>
		public AcadAttributeReference(object acadObjectHandle)
			: base(acadObjectHandle)
		{
			// Reads and writes of the wrapped object through MirilixInteropHandle use this field,
			// so it must be set before any forwarded member is called. A null handle makes every
			// forwarded member fail with NullReferenceException at m_oThis.GetType().
			m_oThis = acadObjectHandle;
		}

		
		public virtual String Handle
		{
			get
			{
				// m_oThis is typed object, so this is System.Object.GetType. Each member calls it
				// again because the handle can be replaced through MirilixInteropHandle.
				System.Type type = m_oThis.GetType();
				// GetProperty reads the member whose name is the string given, so renaming the C#
				// property does not change what is read. An exception raised inside the wrapped
				// member reaches the caller wrapped in TargetInvocationException.
				Object ret = type.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				// A null result stays null through the string cast, while a result of any other
				// type throws InvalidCastException.
				return (String) ret;
			}
		}
		
		public virtual String ObjectName
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (String) ret;
			}
		}
		
		public virtual Int64 ObjectID
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				// Unboxing needs the boxed value to be exactly Int64. A boxed Int32 from the
				// wrapped object would throw InvalidCastException here instead of widening.
				return (Int64) ret;
			}
		}
		
		public virtual Object Application
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				// Returned as the raw object, not wrapped, unlike Database below, so callers work
				// with it without the wrapper's forwarding.
				return ret;
			}
		}
		
		public virtual AcadDatabase Database
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				// A new AcadDatabase is built on every read, so two reads give different wrapper
				// objects even when they wrap the same database.
				return new AcadDatabase(ret);
			}
		}
		
		public virtual bool HasExtensionDictionary
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				// Unboxing to bool throws NullReferenceException if the wrapped member returns
				// null, and InvalidCastException for any non-bool value.
				return (bool) ret;
			}
		}
		
		public virtual Int64 OwnerID
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (Int64) ret;
			}
		}
		
		public virtual Object Document
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return ret;
			}
		}
		
		public virtual AcadAcCmColor TrueColor
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				// The color object is wrapped freshly on each read, so changing the returned
				// wrapper's handle does not affect later reads.
				return new AcadAcCmColor(ret);
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// The wrapper passed in is unwrapped to its handle before forwarding, so the
				// wrapped object receives the underlying color object. A null value throws
				// NullReferenceException before the call.
				type.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value.MirilixInteropHandle});
			}
		}
		
		public virtual String Layer
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (String) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				// SetProperty takes the new value as the single element of the argument array, and
				// the same pattern is used by the other setters.
				type.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual String Linetype
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (String) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual double LinetypeScale
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (double) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual bool Visible
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (bool) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual String PlotStyleName
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (String) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual ACAD_LWEIGHT Lineweight
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				// The cast succeeds only if the boxed value can be unboxed to ACAD_LWEIGHT; the
				// other enum-typed properties follow the same rule.
				return (ACAD_LWEIGHT) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual String EntityTransparency
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (String) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual AcadHyperlinks Hyperlinks
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				// Like Database, this builds a new wrapper on each read.
				return new AcadHyperlinks(ret);
			}
		}
		
		public virtual String Material
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (String) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual String EntityName
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (String) ret;
			}
		}
		
		public virtual int EntityType
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (int) ret;
			}
		}
		
		public virtual ACAD_COLOR color
		{
			get
			{
				System.Type type = m_oThis.GetType();
				// The lowercase member name string is what gets looked up on the wrapped object,
				// so it has to stay exactly as written, whatever the C# property is called.
				Object ret = type.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (ACAD_COLOR) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual double Height
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (double) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Height", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual AcHorizontalAlignment HorizontalAlignment
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("HorizontalAlignment", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (AcHorizontalAlignment) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("HorizontalAlignment", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual Object InsertionPoint
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("InsertionPoint", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				// Point values are passed through as raw objects in both directions with no
				// conversion, so their shape is whatever the wrapped object produces and accepts.
				return ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("InsertionPoint", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual Object Normal
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("Normal", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Normal", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual double ObliqueAngle
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("ObliqueAngle", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (double) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("ObliqueAngle", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual double Rotation
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("Rotation", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (double) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Rotation", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual double ScaleFactor
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (double) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("ScaleFactor", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual String StyleName
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("StyleName", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (String) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("StyleName", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual String TagString
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("TagString", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (String) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("TagString", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual Object TextAlignmentPoint
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("TextAlignmentPoint", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("TextAlignmentPoint", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual int TextGenerationFlag
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("TextGenerationFlag", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (int) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("TextGenerationFlag", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual String TextString
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("TextString", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (String) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("TextString", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual double Thickness
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("Thickness", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (double) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Thickness", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual AcVerticalAlignment VerticalAlignment
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("VerticalAlignment", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (AcVerticalAlignment) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("VerticalAlignment", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual int FieldLength
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("FieldLength", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (int) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("FieldLength", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual AcAlignment Alignment
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("Alignment", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (AcAlignment) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Alignment", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual bool UpsideDown
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("UpsideDown", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (bool) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("UpsideDown", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual bool Backward
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("Backward", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (bool) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Backward", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual bool Invisible
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("Invisible", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (bool) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("Invisible", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual bool Constant
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("Constant", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				// Only a getter is defined, so Constant can be read but not assigned through this
				// wrapper; LockPosition below is the same.
				return (bool) ret;
			}
		}
		
		public virtual bool LockPosition
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("LockPosition", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (bool) ret;
			}
		}
		
		public virtual bool MTextAttribute
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("MTextAttribute", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (bool) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("MTextAttribute", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual String MTextAttributeContent
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("MTextAttributeContent", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (String) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("MTextAttributeContent", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual double MTextBoundaryWidth
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("MTextBoundaryWidth", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (double) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("MTextBoundaryWidth", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual AcDrawingDirection MTextDrawingDirection
		{
			get
			{
				System.Type type = m_oThis.GetType();
				Object ret = type.InvokeMember("MTextDrawingDirection", System.Reflection.BindingFlags.GetProperty, System.Type.DefaultBinder, m_oThis, null);
				return (AcDrawingDirection) ret;
			}
			set
			{
				System.Type type = m_oThis.GetType();
				type.InvokeMember("MTextDrawingDirection", System.Reflection.BindingFlags.SetProperty, System.Type.DefaultBinder, m_oThis, new object[]{value});
			}
		}
		
		public virtual object MirilixInteropHandle
		{
			// Returns the same object that == and Equals compare, so two wrappers count as equal
			// here when they hold the same reference.
			get { return m_oThis; }
			// Replacing the handle redirects every later forwarded call to the new object. An
			// EventProvider that already exists stays attached to the old one.
			set { m_oThis = value; }
		}
		
		public virtual void UpdateMTextAttribute()
		{
			System.Type type = m_oThis.GetType();
			// Methods without parameters are invoked with an empty argument array rather than
			// null.
			type.InvokeMember("UpdateMTextAttribute", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, new Object[]{});
		}
		
		public virtual void GetXData(String AppName, out Object XDataType, out Object XDataValue)
		{
			// Out parameters must be assigned before they can be read into the args array below;
			// the nulls are placeholders that the call overwrites.
			XDataType = null;
			XDataValue = null;
			System.Type type = m_oThis.GetType();
			Object[] args = new Object[] { AppName,  XDataType,  XDataValue };
			// The modifier covers all three positions and marks positions 1 and 2 as by-reference.
			// This lets the late-bound call write the type and value results back into args, while
			// AppName at position 0 goes in by value.
			System.Reflection.ParameterModifier modifier = new System.Reflection.ParameterModifier(3);
			modifier[1] = true;
			modifier[2] = true;
			System.Reflection.ParameterModifier[] modifiers = new System.Reflection.ParameterModifier[] { modifier };
			type.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, args, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);
			// The results are read from the args array, not from the placeholders, because
			// InvokeMember writes by-reference outputs back into the array it was given.
			XDataType = args[1];
			XDataValue = args[2];
		}
		
		public virtual void SetXData(Object XDataType, Object XDataValue)
		{
			System.Type type = m_oThis.GetType();
			Object[] args = new Object[] { XDataType,  XDataValue };
			// Both arguments are forwarded as given, so matching types and array shapes between
			// them is left to the wrapped object.
			type.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, args);
		}
		
		public virtual void Delete()
		{
			System.Type type = m_oThis.GetType();
			type.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, new Object[]{});
		}
		
		public virtual AcadDictionary GetExtensionDictionary()
		{
			System.Type type = m_oThis.GetType();
			// The extension dictionary comes back wrapped in a new AcadDictionary, like the other
			// object-typed results that this class wraps.
			Object ret = type.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, new Object[]{});
			return new AcadDictionary(ret);
		}
		
		public virtual void Erase()
		{
			System.Type type = m_oThis.GetType();
			// Erase is forwarded under its own name, separate from Delete above; neither does any
			// cleanup on the wrapper, which keeps its handle.
			type.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, new Object[]{});
		}
		
		public virtual Object ArrayPolar(int NumberOfObjects, double AngleToFill, Object CenterPoint)
		{
			System.Type type = m_oThis.GetType();
			Object[] args = new Object[] { NumberOfObjects,  AngleToFill,  CenterPoint };
			// The binder matches the wrapped method using the runtime types of the boxed int,
			// double and point arguments. The result is returned raw.
			Object ret = type.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, args);
			return ret;
		}
		
		public virtual Object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
		{
			System.Type type = m_oThis.GetType();
			Object[] args = new Object[] { NumberOfRows,  NumberOfColumns,  NumberOfLevels,  DistBetweenRows,  DistBetweenCols,  DistBetweenLevels };
			// The six arguments are forwarded in declaration order, so their positions must match
			// the wrapped method's parameter list.
			Object ret = type.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, args);
			return ret;
		}
		
		public virtual void Highlight(bool HighlightFlag)
		{
			System.Type type = m_oThis.GetType();
			Object[] args = new Object[] { HighlightFlag };
			type.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, args);
		}
		
		public virtual Object Copy()
		{
			System.Type type = m_oThis.GetType();
			// The copy is returned raw, not wrapped, so using it through this API means passing it
			// to a wrapper constructor such as AcadAttributeReference(object).
			Object ret = type.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, new Object[]{});
			return ret;
		}
		
		public virtual void Move(Object FromPoint, Object ToPoint)
		{
			System.Type type = m_oThis.GetType();
			Object[] args = new Object[] { FromPoint,  ToPoint };
			type.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, args);
		}
		
		public virtual void Rotate(Object BasePoint, double RotationAngle)
		{
			System.Type type = m_oThis.GetType();
			Object[] args = new Object[] { BasePoint,  RotationAngle };
			type.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, args);
		}
		
		public virtual void Rotate3D(Object Point1, Object Point2, double RotationAngle)
		{
			System.Type type = m_oThis.GetType();
			Object[] args = new Object[] { Point1,  Point2,  RotationAngle };
			type.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, args);
		}
		
		public virtual Object Mirror(Object Point1, Object Point2)
		{
			System.Type type = m_oThis.GetType();
			Object[] args = new Object[] { Point1,  Point2 };
			// Mirror returns its result raw, the same as Copy; Mirror3D below does the same with
			// three points.
			Object ret = type.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, args);
			return ret;
		}
		
		public virtual Object Mirror3D(Object Point1, Object Point2, Object point3)
		{
			System.Type type = m_oThis.GetType();
			Object[] args = new Object[] { Point1,  Point2,  point3 };
			Object ret = type.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, args);
			return ret;
		}
		
		public virtual void ScaleEntity(Object BasePoint, double ScaleFactor)
		{
			System.Type type = m_oThis.GetType();
			Object[] args = new Object[] { BasePoint,  ScaleFactor };
			// The ScaleFactor parameter here is the argument for the scaling operation and is
			// separate from the ScaleFactor property on this wrapper.
			type.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, args);
		}
		
		public virtual void TransformBy(Object TransformationMatrix)
		{
			System.Type type = m_oThis.GetType();
			Object[] args = new Object[] { TransformationMatrix };
			type.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, args);
		}
		
		public virtual void Update()
		{
			System.Type type = m_oThis.GetType();
			type.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, new Object[]{});
		}
		
		public virtual void GetBoundingBox(out Object MinPoint, out Object MaxPoint)
		{
			MinPoint = null;
			MaxPoint = null;
			System.Type type = m_oThis.GetType();
			Object[] args = new Object[] { MinPoint,  MaxPoint };
			// Both slots are by-reference outputs, unlike GetXData, whose first argument is an
			// input.
			System.Reflection.ParameterModifier modifier = new System.Reflection.ParameterModifier(2);
			modifier[0] = true;
			modifier[1] = true;
			System.Reflection.ParameterModifier[] modifiers = new System.Reflection.ParameterModifier[] { modifier };
			type.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, args, modifiers, System.Globalization.CultureInfo.CurrentCulture, null);
			// The corner points are taken from the argument array after the call, just as in
			// GetXData.
			MinPoint = args[0];
			MaxPoint = args[1];
		}
		
		public virtual Object IntersectWith(Object IntersectObject, AcExtendOption option)
		{
			System.Type type = m_oThis.GetType();
			Object[] args = new Object[] { IntersectObject,  option };
			// The option is passed as a boxed enum, and the intersection result is returned as the
			// raw object.
			Object ret = type.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, args);
			return ret;
		}
		
		public virtual String ToString()
		{
			System.Type type = m_oThis.GetType();
			// Declared virtual rather than override, so string conversion done through an object
			// reference uses Object.ToString, not this forwarding method.
			Object ret = type.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, new Object[]{});
			return (String) ret;
		}
		
		public virtual Object GetLifetimeService()
		{
			System.Type type = m_oThis.GetType();
			// The remoting lifetime call is forwarded to the wrapped object rather than answered
			// by the wrapper itself, and the result comes back uncast.
			Object ret = type.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, new Object[]{});
			return ret;
		}
		
		public virtual Object InitializeLifetimeService()
		{
			System.Type type = m_oThis.GetType();
			Object ret = type.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, new Object[]{});
			return ret;
		}
		
		public virtual System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType)
		{
			System.Type type = m_oThis.GetType();
			Object[] args = new Object[] { requestedType };
			// The requested type is forwarded as is, and the result must unbox to ObjRef or the
			// cast throws InvalidCastException.
			Object ret = type.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, args);
			return (System.Runtime.Remoting.ObjRef) ret;
		}
		
		/// <summary>
		/// This is declared virtual, not override, so it hides Object.Equals instead of replacing
		/// it. Code holding the wrapper as object, including hash collections, still gets reference
		/// equality. Another wrapper is replaced by the handle it holds.
		/// </summary>
		public virtual bool Equals(object obj)
		{
			System.Type type = m_oThis.GetType();
			// Only AcadAttributeReference arguments are unwrapped. Other wrapper types, such as an
			// AcadDatabase, are passed to the wrapped Equals as the wrapper objects themselves.
			Object[] args = new Object[] { obj is AcadAttributeReference ? ((AcadAttributeReference)obj).MirilixInteropHandle : obj };
			Object ret = type.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, args);
			return (bool) ret;
		}
		
		public virtual int GetHashCode()
		{
			System.Type type = m_oThis.GetType();
			// The hash comes from the wrapped object. Like Equals, it hides the Object member, so
			// callers holding the wrapper as object get the wrapper's own hash.
			Object ret = type.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, new Object[]{});
			return (int) ret;
		}
		
		public virtual Type GetType()
		{
			System.Type type = m_oThis.GetType();
			// A caller holding the wrapper as AcadAttributeReference gets whatever the wrapped
			// object's member named GetType returns. A caller holding it as object gets
			// AcadAttributeReference from Object.GetType.
			Object ret = type.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, System.Type.DefaultBinder, m_oThis, new Object[]{});
			return (Type) ret;
		}
		
	}
}
