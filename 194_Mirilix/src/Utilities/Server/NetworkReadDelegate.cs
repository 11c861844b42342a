/*
 * Event signature carrying NetworkReadEventArgs for read notifications.
 */
namespace Mirilix.Utilities.Server
{
  public delegate void NetworkReadDelegate(object sender,
    NetworkReadEventArgs e);
}
