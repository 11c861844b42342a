/*
 * Records a metadata key/value change for a part group found by name. The record is written as the
 * type tag, group name, key and value; Read reads the same strings in the same order, after
 * ReadAction has read the tag.
 */
using System.IO;
using Mirilix.Core.NORTEVEX.U3D;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Properties;

namespace DradeZa.PDFGraphics3D.U3D
{
	public class U3DPartMetadataEdit : AU3DEditAction
	{
		public U3DPartMetadataEdit(string partGroupName, string key, string value)
		{
			_partGroupName = partGroupName;
			_key = key;
			_value = value;
		}

		public static U3DPartMetadataEdit Read(BinaryReader binaryReader)
		{
			var partGroupName = binaryReader.ReadString();
			var key = binaryReader.ReadString();
			var value = binaryReader.ReadString();

			return new U3DPartMetadataEdit(partGroupName, key, value);
		}

		public override bool BuildFileChange(Scene3D scene)
		{
			// A missing group gives false and leaves _fileChange unset.
			PartGroup = scene.FindGroupNode(_partGroupName);
			if (PartGroup == null)
				return false;

			// The editor captures everything between Begin and End as the single change that Do
			// and Undo replay.
			scene.Editor.BeginFileChange(Resources.StrEditPartMetadata);
			scene.Editor.SetPartMetadata(PartGroup, _key, _value);
			_fileChange = scene.Editor.EndFileChange();

			return true;
		}

		public override void Write(BinaryWriter binaryWriter)
		{
			// The field order must match Read, and BinaryWriter.Write(string) throws on a null key
			// or value.
			binaryWriter.Write((uint)U3DEditType.PartMetadataEdit);
			binaryWriter.Write(_partGroupName);
			binaryWriter.Write(_key);
			binaryWriter.Write(_value);
		}

		private string _partGroupName;
		private string _key;
		private string _value;
	}
}
