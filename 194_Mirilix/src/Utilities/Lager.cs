/*
 * Writes timestamped text lines to a log file in a folder under the user's temp directory, with
 * one lock object serializing every write. Open picks the file, renames it away once it grows past
 * about one megabyte, tries numbered names when a file can't be opened, and writes a session
 * header. Every message goes through WriteMessage, which formats the line and flushes it. Begin
 * and End keep a stack of location names that supplies the default location and the indentation.
 * The debugging flag is read from the registry on Open and decides whether debug lines and
 * indentation are produced.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Collections;

using Microsoft.Win32;

namespace Mirilix.Utilities
{
	///////////////////////////////////////////////////////////////////////////
	//
	// Class Lager - File Log for Debugging, Error Tracking.
	//
	///////////////////////////////////////////////////////////////////////////
	
	public class Lager : Mirilix.Core.Logger.ILogger
	{
		///////////////////////////////////////////////////////////////////////////
		//
		// Constants
		//
		///////////////////////////////////////////////////////////////////////////

		private enum MsgTypeEnu
		{
			/// <summary>
			/// NONE writes the message bare, with no timestamp; WARNING, ERROR and DEBUG put W, E
			/// or D in the type column, and MESSAGE leaves that column blank.
			/// </summary>
			NONE = 0,
			MESSAGE = 1,
			WARNING = 2,
			ERROR = 3,
			DEBUG = 4
		}

		///////////////////////////////////////////////////////////////////////////
		//
		// Constructors
		//
		///////////////////////////////////////////////////////////////////////////

		public Lager()
		{
			// The log starts closed; until Open succeeds, WriteMessage finds m_Log null and drops
			// every message.
			m_mutex = new object();
			m_FilePath = "";
			m_FileDir = "";
			m_Log = null;
			m_PrecisionTiming = false;
			m_DebugingOn = false;
			m_Stack = new Stack();
			m_IndentString = "";
			m_IndentLevel = 0;
		}

		/// <summary>
		/// Closes a log still open when the object is finalized; any exception is swallowed so
		/// finalization cannot fail.
		/// </summary>
		~Lager()
		{

			try
			{
				lock(m_mutex)
				{
					if ( m_Log != null )
					{
						Close();
					}
				}
			}

			catch(Exception)
			{
			}
		}	// Destructor


		///////////////////////////////////////////////////////////////////////////
		//
		// Public Methods
		//
		///////////////////////////////////////////////////////////////////////////


		public bool Open( string FileName, string AppName, string SerialNumber )
		{
			try
			{
				lock(m_mutex)
				{
					// A null serial number is shown as "unknown" in the session header.
					if ( SerialNumber == null)
						SerialNumber = "unknown";

					string NewFileName;
					// Counts failed open attempts; each failure moves to the next numbered name,
					// up to 1000 tries.
					int Suffix = 0;

					// Read Registry Variables.
					ReadRegistryVariables();

					// Set Temp Path.
					m_FileDir = Path.GetTempPath() + "Mirilix Lager";
					if (!Directory.Exists(m_FileDir) )
						Directory.CreateDirectory(m_FileDir);

					// Set Path.
					m_FilePath = m_FileDir + "\\" + FileName;
				
					// Open File, Append if exists, Create if never.
					while ( m_Log == null  &&  Suffix < 1000 )
					{
						// Any exception here, such as a file locked by another process, is caught
						// below and the next suffixed name is tried.
						try
						{
							// Check File Exists.
							if (File.Exists(m_FilePath))
							{
								// Get File Info.
								FileInfo oFileInfo = new FileInfo(m_FilePath);	

								// if file is too large, move it to a backup log
								if (oFileInfo.Length > 1000000)
								{
							
										// A file over 1,000,000 bytes is renamed so that a fresh
										// file with a header is started; for example "app.txt"
										// becomes "app-OLD.log", since the backup extension is
										// always .log.
										NewFileName = m_FileDir + "\\" + Path.GetFileNameWithoutExtension(FileName) + "-OLD.log";

									// if backup log exists, create non-conflicting name
									int n = 1;
									// If the backup name is taken, numbers are added from 1
									// upward: "app-OLD-1.log", then "app-OLD-2.log", and so on.
									while (File.Exists(NewFileName))
									{
										NewFileName = String.Format("{0}-OLD-{1}.log", System.IO.Path.Combine(m_FileDir, Path.GetFileNameWithoutExtension(FileName)), n++);
									}
			
									// Move file to new name.
									File.Move(m_FilePath, NewFileName);
								}
							}
					
							// Open the log file for writing & initialize it.
							if (!File.Exists(m_FilePath))
							{
								// Create Path
								m_Log = File.CreateText(m_FilePath);
				
								// Write Header
								string name = Brand.BrandManager.CompanyNameLong.ToUpper();

								// The header is written only when the file is created; a long
								// company name pushes the right border out of line.
								m_Log.WriteLine("/*----------------------------------------------------------------------------*");
								m_Log.WriteLine(" *                                                                            *");
								m_Log.WriteLine(" *                                {0}                                 *", name);
								m_Log.WriteLine(" *                                  Lager Logs                                *");
								m_Log.WriteLine(" *                                                                            *");
								m_Log.WriteLine(" * COPYRIGHT (c) 2005-2010 by Mirilix Software, Inc. All rights reserved.   *");
								m_Log.WriteLine(" *                                                                            *");
								m_Log.WriteLine(" *----------------------------------------------------------------------------*/");
							}
							else
							{
								// An existing file under the size limit is appended to, so it gets
								// no second header.
								m_Log = File.AppendText(m_FilePath);
							}
						}
				
						catch (System.Exception)
						{
							// File is Locked, Append Suffix.
							Suffix++;
							// For example, with FileName "trace.log", the first failure tries
							// "trace-1.log" and the third tries "trace-3.log", all in the same
							// folder.
							m_FilePath = m_FileDir + "\\" + (Path.GetFileNameWithoutExtension(FileName) + "-" + Suffix.ToString()) + Path.GetExtension(FileName);
						}
					}
				
			
					// If all 1000 attempts fail, m_Log stays null, this block is skipped and later
					// messages are dropped.
					if ( m_Log != null )
					{
						string ProductCodes = "";
						try
						{
							StringBuilder sb = new StringBuilder();

							// try getting product codes from product registration string
							RegistryKey oRegKeyMachine = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Tracking");

							// Values that are found are joined with a semicolon; if a lookup
							// throws, ProductCodes stays empty and its header line is omitted.
							if (oRegKeyMachine != null)
							{
								sb.Append((string)oRegKeyMachine.GetValue("BlufProducts"));
							   
								oRegKeyMachine.Close();
							}

							oRegKeyMachine = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\Tracking");
	  
							if (oRegKeyMachine != null)
							{
								if(sb.Length > 0)
									sb.Append(";");

								sb.Append((string)oRegKeyMachine.GetValue("BlufProducts"));

								oRegKeyMachine.Close();
							}
							ProductCodes = sb.ToString();
						}
						catch
						{
						}

						// A separator and a session block go into every opened log, whether new or
						// appended, and are flushed at once so they reach disk.
						m_Log.WriteLine("");
						m_Log.WriteLine("//----------------------------------------------------------------------------");
						m_Log.WriteLine("");
						m_Log.WriteLine("Time:           " + DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss tt"));
						m_Log.WriteLine("App:            " + AppName);
						m_Log.WriteLine("SN:             " + SerialNumber);
						// IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one.
						m_Log.WriteLine("OS:             " + VersionUtil.OSVersionString + " CLR " + Environment.Version.ToString() + " " + Environment.GetEnvironmentVariable("Processor_Architecture").ToString() + (IntPtr.Size == 4 ? " (32-bit)" : " (64-bit)"));
						
						if ( !String.IsNullOrEmpty(ProductCodes) )
							m_Log.WriteLine("Product Codes:  " + ProductCodes);

						m_Log.WriteLine("-----------------------------------------------------------------------------");
						m_Log.Flush();
					}
				}
			}
	
			catch (System.Exception)
			{
			}
		
			// True is returned on every path, failure included, so IsAvailable is the way to learn
			// whether a file is actually open.
			return true;
		}	// Open


		public void Close()
		{
			// The unlocked check avoids taking the lock when the log is already closed; the test
			// is repeated inside the lock.
			if (m_Log != null)
			{
				lock(m_mutex)
				{
					// Test if Log File is Open
					if ( m_Log != null && m_Log.BaseStream != null )
					{
						// Close Log File.
						if ( m_Log.BaseStream.CanWrite )
						{
							try
							{
								m_Log.WriteLine("");
								m_Log.WriteLine("//----------------------------------------------------------------------------");
								m_Log.WriteLine("");
								m_Log.Close();
							}

							catch
							{
							}
						}
					}

					// Cleared even when the footer or Close threw, so later writes are dropped and
					// a second Close does nothing.
					m_Log = null;
				}
			}
		}	// Close


		public bool Show( string FileName )
		{
			try
			{
				lock(m_mutex)
				{
					// Get FilePath
					string FilePath = "";

					// A null or empty name shows the current log; any other name is looked up in
					// the log folder.
					if ( FileName == null || FileName == "" )
					{
						FilePath = m_FilePath;
					}
					else
					{
						FilePath = m_FileDir+"\\"+FileName;
					}

					// Test File Existance
					if ( File.Exists(FilePath) )
					{
						bool Running = false;

						if (!Running)
						{
							using System.Diagnostics.Process p = new System.Diagnostics.Process();
							// The file opens in Notepad as a separate process that is not waited
							// on.
							p.StartInfo.FileName = "notepad";
							p.StartInfo.Arguments = FilePath;
							p.Start();
						}

						return true;
					}
				}
				
			}
	
			catch (System.Exception)
			{
			}

			// Reached when the file doesn't exist or starting the viewer throws.
			return false;
		}	// Show


		/// <summary>
		/// Affects only messages written after it changes: true gives millisecond timestamps such
		/// as 14:03:07.215.
		/// </summary>
		public bool EnablePrecisionTiming
		{
			get
			{
				return m_PrecisionTiming;
			}
			set
			{
				m_PrecisionTiming = value;
			}
		}


		/// <summary>
		/// The Begin line is written before the push, so it uses the caller's indentation; the push
		/// then deepens the indentation for nested lines.
		/// </summary>
		public void Begin( String pLocation )
		{
			lock (m_mutex)
			{
				if ( m_Stack != null )
				{
					// Log
					if ( m_DebugingOn == true )
					{
						WriteMessage( MsgTypeEnu.DEBUG, pLocation, "Begin >> " );
					}

					// Push
					m_Stack.Push(pLocation);

					// Adjust Indent
					m_IndentLevel = m_Stack.Count;

					// Adjust Print
					if ( m_DebugingOn == true )
					{
						// One space per stack level: after two nested Begin calls the indent is
						// two spaces.
						m_IndentString = new string(' ', m_IndentLevel);
					}
				}
			}
		}	// Begin


		/// <summary>
		/// The pop and the indent update come before logging, so the End line lines up with the
		/// matching Begin line; for example, Begin at depth 1 logs with one space, and End
		/// returning to depth 1 logs with one space too.
		/// </summary>
		public void End( string pResult )
		{
			lock (m_mutex)
			{
				if ( m_Stack != null && m_Stack.Count > 0 )
				{
					if ( pResult == null ) pResult = "";

					// Pop
					string Location = (string)m_Stack.Pop();

					// Adjust Indent
					m_IndentLevel = m_Stack.Count;

					if ( m_DebugingOn == true )
					{
						// Adjust Print
						m_IndentString = new string(' ', m_IndentLevel);

						// Log
						WriteMessage( MsgTypeEnu.DEBUG, Location, "End << Result=" + pResult );
					}
				}
				else
				{
					// An End without a matching Begin logs an error; with the stack empty, its
					// location falls back to an empty string.
					WriteMessage( MsgTypeEnu.ERROR, null, "Stack Empty while appling End()." );
				}
			}
		}	// End


		public void End()
		{
			lock (m_mutex)
			{
				if ( m_Stack != null && m_Stack.Count > 0 )
				{
					// Pop Location.
					string Location = (string)m_Stack.Pop();

					// Adjust Indent
					m_IndentLevel = m_Stack.Count;

					// Adjust Print
					if ( m_DebugingOn == true )
					{
						m_IndentString = new string(' ', m_IndentLevel);

						// Log
						WriteMessage( MsgTypeEnu.DEBUG, Location, "End <<" );
					}
				}
				else
				{
					WriteMessage( MsgTypeEnu.ERROR, null, "Stack Empty while appling End()." );
				}
			}
		}	// End


		public void Log( String pMessage )
		{
			// Passing "" rather than null keeps the location column blank instead of filling it
			// with the current Begin location.
			WriteMessage( MsgTypeEnu.MESSAGE, "", pMessage );
		}	// Log


		public void Log( String pLocation, String pMessage )
		{
			WriteMessage( MsgTypeEnu.MESSAGE, pLocation, pMessage ); 
		}	// Log


		public void Err( String pLocation, String pMessage, System.Exception pE )
		{
			lock (m_mutex)
			{
				// For example, "Save failed" with an exception whose message is "Disk full" gives
				// "Save failed  Disk full"; if both are null, the line is empty.
				String Message = (pMessage == null? "" : pMessage + "  ") + (pE == null ? "" : pE.Message);
				WriteMessage( MsgTypeEnu.ERROR, pLocation,  Message  );

				// Print When in Debug Mode.
				if ( m_DebugingOn == true && pE != null )
				{
					// The full exception text, with its stack trace, is logged, then any inner
					// exception, then a blank separator line.
					WriteMessage( MsgTypeEnu.DEBUG, pLocation,  pE.ToString() ); 

					if (pE.InnerException != null)
						WriteMessage( MsgTypeEnu.DEBUG, pLocation,  pE.InnerException.ToString() ); 

					if ( m_Log != null ) m_Log.WriteLine();
				}
			}
		}	// Err


		public bool IsAvailable()
		{
			// Locked so that Close on another thread cannot clear m_Log between the check and
			// its use.
			lock(m_mutex)
			{
				return (m_Log != null) && m_Log.BaseStream.CanWrite;
			}
		}	// IsAvailable


		public void Warn( String pLocation, String pMessage )
		{
			WriteMessage( MsgTypeEnu.WARNING, pLocation, pMessage ); 
		
		}	// Warn


		public void Debug( String pLocation, String pMessage )
		{
			// Debug lines are dropped entirely unless the registry flag turned debugging on.
			if ( m_DebugingOn == true )
			{
				WriteMessage( MsgTypeEnu.DEBUG, pLocation, pMessage ); 
			}
		}	// Debug


		/// <summary>
		/// Returns the same flag as IsDebuggingOn.
		/// </summary>
		public bool IsDebugingOn
		{
			get
			{ 
				return m_DebugingOn; 
			} 
		}	//  IsDebugingOn


		/// <summary>
		/// Opens the log as Open(FileName, AppName, SerialNumber) does, with the product name as the
		/// application and the build number in the serial number's place.
		/// </summary>
		public bool Open( string fileName, string companyName, string productYear, string fullProductName, string buildNumber, Tuple<string, string>[] additionalHeaderNameValues, bool debugMode = true )
		{
			// Only the file name part of fileName is kept; Open always places the log in its temp
			// folder.
			return Open( Path.GetFileName(fileName), fullProductName, buildNumber );
		}	// Open


		public void Err( System.Exception pE )
		{
			Err( null, null, pE );
		}	// Err


		/// <summary>
		/// Empty until Open has run.
		/// </summary>
		public string LogFolder
		{
			get
			{
				return m_FileDir;
			}
		}	// LogFolder


		/// <summary>
		/// May differ from the requested name when a numbered name had to be used because the file
		/// was locked.
		/// </summary>
		public string OpenLogFilePath
		{
			get
			{
				return m_FilePath;
			}
		}	// OpenLogFilePath


		public bool IsDebuggingOn
		{
			get
			{
				return m_DebugingOn;
			}
		}	// IsDebuggingOn


		///////////////////////////////////////////////////////////////////////////
		//
		// Private Methods
		//
		///////////////////////////////////////////////////////////////////////////


		private void WriteMessage( MsgTypeEnu pType, String pLocation, String pMessage )
		{
			// Every exception is swallowed, so logging never throws into the caller.
			try
			{
				lock (m_mutex)
				{
					// Test File is OK
					if ( m_Log != null  &&  m_Log != null )
					{
						// Time Stamp.
						string TimeStamp;

						if (m_PrecisionTiming)
							TimeStamp = DateTime.Now.ToString("HH:mm:ss.fff");
						else
							TimeStamp = DateTime.Now.ToString("HH:mm:ss");

						// Test Stack Exists
						if ( pLocation == null )
						{
							if ( m_Stack != null  &&  m_Stack.Count > 0 )
							{
								pLocation = (string)m_Stack.Peek();
							}

							if ( pLocation == null ) { pLocation = ""; }
						}

						// Test Message Exists
						if ( pMessage == null )
							pMessage = "";

						// Write
						switch (pType)
						{
							case MsgTypeEnu.NONE:
								m_Log.WriteLine(pMessage);
								break;

							case MsgTypeEnu.WARNING:
								// The location is left-aligned and padded to 32 characters,
								// giving, for example, "10:15:02  ->  W  -Save" padded to 32
								// characters, then "-  " and the indent and message.
								m_Log.WriteLine("{0}  ->  W  -{1, -32}-  {2}{3}",
									TimeStamp,
									pLocation,
									m_IndentString,
									pMessage );
								break;

							case MsgTypeEnu.ERROR:
								m_Log.WriteLine("{0}  ->  E  -{1, -32}-  {2}{3}",
									TimeStamp,
									pLocation,
									m_IndentString,
									pMessage );
								break;

							case MsgTypeEnu.MESSAGE:
								m_Log.WriteLine("{0}  ->     -{1, -32}-  {2}{3}",
									TimeStamp,
									pLocation,
									m_IndentString,
									pMessage );
								break;

							case MsgTypeEnu.DEBUG:
								m_Log.WriteLine("{0}  ->  D  -{1, -32}-  {2}{3}",
									TimeStamp,
									pLocation,
									m_IndentString,
									pMessage );
								break;
						}

						// Flush
						m_Log.Flush();
					}
				}
			}
	
			catch (System.Exception)
			{
			}
		}	// WriteMessage


		/// <summary>
		/// A value of 1 turns debugging on; a missing value reads as 0 and turns it off; a missing
		/// key leaves the flag as it was.
		/// </summary>
		private void ReadRegistryVariables()
		{
			lock (m_mutex)
			{
				// Query Registry and Get DebugOn State.
				//
				RegistryKey oregKeyCurrentUser = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Mirilix Software\Mirilix Lager");
	  
				if (oregKeyCurrentUser != null)
				{
					try
					{
						m_DebugingOn = ((int)oregKeyCurrentUser.GetValue("DebugingOn", 0) == 1);
					}
				
					catch (System.Exception e)
					{
						// A value that isn't an integer makes the cast throw, and debugging is
						// then forced on.
						m_DebugingOn = true;
						Err("Could not read DebugOn flag from Registry", "", e);
					}

					oregKeyCurrentUser.Close();
				}
			}
		}	// ReadRegistryVariables



		///////////////////////////////////////////////////////////////////////////
		//
		// Private Data Members
		//
		///////////////////////////////////////////////////////////////////////////


		private string		m_FilePath;
		private string		m_FileDir;
		/// <summary>
		/// Kept equal to the stack depth after every Begin and End.
		/// </summary>
		private int			m_IndentLevel;
		/// <summary>
		/// Spaces prefixed to each message; only recomputed while debugging is on.
		/// </summary>
		private string		m_IndentString;
		/// <summary>
		/// Every public operation that touches the writer, stack or indent locks this object.
		/// </summary>
		private object		m_mutex;
		private StreamWriter m_Log;
		private bool		m_DebugingOn;
		private bool		m_PrecisionTiming;
		/// <summary>
		/// Location strings pushed by Begin and popped by End; the top one is the default location
		/// for messages.
		/// </summary>
		private Stack		m_Stack;
	}	// End Class
} // End Namespace
