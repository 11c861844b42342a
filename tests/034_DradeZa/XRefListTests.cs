using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DradeZa;
using Xunit;

namespace Mirilix.Tests.Engine
{
    // The engine's cross-reference list: Normalize ends each object just before the next object's position,
    // so a stream without a trusted length is read only up to there.
    public class XRefListTests
    {
        private static readonly Assembly Engine = typeof(Document).Assembly;
        private static readonly Type XRef = Engine.GetType("DradeZa.PDFTypes.PDFXRef", true);

        private static object Entry(int pIndex, long pPosition)
        {
            return Activator.CreateInstance(XRef, pIndex, pPosition, (ushort)0, 'n');
        }

        // An entry set on its own ends before the next position read from the table, not before the first.
        [Fact]
        public void AnEntrySetOnItsOwnEndsBeforeTheNextPosition()
        {
            object list = Activator.CreateInstance(Engine.GetType("DradeZa.XRefList", true), new object[] { null });
            var table = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(XRef));
            table.Add(Entry(0, 100));
            table.Add(Entry(1, 500));
            table.Add(Entry(2, 900));
            Internals.Call(list, "SetSize", 3);
            Internals.Call(list, "SetData", 0, table, false);
            object added = Entry(3, 600);
            Internals.Call(list, "SetData", 3, added);

            Internals.Call(list, "Normalize");

            Assert.Equal(899L, XRef.GetProperty("EndPosition").GetValue(added));
        }
    }
}
