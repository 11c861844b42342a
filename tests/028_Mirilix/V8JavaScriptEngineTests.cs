extern alias v8js;
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.ClearScript;
using v8js::Mirilix.JavaScript;
using Xunit;

namespace Mirilix.Tests.JavaScriptV8
{
    /// <summary>A document-like host object that scripts extend and the extender fills.</summary>
    public class V8TestDoc : ExtendableDynamicHostObject
    {
        public string Title = "Plan A";
        [ScriptMember] public int Pages => 3;
        [ScriptMember] public string Stamp(string text, string color = "red") => text + "/" + color;
        [ScriptMember] public void Broken() => throw new JSError(JSErrorEnum.RangeError);
        [ScriptMember] public void Locked() => throw new JSError(JSErrorEnum.NotPermitted);
    }

    /// <summary>Adds a title property and a stamp method with a default argument, as an extender does.</summary>
    public class V8TestDocExtender : IJSExtender
    {
        public object Extend(object baseObject)
        {
            var doc = (V8TestDoc)baseObject;
            doc.AddExtensionProperty("title", () => doc.Title, v => doc.Title = (string)v);
            Func<string, string, string> stamp = doc.Stamp;
            doc.AddExtensionMethod("stamp", stamp, stamp.Method.GetParameters(), 1);
            return doc;
        }
    }

    public class V8JavaScriptEngineTests
    {
        static V8JavaScriptEngineTests()
        {
            // xunit runs a shadow copy of ClearScript.V8.dll, and Mono looks for a DllImport library
            // beside the assembly that declares it: the V8 library that 028's project copies to the
            // output is put beside the shadow copy as well.
            const string lib = "ClearScriptV8.linux-x64.so";
            var from = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, lib);
            var to = Path.Combine(Path.GetDirectoryName(typeof(Microsoft.ClearScript.V8.V8ScriptEngine).Assembly.Location), lib);
            if (File.Exists(from) && !File.Exists(to))
                File.Copy(from, to);
        }

        private static JavaScriptEngine NewEngineWithDoc(out V8TestDoc doc)
        {
            var engine = new JavaScriptEngine();
            engine.RegisterTypeExtension(new KeyValuePair<Type, IJSExtender>(typeof(V8TestDoc), new V8TestDocExtender()));
            doc = new V8TestDoc();
            engine.RegisterObject("doc", doc);
            return engine;
        }

        [Fact]
        public void RunsAScriptAgainstAnExtendedHostObject()
        {
            var engine = NewEngineWithDoc(out var doc);
            try
            {
                // extension property read and written through the extender's delegates
                Assert.Equal("Plan A", engine.Run("doc.title"));
                engine.Run("doc.title = 'Plan B'");
                Assert.Equal("Plan B", doc.Title);
                // extension method: positional, trailing default filled in, and named arguments
                Assert.Equal("ok/red", engine.Run("doc.stamp('ok')"));
                Assert.Equal("ok/blue", engine.Run("doc.stamp('ok', 'blue')"));
                Assert.Equal("ok/green", engine.Run("doc.stamp({text: 'ok', color: 'green'})"));
                // names the object does not own are kept as script values and can be deleted
                Assert.Equal(7, engine.Run("doc.extra = 7; doc.extra"));
                Assert.Equal("undefined", engine.Run("delete doc.extra; typeof doc.extra"));
                // Object's own members stay hidden from scripts
                Assert.Equal("undefined", engine.Run("typeof doc.ToString"));
                engine.DeleteObject("doc");
                Assert.Equal("undefined", engine.Run("typeof doc"));
            }
            finally { engine.Dispose(); }
            Assert.True(engine.Disposed);
        }

        [Fact]
        public void ExtensionMethodRejectsWrongArguments()
        {
            var engine = NewEngineWithDoc(out _);
            try
            {
                // too few, too many, and a named argument of the wrong type each fail with their own error
                var cases = new Dictionary<string, string>
                {
                    ["doc.stamp()"] = "MissingArgError",
                    ["doc.stamp('a','b','c')"] = "NumberOfArgsError",
                    ["doc.stamp({text: 5})"] = "TypeError",
                };
                foreach (var c in cases)
                {
                    Exception ex = Assert.ThrowsAny<ScriptEngineException>(() => engine.Run(c.Key));
                    while (ex != null && !(ex is JSError))
                        ex = ex.InnerException;
                    Assert.True(ex != null, c.Key);
                    Assert.Equal(c.Value, ((JSError)ex).GetErrorName());
                }
                Assert.Equal(true, engine.Run("try { doc.stamp(); false } catch (e) { e instanceof Error }"));
            }
            finally { engine.Dispose(); }
        }

        [Fact]
        public void CallsiteProxyRecordsCallersAndTurnsHostErrorsIntoScriptErrors()
        {
            var engine = new JavaScriptEngine();
            try
            {
                var doc = new V8TestDoc();
                var proxy = engine.BuildCallsiteLoggingProxy(doc);
                Assert.Same(doc, engine.GetProxiedObject(engine.ReadIdentityHash(proxy)));
                Assert.Null(engine.GetProxiedObject(engine.ReadIdentityHash(engine.CreateNativeObject().ScriptObject)));
                engine.RegisterObject("doc", proxy);

                Assert.Equal("x/red", engine.Run("function outer() { return doc.Stamp('x', 'red'); } outer()"));
                Assert.Equal(3, engine.Run("doc.Pages"));
                Assert.NotNull(engine.StackTrace);
                Assert.True(engine.StackTrace.Count >= 2); // the wrapper called from outer()

                // a JSError thrown by the host comes back as the named script error with its own text
                Assert.Equal("RangeError: Argument value is out of range.",
                    engine.Run("try { doc.Broken(); 'none' } catch (e) { e.name + ': ' + e.message }"));
                // a category that names no script constructor comes back as an Error carrying its name
                Assert.Equal("true NotPermitted: The document's permissions do not allow this change.",
                    engine.Run("try { doc.Locked(); 'none' } catch (e) { (e instanceof Error) + ' ' + e.name + ': ' + e.message }"));
                // values set on the proxy that the target does not own stay in the proxy
                Assert.Equal(5, engine.Run("doc.note = 5; doc.note"));
            }
            finally { engine.Dispose(); }
        }

        [Fact]
        public void NativeValuesAreBuiltInTheEngine()
        {
            var engine = new JavaScriptEngine();
            try
            {
                var arr = engine.CreateNativeArray();
                arr.Push(1);
                arr.Push("two");
                Assert.Equal(2, arr.Length);
                Assert.Equal("two", arr[1]);
                Assert.True(engine.IsArray(arr.ScriptObject));
                Assert.False(engine.IsArray((ScriptObject)engine.Run("({})")));
                Assert.Equal(5, engine.CreateNumber(5));
                // the number is handed to Date as it is: milliseconds since the epoch
                Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), ((DateTime)engine.BuildDate(86400000L)).ToUniversalTime());
            }
            finally { engine.Dispose(); }
        }

        [Fact]
        public void JSErrorNamesAndMessages()
        {
            var err = new JSError(JSErrorEnum.NumberOfArgsError);
            Assert.Equal("NumberOfArgsError", err.GetErrorName());
            Assert.Equal("Invalid number of arguments to a method.", err.GetMessage());
            Assert.Equal("Unspecified error cause.", new JSError(JSErrorEnum.GeneralError).GetMessage());
            // an undefined value names GeneralError but takes the localized unknown-error text
            var unknown = new JSError((JSErrorEnum)99);
            Assert.Equal("GeneralError", unknown.GetErrorName());
            Assert.NotEqual("Unspecified error cause.", unknown.GetMessage());
            Assert.False(string.IsNullOrEmpty(unknown.GetMessage()));
        }
    }
}
