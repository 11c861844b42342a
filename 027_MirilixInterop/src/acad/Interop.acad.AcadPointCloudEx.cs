/*
 * Wraps a late-bound object held as a plain object and exposes its methods and properties, such as
 * Move, Rotate, Layer and Stylization, by forwarding each call by name through reflection. Each
 * forwarding member reads the runtime type of the stored handle and calls Type.InvokeMember with
 * the member name and an argument array. It then casts the result, wraps it in another wrapper
 * type, or returns it raw. The handle lives in m_oThis, set by the constructor and replaceable
 * through MirilixInteropHandle; forwarding members read it at call time, so replacing it redirects
 * later calls. Events go through a provider built lazily from the handle, and == compares handles
 * by reference while Equals and GetHashCode ask the wrapped object.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Reflection;
    
    /// <summary>
    /// Exposed to COM under the fixed GUID in the attribute, with IAcadObjectEvents declared as its
    /// outgoing event interface. The class keeps no entity data of its own, only the handle and the
    /// lazily built event provider.
    /// </summary>
    [System.Runtime.InteropServices.Guid("F3448242-A117-4E8E-97A4-646EB9CC2565")]
    [System.Runtime.InteropServices.ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class AcadPointCloudEx :
		InteropMirilixBase, 
		IAcadPointCloudEx2,
		IAcadPointCloudEx,
		IAcadEntity,
		IAcadObject,
		IAcadObjectEvents_Event
	{
        
        /// <summary>
        /// The wrapped object that every forwarded call targets, assigned by the constructor and by
        /// the MirilixInteropHandle setter. No member tests it for null, so with a null handle each
        /// forwarding member throws NullReferenceException when it calls GetType.
        /// </summary>
        private object m_oThis;
        /// <summary>
        /// Stays null until EventProvider is first read; the Modified accessors read EventProvider,
        /// so the first subscription or removal creates it.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;
        
        /// <summary>
        /// Created on first access, from whatever m_oThis holds at that moment. After that it keeps
        /// that object even if MirilixInteropHandle is later set to another one.
        /// </summary>
        public IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                // The provider is built only once; later reads return the same instance, so
                // handlers added and removed through Modified all land on one provider.
                if ((m_oEventProvider == null))
                {
                    m_oEventProvider = new IAcadObjectEvents_EventProvider(m_oThis);
                }
                return m_oEventProvider;
            }
        }
        
        /// <summary>
        /// Raised whenever the specified object is changed.
        /// </summary>
        public event IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add
            {
                // Going through the property rather than the field makes sure the provider exists
                // before the handler is attached.
                EventProvider.Modified += value;
            }
            remove
            {
                // Removal reaches the same provider instance that took the add, so a handler is
                // still found there after the handle has been replaced.
                EventProvider.Modified -= value;
            }
        }
        
        /// <summary>
        /// Builds a new wrapper around obj.Value without checking what that value is, so an object
        /// lacking a member fails only when that member is forwarded. A null obj throws
        /// NullReferenceException when Value is read.
        /// </summary>
        public static explicit operator AcadPointCloudEx(ObjectWrapper obj)
        {
            AcadPointCloudEx ret = new AcadPointCloudEx(obj.Value);
            return ret;
        }
        
        
        /// <summary>
        /// Tests for referential equality. 
        /// A == B iff they refer to the same external COM object.
        /// </summary>
        /// <param name="a">The first value to test</param>
        /// <param name="b">The second value to test</param>
        public static bool operator ==(AcadPointCloudEx a, AcadPointCloudEx b)
        {
            // The same wrapper instance on both sides, or null on both sides, returns true at
            // once.
            if (object.ReferenceEquals(a, b)) return true;
            // Casting to object makes these null tests a plain reference comparison instead of
            // re-entering this operator; one null side with the other non-null gives false.
            if ((((object)a) == null) || (((object)b) == null)) return false;
            // MirilixInteropHandle is typed object, so this is reference equality on the wrapped
            // objects. Two wrappers are equal only when they hold the very same runtime object
            // reference.
            return (a.MirilixInteropHandle == b.MirilixInteropHandle);
        }
        
        public static bool operator !=(AcadPointCloudEx a, AcadPointCloudEx b)
        {
            // Defined as the negation of ==, so the two operators can never disagree, null
            // operands included.
            return !(a == b);
        }
        
        /// <summary>
        /// The handle goes to the base constructor and is also kept in m_oThis, which is the field
        /// every forwarding member here reads.
        /// </summary>
        public AcadPointCloudEx(object acadObjectHandle) : 
                base(acadObjectHandle)
        {
            m_oThis = acadObjectHandle;
        }
        
		#region IAcadPointCloudEx Implementation
		
		#region Commands Capabilities

        /// <summary>
        /// Fetches extended data for AppName through a late-bound call whose second and third
        /// parameters are by reference, then copies what the callee wrote into the two out
        /// parameters.
        /// </summary>
        public virtual void GetXData(string AppName, out System.Object XDataType, out System.Object XDataValue)
        {
            // Out parameters must be assigned before use, and these nulls become the starting
            // contents of the by-reference slots in the argument array.
            XDataType = null;
            XDataValue = null;
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    AppName,
                    XDataType,
                    XDataValue};
            // One modifier spans all three arguments; slot 0 stays false, so AppName goes by
            // value, while slots 1 and 2 are flagged by reference so the callee can write into
            // aoArguments[1] and aoArguments[2].
            System.Reflection.ParameterModifier pfnArguments = new ParameterModifier(3);
            pfnArguments[1] = true;
            pfnArguments[2] = true;
            ParameterModifier[] pfnReturn = new ParameterModifier[] { pfnArguments };
            // This overload takes the modifier array, the current culture and no named parameters;
            // the shorter overload used by other members passes no modifiers, so no slot would be
            // marked by reference.
            thisType.InvokeMember("GetXData", BindingFlags.InvokeMethod, null, m_oThis, aoArguments, pfnReturn, System.Globalization.CultureInfo.CurrentCulture, null);
            // Trace: aoArguments starts as {AppName, null, null}; after the call slots 1 and 2
            // hold the values the callee wrote, and they are handed back uncast.
            XDataType = aoArguments[1];
            XDataValue = aoArguments[2];
        }
        
        /// <summary>
        /// Both values go straight through as a two-element array; nothing is converted or wrapped
        /// on either side.
        /// </summary>
        public virtual void SetXData(object XDataType, object XDataValue)
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                    XDataType,
                    XDataValue};
                thisType.InvokeMember("SetXData", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
        }

        /// <summary>
        /// Only forwards; the wrapper's handle and event provider are left as they are, so later
        /// calls still target the same object.
        /// </summary>
        public virtual void Delete()
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                };
                thisType.InvokeMember("Delete", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
        }

        /// <summary>
        /// Each call wraps the returned object in a fresh AcadDictionary, so two calls give two
        /// distinct wrapper instances even when the returned objects are the same.
        /// </summary>
        public virtual AcadDictionary GetExtensionDictionary()
        {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    };
            object oReturnVal = thisType.InvokeMember("GetExtensionDictionary", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
            AcadDictionary _replyReturn;
            _replyReturn = new AcadDictionary(oReturnVal);
            return _replyReturn;
        }

        /// <summary>
        /// Same forwarding as Delete, with an empty argument array; nothing on the wrapper is
        /// cleared.
        /// </summary>
        public virtual void Erase()
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                };
                thisType.InvokeMember("Erase", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
        }

        /// <summary>
        /// Arguments are boxed in declaration order, which has to match the target's parameter
        /// order since binding is by position. The result comes back as a raw object, not wrapped.
        /// </summary>
        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                        NumberOfObjects,
                        AngleToFill,
                        CenterPoint};
                object oReturnVal = thisType.InvokeMember("ArrayPolar", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
            return oReturnVal;
        }

        /// <summary>
        /// Six positional arguments: three int counts, then three double spacings. Swapping two
        /// arguments of the same type would still bind but change what the callee receives.
        /// </summary>
        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                        NumberOfRows,
                        NumberOfColumns,
                        NumberOfLevels,
                        DistBetweenRows,
                        DistBetweenCols,
                        DistBetweenLevels};
                object oReturnVal = thisType.InvokeMember("ArrayRectangular", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
            return oReturnVal;
        }

        /// <summary>
        /// The bool is boxed and passed unchanged.
        /// </summary>
        public virtual void Highlight(bool HighlightFlag)
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                        HighlightFlag};
                thisType.InvokeMember("Highlight", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
        }

        /// <summary>
        /// The object produced by the callee is returned without a wrapper; the caller has to wrap
        /// it to use members of this class on it.
        /// </summary>
        public virtual object Copy()
        {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    };
            object oReturnVal = thisType.InvokeMember("Copy", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
            return oReturnVal;
        }

        /// <summary>
        /// FromPoint and ToPoint are passed exactly as supplied; this class neither builds nor
        /// checks point values.
        /// </summary>
        public virtual void Move(object FromPoint, object ToPoint)
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                        FromPoint,
                        ToPoint};
                thisType.InvokeMember("Move", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
        }

        /// <summary>
        /// Same as Move, with a boxed double angle as the second argument.
        /// </summary>
        public virtual void Rotate(object BasePoint, double RotationAngle)
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                        BasePoint,
                        RotationAngle};
                thisType.InvokeMember("Rotate", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
        }

        /// <summary>
        /// Three positional arguments: two points, then the angle.
        /// </summary>
        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                        Point1,
                        Point2,
                        RotationAngle};
                thisType.InvokeMember("Rotate3D", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
        }

        /// <summary>
        /// The result is returned raw, as with Copy.
        /// </summary>
        public virtual object Mirror(object Point1, object Point2)
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                        Point1,
                        Point2};
                object oReturnVal = thisType.InvokeMember("Mirror", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
            return oReturnVal;
        }

        /// <summary>
        /// The three points are passed in the order given; the lower-case third parameter name has
        /// no effect, since binding is positional.
        /// </summary>
        public virtual object Mirror3D(object Point1, object Point2, object point3)
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                        Point1,
                        Point2,
                        point3};
                object oReturnVal = thisType.InvokeMember("Mirror3D", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
            return oReturnVal;
        }

        /// <summary>
        /// BasePoint and ScaleFactor are forwarded in that order.
        /// </summary>
        public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                        BasePoint,
                        ScaleFactor};
                thisType.InvokeMember("ScaleEntity", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
        }

        /// <summary>
        /// The matrix object is forwarded as the single argument without inspection.
        /// </summary>
        public virtual void TransformBy(object TransformationMatrix)
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                        TransformationMatrix};
                thisType.InvokeMember("TransformBy", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
        }

        /// <summary>
        /// Forwarded with an empty argument array, like Delete and Erase.
        /// </summary>
        public virtual void Update()
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                };
                thisType.InvokeMember("Update", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
        }
        
        /// <summary>
        /// Same by-reference pattern as GetXData, but both slots are outputs and there is no input
        /// argument.
        /// </summary>
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
        {
            MinPoint = null;
            MaxPoint = null;
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    MinPoint,
                    MaxPoint};
            // A two-slot modifier with both entries set, so aoArguments[0] and aoArguments[1] are
            // passed by reference.
            System.Reflection.ParameterModifier pfnArguments = new ParameterModifier(2);
            pfnArguments[0] = true;
            pfnArguments[1] = true;
            ParameterModifier[] pfnReturn = new ParameterModifier[] { pfnArguments };
            thisType.InvokeMember("GetBoundingBox", BindingFlags.InvokeMethod, null, m_oThis, aoArguments, pfnReturn, System.Globalization.CultureInfo.CurrentCulture, null);
            // The callee's values are read back from the array by index and returned uncast.
            MinPoint = aoArguments[0];
            MaxPoint = aoArguments[1];
        }

        /// <summary>
        /// The enum value is boxed as AcExtendOption and passed after the other object; the result
        /// comes back raw.
        /// </summary>
        public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                        IntersectObject,
                        option};
                object oReturnVal = thisType.InvokeMember("IntersectWith", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
            return oReturnVal;
        }
        
        #endregion
        
        #region Properties
        
        /// <summary>
        /// Property reads use BindingFlags.GetProperty with a null argument array. A string cast on
        /// a null result gives null; a result of any other type throws InvalidCastException.
        /// </summary>
        public virtual string Handle
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("Handle", BindingFlags.GetProperty, null, m_oThis, null);
                string returnValue;
                returnValue = ((string)(oReturnVal));
                return returnValue;
            }
        }
        
        /// <summary>
        /// Read-only; same string cast as Handle.
        /// </summary>
        public virtual string ObjectName
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("ObjectName", BindingFlags.GetProperty, null, m_oThis, null);
                string returnValue;
                returnValue = ((string)(oReturnVal));
                return returnValue;
            }
        }
        
        /// <summary>
        /// Unboxing needs the result to be boxed exactly as a long; a value boxed as int or another
        /// numeric type throws InvalidCastException instead of being widened.
        /// </summary>
        public virtual long ObjectID
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("ObjectID", BindingFlags.GetProperty, null, m_oThis, null);
                long returnValue;
                returnValue = ((long)(oReturnVal));
                return returnValue;
            }
        }
        
        /// <summary>
        /// Returned raw, with no wrapper, unlike Database.
        /// </summary>
        public virtual object Application
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("Application", BindingFlags.GetProperty, null, m_oThis, null);
                object returnValue;
                returnValue = oReturnVal;
                return returnValue;
            }
        }

        /// <summary>
        /// Wraps the result in a new AcadDatabase on every read, so repeated reads give distinct
        /// wrapper instances.
        /// </summary>
        public virtual AcadDatabase Database
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("Database", BindingFlags.GetProperty, null, m_oThis, null);
                AcadDatabase returnValue;
                returnValue = new AcadDatabase(oReturnVal);
                return returnValue;
            }
        }
        
        /// <summary>
        /// Unboxed straight to bool; a null result throws NullReferenceException and a non-bool
        /// result throws InvalidCastException.
        /// </summary>
        public virtual bool HasExtensionDictionary
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("HasExtensionDictionary", BindingFlags.GetProperty, null, m_oThis, null);
                bool returnValue;
                returnValue = ((bool)(oReturnVal));
                return returnValue;
            }
        }
        
        /// <summary>
        /// Same exact-type unboxing rule as ObjectID.
        /// </summary>
        public virtual long OwnerID
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("OwnerID", BindingFlags.GetProperty, null, m_oThis, null);
                long returnValue;
                returnValue = ((long)(oReturnVal));
                return returnValue;
            }
        }
        
        /// <summary>
        /// Returned raw, like Application.
        /// </summary>
        public virtual object Document
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("Document", BindingFlags.GetProperty, null, m_oThis, null);
                object returnValue;
                returnValue = oReturnVal;
                return returnValue;
            }
        }
        
        /// <summary>
        /// Each read builds a fresh AcadAcCmColor around the returned object.
        /// </summary>
        public virtual AcadAcCmColor TrueColor
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
            object oReturnVal = thisType.InvokeMember("TrueColor", BindingFlags.GetProperty, null, m_oThis, null );
            AcadAcCmColor returnValue;
            returnValue = new AcadAcCmColor( oReturnVal );
            return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            // The setter unwraps the given color and passes its handle, not the wrapper, to the
            // target; a null value throws NullReferenceException here.
            object[] aoArguments = new object[] {
                    value.MirilixInteropHandle};
            thisType.InvokeMember("TrueColor", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }
        
        /// <summary>
        /// Setters pass the value in a one-element array with BindingFlags.SetProperty; strings go
        /// through as given, null included.
        /// </summary>
        public virtual string Layer
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("Layer", BindingFlags.GetProperty, null, m_oThis, null);
                string returnValue;
                returnValue = ((string)(oReturnVal));
                return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    value};
            thisType.InvokeMember("Layer", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }
        
        public virtual string Linetype
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("Linetype", BindingFlags.GetProperty, null, m_oThis, null);
                string returnValue;
                returnValue = ((string)(oReturnVal));
                return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    value};
            thisType.InvokeMember("Linetype", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }
        
        /// <summary>
        /// The read must be boxed as a double to unbox; the setter boxes the double it is given.
        /// </summary>
        public virtual double LinetypeScale
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("LinetypeScale", BindingFlags.GetProperty, null, m_oThis, null);
                double returnValue;
                returnValue = ((double)(oReturnVal));
                return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    value};
            thisType.InvokeMember("LinetypeScale", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }
        
        /// <summary>
        /// Read with bool unboxing and written as a boxed bool.
        /// </summary>
        public virtual bool Visible
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("Visible", BindingFlags.GetProperty, null, m_oThis, null);
                bool returnValue;
                returnValue = ((bool)(oReturnVal));
                return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    value};
            thisType.InvokeMember("Visible", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }
        
        public virtual string PlotStyleName
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("PlotStyleName", BindingFlags.GetProperty, null, m_oThis, null);
                string returnValue;
                returnValue = ((string)(oReturnVal));
                return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    value};
            thisType.InvokeMember("PlotStyleName", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }

        /// <summary>
        /// Unboxed straight to ACAD_LWEIGHT; this works when the boxed value is that enum or its
        /// own underlying integer type, and throws InvalidCastException otherwise.
        /// </summary>
        public virtual ACAD_LWEIGHT Lineweight
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("Lineweight", BindingFlags.GetProperty, null, m_oThis, null);
                ACAD_LWEIGHT returnValue;
                returnValue = ((ACAD_LWEIGHT)(oReturnVal));
                return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    value};
            thisType.InvokeMember("Lineweight", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }
        
        /// <summary>
        /// Exchanged as a string in both directions; nothing is parsed here.
        /// </summary>
        public virtual string EntityTransparency
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("EntityTransparency", BindingFlags.GetProperty, null, m_oThis, null);
                string returnValue;
                returnValue = ((string)(oReturnVal));
                return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    value};
            thisType.InvokeMember("EntityTransparency", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }
        
        /// <summary>
        /// A fresh AcadHyperlinks wrapper is built on each read; no setter is forwarded.
        /// </summary>
        public virtual AcadHyperlinks Hyperlinks
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("Hyperlinks", BindingFlags.GetProperty, null, m_oThis, null);
                AcadHyperlinks returnValue;
                returnValue = new AcadHyperlinks(oReturnVal);
                return returnValue;
            }
        }
        
        public virtual string Material
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("Material", BindingFlags.GetProperty, null, m_oThis, null);
                string returnValue;
                returnValue = ((string)(oReturnVal));
                return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    value};
            thisType.InvokeMember("Material", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }
        
        /// <summary>
        /// Read-only string.
        /// </summary>
        public virtual string EntityName
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("EntityName", BindingFlags.GetProperty, null, m_oThis, null);
                string returnValue;
                returnValue = ((string)(oReturnVal));
                return returnValue;
            }
        }
        
        /// <summary>
        /// Unboxed to int; a value boxed as any other type, such as short or long, throws
        /// InvalidCastException.
        /// </summary>
        public virtual int EntityType
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("EntityType", BindingFlags.GetProperty, null, m_oThis, null);
                int returnValue;
                returnValue = ((int)(oReturnVal));
                return returnValue;
            }
        }

        /// <summary>
        /// The member name passed is the lower-case "color", exactly as in the string; getter and
        /// setter use the same name.
        /// </summary>
        public virtual ACAD_COLOR color
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("color", BindingFlags.GetProperty, null, m_oThis, null);
                ACAD_COLOR returnValue;
                returnValue = ((ACAD_COLOR)(oReturnVal));
                return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    value};
            thisType.InvokeMember("color", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }
		
		/// <summary>
		/// Same enum rule as Lineweight: reads are unboxed to AcPointCloudExStylizationType, and
		/// the setter boxes the enum value.
		/// </summary>
		public virtual AcPointCloudExStylizationType Stylization
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("Stylization", BindingFlags.GetProperty, null, m_oThis, null);
                AcPointCloudExStylizationType returnValue;
                returnValue = ((AcPointCloudExStylizationType)(oReturnVal));
                return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    value};
            thisType.InvokeMember("Stylization", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }
        
        public virtual string ColorScheme
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("ColorScheme", BindingFlags.GetProperty, null, m_oThis, null);
                string returnValue;
                returnValue = ((string)(oReturnVal));
                return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    value};
            thisType.InvokeMember("ColorScheme", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }
        
        /// <summary>
        /// Read and written as a raw object: the getter returns whatever the callee gives, and the
        /// setter passes the caller's object on unchanged.
        /// </summary>
        public virtual object InsertionPoint
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("InsertionPoint", BindingFlags.GetProperty, null, m_oThis, null);
                object returnValue;
                returnValue = oReturnVal;
                return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    value};
            thisType.InvokeMember("InsertionPoint", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }
        
        /// <summary>
        /// A double in both directions, with the same unboxing rule as LinetypeScale.
        /// </summary>
        public virtual double Rotation
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("Rotation", BindingFlags.GetProperty, null, m_oThis, null);
                double returnValue;
                returnValue = ((double)(oReturnVal));
                return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    value};
            thisType.InvokeMember("Rotation", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }
        
        /// <summary>
        /// The lower-case member name is passed exactly as written.
        /// </summary>
        public virtual double scale
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("scale", BindingFlags.GetProperty, null, m_oThis, null);
                double returnValue;
                returnValue = ((double)(oReturnVal));
                return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    value};
            thisType.InvokeMember("scale", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }
        
        public virtual string Name
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("Name", BindingFlags.GetProperty, null, m_oThis, null);
                string returnValue;
                returnValue = ((string)(oReturnVal));
                return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    value};
            thisType.InvokeMember("Name", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }
        
        /// <summary>
        /// Read-only; no setter is forwarded.
        /// </summary>
        public virtual string Path
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("Path", BindingFlags.GetProperty, null, m_oThis, null);
                string returnValue;
                returnValue = ((string)(oReturnVal));
                return returnValue;
            }
        }

        /// <summary>
        /// The boolean properties from here on share one pattern: bool unboxing on read, a boxed
        /// bool on write.
        /// </summary>
        public virtual bool ShowCropped
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("ShowCropped", BindingFlags.GetProperty, null, m_oThis, null);
                bool returnValue;
                returnValue = ((bool)(oReturnVal));
                return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    value};
            thisType.InvokeMember("ShowCropped", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }
        
        public virtual bool Locked
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("Locked", BindingFlags.GetProperty, null, m_oThis, null);
                bool returnValue;
                returnValue = ((bool)(oReturnVal));
                return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    value};
            thisType.InvokeMember("Locked", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }
        
        public virtual bool Geolocate
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("Geolocate", BindingFlags.GetProperty, null, m_oThis, null);
                bool returnValue;
                returnValue = ((bool)(oReturnVal));
                return returnValue;
            }
            set
            {
			System.Type thisType = this.m_oThis.GetType();
            object[] aoArguments = new object[] {
                    value};
            thisType.InvokeMember("Geolocate", BindingFlags.SetProperty, null, m_oThis, aoArguments );
            }
        }
        
        /// <summary>
        /// Read-only string.
        /// </summary>
        public virtual string Unit
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("Unit", BindingFlags.GetProperty, null, m_oThis, null);
                string returnValue;
                returnValue = ((string)(oReturnVal));
                return returnValue;
            }
        }
        
        /// <summary>
        /// Read-only double; the result must be boxed as a double.
        /// </summary>
        public virtual double UnitFactor
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("UnitFactor", BindingFlags.GetProperty, null, m_oThis, null);
                double returnValue;
                returnValue = ((double)(oReturnVal));
                return returnValue;
            }
        }
        
        /// <summary>
        /// Read-only string, cast the same way as Handle.
        /// </summary>
        public virtual string Segmentation
        {
            get
            {
			System.Type thisType = this.m_oThis.GetType();
                object oReturnVal = thisType.InvokeMember("Segmentation", BindingFlags.GetProperty, null, m_oThis, null);
                string returnValue;
                returnValue = ((string)(oReturnVal));
                return returnValue;
            }
        }
		#endregion
		
		#endregion
		
		#region Mirilix Interop Handle
		
		/// <summary>
		/// Get returns and set replaces m_oThis directly. Every forwarding member reads the field
		/// at call time, so after a set all later calls go to the new object, and == compares this
		/// value by reference.
		/// </summary>
		public virtual object MirilixInteropHandle
		{
			get { return this.m_oThis; }
			set { this.m_oThis = value; }
		}
		
		#endregion
        
        #region ToString
        /// <summary>
        /// Declared virtual rather than override, so it opens a new slot: a call through a
        /// reference typed as object or as a base class does not reach this method. Here it
        /// forwards ToString by name and casts the result to string.
        /// </summary>
        public virtual string ToString()
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                    };
                object oReturnVal = thisType.InvokeMember("ToString", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
            string returnValue;
            returnValue = ((string)(oReturnVal));
            return returnValue;
        }
        
        #endregion
        
        #region GetLifetimeService
        /// <summary>
        /// Forwarded by name to the wrapped object; the result is returned raw.
        /// </summary>
        public virtual object GetLifetimeService()
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                    };
                object oReturnVal = thisType.InvokeMember("GetLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
            object returnValue;
            returnValue = oReturnVal;
            return returnValue;
        }
        
        #endregion
        
        #region InitializeLifetimeService
        /// <summary>
        /// Same raw forwarding as GetLifetimeService.
        /// </summary>
        public virtual object InitializeLifetimeService()
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                    };
                object oReturnVal = thisType.InvokeMember("InitializeLifetimeService", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
            object returnValue;
            returnValue = oReturnVal;
            return returnValue;
        }
        
        #endregion
        
        #region CreateObjRef
        /// <summary>
        /// requestedType is passed on as the only argument, and the result is cast to ObjRef; a
        /// result of another type throws InvalidCastException.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                    requestedType};
                object oReturnVal = thisType.InvokeMember("CreateObjRef", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
            System.Runtime.Remoting.ObjRef returnValue;
            returnValue = ((System.Runtime.Remoting.ObjRef)(oReturnVal));
            return returnValue;
        }
        
        #endregion
        
        #region Equals
        /// <summary>
        /// Forwards to the wrapped object's Equals. When obj is another wrapper, its handle is
        /// passed instead. Unlike ==, this does not compare handles.
        /// </summary>
        public virtual bool Equals(object obj)
        {
			// Like ToString, this hides rather than overrides, so callers holding an object
			// reference, and collections that go through object.Equals, do not use it.
			System.Type thisType = this.m_oThis.GetType();
                // A wrapper argument is replaced by its handle, so wrapper-to-wrapper comparison
                // is decided by the wrapped objects; any other argument, null included, is sent as
                // it is.
                object[] aoArguments = new object[] {
                    obj is AcadPointCloudEx ? ((AcadPointCloudEx)obj).MirilixInteropHandle : obj};
                object oReturnVal = thisType.InvokeMember("Equals", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
            bool returnValue;
            // The result is unboxed to bool, so a non-bool answer throws InvalidCastException.
            returnValue = ((bool)(oReturnVal));
            return returnValue;
        }
        
        #endregion
        
        #region GetHashCode
        /// <summary>
        /// Forwards GetHashCode by name and unboxes the result to int; like Equals it hides the
        /// inherited member, so code working through object references does not reach it.
        /// </summary>
        public virtual int GetHashCode()
        {
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                    };
                object oReturnVal = thisType.InvokeMember("GetHashCode", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
            int returnValue;
            returnValue = ((int)(oReturnVal));
            return returnValue;
        }
        
        #endregion
        

        #region GetType
        /// <summary>
        /// Marked new, so it hides object.GetType only for callers using this class's type. The
        /// GetType calls on m_oThis throughout this class still run the handle's own GetType, not
        /// this method.
        /// </summary>
        public new virtual System.Type GetType()
        {
			// This first call yields the handle's runtime type, which is then used to invoke
			// GetType on the handle by name.
			System.Type thisType = this.m_oThis.GetType();
                object[] aoArguments = new object[] {
                    };
                object oReturnVal = thisType.InvokeMember("GetType", BindingFlags.InvokeMethod, null, m_oThis, aoArguments);
            System.Type returnValue;
            returnValue = ((System.Type)(oReturnVal));
            // The invoked result is cast to Type; a result of another type throws
            // InvalidCastException.
            return returnValue;
        }
 
        #endregion
	}
}
