/*
 * Wraps another client sink provider so that sinks are built only for URLs its regular expression
 * accepts. Next is forwarded to the wrapped provider, so chaining edits that provider's chain. The
 * file also holds the serializable input-file record that InputFileList.Add creates.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Channels;
using System.Text.RegularExpressions;

namespace Mirilix.Hydra.LightProgrammaticInterface
{
	/// <summary>
	/// A client channel sink provider that only creates sinks for URLs
	/// matching the given regular expression.
	/// </summary>
	public class BBClientChannelSinkProvider :
		 IClientFormatterSinkProvider
  {
		/// <summary>
		/// The wrapped provider, which builds every real sink and owns the Next chain.
		/// </summary>
		IClientChannelSinkProvider self;
    string expr;
 	  System.Text.RegularExpressions.Regex m_oRegex;

		public BBClientChannelSinkProvider(string pExpr, IClientChannelSinkProvider channelSinkProvider)
		{
			self = channelSinkProvider;
      expr = pExpr;
      m_oRegex = new Regex(pExpr, RegexOptions.Compiled);
		}
		#region IClientChannelSinkProvider Members



		public System.Runtime.Remoting.Channels.IClientChannelSink CreateSink(
			System.Runtime.Remoting.Channels.IChannelSender channel, 
			string url, 
			object remoteChannelData)
		{
      if (m_oRegex.IsMatch(url))
      {
				return self.CreateSink(channel, url, remoteChannelData);
			}
			else
			{
				// Returning null declines this URL, so the channel builds no sink for it.
				return null;
      }
		}

		public System.Runtime.Remoting.Channels.IClientChannelSinkProvider Next
		{
			get
			{
				return self.Next;
			}
			set
			{
				self.Next = value;
			}
		}
#endregion
	}

	[Serializable]
	internal class InputFile : IInputFile
	{
		private StampList stamps;
		private string path;

		public StampList Stamps
		{
			get
			{
				return stamps;
			}
			set
			{
				stamps = value;
			}
		}
		public string Path
		{
			get
			{
				return path;
			}
			set
			{
				// GetFullPath makes a relative name absolute against the current directory; null
				// or empty input throws.
				path = System.IO.Path.GetFullPath(value);
			}
		}

		public InputFile()
		{
			Stamps = new StampList();
		}
	}


}
