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
            Assert.Equal(new[] { "form1", "item" }, som.ExpressionParts.Select(p => p.PartSingleName));
            ISOMExpression seen = som;
            Assert.Equal(2, seen.LastPart.PartIndex);

            Assert.Equal(SOMRootNode.data, new SOMExpression("xfa.datasets.data.a").RootNode);
            Assert.Equal(SOMRootNode.data, new SOMExpression("$data.a").RootNode);
            Assert.False(new SOMExpression("a.b").IsRootedPath);
            Assert.Equal(2, new SOMExpression(@"a\.b.c").ExpressionParts.Count);
            Assert.Throws<ArgumentNullException>(() => new SOMExpression(" "));
        }
    }
}
