/*
 * Hosts an ActiveX viewer object inside Windows Forms by deriving from AxHost and re-exposing the
 * COM object's properties, methods and events as ordinary managed members. AxHost drives the
 * lifecycle: AttachInterfaces casts the created COM object into the ocx field, CreateSink connects
 * an event multicaster to the object's IAdViewerEvents connection point, and DetachSink
 * disconnects that connection again. Every public property and method except BackColor checks ocx
 * first and throws InvalidActiveXStateException while it is null, so nothing can be read or called
 * before the COM object exists; BackColor falls back to the base value instead. Events travel the
 * other way: subscribers attach delegates through synchronized event accessors, and the internal
 * RaiseOnOn methods invoke those delegates when the connected sink calls them.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace AxExpressViewerDll
{
    /// <summary>
    /// DefaultEvent makes OnBeginDraw the event a designer generates a handler for by default,
    /// DesignTimeVisible lets the control appear on a design surface, and the Clsid attribute
    /// carries the same class identifier that the constructor passes to AxHost, so the two strings
    /// must be changed together or the designer and runtime would refer to different COM classes.
    /// </summary>
    [DefaultEvent("OnBeginDraw")]
    [DesignTimeVisible(true)]
    [AxHost.Clsid("{a662da7e-ccb7-4743-b71a-d817f6d575df}")]
    public class AxCExpressViewerControl : AxHost
    {
        /// <summary>
        /// Typed view of the hosted COM object, assigned only by AttachInterfaces. It stays null
        /// until that cast succeeds, and while it is null every forwarding member throws, BackColor
        /// excepted.
        /// </summary>
        private ExpressViewerDll.IAdDwfViewer ocx;
        /// <summary>
        /// Sink object handed to the connection point in CreateSink; it is built with a reference
        /// to this control, so it has a route back to the RaiseOnOn methods.
        /// </summary>
        private AxCExpressViewerControlEventMulticaster eventMulticaster;
        /// <summary>
        /// Handle for the live connection-point subscription; DetachSink needs it to disconnect. It
        /// remains null if CreateSink failed.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;
        /// <summary>
        /// Backing delegates for the explicit event accessors below, one per viewer event. Each is
        /// null while nobody is subscribed, which is why every RaiseOnOn method tests for null
        /// before invoking.
        /// </summary>
        private IAdViewerEvents_OnUnloadItemEventHandler onUnloadItemHandler;
        private IAdViewerEvents_OnInitLoadItemEventHandler onInitLoadItemHandler;
        private IAdViewerEvents_OnCommandEventHandler onCommandHandler;
        private IAdViewerEvents_OnUpdateUiItemEventHandler onUpdateUiItemHandler;
        private IAdViewerEvents_OnShowUiItemEventHandler onShowUiItemHandler;
        private IAdViewerEvents_OnEndLoadItemEventHandler onEndLoadItemHandler;
        private IAdViewerEvents_OnBeginLoadItemEventHandler onBeginLoadItemHandler;
        private IAdViewerEvents_OnSelectObjectEventHandler onSelectObjectHandler;
        private IAdViewerEvents_OnLeaveObjectEventHandler onLeaveObjectHandler;
        private IAdViewerEvents_OnOverObjectEventHandler onOverObjectHandler;
        private IAdViewerEvents_OnKeyUpEventHandler onKeyUpHandler;
        private IAdViewerEvents_OnKeyDownEventHandler onKeyDownHandler;
        private IAdViewerEvents_OnLeaveURLEventHandler onLeaveURLHandler;
        private IAdViewerEvents_OnOverURLEventHandler onOverURLHandler;
        private IAdViewerEvents_OnExecuteURLEventHandler onExecuteURLHandler;
        private IAdViewerEvents_OnMouseWheelEventHandler onMouseWheelHandler;
        private IAdViewerEvents_OnRButtonDblClickEventHandler onRButtonDblClickHandler;
        private IAdViewerEvents_OnRButtonUpEventHandler onRButtonUpHandler;
        private IAdViewerEvents_OnRButtonDownEventHandler onRButtonDownHandler;
        private IAdViewerEvents_OnMButtonDblClickEventHandler onMButtonDblClickHandler;
        private IAdViewerEvents_OnMButtonUpEventHandler onMButtonUpHandler;
        private IAdViewerEvents_OnMButtonDownEventHandler onMButtonDownHandler;
        private IAdViewerEvents_OnLButtonDblClickEventHandler onLButtonDblClickHandler;
        private IAdViewerEvents_OnLButtonUpEventHandler onLButtonUpHandler;
        private IAdViewerEvents_OnLButtonDownEventHandler onLButtonDownHandler;
        private IAdViewerEvents_OnMouseMoveEventHandler onMouseMoveHandler;
        private IAdViewerEvents_OnEndDrawEventHandler onEndDrawHandler;
        /// <summary>
        /// Backing field for OnBeginDraw, the event named in the class-level DefaultEvent
        /// attribute.
        /// </summary>
        private IAdViewerEvents_OnBeginDrawEventHandler onBeginDrawHandler;

        /// <summary>
        /// Only the class identifier string is passed; AxHost uses it to create the underlying
        /// ActiveX instance, and no other setup is done here, so ocx and the event connection are
        /// filled in later by the AxHost overrides.
        /// </summary>
        public AxCExpressViewerControl() : base("a662da7e-ccb7-4743-b71a-d817f6d575df")
        {
        }

        /// <summary>
        /// DispId -501 is the standard OLE dispatch identifier for a background colour, and
        /// ComAliasName records that the COM side holds the value as an unsigned 32-bit OLE colour
        /// rather than a managed Color. Browsable keeps it in the property grid while serialization
        /// stays hidden.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(-501)]
        [ComAliasName("System.UInt32")]
        public override Color BackColor
        {
            get
            {
                // Reads from the COM object only when ocx exists and AxHost reports its properties
                // valid; otherwise the base value is returned, so before the control is created a
                // caller sees whatever was last assigned through the setter.
                if (ocx != null && PropsValid())
                {
                    return GetColorFromOleColor(ocx.BackColor);
                }
                return base.BackColor;
            }
            set
            {
                // The base value is stored first and unconditionally, so the colour survives even
                // while ocx is null and the getter's fallback path can return it later.
                base.BackColor = value;
                if (ocx != null)
                {
                    // The managed Color is converted to an OLE colour with red in the low byte;
                    // for example Color.Red becomes 0x000000FF and Color.Blue becomes 0x00FF0000
                    // before being written to the COM object.
                    ocx.BackColor = GetOleColorFromColor(value);
                }
            }
        }

        /// <summary>
        /// Boolean forwarded to the COM object in both directions with no conversion. Like the
        /// other pass-through members, it is hidden from designer serialization, so the form
        /// designer writes no code for it and it has to be set at run time once ocx exists.
        /// </summary>
        [DispId(3)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool EmbedSourceDocument
        {
            get
            {
                if (ocx == null)
                {
                    // The member name and ActiveXInvokeKind are packed into the exception so the
                    // message tells the caller which member failed and whether it was a get, a set
                    // or a call; each wrapper passes its own name string, which must be kept in
                    // step with the member if renamed.
                    throw new InvalidActiveXStateException("EmbedSourceDocument", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.EmbedSourceDocument;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("EmbedSourceDocument", ActiveXInvokeKind.PropertySet);
                }
                ocx.EmbedSourceDocument = value;
            }
        }

        /// <summary>
        /// DispId 1. The string is handed to the COM object exactly as given in both directions;
        /// this wrapper applies no check, so an empty or null path reaches the control unchanged
        /// and any reaction to it comes from the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(1)]
        public virtual string SourcePath
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("SourcePath", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.SourcePath;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("SourcePath", ActiveXInvokeKind.PropertySet);
                }
                // Assigning here is the only step on the managed side; whatever loading follows is
                // driven by the COM object, and any progress would arrive through the load-item
                // events rather than as a return value.
                ocx.SourcePath = value;
            }
        }

        /// <summary>
        /// Read-only: there is no setter, so assigning it is a compile-time error. The value comes
        /// back typed as object, so callers must cast it or use late binding; nothing is converted
        /// here.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(2)]
        public virtual object Viewer
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("Viewer", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.Viewer;
            }
        }

        /// <summary>
        /// First of a block of underscore-prefixed members with dispatch identifiers 200 to 206.
        /// This one is read-only and returned as a plain object.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(200)]
        public virtual object _ActiveWindow
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("_ActiveWindow", ActiveXInvokeKind.PropertyGet);
                }
                return ocx._ActiveWindow;
            }
        }

        /// <summary>
        /// Read-only, returned as object, with the same null-ocx guard as the other getters.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(202)]
        public virtual object _ClientWindow
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("_ClientWindow", ActiveXInvokeKind.PropertyGet);
                }
                return ocx._ClientWindow;
            }
        }

        /// <summary>
        /// Read-only string obtained fresh from the COM object on every access; the wrapper keeps
        /// no cached copy, so two reads may differ if the control's state changed between them.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(203)]
        public virtual string _DocumentParams
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("_DocumentParams", ActiveXInvokeKind.PropertyGet);
                }
                return ocx._DocumentParams;
            }
        }

        /// <summary>
        /// Read-only string, forwarded on each read without caching, like _DocumentParams.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(204)]
        public virtual string _HistoryParams
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("_HistoryParams", ActiveXInvokeKind.PropertyGet);
                }
                return ocx._HistoryParams;
            }
        }

        /// <summary>
        /// Read-only string; whatever the COM object returns, including null, is passed straight to
        /// the caller.
        /// </summary>
        [DispId(205)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string _LocalFilePath
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("_LocalFilePath", ActiveXInvokeKind.PropertyGet);
                }
                return ocx._LocalFilePath;
            }
        }

        /// <summary>
        /// Write-only and hidden from the property grid by Browsable(false). There is no getter, so
        /// reading it does not compile. Any object is accepted and forwarded untouched; the wrapper
        /// does not check its type before the COM call.
        /// </summary>
        [Browsable(false)]
        [DispId(206)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object _SourceStream
        {
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("_SourceStream", ActiveXInvokeKind.PropertySet);
                }
                ocx._SourceStream = value;
            }
        }

        /// <summary>
        /// The only underscore-prefixed member here with both a getter and a setter; both
        /// directions pass the string through unchanged.
        /// </summary>
        [DispId(201)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string _ViewerParams
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("_ViewerParams", ActiveXInvokeKind.PropertyGet);
                }
                return ocx._ViewerParams;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("_ViewerParams", ActiveXInvokeKind.PropertySet);
                }
                ocx._ViewerParams = value;
            }
        }

        /// <summary>
        /// Read-only object returned from the COM object on each access; no type is imposed by the
        /// wrapper.
        /// </summary>
        [DispId(106)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object DocumentHandler
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("DocumentHandler", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.DocumentHandler;
            }
        }

        /// <summary>
        /// Read-only string; the wrapper does not interpret or validate its contents.
        /// </summary>
        [DispId(107)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string DocumentType
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("DocumentType", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.DocumentType;
            }
        }

        /// <summary>
        /// Unlike BackColor this property has no fallback: with ocx null both accessors throw, and
        /// the getter does not consult PropsValid. Code that may run before the control is created
        /// should read BackColor, not this.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ComAliasName("System.UInt32")]
        [DispId(401)]
        public virtual Color GradientBackgroundColor
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("GradientBackgroundColor", ActiveXInvokeKind.PropertyGet);
                }
                // The OLE colour read back is turned into a managed Color; a stored value of
                // 0x0000FF00 yields red 0, green 255, blue 0, since the low byte holds red and the
                // third byte holds blue.
                return GetColorFromOleColor(ocx.GradientBackgroundColor);
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("GradientBackgroundColor", ActiveXInvokeKind.PropertySet);
                }
                // Same conversion as the BackColor setter, but nothing is stored on the managed
                // side first, so a value assigned while ocx is null is not remembered; the
                // exception above is raised instead.
                ocx.GradientBackgroundColor = GetOleColorFromColor(value);
            }
        }

        /// <summary>
        /// Independent of GradientBackgroundColor: the wrapper imposes no order between setting the
        /// colour and enabling it, and any dependency between the two lives in the COM object.
        /// </summary>
        [DispId(402)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool GradientBackgroundEnabled
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("GradientBackgroundEnabled", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.GradientBackgroundEnabled;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("GradientBackgroundEnabled", ActiveXInvokeKind.PropertySet);
                }
                ocx.GradientBackgroundEnabled = value;
            }
        }

        /// <summary>
        /// First of a contiguous run ReservedProperty03 to ReservedProperty20 whose dispatch
        /// identifiers 403 to 420 end in the same two digits as their names. Each is an
        /// object-typed get and set pass-through with the usual null-ocx guard, and the wrapper
        /// attaches no meaning to the values.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(403)]
        public virtual object ReservedProperty03
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty03", ActiveXInvokeKind.PropertyGet);
                }
                // The object is returned exactly as the COM object yields it; no cast or copy is
                // made by the wrapper.
                return ocx.ReservedProperty03;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty03", ActiveXInvokeKind.PropertySet);
                }
                // Any object is forwarded, including null; the wrapper leaves type checking to the
                // COM side.
                ocx.ReservedProperty03 = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(404)]
        public virtual object ReservedProperty04
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty04", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ReservedProperty04;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty04", ActiveXInvokeKind.PropertySet);
                }
                ocx.ReservedProperty04 = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(405)]
        public virtual object ReservedProperty05
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty05", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ReservedProperty05;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty05", ActiveXInvokeKind.PropertySet);
                }
                ocx.ReservedProperty05 = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(406)]
        public virtual object ReservedProperty06
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty06", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ReservedProperty06;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty06", ActiveXInvokeKind.PropertySet);
                }
                ocx.ReservedProperty06 = value;
            }
        }

        /// <summary>
        /// The attribute order differs from its neighbours, which has no effect in C#; the
        /// behaviour matches the other object-typed pass-throughs.
        /// </summary>
        [DispId(407)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object ReservedProperty07
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty07", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ReservedProperty07;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty07", ActiveXInvokeKind.PropertySet);
                }
                ocx.ReservedProperty07 = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(408)]
        public virtual object ReservedProperty08
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty08", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ReservedProperty08;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty08", ActiveXInvokeKind.PropertySet);
                }
                ocx.ReservedProperty08 = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(409)]
        public virtual object ReservedProperty09
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty09", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ReservedProperty09;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty09", ActiveXInvokeKind.PropertySet);
                }
                ocx.ReservedProperty09 = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(410)]
        public virtual object ReservedProperty10
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty10", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ReservedProperty10;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty10", ActiveXInvokeKind.PropertySet);
                }
                ocx.ReservedProperty10 = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(411)]
        public virtual object ReservedProperty11
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty11", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ReservedProperty11;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty11", ActiveXInvokeKind.PropertySet);
                }
                ocx.ReservedProperty11 = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(412)]
        public virtual object ReservedProperty12
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty12", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ReservedProperty12;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty12", ActiveXInvokeKind.PropertySet);
                }
                ocx.ReservedProperty12 = value;
            }
        }

        /// <summary>
        /// Another object-typed pass-through; its dispatch identifier 413 follows the
        /// name-to-identifier pattern of the run.
        /// </summary>
        [DispId(413)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object ReservedProperty13
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty13", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ReservedProperty13;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty13", ActiveXInvokeKind.PropertySet);
                }
                ocx.ReservedProperty13 = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(414)]
        public virtual object ReservedProperty14
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty14", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ReservedProperty14;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty14", ActiveXInvokeKind.PropertySet);
                }
                ocx.ReservedProperty14 = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(415)]
        public virtual object ReservedProperty15
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty15", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ReservedProperty15;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty15", ActiveXInvokeKind.PropertySet);
                }
                ocx.ReservedProperty15 = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(416)]
        public virtual object ReservedProperty16
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty16", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ReservedProperty16;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty16", ActiveXInvokeKind.PropertySet);
                }
                ocx.ReservedProperty16 = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(417)]
        public virtual object ReservedProperty17
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty17", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ReservedProperty17;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty17", ActiveXInvokeKind.PropertySet);
                }
                ocx.ReservedProperty17 = value;
            }
        }

        [DispId(418)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object ReservedProperty18
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty18", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ReservedProperty18;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty18", ActiveXInvokeKind.PropertySet);
                }
                ocx.ReservedProperty18 = value;
            }
        }

        [DispId(419)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object ReservedProperty19
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty19", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ReservedProperty19;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty19", ActiveXInvokeKind.PropertySet);
                }
                ocx.ReservedProperty19 = value;
            }
        }

        /// <summary>
        /// Last member of the 403 to 420 run; any new property added to this class needs its own
        /// DispId that does not collide with this range or the others.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(420)]
        public virtual object ReservedProperty20
        {
            get
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty20", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ReservedProperty20;
            }
            set
            {
                if (ocx == null)
                {
                    throw new InvalidActiveXStateException("ReservedProperty20", ActiveXInvokeKind.PropertySet);
                }
                ocx.ReservedProperty20 = value;
            }
        }

        /// <summary>
        /// Explicit add and remove accessors store subscribers in the private delegate field rather
        /// than in a compiler-generated one, so the RaiseOnOn methods can read the field directly.
        /// Adding combines delegates into a new list and removing a handler that was never added
        /// leaves the field unchanged.
        /// </summary>
        public event IAdViewerEvents_OnUnloadItemEventHandler OnUnloadItem
        {
            // Synchronized takes a lock on this control instance for the duration of the accessor,
            // so concurrent subscribe and unsubscribe calls on the same event cannot lose each
            // other's updates; the raise methods below read the field without taking that lock.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onUnloadItemHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onUnloadItemHandler -= value; }
        }

        public event IAdViewerEvents_OnInitLoadItemEventHandler OnInitLoadItem
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onInitLoadItemHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onInitLoadItemHandler -= value; }
        }

        /// <summary>
        /// Same accessor pattern as every event here: subscribers wait for the matching RaiseOnOn
        /// method to be called with the event arguments; nothing in the accessor talks to the COM
        /// object.
        /// </summary>
        public event IAdViewerEvents_OnCommandEventHandler OnCommand
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onCommandHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onCommandHandler -= value; }
        }

        public event IAdViewerEvents_OnUpdateUiItemEventHandler OnUpdateUiItem
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onUpdateUiItemHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onUpdateUiItemHandler -= value; }
        }

        public event IAdViewerEvents_OnShowUiItemEventHandler OnShowUiItem
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onShowUiItemHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onShowUiItemHandler -= value; }
        }

        public event IAdViewerEvents_OnEndLoadItemEventHandler OnEndLoadItem
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onEndLoadItemHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onEndLoadItemHandler -= value; }
        }

        /// <summary>
        /// Subscribing works even before ocx exists, because the accessors touch only the delegate
        /// field; handlers simply do not run until the sink connection has been made by CreateSink.
        /// </summary>
        public event IAdViewerEvents_OnBeginLoadItemEventHandler OnBeginLoadItem
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onBeginLoadItemHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onBeginLoadItemHandler -= value; }
        }

        public event IAdViewerEvents_OnSelectObjectEventHandler OnSelectObject
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onSelectObjectHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onSelectObjectHandler -= value; }
        }

        public event IAdViewerEvents_OnLeaveObjectEventHandler OnLeaveObject
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onLeaveObjectHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onLeaveObjectHandler -= value; }
        }

        public event IAdViewerEvents_OnOverObjectEventHandler OnOverObject
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onOverObjectHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onOverObjectHandler -= value; }
        }

        public event IAdViewerEvents_OnKeyUpEventHandler OnKeyUp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onKeyUpHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onKeyUpHandler -= value; }
        }

        public event IAdViewerEvents_OnKeyDownEventHandler OnKeyDown
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onKeyDownHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onKeyDownHandler -= value; }
        }

        public event IAdViewerEvents_OnLeaveURLEventHandler OnLeaveURL
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onLeaveURLHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onLeaveURLHandler -= value; }
        }

        public event IAdViewerEvents_OnOverURLEventHandler OnOverURL
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onOverURLHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onOverURLHandler -= value; }
        }

        public event IAdViewerEvents_OnExecuteURLEventHandler OnExecuteURL
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onExecuteURLHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onExecuteURLHandler -= value; }
        }

        /// <summary>
        /// Mouse and keyboard events of the viewer are exposed as separate events with their own
        /// argument types rather than through the standard Control mouse and key events, so
        /// handlers for Control.MouseMove and similar do not receive these.
        /// </summary>
        public event IAdViewerEvents_OnMouseWheelEventHandler OnMouseWheel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onMouseWheelHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onMouseWheelHandler -= value; }
        }

        public event IAdViewerEvents_OnRButtonDblClickEventHandler OnRButtonDblClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onRButtonDblClickHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onRButtonDblClickHandler -= value; }
        }

        public event IAdViewerEvents_OnRButtonUpEventHandler OnRButtonUp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onRButtonUpHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onRButtonUpHandler -= value; }
        }

        public event IAdViewerEvents_OnRButtonDownEventHandler OnRButtonDown
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onRButtonDownHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onRButtonDownHandler -= value; }
        }

        public event IAdViewerEvents_OnMButtonDblClickEventHandler OnMButtonDblClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onMButtonDblClickHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onMButtonDblClickHandler -= value; }
        }

        public event IAdViewerEvents_OnMButtonUpEventHandler OnMButtonUp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onMButtonUpHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onMButtonUpHandler -= value; }
        }

        public event IAdViewerEvents_OnMButtonDownEventHandler OnMButtonDown
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onMButtonDownHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onMButtonDownHandler -= value; }
        }

        public event IAdViewerEvents_OnLButtonDblClickEventHandler OnLButtonDblClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onLButtonDblClickHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onLButtonDblClickHandler -= value; }
        }

        public event IAdViewerEvents_OnLButtonUpEventHandler OnLButtonUp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onLButtonUpHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onLButtonUpHandler -= value; }
        }

        public event IAdViewerEvents_OnLButtonDownEventHandler OnLButtonDown
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onLButtonDownHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onLButtonDownHandler -= value; }
        }

        public event IAdViewerEvents_OnMouseMoveEventHandler OnMouseMove
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onMouseMoveHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onMouseMoveHandler -= value; }
        }

        public event IAdViewerEvents_OnEndDrawEventHandler OnEndDraw
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onEndDrawHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onEndDrawHandler -= value; }
        }

        /// <summary>
        /// This is the default event named by the class attribute, so double-clicking the control
        /// in a designer wires a handler to this one.
        /// </summary>
        public event IAdViewerEvents_OnBeginDrawEventHandler OnBeginDraw
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onBeginDrawHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onBeginDrawHandler -= value; }
        }

        /// <summary>
        /// First of twenty parameterless ReservedMethod wrappers, listed from 20 down to 01. Each
        /// throws while ocx is null and otherwise calls the same-named COM method; there is no
        /// return value and the wrapper assigns no meaning to them.
        /// </summary>
        public virtual void ReservedMethod20()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod20", ActiveXInvokeKind.MethodInvoke);
            }
            // Any exception raised by the COM call propagates to the caller unchanged; the wrapper
            // neither catches nor translates it.
            ocx.ReservedMethod20();
        }

        public virtual void ReservedMethod19()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod19", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod19();
        }

        public virtual void ReservedMethod18()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod18", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod18();
        }

        public virtual void ReservedMethod17()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod17", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod17();
        }

        public virtual void ReservedMethod16()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod16", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod16();
        }

        public virtual void ReservedMethod15()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod15", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod15();
        }

        public virtual void ReservedMethod14()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod14", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod14();
        }

        public virtual void ReservedMethod13()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod13", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod13();
        }

        /// <summary>
        /// Same guard-then-forward shape as the other reserved methods; the name string in the
        /// exception is the only part that differs between them.
        /// </summary>
        public virtual void ReservedMethod12()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod12", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod12();
        }

        public virtual void ReservedMethod11()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod11", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod11();
        }

        public virtual void ReservedMethod10()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod10", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod10();
        }

        public virtual void ReservedMethod09()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod09", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod09();
        }

        public virtual void ReservedMethod08()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod08", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod08();
        }

        public virtual void ReservedMethod07()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod07", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod07();
        }

        public virtual void ReservedMethod06()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod06", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod06();
        }

        public virtual void ReservedMethod05()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod05", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod05();
        }

        public virtual void ReservedMethod04()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod04", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod04();
        }

        public virtual void ReservedMethod03()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod03", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod03();
        }

        public virtual void ReservedMethod02()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod02", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod02();
        }

        /// <summary>
        /// Last of the reserved method wrappers in the descending sequence.
        /// </summary>
        public virtual void ReservedMethod01()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ReservedMethod01", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ReservedMethod01();
        }

        /// <summary>
        /// Both arguments reach the COM method in the order given, with no validation or default;
        /// compared with ExecuteCommand it carries an extra integer whose meaning is defined by the
        /// COM object.
        /// </summary>
        public virtual void ExecuteCommandEx(string bstrCommand, int lVal)
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ExecuteCommandEx", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ExecuteCommandEx(bstrCommand, lVal);
        }

        /// <summary>
        /// The topic string is forwarded untouched; null or empty values are not filtered here.
        /// </summary>
        public virtual void _ShowHelp(string bstrTopic)
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("_ShowHelp", ActiveXInvokeKind.MethodInvoke);
            }
            ocx._ShowHelp(bstrTopic);
        }

        /// <summary>
        /// Parameterless call with no result; any effect lives entirely in the COM object.
        /// </summary>
        public virtual void _SaveHistory()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("_SaveHistory", ActiveXInvokeKind.MethodInvoke);
            }
            ocx._SaveHistory();
        }

        /// <summary>
        /// _GoForward and _GoBack below are separate parameterless calls; the wrapper keeps no
        /// history of its own, so any navigation state belongs to the COM object.
        /// </summary>
        public virtual void _GoForward()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("_GoForward", ActiveXInvokeKind.MethodInvoke);
            }
            ocx._GoForward();
        }

        public virtual void _GoBack()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("_GoBack", ActiveXInvokeKind.MethodInvoke);
            }
            ocx._GoBack();
        }

        /// <summary>
        /// The device context arrives as an int and the four coordinates are forwarded in the named
        /// left, top, right, bottom order; if they are edges, a 200 by 100 area at (10, 20) is
        /// passed as 10, 20, 210, 120. A context obtained with Graphics.GetHdc must be released by
        /// the caller afterwards.
        /// </summary>
        public virtual void DrawToDC(int nDc, int nLeft, int nTop, int nRight, int nBottom)
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("DrawToDC", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.DrawToDC(nDc, nLeft, nTop, nRight, nBottom);
        }

        /// <summary>
        /// Single-string form of command execution; the text is forwarded verbatim.
        /// </summary>
        public virtual void ExecuteCommand(string bstrCommand)
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ExecuteCommand", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ExecuteCommand(bstrCommand);
        }

        /// <summary>
        /// The URL string is forwarded without parsing or escaping; whatever validation happens is
        /// done by the COM object.
        /// </summary>
        public virtual void NavigateToUrl(string bstrUrl)
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("NavigateToUrl", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.NavigateToUrl(bstrUrl);
        }

        /// <summary>
        /// Parameterless call; if the COM method shows a dialog it runs inside this call, so the
        /// caller regains control only when the COM method returns.
        /// </summary>
        public virtual void ShowPrintDialog()
        {
            if (ocx == null)
            {
                throw new InvalidActiveXStateException("ShowPrintDialog", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.ShowPrintDialog();
        }

        /// <summary>
        /// AxHost calls this to connect events. The multicaster is created with this control and
        /// registered on the COM object's IAdViewerEvents connection point through
        /// ConnectionPointCookie; it needs ocx from AttachInterfaces. Any exception is swallowed,
        /// leaving cookie null and no events delivered, with no error reported to callers.
        /// </summary>
        protected override void CreateSink()
        {
            try
            {
                // The multicaster is created before the cookie because the cookie constructor
                // needs the sink object to register.
                eventMulticaster = new AxCExpressViewerControlEventMulticaster(this);
                // The event interface type tells ConnectionPointCookie which connection point on
                // the COM object to subscribe to; the resulting cookie is kept so the subscription
                // can be removed later.
                cookie = new AxHost.ConnectionPointCookie(ocx, eventMulticaster, typeof(ExpressViewerDll.IAdViewerEvents));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// AxHost calls this when tearing events down. Disconnect ends the connection-point
        /// subscription; if CreateSink never produced a cookie, the failure of this call is
        /// absorbed by the empty catch, so teardown proceeds either way.
        /// </summary>
        protected override void DetachSink()
        {
            try
            {
                cookie.Disconnect();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// AxHost calls this once its COM object exists. The cast to the viewer interface is what
        /// makes ocx non-null; if it fails the exception is swallowed, ocx stays null, and every
        /// forwarding member then throws InvalidActiveXStateException instead.
        /// </summary>
        protected override void AttachInterfaces()
        {
            try
            {
                // GetOcx returns the raw COM object held by AxHost; the explicit cast is what asks
                // it for the typed viewer interface.
                ocx = (ExpressViewerDll.IAdDwfViewer)GetOcx();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Internal so that types in this assembly, such as the sink created in CreateSink, can
        /// reach it. With no subscribers the field is null and nothing happens; otherwise every
        /// attached handler runs in order, with sender and the event object passed through
        /// unchanged.
        /// </summary>
        internal void RaiseOnOnUnloadItem(object sender, IAdViewerEvents_OnUnloadItemEvent e)
        {
            if (onUnloadItemHandler != null)
            {
                // Invoke runs handlers synchronously on the calling thread, and an exception
                // thrown by one handler stops the remaining handlers and propagates back to the
                // caller of this method.
                onUnloadItemHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnInitLoadItem(object sender, IAdViewerEvents_OnInitLoadItemEvent e)
        {
            if (onInitLoadItemHandler != null)
            {
                onInitLoadItemHandler.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Same null-check-and-invoke shape as every other raise method; the names carry a doubled
        /// "On" and must be called exactly as spelled.
        /// </summary>
        internal void RaiseOnOnCommand(object sender, IAdViewerEvents_OnCommandEvent e)
        {
            if (onCommandHandler != null)
            {
                onCommandHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnUpdateUiItem(object sender, IAdViewerEvents_OnUpdateUiItemEvent e)
        {
            if (onUpdateUiItemHandler != null)
            {
                onUpdateUiItemHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnShowUiItem(object sender, IAdViewerEvents_OnShowUiItemEvent e)
        {
            if (onShowUiItemHandler != null)
            {
                onShowUiItemHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnEndLoadItem(object sender, IAdViewerEvents_OnEndLoadItemEvent e)
        {
            if (onEndLoadItemHandler != null)
            {
                onEndLoadItemHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnBeginLoadItem(object sender, IAdViewerEvents_OnBeginLoadItemEvent e)
        {
            if (onBeginLoadItemHandler != null)
            {
                onBeginLoadItemHandler.Invoke(sender, e);
            }
        }

        /// <summary>
        /// No filtering or state change happens here; deciding when this fires is entirely up to
        /// the caller of the method.
        /// </summary>
        internal void RaiseOnOnSelectObject(object sender, IAdViewerEvents_OnSelectObjectEvent e)
        {
            if (onSelectObjectHandler != null)
            {
                onSelectObjectHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnLeaveObject(object sender, IAdViewerEvents_OnLeaveObjectEvent e)
        {
            if (onLeaveObjectHandler != null)
            {
                onLeaveObjectHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnOverObject(object sender, IAdViewerEvents_OnOverObjectEvent e)
        {
            if (onOverObjectHandler != null)
            {
                onOverObjectHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnKeyUp(object sender, IAdViewerEvents_OnKeyUpEvent e)
        {
            if (onKeyUpHandler != null)
            {
                onKeyUpHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnKeyDown(object sender, IAdViewerEvents_OnKeyDownEvent e)
        {
            if (onKeyDownHandler != null)
            {
                onKeyDownHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnLeaveURL(object sender, IAdViewerEvents_OnLeaveURLEvent e)
        {
            if (onLeaveURLHandler != null)
            {
                onLeaveURLHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnOverURL(object sender, IAdViewerEvents_OnOverURLEvent e)
        {
            if (onOverURLHandler != null)
            {
                onOverURLHandler.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Handlers receive the event object itself, so any field a handler changes on it is
        /// visible to the code that called this method once Invoke returns.
        /// </summary>
        internal void RaiseOnOnExecuteURL(object sender, IAdViewerEvents_OnExecuteURLEvent e)
        {
            if (onExecuteURLHandler != null)
            {
                onExecuteURLHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnMouseWheel(object sender, IAdViewerEvents_OnMouseWheelEvent e)
        {
            if (onMouseWheelHandler != null)
            {
                onMouseWheelHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnRButtonDblClick(object sender, IAdViewerEvents_OnRButtonDblClickEvent e)
        {
            if (onRButtonDblClickHandler != null)
            {
                onRButtonDblClickHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnRButtonUp(object sender, IAdViewerEvents_OnRButtonUpEvent e)
        {
            if (onRButtonUpHandler != null)
            {
                onRButtonUpHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnRButtonDown(object sender, IAdViewerEvents_OnRButtonDownEvent e)
        {
            if (onRButtonDownHandler != null)
            {
                onRButtonDownHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnMButtonDblClick(object sender, IAdViewerEvents_OnMButtonDblClickEvent e)
        {
            if (onMButtonDblClickHandler != null)
            {
                onMButtonDblClickHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnMButtonUp(object sender, IAdViewerEvents_OnMButtonUpEvent e)
        {
            if (onMButtonUpHandler != null)
            {
                onMButtonUpHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnMButtonDown(object sender, IAdViewerEvents_OnMButtonDownEvent e)
        {
            if (onMButtonDownHandler != null)
            {
                onMButtonDownHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnLButtonDblClick(object sender, IAdViewerEvents_OnLButtonDblClickEvent e)
        {
            if (onLButtonDblClickHandler != null)
            {
                onLButtonDblClickHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnLButtonUp(object sender, IAdViewerEvents_OnLButtonUpEvent e)
        {
            if (onLButtonUpHandler != null)
            {
                onLButtonUpHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnLButtonDown(object sender, IAdViewerEvents_OnLButtonDownEvent e)
        {
            if (onLButtonDownHandler != null)
            {
                onLButtonDownHandler.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Runs every subscribed handler on each call with no throttling, so slow handlers delay
        /// the caller for as long as they take.
        /// </summary>
        internal void RaiseOnOnMouseMove(object sender, IAdViewerEvents_OnMouseMoveEvent e)
        {
            if (onMouseMoveHandler != null)
            {
                onMouseMoveHandler.Invoke(sender, e);
            }
        }

        internal void RaiseOnOnEndDraw(object sender, IAdViewerEvents_OnEndDrawEvent e)
        {
            if (onEndDrawHandler != null)
            {
                onEndDrawHandler.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Last raise method; it feeds the default OnBeginDraw event and follows the same pattern
        /// as all the others.
        /// </summary>
        internal void RaiseOnOnBeginDraw(object sender, IAdViewerEvents_OnBeginDrawEvent e)
        {
            if (onBeginDrawHandler != null)
            {
                onBeginDrawHandler.Invoke(sender, e);
            }
        }
    }
}
