using System;
using System.IO;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Properties;
using System.Text;
using System.Xml;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Windows;
using Mirilix.Windows.Tabs.ToolChest2;

namespace Mirilix.Redline.DockTabs.ToolChest {
	/// <summary> Handles locking a tool set for multiple user support </summary>
	public class ToolSetLock {

		private IShowMessage m_oMessageManager;
		private BBFileAccessEnum m_eFileAccess;
		private IToolSetModel m_oToolChestView;

		// Tool set lock file path and name
		private string m_sLockName;

		// Loaded From lock file
		private string m_sLockUserName;
		private string m_sLockComputerName;

		/// <summary> Constructor for the tool set Lock </summary>
		public ToolSetLock( IToolSetModel pToolChestView, IShowMessage pMessageManager ) {
			m_oMessageManager = pMessageManager;
			m_oToolChestView = pToolChestView;

			// Set the name of the lock path
			m_sLockName = Path.ChangeExtension( m_oToolChestView.FullPath, ".lock" );

			m_sLockUserName = null;
			m_sLockComputerName = null;

		}

		/// <summary> Loads the current lock if one exists, with error checking. If the lock is read-only, then show an error message when pShowErrors is specified </summary>
		/// <param name="pShowErrors"> True to show error messages else false.  If the file is read-only always show an error message </param>
		/// <param name="pCheckFileNotExist"> Check if the lock file doesn't exist and return true if not </param>
		/// <returns> True if we loaded the lock successfully else false </returns>
		public bool LoadLock( bool pShowErrors, bool pCheckFileNotExist ) {

			try {

				// The old owner is cleared first, so a failed load never leaves a previous owner's
				// name behind.
				m_sLockUserName = null;
				m_sLockComputerName = null;

				m_eFileAccess = BBFileAccess.GetFileAccess( m_sLockName );

				switch( m_eFileAccess ) {

					case BBFileAccessEnum.FileAccessDeny:
						return false;

					case BBFileAccessEnum.FileReadOnly:
						// A read-only lock file is still read after the warning, so its owner can
						// be shown. This warning ignores pShowErrors.
						m_oMessageManager.DoWarningMessage( "'" + m_sLockName + "' " + Resources.Warn_FileReadOnlyCheckLock.Replace( "\\n", "\r\n" ) );
						break;

					case BBFileAccessEnum.Corrupted:
						return false;
				}

				// If the lock file doesn't exist
				if( !File.Exists( m_sLockName ) ) {
					// A missing lock file returns pCheckFileNotExist.
					return pCheckFileNotExist;
				}

				// Create a document object
				XmlDocument oXmlDoc = new XmlDocument();

				// Open the file
				oXmlDoc.Load( m_sLockName );

				// Find the apropriate node
				XmlNode oXmlDocNode = oXmlDoc.SelectSingleNode( "MirilixRevuToolSetLock" );

				if( oXmlDocNode == null ) {

					if( pShowErrors ) {
						m_oMessageManager.DoErrorMessage( string.Format( Resources.Err_InvalidToolSetLockFile, m_sLockName ) );
					}

					return false;
				}

				// The version of the document
				XmlNode oVersion = oXmlDocNode.Attributes.GetNamedItem( "Version" );
				// The version attribute must exist and parse, or the load fails through the catch
				// below, even though the value itself is not used after that.
				double dVersion = double.Parse( oVersion.Value, PDFUtil.NFI );

				// Get the first and last name of user
				oVersion = oXmlDocNode.SelectSingleNode( "UserName" );
				m_sLockUserName = (oVersion != null) ? oVersion.FirstChild.Value : null;

				// Get the computer name of the user
				oVersion = oXmlDocNode.SelectSingleNode( "ComputerName" );
				m_sLockComputerName = (oVersion != null) ? oVersion.FirstChild.Value : null;

				if( m_sLockUserName == null || m_sLockComputerName == null ) {
					// A lock without both names is treated as unreadable, so a half-written file
					// never counts as anyone's lock.
					throw new InvalidDataException( Resources.Err_ReadingToolSetLock );
				}

				// The lock file was loaded successfully
				return true;

			} catch( Exception e ) {

				if( pShowErrors ) {
					m_oMessageManager.DoErrorMessage( string.Format( Resources.Err_InvalidToolSetLockFile, m_sLockName ) );
				}

				PDFUtil.Report.Err( e, "Error loading lock file: " + m_sLockName );
				return false;
			}

		}

		/// <summary> The name of the person that has aquired the lock.  Call LoadLock to update this member </summary>
		public string UserName {
			get {
				return m_sLockUserName;
			}
		}

		/// <summary> The computer name of the person that has aquired the lock.  Call LoadLock to update this member </summary>
		public string ComputerName {
			get {
				return m_sLockComputerName;
			}
		}

		/// <summary> Checks to see if the lock file exists then checks if it is write enabled. </summary>
		/// <returns> True if the lock save was successfull else false </returns>
		public bool Lock() {

			try {

				// If a lock file exists then check to see if it is our lock.
				if( File.Exists( m_sLockName ) ) {

					// If we lock this then return true.
					if( IsMyLock() ) {
						return true;
					}

					// Someone else has the lock.
					if( m_sLockUserName != null && m_sLockComputerName != null ) {
						m_oMessageManager.DoErrorMessage( string.Format( Resources.Err_ToolSetAlreadyLockedBy, m_oToolChestView.Title, m_sLockUserName, m_sLockComputerName ) );
					}

					return false;
				}

				// Make sure we have the proper permissions
				m_eFileAccess = BBFileAccess.GetFileAccess( m_sLockName );

				// Check the file access
				switch( m_eFileAccess ) {

					case BBFileAccessEnum.FileReadOnly: {
						m_oMessageManager.DoErrorMessage( "'" + m_sLockName + "' " + Resources.Err_FileLockReadOnly );
						return false;
					}

					case BBFileAccessEnum.OutOfSpace: {
						m_oMessageManager.DoErrorMessage( "'" + m_sLockName + "' " + Resources.Err_FileLockOutOfSpace );
						return false;
					}

					case BBFileAccessEnum.Corrupted: {
						m_oMessageManager.DoErrorMessage( "'" + m_sLockName + "' " + Resources.Err_FileLockCorrupted );
						return false;
					}

					case BBFileAccessEnum.DirNotFound: {
						m_oMessageManager.DoErrorMessage( "'" + m_sLockName + "' " + Resources.Err_FileLockDoesNotExist );
						return false;
					}
				}

				// Create our lock file...
				using( FileStream oStream = new FileStream( m_sLockName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read ) ) {

					// Create our xml tool set file writer
					XmlTextWriter oLockWriter = new XmlTextWriter( oStream, Encoding.UTF8 );
					oLockWriter.Formatting = Formatting.Indented;
					oLockWriter.Indentation = 2;

					// Write the document
					oLockWriter.WriteStartDocument();

					// Write an attribute to identify this and version
					oLockWriter.WriteStartElement( "MirilixRevuToolSetLock" );

					// Write the version number
					oLockWriter.WriteAttributeString( "Version", 1.0.ToString( PDFUtil.NFI ) );

					// Write the user name and the computer name
					oLockWriter.WriteElementString( "UserName", GetLocalUser() );
					oLockWriter.WriteElementString( "ComputerName", GetLocalComputer() );

					oLockWriter.WriteEndElement();
					oLockWriter.WriteEndDocument();

					// Closing the writer also closes the stream, so the file is released.
					oLockWriter.Close();
				}

				return true;

			} catch( Exception e ) {
				m_oMessageManager.DoErrorMessage( e.Message + "\r\n" + Resources.Err_PermissionsOnFileOrFolder + " '" + m_sLockName + "'." );
				PDFUtil.Report.Err( e, "Error Saving Tool Set Lock File: " + m_sLockName );
				return false;
			}

		}

		/// <summary> Unlocks the lock if we own the lock. </summary>
		public bool Unlock() {

			try {

				// If this needs to be unlocked then do it...
				if( IsMyLock() ) {

					// Get the file attributes
					FileAttributes oFileAttributes = File.GetAttributes( m_sLockName );

					// If current file is read-only then delete failed.
					if( (oFileAttributes & FileAttributes.ReadOnly) != FileAttributes.ReadOnly ) {
						File.Delete( m_sLockName );
						return true;
					}

					return false;
				}

				m_oMessageManager.DoErrorMessage( string.Format( Resources.Err_ToolSetNotLockedBy, m_oToolChestView.Title, m_sLockUserName, m_sLockComputerName ).Replace( "\\n", "\r\n" ) );
				return false;

			} catch( Exception e ) {
				PDFUtil.Report.Err( e, "Error unlocking tool set" );
				return false;
			}

		}

		/// <summary> Checks the contents of this lock name against the machine name and username </summary>
		/// <returns> True if the lock is your lock. </returns>
		public bool IsMyLock() {

			// If the load lock fails then return false.  It might be because someone else has it loaded.
			if( !LoadLock( true, false ) ) {
				return false;
			}

			// Ownership requires both the Windows user name and the machine name to match, so the
			// same user on another computer does not own the lock.
			return m_sLockUserName == GetLocalUser() && m_sLockComputerName == GetLocalComputer();
		}

		/// <summary> Gets the local user name </summary>
		/// <returns> The Local user name of the computer </returns>
		string GetLocalUser() {
			return Environment.UserName;
		}

		/// <summary> Gets the computer name </summary>
		/// <returns> The computer name of the comuter </returns>
		string GetLocalComputer() {
			return Environment.MachineName;
		}

	}

}
