using System;
using System.Collections;

using Mirilix.PostScript.PSTypes;
using Mirilix.PostScript.Streams;

namespace Mirilix.PostScript.Stacks
{
	/// <summary>
	/// Class that implements the execution stack of a PostScript interpreter.
	/// </summary>
	internal class ExecutionStack
	{
		public ExecutionStack( PSInterpreter pInterpreter, PSReadStream pReadStream )
		{
			m_oStack = new ArrayList();
			m_oStartingFile = new PSFile( pReadStream );

			m_oStack.Add( m_oStartingFile );
		}


		#region Methods
		/// <summary>
		/// Method used to reset the execution stack back to its base.
		/// </summary>
		public void Reset()
		{
			m_oStack.Clear();
			// After Reset there is no current file, so ReadByte and ReadLine throw until a file is
			// pushed.
			m_oStartingFile = null;
		}


		/// <summary>
		/// Method used to push a PSObject onto the execution stack.
		/// </summary>
		/// <param name="pObj">
		/// A <see cref="Mirilix.PostScript.PSTypes.PSObject"/> containing the object to push.
		/// </param>
		public void Push( PSObject pObj )
		{
			m_oStack.Add( pObj );
			if( pObj is PSFile )
			{
				// The most recently pushed file becomes the source for reads.
				m_oStartingFile = ( PSFile )pObj;
			}
		}



		/// <summary>
		/// Method that pops an object off of the execution stack.
		/// </summary>
		/// <returns>A <see cref="Mirilix.PostScript.PSTypes.PSObject"/> the object popped off of the stack.</returns>
		public PSObject Pop()
		{
			PSObject l1_oObj = ( PSObject )m_oStack[ m_oStack.Count - 1 ];
			m_oStack.RemoveAt( m_oStack.Count - 1 );

			if( l1_oObj is PSFile )
			{
				// After a file is popped, reads go to the next file lower on the stack; if none is
				// left, the popped file stays current.
				for( Int32 l2_nIndex = m_oStack.Count - 1; l2_nIndex >= 0; l2_nIndex-- )
				{
					PSFile l2_oFile = m_oStack[ l2_nIndex ] as PSFile;
					if( l2_oFile != null )
					{
						m_oStartingFile = l2_oFile;
						break;
					}
				}
			}
			return l1_oObj;
		}


		/// <summary>
		/// Shortcut method that reads a byte from the current PSFile on the stack.
		/// </summary>
		public Int32 ReadByte()
		{
			return m_oStartingFile.ReadByte();
		}


		/// <summary>
		/// Method to read a line out of the current file.
		/// </summary>
		public String ReadLine()
		{
			return m_oStartingFile.ReadLine();
		}
		#endregion Methods


		#region Properties
		/// <summary>
		/// Method used to access the current PSFile object on the execution stack
		/// </summary>
		public PSFile CurrentFile
		{
			get
			{
				return m_oStartingFile;
			}
		}
		#endregion Properites


		#region Member Variables
		private ArrayList m_oStack;
		private PSFile m_oStartingFile;
		#endregion Member Variables

	} // End class ExecutionStack
}
