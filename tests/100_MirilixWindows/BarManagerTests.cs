extern alias revu100;
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Mirilix.Utilities.GUI.Bar;
using Xunit;
using BarManager = revu100::Mirilix.Windows.Menu.BarManager;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// Button edits queued for a bar group are applied when the group is filled, after its
    /// trailing standard buttons (separator, View, Settings); each queued index names a slot of
    /// the group as it stood before the queue. The bar manager is taken with the queues, icons and
    /// drop-downs that its constructor sets.
    /// </summary>
    public class BarManagerTests
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void A_button_deleted_and_inserted_at_the_first_slot_is_replaced_there()
        {
            using (var bar = new ButtonBar())
            using (var icon = new Bitmap(32, 32))
            {
                BarManager manager = NewBarManager(icon);
                ButtonGroup group = bar.AddGroup("Plugin", "Plugin");
                group.Add(new ButtonNormal("A", "A", icon));
                group.Add(new ButtonNormal("B", "B", icon));

                manager.DeleteButton("Plugin", 0);
                manager.InsertButtons("Plugin", new AButtonItem[] { new ButtonNormal("X", "X", icon) }, 0);
                manager.PopulateStandardButtonsEnd(null, group);

                Assert.Equal(new[] { "X", "B" }, group.Take(2).Select(b => b.Key));
                Assert.Equal(5, group.Count);
            }
        }

        private static BarManager NewBarManager(Bitmap pIcon)
        {
            var manager = (BarManager)FormatterServices.GetUninitializedObject(typeof(BarManager));
            // The queues are dictionaries of the manager's private queued-edit types.
            foreach (string queue in new[] { "mPendingButtonItems", "mPendingDropDownItems" })
            {
                FieldInfo field = typeof(BarManager).GetField(queue, Private);
                field.SetValue(manager, Activator.CreateInstance(field.FieldType));
            }
            typeof(BarManager).GetField("mViewIcon", Private).SetValue(manager, pIcon);
            typeof(BarManager).GetField("mSettingsIcon", Private).SetValue(manager, pIcon);
            typeof(BarManager).GetField("mViewDropDown", Private).SetValue(manager, new ButtonBarDropDown());
            typeof(BarManager).GetField("mSettingsDropDown", Private).SetValue(manager, new ButtonBarDropDown());
            return manager;
        }
    }
}
