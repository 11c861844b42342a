extern alias revu100;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using DradeZa;
using Xunit;
using FeatureManager = Mirilix.Framework.User.FeatureManager;
using MenuManager = revu100::Mirilix.Windows.Menu.MenuManager;
using MenuManagerMenuStrip = revu100::Mirilix.Windows.Menu.MenuManagerMenuStrip;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The main menu's keyboard accelerators: each top-level caption gets one '&amp;' before a
    /// letter of its own, redone on every preference update. The menu manager is taken with the
    /// menu strip and the feature manager that its constructor sets.
    /// </summary>
    public class MenuManagerTests
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void A_second_preference_update_keeps_one_accelerator_per_caption()
        {
            var menu = NewMenuManager(out MenuManagerMenuStrip strip);
            bool before = APreferences.Keg.AccessMenusViaKeyboardAccelerators;
            try
            {
                APreferences.Keg.AccessMenusViaKeyboardAccelerators = true;
                Internals.Call(menu, "UpdateMainMenuItemAccessibility");
                Internals.Call(menu, "UpdateMainMenuItemAccessibility");

                Assert.Equal(new[] { "&File", "&Edit", "&View" }, strip.Items.Cast<ToolStripItem>().Select(i => i.Text));
            }
            finally
            {
                APreferences.Keg.AccessMenusViaKeyboardAccelerators = before;
                strip.Dispose();
            }
        }

        private static MenuManager NewMenuManager(out MenuManagerMenuStrip pStrip)
        {
            var features = (FeatureManager)FormatterServices.GetUninitializedObject(typeof(FeatureManager));
            typeof(FeatureManager).GetField("mAccessibilityKeys", Private).SetValue(features, new HashSet<Keys>());

            // The strip is built as a plain MenuStrip, without its theme: the theme's fonts are
            // WPF's, which Mono lacks.
            pStrip = (MenuManagerMenuStrip)FormatterServices.GetUninitializedObject(typeof(MenuManagerMenuStrip));
            typeof(MenuStrip).GetConstructor(Type.EmptyTypes).Invoke(pStrip, null);
            foreach (string caption in new[] { "File", "Edit", "View" })
                pStrip.Items.Add(new ToolStripMenuItem(caption));

            var menu = (MenuManager)FormatterServices.GetUninitializedObject(typeof(MenuManager));
            typeof(MenuManager).GetField("_featureManager", Private).SetValue(menu, features);
            typeof(MenuManager).GetField("_menuStrip", Private).SetValue(menu, pStrip);
            return menu;
        }
    }
}
