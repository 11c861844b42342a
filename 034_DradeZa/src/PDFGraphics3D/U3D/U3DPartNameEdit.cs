/*
 * Records a rename of a part group found by name, with the same resolve, capture and replay steps
 * as the other edits. The record is the type tag, the current group name and the new name.
 */
using System.IO;
using Mirilix.Core.NORTEVEX.U3D;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Properties;

namespace DradeZa.PDFGraphics3D.U3D
{
	public class U3DPartNameEdit : AU3DEditAction
	{
		public U3DPartNameEdit(string partGroupName, string newName)
		{
			_partGroupName = partGroupName;
			_newName = newName;
		}

		public static U3DPartNameEdit Read(BinaryReader binaryReader)
		{
			var groupName = binaryReader.ReadString();
			var newName = binaryReader.ReadString();

			return new U3DPartNameEdit(groupName, newName);
		}

		public override bool BuildFileChange(Scene3D scene)
		{
			// The group is looked up by its current name, so an edit saved under a name that no
			// longer matches returns false.
			PartGroup = scene.FindGroupNode(_partGroupName);
			if (PartGroup == null)
				return false;

			// Wrapping the rename in Begin and End gives the file change that Undo later reverses.
			scene.Editor.BeginFileChange(Resources.StrEditPartName);
			scene.Editor.SetPartName(PartGroup, _newName);
			_fileChange = scene.Editor.EndFileChange();

			return true;
		}

		public override void Write(BinaryWriter binaryWriter)
		{
			binaryWriter.Write((uint)U3DEditType.PartNameEdit);
			binaryWriter.Write(_partGroupName);
			binaryWriter.Write(_newName);
		}

		private string _partGroupName;
		private string _newName;
	}
}
