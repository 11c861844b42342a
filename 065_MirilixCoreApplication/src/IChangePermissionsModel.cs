using DradeZa.Security;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using System.Xml;
using Mirilix.Core.Graphics;

namespace Mirilix.Core.Application
{
	/// <summary>
	/// Change Permission Model interface. Mimics very closely PDFViewer's ChangePermissionsModel.
	/// </summary>
	public interface IChangePermissionsModel
	{
		/// <summary>
		/// Gets the default password value.
		/// </summary>
		string DefaultPassword { get; }

		/// <summary>
		/// Gets the option for determining whether or not a password can be used.
		/// </summary>
		bool RequirePassword { get; }

		/// <summary>
		/// The password used to open document
		/// </summary>
		string OpenPassword { get; }

		/// <summary>
		/// The confirm password modal to check the password against.
		/// </summary>
		string OpenPasswordConfirm { get; }

		/// <summary>
		/// Will the Security exist?
		/// </summary>
		bool EnablePermissions { get; }

		/// <summary>
		/// The password used to change permissions.
		/// </summary>
		string MasterPassword { get; }

		/// <summary>
		/// The confirm master password modal to check the master password against.
		/// </summary>
		string MasterPasswordConfirm { get; }

		/// <summary>
		/// Gets the status that determine Does the user allow for printing?
		/// </summary>
		bool AllowPrinting { get; }

		/// <summary>
		/// Gets the quaility of the printing.
		/// </summary>
		ChangePermissionsViewModel.Printing PrintingQuality { get; }

		/// <summary>
		/// Gets the allowchange status that determine Does the user allow for any changes?
		/// </summary>
		bool AllowChanges { get; }

		/// <summary>
		/// Gets the type of changing permissions.
		/// </summary>
		ChangePermissionsViewModel.Changes ChangeType { get; }

		/// <summary>
		/// Gets the allow copying status that determine Will the user be able to copy?.
		/// </summary>

		bool AllowCopying { get; }

		/// <summary>
		/// Gets the allow accessibility status that determine Will the user be able to make annotations?
		/// </summary>
		bool AllowAccessibility { get; }

		/// <summary>
		/// Gets the type of encryption.
		/// </summary>
		/// <value>The encryption level.</value>
		EncryptionLevelEnum EncryptionLevel { get; }

		/// <summary>
		/// Gets or sets User define Permission Preset name
		/// </summary>
		/// <value>The name</value>
		string Name { get; set; }

		//--------------------------------------------------------------------------------------

		#region Public Methods
		/// <summary>
		/// Causes a user settings flag to be added to existing user preferences, then stores all the
		/// fields in the panel that have been toggled on / checked to the user preferences. WARNING,
		/// some fields are not toggle and are in fact always unsaved.
		/// </summary>
		void SaveUserSettings(XmlTextWriter pXmlTextWriter);

		#endregion
	}
}
