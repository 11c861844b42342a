// Stand-in for Microsoft.StylusInput (the real-time stylus of the Tablet PC API, part of Microsoft.Ink.dll), which no
// package serves. Only the members the program's pen plugin and its views call. Off Windows the machine has no
// tablets (see Tablets), so a RealTimeStylus never raises stylus data to its plugins: pen input then reaches the
// program through the mouse, as on a Windows machine without a tablet.
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Microsoft.Ink;
using Microsoft.StylusInput.PluginData;

namespace Microsoft.StylusInput
{
    /// <summary>The stylus notifications a plugin asks for.</summary>
    [Flags]
    public enum DataInterestMask
    {
        None = 0,
        Error = 1,
        RealTimeStylusEnabled = 2,
        RealTimeStylusDisabled = 4,
        StylusInRange = 8,
        InAirPackets = 16,
        StylusOutOfRange = 32,
        StylusDown = 64,
        Packets = 128,
        StylusUp = 256,
        StylusButtonUp = 512,
        StylusButtonDown = 1024,
        SystemGesture = 2048,
        TabletAdded = 4096,
        TabletRemoved = 8192,
        CustomStylusDataAdded = 16384,
        AllStylusData = 32767
    }

    /// <summary>A pen of a tablet, as the stylus data names it.</summary>
    public class Stylus
    {
        public Stylus(int id, string name, int tabletContextId, bool inverted)
        {
            Id = id;
            Name = name;
            TabletContextId = tabletContextId;
            Inverted = inverted;
        }

        public int Id { get; }
        public string Name { get; }
        public int TabletContextId { get; }
        public bool Inverted { get; }
    }

    public interface IStylusPlugin
    {
        DataInterestMask DataInterest { get; }
        void RealTimeStylusEnabled(RealTimeStylus sender, RealTimeStylusEnabledData data);
        void RealTimeStylusDisabled(RealTimeStylus sender, RealTimeStylusDisabledData data);
        void StylusInRange(RealTimeStylus sender, StylusInRangeData data);
        void StylusOutOfRange(RealTimeStylus sender, StylusOutOfRangeData data);
        void StylusDown(RealTimeStylus sender, StylusDownData data);
        void StylusUp(RealTimeStylus sender, StylusUpData data);
        void StylusButtonDown(RealTimeStylus sender, StylusButtonDownData data);
        void StylusButtonUp(RealTimeStylus sender, StylusButtonUpData data);
        void InAirPackets(RealTimeStylus sender, InAirPacketsData data);
        void Packets(RealTimeStylus sender, PacketsData data);
        void SystemGesture(RealTimeStylus sender, SystemGestureData data);
        void TabletAdded(RealTimeStylus sender, TabletAddedData data);
        void TabletRemoved(RealTimeStylus sender, TabletRemovedData data);
        void CustomStylusDataAdded(RealTimeStylus sender, CustomStylusData data);
        void Error(RealTimeStylus sender, ErrorData data);
    }

    /// <summary>A plugin that receives the stylus data on the user interface thread, after the synchronous ones.</summary>
    public interface IStylusAsyncPlugin : IStylusPlugin
    {
    }

    public class StylusAsyncPluginCollection : Collection<IStylusAsyncPlugin>
    {
    }

    /// <summary>
    /// Collects the stylus data of the tablets over a control and hands it to its plugins while enabled. With no
    /// tablet attached there is no stylus data to hand on.
    /// </summary>
    public class RealTimeStylus : IDisposable
    {
        private readonly Control m_attachedControl;
        private Guid[] m_desiredPacketDescription = { PacketProperty.X, PacketProperty.Y };

        public RealTimeStylus(Control attachedControl)
        {
            m_attachedControl = attachedControl ?? throw new ArgumentNullException(nameof(attachedControl));
        }

        public Control AttachedControl { get { return m_attachedControl; } }

        public bool Enabled { get; set; }

        public StylusAsyncPluginCollection AsyncPluginCollection { get; } = new StylusAsyncPluginCollection();

        /// <summary>The packet properties each stylus packet carries, in this order (X and Y always first).</summary>
        public Guid[] GetDesiredPacketDescription()
        {
            return (Guid[])m_desiredPacketDescription.Clone();
        }

        public void SetDesiredPacketDescription(Guid[] value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            m_desiredPacketDescription = (Guid[])value.Clone();
        }

        /// <summary>Drops the stylus data not yet handed to the plugins (none is ever queued without a tablet).</summary>
        public void ClearStylusQueues()
        {
        }

        /// <summary>The tablet that a tablet context of this stylus belongs to; null for a context no tablet has.</summary>
        public Tablet GetTabletFromTabletContextId(int tabletContextId)
        {
            return null;
        }

        public void Dispose()
        {
            Enabled = false;
            AsyncPluginCollection.Clear();
        }
    }
}

namespace Microsoft.StylusInput.PluginData
{
    /// <summary>The packets of one notification: Count values, PacketPropertyCount of them per packet.</summary>
    public abstract class StylusDataBase
    {
        private readonly int[] m_data;

        protected StylusDataBase(Stylus stylus, int packetPropertyCount, int[] data)
        {
            Stylus = stylus;
            PacketPropertyCount = packetPropertyCount;
            m_data = data ?? new int[0];
        }

        public Stylus Stylus { get; }
        public int PacketPropertyCount { get; }
        public int Count { get { return m_data.Length; } }
        public int this[int i] { get { return m_data[i]; } }
    }

    public class StylusDownData : StylusDataBase
    {
        public StylusDownData(Stylus stylus, int packetPropertyCount, int[] data) : base(stylus, packetPropertyCount, data) { }
    }

    public class StylusUpData : StylusDataBase
    {
        public StylusUpData(Stylus stylus, int packetPropertyCount, int[] data) : base(stylus, packetPropertyCount, data) { }
    }

    public class PacketsData : StylusDataBase
    {
        public PacketsData(Stylus stylus, int packetPropertyCount, int[] data) : base(stylus, packetPropertyCount, data) { }
    }

    public class InAirPacketsData : StylusDataBase
    {
        public InAirPacketsData(Stylus stylus, int packetPropertyCount, int[] data) : base(stylus, packetPropertyCount, data) { }
    }

    public class StylusInRangeData
    {
        public StylusInRangeData(Stylus stylus) { Stylus = stylus; }
        public Stylus Stylus { get; }
    }

    public class StylusOutOfRangeData
    {
        public StylusOutOfRangeData(Stylus stylus) { Stylus = stylus; }
        public Stylus Stylus { get; }
    }

    public class StylusButtonDownData
    {
        public StylusButtonDownData(Stylus stylus, int buttonIndex) { Stylus = stylus; ButtonIndex = buttonIndex; }
        public Stylus Stylus { get; }
        public int ButtonIndex { get; }
    }

    public class StylusButtonUpData
    {
        public StylusButtonUpData(Stylus stylus, int buttonIndex) { Stylus = stylus; ButtonIndex = buttonIndex; }
        public Stylus Stylus { get; }
        public int ButtonIndex { get; }
    }

    public class SystemGestureData
    {
        public SystemGestureData(Stylus stylus, SystemGesture id) { Stylus = stylus; Id = id; }
        public Stylus Stylus { get; }
        public SystemGesture Id { get; }
    }

    public class TabletAddedData
    {
        public TabletAddedData(Tablet tablet) { Tablet = tablet; }
        public Tablet Tablet { get; }
    }

    public class TabletRemovedData
    {
        public TabletRemovedData(int tabletIndex) { TabletIndex = tabletIndex; }
        public int TabletIndex { get; }
    }

    public class RealTimeStylusEnabledData
    {
    }

    public class RealTimeStylusDisabledData
    {
    }

    public class CustomStylusData
    {
        public CustomStylusData(Guid customDataId, object data) { CustomDataId = customDataId; Data = data; }
        public Guid CustomDataId { get; }
        public object Data { get; }
    }

    public class ErrorData
    {
        public ErrorData(Exception exception) { InnerException = exception; }
        public Exception InnerException { get; }
    }
}
