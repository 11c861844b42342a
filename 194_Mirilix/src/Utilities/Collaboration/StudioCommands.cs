/*
 * Declares the vocabulary of a keyed command protocol: StudioCommandAttribute tags each command
 * class with a short key, and StudioCommandParamAttribute tags each property with a parameter key
 * plus optional, error and default-value settings. The plain classes below carry no logic of their
 * own; they only describe which keyed parameters each command and each response holds.
 * ProxyCommand stands apart from them: it wraps another ICommand, forwards its string get and set
 * calls, and adds typed helpers that convert values to and from strings. Every response class uses
 * its request's key with R appended, as CA and CAR or GMN and GMNR.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Utilities.Collaboration
{
	/// <summary>
	/// Allowed on classes and structs only; the key is the short identifier attached to the command
	/// type, such as "L" on LoginCommand.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	public class StudioCommandAttribute : Attribute
	{
		public StudioCommandAttribute(string key)
		{
			_Key = key;
		}

		private string _Key;
	}

	/// <summary>
	/// Allowed on properties and fields, so a command can expose its parameters either way.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class StudioCommandParamAttribute : Attribute
	{
		/// <summary>
		/// Named arguments in a usage such as [StudioCommandParam("UT", Optional = true)] are
		/// assigned after this constructor runs, so the false and null set here are only the values
		/// for arguments left out.
		/// </summary>
		public StudioCommandParamAttribute(string key)
		{
			_Key = key;
			Optional = false;
			Error = false;
			DefaultValue = null;
		}

		private string _Key;
		/// <summary>
		/// Marks a parameter as optional, as UT on UdpKeepAliveCommand.
		/// </summary>
		public bool Optional;
		/// <summary>
		/// True only on the EC and E parameters, which seven of the nine response classes declare
		/// and no request declares.
		/// </summary>
		public bool Error;
		/// <summary>
		/// A boxed constant whose runtime type follows the property it decorates, as 1.0 for a
		/// double or false for a bool, since attribute arguments must be compile-time constants.
		/// </summary>
		public object DefaultValue;
	}

	/// <summary>
	/// Forwards every call to the wrapped command; the helpers store every value as a string and
	/// parse it back on read.
	/// </summary>
	public class ProxyCommand : ICommand
	{
		public ProxyCommand(ICommand commandToProxy)
		{
			// Stored once and never replaced; a null argument is accepted here and fails with
			// NullReferenceException only on the first forwarded call.
			_Command = commandToProxy;
		}

		#region ICommand Members

		public void SetParam(string key, string value)
		{
			_Command.SetParam(key, value);
		}

		public string GetParam(string key)
		{
			return _Command.GetParam(key);
		}
		#endregion

		#region Helper methods

		/// <summary>
		/// bool.ToString gives "True" or "False", which Boolean.Parse in GetBool reads back
		/// regardless of letter case.
		/// </summary>
		public void SetBool(string key, bool b)
		{
			SetParam(key, b.ToString());
		}

		public bool GetBool(string key)
		{
			// Throws if the stored value is null or anything but true or false, so an absent key
			// raises an exception rather than yielding false.
			return Boolean.Parse(GetParam(key));
		}

		public void SetInt(string key, int i)
		{
			SetParam(key, i.ToString());
		}

		public int GetInt(string key)
		{
			// Int32.Parse throws on null, on non-digit text and on values outside the int range,
			// for example "3000000000".
			return Int32.Parse(GetParam(key));
		}

		public void SetString(string key, string s)
		{
			SetParam(key, s);
		}

		public string GetString(string key, string defaultVal = "")
		{
			// Only a null from GetParam selects the default; a stored empty string is returned as
			// is.
			return GetParam(key) ?? defaultVal;
		}

		public void SetDouble(string key, double d)
		{
			// Both this ToString and the Double.Parse in GetDouble follow the current culture, so
			// a value written as "1,5" reads back only under a culture whose decimal separator is
			// a comma.
			SetParam(key, d.ToString());
		}

		public double GetDouble(string key, double defaultVal = 0.0)
		{
			// Throws on a null or unparseable string, in the same way as GetInt.
			return Double.Parse(GetParam(key));
		}

		#endregion

		private ICommand _Command;
	}

	#region Instance commands
	/// <summary>
	/// Commands with no parameters, like this one, are identified by their key alone.
	/// </summary>
	[StudioCommand("Q")]
	public class ExitCommand
	{

	}

	[StudioCommand("HB")]
	public class HeartbeatCommand
	{

	}

	/// <summary>
	/// HBS and TOS both use the parameter key K; keys only need to be distinct within one command.
	/// </summary>
	[StudioCommand("HBS")]
	public class HeartbeatSetCommand
	{
		[StudioCommandParam("K")]
		public bool HeartbeatEnabled
		{
			get;
			set;
		}
	}

	[StudioCommand("TOS")]
	public class TimeoutSetCommand
	{
		[StudioCommandParam("K")]
		public int Timeout
		{
			get;
			set;
		}
	}

	[StudioCommand("UDP")]
	public class UdpInitializeCommand
	{
		[StudioCommandParam("UT")]
		public string UserToken
		{
			get;
			set;
		}
	}

	[StudioCommand("UDPR")]
	public class UdpInitializeResponseCommand
	{

	}

	[StudioCommand("UKA")]
	public class UdpKeepAliveCommand
	{
		/// <summary>
		/// The only parameter marked Optional among these commands.
		/// </summary>
		[StudioCommandParam("UT", Optional = true)]
		public string UserToken
		{
			get;
			set;
		}
	}
	#endregion

	#region User account
	[StudioCommand("CA")]
	public class CreateAccountCommand
	{
		/// <summary>
		/// Parameter keys are shared across commands for the same field, as UE for the email and UP
		/// for the password in account creation, password change and both logins.
		/// </summary>
		[StudioCommandParam("UE")]
		public string Email
		{
			get;
			set;
		}

		[StudioCommandParam("UP")]
		public string Password
		{
			get;
			set;
		}

		[StudioCommandParam("UserDefaultName")]
		public string DefaultName
		{
			get;
			set;
		}

		[StudioCommandParam("USE")]
		public bool ShowEmail
		{
			get;
			set;
		}

		[StudioCommandParam("UL")]
		public string Language
		{
			get;
			set;
		}

		[StudioCommandParam("UV")]
		public double Version
		{
			get;
			set;
		}
	}

	[StudioCommand("CAR")]
	public class CreateAccountResponseCommand
	{
		[StudioCommandParam("UT")]
		public int UserToken
		{
			get;
			set;
		}

		[StudioCommandParam("UI")]
		public int UserID
		{
			get;
			set;
		}

		[StudioCommandParam("UK")]
		public string UdpEncryptionKey
		{
			get;
			set;
		}

		/// <summary>
		/// Error parameters sit beside the success fields in the same response class, so one class
		/// describes both outcomes.
		/// </summary>
		[StudioCommandParam("EC", Error = true)]
		public int ErrorCode
		{
			get;
			set;
		}

		[StudioCommandParam("E", Error = true)]
		public string ErrorMessage
		{
			get;
			set;
		}
	}

	[StudioCommand("UA")]
	public class UpdateAccountCommand
	{
		[StudioCommandParam("UT")]
		public int UserToken
		{
			get;
			set;
		}

		[StudioCommandParam("UserDefaultName")]
		public string DefaultName
		{
			get;
			set;
		}

		[StudioCommandParam("USE")]
		public bool ShowEmail
		{
			get;
			set;
		}
	}

	[StudioCommand("UAR")]
	public class UpdateAccountResponseCommand
	{
		[StudioCommandParam("EC", Error = true)]
		public int ErrorCode
		{
			get;
			set;
		}

		[StudioCommandParam("E", Error = true)]
		public string ErrorMessage
		{
			get;
			set;
		}
	}

	[StudioCommand("CP")]
	public class ChangePasswordCommand
	{
		[StudioCommandParam("UT")]
		public int UserToken
		{
			get;
			set;
		}

		[StudioCommandParam("UE")]
		public string UserEmail
		{
			get;
			set;
		}

		[StudioCommandParam("UPO")]
		public string OldPassword
		{
			get;
			set;
		}

		[StudioCommandParam("UP")]
		public string NewPassword
		{
			get;
			set;
		}
	}

	[StudioCommand("CPR")]
	public class ChangePasswordResponseCommand
	{
		[StudioCommandParam("EC", Error = true)]
		public int ErrorCode
		{
			get;
			set;
		}

		[StudioCommandParam("E", Error = true)]
		public string ErrorMessage
		{
			get;
			set;
		}
	}
	
	[StudioCommand("L")]
	public class LoginCommand
	{
		[StudioCommandParam("UE")]
		public string Email
		{
			get;
			set;
		}

		[StudioCommandParam("UP")]
		public string Password
		{
			get;
			set;
		}

		[StudioCommandParam("UV")]
		public double Version
		{
			get;
			set;
		}
	}

	[StudioCommand("LR")]
	public class LoginResponseCommand
	{
		[StudioCommandParam("UT")]
		public int UserToken
		{
			get;
			set;
		}

		[StudioCommandParam("UK")]
		public string UdpEncryptionKey
		{
			get;
			set;
		}

		[StudioCommandParam("UI")]
		public int UserID
		{
			get;
			set;
		}

		[StudioCommandParam("UserDefaultName")]
		public string DefaultName
		{
			get;
			set;
		}

		[StudioCommandParam("USE")]
		public bool ShowEmail
		{
			get;
			set;
		}

		[StudioCommandParam("EC", Error = true)]
		public int ErrorCode
		{
			get;
			set;
		}

		[StudioCommandParam("E", Error = true)]
		public string ErrorMessage
		{
			get;
			set;
		}
	}

	[StudioCommand("LFS")]
	public class LoginFromServerCommand
	{
		[StudioCommandParam("UE")]
		public string Email
		{
			get;
			set;
		}

		[StudioCommandParam("UP")]
		public string Password
		{
			get;
			set;
		}

		[StudioCommandParam("MID")]
		public string SessionID
		{
			get;
			set;
		}

		/// <summary>
		/// The default 1.0 is a boxed double, matching the type of Version.
		/// </summary>
		[StudioCommandParam("UV", DefaultValue = 1.0)]
		public double Version
		{
			get;
			set;
		}
	}

	[StudioCommand("LFSR")]
	public class LoginFromServerResponseCommand
	{
		[StudioCommandParam("UT")]
		public int UserToken
		{
			get;
			set;
		}

		[StudioCommandParam("MID")]
		public string SessionID
		{
			get;
			set;
		}

		[StudioCommandParam("EC", Error = true)]
		public int ErrorCode
		{
			get;
			set;
		}

		[StudioCommandParam("E", Error = true)]
		public string ErrorMessage
		{
			get;
			set;
		}
	}

	[StudioCommand("LO")]
	public class LogoutCommand
	{
		[StudioCommandParam("UT")]
		public int UserToken
		{
			get;
			set;
		}
	}

	[StudioCommand("LOFS")]
	public class LogoutFromServerCommand
	{
		[StudioCommandParam("UT")]
		public int UserToken
		{
			get;
			set;
		}
	}
	#endregion

	#region Session
	[StudioCommand("CM")]
	public class CreateSessionCommand
	{
		[StudioCommandParam("UT")]
		public int UserToken
		{
			get;
			set;
		}

		[StudioCommandParam("MN")]
		public string SessionName
		{
			get;
			set;
		}

		[StudioCommandParam("MRA")]
		public bool RestrictAttendees
		{
			get;
			set;
		}

		[StudioCommandParam("MP")]
		public int Permissions
		{
			get;
			set;
		}

		[StudioCommandParam("MEN")]
		public bool EmailNotifications
		{
			get;
			set;
		}
	}

	[StudioCommand("CMR")]
	public class CreateSessionResponseCommand
	{
		[StudioCommandParam("MID")]
		public string SessionID
		{
			get;
			set;
		}

		[StudioCommandParam("MN")]
		public string SessionName
		{
			get;
			set;
		}

		[StudioCommandParam("MP")]
		public int Permissions
		{
			get;
			set;
		}

		[StudioCommandParam("AN")]
		public string HostName
		{
			get;
			set;
		}

		[StudioCommandParam("MRA")]
		public bool RestrictAttendees
		{
			get;
			set;
		}

		[StudioCommandParam("MEN")]
		public bool EmailNotifications
		{
			get;
			set;
		}

		[StudioCommandParam("EC", Error = true)]
		public int ErrorCode
		{
			get;
			set;
		}

		[StudioCommandParam("E", Error = true)]
		public string ErrorMessage
		{
			get;
			set;
		}
	}

	[StudioCommand("JM")]
	public class JoinSessionCommand
	{
		[StudioCommandParam("UT")]
		public int UserToken
		{
			get;
			set;
		}

		[StudioCommandParam("MID")]
		public string SessionID
		{
			get;
			set;
		}

		[StudioCommandParam("AN")]
		public string AttendeeName
		{
			get;
			set;
		}
	}

	[StudioCommand("JMR")]
	public class JoinSessionResponseCommand
	{
		/// <summary>
		/// Every non-error parameter of this response has a default whose type matches its
		/// property, while the EC and E error parameters have none.
		/// </summary>
		[StudioCommandParam("MID", DefaultValue = "")]
		public string SessionID
		{
			get;
			set;
		}

		[StudioCommandParam("MN", DefaultValue = "")]
		public string SessionName
		{
			get;
			set;
		}

		[StudioCommandParam("MP", DefaultValue = 0)]
		public int Permissions
		{
			get;
			set;
		}

		[StudioCommandParam("AN", DefaultValue = "")]
		public string AttendeeName
		{
			get;
			set;
		}

		[StudioCommandParam("MRA", DefaultValue = false)]
		public bool RestrictAttendees
		{
			get;
			set;
		}

		[StudioCommandParam("MEN", DefaultValue = false)]
		public bool EmailNotifications
		{
			get;
			set;
		}

		[StudioCommandParam("UIH", DefaultValue = false)]
		public bool UserIsHost
		{
			get;
			set;
		}

		[StudioCommandParam("EC", Error = true)]
		public int ErrorCode
		{
			get;
			set;
		}

		[StudioCommandParam("E", Error = true)]
		public string ErrorMessage
		{
			get;
			set;
		}
	}

	[StudioCommand("EM")]
	public class ExitSessionCommand
	{
		[StudioCommandParam("UT")]
		public int UserToken
		{
			get;
			set;
		}
	}

	[StudioCommand("GMN")]
	public class GetSessionNameCommand
	{
		[StudioCommandParam("MID")]
		public string SessionID
		{
			get;
			set;
		}
	}

	[StudioCommand("GMNR")]
	public class GetSessionNameResponseCommand
	{
		/// <summary>
		/// Unlike seven of the other responses, this one declares no EC or E error parameters.
		/// </summary>
		[StudioCommandParam("MN", DefaultValue = "")]
		public string SessionName
		{
			get;
			set;
		}
	}
	#endregion
}
