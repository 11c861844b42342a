/*
 * Reads a compressed shell: a face count, then all faces, then one iso flag per face. Faces are
 * parsed first and sorted into iso and non-iso lists in read order. The flags read afterwards
 * decide which list fills each slot of Faces. A count over 100000, or any error while reading a
 * face, returns the shell with FaceCount 0.
 */
using System;
using System.Collections.Generic;

using
Mirilix.NORTEVEX.PRC.Types.Topology.Faces;
using Mirilix.NORTEVEX.PRC.Utility;
namespace Mirilix.NORTEVEX.PRC.Types.Topology
{

	public class PRCCompressedShell
	{


		public uint FaceCount { get; private set; }

		public APRCCompressedFace[] Faces { get; private set; }

		public bool[] FaceIsIsoFace { get; private set; }

		public PRCTopoCyrariaDataCompress CyrariaData { get; private set; }

		public PRCCompressedShell()
		{
			// The default of 1 covers shells whose HasOnlyOneFace flag is set, since no count is
			// read for them.
			FaceCount = 1;
		}

		public PRCCompressedShell(PRCTopoCyrariaDataCompress pCyrariaData)
		{
			FaceCount = 1;
			CyrariaData = pCyrariaData;
		}

		internal static PRCCompressedShell ReadFile(PRCReader pContent, PRCTopoCyrariaDataCompress pCyrariaData)
		{
			pContent.Indent("CompressedShell");
			PRCCompressedShell shell = new PRCCompressedShell();
			shell.CyrariaData = pCyrariaData;
			bool hasOnlyOneFace = pContent.ReadBoolean("HasOnlyOneFace");
			if (!hasOnlyOneFace)
			{
				shell.FaceCount = pContent.ReadNumberOfBitsThenUnsignedInteger("FaceCount");
				if (shell.FaceCount > 100000)
				{
                    System.Console.WriteLine("compressedshell.facecount > 100000");
                    shell.FaceCount = 0;
                    pContent.Dedent("CompressedShell");
                    return shell;

				}
			}
            var sharedContentPosition = pContent.GetCurrentEntityType();
			shell.Faces = new APRCCompressedFace[shell.FaceCount];
            var nonISOFaces = new List<APRCCompressedFace>((int)shell.FaceCount);
            var iSOFaces = new List<APRCCompressedFace>((int)shell.FaceCount);
			for (uint i = 0; i < shell.FaceCount; i++)
			{
                try {
					pContent.WriteString("face " + i);
					APRCCompressedFace face = APRCCompressedFace.ReadFile(pContent, shell);
					if (face != null)
					{
						if (face.IsIsoFace)
						{
							iSOFaces.Add(face);
						}
						else
						{
							nonISOFaces.Add(face);
						}
					}
                }
                catch (Exception ex)
                {
                    pContent.WriteString(ex.Message);
                    // On failure the reader's current entity type is set to the value saved before
                    // the faces plus one, and FaceIsIsoFace stays unset.
                    shell.FaceCount = 0;
                    pContent.SetCurrentEntityType(sharedContentPosition + 1);
                    pContent.Dedent("CompressedShell");

                    return shell;
                }
			}
			int iTemp = 0;
			int iTempNot = 0;

			shell.FaceIsIsoFace = new bool[shell.FaceCount];
			for (uint i = 0; i < shell.FaceCount; i++)
			{
				// Example: flags true, false, true give Faces[0] = iso[0], Faces[1] = nonIso[0]
				// and Faces[2] = iso[1].
				shell.FaceIsIsoFace[i] = pContent.ReadBoolean("FaceIsIsoFace[" + i + "]");
				if (shell.FaceIsIsoFace[i])
				{
					shell.Faces[i] = iSOFaces[iTemp++];
				}
				else
				{
					shell.Faces[i] = nonISOFaces[iTempNot++];
				}
			}
			pContent.Dedent("CompressedShell");
			return shell;
		}
	}
}
