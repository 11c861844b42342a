/*
 * Holds three settable text values that identify a session (a public identifier, a display name
 * and an owner email) with no logic, validation or defaults, so each is null until assigned.
 */
using System.Diagnostics.CodeAnalysis;

using BCrypt.Net;

using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.PDFGraphics3D;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Studio.API.Client;
using Mirilix.Studio.API.Model;

namespace Mirilix.Studio.Client
{
	public class SessionDTO
	{
		#region Properties

		public string PublicID
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public string OwnerEmail
		{
			get;
			set;
		}

		#endregion
	}
}
