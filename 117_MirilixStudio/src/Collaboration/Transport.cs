/*
 * Holds one decoded message: a command name and its key/value data, used by the encoders and event
 * handlers to pass messages around.
 */
using System.Collections.Generic;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Collaboration
{
	public class Transport
	{
		private string
			m_sCommand;

		private Dictionary<string, string>
			m_oData;

		public Transport(string command, Dictionary<string, string> data)
		{
			this.Command = command;
			this.Data = data;
		}

		public string Command
		{
			get { return this.m_sCommand; }
			set { this.m_sCommand = value; }
		}

		public Dictionary<string, string> Data
		{
			get { return this.m_oData; }
			set { this.m_oData = value; }
		}
	}
}
