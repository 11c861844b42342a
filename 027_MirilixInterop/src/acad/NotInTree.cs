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
