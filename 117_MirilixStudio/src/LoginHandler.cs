/*
 * Handles a login request: it reads email, password and platform from the request data and runs
 * the studio login operation. On success it evicts every cached server user with the same email,
 * sending each a Logout and ending any open session, then caches a new user with a fresh token and
 * sends a LoginResponse with the login details. On failure it sends the result code and a
 * looked-up message instead. An exception sets code 99998 and sends nothing, and the finally block
 * always logs the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using System.Net;

namespace Mirilix.Studio
{
	public class LoginHandler : AStudioServiceOperation
	{
		public LoginHandler(IServer server, EndPoint pEndPoint, Dictionary<String, String> pData)
			: base(server, pEndPoint, pData)
		{
		}


		protected override void ExecuteInternal()
		{
			int resultCode = 0;
			string errorMessage = null;
			string[] pos = null;

			try
			{
				string email = CCommands.GetString(Data, "Email", string.Empty).Trim();
				string pass = CCommands.GetString(Data, "Password", string.Empty);
				double pVer = CCommands.GetDouble(Data, "Version", 1);
				string pPlatt = CCommands.GetString(Data, "Platform", "Unknown Platform");
				// Set before any later step can throw, so the finally log still records the email.
				pos = new[] { "Email", email };

				var loginRequest = new StudioOperationParams<LoginRequest>()
				{
					Request = new LoginRequest
					{
						UserEmail = email,
						Password = pass
					},
					UserAgent = pPlatt
				};
				var op = StudioUtilities.ExecuteOperationWithParams<StudioOperationLogin, StudioOperationParams<LoginRequest>>(loginRequest, out resultCode) as BasicStudioResponse<LoginResponse>;

				// A zero code with a null or mistyped response counts as a failure.
				if (resultCode == 0 && op != null)
				{

					//Log out any old sessions for this username
					foreach (var usr in Cache.ServerUsers.Where(u => u.Email == email).ToList())
					{
						var ep = Encoder.ParseEndPoint(usr.EndPoint);
						int code = 1;
						Server.Send(ep, "Logout", new[] { "Code", code.ToString() });
						var session = usr.Session;
						if (session != null)
						{
							string exitMessage;
							// The out parameter overwrites code, but the Logout carrying code 1
							// has already been sent.
							ProcessExitSession(usr, session, out code, out exitMessage, "Session Replaced");
						}
						// Removing inside the loop works because the query was copied to a list
						// first, and each eviction is saved at once.
						Cache.ServerUsers.Remove(usr);
						Cache.SaveChanges();
					}

					int token = -1;
					var usrID = op.Value;
					var uId = usrID.UserID;
					//load user and their roles
					using (var db = StudioUtilities.CreateStudioDbContext())
					{
						// Any role named exactly "Technician" for this user sets the flag.
						var isTechnician = db.UserRoles.FirstOrDefault(r => r.User.UserID == uId && r.Role.RoleName == "Technician") != null;
						db.Dispose();
						// create user 
						var usr = new ServerUser
						{
							EndPoint = EndPoint.ToString(),
							UserID = usrID.UserID,
							Email = email,
							Language = usrID.Language,
							Token = GenerateToken(),
							UserAgent = pPlatt,
							Technician = isTechnician
						};
						token = usr.Token;
						
						Cache.ServerUsers.Add(usr);
						Cache.SaveChanges();
						
						Dictionary<string, string> logindata = new Dictionary<string, string>();
						logindata["UserID"] = usrID.UserID.ToString();
						logindata["Token"] = token.ToString();
						logindata["EncryptionKey"] = Server.UdpEncryptionKey;
						logindata["DefaultName"] = usrID.DefaultName;
						// Only a ShowEmail value of 1 gives "True"; any other value gives "False".
						logindata["ShowUsers"] = (usrID.ShowEmail == 1).ToString();
						Server.Send(EndPoint, "LoginResponse", logindata);
					}

				}
				else
				{
					errorMessage = CErrorCodes.Lookup(resultCode);
					errorMessage = StudioUtilities.GetErrorMessage(resultCode, errorMessage, "Not Documented");
					Server.Send(EndPoint, "LoginResponse", new[] { "Code", resultCode.ToString(), "Message", errorMessage });
				}
			}
			catch (Exception ex)
			{
				// No LoginResponse is sent on this path, so the client gets no reply.
				errorMessage = string.Format("Login Failed. Exception={0}", ex);
				resultCode = 99998;
			}
			finally
			{
				Log("Login", resultCode, errorMessage, pos);
			}
		}
	}
}
