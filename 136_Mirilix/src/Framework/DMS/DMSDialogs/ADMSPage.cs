namespace Mirilix.Framework.DMS.DMSDialogs {
}
