using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using Mirilix.Interop.acad;
using Xunit;

namespace Mirilix.Tests.Interop
{
    public class AcadInteropTests
    {
        // Plays the host's line object: the wrappers reach it only by member name.
        public class HostLine : IConnectionPointContainer
        {
            public string Handle { get; set; } = "2F";
            public string Layer { get; set; } = "0";
            public int Deleted;
            public void Delete() { Deleted++; }

            public Guid AskedFor;
            public readonly HostConnectionPoint Point = new HostConnectionPoint();
            public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { ppEnum = null; }
            public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP) { AskedFor = riid; ppCP = Point; }
        }

        public class HostConnectionPoint : IConnectionPoint
        {
            public readonly Dictionary<int, object> Sinks = new Dictionary<int, object>();
            private int _next = 100;
            public void Advise(object pUnkSink, out int pdwCookie) { pdwCookie = ++_next; Sinks.Add(pdwCookie, pUnkSink); }
            public void Unadvise(int dwCookie) { Sinks.Remove(dwCookie); }
            public void GetConnectionInterface(out Guid pIID) { pIID = Guid.Empty; }
            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { ppCPC = null; }
            public void EnumConnections(out IEnumConnections ppEnum) { ppEnum = null; }
        }

        // An add-in wraps the host's object and works on it through the wrapper.
        [Fact]
        public void WrapperForwardsToTheHostObjectByName()
        {
            var host = new HostLine();
            AcadLine line = Mirilix.Interop.acad.Utilities.As<AcadLine>(host);

            Assert.Equal("2F", line.Handle);
            line.Layer = "Walls";
            Assert.Equal("Walls", host.Layer);
            line.Delete();
            Assert.Equal(1, host.Deleted);

            // Two wrappers of one host object are equal; of different objects they are not.
            Assert.True(line == (AcadLine)new ObjectWrapper(host));
            Assert.True(line != Mirilix.Interop.acad.Utilities.As<AcadLine>(new HostLine()));

            // A member the host object lacks fails when the call runs.
            Assert.Throws<MissingMethodException>(() => line.Length);
        }

        // Plays the host's model space or block: AddMLeader writes the new leader line's index back.
        public class HostSpace
        {
            public object AddMLeader(object PointsArray, ref int leaderLineIndex) { leaderLineIndex = 3; return new HostLine(); }
        }

        // An add-in adds a multileader to the model space or a block and gets the index of its leader line.
        [Fact]
        public void AddMLeaderGivesTheLeaderLineIndexTheHostWritesBack()
        {
            var host = new HostSpace();

            Mirilix.Interop.acad.Utilities.As<AcadModelSpace>(host).AddMLeader(new double[6], out int inModelSpace);
            Mirilix.Interop.acad.Utilities.As<AcadBlock>(host).AddMLeader(new double[6], out int inBlock);

            Assert.Equal(3, inModelSpace);
            Assert.Equal(3, inBlock);
        }

        // Subscribing to an object's Modified event advises one sink per handler on the host's
        // connection point; the host calls the sink, the sink calls the handler; removing a
        // handler unadvises exactly its sink.
        [Fact]
        public void ModifiedEventGoesThroughTheVersionSink()
        {
            var host = new HostLine();
            AcadLine line = Mirilix.Interop.acad.Utilities.As<AcadLine>(host);
            var seen = new List<string>();
            IAcadObjectEvents_ModifiedEventHandler first = o => seen.Add("first:" + o.Handle);
            IAcadObjectEvents_ModifiedEventHandler second = o => seen.Add("second:" + o.Handle);

            line.Modified += first;
            line.Modified += second;

            Assert.Equal(typeof(IAcadObjectEvents).GUID, host.AskedFor);
            Assert.Equal(2, host.Point.Sinks.Count);
            foreach (object sink in host.Point.Sinks.Values)
                ((Mirilix.Interop.Events.Broker2.IAcadObjectEvents)sink).Modified(new AcadObject(host));
            Assert.Equal(new[] { "first:2F", "second:2F" }, seen);

            line.Modified -= first;
            seen.Clear();
            object left = Assert.Single(host.Point.Sinks.Values);
            ((Mirilix.Interop.Events.Broker2.IAcadObjectEvents)left).Modified(new AcadObject(host));
            Assert.Equal(new[] { "second:2F" }, seen);
        }

        // Each host version's event interface Guid gets a sink of that version; an unknown one none.
        [Fact]
        public void FactoriesPickTheSinkOfEachVersion()
        {
            Assert.IsAssignableFrom<Mirilix.Interop.Events.Broker0._DAcadApplicationEvents>(
                _DAcadApplicationEventsFactory.Create(typeof(Mirilix.Interop.Events.Broker0._DAcadApplicationEvents).GUID));
            Assert.IsAssignableFrom<Mirilix.Interop.Events.Broker10._DAcadApplicationEvents>(
                _DAcadApplicationEventsFactory.Create(typeof(_DAcadApplicationEvents).GUID));
            Assert.IsAssignableFrom<Mirilix.Interop.Events.Broker5._DAcadDocumentEvents>(
                _DAcadDocumentEventsFactory.Create(typeof(_DAcadDocumentEvents).GUID));
            Assert.IsAssignableFrom<Mirilix.Interop.Events.Broker1.IAcadObjectEvents>(
                IAcadObjectEventsFactory.Create(typeof(Mirilix.Interop.Events.Broker1.IAcadObjectEvents).GUID));

            Assert.Null(_DAcadApplicationEventsFactory.Create(Guid.NewGuid()));
            Assert.Null(_DAcadDocumentEventsFactory.Create(Guid.Empty));
            Assert.Null(IAcadObjectEventsFactory.Create(Guid.Empty));
        }
    }
}
