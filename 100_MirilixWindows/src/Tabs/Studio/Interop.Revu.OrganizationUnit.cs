/*
 * Holds a named user, group or other organization unit for display and ordering. Comparison sorts
 * units by type and then by name. Id builds a type-prefixed key from Type and Name. ToString shows
 * a pending NewName in place of Name when one has been set.
 */
using Mirilix.Studio.Client;
namespace Mirilix.Windows.Tabs.Studio
{
    using Mirilix.Windows.Tabs.Studio;
    using System;

    public class OrganizationUnit
    {
        private string _Name;
        private string _NewName;
        private OrganizationUnitType _Type;
        private UIState _State;

        /// <summary>
        /// Puts units with a larger Type value first, because y is compared to x. Units of equal
        /// type are then ordered by Name with the culture-sensitive string CompareTo, so x.Name
        /// must not be null.
        /// </summary>
        public static int Comparison(OrganizationUnit x, OrganizationUnit y)
        {
            int num = ((Enum) y.Type).CompareTo(x.Type);
            if (num == 0)
            {
                return x.Name.CompareTo(y.Name);
            }
            return num;
        }

        public string Id
        {
            get
            {
                // Prefixes the name with its type and a colon, so a Group named Sales gives
                // "Group:Sales".
                switch (this.Type)
                {
                    case OrganizationUnitType.User:
                        return string.Format("User:{0}", this.Name);

                    case OrganizationUnitType.Group:
                        return string.Format("Group:{0}", this.Name);

                    case OrganizationUnitType.ProjectGroup:
                        return string.Format("ProjectGroup:{0}", this.Name);

                    case OrganizationUnitType.RestrictedUser:
                        return string.Format("RestrictedUser:{0}", this.Name);

                    case OrganizationUnitType.SessionGroup:
                        return string.Format("SessionGroup:{0}", this.Name);
                }
                // A Type value that no case matches falls back to the "User:" prefix instead of
                // failing.
                return string.Format("User:{0}", this.Name);
            }
        }

        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }

        public string NewName
        {
            get
            {
                return this._NewName;
            }
            set
            {
                this._NewName = value;
            }
        }

        public OrganizationUnitType Type
        {
            get
            {
                return this._Type;
            }
            set
            {
                this._Type = value;
            }
        }

        public UIState State
        {
            get
            {
                return this._State;
            }
            set
            {
                this._State = value;
            }
        }

        public override string ToString()
        {
            // NewName is null until a rename is pending, and while it is null the current Name is
            // shown.
            return this.NewName ?? this.Name;
        }
    }
}
