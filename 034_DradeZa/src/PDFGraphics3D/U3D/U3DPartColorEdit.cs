/*
 * Records a color change for a part group found by name. The record is the type tag, the group
 * name and the ARGB int, in that order; Read expects the tag to have been read already by
 * ReadAction.
 */
using System.IO;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Properties;

namespace DradeZa.PDFGraphics3D.U3D
{
	public class U3DPartColorEdit : AU3DEditAction
	{
		public U3DPartColorEdit(string partGroupName, BBColor color)
		{
			_partGroupName = partGroupName;
			_color = color;
		}

		public static U3DPartColorEdit Read(BinaryReader binaryReader)
		{
			var groupName = binaryReader.ReadString();
			var color = BBColor.FromArgb(binaryReader.ReadInt32());

			return new U3DPartColorEdit(groupName, color);
		}

		public override bool BuildFileChange(Scene3D scene)
		{
			// If no group has this name, it returns false and records no change, so Do and Undo
			// must not be called.
			PartGroup = scene.FindGroupNode(_partGroupName);
			if (PartGroup == null)
				return false;

			// Begin and End wrap the color change so the editor returns it as one file change for
			// Do and Undo.
			scene.Editor.BeginFileChange(Resources.StrEditPartColor);
			scene.Editor.SetPartColor(PartGroup, _color);
			_fileChange = scene.Editor.EndFileChange();

			return true;
		}

		public override void Write(BinaryWriter binaryWriter)
		{
			binaryWriter.Write((uint)U3DEditType.PartColorEdit);
			binaryWriter.Write(_partGroupName);
			binaryWriter.Write(_color.ToArgb());
		}

		private string _partGroupName;
		private BBColor _color;
	}
}
