/*
 * Defines the base for part edits that can be saved to a binary stream and replayed. ReadAction
 * reads a uint type tag and passes the rest of the record to the matching subclass reader.
 * BuildFileChange must succeed before Do or Undo is called, because only it sets _fileChange.
 */
using System.IO;
using Mirilix.Core.NORTEVEX.U3D;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Properties;

namespace DradeZa.PDFGraphics3D.U3D
{
	public abstract class AU3DEditAction
	{
		public U3DFileChange FileChange => _fileChange;

		protected U3DFileChange _fileChange;
		protected SceneNode PartGroup;

		public abstract bool BuildFileChange(Scene3D scene);
		public abstract void Write(BinaryWriter binaryWriter);

		public static AU3DEditAction ReadAction(BinaryReader binaryReader)
		{
			var type = (U3DEditType)binaryReader.ReadUInt32();
			switch (type)
			{
				case U3DEditType.PartColorEdit:
					return U3DPartColorEdit.Read(binaryReader);
				case U3DEditType.PartMetadataEdit:
					return U3DPartMetadataEdit.Read(binaryReader);
				case U3DEditType.PartNameEdit:
					return U3DPartNameEdit.Read(binaryReader);
			}

			// An unknown tag returns null, so callers must check the result before using it.
			return null;
		}

		public void Undo()
		{
			_fileChange.Undo();
			// After the change is reverted, the scene is told which group changed; with no
			// resolved group, nothing is told.
			PartGroup?.Scene.OnPartEdited(PartGroup);
		}

		public void Do()
		{
			_fileChange.Do();
			PartGroup?.Scene.OnPartEdited(PartGroup);
		}
	}
}
