namespace Mirilix.Core.Application.ViewModels.Studio {
    /// <summary>
    /// The kind of an entry of the permissions list (Group.Type): Global is the everyone entry, Group a named group,
    /// User one attendee; Default, Project and Session are the levels a project folder's setting is inherited from,
    /// Contributor and ProjectAdmin the project roles whose permissions cascade (they also offer Default). Entries sort
    /// by this order before their names.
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
