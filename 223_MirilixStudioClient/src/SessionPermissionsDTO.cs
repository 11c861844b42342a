/*
 * Holds one organization unit's session permissions as PermissionSetting values such as Allow,
 * Deny and Default, for editing and for sending to the service. The constructor sets five of the
 * six settings to Default; FullControl is not assigned there and holds the enum's default value
 * until it is set. Update turns a server flag for one permission type into Allow or Deny on the
 * matching property, so any of those five that the server never reports stays Default. The
 * attributes control how each property is labelled and shown for editing.
 */
using System;
using System.ComponentModel;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Client.DataTransferObjects;
using SessionPermissionType = Mirilix.Studio.Client.SDK.Data.SessionPermissionType;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// DTO Object for Session Permissions.
    /// </summary>
    public class SessionPermissionsDTO
    {
        public SessionPermissionsDTO()
        {
            SaveCopy = PermissionSetting.Default;
            PrintCopy = PermissionSetting.Default;
            Markup = PermissionSetting.Default;
            AddDocuments = PermissionSetting.Default;
            MarkupAlert = PermissionSetting.Default;
        }

        /// <summary>
        /// DefaultValue(Default) lets a property grid mark values other than Default as changed,
        /// and Browsable(true) lists the property; the other five properties carry the same
        /// attributes, keyed by their own permission type.
        /// </summary>
        [LocalizableDisplayName(SessionPermissionType.SaveCopy)]
        [LocalizableDescription(SessionPermissionType.SaveCopy)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [DefaultValue(PermissionSetting.Default)]
        [Browsable(true)]
        public PermissionSetting SaveCopy { get; set; }

        [LocalizableDisplayName(SessionPermissionType.PrintCopy)]
        [LocalizableDescription(SessionPermissionType.PrintCopy)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [DefaultValue(PermissionSetting.Default)]
        [Browsable(true)]
        public PermissionSetting PrintCopy { get; set; }

        [LocalizableDisplayName(SessionPermissionType.Markup)]
        [LocalizableDescription(SessionPermissionType.Markup)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [DefaultValue(PermissionSetting.Default)]
        [Browsable(true)]
        public PermissionSetting Markup { get; set; }

        [LocalizableDisplayName(SessionPermissionType.MarkupAlert)]
        [LocalizableDescription(SessionPermissionType.MarkupAlert)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [DefaultValue(PermissionSetting.Default)]
        [Browsable(true)]
        public PermissionSetting MarkupAlert { get; set; }

        [LocalizableDisplayName(SessionPermissionType.AddDocuments)]
        [LocalizableDescription(SessionPermissionType.AddDocuments)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [DefaultValue(PermissionSetting.Default)]
        [Browsable(true)]
        public PermissionSetting AddDocuments { get; set; }

        [LocalizableDisplayName(SessionPermissionType.FullControl)]
        [LocalizableDescription(SessionPermissionType.FullControl)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [DefaultValue(PermissionSetting.Default)]
        [Browsable(true)]
        public PermissionSetting FullControl { get; set; }

        /// <summary>
        /// True gives Allow and false gives Deny; this conversion never produces Default.
        /// </summary>
        private PermissionSetting DefineSetting(bool pAllow)
        {
            return pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
        }

        /// <summary>
        /// Example: Update(PrintCopy, false) sets PrintCopy to Deny and leaves the rest untouched;
        /// a type not listed in the switch changes nothing.
        /// </summary>
        public void Update(SessionPermissionType pSessionPermissionType, bool pAllow)
        {
            switch (pSessionPermissionType)
            {
                case SessionPermissionType.Markup:
                    Markup = DefineSetting(pAllow);
                    break;
                case SessionPermissionType.MarkupAlert:
                    MarkupAlert = DefineSetting(pAllow);
                    break;
                case SessionPermissionType.PrintCopy:
                    PrintCopy = DefineSetting(pAllow);
                    break;
                case SessionPermissionType.SaveCopy:
                    SaveCopy = DefineSetting(pAllow);
                    break;
                case SessionPermissionType.AddDocuments:
                    AddDocuments = DefineSetting(pAllow);
                    break;
                case SessionPermissionType.FullControl:
                    FullControl = DefineSetting(pAllow);
                    break;
            }
        }
    }
}
