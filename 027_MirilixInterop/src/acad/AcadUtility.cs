/*
 * Wraps an object handle and forwards each public method to the member of the same name on that
 * object, using reflection late binding. The constructor stores the handle in m_oThis. Every
 * method calls GetType on that handle and passes its arguments in an object array to InvokeMember.
 * The result is then unboxed or cast to the declared return type. Methods with out parameters
 * build a ParameterModifier that marks which array slots are passed by reference, and they copy
 * those slots back after the call. The == and != operators compare wrappers by the identity of the
 * held handle, and replacing the handle through MirilixInteropHandle redirects all later calls.
 */
namespace Mirilix.Interop.acad {
    /// <summary>THIS CLASS IMPLEMENTS .NET WRAPPER OVER COM INTERACE _Utility. YOU SHOULDN'T USE THIS DIRECTLY UNLESS YOU KNOW WHAT YOU ARE DOING!!!</summary>
    [System.Runtime.InteropServices.Guid("0605FD7F-5675-42F6-8C9A-0D8A2AAAE547")]
    public class AcadUtility: InteropMirilixBase, IAcadUtility {
        /// <summary>
        /// Target of every forwarded call. The constructor gives the same reference to the base
        /// class, but the MirilixInteropHandle setter changes only this field.
        /// </summary>
        private object m_oThis;

        /// <summary>Mirilix.Interop.acad.AcadUtility Class constructor</summary>
        public AcadUtility(object acadObjectHandle) : base(acadObjectHandle) {
            // A null handle is accepted here, but every forwarded method then throws
            // NullReferenceException at m_oThis.GetType().
            m_oThis = acadObjectHandle;
        }

        /// <summary>Current Com Interface Handle or Object Reference 'this'</summary>
        public virtual object MirilixInteropHandle {
            get {
                return m_oThis;
            }
            set {
                // Swapping the handle affects later calls only. The == operator also reads this
                // value, so two wrappers can become equal or unequal as their handles change.
                m_oThis = value;
            }
        }

        /// <summary>ObjectWrapper casting operator.</summary>
        public static explicit operator Mirilix.Interop.acad.AcadUtility(ObjectWrapper obj) {
            // Builds a new wrapper on each cast. Two casts of the same ObjectWrapper give distinct
            // instances, which still compare equal with == whenever Value returns the same
            // reference.
            return new Mirilix.Interop.acad.AcadUtility(obj.Value);
        }

        /// <summary>Object reference comparison operator.</summary>
        public static bool operator == (Mirilix.Interop.acad.AcadUtility a, Mirilix.Interop.acad.AcadUtility b) {
            // Covers the same instance and the case where both sides are null.
            if(System.Object.ReferenceEquals(a, b)) return true;
            // Casting to object avoids calling this operator recursively. Exactly one null side
            // gives false.
            if(((object)a == null) || ((object)b == null)) return false;
            // Both handles are typed object, so this compares references, not values: two wrappers
            // are equal only when they hold the very same handle instance.
            return (a.MirilixInteropHandle == b.MirilixInteropHandle);
        }

        /// <summary>Object reference comparison operator.</summary>
        public static bool operator != (Mirilix.Interop.acad.AcadUtility a, Mirilix.Interop.acad.AcadUtility b) {
            return !(a == b);
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.Double AngleToReal(System.String Angle, Mirilix.Interop.acad.AcAngleUnits Unit) {
            object oResult;
            // The member is found by name when the call runs, so a misspelled name or a wrong
            // argument count fails only at run time, not at compile time.
            System.Type TGen = m_oThis.GetType();
            // Arguments must be in the target's parameter order. Unit is boxed as its enum value.
            object[] args = {
                Angle,
                Unit
            };
            oResult = TGen.InvokeMember("AngleToReal", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            // Unboxing needs exactly a boxed Double. A boxed Single or Int32 result throws
            // InvalidCastException rather than converting.
            return (System.Double)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.String AngleToString(System.Double Angle, Mirilix.Interop.acad.AcAngleUnits Unit, System.Int32 precision) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                Angle,
                Unit,
                precision
            };
            oResult = TGen.InvokeMember("AngleToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            // A reference cast to String, unlike the unboxing casts, lets a null result through as
            // null.
            return (System.String)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.Double DistanceToReal(System.String Distance, Mirilix.Interop.acad.AcUnits Unit) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                Distance,
                Unit
            };
            oResult = TGen.InvokeMember("DistanceToReal", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            // Same unboxing rule as AngleToReal: only a boxed Double result succeeds.
            return (System.Double)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.String RealToString(System.Double Value, Mirilix.Interop.acad.AcUnits Unit, System.Int32 precision) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                Value,
                Unit,
                precision
            };
            oResult = TGen.InvokeMember("RealToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.String)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual object TranslateCoordinates(object Point, Mirilix.Interop.acad.AcCoordinateSystem FromCoordSystem, Mirilix.Interop.acad.AcCoordinateSystem ToCoordSystem, System.Int32 Displacement, object OCSNormal) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            // Point and OCSNormal are forwarded as given, without conversion or checks.
            object[] args = {
                Point,
                FromCoordSystem,
                ToCoordSystem,
                Displacement,
                OCSNormal
            };
            oResult = TGen.InvokeMember("TranslateCoordinates", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            // The result is handed back uncast, so its shape depends entirely on the target.
            return (object)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual void InitializeUserInput(System.Int32 Bits, object KeyWordList) {
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                Bits,
                KeyWordList
            };
            // The value returned by InvokeMember is discarded, since this wrapper returns nothing.
            TGen.InvokeMember("InitializeUserInput", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.Int32 GetInteger(object Prompt) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                Prompt
            };
            oResult = TGen.InvokeMember("GetInteger", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            // Unboxes to Int32. A null result throws NullReferenceException here, and any other
            // boxed type throws InvalidCastException.
            return (System.Int32)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.Double GetReal(object Prompt) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                Prompt
            };
            oResult = TGen.InvokeMember("GetReal", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.Double)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.String GetInput() {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            // An empty array, not null, is passed for a member that takes no arguments.
            object[] args = {};
            oResult = TGen.InvokeMember("GetInput", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.String)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.String GetKeyword(object Prompt) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                Prompt
            };
            oResult = TGen.InvokeMember("GetKeyword", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.String)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.String GetString(System.Int32 HasSpaces, object Prompt) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            // HasSpaces goes out as an Int32, not a Boolean, matching the declared signature.
            object[] args = {
                HasSpaces,
                Prompt
            };
            oResult = TGen.InvokeMember("GetString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.String)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.Double GetAngle(object Point, object Prompt) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                Point,
                Prompt
            };
            oResult = TGen.InvokeMember("GetAngle", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.Double)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.Double AngleFromXAxis(object StartPoint, object EndPoint) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                StartPoint,
                EndPoint
            };
            oResult = TGen.InvokeMember("AngleFromXAxis", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.Double)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual object GetCorner(object Point, object Prompt) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                Point,
                Prompt
            };
            oResult = TGen.InvokeMember("GetCorner", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (object)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.Double GetDistance(object Point, object Prompt) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                Point,
                Prompt
            };
            oResult = TGen.InvokeMember("GetDistance", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.Double)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.Double GetOrientation(object Point, object Prompt) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                Point,
                Prompt
            };
            oResult = TGen.InvokeMember("GetOrientation", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.Double)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual object GetPoint(object Point, object Prompt) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                Point,
                Prompt
            };
            oResult = TGen.InvokeMember("GetPoint", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (object)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual object PolarPoint(object Point, System.Double Angle, System.Double Distance) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            // Angle and Distance are boxed Doubles, and Point is forwarded as is.
            object[] args = {
                Point,
                Angle,
                Distance
            };
            oResult = TGen.InvokeMember("PolarPoint", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (object)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual void CreateTypedArray(out object varArr, System.Int32 Type, object[] inArgs) {
            // An out parameter must be assigned before it can be read into args, so it starts as
            // null. That null fills slot 0 of the array sent to the target.
            varArr = default(object);
            System.Type TGen = m_oThis.GetType();
            // inArgs is placed as a single element, so the target receives the whole array as its
            // third argument rather than as separate arguments.
            object[] args = {
                varArr,
                Type,
                inArgs
            };
            // One modifier whose length, 3, matches the number of entries in args.
            System.Reflection.ParameterModifier[] ParamMod = {
                new System.Reflection.ParameterModifier(3)
            };
            // Marks slot 0 as by-reference, so the value the target writes back lands in args[0].
            ParamMod[0][0] = true;
            // This longer overload is needed because the short one takes no modifiers.
            // CurrentCulture governs any argument conversion.
            TGen.InvokeMember("CreateTypedArray", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args, ParamMod, System.Globalization.CultureInfo.CurrentCulture, null);
            // Read only after the call: args[0] now holds what the target wrote, and is still null
            // if it wrote nothing.
            varArr = ((object)(args[0]));
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual void GetEntity(out object Object, out object PickedPoint, object Prompt) {
            Object = default(object);
            PickedPoint = default(object);
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                Object,
                PickedPoint,
                Prompt
            };
            // Three slots: 0 and 1 are by-reference for the entity and the picked point, and
            // Prompt at 2 stays by value.
            System.Reflection.ParameterModifier[] ParamMod = {
                new System.Reflection.ParameterModifier(3)
            };
            ParamMod[0][0] = true;
            ParamMod[0][1] = true;
            TGen.InvokeMember("GetEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args, ParamMod, System.Globalization.CultureInfo.CurrentCulture, null);
            // Copied back from the same positions they were placed in. Reordering args without
            // moving these reads would cross the two outputs.
            Object = ((object)(args[0]));
            PickedPoint = ((object)(args[1]));
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual void Prompt(System.String Message) {
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                Message
            };
            TGen.InvokeMember("Prompt", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual void GetSubEntity(out object Object, out object PickedPoint, out object transMatrix, out object ContextData, object Prompt) {
            Object = default(object);
            PickedPoint = default(object);
            transMatrix = default(object);
            ContextData = default(object);
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                Object,
                PickedPoint,
                transMatrix,
                ContextData,
                Prompt
            };
            // Five slots to match the five arguments, of which the first four are outputs.
            System.Reflection.ParameterModifier[] ParamMod = {
                new System.Reflection.ParameterModifier(5)
            };
            ParamMod[0][0] = true;
            ParamMod[0][1] = true;
            ParamMod[0][2] = true;
            ParamMod[0][3] = true;
            TGen.InvokeMember("GetSubEntity", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args, ParamMod, System.Globalization.CultureInfo.CurrentCulture, null);
            // Each out parameter is read from its own slot, 0 through 3, in the order args was
            // built.
            Object = ((object)(args[0]));
            PickedPoint = ((object)(args[1]));
            transMatrix = ((object)(args[2]));
            ContextData = ((object)(args[3]));
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.Boolean IsURL(System.String URL) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                URL
            };
            oResult = TGen.InvokeMember("IsURL", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.Boolean)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual void GetRemoteFile(System.String URL, out System.String LocalFile, System.Boolean IgnoreCache) {
            // Starts as an empty string, so slot 1 carries a String rather than null into the
            // call.
            LocalFile = System.String.Empty;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                URL,
                LocalFile,
                IgnoreCache
            };
            System.Reflection.ParameterModifier[] ParamMod = {
                new System.Reflection.ParameterModifier(3)
            };
            // Only slot 1 is by-reference. URL at 0 and IgnoreCache at 2 remain inputs.
            ParamMod[0][1] = true;
            TGen.InvokeMember("GetRemoteFile", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args, ParamMod, System.Globalization.CultureInfo.CurrentCulture, null);
            // The String cast accepts null, so a target that writes null leaves LocalFile null
            // despite the empty start.
            LocalFile = ((System.String)(args[1]));
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual void PutRemoteFile(System.String URL, System.String LocalFile) {
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                URL,
                LocalFile
            };
            TGen.InvokeMember("PutRemoteFile", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.Boolean IsRemoteFile(System.String LocalFile, out System.String URL) {
            // Initialised first so the out parameter can be put into args at slot 1.
            URL = System.String.Empty;
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                LocalFile,
                URL
            };
            System.Reflection.ParameterModifier[] ParamMod = {
                new System.Reflection.ParameterModifier(2)
            };
            ParamMod[0][1] = true;
            // One call yields two results: the Boolean return comes from oResult and the URL from
            // args[1].
            oResult = TGen.InvokeMember("IsRemoteFile", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args, ParamMod, System.Globalization.CultureInfo.CurrentCulture, null);
            URL = ((System.String)(args[1]));
            return (System.Boolean)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.Boolean LaunchBrowserDialog(out System.String SelectedURL, System.String DialogTitle, System.String OpenButtonCaption, System.String StartPageURL, System.String RegistryRootKey, System.Boolean OpenButtonAlwaysEnabled) {
            // Starts empty and is placed in slot 0, the only output among six arguments.
            SelectedURL = System.String.Empty;
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                SelectedURL,
                DialogTitle,
                OpenButtonCaption,
                StartPageURL,
                RegistryRootKey,
                OpenButtonAlwaysEnabled
            };
            System.Reflection.ParameterModifier[] ParamMod = {
                new System.Reflection.ParameterModifier(6)
            };
            // Only the first of the six slots is marked by-reference. DialogTitle through
            // OpenButtonAlwaysEnabled are inputs.
            ParamMod[0][0] = true;
            oResult = TGen.InvokeMember("LaunchBrowserDialog", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args, ParamMod, System.Globalization.CultureInfo.CurrentCulture, null);
            SelectedURL = ((System.String)(args[0]));
            // Unboxing requires a boxed Boolean result. A null result throws
            // NullReferenceException.
            return (System.Boolean)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual void SendModelessOperationStart(System.String Context) {
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                Context
            };
            TGen.InvokeMember("SendModelessOperationStart", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual void SendModelessOperationEnded(System.String Context) {
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                Context
            };
            TGen.InvokeMember("SendModelessOperationEnded", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.String GetObjectIdString(object Object, System.Boolean bHex) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                Object,
                bHex
            };
            oResult = TGen.InvokeMember("GetObjectIdString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.String)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.String ToString() {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {};
            // Declared virtual rather than override, so this hides the inherited ToString. A call
            // through an object-typed reference runs the inherited method, while a call through
            // this class forwards to the held object by name.
            oResult = TGen.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.String)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual object GetLifetimeService() {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {};
            // The call targets the held object, not this wrapper.
            oResult = TGen.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (object)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual object InitializeLifetimeService() {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {};
            oResult = TGen.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (object)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                requestedType
            };
            oResult = TGen.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            // The cast to ObjRef throws InvalidCastException for any other non-null result.
            return (System.Runtime.Remoting.ObjRef)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.Boolean Equals(object obj) {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {
                obj is AcadUtility ? ((AcadUtility)obj).MirilixInteropHandle : obj
            };
            oResult = TGen.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            // Unlike ==, which compares handle references, this result comes from the held object.
            // Because it hides rather than overrides Equals, callers typed as object do not reach
            // it.
            return (System.Boolean)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.Int32 GetHashCode() {
            object oResult;
            System.Type TGen = m_oThis.GetType();
            object[] args = {};
            // Hides the inherited GetHashCode in the same way as ToString. Collections that hash
            // through object, such as Dictionary, get the inherited hash, not this forwarded one.
            oResult = TGen.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.Int32)oResult;
        }

        /// <summary>Wraps COM dynamic method invoke</summary>
        public virtual System.Type GetType() {
            object oResult;
            // m_oThis is typed object, so this line calls Object.GetType and not this method,
            // which means there is no recursion.
            System.Type TGen = m_oThis.GetType();
            object[] args = {};
            // Invokes a member named GetType on the held object by reflection. Whatever it returns
            // is then cast to Type.
            oResult = TGen.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, m_oThis, args);
            return (System.Type)oResult;
        }
    } //AcadUtility
} //Mirilix.Interop.acad
