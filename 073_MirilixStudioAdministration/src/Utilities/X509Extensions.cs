/*
 * Shows certificates in a ListView, one row per certificate with its friendly name, subject common
 * name, expiry and hash string. SetColumns creates the four headers that populate's rows and
 * ResizeColumns's indexes rely on, so it should be called before both.
 */
using System.Windows.Forms;
using Mirilix.Core.Utilities.Cryptography;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace Mirilix.Studio.Administration.Utilities
{
  public static class X509Extensions
  {
    public static void Populate(this X509Certificate2Collection pCertificates, ListView pView)
    {
      // Forwards to the private populate; both are extension methods, which is why the call is
      // written like an instance call.
      pCertificates.populate(pView);
    }

    public static void SetColumns(this ListView pView)
    {
      pView.Columns.Clear();
      pView.Columns.Add("Friendly Name");
      pView.Columns.Add("Host Name");
      pView.Columns.Add("Expiration Date");
      pView.Columns.Add("Hash");
    }

    public static void ResizeColumns(this ListView pView)
    {
      pView.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
      pView.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
      pView.Columns[2].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
      pView.Columns[3].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
    }

    #region Private Methods

    private static void populate(this X509Certificate2Collection pCertificates, ListView pView)
    {
      List<ListViewItem> lXListItems = new List<ListViewItem>();
      foreach (X509Certificate2 lX509Cert in pCertificates)
      {
        // The subject's distinguished name is parsed so that only its common name goes into the
        // Host Name column.
        DistinguishedName lXDistName = new DistinguishedName(lX509Cert.SubjectName.Name);
        ListViewItem lXListItem = new ListViewItem(new string[] { lX509Cert.FriendlyName,
          lXDistName.CommonName,
          lX509Cert.GetExpirationDateString(),
          lX509Cert.GetCertHashString()});
        lXListItems.Add(lXListItem);
      }

      // The items are replaced as a whole, so a second call shows only the latest collection, and
      // an empty collection clears the list.
      pView.Items.Clear();
      pView.Items.AddRange(lXListItems.ToArray());
    }

    #endregion Private Methods
  }
}
