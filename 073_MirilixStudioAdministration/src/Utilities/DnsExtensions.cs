/*
 * Fills a ListView with this machine's IPv4 addresses and the host name each one resolves back to.
 * SetDnsColumns must run first, because ResizeDnsColumns indexes columns 0 and 1 and SetDnsRows
 * adds two-cell rows that match them.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace Mirilix.Studio.Administration.Utilities
{
  public static class DnsExtensions
  {
    /// <summary>
    /// Add the columns required for DNS management
    /// </summary>
    public static void SetDnsColumns(this ListView pView)
    {
      pView.Columns.Clear();
      pView.Columns.Add("IP Address");
      pView.Columns.Add("Host Name");
      pView.ResizeDnsColumns();
    }

    /// <summary>
    /// Resize DNS column width to fit contents
    /// </summary>
    /// <param name="pView">The ListView</param>
    public static void ResizeDnsColumns(this ListView pView)
    {
      // HeaderSize fits each width to its header text, not to the cell contents.
      pView.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
      pView.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
    }

    /// <summary>
    /// Populate the data listings
    /// </summary>
    public static void SetDnsRows(this ListView pView)
    {
      String lHostName = Dns.GetHostName();
      IPAddress[] lAddresses = Dns.GetHostAddresses(lHostName);

      List<ListViewItem> lXListItems = new List<ListViewItem>();
      foreach (IPAddress lIP in lAddresses)
      {
        if (lIP.AddressFamily == AddressFamily.InterNetwork) // Ignore IPv6
        {
          string lDNS = String.Empty;
          try
          {
            // If the reverse lookup fails, for example when no reverse record exists, the cell
            // falls back to the local host name.
            IPHostEntry entry = Dns.GetHostEntry(lIP);
            lDNS = entry.HostName;
          }
          catch
          {
            lDNS = lHostName;
          }
          List<string> lXRow = new List<string>();
          lXRow.Add(lIP.ToString());
          lXRow.Add(lDNS);
          lXListItems.Add(new ListViewItem(lXRow.ToArray()));
        }
      }
      // Rows are collected before the clear, so an exception from GetHostName or GetHostAddresses
      // leaves the existing rows in place.
      pView.Items.Clear();

      pView.Items.AddRange(lXListItems.ToArray());
    }

  }
}
