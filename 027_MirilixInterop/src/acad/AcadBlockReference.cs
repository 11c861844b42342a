/*
 * Wraps one late-bound block reference object and forwards property reads, property writes and
 * method calls to it by name through Type.InvokeMember, not through a compile-time interface. The
 * raw object is held in m_oThis, which the constructor or the MirilixInteropHandle setter assigns,
 * and each forwarding member reads it again at call time. Replies that are objects come back raw,
 * or wrapped in a new AcadDatabase, AcadAcCmColor, AcadHyperlinks or AcadDictionary on each call.
 * The Modified event goes through a provider that is built lazily from the handle. The == operator
 * treats two wrappers as equal when they hold the same handle.
 */
namespace Mirilix.Interop.acad
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    /// <summary>
    /// The Guid fixes the identity this class presents when it is exposed to COM.
    /// ComSourceInterfaces names IAcadObjectEvents as the outgoing event interface that COM clients
    /// of this class can sink.
    /// </summary>
    [Guid("73D92E94-7FDA-4285-A81D-87C894678560")]
    [ComSourceInterfaces(typeof(IAcadObjectEvents))]
    public class AcadBlockReference : InteropMirilixBase, IAcadBlockReference, IAcadEntity, IAcadObject, IAcadObjectEvents_Event
    {
        /// <summary>
        /// This is the live object that each forwarding member targets, read fresh on every call,
        /// so a handle set through MirilixInteropHandle takes effect on the next call. If it is
        /// null, the m_oThis.GetType() call at the start of a forwarding member throws
        /// NullReferenceException.
        /// </summary>
        private object m_oThis;
        /// <summary>
        /// This stays null until EventProvider is first read, which includes the first add or
        /// remove on Modified.
        /// </summary>
        private IAcadObjectEvents_EventProvider m_oEventProvider;
        public IAcadObjectEvents_EventProvider EventProvider
        {
            get
            {
                if ((this.m_oEventProvider == null))
                {
                    // The provider is built on first use from the handle held at that moment and
                    // then cached. Replacing MirilixInteropHandle later does not build a new one.
                    this.m_oEventProvider = new IAcadObjectEvents_EventProvider(this.m_oThis);
                }
                return this.m_oEventProvider;
            }
        }
        /// <summary>
        /// Both accessors go through EventProvider. The first handler added or removed is therefore
        /// what builds the provider, and the handler is passed on to it unchanged.
        /// </summary>
        public event IAcadObjectEvents_ModifiedEventHandler Modified
        {
            add
            {
                this.EventProvider.Modified += value;
            }
            remove
            {
                this.EventProvider.Modified -= value;
            }
        }
        /// <summary>
        /// The conversion wraps obj.Value in a new instance. A null obj throws
        /// NullReferenceException when Value is read.
        /// </summary>
        public static explicit operator AcadBlockReference(ObjectWrapper obj)
        {
            return new AcadBlockReference(obj.Value);
        }
        /// <summary>
        /// Equality is the identity of the wrapped handles, not of the wrappers.
        /// MirilixInteropHandle is typed object, so the final == is a reference comparison. For
        /// example, a wrapper from the constructor and one from the explicit conversion of an
        /// ObjectWrapper whose Value is that same handle compare equal. Two null references are
        /// equal through ReferenceEquals, and a null against a non-null is false.
        /// </summary>
        public static bool operator ==(AcadBlockReference a, AcadBlockReference b)
        {
            if ((object.ReferenceEquals(a, b)))
            {
                return true;
            }
            // The casts to object make these null tests reference comparisons. Writing a == null
            // here would call this operator again and recurse without end.
            if ((((object)a == null) 
                        || ((object)b == null)))
            {
                return false;
            }
            return (a.MirilixInteropHandle == b.MirilixInteropHandle);
        }
        /// <summary>
        /// This is defined as the negation of ==, so the two operators cannot disagree.
        /// </summary>
        public static bool operator !=(AcadBlockReference a, AcadBlockReference b)
        {
            return !(a == b);
        }
        /// <summary>
        /// The same handle goes to the base constructor and into m_oThis. The forwarding members of
        /// this class read only m_oThis.
        /// </summary>
        public AcadBlockReference(object acadObjectHandle) : 
                base(acadObjectHandle)
        {
            this.m_oThis = acadObjectHandle;
        }
        /// <summary>
        /// The reply is cast to string, so a null reply gives null, while a reply of any other type
        /// throws InvalidCastException.
        /// </summary>
        public virtual string Handle
        {
            get
            {
                // For a COM object, GetType returns the runtime's generic COM wrapper type, and
                // InvokeMember on it dispatches the member name through IDispatch. The empty array
                // means the property is read with no index arguments.
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Handle", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((string)(osltRetVal));
            }
        }
        public virtual string ObjectName
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("ObjectName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((string)(osltRetVal));
            }
        }
        /// <summary>
        /// The cast is an unboxing conversion, so the reply must be boxed as exactly a long. A
        /// boxed int or a null reply throws at this cast rather than being converted. The same rule
        /// holds for OwnerID below.
        /// </summary>
        public virtual long ObjectID
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("ObjectID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((long)(osltRetVal));
            }
        }
        /// <summary>
        /// Application is returned as the raw reply with no wrapper, unlike Database just below.
        /// </summary>
        public virtual object Application
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Application", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return (((object)(osltRetVal)));
            }
        }
        /// <summary>
        /// Each read builds a new AcadDatabase around the reply, so two reads give two separate
        /// wrapper instances.
        /// </summary>
        public virtual AcadDatabase Database
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Database", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return new AcadDatabase(osltRetVal);
            }
        }
        public virtual bool HasExtensionDictionary
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("HasExtensionDictionary", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((bool)(osltRetVal));
            }
        }
        public virtual long OwnerID
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("OwnerID", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((long)(osltRetVal));
            }
        }
        public virtual object Document
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Document", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return (((object)(osltRetVal)));
            }
        }
        /// <summary>
        /// The getter wraps each reply in a new AcadAcCmColor, so changes made through that wrapper
        /// act on whatever object the live side handed back.
        /// </summary>
        public virtual AcadAcCmColor TrueColor
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("TrueColor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return new AcadAcCmColor(osltRetVal);
            }
            // The setter sends value.MirilixInteropHandle, not the wrapper, so the live object
            // receives the raw object. A null value throws NullReferenceException before anything
            // is sent.
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("TrueColor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value.MirilixInteropHandle});
            }
        }
        public virtual string Layer
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Layer", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((string)(osltRetVal));
            }
            // The string is sent as given, with no check on this side, and the reply of the set
            // call is discarded. Any error raised by the live object reaches the caller as an
            // exception thrown from InvokeMember.
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Layer", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        public virtual string Linetype
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Linetype", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((string)(osltRetVal));
            }
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Linetype", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        /// <summary>
        /// The setter boxes the double, and the getter's unboxing cast needs a reply boxed as
        /// exactly a double. A boxed float or int would throw InvalidCastException.
        /// </summary>
        public virtual double LinetypeScale
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((double)(osltRetVal));
            }
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("LinetypeScale", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        public virtual bool Visible
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Visible", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((bool)(osltRetVal));
            }
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        public virtual string PlotStyleName
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((string)(osltRetVal));
            }
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("PlotStyleName", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        /// <summary>
        /// The setter sends the boxed enum value. The getter's cast is an unboxing conversion, so
        /// the reply must be boxed as ACAD_LWEIGHT or as its underlying integral type, or the cast
        /// throws. The color property below follows the same rule for ACAD_COLOR.
        /// </summary>
        public virtual ACAD_LWEIGHT Lineweight
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Lineweight", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((ACAD_LWEIGHT)(osltRetVal));
            }
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Lineweight", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        public virtual string EntityTransparency
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((string)(osltRetVal));
            }
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("EntityTransparency", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        /// <summary>
        /// Each read wraps the reply in a new AcadHyperlinks. There is no setter, so the collection
        /// is reached only through the returned wrapper.
        /// </summary>
        public virtual AcadHyperlinks Hyperlinks
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Hyperlinks", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return new AcadHyperlinks(osltRetVal);
            }
        }
        public virtual string Material
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Material", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((string)(osltRetVal));
            }
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Material", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        public virtual string EntityName
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("EntityName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((string)(osltRetVal));
            }
        }
        /// <summary>
        /// The reply must be boxed as exactly an int for this unboxing cast to succeed.
        /// </summary>
        public virtual int EntityType
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("EntityType", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((int)(osltRetVal));
            }
        }
        public virtual ACAD_COLOR color
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("color", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((ACAD_COLOR)(osltRetVal));
            }
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("color", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        /// <summary>
        /// The point is passed both ways as a plain object with no conversion. The caller must
        /// supply a value in the form the live object accepts, and the getter hands back the reply
        /// unchanged.
        /// </summary>
        public virtual object InsertionPoint
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("InsertionPoint", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return (((object)(osltRetVal)));
            }
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("InsertionPoint", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        /// <summary>
        /// Name is read and written by name like the other properties. Setting it sends the string
        /// unchecked, and the reply is discarded.
        /// </summary>
        public virtual string Name
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Name", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((string)(osltRetVal));
            }
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        /// <summary>
        /// Normal, like InsertionPoint, is forwarded untyped in both directions.
        /// </summary>
        public virtual object Normal
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Normal", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return (((object)(osltRetVal)));
            }
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Normal", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        /// <summary>
        /// Rotation is sent and read as a double, with the same exact-type unboxing rule as
        /// LinetypeScale.
        /// </summary>
        public virtual double Rotation
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Rotation", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((double)(osltRetVal));
            }
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("Rotation", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        /// <summary>
        /// Each of the X, Y and Z factors is a separate dispatch, so setting all three takes three
        /// calls in the order the caller makes them. Nothing here groups them into one change.
        /// </summary>
        public virtual double XScaleFactor
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("XScaleFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((double)(osltRetVal));
            }
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("XScaleFactor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        public virtual double YScaleFactor
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("YScaleFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((double)(osltRetVal));
            }
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("YScaleFactor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        public virtual double ZScaleFactor
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("ZScaleFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((double)(osltRetVal));
            }
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("ZScaleFactor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        /// <summary>
        /// The reply must be boxed as a bool. A null reply throws at the unboxing cast.
        /// </summary>
        public virtual bool HasAttributes
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("HasAttributes", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((bool)(osltRetVal));
            }
        }
        public virtual string EffectiveName
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("EffectiveName", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((string)(osltRetVal));
            }
        }
        /// <summary>
        /// IsDynamicBlock is read-only here, with the same bool unboxing rule as HasAttributes.
        /// </summary>
        public virtual bool IsDynamicBlock
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("IsDynamicBlock", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((bool)(osltRetVal));
            }
        }
        /// <summary>
        /// The effective scale factors have setters as well as getters, each forwarded as a single
        /// boxed double.
        /// </summary>
        public virtual double XEffectiveScaleFactor
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("XEffectiveScaleFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((double)(osltRetVal));
            }
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("XEffectiveScaleFactor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        public virtual double YEffectiveScaleFactor
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("YEffectiveScaleFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((double)(osltRetVal));
            }
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("YEffectiveScaleFactor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        public virtual double ZEffectiveScaleFactor
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("ZEffectiveScaleFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((double)(osltRetVal));
            }
            set
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("ZEffectiveScaleFactor", System.Reflection.BindingFlags.SetProperty, null, this.m_oThis, new object[] {
                                value});
            }
        }
        /// <summary>
        /// InsUnits is read as a string, while InsUnitsFactor below is read as a double, and each
        /// cast must match the boxed reply.
        /// </summary>
        public virtual string InsUnits
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("InsUnits", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((string)(osltRetVal));
            }
        }
        public virtual double InsUnitsFactor
        {
            get
            {
                Type typeObject = this.m_oThis.GetType();
                object osltRetVal = typeObject.InvokeMember("InsUnitsFactor", System.Reflection.BindingFlags.GetProperty, null, this.m_oThis, new object[] {
                            });
                return ((double)(osltRetVal));
            }
        }
        /// <summary>
        /// The setter only assigns m_oThis. Later forwarding calls go to the new object at once,
        /// but the setter does nothing else.
        /// </summary>
        public virtual object MirilixInteropHandle
        {
            get
            {
                return this.m_oThis;
            }
            set
            {
                this.m_oThis = value;
            }
        }
        /// <summary>
        /// The reply is returned raw; no wrapper is built around it.
        /// </summary>
        public virtual object Explode()
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("Explode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                        });
            return (((object)(osltRetVal)));
        }
        /// <summary>
        /// GetAttributes and GetConstantAttributes below return the raw reply, and the caller must
        /// cast or inspect it.
        /// </summary>
        public virtual object GetAttributes()
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("GetAttributes", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                        });
            return (((object)(osltRetVal)));
        }
        public virtual object GetConstantAttributes()
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("GetConstantAttributes", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                        });
            return (((object)(osltRetVal)));
        }
        /// <summary>
        /// The reply is passed back unchanged as object.
        /// </summary>
        public virtual object GetDynamicBlockProperties()
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("GetDynamicBlockProperties", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                        });
            return (((object)(osltRetVal)));
        }
        /// <summary>
        /// This void method discards the reply of the call. Only an exception from InvokeMember
        /// signals failure. ConvertToAnonymousBlock below does the same.
        /// </summary>
        public virtual void ResetBlock()
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("ResetBlock", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                        });
        }
        public virtual void ConvertToAnonymousBlock()
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("ConvertToAnonymousBlock", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                        });
        }
        /// <summary>
        /// newBlockName is the only positional argument and is sent unchecked, including when it is
        /// null.
        /// </summary>
        public virtual void ConvertToStaticBlock(string newBlockName)
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("ConvertToStaticBlock", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                            newBlockName});
        }
        /// <summary>
        /// AppName is sent by value. The two outputs are gathered through by-reference slots in the
        /// argument array, not through a return value.
        /// </summary>
        public virtual void GetXData(string AppName, out object XDataType, out object XDataValue)
        {
            // Out parameters must be assigned before they can be copied into the argument array
            // below, so both start as null and are sent as null.
            XDataType = null;
            XDataValue = null;
            Type typeObject = this.m_oThis.GetType();
            object[] invokeArgs_ = new object[] {
                    AppName,
                    XDataType,
                    XDataValue};
            // One ParameterModifier covers all three arguments. Slots 1 and 2 are marked by-ref,
            // so InvokeMember passes them by reference and writes the live object's results back
            // into invokeArgs_. Slot 0, which holds AppName, stays by value.
            System.Reflection.ParameterModifier[] argModifiers_ = new System.Reflection.ParameterModifier[1] {
                    new System.Reflection.ParameterModifier(3)};
            argModifiers_[0][1] = true;
            argModifiers_[0][2] = true;
            // This overload takes the modifiers, the current culture for argument conversion and
            // null named parameters. Its return value is unused because the results arrive through
            // the array.
            object osltRetVal = typeObject.InvokeMember("GetXData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, invokeArgs_, argModifiers_, System.Globalization.CultureInfo.CurrentCulture, null);
            // The results are read from the array, not from the locals, because InvokeMember
            // updates only the array elements.
            XDataType = invokeArgs_[1];
            XDataValue = invokeArgs_[2];
        }
        /// <summary>
        /// Both values are sent positionally and by value, in the order type first and value
        /// second.
        /// </summary>
        public virtual void SetXData(object XDataType, object XDataValue)
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("SetXData", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                            XDataType,
                            XDataValue});
        }
        /// <summary>
        /// Delete and Erase below are forwarded as two distinct members of the live object, each
        /// with no arguments.
        /// </summary>
        public virtual void Delete()
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("Delete", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                        });
        }
        /// <summary>
        /// Each call wraps the reply in a new AcadDictionary.
        /// </summary>
        public virtual AcadDictionary GetExtensionDictionary()
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("GetExtensionDictionary", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                        });
            return new AcadDictionary(osltRetVal);
        }
        public virtual void Erase()
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("Erase", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                        });
        }
        /// <summary>
        /// Arguments are positional, so the order in the array must match the live method's
        /// parameters. For example, ArrayPolar(6, 3.14, pt) sends the boxed int 6, the boxed double
        /// 3.14 and pt, in that order.
        /// </summary>
        public virtual object ArrayPolar(int NumberOfObjects, double AngleToFill, object CenterPoint)
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("ArrayPolar", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                            NumberOfObjects,
                            AngleToFill,
                            CenterPoint});
            return (((object)(osltRetVal)));
        }
        /// <summary>
        /// The six values are boxed and sent in this exact order: rows, columns and levels, then
        /// the three distances. Swapping two arguments of the same type would not fail here.
        /// </summary>
        public virtual object ArrayRectangular(int NumberOfRows, int NumberOfColumns, int NumberOfLevels, double DistBetweenRows, double DistBetweenCols, double DistBetweenLevels)
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("ArrayRectangular", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                            NumberOfRows,
                            NumberOfColumns,
                            NumberOfLevels,
                            DistBetweenRows,
                            DistBetweenCols,
                            DistBetweenLevels});
            return (((object)(osltRetVal)));
        }
        /// <summary>
        /// The flag is sent as a boxed bool, and the reply is discarded.
        /// </summary>
        public virtual void Highlight(bool HighlightFlag)
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("Highlight", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                            HighlightFlag});
        }
        /// <summary>
        /// Copy returns the raw reply, not a new AcadBlockReference.
        /// </summary>
        public virtual object Copy()
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("Copy", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                        });
            return (((object)(osltRetVal)));
        }
        /// <summary>
        /// Both points are forwarded untyped and by value, and the reply is discarded.
        /// </summary>
        public virtual void Move(object FromPoint, object ToPoint)
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("Move", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                            FromPoint,
                            ToPoint});
        }
        public virtual void Rotate(object BasePoint, double RotationAngle)
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("Rotate", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                            BasePoint,
                            RotationAngle});
        }
        /// <summary>
        /// The two points and the angle are sent positionally, with the angle boxed as a double.
        /// </summary>
        public virtual void Rotate3D(object Point1, object Point2, double RotationAngle)
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("Rotate3D", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                            Point1,
                            Point2,
                            RotationAngle});
        }
        /// <summary>
        /// Mirror and Mirror3D return the raw reply unwrapped.
        /// </summary>
        public virtual object Mirror(object Point1, object Point2)
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("Mirror", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                            Point1,
                            Point2});
            return (((object)(osltRetVal)));
        }
        public virtual object Mirror3D(object Point1, object Point2, object point3)
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("Mirror3D", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                            Point1,
                            Point2,
                            point3});
            return (((object)(osltRetVal)));
        }
        /// <summary>
        /// The base point is forwarded untyped, and the factor is boxed as a double.
        /// </summary>
        public virtual void ScaleEntity(object BasePoint, double ScaleFactor)
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("ScaleEntity", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                            BasePoint,
                            ScaleFactor});
        }
        /// <summary>
        /// The matrix is forwarded as the caller supplies it, with no shape check on this side.
        /// </summary>
        public virtual void TransformBy(object TransformationMatrix)
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("TransformBy", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                            TransformationMatrix});
        }
        public virtual void Update()
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("Update", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                        });
        }
        /// <summary>
        /// This uses the same by-reference pattern as GetXData, but both slots, 0 and 1, are
        /// outputs, so the modifier covers two arguments and marks both.
        /// </summary>
        public virtual void GetBoundingBox(out object MinPoint, out object MaxPoint)
        {
            MinPoint = null;
            MaxPoint = null;
            Type typeObject = this.m_oThis.GetType();
            object[] invokeArgs_ = new object[] {
                    MinPoint,
                    MaxPoint};
            System.Reflection.ParameterModifier[] argModifiers_ = new System.Reflection.ParameterModifier[1] {
                    new System.Reflection.ParameterModifier(2)};
            argModifiers_[0][0] = true;
            argModifiers_[0][1] = true;
            object osltRetVal = typeObject.InvokeMember("GetBoundingBox", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, invokeArgs_, argModifiers_, System.Globalization.CultureInfo.CurrentCulture, null);
            // The two points are copied out of the array that InvokeMember filled, not from the
            // locals.
            MinPoint = invokeArgs_[0];
            MaxPoint = invokeArgs_[1];
        }
        /// <summary>
        /// The enum option is boxed and sent as the second positional argument.
        /// </summary>
        public virtual object IntersectWith(object IntersectObject, AcExtendOption option)
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("IntersectWith", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                            IntersectObject,
                            option});
            return (((object)(osltRetVal)));
        }
        /// <summary>
        /// Declared virtual without override, this method hides object.ToString. Calls through a
        /// variable typed as this class ask the live object, while calls through an object
        /// reference, such as string formatting, use the inherited version.
        /// </summary>
        public virtual string ToString()
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("ToString", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                        });
            return ((string)(osltRetVal));
        }
        /// <summary>
        /// This and the two members below are forwarded by name. If the live object exposes no
        /// member with that name, InvokeMember throws.
        /// </summary>
        public virtual object GetLifetimeService()
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("GetLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                        });
            return (((object)(osltRetVal)));
        }
        public virtual object InitializeLifetimeService()
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("InitializeLifetimeService", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                        });
            return (((object)(osltRetVal)));
        }
        /// <summary>
        /// requestedType is the sole argument, and the reply is cast to ObjRef.
        /// </summary>
        public virtual System.Runtime.Remoting.ObjRef CreateObjRef(System.Type requestedType)
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("CreateObjRef", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                            requestedType});
            return ((System.Runtime.Remoting.ObjRef)(osltRetVal));
        }
        /// <summary>
        /// This is forwarded to the live object's Equals by name. It does not compare
        /// MirilixInteropHandle the way == does.
        /// </summary>
        public virtual bool Equals(object obj)
        {
            Type typeObject = this.m_oThis.GetType();
            // An AcadBlockReference argument is unwrapped to its handle first, so the live object
            // compares against a raw object. Any other argument, including null, is sent
            // unchanged.
            object osltRetVal = typeObject.InvokeMember("Equals", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                            obj is AcadBlockReference ? ((AcadBlockReference)obj).MirilixInteropHandle : obj});
            return ((bool)(osltRetVal));
        }
        /// <summary>
        /// The value comes from the live object's member named GetHashCode, not from
        /// MirilixInteropHandle.
        /// </summary>
        public virtual int GetHashCode()
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("GetHashCode", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                        });
            // This method and Equals hide the object members rather than override them. Hash-based
            // collections, which call through object, therefore use the inherited versions, not
            // these.
            return ((int)(osltRetVal));
        }
        /// <summary>
        /// This hides object.GetType for calls made through this class. Inside, m_oThis is typed
        /// object, so m_oThis.GetType() is the object method on the handle and does not recurse
        /// into this one. The reply of the forwarded call is cast to Type.
        /// </summary>
        public virtual Type GetType()
        {
            Type typeObject = this.m_oThis.GetType();
            object osltRetVal = typeObject.InvokeMember("GetType", System.Reflection.BindingFlags.InvokeMethod, null, this.m_oThis, new object[] {
                        });
            return ((Type)(osltRetVal));
        }
    }
}
