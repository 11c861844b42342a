extern alias v8js;
extern alias revu100;
using System;
using System.IO;
using System.Reflection;
using Microsoft.ClearScript;
using v8js::Mirilix.JavaScript;
using revu100::Mirilix.Windows.JavaScript.ExecDialog;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The OK check of a script dialog (app.execDialog): the dialog's validate function decides
    // whether the dialog may close.
    public class DialogRootElementTests
    {
        static DialogRootElementTests()
        {
            // Mono looks for the V8 library beside the shadow copy of ClearScript.V8.dll.
            const string lib = "ClearScriptV8.linux-x64.so";
            var from = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, lib);
            var to = Path.Combine(Path.GetDirectoryName(typeof(Microsoft.ClearScript.V8.V8ScriptEngine).Assembly.Location), lib);
            if (File.Exists(from) && !File.Exists(to))
                File.Copy(from, to);
        }

        private static bool Validate(string pMonitor)
        {
            var engine = new JavaScriptEngine();
            try
            {
                var monitor = (ScriptObject)engine.Run("(" + pMonitor + ")");
                object root = Activator.CreateInstance(
                    typeof(JSDialog).Assembly.GetType("Mirilix.Windows.JavaScript.ExecDialog.DialogRootElement", true),
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { monitor, null }, null);
                return (bool)Internals.Call(root, "Validate");
            }
            finally
            {
                engine.Dispose();
            }
        }

        [Fact]
        public void ValidateRefusesWhenTheValidateFunctionFailsWhileRunning()
        {
            Assert.False(Validate("{ validate: function(dialog) { return dialog.missing.field > 0; } }"));
        }
    }
}
