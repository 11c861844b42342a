using System;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Tab;
using Xunit;

namespace Mirilix.Tests.PluginTabs
{
    // The AutoCAD conversion tab's "what to plot" dialog, driven without showing it: Load seeds the controls
    // from the caller's fields, OK writes them back.
    public class WhatToPlotFormTests
    {
        static T Find<T>(Form f, string name) where T : Control => (T)f.Controls.Find(name, true)[0];
        static void Raise(object target, Type owner, string method) =>
            owner.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { EventArgs.Empty });

        [Fact]
        public void OkWritesTheChosenNamingBack()
        {
            using (var form = new WhatToPlotForm { m_bFileNameOnly = false, m_bAppendLayoutName = true, m_sDelimiter = "_" })
            {
                Raise(form, typeof(Form), "OnLoad");
                Assert.True(Find<RadioButton>(form, "radioButtonAppendLayoutName").Checked);
                Assert.True(Find<TextBox>(form, "textBoxDelimiter").Enabled);
                Assert.Equal("_", Find<TextBox>(form, "textBoxDelimiter").Text);

                Find<RadioButton>(form, "radioButtonLayoutNameOnly").Checked = true;
                Find<CheckBox>(form, "checkBoxAlphabeticalOrder").Checked = true;
                Assert.False(Find<TextBox>(form, "textBoxDelimiter").Enabled);   // only the append choice uses it
                Raise(Find<Button>(form, "buttonOK"), typeof(Button), "OnClick");

                Assert.True(form.m_bLayoutNameOnly);
                Assert.False(form.m_bAppendLayoutName);
                Assert.False(form.m_bFileNameOnly);
                Assert.True(form.m_bAlphabeticalOrder);
                Assert.Equal("_", form.m_sDelimiter);                            // kept for a later switch back
            }
        }

        [Fact]
        public void SeveralFlagsLetTheLastWinAndCancelLeavesTheFields()
        {
            using (var form = new WhatToPlotForm { m_bFileNameOnly = true, m_bLayoutNameOnly = true })
            {
                Raise(form, typeof(Form), "OnLoad");
                Assert.True(Find<RadioButton>(form, "radioButtonLayoutNameOnly").Checked);
                Assert.False(Find<RadioButton>(form, "radioButtonFileNameOnly").Checked);
                Assert.False(Find<TextBox>(form, "textBoxDelimiter").Enabled);

                Find<RadioButton>(form, "radioButtonAppendLayoutName").Checked = true;   // changed, then no OK
                Assert.True(form.m_bFileNameOnly);
                Assert.True(form.m_bLayoutNameOnly);
                Assert.False(form.m_bAppendLayoutName);
            }
        }
    }
}
