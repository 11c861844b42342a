/*
 * Holds one PermissionSetting for each session permission type (save copy, print copy, markup,
 * markup alert, add documents, full control) and carries the component-model attributes a
 * PropertyGrid reads to show them. Update turns a permission type plus a boolean into Allow or
 * Deny on the matching property, so callers holding yes/no flags can fill the object without
 * knowing which property belongs to which type.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Studio.Client.DataTransferObjects;
using PermissionSetting = Mirilix.Studio.Client.PermissionSetting;
using SessionPermissionType = Mirilix.Studio.Client.SDK.Data.SessionPermissionType;

namespace Mirilix.Windows.Tabs.Studio.DataTransferObjects
{
    /// <summary>
    /// Each property wraps a private field with no checks, so a setter accepts any
    /// PermissionSetting, including Default, while Update only ever writes Allow or Deny.
    /// </summary>
    public class SessionPermissionsDTO
    {
        private PermissionSetting _saveCopy;
        private PermissionSetting _printCopy;
        private PermissionSetting _markup;
        private PermissionSetting _addDocuments;
        private PermissionSetting markupAlert;
        private PermissionSetting _fullControl;

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionPermissionsDTO"/> class.
        /// </summary>
        public SessionPermissionsDTO()
        {
            // SaveCopy, PrintCopy, Markup, AddDocuments and MarkupAlert start at Default, the same
            // value named in their DefaultValue attribute, so a grid shows them as unchanged until
            // something assigns Allow or Deny.
            this.SaveCopy = PermissionSetting.Default;
            this.PrintCopy = PermissionSetting.Default;
            this.Markup = PermissionSetting.Default;
            this.AddDocuments = PermissionSetting.Default;
            this.MarkupAlert = PermissionSetting.Default;
        }

        /// <summary>
		/// Gets and sets whether file save copy is allowed.
		/// </summary>
        [LocalizableDisplayName(SessionPermissionType.SaveCopy)]
        [LocalizableDescription(SessionPermissionType.SaveCopy)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [DefaultValue(PermissionSetting.Default)]
        [Browsable(true)]
        public PermissionSetting SaveCopy
        {
            // The DefaultValue attribute here and on the other properties tells a PropertyGrid
            // which value counts as unchanged, so any other setting is shown in bold and can be
            // reset, and Browsable(true) keeps the property listed.
            get { return this._saveCopy; }
            set { this._saveCopy = value; }
        }

        /// <summary>
		/// Gets and sets whether file print copy is allowed.
		/// </summary>
        [LocalizableDisplayName(SessionPermissionType.PrintCopy)]
        [LocalizableDescription(SessionPermissionType.PrintCopy)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [DefaultValue(PermissionSetting.Default)]
        [Browsable(true)]
        public PermissionSetting PrintCopy
        {
            get { return this._printCopy; }
            set { this._printCopy = value; }
        }

        /// <summary>
		/// Gets and sets whether file markup is allowed.
		/// </summary>
        [LocalizableDisplayName(SessionPermissionType.Markup)]
        [LocalizableDescription(SessionPermissionType.Markup)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [DefaultValue(PermissionSetting.Default)]
        [Browsable(true)]
        public PermissionSetting Markup
        {
            get { return this._markup; }
            set { this._markup = value; }
        }

        /// <summary>
		/// Gets and sets whether markup alerts are allowed.
		/// </summary>
        [LocalizableDisplayName(SessionPermissionType.MarkupAlert)]
        [LocalizableDescription(SessionPermissionType.MarkupAlert)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [DefaultValue(PermissionSetting.Default)]
        [Browsable(true)]
        public PermissionSetting MarkupAlert
        {
            get { return this.markupAlert; }
            set { this.markupAlert = value; }
        }

        /// <summary>
		/// Gets and sets whether documents can be added to the session.
		/// </summary>
        [LocalizableDisplayName(SessionPermissionType.AddDocuments)]
        [LocalizableDescription(SessionPermissionType.AddDocuments)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [DefaultValue(PermissionSetting.Default)]
        [Browsable(true)]
        public PermissionSetting AddDocuments
        {
            get { return this._addDocuments; }
            set { this._addDocuments = value; }
        }

        /// <summary>
        /// Gets and sets whether full session privileges are permitted.
        /// </summary>
        [LocalizableDisplayName(SessionPermissionType.FullControl)]
        [LocalizableDescription(SessionPermissionType.FullControl)]
        [TypeConverter(typeof(EnumDescriptionConverter))]
        [DefaultValue(PermissionSetting.Default)]
        [Browsable(true)]
        public PermissionSetting FullControl
        {
            get { return this._fullControl; }
            set { this._fullControl = value; }
        }

        /// <summary>
		/// Converts a boolean value to Deny/Allow
		/// </summary>
        private PermissionSetting AllowDeny(bool pAllow)
        {
            // True gives Allow and false gives Deny; Default is never returned, so after Update a
            // permission stays explicitly allowed or denied unless a setter assigns Default.
            return pAllow ? PermissionSetting.Allow : PermissionSetting.Deny;
        }

        /// <summary>
		/// Updates permissions based on the provided permission type.
		/// </summary>
        public void Update(SessionPermissionType pSessionPermissionType, bool pAllow)
        {
            // Each listed type writes only its own property, for example
            // Update(SessionPermissionType.PrintCopy, false) sets PrintCopy to Deny and leaves the
            // other five alone; a type not listed changes nothing and raises no error.
            switch (pSessionPermissionType)
            {
                case SessionPermissionType.Markup:
                    this.Markup = this.AllowDeny(pAllow);
                    break;
                case SessionPermissionType.MarkupAlert:
                    this.MarkupAlert = this.AllowDeny(pAllow);
                    break;
                case SessionPermissionType.PrintCopy:
                    this.PrintCopy = this.AllowDeny(pAllow);
                    break;
                case SessionPermissionType.SaveCopy:
                    this.SaveCopy = this.AllowDeny(pAllow);
                    break;
                case SessionPermissionType.AddDocuments:
                    this.AddDocuments = this.AllowDeny(pAllow);
                    break;
                case SessionPermissionType.FullControl:
                    this.FullControl = this.AllowDeny(pAllow);
                    break;
            }
        }
    }
}
