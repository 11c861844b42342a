// Names used by this library's own files, each with what those files use. No Guid or COM attribute
// is given to any of them: the library's own declarations keep theirs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Mirilix.Interop.acad
{
    // Host enums used only as property and parameter types here (no member is named anywhere).
    public enum ACAD_COLOR { }
    public enum ACAD_LWEIGHT { }
    public enum AcAlignment { }
    public enum AcAttachmentPoint { }
    public enum AcCellAlignment { }
    public enum AcCellProperty { }
    public enum AcColor { }
    public enum AcDimArrowheadType { }
    public enum AcDimPrecision { }
    public enum AcDimUnits { }
    public enum AcISOPenWidth { }
    public enum AcInsertUnits { }
    public enum AcLayerStateMask { }
    public enum AcLineWeight { }

    // Base interfaces named by the library's interfaces and wrapper classes; every member the
    // derived interfaces need is redeclared there with 'new', so these add none.
    public interface IAcadEntity : IAcadObject { }
    public interface IAcadDimension : IAcadEntity { }
    public interface IAcadDocuments { }
    public interface IAcadDwfUnderlay : IAcadEntity { }
    public interface IAcadDynamicBlockReferenceProperty { }
    public interface IAcadEllipse : IAcadEntity { }
    public interface IAcadExternalReference : IAcadEntity { }

    /// <summary>Late-bound wrapper of the host's document, built like the library's other wrappers.</summary>
    public class AcadDocument : InteropMirilixBase
    {
        private object m_oThis;
        public AcadDocument(object acadObjectHandle) : base(acadObjectHandle)
        {
            m_oThis = acadObjectHandle;
        }
        /// <summary>The wrapped host object, handed back to the host when a document is passed in.</summary>
        public virtual object MirilixInteropHandle { get { return m_oThis; } set { m_oThis = value; } }

        // The three members below are what 157/185's EntityProcessor (the add-ins' viewport analysis) calls on the
        // document; they bind late by name, as the library's other wrappers do.
        /// <summary>Whether the document works in model space through a paper-space viewport.</summary>
        public virtual bool MSpace
        {
            get { return (bool)m_oThis.GetType().InvokeMember("MSpace", BindingFlags.GetProperty, null, m_oThis, null); }
            set { m_oThis.GetType().InvokeMember("MSpace", BindingFlags.SetProperty, null, m_oThis, new object[] { value }); }
        }
        /// <summary>The active paper-space viewport (the host is handed the wrapped handle).</summary>
        public virtual AcadPViewport ActivePViewport
        {
            get { return new AcadPViewport(m_oThis.GetType().InvokeMember("ActivePViewport", BindingFlags.GetProperty, null, m_oThis, null)); }
            set { m_oThis.GetType().InvokeMember("ActivePViewport", BindingFlags.SetProperty, null, m_oThis, new object[] { value.MirilixInteropHandle }); }
        }
        /// <summary>The document's utility object (coordinate translation and the like).</summary>
        public virtual AcadUtility Utility
        {
            get { return new AcadUtility(m_oThis.GetType().InvokeMember("Utility", BindingFlags.GetProperty, null, m_oThis, null)); }
        }

        // The members below are what 076's AcadPlugin, AcadPageSetup and AcadNativeDoc (the main program's AutoCAD
        // plug-in) call on the document; they bind late by name, as the members above do.
        private object GetProperty(string name)
        {
            return m_oThis.GetType().InvokeMember(name, BindingFlags.GetProperty, null, m_oThis, null);
        }
        private void SetProperty(string name, object value)
        {
            m_oThis.GetType().InvokeMember(name, BindingFlags.SetProperty, null, m_oThis, new object[] { value });
        }
        private object InvokeMethod(string name, params object[] args)
        {
            return m_oThis.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, m_oThis, args);
        }
        /// <summary>The drawing's file name without its folder.</summary>
        public virtual string Name { get { return (string)GetProperty("Name"); } }
        /// <summary>The drawing's file name with its folder (empty while the drawing was never saved).</summary>
        public virtual string FullName { get { return (string)GetProperty("FullName"); } }
        public virtual bool Active { get { return (bool)GetProperty("Active"); } }
        public virtual bool Saved { get { return (bool)GetProperty("Saved"); } }
        public virtual long HWND { get { return Convert.ToInt64(GetProperty("HWND")); } }
        /// <summary>The drawing limits: lower-left x, y and upper-right x, y.</summary>
        public virtual object Limits { get { return GetProperty("Limits"); } }
        public virtual AcadApplication Application { get { return new AcadApplication(GetProperty("Application")); } }
        public virtual AcadLayouts Layouts { get { return new AcadLayouts(GetProperty("Layouts")); } }
        public virtual AcadLayout ActiveLayout
        {
            get { return new AcadLayout(GetProperty("ActiveLayout")); }
            set { SetProperty("ActiveLayout", value.MirilixInteropHandle); }
        }
        public virtual AcActiveSpace ActiveSpace
        {
            get { return (AcActiveSpace)Convert.ToInt32(GetProperty("ActiveSpace")); }
            set { SetProperty("ActiveSpace", value); }
        }
        public virtual AcWindowState WindowState
        {
            get { return (AcWindowState)Convert.ToInt32(GetProperty("WindowState")); }
            set { SetProperty("WindowState", value); }
        }
        public virtual AcadBlocks Blocks { get { return new AcadBlocks(GetProperty("Blocks")); } }
        public virtual AcadModelSpace ModelSpace { get { return new AcadModelSpace(GetProperty("ModelSpace")); } }
        public virtual AcadPaperSpace PaperSpace { get { return new AcadPaperSpace(GetProperty("PaperSpace")); } }
        public virtual AcadViews Views { get { return new AcadViews(GetProperty("Views")); } }
        public virtual AcadDictionaries Dictionaries { get { return new AcadDictionaries(GetProperty("Dictionaries")); } }
        public virtual AcadSummaryInfo SummaryInfo { get { return new AcadSummaryInfo(GetProperty("SummaryInfo")); } }
        public virtual AcadPlotConfigurations PlotConfigurations { get { return new AcadPlotConfigurations(GetProperty("PlotConfigurations")); } }
        public virtual AcadPlot Plot { get { return new AcadPlot(GetProperty("Plot")); } }
        /// <summary>The value of a system variable.</summary>
        public virtual object GetVariable(string Name) { return InvokeMethod("GetVariable", Name); }
        public virtual void SetVariable(string Name, object Value) { InvokeMethod("SetVariable", Name, Value); }
        public virtual void Regen(AcRegenType WhichViewports) { InvokeMethod("Regen", WhichViewports); }
        /// <summary>Checks the drawing; true also fixes the errors found.</summary>
        public virtual void AuditInfo(bool FixErr) { InvokeMethod("AuditInfo", FixErr); }
        public virtual void Close(object SaveChanges, object FileName) { InvokeMethod("Close", SaveChanges, FileName); }
    }

    /// <summary>Holds a host object; the wrappers' explicit casts build a wrapper around Value.</summary>
    public class ObjectWrapper
    {
        public ObjectWrapper(object value) { Value = value; }
        public object Value { get; set; }
    }

    /// <summary>Hands out each element of the host's enumerator as a wrapper T built around it.</summary>
    public class InteropGenericEnumerator<T> : IEnumerator
    {
        private readonly IEnumerator m_oInner;
        public InteropGenericEnumerator(IEnumerator inner) { m_oInner = inner; }
        public object Current
        {
            get
            {
                object o = m_oInner.Current;
                if (o == null || o is T) return o;
                return Activator.CreateInstance(typeof(T), o);
            }
        }
        public bool MoveNext() { return m_oInner.MoveNext(); }
        public void Reset() { m_oInner.Reset(); }
    }

    public static class Utilities
    {
        /// <summary>Wraps a host object in the wrapper T (T has a public constructor taking one object).</summary>
        public static T As<T>(object obj)
        {
            return (T)Activator.CreateInstance(typeof(T), obj);
        }
        public static bool Is<T>(object obj)
        {
            return obj is T;
        }
    }

    public static class AutocadUtilities
    {
        /// <summary>The running host's version text; the add-ins set it once at start.</summary>
        public static string AcadVersion { get; set; }

        /// <summary>The event interface of this name declared in this library (its Guid picks the broker), or null.</summary>
        public static Type QueryType(string name)
        {
            return typeof(AutocadUtilities).Assembly.GetType("Mirilix.Interop.acad." + name, false);
        }
    }

    /// <summary>
    /// Maps the Guid of the host's application-event interface to a new sink for it, as
    /// _DAcadDocumentEventsFactory and IAcadObjectEventsFactory do for their events. The Guids are
    /// read from the library's own per-version interface declarations.
    /// </summary>
    public class _DAcadApplicationEventsFactory
    {
        public delegate _DAcadApplicationEventsBroker CreateBroker();
        private static Dictionary<Guid, CreateBroker> m_oEventBrokers;

        static _DAcadApplicationEventsFactory()
        {
            m_oEventBrokers = new Dictionary<Guid, CreateBroker>();
            m_oEventBrokers.Add(typeof(Events.Broker0._DAcadApplicationEvents).GUID, () => new Events.Broker0._DAcadApplicationEvents_SinkHelper());
            m_oEventBrokers.Add(typeof(Events.Broker1._DAcadApplicationEvents).GUID, () => new Events.Broker1._DAcadApplicationEvents_SinkHelper());
            m_oEventBrokers.Add(typeof(Events.Broker2._DAcadApplicationEvents).GUID, () => new Events.Broker2._DAcadApplicationEvents_SinkHelper());
            m_oEventBrokers.Add(typeof(Events.Broker3._DAcadApplicationEvents).GUID, () => new Events.Broker3._DAcadApplicationEvents_SinkHelper());
            m_oEventBrokers.Add(typeof(Events.Broker4._DAcadApplicationEvents).GUID, () => new Events.Broker4._DAcadApplicationEvents_SinkHelper());
            m_oEventBrokers.Add(typeof(Events.Broker5._DAcadApplicationEvents).GUID, () => new Events.Broker5._DAcadApplicationEvents_SinkHelper());
            m_oEventBrokers.Add(typeof(Events.Broker6._DAcadApplicationEvents).GUID, () => new Events.Broker6._DAcadApplicationEvents_SinkHelper());
            m_oEventBrokers.Add(typeof(Events.Broker7._DAcadApplicationEvents).GUID, () => new Events.Broker7._DAcadApplicationEvents_SinkHelper());
            m_oEventBrokers.Add(typeof(Events.Broker8._DAcadApplicationEvents).GUID, () => new Events.Broker8._DAcadApplicationEvents_SinkHelper());
            m_oEventBrokers.Add(typeof(Events.Broker9._DAcadApplicationEvents).GUID, () => new Events.Broker9._DAcadApplicationEvents_SinkHelper());
            m_oEventBrokers.Add(typeof(Events.Broker10._DAcadApplicationEvents).GUID, () => new Events.Broker10._DAcadApplicationEvents_SinkHelper());
        }

        /// <summary>A new sink for the interface Guid, or null for an unknown one.</summary>
        public static _DAcadApplicationEventsBroker Create(Guid g)
        {
            CreateBroker oCreate;
            if (!m_oEventBrokers.TryGetValue(g, out oCreate))
                return null;
            return oCreate();
        }
    }
}
