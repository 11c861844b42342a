/*
 * Appends preconfigured commands to a queue supplied by the caller, such as a Dispatch's Commands.
 * Each Build method creates one command, fills it from its arguments and enqueues it, so the order
 * of calls is the order in which the commands later run. Stop requests reuse the matching start
 * command type wrapped in a SwapCommand, while start requests enqueue the start command as is.
 */
using System;
using System.Collections.Generic;
using Mirilix.Studio.Administration.Models.Commands;

namespace Mirilix.Studio.Administration.ControlPanel
{
	public class QueueBuilder
	{
		/// <summary>
		/// Holds a reference to the caller's queue, not a copy, so each enqueue shows up there at
		/// once.
		/// </summary>
		private Queue<ICommand> cQueue;

		public QueueBuilder( Queue<ICommand> pQueue )
		{
			cQueue = pQueue;
		}

		/// <summary>
		/// Enqueues a wait command whose delay is fixed at one second.
		/// </summary>
		public void BuildWaitCommand()
		{
			WaitCommand command = new WaitCommand()
			{
				Delay = TimeSpan.FromSeconds(1)
			};
			
			cQueue.Enqueue( command );
		}
		
		/// <summary>
		/// Differs from BuildStartSiteCommand only by the SwapCommand wrapper around the same
		/// WebsiteStartCommand.
		/// </summary>
		public void BuildStopSiteCommand( string pSiteName )
		{
			WebsiteStartCommand command = new WebsiteStartCommand();
			command.SiteName = pSiteName;
			SwapCommand swapCommand = new SwapCommand( command );

			cQueue.Enqueue( swapCommand );
		}

		public void BuildStartSiteCommand( string pSiteName )
		{
			WebsiteStartCommand command = new WebsiteStartCommand();
			command.SiteName = pSiteName;

			cQueue.Enqueue( command );
		}

		public void BuildStopServiceCommand( string pServiceName, string pDisplayName )
		{
			WindowsServiceStartCommand command = new WindowsServiceStartCommand();
			command.ServiceName = pServiceName;
			command.ServiceDisplayName = pDisplayName;
			SwapCommand swapCommand = new SwapCommand( command );

			cQueue.Enqueue( swapCommand );
		}

		public void BuildStartServiceCommand(string pServiceName, string pDisplayName)
		{
			WindowsServiceStartCommand command = new WindowsServiceStartCommand();
			command.ServiceName = pServiceName;
			command.ServiceDisplayName = pDisplayName;

			cQueue.Enqueue( command );
		}

		/// <summary>
		/// The site name is fixed, so only the certificate hash changes between calls.
		/// </summary>
		public void BuildChangeWebsiteCertificateCommand( string pCertificateHash )
		{
			UpdateWebsiteCertificateCommand command = new UpdateWebsiteCertificateCommand();
			command.CertificateHash = pCertificateHash;
			command.SiteName = Demeanor.StringEncryptor.Decrypt("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓝᓞᓍᓒᓘᒉᒼᓎᓛᓟᓎᓛ");

			cQueue.Enqueue(command);
		}

		public void BuildStopAppPoolCommand( string pApplicationPoolName )
		{
			ApplicationPoolStartCommand command = new ApplicationPoolStartCommand();
			command.ApplicationPoolName = pApplicationPoolName;
			SwapCommand swapCommand = new SwapCommand( command );

			cQueue.Enqueue( swapCommand );
		}

		public void BuildStartAppPoolCommand( string pApplicationPoolName )
		{
			ApplicationPoolStartCommand command = new ApplicationPoolStartCommand();
			command.ApplicationPoolName = pApplicationPoolName;

			cQueue.Enqueue( command );
		}

		/// <summary>
		/// The service name and credentials are wrapped in management types before reaching the
		/// command, while the website variant passes the raw strings.
		/// </summary>
		public void BuildRunServiceAsCommand(string serviceName, string userName, string password)
		{
			WindowsServiceRunAsCommand command = new WindowsServiceRunAsCommand( new Studio.Management.WindowsServiceId(serviceName), new Studio.Management.WindowsServiceCredentials( userName, password ) );
			cQueue.Enqueue(command);
		}

		public void BuildRunWebsiteAsCommand(string websiteName, string userName, string password)
		{
			WebsiteRunAsCommand command = new WebsiteRunAsCommand(websiteName, userName, password);
			cQueue.Enqueue(command);
		}

		/// <summary>
		/// Reset commands take only the name; no credentials are passed.
		/// </summary>
		public void BuildResetRunServiceAsCommand(string serviceName)
		{
			ResetWindowsServiceRunAsCommand command = new ResetWindowsServiceRunAsCommand(serviceName);
			cQueue.Enqueue(command);
		}

		public void BuildResetRunWebsiteAsCommand(string websiteName)
		{
			ResetWebsiteRunAsCommand command = new ResetWebsiteRunAsCommand(websiteName);
			cQueue.Enqueue(command);
		}
	}
}
