/*
 * A MenuItem that is configured from an ICommandContainer. It copies the icon, header, shortcut
 * text and command, and it binds IsEnabled to the container's Enabled. When AllowInvisible is set,
 * it also binds Visibility to the container's Visible through BooleanToVisibilityConverter. The
 * group constructor turns the item into a submenu with one child CommandBarMenuItem per container
 * and separators at the listed indices, passing the AllowInvisible value on to each child. Each
 * constructor applies the MenuItemStyle resource if one is found.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Mirilix.Windows.UI.Command;

namespace Mirilix.Windows.UI.Controls.CommandBar
{
    /// <summary>
    /// a menu item that can be set with an ICommandContainer 
    /// </summary>
    public class CommandBarMenuItem : MenuItem
    {
        private ICommandContainer m_oCommandContainer;
        private bool m_bAllowInvisible;

        public CommandBarMenuItem()
        {
            Style = TryFindResource("MenuItemStyle") as Style;
        }

        public CommandBarMenuItem(ICommandContainer pCommandContainer, bool pAllowInvisible = false)
        {
            // AllowInvisible is stored before the container is assigned so that the
            // CommandContainer setter binds visibility. At this point the AllowInvisible setter
            // finds no container, so its own binding call does nothing.
            this.AllowInvisible = pAllowInvisible;
            this.CommandContainer = pCommandContainer;
            Style = TryFindResource("MenuItemStyle") as Style;
        }

        public CommandBarMenuItem(ICommandContainerGroup pCommandContainerGroup, bool pAllowInvisible = false)
        {
            this.AllowInvisible = pAllowInvisible;
            this.BuildMenuFromGroup(pCommandContainerGroup);
            Style = TryFindResource("MenuItemStyle") as Style;
        }

        public bool AllowInvisible
        {
            get { return m_bAllowInvisible; }
            // Setting true after a container exists binds visibility at once. Setting false does
            // not remove a binding that already exists.
            set 
            { 
                m_bAllowInvisible = value;
                if (m_bAllowInvisible)
                {
                    SetVisibilityBinding();
                }
            }
        }

        public ICommandContainer CommandContainer
        {
            get { return m_oCommandContainer; }
            set 
            {
                m_oCommandContainer = value;

                // The icon is set only when the container has one, so an earlier icon stays
                // otherwise. A null container throws here.
                if (m_oCommandContainer.Icon != null)
                {
                    this.Icon = new System.Windows.Controls.Image
                    {
                        Source = m_oCommandContainer.Icon
                    };
                }

                // Ampersands become WPF access-key underscores, so "&Open" shows "Open" with the O
                // as its access key.
                this.Header = m_oCommandContainer.DisplayString.Replace("&", "_");
                this.InputGestureText = m_oCommandContainer.ShortcutString;
                this.Command = m_oCommandContainer.Command;

                if (m_bAllowInvisible)
                {
                    SetVisibilityBinding();
                }

                SetEnabledBinding();
            }
        }


        private void BuildMenuFromGroup(ICommandContainerGroup pCommandGroup)
        {
            ///////////////////////////////////////
            //Implement ICommandContainerGroup if this makes sense.
            ICommandContainer oGroupCC = pCommandGroup as ICommandContainer;
            // A group that is itself a container gives this submenu item its own header, icon,
            // command and bindings.
            if (oGroupCC != null)
            {
                this.CommandContainer = oGroupCC;
            }
            ///////////////////////////////////////

            var oCollection = pCommandGroup.CommandContainers;

            for (int i = 0; i < oCollection.Count; i++)
            {
                // A separator is inserted before child i whenever i appears in SeparatorLocations.
                if (pCommandGroup.SeparatorLocations != null && Array.IndexOf(pCommandGroup.SeparatorLocations, i) >= 0)
                {
                    this.Items.Add(new Separator());
                }

                this.Items.Add(new CommandBarMenuItem(oCollection[i], AllowInvisible));
            }
        }

        /// <summary>
        /// Sets the menu item visible property based on the command container
        /// </summary>
        private void SetVisibilityBinding()
        {
            if (m_oCommandContainer != null)
            {
                // The binding reads the container's Visible property. The converter maps true to
                // Visible and false to Collapsed, so hidden items take no space in the menu.
                Binding oBinding = new Binding("Visible");
                oBinding.Converter = new BooleanToVisibilityConverter();
                oBinding.Source = m_oCommandContainer;

                this.SetBinding(MenuItem.VisibilityProperty, oBinding);
            }
        }

        private void SetEnabledBinding()
        {
            if (m_oCommandContainer != null)
            {
                // IsEnabled follows the container's Enabled property through this binding.
                Binding oBinding = new Binding("Enabled");
                oBinding.Source = m_oCommandContainer;

                this.SetBinding(MenuItem.IsEnabledProperty, oBinding);
            }
        }
    }
}
