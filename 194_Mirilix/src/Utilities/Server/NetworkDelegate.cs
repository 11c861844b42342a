/*
 * Plain event signature with a sender and an EventArgs, used for network notifications.
 */
using System;

namespace Mirilix.Utilities.Server
{
  public delegate void NetworkDelegate(object sender, EventArgs e);
}
