using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Hydra.Job.WindowHandler.Configuration;
using Mirilix.Hydra.Job.WindowHandler.Configuration.SerializationClasses;
using WindowSelector;
using Xunit;

namespace Mirilix.Tests.Part267
{
    public class WindowSelectorTests
    {
        /// <summary>
        /// The configuration program's File Save and File Open, past the file name they look up (beside the entry
        /// program, which a test host has not) and the file dialog: the window handler's programs, macros and
        /// actions are written to the file and read back into the form's tree; a macro with no actions yet comes
        /// back empty.
        /// </summary>
        [Fact]
        public void FileSaveWritesTheHandlerConfigurationAndOpenReadsItBackIntoTheTree()
        {
            string file = Path.Combine(Path.GetTempPath(), "handler-" + Guid.NewGuid().ToString("N") + ".sgx");
            var config = new WindowHandlerConfig.HandlerConfig();
            var program = new WindowHandlerConfig.programType("AutoCAD", "acad.exe", config);
            var plot = new WindowHandlerConfig.macroType("Plot", program);
            var dialog = new WindowHandlerConfig.windowType { className = "#32770", title = "Plot" };
            plot.actions.Add(new WindowHandlerConfig.actionType(new WindowHandlerConfig.actionTypePath(dialog), dialog,
                "{ENTER}", ActionType.keyEntry, 2, null, "confirm", plot));
            program.macros.Add(plot);
            program.macros.Add(new WindowHandlerConfig.macroType("Close", program));
            config.programs.Add(program);

            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            try
            {
                WindowHandlerSerializationPrimitaves.Bridge.Save(config, file);
                using (var form = new FormWindowHandlerConfiguration())
                {
                    typeof(FormWindowHandlerConfiguration).GetField("config", flags)
                        .SetValue(form, WindowHandlerSerializationPrimitaves.Bridge.Load(file, true));
                    typeof(FormWindowHandlerConfiguration).GetMethod("LoadTreeView", flags).Invoke(form, null);

                    var tree = (TreeView)typeof(FormWindowHandlerConfiguration).GetField("treeViewApplicationMacro", flags).GetValue(form);
                    TreeNode node = tree.Nodes.Cast<TreeNode>().Single();
                    Assert.Equal("AutoCAD", node.Text);
                    Assert.Equal(new[] { "Close", "Plot" }, node.Nodes.Cast<TreeNode>().Select(n => n.Text));   // the tree sorts
                    var back = (WindowHandlerConfig.macroType)node.Nodes[1].Tag;
                    WindowHandlerConfig.actionType action = back.actions.Single();
                    Assert.Equal(ActionType.keyEntry, action.type);
                    Assert.Equal("{ENTER}", action.KeyStrokes);
                    Assert.Equal(2, action.repeatCount);
                    Assert.Equal("#32770", action.path.window.className);
                    Assert.Empty(((WindowHandlerConfig.macroType)node.Nodes[0].Tag).actions);
                    Assert.Equal("acad.exe", ((WindowHandlerConfig.programType)node.Tag).exename);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The Delete key on a program's last macro takes the program out of the tree and out of the configuration,
        /// so File Save writes no program and the next Open shows none.
        /// </summary>
        [Fact]
        public void DeletingAProgramsLastMacroLeavesNoProgramToSave()
        {
            string file = Path.Combine(Path.GetTempPath(), "handler-" + Guid.NewGuid().ToString("N") + ".sgx");
            var config = new WindowHandlerConfig.HandlerConfig();
            var program = new WindowHandlerConfig.programType("AutoCAD", "acad.exe", config);
            program.macros.Add(new WindowHandlerConfig.macroType("Plot", program));
            config.programs.Add(program);

            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            try
            {
                using (var form = new FormWindowHandlerConfiguration())
                {
                    typeof(FormWindowHandlerConfiguration).GetField("config", flags).SetValue(form, config);
                    Internals.Call(form, "LoadTreeView");
                    var tree = (TreeView)typeof(FormWindowHandlerConfiguration).GetField("treeViewApplicationMacro", flags).GetValue(form);
                    tree.SelectedNode = tree.Nodes[0].Nodes[0];
                    Internals.Call(form, "treeViewApplicationMacro_KeyUp", tree, new KeyEventArgs(Keys.Delete));
                    Assert.Empty(tree.Nodes);
                }

                WindowHandlerSerializationPrimitaves.Bridge.Save(config, file);
                Assert.Empty(WindowHandlerSerializationPrimitaves.Bridge.Load(file, true).programs);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
