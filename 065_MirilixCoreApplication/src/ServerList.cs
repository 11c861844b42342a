/*
 * Holds a list of server entries and an active entry, with the list starting empty rather than
 * null.
 */
using System.Collections.Generic;
using DradeZa;
using Newtonsoft.Json;


namespace Mirilix.Core.Application
{
	public class ServerList
	{
		public ServerList ()
		{
			Servers = new List<ServerConfig> ();
		}

		public List<ServerConfig> Servers { get; set;}
		public ServerConfig Active { get; set; } 
	}
}
