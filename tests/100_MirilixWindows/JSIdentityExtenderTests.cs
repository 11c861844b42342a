extern alias v8js;
extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.ClearScript;
using DradeZa;
using DradeZa.Dependencies;
using IJSExtender = v8js::Mirilix.JavaScript.IJSExtender;
using DradeZa.JavaScript;
using v8js::Mirilix.JavaScript;
using revu100::Mirilix.Windows.JavaScript;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class JSIdentityExtenderTests
    {
        static JSIdentityExtenderTests()
        {
            // Mono looks for the V8 library beside the shadow copy of ClearScript.V8.dll.
            const string lib = "ClearScriptV8.linux-x64.so";
            var from = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, lib);
            var to = Path.Combine(Path.GetDirectoryName(typeof(Microsoft.ClearScript.V8.V8ScriptEngine).Assembly.Location), lib);
            if (File.Exists(from) && !File.Exists(to))
                File.Copy(from, to);
        }

        /// <summary>
        /// The identity object as the engine's context sets it up: the provider's extenders are
        /// registered first, then the identity object; its "name" is the user-name preference.
        /// </summary>
        [Fact]
        public void ScriptReadsAndWritesTheUserNameThroughIdentityName()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var before = APreferences.Keg.UserName;
            var engine = new JavaScriptEngine();
            try
            {
                engine.RegisterTypeExtension(new KeyValuePair<Type, IJSExtender>(typeof(JSIdentity), new JSIdentityExtender()));
                engine.RegisterObject("identity", new JSIdentity());

                APreferences.Keg.UserName = "Reviewer A";
                Assert.Equal("Reviewer A", engine.Run("identity.name"));
                engine.Run("identity.name = 'Reviewer B'");
                Assert.Equal("Reviewer B", APreferences.Keg.UserName);

                // a name that is no string is refused and leaves the preference as it was
                Exception ex = Assert.ThrowsAny<ScriptEngineException>(() => engine.Run("identity.name = 5"));
                while (ex != null && !(ex is JSError))
                    ex = ex.InnerException;
                Assert.Equal("InvalidSetError", ((JSError)ex).GetErrorName());
                Assert.Equal("Reviewer B", APreferences.Keg.UserName);
            }
            finally
            {
                engine.Dispose();
                APreferences.Keg.UserName = before;
            }
        }
    }
}
