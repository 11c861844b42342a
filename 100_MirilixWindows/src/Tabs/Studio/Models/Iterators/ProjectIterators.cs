/*
 * Provides two lazy depth-first walks over a project folder tree, using an explicit stack instead
 * of recursion. One yields every file below a root, the other every folder below it. The root
 * itself is never yielded. Children are pushed in reverse so that they pop in their stored order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Models.Iterators
{
	public class ProjectFileIterator : IEnumerable<ProjectFile>
	{
		protected readonly ProjectFolder m_oRoot;

		public ProjectFileIterator( ProjectFolder pRoot )
		{
			this.m_oRoot = pRoot;
		}

		#region IEnumerable<ProjectFile> Members

		public IEnumerator<ProjectFile> GetEnumerator()
		{
			var stack = new Stack<object>();
			var oFiles = ((IEnumerable<ProjectFile>)this.m_oRoot.Files).ToList();
			oFiles.Reverse();
			foreach( var o in oFiles ) { stack.Push( o ); }
			var oFolders = ((IEnumerable<ProjectFolder>)this.m_oRoot.Folders).ToList();
			oFolders.Reverse();
			// Folders are pushed after files, so they sit on top and each level's subfolders are
			// emptied before its own files. For example, a root with files a, b and folder F
			// holding c yields c, a, b.
			foreach( var o in oFolders ) { stack.Push( o ); }

			while( stack.Any() )
			{
				var current = stack.Pop();
				if( current is ProjectFolder )
				{
					var oFolder = current as ProjectFolder;
					// A folder's children are copied with ToList when it is popped. Folders still
					// on the stack reflect any changes made to the tree before they are reached.
					var oInnerFile = oFolder.Files.ToList();
					oInnerFile.Reverse();
					foreach( var o in oInnerFile ) { stack.Push( o ); }
					var oInnerFolder = oFolder.Folders.ToList();
					oInnerFolder.Reverse();
					foreach( var o in oInnerFolder ) { stack.Push( o ); }
				}
				else if( current is ProjectFile )
				{
					yield return current as ProjectFile;
				}
			}
		}

		#endregion

		#region IEnumerable Members

		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion
	}

	public class ProjectFolderIterator : IEnumerable<ProjectFolder>
	{
		protected readonly ProjectFolder m_oRoot;

		public ProjectFolderIterator( ProjectFolder pRoot )
		{
			this.m_oRoot = pRoot;
		}

		#region IEnumerable<ProjectFolder> Members

		public IEnumerator<ProjectFolder> GetEnumerator()
		{
			var stack = new Stack<ProjectFolder>();
			var oFolders = this.m_oRoot.Folders.ToList();
			oFolders.Reverse();
			foreach( var o in oFolders ) { stack.Push( o ); }

			while( stack.Any() )
			{
				var folder = stack.Pop();

				var oFolders2 = folder.Folders.ToList();
				oFolders2.Reverse();
				foreach( var o in oFolders2 ) { stack.Push( o ); }

				// Children are only pushed, not visited, before the yield, so a parent always
				// precedes its subfolders. A root with A (holding A1) and B yields A, A1, B.
				yield return folder;
			}
		}

		#endregion

		#region IEnumerable Members

		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion
	}
}
