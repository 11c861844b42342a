namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// The kind of an entry of the permissions list (Group.Type): Global is the everyone entry, Group a named group,
    /// User one attendee; Default rows take the Default forms of the permission enums; Contributor and ProjectAdmin
    /// are the project roles (they also offer Default). Entries sort by this order before their names.
    /// </summary>
    public enum GroupTypeEnum {
        Global,
        Group,
        User,
        Default,
        Project,
        Session,
        Contributor,
        ProjectAdmin
    }
}
