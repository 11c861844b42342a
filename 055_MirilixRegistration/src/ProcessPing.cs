/*
 * Sends a usage ping to a web server at most once per interval, for licenses whose Sn starts with
 * the OEM or Affiliate prefix. Process uses the license and the registry to decide whether a ping
 * is due, then copies the license fields into a new instance and calls Run, which starts a thread
 * running ProcessInternal. ProcessInternal builds the query URL and reads the reply. It stores the
 * current time in the per-user registry only when the server answers with status "update", and the
 * next Process call compares against that time.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Threading;
using System.Diagnostics;
using Microsoft.Win32;

using Mirilix.Core;
using Mirilix.Core.Utilities;
using Mirilix.Core.SharedUtilities;

namespace Mirilix.Registration
{
	/// <summary>
	/// This class does a web ping to record a users usage.
	/// </summary>
	class ProcessPing
	{
		/// <summary>
		/// Shared by all calls; once set, later Process calls do nothing for the rest of the
		/// process. It stays false when Process throws, or when an OEM edition arrives with
		/// oemInvalidOk false, so those cases are checked again on the next call.
		/// </summary>
		static bool done = false;

		string mLic;
		string mSAN;
		string mEdition;
		string mVersion;
		string mBuildDate;
		string mUID;
		bool mLoginType;

		public ProcessPing()
		{
		}

		internal static void Process( DataLicense dataLicense, bool loginType, bool oemInvalidOk)
		{
			try
			{
				if( !done && dataLicense!=null && dataLicense.LicenseValid )
				{
					string edition = dataLicense.Sn;
					if( !String.IsNullOrEmpty(edition) )
					{
						// && binds tighter than ||, so Affiliate editions pass whatever
						// oemInvalidOk is, while OEM editions need it to be true.
						if( edition.StartsWith( "Mirilix OEM" ) && oemInvalidOk ||
							edition.StartsWith( "Mirilix Affiliate" ) )
						{
							RegistryKey key;
							DateTime lastPing = DateTime.MinValue;

							key = Registry.CurrentUser.CreateSubKey( "Software\\Mirilix Software\\Mirilix Revu" );
							if( key != null )
							{
								string lastPingStr = (string)key.GetValue( "lastpingdate" );
								key.Close();

								// The machine-wide pinginterval may lower the 7-day default but is
								// clamped to at most 7: "3" gives 3 and "30" gives 7. A failed
								// TryParse sets numDays to 0, which makes a ping due on every
								// call.
								double numDays = 7;
								try
								{
									key = Registry.LocalMachine.OpenSubKey( "Software\\Mirilix Software\\Mirilix Revu" );
									if( key != null )
									{
										string pingInterval = (string)key.GetValue( "pinginterval" );
										if( !String.IsNullOrEmpty(pingInterval) )
										{
											Double.TryParse( pingInterval, System.Globalization.NumberStyles.Number, NumberUtil.NFI, out numDays );
										}

										if( numDays > 7 )
										{
											numDays = 7;
										}
										key.Close();
									}
								}
								catch( Exception e )
								{
									RegStein.getLog().Err( "PROCESS_PING_ERR", null, e );
								}

								// The value is stored as DateTime ticks in text form. When it is
								// missing, lastPing stays MinValue, so the elapsed days are huge
								// and a ping is sent. A non-numeric value makes Convert throw into
								// the outer catch, which leaves done false.
								if( lastPingStr!=null )
								{
									lastPing = new DateTime( Convert.ToInt64( lastPingStr ) );
								}
							
								if( (DateTime.Now - lastPing).TotalDays > numDays )
								{
									ProcessPing ping = new ProcessPing();
									ping.mLic = dataLicense.Id;
									ping.mSAN = dataLicense.Sn;
									ping.mEdition = dataLicense.Edition;
									ping.mVersion = dataLicense.Version;
									ping.mBuildDate = dataLicense.BuildDate;
									ping.mUID = Environment.UserName;
									ping.mLoginType = loginType;
									ping.Run();
                                }
                            }
							
							done = true;
						}
						else if( edition.StartsWith( "Mirilix OEM" ) == false &&
							edition.StartsWith( "Mirilix Affiliate" ) == false )
						{
							// if the product edition is anything but an OEM, stop the process...
							done = true;
						}
					}
                }
			}
			catch( Exception e )
			{
				RegStein.getLog().Err( "PROCESS_PING_ERR", null, e );
			}
		}

		private void Run()
		{
			try
			{
				// lets be safe and spawn a thread so that we don't get stalled, for any reason what-so-ever.
				Thread pingThread = new Thread( new ThreadStart( ProcessInternal ) );
				// A foreground thread keeps the process alive until the ping finishes.
				pingThread.IsBackground = false;
				pingThread.Name = "PrcPng";
				pingThread.Start();
			}
			catch( Exception e )
			{
				RegStein.getLog().Err( "PROCESS_PING_PING_ERR", null, e );
			}
		}

		private void ProcessInternal()
		{
			try
			{
				StringBuilder pingURL = new StringBuilder(mLic);

				pingURL.Append( "?lic=" );
				pingURL.Append( "&san=" );
				pingURL.Append( mSAN );
				pingURL.Append( "&edition=" );
				pingURL.Append( mEdition );
				pingURL.Append( "&version=" );
				pingURL.Append( mVersion );
				pingURL.Append( "&builddate=" );
				pingURL.Append( mBuildDate );

				pingURL.Append( "&uid=" );
				// The user name is sent as the hex of its UTF-8 bytes with the dashes removed:
				// "ab" becomes 61-62 and then 6162.
				byte[] uidBytes = Encoding.UTF8.GetBytes( mUID );
				string uidIDEncoded = BitConverter.ToString(uidBytes).Replace("-", "");
				pingURL.Append(uidIDEncoded);

				pingURL.Append( "&type=" );
				pingURL.Append( mLoginType ? 1 : 0 );

				// fetch response...
				WebResponse webRsp = null;
				Stream webStream = null;

				if (!WebUtil.TryReadURL(pingURL.ToString(), 5000, 3, false, out webRsp, out webStream))
				{
					return;
				}

				StreamReader tempStream = new StreamReader(webStream, Encoding.ASCII);

				// test response...
				string stream = tempStream.ReadToEnd();

				webStream.Close();
				webRsp.Close();

				// The reply is split at its first '|'. For example, update| yields status "update"
				// and an empty message.
				int findColon = stream.IndexOf("|");

				if( findColon > -1 )
				{
					string colonStatus = stream.Substring(0, findColon);
					string colonMsg = stream.Substring(findColon + 1);

					string message;
					// Sometimes we get back more than we need.  Trim back to what we want
					message = colonMsg.Trim('"').Trim();
					// A non-empty message takes precedence and the status is ignored, so
					// lastpingdate is not written. Trim('"') runs before the whitespace Trim, so '
					// "hi" ' ends up as "hi" with its quotes kept.
					if( message.Length > 0 )
					{
						// We have a message from web.  Pop it up
						RegStein.getLog().Warn( "PINGSERVER_MSG_ERR", message );
					}
					else
					{
						if( colonStatus == "talk" )
						{
							RegStein.getLog().Warn( "PINGSERVER_MSG_ERR", "PingServerSuccessful" );
						}
						else if( colonStatus == "update" )
						{
							try
							{
								RegistryKey key = Registry.CurrentUser.CreateSubKey( "Software\\Mirilix Software\\Mirilix Revu" );
								if( key != null )
								{
									// Only this branch writes the timestamp that Process checks,
									// so any other reply leaves the ping due again in the next
									// process run.
									key.SetValue( "lastpingdate", DateTime.Now.Ticks.ToString() );
									key.Close();
								}
							}
							catch( Exception e )
							{
								RegStein.getLog().Err( "PINGSERVER_MSG_ERR", null, e );
							}
						}
					}
				
					return;
				}

				RegStein.getLog().Warn( "PINGSERVER_MSG_ERR", "PingServerUnknown" );
			}
			catch( Exception e )
			{
				RegStein.getLog().Err( "PINGSERVER_MSG_ERR", null, e );
			}
		}
	}
}
