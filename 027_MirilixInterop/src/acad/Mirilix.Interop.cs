/*
 * Wraps a table object held as a plain object handle and forwards each property and method to it
 * by name through late-bound reflection. Each forwarding member fetches the handle's runtime type
 * anew, calls Type.InvokeMember with the member name and a positional argument array, then casts
 * the result or wraps it in a fresh AcadDatabase, AcadAcCmColor, AcadHyperlinks or AcadDictionary.
 * By-reference arguments travel in the same array, marked with a ParameterModifier, and are read
 * back from it after the call. The class's own state is the handle plus a lazily created event
 * provider, and replacing the handle redirects every later forwarding call.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
namespace Mirilix.Interop.acad{
/// <summary>
/// ComSourceInterfaces names IAcadObjectEvents as the event interface this class exposes to COM
/// clients, and the Guid fixes the class's COM identity, so changing it changes the identity that
/// COM clients bind to.
/// </summary>
[ComSourceInterfaces(typeof(IAcadObjectEvents))]
[Guid("46AFC62B-2FF8-41CB-82B8-B1CFCC675237")]
public class AcadTable:InteropMirilixBase,IAcadTable,IAcadEntity,IAcadObject,IAcadObjectEvents_Event{
/// <summary>
/// The same handle goes to InteropMirilixBase and into m_oThis, which every forwarding member uses
/// as the call target. Nothing checks for null here. A null handle is accepted, and the first
/// forwarding call then throws NullReferenceException at m_oThis.GetType().
/// </summary>
private object m_oThis;public AcadTable(object acadObjectHandle) :base(acadObjectHandle){m_oThis = acadObjectHandle;}
/// <summary>
/// Stays null until the EventProvider getter is first read, so a table whose events are never
/// touched never builds a provider.
/// </summary>
private IAcadObjectEvents_EventProvider m_oEventProvider;
/// <summary>
/// The provider is created on the first access, which is normally the first Modified subscription,
/// and is bound to the handle held at that moment. Later assignments to MirilixInteropHandle do
/// not move existing subscriptions to the new object.
/// </summary>
public IAcadObjectEvents_EventProvider EventProvider{get { if (m_oEventProvider == null) { m_oEventProvider = new IAcadObjectEvents_EventProvider(this.m_oThis); } return m_oEventProvider; }}
/// <summary>
/// Both add and remove go through the EventProvider getter, so removing a handler from a table that
/// has no provider yet still creates one. The handler list lives in the provider, not in this
/// class.
/// </summary>
public event IAcadObjectEvents_ModifiedEventHandler Modified{add { EventProvider.Modified += value; }remove { EventProvider.Modified -= value; }}
/// <summary>
/// Builds a new wrapper around obj.Value each time instead of reusing an existing AcadTable. Two
/// casts of the same wrapper therefore give distinct objects, which still compare equal with == if
/// Value returns the same reference both times. A null obj throws NullReferenceException when Value
/// is read.
/// </summary>
public static explicit operator AcadTable(ObjectWrapper obj){return new AcadTable(obj.Value);}
/// <summary>
/// The same reference, including two nulls, gives true. The casts to object keep the null checks
/// from recursing into this operator, and exactly one null operand gives false. Example: with the
/// same handle h, new AcadTable(h) == new AcadTable(h) reaches the handle comparison and yields
/// true.
/// </summary>
public static bool operator ==(AcadTable a, AcadTable b){if(System.Object.ReferenceEquals(a,b))return true;if (((object)a == null) || ((object)b == null))return false;
// Both handles are typed object, so this == is reference identity and does not call the handle's
// Equals. Wrappers around two different handle objects are unequal even if the target would treat
// them as the same. MirilixInteropHandle is virtual, so a subclass override changes what is
// compared.
return a.MirilixInteropHandle == b.MirilixInteropHandle;}
/// <summary>
/// Defined as the negation of ==, so the two operators cannot disagree, including when one or both
/// operands are null.
/// </summary>
public static bool operator !=(AcadTable a, AcadTable b){return ! (a==b);}
/// <summary>
/// Each getter reads the handle's runtime type, invokes the named property getter with no
/// arguments, and casts. A null string result passes through as null, and a non-string result
/// throws InvalidCastException.
/// </summary>
public virtual string Handle{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("Handle",BindingFlags.GetProperty,null,m_oThis,null);return (string)res;}}
/// <summary>
/// The value is read through a full late-bound lookup on every access and nothing is cached, so it
/// reflects the target's state at the moment of the call.
/// </summary>
public virtual string ObjectName{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("ObjectName",BindingFlags.GetProperty,null,m_oThis,null);return (string)res;}}
/// <summary>
/// The cast unboxes, so the target must return a boxed long exactly. A boxed int throws
/// InvalidCastException rather than widening, and a null result throws NullReferenceException.
/// </summary>
public virtual long ObjectID{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("ObjectID",BindingFlags.GetProperty,null,m_oThis,null);return (long)res;}}
/// <summary>
/// Returned as the raw object the target produces, with no wrapper, so callers must bind to it
/// themselves.
/// </summary>
public virtual object Application{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("Application",BindingFlags.GetProperty,null,m_oThis,null);return res;}}
/// <summary>
/// Wraps the result in a new AcadDatabase on every read. Two reads give two distinct wrapper
/// objects around whatever the target returned each time.
/// </summary>
public virtual AcadDatabase Database{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("Database",BindingFlags.GetProperty,null,m_oThis,null);return new AcadDatabase(res);}}
/// <summary>
/// Unboxes to bool, so a null or non-bool result throws instead of defaulting to false.
/// </summary>
public virtual bool HasExtensionDictionary{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("HasExtensionDictionary",BindingFlags.GetProperty,null,m_oThis,null);return (bool)res;}}
/// <summary>
/// Follows the same exact-long unboxing rule as ObjectID. A null result throws
/// NullReferenceException.
/// </summary>
public virtual long OwnerID{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("OwnerID",BindingFlags.GetProperty,null,m_oThis,null);return (long)res;}}
/// <summary>
/// Returned raw, like Application, with no wrapper and no type check.
/// </summary>
public virtual object Document{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("Document",BindingFlags.GetProperty,null,m_oThis,null);return res;}}
/// <summary>
/// The setter unwraps the color to its MirilixInteropHandle before the call. A null value
/// therefore throws NullReferenceException before anything reaches the drawing object.
/// </summary>
public virtual AcadAcCmColor TrueColor{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("TrueColor",BindingFlags.GetProperty,null,m_oThis,null);return new AcadAcCmColor(res);}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value.MirilixInteropHandle;type.InvokeMember("TrueColor",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Each setter builds a one-element argument array and invokes the property setter by name. The
/// value is forwarded as given, so a null layer name reaches the target unchanged and the target
/// decides what happens.
/// </summary>
public virtual string Layer{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("Layer",BindingFlags.GetProperty,null,m_oThis,null);return (string)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("Layer",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Each assignment is one separate late-bound call. Setting several properties in a row makes one
/// call per property, and nothing is batched or rolled back if a later call fails.
/// </summary>
public virtual string Linetype{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("Linetype",BindingFlags.GetProperty,null,m_oThis,null);return (string)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("Linetype",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// The double is boxed into the argument array. Any conversion to the target's parameter type is
/// left to the binder at call time.
/// </summary>
public virtual double LinetypeScale{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("LinetypeScale",BindingFlags.GetProperty,null,m_oThis,null);return (double)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("LinetypeScale",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// The getter unboxes to bool and the setter boxes the caller's bool. Both make one late-bound call
/// on the current handle.
/// </summary>
public virtual bool Visible{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("Visible",BindingFlags.GetProperty,null,m_oThis,null);return (bool)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("Visible",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Forwards the string as given in both directions. A null result from the getter comes back as
/// null.
/// </summary>
public virtual string PlotStyleName{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("PlotStyleName",BindingFlags.GetProperty,null,m_oThis,null);return (string)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("PlotStyleName",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// The getter unboxes into ACAD_LWEIGHT. This works when the target returns the enum itself or a
/// boxed value of the enum's underlying integer type; other boxed types throw InvalidCastException.
/// The setter boxes the enum value as it is.
/// </summary>
public virtual ACAD_LWEIGHT Lineweight{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("Lineweight",BindingFlags.GetProperty,null,m_oThis,null);return (ACAD_LWEIGHT)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("Lineweight",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// The transparency is carried as a string both ways, with no parsing or range check in this
/// wrapper.
/// </summary>
public virtual string EntityTransparency{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("EntityTransparency",BindingFlags.GetProperty,null,m_oThis,null);return (string)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("EntityTransparency",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Wraps the result in a new AcadHyperlinks on each read, so holding a reference keeps only that
/// wrapper, not a live link to later reads.
/// </summary>
public virtual AcadHyperlinks Hyperlinks{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("Hyperlinks",BindingFlags.GetProperty,null,m_oThis,null);return new AcadHyperlinks(res);}}
public virtual string Material{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("Material",BindingFlags.GetProperty,null,m_oThis,null);return (string)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("Material",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Read-only. The string comes straight from the target, and a null result stays null.
/// </summary>
public virtual string EntityName{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("EntityName",BindingFlags.GetProperty,null,m_oThis,null);return (string)res;}}
/// <summary>
/// Unboxes to int exactly. A boxed short or long from the target throws InvalidCastException.
/// </summary>
public virtual int EntityType{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("EntityType",BindingFlags.GetProperty,null,m_oThis,null);return (int)res;}}
/// <summary>
/// The member is looked up by the exact string "color" with no IgnoreCase binding flag. The getter
/// unboxes into ACAD_COLOR under the same underlying-type rule as Lineweight.
/// </summary>
public virtual ACAD_COLOR color{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("color",BindingFlags.GetProperty,null,m_oThis,null);return (ACAD_COLOR)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("color",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Forwards the style name as a string. This wrapper does not check that the named style exists.
/// </summary>
public virtual string StyleName{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("StyleName",BindingFlags.GetProperty,null,m_oThis,null);return (string)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("StyleName",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Rows unboxes to int exactly. Setting it forwards the new count as a boxed int, and what the
/// target does with existing rows is outside this wrapper.
/// </summary>
public virtual int Rows{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("Rows",BindingFlags.GetProperty,null,m_oThis,null);return (int)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("Rows",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Same shape as Rows. The count is unboxed as int on read and boxed on write.
/// </summary>
public virtual int Columns{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("Columns",BindingFlags.GetProperty,null,m_oThis,null);return (int)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("Columns",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// The getter casts to AcTableDirection under the same underlying-type unboxing rule as the other
/// enum properties. The setter boxes the enum.
/// </summary>
public virtual AcTableDirection FlowDirection{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("FlowDirection",BindingFlags.GetProperty,null,m_oThis,null);return (AcTableDirection)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("FlowDirection",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Width is read and written as a double. A non-double result, such as a boxed float, throws
/// InvalidCastException on the cast.
/// </summary>
public virtual double Width{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("Width",BindingFlags.GetProperty,null,m_oThis,null);return (double)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("Width",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Height follows the same exact-double unboxing as Width.
/// </summary>
public virtual double Height{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("Height",BindingFlags.GetProperty,null,m_oThis,null);return (double)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("Height",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// The vertical and horizontal cell margins are separate names, each a single double forwarded both
/// ways.
/// </summary>
public virtual double VertCellMargin{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("VertCellMargin",BindingFlags.GetProperty,null,m_oThis,null);return (double)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("VertCellMargin",BindingFlags.SetProperty,null,m_oThis,parameters);}}
public virtual double HorzCellMargin{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("HorzCellMargin",BindingFlags.GetProperty,null,m_oThis,null);return (double)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("HorzCellMargin",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Untyped in both directions. The getter returns whatever point object the target produces and the
/// setter forwards any object, so the point's shape and element type are not checked here.
/// </summary>
public virtual object InsertionPoint{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("InsertionPoint",BindingFlags.GetProperty,null,m_oThis,null);return res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("InsertionPoint",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Write-only: there is no getter, so the value cannot be read back through this property.
/// GetColumnWidth(col) reads one column at a time.
/// </summary>
public virtual double ColumnWidth{ set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("ColumnWidth",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Write-only like ColumnWidth. GetRowHeight(row) is the per-row read.
/// </summary>
public virtual double RowHeight{ set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("RowHeight",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Read-only. Each read asks the target again.
/// </summary>
public virtual double MinimumTableWidth{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("MinimumTableWidth",BindingFlags.GetProperty,null,m_oThis,null);return (double)res;}}
public virtual double MinimumTableHeight{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("MinimumTableHeight",BindingFlags.GetProperty,null,m_oThis,null);return (double)res;}}
/// <summary>
/// Untyped like InsertionPoint. The direction object is forwarded without inspection.
/// </summary>
public virtual object Direction{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("Direction",BindingFlags.GetProperty,null,m_oThis,null);return res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("Direction",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Title and header suppression are separate bool properties, each one late-bound call per read or
/// write.
/// </summary>
public virtual bool TitleSuppressed{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("TitleSuppressed",BindingFlags.GetProperty,null,m_oThis,null);return (bool)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("TitleSuppressed",BindingFlags.SetProperty,null,m_oThis,parameters);}}
public virtual bool HeaderSuppressed{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("HeaderSuppressed",BindingFlags.GetProperty,null,m_oThis,null);return (bool)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("HeaderSuppressed",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Returns the raw overrides object. Its layout is whatever the target produces.
/// </summary>
public virtual object TableStyleOverrides{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("TableStyleOverrides",BindingFlags.GetProperty,null,m_oThis,null);return res;}}
/// <summary>
/// Read-only here. Nothing in this class sets it directly, and the selection calls further down are
/// the only selection operations it offers.
/// </summary>
public virtual bool HasSubSelection{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("HasSubSelection",BindingFlags.GetProperty,null,m_oThis,null);return (bool)res;}}
/// <summary>
/// Forwards a bool flag both ways. Nothing here ties it to RecomputeTableBlock or GenerateLayout.
/// </summary>
public virtual bool RegenerateTableSuppressed{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("RegenerateTableSuppressed",BindingFlags.GetProperty,null,m_oThis,null);return (bool)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("RegenerateTableSuppressed",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Write-only, while BreaksEnabled below has both accessors. They are two separate member names on
/// the target.
/// </summary>
public virtual bool EnableBreak{ set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("EnableBreak",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Readable and writable, unlike EnableBreak, and forwarded under its own name.
/// </summary>
public virtual bool BreaksEnabled{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("BreaksEnabled",BindingFlags.GetProperty,null,m_oThis,null);return (bool)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("BreaksEnabled",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// RepeatTopLabels and RepeatBottomLabels are independent bool properties, each forwarded on its
/// own.
/// </summary>
public virtual bool RepeatTopLabels{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("RepeatTopLabels",BindingFlags.GetProperty,null,m_oThis,null);return (bool)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("RepeatTopLabels",BindingFlags.SetProperty,null,m_oThis,parameters);}}
public virtual bool RepeatBottomLabels{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("RepeatBottomLabels",BindingFlags.GetProperty,null,m_oThis,null);return (bool)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("RepeatBottomLabels",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Uses AcTableFlowDirection, a different enum from the AcTableDirection used by FlowDirection.
/// </summary>
public virtual AcTableFlowDirection TableBreakFlowDirection{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("TableBreakFlowDirection",BindingFlags.GetProperty,null,m_oThis,null);return (AcTableFlowDirection)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("TableBreakFlowDirection",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// The manual position and manual height flags are independent bools. Each is one late-bound call.
/// </summary>
public virtual bool AllowManualPositions{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("AllowManualPositions",BindingFlags.GetProperty,null,m_oThis,null);return (bool)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("AllowManualPositions",BindingFlags.SetProperty,null,m_oThis,parameters);}}
public virtual bool AllowManualHeights{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("AllowManualHeights",BindingFlags.GetProperty,null,m_oThis,null);return (bool)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("AllowManualHeights",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// The break height is a single double for the whole table. GetBreakHeight and SetBreakHeight below
/// address individual breaks by index.
/// </summary>
public virtual double TableBreakHeight{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("TableBreakHeight",BindingFlags.GetProperty,null,m_oThis,null);return (double)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("TableBreakHeight",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// The spacing is forwarded as a double, with no range check in this wrapper.
/// </summary>
public virtual double BreakSpacing{ get{ Type type = m_oThis.GetType();object res = type.InvokeMember("BreakSpacing",BindingFlags.GetProperty,null,m_oThis,null);return (double)res;}set{ Type type = m_oThis.GetType();object[] parameters = new object[1];parameters[0] = value;type.InvokeMember("BreakSpacing",BindingFlags.SetProperty,null,m_oThis,parameters);}}
/// <summary>
/// Exposes the raw handle. The setter writes only m_oThis, and every later forwarding call, the ==
/// operator and Equals then use the new object. There is no null check, so assigning null makes the
/// next forwarding call throw NullReferenceException.
/// </summary>
public virtual object MirilixInteropHandle{get{return m_oThis;}set{m_oThis = value;}} 
/// <summary>
/// Methods follow the same pattern with BindingFlags.InvokeMethod, and arguments are packed in
/// declaration order. Binding is positional, so the array order must match the target's parameter
/// order. Example: GetColumnName(2) sends {2} and unboxes the reply as a string.
/// </summary>
public virtual  string GetColumnName(int nIndex){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[1] {nIndex} ;res = type.InvokeMember("GetColumnName",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (string)res;}
/// <summary>
/// Sends {nIndex, Name}. Swapping the two would still compile but would pass a string where the
/// index is expected.
/// </summary>
public virtual  void SetColumnName(int nIndex, string Name){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {nIndex,Name} ;type.InvokeMember("SetColumnName",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Sends {nRow, nCol, tip}. The tip string is forwarded as given, including null.
/// </summary>
public virtual  void SetToolTip(int nRow, int nCol, string tip){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {nRow,nCol,tip} ;type.InvokeMember("SetToolTip",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// The methods with a 2 suffix take an extra nContent index beside row and column, which selects
/// one content item in the cell. The older forms further down take only row and column. Here blkId
/// is a long object id.
/// </summary>
public virtual  void SetBlockTableRecordId2(int nRow, int nCol, int nContent, long blkId, bool autoFit){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[5] {nRow,nCol,nContent,blkId,autoFit} ;type.InvokeMember("SetBlockTableRecordId2",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Sends {nRow, nCol, nContent, blkId} and casts the reply to string, so a null reply comes back as
/// null.
/// </summary>
public virtual  string GetBlockAttributeValue2(int nRow, int nCol, int nContent, long blkId){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[4] {nRow,nCol,nContent,blkId} ;res = type.InvokeMember("GetBlockAttributeValue2",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (string)res;}
/// <summary>
/// Sends the value last, after the four addressing arguments, matching the getter's order plus one.
/// </summary>
public virtual  void SetBlockAttributeValue2(int nRow, int nCol, int nContent, long blkId, string Value){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[5] {nRow,nCol,nContent,blkId,Value} ;type.InvokeMember("SetBlockAttributeValue2",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// pData is set to null first because C# requires an out parameter to be assigned before it is read
/// into the argument array. That null is what the target receives in the by-reference slot.
/// </summary>
public virtual  void GetCustomData(int nRow, int nCol, string szKey, out object pData){  pData = null; Type type = m_oThis.GetType();
// A four-slot ParameterModifier marks slot 3 as by-reference, so the late-bound call copies the
// target's output back into parameters[3]. Without the mark, pData would keep the null that was
// sent. The current culture is handed to the binder for any argument coercion.
object[] parameters ;ParameterModifier pm;ParameterModifier[] pms;parameters = new object[4] {nRow,nCol,szKey,pData} ;pm = new ParameterModifier(4);pm[3] = true;pms = new ParameterModifier[] {pm} ;type.InvokeMember("GetCustomData",BindingFlags.InvokeMethod,null,m_oThis,parameters,pms,System.Globalization.CultureInfo.CurrentCulture,null);
// Read back from the array after the call. If the target leaves the slot untouched, the caller
// gets null.
pData = parameters[3];
}
/// <summary>
/// Plain inputs only, with no by-reference slots. The data object is forwarded as given.
/// </summary>
public virtual  void SetCustomData(int nRow, int nCol, string szKey, object data){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,szKey,data} ;type.InvokeMember("SetCustomData",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Returns the cell style name as a string, with null passed through.
/// </summary>
public virtual  string GetCellStyle(int nRow, int nCol){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {nRow,nCol} ;res = type.InvokeMember("GetCellStyle",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (string)res;}
/// <summary>
/// Sends {nRow, nCol, szCellStyle}. This wrapper does not check that the style exists.
/// </summary>
public virtual  void SetCellStyle(int nRow, int nCol, string szCellStyle){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {nRow,nCol,szCellStyle} ;type.InvokeMember("SetCellStyle",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Wraps the returned color in a new AcadAcCmColor, so edits to that wrapper go to the color object
/// returned, not back through this method.
/// </summary>
public virtual  AcadAcCmColor GetContentColor2(int nRow, int nCol, int nContent){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nContent} ;res = type.InvokeMember("GetContentColor2",BindingFlags.InvokeMethod,null,m_oThis,parameters);return new AcadAcCmColor(res);}
/// <summary>
/// pColor is unwrapped to its handle while the array is built. A null pColor therefore throws
/// NullReferenceException before any call reaches the target.
/// </summary>
public virtual  void SetContentColor2(int nRow, int nCol, int nContent, AcadAcCmColor pColor){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nContent,pColor.MirilixInteropHandle} ;type.InvokeMember("SetContentColor2",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// The defaults acUnknownDataType and acUnitless satisfy definite assignment and are the input
/// values sent in the two by-reference slots.
/// </summary>
public virtual  void GetDataType2(int nRow, int nCol, int nContent, out AcValueDataType pDataType, out AcValueUnitType pUnitType){ pDataType = AcValueDataType.acUnknownDataType;pUnitType = AcValueUnitType.acUnitless;  Type type = m_oThis.GetType();
// A five-slot modifier marks slots 3 and 4 as by-reference. The first three arguments are plain
// inputs.
object[] parameters ;ParameterModifier pm;ParameterModifier[] pms;parameters = new object[5] {nRow,nCol,nContent,pDataType,pUnitType} ;pm = new ParameterModifier(5);pm[3] = true;pm[4] = true;pms = new ParameterModifier[] {pm} ;type.InvokeMember("GetDataType2",BindingFlags.InvokeMethod,null,m_oThis,parameters,pms,System.Globalization.CultureInfo.CurrentCulture,null);
// Both outputs are unboxed back into their enums. Values of a non-matching boxed type throw
// InvalidCastException after the call has already run on the target.
pDataType = (AcValueDataType)parameters[3];pUnitType = (AcValueUnitType)parameters[4];
}
/// <summary>
/// Sends both enums by value in slots 3 and 4, the same positions GetDataType2 reads back.
/// </summary>
public virtual  void SetDataType2(int nRow, int nCol, int nContent, AcValueDataType dataType, AcValueUnitType unitType){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[5] {nRow,nCol,nContent,dataType,unitType} ;type.InvokeMember("SetDataType2",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Returns the text style name of one content item, with null passed through.
/// </summary>
public virtual  string GetTextStyle2(int nRow, int nCol, int nContent){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nContent} ;res = type.InvokeMember("GetTextStyle2",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (string)res;}
public virtual  void SetTextStyle2(int nRow, int nCol, int nContent, string bstrStyleName){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nContent,bstrStyleName} ;type.InvokeMember("SetTextStyle2",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes the height as an exact double.
/// </summary>
public virtual  double GetTextHeight2(int nRow, int nCol, int nContent){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nContent} ;res = type.InvokeMember("GetTextHeight2",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (double)res;}
public virtual  void SetTextHeight2(int nRow, int nCol, int nContent, double Height){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nContent,Height} ;type.InvokeMember("SetTextHeight2",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// The rotation value is forwarded as the target returns it. This wrapper does no unit conversion.
/// </summary>
public virtual  double GetRotation(int nRow, int nCol, int nContent){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nContent} ;res = type.InvokeMember("GetRotation",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (double)res;}
public virtual  void SetRotation(int nRow, int nCol, int nContent, double Value){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nContent,Value} ;type.InvokeMember("SetRotation",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// GetAutoScale2 takes nContent, unlike GetAutoScale further down, which takes only row and column.
/// </summary>
public virtual  bool GetAutoScale2(int nRow, int nCol, int nContent){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nContent} ;res = type.InvokeMember("GetAutoScale2",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (bool)res;}
/// <summary>
/// Sends bAutoFit by value, unlike SetAutoScale, whose flag is by-reference.
/// </summary>
public virtual  void SetAutoScale2(int nRow, int nCol, int nContent, bool bAutoFit){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nContent,bAutoFit} ;type.InvokeMember("SetAutoScale2",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes the scale as an exact double.
/// </summary>
public virtual  double GetScale(int nRow, int nCol, int nContent){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nContent} ;res = type.InvokeMember("GetScale",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (double)res;}
public virtual  void SetScale(int nRow, int nCol, int nContent, double scale){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nContent,scale} ;type.InvokeMember("SetScale",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Sends only row and column. No content index applies here.
/// </summary>
public virtual  void RemoveAllOverrides(int nRow, int nCol){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {nRow,nCol} ;type.InvokeMember("RemoveAllOverrides",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Takes a single AcGridLineType member and unboxes the reply into ACAD_LWEIGHT.
/// </summary>
public virtual  ACAD_LWEIGHT GetGridLineWeight2(int nRow, int nCol, AcGridLineType nGridLineType){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nGridLineType} ;res = type.InvokeMember("GetGridLineWeight2",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (ACAD_LWEIGHT)res;}
/// <summary>
/// The enums are boxed as they are. Passing a combined AcGridLineType value is possible through a
/// cast, and the target decides how to treat it.
/// </summary>
public virtual  void SetGridLineWeight2(int nRow, int nCol, AcGridLineType nGridLineType, ACAD_LWEIGHT Lineweight){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nGridLineType,Lineweight} ;type.InvokeMember("SetGridLineWeight2",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Returns the line type as a long id, with the same exact-long unboxing rule as ObjectID.
/// </summary>
public virtual  long GetGridLinetype(int nRow, int nCol, AcGridLineType nGridLineType){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nGridLineType} ;res = type.InvokeMember("GetGridLinetype",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (long)res;}
public virtual  void SetGridLinetype(int nRow, int nCol, AcGridLineType nGridLineType, long idLinetype){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nGridLineType,idLinetype} ;type.InvokeMember("SetGridLinetype",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Wraps the reply in a new AcadAcCmColor on each call.
/// </summary>
public virtual  AcadAcCmColor GetGridColor2(int nRow, int nCol, AcGridLineType nGridLineType){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nGridLineType} ;res = type.InvokeMember("GetGridColor2",BindingFlags.InvokeMethod,null,m_oThis,parameters);return new AcadAcCmColor(res);}
/// <summary>
/// The color handle is taken from pColor while building the array, so a null pColor throws before
/// the call.
/// </summary>
public virtual  void SetGridColor2(int nRow, int nCol, AcGridLineType nGridLineType, AcadAcCmColor pColor){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nGridLineType,pColor.MirilixInteropHandle} ;type.InvokeMember("SetGridColor2",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes the visibility as bool, so a null reply throws NullReferenceException.
/// </summary>
public virtual  bool GetGridVisibility2(int nRow, int nCol, AcGridLineType nGridLineType){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nGridLineType} ;res = type.InvokeMember("GetGridVisibility2",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (bool)res;}
public virtual  void SetGridVisibility2(int nRow, int nCol, AcGridLineType nGridLineType, bool bVisible){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nGridLineType,bVisible} ;type.InvokeMember("SetGridVisibility2",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Takes one grid line type and returns the spacing as an exact double.
/// </summary>
public virtual  double GetGridDoubleLineSpacing(int nRow, int nCol, AcGridLineType nGridLineType){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nGridLineType} ;res = type.InvokeMember("GetGridDoubleLineSpacing",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (double)res;}
public virtual  void SetGridDoubleLineSpacing(int nRow, int nCol, AcGridLineType nGridLineType, double fSpacing){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nGridLineType,fSpacing} ;type.InvokeMember("SetGridDoubleLineSpacing",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Takes the index of one break. The table-wide TableBreakHeight property is separate.
/// </summary>
public virtual  double GetBreakHeight(int nIndex){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[1] {nIndex} ;res = type.InvokeMember("GetBreakHeight",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (double)res;}
/// <summary>
/// Sends {nIndex, Height}. Nothing here checks the index against the number of breaks.
/// </summary>
public virtual  void SetBreakHeight(int nIndex, double Height){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {nIndex,Height} ;type.InvokeMember("SetBreakHeight",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes the reply into AcCellContentType.
/// </summary>
public virtual  AcCellContentType GetContentType(int nRow, int nCol){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {nRow,nCol} ;res = type.InvokeMember("GetContentType",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (AcCellContentType)res;}
/// <summary>
/// Reads one margin, selected by a single AcCellMargin value.
/// </summary>
public virtual  double GetMargin(int nRow, int nCol, AcCellMargin nMargin){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nMargin} ;res = type.InvokeMember("GetMargin",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (double)res;}
/// <summary>
/// Sends {nRow, nCol, nMargins, fMargin}. Setting several margins at once is possible only through
/// a cast enum value.
/// </summary>
public virtual  void SetMargin(int nRow, int nCol, AcCellMargin nMargins, double fMargin){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nMargins,fMargin} ;type.InvokeMember("SetMargin",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes the reply into AcCellContentLayout.
/// </summary>
public virtual  AcCellContentLayout GetContentLayout(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetContentLayout",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (AcCellContentLayout)res;}
public virtual  void SetContentLayout(int row, int col, AcCellContentLayout nLayout){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {row,col,nLayout} ;type.InvokeMember("SetContentLayout",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes the reply into AcCellProperty for one content item.
/// </summary>
public virtual  AcCellProperty GetOverride(int nRow, int nCol, int nContent){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nContent} ;res = type.InvokeMember("GetOverride",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (AcCellProperty)res;}
public virtual  void SetOverride(int nRow, int nCol, int nContent, AcCellProperty nProp){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nContent,nProp} ;type.InvokeMember("SetOverride",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes the reply into AcGridLineStyle.
/// </summary>
public virtual  AcGridLineStyle GetGridLineStyle(int nRow, int nCol, AcGridLineType nGridLineType){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nGridLineType} ;res = type.InvokeMember("GetGridLineStyle",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (AcGridLineStyle)res;}
/// <summary>
/// Sends the two enums as they are, so a combined grid line type value must be cast by the caller.
/// </summary>
public virtual  void SetGridLineStyle(int nRow, int nCol, AcGridLineType nGridLineTypes, AcGridLineStyle nLineStyle){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nGridLineTypes,nLineStyle} ;type.InvokeMember("SetGridLineStyle",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Sends {nIndex, nInheritFrom, nNumRows} in that order. Example: InsertRowsAndInherit(3, 1, 2)
/// sends {3, 1, 2}, and mixing up the first two would still compile.
/// </summary>
public virtual  void InsertRowsAndInherit(int nIndex, int nInheritFrom, int nNumRows){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {nIndex,nInheritFrom,nNumRows} ;type.InvokeMember("InsertRowsAndInherit",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Same layout as InsertRowsAndInherit but for columns, {col, nInheritFrom, nNumCols}.
/// </summary>
public virtual  void InsertColumnsAndInherit(int col, int nInheritFrom, int nNumCols){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {col,nInheritFrom,nNumCols} ;type.InvokeMember("InsertColumnsAndInherit",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Returns a bool for one content item. GetFormula below returns the formula text.
/// </summary>
public virtual  bool GetHasFormula(int nRow, int nCol, int nContent){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nContent} ;res = type.InvokeMember("GetHasFormula",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (bool)res;}
/// <summary>
/// Returns the formula string, with null passed through.
/// </summary>
public virtual  string GetFormula(int nRow, int nCol, int nContent){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nContent} ;res = type.InvokeMember("GetFormula",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (string)res;}
public virtual  void SetFormula(int nRow, int nCol, int nContent, string pszFormula){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nContent,pszFormula} ;type.InvokeMember("SetFormula",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Content and format editability are two separate calls. Each unboxes a bool.
/// </summary>
public virtual  bool IsContentEditable(int nRow, int nCol){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {nRow,nCol} ;res = type.InvokeMember("IsContentEditable",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (bool)res;}
public virtual  bool IsFormatEditable(int nRow, int nCol){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {nRow,nCol} ;res = type.InvokeMember("IsFormatEditable",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (bool)res;}
/// <summary>
/// Unboxes the reply into AcCellState.
/// </summary>
public virtual  AcCellState GetCellState(int nRow, int nCol){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {nRow,nCol} ;res = type.InvokeMember("GetCellState",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (AcCellState)res;}
/// <summary>
/// Sends the state in slot 2 under the parameter name nLock.
/// </summary>
public virtual  void SetCellState(int nRow, int nCol, AcCellState nLock){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {nRow,nCol,nLock} ;type.InvokeMember("SetCellState",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Sends the enable flag for the cell at {nRow, nCol}.
/// </summary>
public virtual  void EnableMergeAll(int nRow, int nCol, bool bEnable){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {nRow,nCol,bEnable} ;type.InvokeMember("EnableMergeAll",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes a bool. A null reply throws.
/// </summary>
public virtual  bool IsMergeAllEnabled(int nRow, int nCol){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {nRow,nCol} ;res = type.InvokeMember("IsMergeAllEnabled",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (bool)res;}
/// <summary>
/// The unsuffixed form takes no content index.
/// </summary>
public virtual  bool GetAutoScale(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetAutoScale",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (bool)res;}
/// <summary>
/// bValue goes out in slot 2, which is marked by-reference, and is then overwritten with whatever
/// is in the slot after the call. The caller's variable can change. If the target leaves the slot
/// alone, it keeps the value that was sent.
/// </summary>
public virtual  void SetAutoScale(int row, int col, ref bool bValue){ Type type = m_oThis.GetType();object[] parameters; ParameterModifier pm;ParameterModifier[] pms; parameters = new object[3] {row,col,bValue} ;pm = new ParameterModifier(3);pm[2] = true;pms = new ParameterModifier[] {pm} ;type.InvokeMember("SetAutoScale",BindingFlags.InvokeMethod,null,m_oThis,parameters,pms,System.Globalization.CultureInfo.CurrentCulture,null);bValue = (bool)parameters[2];
}
/// <summary>
/// Returns the block id as an exact long.
/// </summary>
public virtual  long GetBlockTableRecordId(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetBlockTableRecordId",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (long)res;}
/// <summary>
/// The older form takes no content index. SetBlockTableRecordId2 above adds one.
/// </summary>
public virtual  void SetBlockTableRecordId(int row, int col, long blkId, bool bAutoFit){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {row,col,blkId,bAutoFit} ;type.InvokeMember("SetBlockTableRecordId",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Block scale and block rotation each unbox an exact double.
/// </summary>
public virtual  double GetBlockScale(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetBlockScale",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (double)res;}
public virtual  void SetBlockScale(int row, int col, double blkScale){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {row,col,blkScale} ;type.InvokeMember("SetBlockScale",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// The rotation is forwarded without conversion.
/// </summary>
public virtual  double GetBlockRotation(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetBlockRotation",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (double)res;}
public virtual  void SetBlockRotation(int row, int col, double blkRotation){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {row,col,blkRotation} ;type.InvokeMember("SetBlockRotation",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Addresses the attribute by attdefId, a long id, with no content index.
/// </summary>
public virtual  string GetBlockAttributeValue(int row, int col, long attdefId){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {row,col,attdefId} ;res = type.InvokeMember("GetBlockAttributeValue",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (string)res;}
/// <summary>
/// Sends {row, col, attdefId, bstrValue}.
/// </summary>
public virtual  void SetBlockAttributeValue(int row, int col, long attdefId, string bstrValue){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {row,col,attdefId,bstrValue} ;type.InvokeMember("SetBlockAttributeValue",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// The getter takes one AcCellEdgeMask member.
/// </summary>
public virtual  ACAD_LWEIGHT GetCellGridLineWeight(int row, int col, AcCellEdgeMask edge){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {row,col,edge} ;res = type.InvokeMember("GetCellGridLineWeight",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (ACAD_LWEIGHT)res;}
/// <summary>
/// The setter takes edges as a plain int, so callers cast the enum or combine several masks, for
/// example (int)a | (int)b. The getter accepts one member only.
/// </summary>
public virtual  void SetCellGridLineWeight(int row, int col, int edges, ACAD_LWEIGHT Lineweight){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {row,col,edges,Lineweight} ;type.InvokeMember("SetCellGridLineWeight",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Wraps the color reply in a new AcadAcCmColor.
/// </summary>
public virtual  AcadAcCmColor GetCellGridColor(int row, int col, AcCellEdgeMask edge){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {row,col,edge} ;res = type.InvokeMember("GetCellGridColor",BindingFlags.InvokeMethod,null,m_oThis,parameters);return new AcadAcCmColor(res);}
/// <summary>
/// Combines the int edges with the unwrapped color handle. A null pColor throws before the call.
/// </summary>
public virtual  void SetCellGridColor(int row, int col, int edges, AcadAcCmColor pColor){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {row,col,edges,pColor.MirilixInteropHandle} ;type.InvokeMember("SetCellGridColor",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes a bool for one edge.
/// </summary>
public virtual  bool GetCellGridVisibility(int row, int col, AcCellEdgeMask edge){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {row,col,edge} ;res = type.InvokeMember("GetCellGridVisibility",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (bool)res;}
/// <summary>
/// edges is an int, as in SetCellGridLineWeight, so several edges can be sent in one call.
/// </summary>
public virtual  void SetCellGridVisibility(int row, int col, int edges, bool bValue){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {row,col,edges,bValue} ;type.InvokeMember("SetCellGridVisibility",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Sends {col, Width, cols}. The parameter Width shadows the Width property inside this method.
/// </summary>
public virtual  void InsertColumns(int col, double Width, int cols){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {col,Width,cols} ;type.InvokeMember("InsertColumns",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Sends the start column and the count.
/// </summary>
public virtual  void DeleteColumns(int col, int cols){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {col,cols} ;type.InvokeMember("DeleteColumns",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Sends {row, Height, Rows}. The parameters Height and Rows shadow the properties of the same
/// names inside this method.
/// </summary>
public virtual  void InsertRows(int row, double Height, int Rows){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {row,Height,Rows} ;type.InvokeMember("InsertRows",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Sends the start row and the count. The parameter Rows shadows the Rows property here too.
/// </summary>
public virtual  void DeleteRows(int row, int Rows){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {row,Rows} ;type.InvokeMember("DeleteRows",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// The order is both row bounds, then both column bounds, {minRow, maxRow, minCol, maxCol}, not
/// row/column pairs.
/// </summary>
public virtual  void MergeCells(int minRow, int maxRow, int minCol, int maxCol){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {minRow,maxRow,minCol,maxCol} ;type.InvokeMember("MergeCells",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Uses the same bound order as MergeCells.
/// </summary>
public virtual  void UnmergeCells(int minRow, int maxRow, int minCol, int maxCol){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {minRow,maxRow,minCol,maxCol} ;type.InvokeMember("UnmergeCells",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// The four outputs start at zero, and those zeros are what the target receives in the by-reference
/// slots.
/// </summary>
public virtual  bool IsMergedCell(int row, int col, out int minRow, out int maxRow, out int minCol, out int maxCol){ minRow =0;maxRow =0;minCol =0;maxCol =0;  Type type = m_oThis.GetType();
// A six-slot modifier marks slots 2 to 5 as by-reference. Row and column stay plain inputs, and
// the return value comes back separately in res.
object[] parameters ;ParameterModifier pm;ParameterModifier[] pms;object res;parameters = new object[6] {row,col,minRow,maxRow,minCol,maxCol} ;pm = new ParameterModifier(6);pm[2] = true;pm[3] = true;pm[4] = true;pm[5] = true;pms = new ParameterModifier[] {pm} ;res = type.InvokeMember("IsMergedCell",BindingFlags.InvokeMethod,null,m_oThis,parameters,pms,System.Globalization.CultureInfo.CurrentCulture,null);
// Example: IsMergedCell(1, 1, ...) sends {1, 1, 0, 0, 0, 0}. If the target writes 1, 2, 1, 3 into
// slots 2 to 5, the caller gets minRow 1, maxRow 2, minCol 1 and maxCol 3.
minRow = (int)parameters[2];maxRow = (int)parameters[3];minCol = (int)parameters[4];maxCol = (int)parameters[5];
// The bool result is unboxed last, after the bounds have already been copied out.
return (bool)res;}
/// <summary>
/// The older field id form takes no content index. GetFieldId2 adds one.
/// </summary>
public virtual  long GetFieldId(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetFieldId",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (long)res;}
/// <summary>
/// Sends the field id as a long in slot 2.
/// </summary>
public virtual  void SetFieldId(int row, int col, long fieldId){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {row,col,fieldId} ;type.InvokeMember("SetFieldId",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Calls with an empty argument array, which binds to the target's parameterless method.
/// </summary>
public virtual  void GenerateLayout(){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[0] {} ;type.InvokeMember("GenerateLayout",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// The single bool is sent by value.
/// </summary>
public virtual  void RecomputeTableBlock(bool bForceUpdate){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[1] {bForceUpdate} ;type.InvokeMember("RecomputeTableBlock",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// The out indexes start at zero and are sent in slots 2 and 3. The point and view vector are
/// forwarded untyped.
/// </summary>
public virtual  bool HitTest(object wpt, object wviewVec, out int resultRowIndex, out int resultColumnIndex){ resultRowIndex =0;resultColumnIndex =0;  Type type = m_oThis.GetType();
// Only slots 2 and 3 are marked by-reference, so the point and vector objects are not copied back.
object[] parameters ;ParameterModifier pm;ParameterModifier[] pms;object res;parameters = new object[4] {wpt,wviewVec,resultRowIndex,resultColumnIndex} ;pm = new ParameterModifier(4);pm[2] = true;pm[3] = true;pms = new ParameterModifier[] {pm} ;res = type.InvokeMember("HitTest",BindingFlags.InvokeMethod,null,m_oThis,parameters,pms,System.Globalization.CultureInfo.CurrentCulture,null);
// Read back before the bool result is unboxed. If the target does not write them, both stay 0.
resultRowIndex = (int)parameters[2];resultColumnIndex = (int)parameters[3];
return (bool)res;}
/// <summary>
/// Of the eight arguments, only the last two carry output. The aperture doubles and the
/// allowOutside flag are plain inputs.
/// </summary>
public virtual  void Select(object wpt, object wvwVec, object wvwxVec, double wxaper, double wyaper, bool allowOutside, out int resultRowIndex, out int resultColumnIndex){ resultRowIndex =0;resultColumnIndex =0;  Type type = m_oThis.GetType();
// An eight-slot modifier marks slots 6 and 7. The result indexes are written back into those
// positions.
object[] parameters ;ParameterModifier pm;ParameterModifier[] pms;parameters = new object[8] {wpt,wvwVec,wvwxVec,wxaper,wyaper,allowOutside,resultRowIndex,resultColumnIndex} ;pm = new ParameterModifier(8);pm[6] = true;pm[7] = true;pms = new ParameterModifier[] {pm} ;type.InvokeMember("Select",BindingFlags.InvokeMethod,null,m_oThis,parameters,pms,System.Globalization.CultureInfo.CurrentCulture,null);
// Copied out from slots 6 and 7 after the call.
resultRowIndex = (int)parameters[6];resultColumnIndex = (int)parameters[7];
}
/// <summary>
/// Ten arguments: the first six are inputs, and the four bounds, initialised to zero, are
/// by-reference outputs in slots 6 to 9.
/// </summary>
public virtual  void SelectSubRegion(object wpt1, object wpt2, object wvwVec, object wvwxVec, AcSelectType seltype, bool bIncludeCurrentSelection, out int rowMin, out int rowMax, out int colMin, out int colMax){ rowMin =0;rowMax =0;colMin =0;colMax =0;  Type type = m_oThis.GetType();
// Slots 6 to 9 are marked by-reference in one modifier that covers all ten positions.
object[] parameters ;ParameterModifier pm;ParameterModifier[] pms;parameters = new object[10] {wpt1,wpt2,wvwVec,wvwxVec,seltype,bIncludeCurrentSelection,rowMin,rowMax,colMin,colMax} ;pm = new ParameterModifier(10);pm[6] = true;pm[7] = true;pm[8] = true;pm[9] = true;pms = new ParameterModifier[] {pm} ;type.InvokeMember("SelectSubRegion",BindingFlags.InvokeMethod,null,m_oThis,parameters,pms,System.Globalization.CultureInfo.CurrentCulture,null);
// The bounds are read back in the same min/max row, then min/max column order they were sent.
rowMin = (int)parameters[6];rowMax = (int)parameters[7];colMin = (int)parameters[8];colMax = (int)parameters[9];
}
/// <summary>
/// Calls with no arguments.
/// </summary>
public virtual  void ReselectSubRegion(){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[0] {} ;type.InvokeMember("ReselectSubRegion",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Every argument is an output here, so all four slots, 0 to 3, are marked by-reference.
/// </summary>
public virtual  void GetSubSelection(out int rowMin, out int rowMax, out int colMin, out int colMax){ rowMin =0;rowMax =0;colMin =0;colMax =0;  Type type = m_oThis.GetType();
// The modifier length must equal the argument count, four here, or the modifier would not line up
// with the slots.
object[] parameters ;ParameterModifier pm;ParameterModifier[] pms;parameters = new object[4] {rowMin,rowMax,colMin,colMax} ;pm = new ParameterModifier(4);pm[0] = true;pm[1] = true;pm[2] = true;pm[3] = true;pms = new ParameterModifier[] {pm} ;type.InvokeMember("GetSubSelection",BindingFlags.InvokeMethod,null,m_oThis,parameters,pms,System.Globalization.CultureInfo.CurrentCulture,null);
// The same bound order is used as SetSubSelection sends below.
rowMin = (int)parameters[0];rowMax = (int)parameters[1];colMin = (int)parameters[2];colMax = (int)parameters[3];
}
/// <summary>
/// Sends the four bounds by value in the order GetSubSelection returns them.
/// </summary>
public virtual  void SetSubSelection(int rowMin, int rowMax, int colMin, int colMax){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {rowMin,rowMax,colMin,colMax} ;type.InvokeMember("SetSubSelection",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Calls with no arguments.
/// </summary>
public virtual  void ClearSubSelection(){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[0] {} ;type.InvokeMember("ClearSubSelection",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// The row-type form sends one AcRowType by value, and the two outputs go in slots 1 and 2 with
/// their default values.
/// </summary>
public virtual  void GetDataType(AcRowType rowType, out AcValueDataType pDataType, out AcValueUnitType pUnitType){ pDataType = AcValueDataType.acUnknownDataType;pUnitType = AcValueUnitType.acUnitless;  Type type = m_oThis.GetType();
// A three-slot modifier marks slots 1 and 2. The row type in slot 0 is input only.
object[] parameters ;ParameterModifier pm;ParameterModifier[] pms;parameters = new object[3] {rowType,pDataType,pUnitType} ;pm = new ParameterModifier(3);pm[1] = true;pm[2] = true;pms = new ParameterModifier[] {pm} ;type.InvokeMember("GetDataType",BindingFlags.InvokeMethod,null,m_oThis,parameters,pms,System.Globalization.CultureInfo.CurrentCulture,null);
// Both outputs are unboxed back into their enums after the call.
pDataType = (AcValueDataType)parameters[1];pUnitType = (AcValueUnitType)parameters[2];
}
/// <summary>
/// The setter takes rowTypes as an int, so several row types can be combined by casting and OR-ing.
/// The getter takes a single AcRowType.
/// </summary>
public virtual  void SetDataType(int rowTypes, AcValueDataType dataType, AcValueUnitType unitType){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {rowTypes,dataType,unitType} ;type.InvokeMember("SetDataType",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Takes one AcRowType and returns the format string.
/// </summary>
public virtual  string GetFormat(AcRowType rowType){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[1] {rowType} ;res = type.InvokeMember("GetFormat",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (string)res;}
/// <summary>
/// rowTypes is an int here as well, matching SetDataType.
/// </summary>
public virtual  void SetFormat(int rowTypes, string pFormat){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {rowTypes,pFormat} ;type.InvokeMember("SetFormat",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// pVal is both input and output: it is sent in slot 3, which is marked by-reference, and replaced
/// with the slot's content afterwards. A null reply makes the caller's string null.
/// </summary>
public virtual  void FormatValue(int row, int col, AcFormatOption nOption, ref string pVal){ Type type = m_oThis.GetType();object[] parameters; ParameterModifier pm;ParameterModifier[] pms; parameters = new object[4] {row,col,nOption,pVal} ;pm = new ParameterModifier(4);pm[3] = true;pms = new ParameterModifier[] {pm} ;type.InvokeMember("FormatValue",BindingFlags.InvokeMethod,null,m_oThis,parameters,pms,System.Globalization.CultureInfo.CurrentCulture,null);pVal = (string)parameters[3];
}
/// <summary>
/// The per-cell form of GetDataType. It has the same defaults, sent in slots 2 and 3.
/// </summary>
public virtual  void GetCellDataType(int row, int col, out AcValueDataType pDataType, out AcValueUnitType pUnitType){ pDataType = AcValueDataType.acUnknownDataType;pUnitType = AcValueUnitType.acUnitless;  Type type = m_oThis.GetType();
// A four-slot modifier marks slots 2 and 3. Row and column stay plain.
object[] parameters ;ParameterModifier pm;ParameterModifier[] pms;parameters = new object[4] {row,col,pDataType,pUnitType} ;pm = new ParameterModifier(4);pm[2] = true;pm[3] = true;pms = new ParameterModifier[] {pm} ;type.InvokeMember("GetCellDataType",BindingFlags.InvokeMethod,null,m_oThis,parameters,pms,System.Globalization.CultureInfo.CurrentCulture,null);
// Both outputs are unboxed back from slots 2 and 3.
pDataType = (AcValueDataType)parameters[2];pUnitType = (AcValueUnitType)parameters[3];
}
/// <summary>
/// Sends both enums by value.
/// </summary>
public virtual  void SetCellDataType(int row, int col, AcValueDataType dataType, AcValueUnitType unitType){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {row,col,dataType,unitType} ;type.InvokeMember("SetCellDataType",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Returns the cell format string, with null passed through.
/// </summary>
public virtual  string GetCellFormat(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetCellFormat",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (string)res;}
public virtual  void SetCellFormat(int row, int col, string pFormat){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {row,col,pFormat} ;type.InvokeMember("SetCellFormat",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Returns the cell value raw, with no cast, so its runtime type depends on the target.
/// </summary>
public virtual  object GetCellValue(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetCellValue",BindingFlags.InvokeMethod,null,m_oThis,parameters);return res;}
/// <summary>
/// Forwards any object as the value, with no type check in this wrapper.
/// </summary>
public virtual  void SetCellValue(int row, int col, object val){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {row,col,val} ;type.InvokeMember("SetCellValue",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Sends the text and the parse option, and leaves parsing to the target.
/// </summary>
public virtual  void SetCellValueFromText(int row, int col, string val, AcParseOption nOption){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {row,col,val,nOption} ;type.InvokeMember("SetCellValueFromText",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Sends only row and column.
/// </summary>
public virtual  void ResetCellValue(int row, int col){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {row,col} ;type.InvokeMember("ResetCellValue",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes a bool. A null reply throws.
/// </summary>
public virtual  bool IsEmpty(int nRow, int nCol){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {nRow,nCol} ;res = type.InvokeMember("IsEmpty",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (bool)res;}
/// <summary>
/// Returns the int reply of CreateContent, unboxed exactly.
/// </summary>
public virtual  int CreateContent(int nRow, int nCol, int nIndex){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nIndex} ;res = type.InvokeMember("CreateContent",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (int)res;}
/// <summary>
/// Sends {nRow, nCol, nFromIndex, nToIndex}.
/// </summary>
public virtual  void MoveContent(int nRow, int nCol, int nFromIndex, int nToIndex){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nFromIndex,nToIndex} ;type.InvokeMember("MoveContent",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Sends only row and column. No content index applies.
/// </summary>
public virtual  void DeleteContent(int nRow, int nCol){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {nRow,nCol} ;type.InvokeMember("DeleteContent",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// The content-level value is returned raw, like GetCellValue.
/// </summary>
public virtual  object GetValue(int nRow, int nCol, int nContent){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nContent} ;res = type.InvokeMember("GetValue",BindingFlags.InvokeMethod,null,m_oThis,parameters);return res;}
/// <summary>
/// Forwards acValue as given.
/// </summary>
public virtual  void SetValue(int nRow, int nCol, int nContent, object acValue){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nContent,acValue} ;type.InvokeMember("SetValue",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Sends five arguments, with the text and parse option after the addressing triple.
/// </summary>
public virtual  void SetValueFromText(int nRow, int nCol, int nContent, string szText, AcParseOption nOption){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[5] {nRow,nCol,nContent,szText,nOption} ;type.InvokeMember("SetValueFromText",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Returns the data format string, with null passed through.
/// </summary>
public virtual  string GetDataFormat(int nRow, int nCol, int nContent){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nContent} ;res = type.InvokeMember("GetDataFormat",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (string)res;}
public virtual  void SetDataFormat(int nRow, int nCol, int nContent, string szFormat){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nContent,szFormat} ;type.InvokeMember("SetDataFormat",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Returns the text of one content item as a string.
/// </summary>
public virtual  string GetTextString(int nRow, int nCol, int nContent){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nContent} ;res = type.InvokeMember("GetTextString",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (string)res;}
/// <summary>
/// Sends the text last, after row, column and content index.
/// </summary>
public virtual  void SetTextString(int nRow, int nCol, int nContent, string Text){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[4] {nRow,nCol,nContent,Text} ;type.InvokeMember("SetTextString",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes the field id as an exact long.
/// </summary>
public virtual  long GetFieldId2(int nRow, int nCol, int nContent){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nContent} ;res = type.InvokeMember("GetFieldId2",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (long)res;}
/// <summary>
/// Sends the id and an AcCellOption flag after the addressing triple.
/// </summary>
public virtual  void SetFieldId2(int nRow, int nCol, int nContent, long acDbObjectId, AcCellOption nflag){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[5] {nRow,nCol,nContent,acDbObjectId,nflag} ;type.InvokeMember("SetFieldId2",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes the block id as an exact long.
/// </summary>
public virtual  long GetBlockTableRecordId2(int nRow, int nCol, int nContent){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {nRow,nCol,nContent} ;res = type.InvokeMember("GetBlockTableRecordId2",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (long)res;}
/// <summary>
/// Reads one column's width. The write-only ColumnWidth property has no per-column read.
/// </summary>
public virtual  double GetColumnWidth(int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[1] {col} ;res = type.InvokeMember("GetColumnWidth",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (double)res;}
/// <summary>
/// Sends {col, Width}. Width here is the parameter, not the property.
/// </summary>
public virtual  void SetColumnWidth(int col, double Width){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {col,Width} ;type.InvokeMember("SetColumnWidth",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Reads one row's height as an exact double.
/// </summary>
public virtual  double GetRowHeight(int row){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[1] {row} ;res = type.InvokeMember("GetRowHeight",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (double)res;}
/// <summary>
/// Sends {row, Height}. Height here is the parameter.
/// </summary>
public virtual  void SetRowHeight(int row, double Height){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {row,Height} ;type.InvokeMember("SetRowHeight",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Minimum column width and minimum row height are read-only per index.
/// </summary>
public virtual  double GetMinimumColumnWidth(int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[1] {col} ;res = type.InvokeMember("GetMinimumColumnWidth",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (double)res;}
public virtual  double GetMinimumRowHeight(int row){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[1] {row} ;res = type.InvokeMember("GetMinimumRowHeight",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (double)res;}
/// <summary>
/// Takes one AcRowType and unboxes AcCellAlignment.
/// </summary>
public virtual  AcCellAlignment GetAlignment(AcRowType rowType){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[1] {rowType} ;res = type.InvokeMember("GetAlignment",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (AcCellAlignment)res;}
/// <summary>
/// rowTypes is an int, so callers can combine row types.
/// </summary>
public virtual  void SetAlignment(int rowTypes, AcCellAlignment cellAlignment){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {rowTypes,cellAlignment} ;type.InvokeMember("SetAlignment",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes the none-flag as bool for one row type.
/// </summary>
public virtual  bool GetBackgroundColorNone(AcRowType rowType){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[1] {rowType} ;res = type.InvokeMember("GetBackgroundColorNone",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (bool)res;}
/// <summary>
/// bValue is sent in slot 1, marked by-reference, and overwritten from the slot after the call.
/// </summary>
public virtual  void SetBackgroundColorNone(int rowTypes, ref bool bValue){ Type type = m_oThis.GetType();object[] parameters; ParameterModifier pm;ParameterModifier[] pms; parameters = new object[2] {rowTypes,bValue} ;pm = new ParameterModifier(2);pm[1] = true;pms = new ParameterModifier[] {pm} ;type.InvokeMember("SetBackgroundColorNone",BindingFlags.InvokeMethod,null,m_oThis,parameters,pms,System.Globalization.CultureInfo.CurrentCulture,null);bValue = (bool)parameters[1];
}
/// <summary>
/// Wraps the reply in a new AcadAcCmColor.
/// </summary>
public virtual  AcadAcCmColor GetBackgroundColor(AcRowType rowType){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[1] {rowType} ;res = type.InvokeMember("GetBackgroundColor",BindingFlags.InvokeMethod,null,m_oThis,parameters);return new AcadAcCmColor(res);}
/// <summary>
/// A null pColor throws NullReferenceException while the array is built.
/// </summary>
public virtual  void SetBackgroundColor(int rowTypes, AcadAcCmColor pColor){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {rowTypes,pColor.MirilixInteropHandle} ;type.InvokeMember("SetBackgroundColor",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Wraps the reply in a new color wrapper on each call.
/// </summary>
public virtual  AcadAcCmColor GetContentColor(AcRowType rowType){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[1] {rowType} ;res = type.InvokeMember("GetContentColor",BindingFlags.InvokeMethod,null,m_oThis,parameters);return new AcadAcCmColor(res);}
/// <summary>
/// Unwraps pColor before the call. Null throws.
/// </summary>
public virtual  void SetContentColor(int rowTypes, AcadAcCmColor pColor){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {rowTypes,pColor.MirilixInteropHandle} ;type.InvokeMember("SetContentColor",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Takes one AcRowType and returns the style name.
/// </summary>
public virtual  string GetTextStyle(AcRowType rowType){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[1] {rowType} ;res = type.InvokeMember("GetTextStyle",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (string)res;}
/// <summary>
/// rowTypes is an int, matching the other row-type setters.
/// </summary>
public virtual  void SetTextStyle(int rowTypes, string bstrName){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {rowTypes,bstrName} ;type.InvokeMember("SetTextStyle",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes the height as an exact double.
/// </summary>
public virtual  double GetTextHeight(AcRowType rowType){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[1] {rowType} ;res = type.InvokeMember("GetTextHeight",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (double)res;}
/// <summary>
/// Sends the int rowTypes and the double height.
/// </summary>
public virtual  void SetTextHeight(int rowTypes, double TextHeight){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {rowTypes,TextHeight} ;type.InvokeMember("SetTextHeight",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Both arguments are single enum members.
/// </summary>
public virtual  ACAD_LWEIGHT GetGridLineWeight(AcGridLineType gridLineType, AcRowType rowType){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {gridLineType,rowType} ;res = type.InvokeMember("GetGridLineWeight",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (ACAD_LWEIGHT)res;}
/// <summary>
/// Both gridLineTypes and rowTypes are ints, so one call can cover several grid line types and
/// several row types through OR-ed casts.
/// </summary>
public virtual  void SetGridLineWeight(int gridLineTypes, int rowTypes, ACAD_LWEIGHT Lineweight){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {gridLineTypes,rowTypes,Lineweight} ;type.InvokeMember("SetGridLineWeight",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Wraps the reply in a new AcadAcCmColor.
/// </summary>
public virtual  AcadAcCmColor GetGridColor(AcGridLineType gridLineType, AcRowType rowType){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {gridLineType,rowType} ;res = type.InvokeMember("GetGridColor",BindingFlags.InvokeMethod,null,m_oThis,parameters);return new AcadAcCmColor(res);}
/// <summary>
/// The int flags are sent first, then the unwrapped color handle. A null pColor throws.
/// </summary>
public virtual  void SetGridColor(int gridLineTypes, int rowTypes, AcadAcCmColor pColor){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {gridLineTypes,rowTypes,pColor.MirilixInteropHandle} ;type.InvokeMember("SetGridColor",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes a bool for one grid line type and one row type.
/// </summary>
public virtual  bool GetGridVisibility(AcGridLineType gridLineType, AcRowType rowType){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {gridLineType,rowType} ;res = type.InvokeMember("GetGridVisibility",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (bool)res;}
/// <summary>
/// Uses the same int flags as SetGridLineWeight.
/// </summary>
public virtual  void SetGridVisibility(int gridLineTypes, int rowTypes, bool bValue){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {gridLineTypes,rowTypes,bValue} ;type.InvokeMember("SetGridVisibility",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// The flag is a plain int sent as it is.
/// </summary>
public virtual  void ClearTableStyleOverrides(int flag){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[1] {flag} ;type.InvokeMember("ClearTableStyleOverrides",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes the reply into AcCellType.
/// </summary>
public virtual  AcCellType GetCellType(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetCellType",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (AcCellType)res;}
/// <summary>
/// Sends the enum in slot 2.
/// </summary>
public virtual  void SetCellType(int row, int col, AcCellType CellType){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {row,col,CellType} ;type.InvokeMember("SetCellType",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Returns the extents raw. bOuterCell is sent as the third argument.
/// </summary>
public virtual  object GetCellExtents(int row, int col, bool bOuterCell){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {row,col,bOuterCell} ;res = type.InvokeMember("GetCellExtents",BindingFlags.InvokeMethod,null,m_oThis,parameters);return res;}
/// <summary>
/// Returns the attachment point raw.
/// </summary>
public virtual  object GetAttachmentPoint(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetAttachmentPoint",BindingFlags.InvokeMethod,null,m_oThis,parameters);return res;}
/// <summary>
/// Unboxes into AcCellAlignment.
/// </summary>
public virtual  AcCellAlignment GetCellAlignment(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetCellAlignment",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (AcCellAlignment)res;}
/// <summary>
/// Sends the alignment by value.
/// </summary>
public virtual  void SetCellAlignment(int row, int col, AcCellAlignment cellAlignment){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {row,col,cellAlignment} ;type.InvokeMember("SetCellAlignment",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes a bool for one cell.
/// </summary>
public virtual  bool GetCellBackgroundColorNone(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetCellBackgroundColorNone",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (bool)res;}
/// <summary>
/// bValue is sent in slot 2, marked by-reference, and read back afterwards, the same as
/// SetBackgroundColorNone.
/// </summary>
public virtual  void SetCellBackgroundColorNone(int row, int col, ref bool bValue){ Type type = m_oThis.GetType();object[] parameters; ParameterModifier pm;ParameterModifier[] pms; parameters = new object[3] {row,col,bValue} ;pm = new ParameterModifier(3);pm[2] = true;pms = new ParameterModifier[] {pm} ;type.InvokeMember("SetCellBackgroundColorNone",BindingFlags.InvokeMethod,null,m_oThis,parameters,pms,System.Globalization.CultureInfo.CurrentCulture,null);bValue = (bool)parameters[2];
}
/// <summary>
/// Wraps the cell's background color in a new wrapper.
/// </summary>
public virtual  AcadAcCmColor GetCellBackgroundColor(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetCellBackgroundColor",BindingFlags.InvokeMethod,null,m_oThis,parameters);return new AcadAcCmColor(res);}
/// <summary>
/// A null pColor throws before the call.
/// </summary>
public virtual  void SetCellBackgroundColor(int row, int col, AcadAcCmColor pColor){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {row,col,pColor.MirilixInteropHandle} ;type.InvokeMember("SetCellBackgroundColor",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Wraps the cell content color in a new wrapper.
/// </summary>
public virtual  AcadAcCmColor GetCellContentColor(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetCellContentColor",BindingFlags.InvokeMethod,null,m_oThis,parameters);return new AcadAcCmColor(res);}
/// <summary>
/// Unwraps pColor. Null throws NullReferenceException.
/// </summary>
public virtual  void SetCellContentColor(int row, int col, AcadAcCmColor pColor){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {row,col,pColor.MirilixInteropHandle} ;type.InvokeMember("SetCellContentColor",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Returns the overrides object raw.
/// </summary>
public virtual  object GetCellStyleOverrides(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetCellStyleOverrides",BindingFlags.InvokeMethod,null,m_oThis,parameters);return res;}
/// <summary>
/// Sends only row and column.
/// </summary>
public virtual  void DeleteCellContent(int row, int col){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {row,col} ;type.InvokeMember("DeleteCellContent",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes into AcRowType for one row index.
/// </summary>
public virtual  AcRowType GetRowType(int row){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[1] {row} ;res = type.InvokeMember("GetRowType",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (AcRowType)res;}
/// <summary>
/// Returns the cell text, with null passed through.
/// </summary>
public virtual  string GetText(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetText",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (string)res;}
/// <summary>
/// Sends the text as given.
/// </summary>
public virtual  void SetText(int row, int col, string pStr){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {row,col,pStr} ;type.InvokeMember("SetText",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Returns the style name, with null passed through.
/// </summary>
public virtual  string GetCellTextStyle(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetCellTextStyle",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (string)res;}
/// <summary>
/// Sends {row, col, bstrName}.
/// </summary>
public virtual  void SetCellTextStyle(int row, int col, string bstrName){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {row,col,bstrName} ;type.InvokeMember("SetCellTextStyle",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes an exact double.
/// </summary>
public virtual  double GetCellTextHeight(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetCellTextHeight",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (double)res;}
/// <summary>
/// Sends the double height by value.
/// </summary>
public virtual  void SetCellTextHeight(int row, int col, double TextHeight){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {row,col,TextHeight} ;type.InvokeMember("SetCellTextHeight",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Unboxes into AcRotationAngle, an enum, unlike GetRotation above, which returns a double.
/// </summary>
public virtual  AcRotationAngle GetTextRotation(int row, int col){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {row,col} ;res = type.InvokeMember("GetTextRotation",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (AcRotationAngle)res;}
/// <summary>
/// Sends the enum by value.
/// </summary>
public virtual  void SetTextRotation(int row, int col, AcRotationAngle TextRotation){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {row,col,TextRotation} ;type.InvokeMember("SetTextRotation",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Both outputs start null and are sent in slots 1 and 2. The application name is input only.
/// </summary>
public virtual  void GetXData(string AppName, out object XDataType, out object XDataValue){ XDataType = null;XDataValue = null;  Type type = m_oThis.GetType();
// A three-slot modifier marks slots 1 and 2 as by-reference.
object[] parameters ;ParameterModifier pm;ParameterModifier[] pms;parameters = new object[3] {AppName,XDataType,XDataValue} ;pm = new ParameterModifier(3);pm[1] = true;pm[2] = true;pms = new ParameterModifier[] {pm} ;type.InvokeMember("GetXData",BindingFlags.InvokeMethod,null,m_oThis,parameters,pms,System.Globalization.CultureInfo.CurrentCulture,null);
// Both outputs are copied back as raw objects, with no cast.
XDataType = parameters[1];XDataValue = parameters[2];
}
/// <summary>
/// Forwards both objects as given, with no checks on their shapes.
/// </summary>
public virtual  void SetXData(object XDataType, object XDataValue){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {XDataType,XDataValue} ;type.InvokeMember("SetXData",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Calls with no arguments. The wrapper and its handle stay in place afterwards.
/// </summary>
public virtual  void Delete(){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[0] {} ;type.InvokeMember("Delete",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Wraps the reply in a new AcadDictionary.
/// </summary>
public virtual  AcadDictionary GetExtensionDictionary(){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[0] {} ;res = type.InvokeMember("GetExtensionDictionary",BindingFlags.InvokeMethod,null,m_oThis,parameters);return new AcadDictionary(res);}
/// <summary>
/// Calls with no arguments.
/// </summary>
public virtual  void Erase(){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[0] {} ;type.InvokeMember("Erase",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Returns the raw reply, not wrapped.
/// </summary>
public virtual  object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {NumberOfObjects,AngleToFill,CenterPoint} ;res = type.InvokeMember("ArrayPolar",BindingFlags.InvokeMethod,null,m_oThis,parameters);return res;}
/// <summary>
/// Sends six arguments: three counts, then three distances.
/// </summary>
public virtual  object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[6] {NumberOfRows,NumberOfColumns,NumberOfLevels,DistBetweenRows,DistBetweenCols,DistBetweenLevels} ;res = type.InvokeMember("ArrayRectangular",BindingFlags.InvokeMethod,null,m_oThis,parameters);return res;}
/// <summary>
/// Sends the bool by value.
/// </summary>
public virtual  void Highlight(bool HighlightFlag){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[1] {HighlightFlag} ;type.InvokeMember("Highlight",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Returns the copy raw. Wrapping it is left to the caller, for example through the AcadTable
/// constructor.
/// </summary>
public virtual  object Copy(){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[0] {} ;res = type.InvokeMember("Copy",BindingFlags.InvokeMethod,null,m_oThis,parameters);return res;}
/// <summary>
/// Both points are forwarded untyped.
/// </summary>
public virtual  void Move(object FromPoint, object ToPoint){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {FromPoint,ToPoint} ;type.InvokeMember("Move",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Sends the base point and the angle.
/// </summary>
public virtual  void Rotate(object BasePoint, double RotationAngle){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {BasePoint,RotationAngle} ;type.InvokeMember("Rotate",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Sends two points and the angle.
/// </summary>
public virtual  void Rotate3D(object Point1, object Point2, double RotationAngle){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[3] {Point1,Point2,RotationAngle} ;type.InvokeMember("Rotate3D",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Returns the mirrored result raw.
/// </summary>
public virtual  object Mirror(object Point1, object Point2){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {Point1,Point2} ;res = type.InvokeMember("Mirror",BindingFlags.InvokeMethod,null,m_oThis,parameters);return res;}
/// <summary>
/// Sends three points and returns the raw reply.
/// </summary>
public virtual  object Mirror3D(object Point1, object Point2, object point3){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[3] {Point1,Point2,point3} ;res = type.InvokeMember("Mirror3D",BindingFlags.InvokeMethod,null,m_oThis,parameters);return res;}
/// <summary>
/// Sends the base point and the factor.
/// </summary>
public virtual  void ScaleEntity(object BasePoint, double ScaleFactor){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[2] {BasePoint,ScaleFactor} ;type.InvokeMember("ScaleEntity",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// The matrix object is forwarded untyped.
/// </summary>
public virtual  void TransformBy(object TransformationMatrix){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[1] {TransformationMatrix} ;type.InvokeMember("TransformBy",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Calls with no arguments.
/// </summary>
public virtual  void Update(){ Type type = m_oThis.GetType();object[] parameters; parameters = new object[0] {} ;type.InvokeMember("Update",BindingFlags.InvokeMethod,null,m_oThis,parameters);
}
/// <summary>
/// Both outputs start null and are sent in slots 0 and 1, the only arguments.
/// </summary>
public virtual  void GetBoundingBox(out object MinPoint, out object MaxPoint){ MinPoint = null;MaxPoint = null;  Type type = m_oThis.GetType();
// A two-slot modifier marks both slots as by-reference.
object[] parameters ;ParameterModifier pm;ParameterModifier[] pms;parameters = new object[2] {MinPoint,MaxPoint} ;pm = new ParameterModifier(2);pm[0] = true;pm[1] = true;pms = new ParameterModifier[] {pm} ;type.InvokeMember("GetBoundingBox",BindingFlags.InvokeMethod,null,m_oThis,parameters,pms,System.Globalization.CultureInfo.CurrentCulture,null);
// The points are copied back raw, with no cast.
MinPoint = parameters[0];MaxPoint = parameters[1];
}
/// <summary>
/// Returns the intersection result raw.
/// </summary>
public virtual  object IntersectWith(object IntersectObject, AcExtendOption option){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[2] {IntersectObject,option} ;res = type.InvokeMember("IntersectWith",BindingFlags.InvokeMethod,null,m_oThis,parameters);return res;}
/// <summary>
/// Declared new, so it hides rather than overrides the inherited ToString. Calls through an
/// AcadTable-typed reference reach the handle's ToString, while calls through an object reference,
/// such as string formatting, use the inherited implementation.
/// </summary>
public virtual  new string ToString(){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[0] {} ;res = type.InvokeMember("ToString",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (string)res;}
/// <summary>
/// Forwards to the handle by name, so the lifetime object returned belongs to the handle, not to
/// this wrapper.
/// </summary>
public virtual  object GetLifetimeService(){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[0] {} ;res = type.InvokeMember("GetLifetimeService",BindingFlags.InvokeMethod,null,m_oThis,parameters);return res;}
/// <summary>
/// Invoked on the handle by name, not on this wrapper.
/// </summary>
public virtual  object InitializeLifetimeService(){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[0] {} ;res = type.InvokeMember("InitializeLifetimeService",BindingFlags.InvokeMethod,null,m_oThis,parameters);return res;}
/// <summary>
/// Forwards requestedType to the handle and casts the reply to ObjRef.
/// </summary>
public virtual  System.Runtime.Remoting.ObjRef CreateObjRef(Type requestedType){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[1] {requestedType} ;res = type.InvokeMember("CreateObjRef",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (System.Runtime.Remoting.ObjRef)res;}
/// <summary>
/// Not declared override, so it hides the inherited Equals, and code that calls Equals through an
/// object reference, such as default equality comparers, uses the inherited version. An AcadTable
/// argument is replaced by its handle, so t1.Equals(t2) asks t1's handle whether it equals t2's
/// handle.
/// </summary>
public virtual  bool Equals(object obj){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[1] {obj is AcadTable ? ((AcadTable)obj).MirilixInteropHandle : obj} ;res = type.InvokeMember("Equals",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (bool)res;}
/// <summary>
/// Hides the inherited GetHashCode in the same way. Only calls through an AcadTable-typed reference
/// reach the handle's hash.
/// </summary>
public virtual  int GetHashCode(){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[0] {} ;res = type.InvokeMember("GetHashCode",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (int)res;}
/// <summary>
/// Hides the inherited GetType and returns the handle's reported type. The m_oThis.GetType() calls
/// inside every member are made on an object-typed field, so they still use the inherited GetType
/// and are unaffected.
/// </summary>
public virtual new  Type GetType(){ Type type = m_oThis.GetType();object[] parameters; object res; parameters = new object[0] {} ;res = type.InvokeMember("GetType",BindingFlags.InvokeMethod,null,m_oThis,parameters);return (Type)res;}
}
}
