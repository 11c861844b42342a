using System;
using System.Linq;
using Mirilix.Core.XFA.SOM;
using Xunit;

namespace Mirilix.Tests.XFA
{
    // SOM paths ("xfa.form.form1.item[2]", "$data.a"), by which scripts and the engine's XFA fields reach form nodes.
    public class SOMExpressionTests
    {
        [Fact]
        public void ParsesTheRootTheIndexedPartsAndEscapedDots()
        {
            var som = new SOMExpression("xfa.form.form1.item[2]");
            Assert.Equal(SOMRootNode.form, som.RootNode);
            // The root's parts lead (110's ProcessQualifiedPath and DataBinder count them); this read "form1", "item" before.
            Assert.Equal(new[] { "xfa", "form", "form1", "item" }, som.ExpressionParts.Select(p => p.PartSingleName));
            ISOMExpression seen = som;
            Assert.Equal(2, seen.LastPart.PartIndex);

            Assert.Equal(SOMRootNode.data, new SOMExpression("xfa.datasets.data.a").RootNode);
            Assert.Equal(SOMRootNode.data, new SOMExpression("$data.a").RootNode);
            Assert.False(new SOMExpression("a.b").IsRootedPath);
            Assert.Equal(2, new SOMExpression(@"a\.b.c").ExpressionParts.Count);
            Assert.Throws<ArgumentNullException>(() => new SOMExpression(" "));
        }

        // The rules data binding rests on: a short root ($data, $form, $record) is written out in full among the parts,
        // a relative path has only its own, and the joins DataBinder and the instance manager make keep one root.
        [Fact]
        public void ShortRootsAreWrittenInFullAndJoinsKeepOneRoot()
        {
            string[] Names(SOMExpression e) => e.ExpressionParts.Select(p => p.PartSingleName).ToArray();

            Assert.Equal(new[] { "xfa", "datasets", "data", "form1", "name" }, Names(new SOMExpression("$data.form1.name")));
            Assert.Equal(Names(new SOMExpression("xfa.datasets.data.form1.name")), Names(new SOMExpression("!data.form1.name")));
            Assert.Equal(new[] { "xfa", "form", "form1" }, Names(new SOMExpression("$form.form1")));
            Assert.Equal(new[] { "xfa", "record", "a" }, Names(new SOMExpression("$record.a")));
            Assert.Equal(new[] { "xfa" }, Names(new SOMExpression("xfa")));
            Assert.Equal(new[] { "form1", "name" }, Names(new SOMExpression("form1[0].name[0]")));

            // DataBinder: a form field's address, its root parts skipped, made a data address.
            var field = SOMExpression.FormRootNodeName.Append("form1").Append("name");
            var data = new SOMExpression(SOMRootNode.data, field.ExpressionParts.Skip(2));
            Assert.True(data.IsDataExpression);
            Assert.Equal(new SOMExpression("xfa.datasets.data.form1.name"), data);
            Assert.Equal("xfa[0].datasets[0].data[0].form1[0].name[0]", data.IndexedExpression);

            // A relative dataRef joined to its bound parent's data address, and the parent of a rooted path.
            var joined = new SOMExpression("$data.form1").Combine(new SOMExpression("$.rows[*].cell"));
            Assert.Equal(new[] { "xfa", "datasets", "data", "form1", "rows", "cell" }, Names(joined));
            Assert.True(joined.IsRootedPath);
            Assert.Equal(new SOMExpression("xfa.form.form1"), new SOMExpression("$form.form1.name").GetParentExpression());
            Assert.Throws<InvalidOperationException>(() => new SOMExpression("a").Combine(new SOMExpression("b")));
        }
    }
}
