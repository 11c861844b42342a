using System;
using System.IO;
using DradeZa.JavaScript;
using Microsoft.ClearScript;
using Microsoft.ClearScript.V8;
using Xunit;

namespace Mirilix.Tests.Part086
{
    public class JSSpanTests
    {
        static JSSpanTests()
        {
            // Mono looks for the V8 library beside the shadow copy of ClearScript.V8.dll.
            const string lib = "ClearScriptV8.linux-x64.so";
            var from = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, lib);
            var to = Path.Combine(Path.GetDirectoryName(typeof(V8ScriptEngine).Assembly.Location), lib);
            if (File.Exists(from) && !File.Exists(to))
                File.Copy(from, to);
        }

        /// <summary>
        /// A span that a script gives the whole-number weight 700 keeps that weight, so it stays bold.
        /// </summary>
        [Fact]
        public void WholeNumberFontWeightIsKept()
        {
            using (var engine = new V8ScriptEngine())
            {
                var span = (JSSpan)Activator.CreateInstance(typeof(JSSpan),
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null,
                    new object[] { engine.Evaluate("({ text: 'a', fontWeight: 700 })") }, null);

                Assert.Equal(700d, span.fontWeight);
            }
        }
    }
}
