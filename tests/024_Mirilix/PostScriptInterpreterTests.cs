using System;
using System.IO;
using System.Text;
using Mirilix.PostScript;
using Mirilix.PostScript.PSTypes;
using Mirilix.PostScript.Streams;
using Xunit;

namespace Mirilix.Tests.Fonts
{
    public class PostScriptInterpreterTests
    {
        static double PopNumber(PSInterpreter ps)
        {
            var n = Assert.IsType<PSNumber>(ps.Pop());
            return n.ValueDouble;
        }

        [Fact]
        public void RunsAProgramAndLeavesItsResultOnTheStack()
        {
            var ps = new PSInterpreter();
            ps.Run("/sq { dup mul } def 3 4 add sq 2 sub\n", true);
            Assert.Equal(47.0, PopNumber(ps));

            ps.Run("1 2 lt { 10 } { 20 } ifelse 0 1 4 { add } for\n", true);
            Assert.Equal(20.0, PopNumber(ps));
        }

        [Fact]
        public void ATokenCutOffByTheEndOfTheStreamStillRuns()
        {
            var ps = new PSInterpreter();
            ps.Run("3 4 add", true);
            Assert.Equal(7.0, PopNumber(ps));

            ps.Run("/x 5 def x", true);
            Assert.Equal(5.0, PopNumber(ps));
        }

        [Fact]
        public void RunsAPdfCalculatorFunctionOnInputsPushedByTheCaller()
        {
            // As a PDF Type 4 function is run: parse once, then push inputs and run per call.
            var ps = new PSInterpreter();
            var code = new PSReadStream(new MemoryStream(Encoding.ASCII.GetBytes("{ 2 mul exch 1 add }")));
            var objs = ps.ParseFunction4Commands(code);

            ps.Push(new PSNumber(5.0));
            ps.Push(new PSNumber(3.0));
            ps.RunFunction4Commands(objs);
            Assert.Equal(6.0, PopNumber(ps));
            Assert.Equal(6.0, PopNumber(ps));
        }

        [Fact]
        public void AStopInsideALoopEndsTheEnclosingStopped()
        {
            var ps = new PSInterpreter();
            ps.Run("{ 0 1 2 { pop stop } for } stopped\n", true);
            Assert.True(Assert.IsType<PSBool>(ps.Pop()).Value);
        }

        [Fact]
        public void CviConvertsOnlyTheCopyItIsGiven()
        {
            var ps = new PSInterpreter();
            ps.Run("2.5 dup cvi\n", true);
            Assert.Equal(2.0, PopNumber(ps));
            Assert.Equal(2.5, PopNumber(ps), 5);
        }

        [Fact]
        public void BadOperandsAndUnderflowFailButUnknownNamesAreSkipped()
        {
            var ps = new PSInterpreter();
            var ex = Assert.ThrowsAny<Exception>(() => ps.Run("(text) 1 add\n", true));
            Assert.Contains("add", ex.Message);

            ps = new PSInterpreter();
            Assert.Throws<InvalidOperationException>(() => ps.Run("pop\n", true));

            ps = new PSInterpreter();
            ps.Run("1 2 nosuchoperator add\n", true);
            Assert.Equal(3.0, PopNumber(ps));
        }
    }
}
