/*
 * Reads a compressed topology tree from a PRC stream and turns it into renderable parts. A
 * multiple-connex holds connexes, each connex holds shells, and each shell holds compressed faces.
 * Read walks down this tree with one shared PRCTopoCyrariaDataCompress and catches errors at each
 * level, so a bad entry ends reading at that level while what was already read is kept. Face
 * counts are summed upward as each level is read. The build side walks the same tree: BuildParts
 * makes one mesh part per shell, while AddToMesh feeds every face of every shell into one
 * MeshInformation supplied by the caller.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC.Content.FileStructure;
using Mirilix.PRC.Types.Topology.Faces;
using SlimDX;
using SlimDX.Direct3D9;
using Mirilix.PRC.Content;
using Mirilix.PRC.Content.Data;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;

namespace Mirilix.PRC.Types.Topology
    {
    /// <summary>
    /// Groups shells that were read together and keeps the cyraria data they were read with,
    /// because the first BuildParts overload needs its context for each part.
    /// </summary>
    public class PRCCompressedConnex
        {
        public uint ShellEntityCount
            {
            get
                {
                return mShellEntityCount;
                }
            private set
                {
                mShellEntityCount = value;
                }
            }

        public PRCCompressedShell[] CompressedShellEntities
            {
            get
                {
                return mCompressedShellEntities;
                }
            private set
                {
                mCompressedShellEntities = value;
                }
            }

        public uint TotalFaceCount
            {
            get
                {
                return mTotalFaceCount;
                }
            private set
                {
                mTotalFaceCount = value;
                }
            }

        public PRCCompressedConnex()
            {
            ShellEntityCount = 0;
            CompressedShellEntities = null;
            TotalFaceCount = 0;
            }

        /// <summary>
        /// Reads the shell count and then that many shells in order; if a shell throws, reading
        /// stops and the rest of the array stays null, and every build method skips null slots.
        /// </summary>
        internal static PRCCompressedConnex Read(PRCReader pReader, PRCTopoCyrariaDataCompress pCyrariaData)
            {
            pReader.Indent("CompressedConnex");

            PRCCompressedConnex pCompressedConnex = new PRCCompressedConnex();
            pCompressedConnex.mCyrariaData = pCyrariaData;

            pCompressedConnex.ShellEntityCount = pReader.ReadNumberOfBitsThenUnsignedInteger("ShellEntityCount");

            // A count above 2000 is treated as a misread stream: the log is dedented and the
            // exception goes up to the caller, so PRCMultipleCompressedConnex.Read stops reading
            // further connexes.
            if (pCompressedConnex.ShellEntityCount > 2000)
                {
                pReader.Dedent("ERRORcompressedconnex: shell count probably too big");
                throw new Exception("shell count too big probably");
                }

            pCompressedConnex.CompressedShellEntities = new PRCCompressedShell[pCompressedConnex.ShellEntityCount];
            for (long i = 0; i < pCompressedConnex.ShellEntityCount; i++)
                {
                try
                    {
                    PRCCompressedShell pCompressedShell = PRCCompressedShell.Read(pReader, pCyrariaData);

                    pCompressedConnex.CompressedShellEntities[i] = pCompressedShell;
                    // Only shells read without error add to the total; for example, shells of 3
                    // and 5 faces give a TotalFaceCount of 8.
                    pCompressedConnex.TotalFaceCount += pCompressedShell.FaceCount;
                    }
                catch (Exception error)
                    {
                    // The break leaves TotalFaceCount at the sum of the shells read so far, and
                    // the slots from this index on stay null.
                    Console.WriteLine("compressedconnex: " + error.Message);
                    break;
                    }
                }

            pReader.WriteString("TotalFaceCount: " + pCompressedConnex.TotalFaceCount);

            pReader.Dedent("CompressedConnex");
            return pCompressedConnex;
            }

        /// <summary>
        /// Builds one part per non-null shell, each with a new Part3DData named "Shell" plus the
        /// shell's slot; if slot 1 is null, the parts are Shell0 and Shell2.
        /// </summary>
        internal List<APart3D> BuildParts(Device pDevice, Annotation3D pAnnotation, Matrix pTransform, PRCGraphicsInformation pGraphicsData, PRCFileStructure pFileStructureRef)
            {
            List<APart3D> pPartList = new List<APart3D>();

            for (int i = 0; i < ShellEntityCount; i++)
                {
                PRCCompressedShell pCompressedShell = CompressedShellEntities[i];
                if (pCompressedShell != null)
                    {
                    pPartList.Add(pCompressedShell.BuildPart(new Part3DData(pDevice, pAnnotation, "Shell" + i, pTransform, pGraphicsData, mCyrariaData.Context)));
                    }
                }

            return pPartList;
            }

        /// <summary>
        /// Same walk as the overload above, but each Part3DData is built from one node shader
        /// instead of graphics data and the cyraria context.
        /// </summary>
        internal List<APart3D> BuildParts(Device pDevice, Annotation3D pAnnotation, Matrix pTransform, Shader3D pNodeShader)
            {
            List<APart3D> pPartList = new List<APart3D>();

            for (int i = 0; i < ShellEntityCount; i++)
                {
                PRCCompressedShell pCompressedShell = CompressedShellEntities[i];
                if (pCompressedShell != null)
                    {
                    pPartList.Add(pCompressedShell.BuildPart(new Part3DData(pDevice, pAnnotation, "Shell" + i, pTransform, pNodeShader)));
                    }
                }

            return pPartList;
            }

        /// <summary>
        /// Passes the same pPartData to every shell, so all the parts share its name, transform and
        /// shader source.
        /// </summary>
        internal List<APart3D> BuildParts(Part3DData pPartData)
            {
            List<APart3D> pPartList = new List<APart3D>();

            for (int i = 0; i < ShellEntityCount; i++)
                {
                PRCCompressedShell pCompressedShell = CompressedShellEntities[i];
                if (pCompressedShell != null)
                    {
                    pPartList.Add(pCompressedShell.BuildPart(pPartData));
                    }
                }

            return pPartList;
            }

        /// <summary>
        /// Unlike BuildParts, this merges every shell into the one MeshInformation given, so points
        /// within its tolerance are shared across shells and can end up in a single mesh.
        /// </summary>
        internal void AddToMesh(MeshInformation pCombinedMeshData, Part3DData pPartData)
            {
            for (int i = 0; i < ShellEntityCount; i++)
                {
                PRCCompressedShell pCompressedShell = CompressedShellEntities[i];
                if (pCompressedShell != null)
                    {
                    pCompressedShell.AddToMesh(pCombinedMeshData, pPartData);
                    }
                }
            }

        private PRCTopoCyrariaDataCompress mCyrariaData;

        private uint mShellEntityCount;
        private PRCCompressedShell[] mCompressedShellEntities;
        private uint mTotalFaceCount;
        }

    /// <summary>
    /// Holds the faces of one shell in stream order, each paired with the iso flag read for its
    /// slot.
    /// </summary>
    public class PRCCompressedShell
        {
        public uint FaceCount
            {
            get
                {
                return mFaceCount;
                }
            private set
                {
                mFaceCount = value;
                }
            }

        public APRCCompressedFace[] Faces
            {
            get
                {
                return mFaces;
                }
            private set
                {
                mFaces = value;
                }
            }

        public bool[] FaceIsIsoFace
            {
            get
                {
                return mFaceIsIsoFace;
                }
            private set
                {
                mFaceIsIsoFace = value;
                }
            }

        public PRCTopoCyrariaDataCompress CyrariaData
            {
            get
                {
                return mCyrariaData;
                }
            private set
                {
                mCyrariaData = value;
                }
            }

        /// <summary>
        /// FaceCount starts at 1 because Read reads a count only when the HasOnlyOneFace flag is
        /// false.
        /// </summary>
        public PRCCompressedShell()
            {
            FaceCount = 1;
            }

        public PRCCompressedShell(PRCTopoCyrariaDataCompress pCyrariaData)
            {
            FaceCount = 1;
            CyrariaData = pCyrariaData;
            }

        internal static PRCCompressedShell Read(PRCReader pReader, PRCTopoCyrariaDataCompress pCyrariaData)
            {
            pReader.Indent("CompressedShell");
            PRCCompressedShell pShell = new PRCCompressedShell();
            pShell.CyrariaData = pCyrariaData;
            if (!pReader.ReadBoolean("HasOnlyOneFace"))
                {
                pShell.FaceCount = pReader.ReadNumberOfBitsThenUnsignedInteger("FaceCount");
                // A count above 100000 is treated as a misread: FaceCount becomes 0 and Faces
                // stays null, so the build loops add nothing for this shell.
                if (pShell.FaceCount > 100000)
                    {
                    Console.WriteLine("compressedshell.facecount > 100000");
                    pShell.FaceCount = 0;
                    return pShell;
                    }
                }

            // Saved before the face data so that a failed face read can move the reader back to
            // just past this point.
            uint pRollbackPosition = pReader.GetPosition();

            pShell.Faces = new APRCCompressedFace[pShell.FaceCount];
            // Faces are first sorted into two lists by their own IsIsoFace value. Only after all
            // faces are read does the stream give one flag per face, which says which list the
            // next face in slot order is taken from.
            List<APRCCompressedFace> pFaceRawData = new List<APRCCompressedFace>((int)pShell.FaceCount);
            List<APRCCompressedFace> pIsoFaceRawData = new List<APRCCompressedFace>((int)pShell.FaceCount);
            for (int i = 0; i < pShell.FaceCount; i++)
                {
                try
                    {
                    pReader.WriteString("face " + i);
                    APRCCompressedFace pFace = APRCCompressedFace.Read(pReader, pShell);

                    if (pFace != null)
                        {
                        if (pFace.IsIsoFace)
                            {
                            pIsoFaceRawData.Add(pFace);
                            }
                        else
                            {
                            pFaceRawData.Add(pFace);
                            }
                        }
                    }
                catch (Exception error)
                    {
                    // On any face error the whole shell is reported as empty: FaceCount becomes 0,
                    // the faces read so far are dropped, and the reader is set one unit past the
                    // saved position.
                    pReader.WriteString(error.Message);
                    pShell.FaceCount = 0;
                    pReader.SetPosition(pRollbackPosition + 1);
                    pReader.Dedent("CompressedShell");

                    return pShell;
                    }
                }

            // Each counter walks its own list in order; for example, flags false, true, false take
            // pFaceRawData[0], then pIsoFaceRawData[0], then pFaceRawData[1].
            int pSimpleRawPointer = 0;
            int pIsoRawPointer = 0;

            pShell.FaceIsIsoFace = new bool[pShell.FaceCount];
            for (int i = 0; i < pShell.FaceCount; i++)
                {
                pShell.FaceIsIsoFace[i] = pReader.ReadBoolean("FaceIsIsoFace[" + i + "]");
                if (pShell.FaceIsIsoFace[i])
                    {
                    pShell.Faces[i] = pIsoFaceRawData[pSimpleRawPointer++];
                    }
                else
                    {
                    pShell.Faces[i] = pFaceRawData[pIsoRawPointer++];
                    }
                }

            pReader.Dedent("CompressedShell");
            return pShell;
            }

        /// <summary>
        /// Builds one standalone mesh part from this shell using a fresh MeshInformation whose
        /// point merging uses the context tolerance. It returns null when the faces add no
        /// triangles, because BuildMesh then returns null.
        /// </summary>
        internal APart3D BuildPart(Part3DData pPartData)
            {
            MeshInformation pCombinedMeshData = new MeshInformation(CyrariaData.Context.Tolerance);

            for (int i = 0; i < FaceCount; i++)
                {
                // AddShader returns the existing index for a shader already added, so if GetShader
                // gives the same shader for every face, all triangles share attribute 0; each
                // face's triangles are tagged with this index.
                int pMeshIndex = pCombinedMeshData.AddShader(pPartData.GetShader());
                Faces[i].AddToMesh(pCombinedMeshData, pMeshIndex);
                }

            Mesh pAsMesh = pCombinedMeshData.BuildMesh(pPartData.ParentDevice);

            if (pAsMesh == null)
                {
                return null;
                }
            else
                {
                List<Shader3D> pShaderList = pCombinedMeshData.ShaderList;

                // The shader list is in attribute-index order, because AddShader gives each new
                // shader its position in that list; this is how the mesh's attribute values map to
                // shaders.
                return new Part3DMesh(pPartData.ParentAnnotation, pPartData.Name, pAsMesh, pPartData.ParentTransform, ModelVisible.Front, pShaderList);
                }
            }

        /// <summary>
        /// Adds this shell's faces into a shared MeshInformation without building a mesh; building
        /// is left to whoever owns pCombinedMeshData.
        /// </summary>
        internal void AddToMesh(MeshInformation pCombinedMeshData, Part3DData pPartData)
            {
            for (int i = 0; i < FaceCount; i++)
                {
                int pMeshIndex = pCombinedMeshData.AddShader(pPartData.GetShader());
                Faces[i].AddToMesh(pCombinedMeshData, pMeshIndex);
                }
            }

        private uint mFaceCount;
        private APRCCompressedFace[] mFaces;
        private bool[] mFaceIsIsoFace;
        private PRCTopoCyrariaDataCompress mCyrariaData;
        }

    /// <summary>
    /// Top of the compressed topology tree: a list of connexes read in sequence, with their face
    /// counts summed.
    /// </summary>
    public class PRCMultipleCompressedConnex
        {
        public uint ConnexEntityCount
            {
            get
                {
                return mConnexEntityCount;
                }
            private set
                {
                mConnexEntityCount = value;
                }
            }

        public PRCCompressedConnex[] CompressedConnexEntities
            {
            get
                {
                return mCompressedConnexEntities;
                }
            private set
                {
                mCompressedConnexEntities = value;
                }
            }

        public uint TotalFaceCount
            {
            get
                {
                return mTotalFaceCount;
                }
            private set
                {
                mTotalFaceCount = value;
                }
            }

        public PRCMultipleCompressedConnex()
            {
            ConnexEntityCount = 0;
            CompressedConnexEntities = null;
            TotalFaceCount = 0;
            }

        /// <summary>
        /// Reads the connex count and then each connex. A failed connex ends the loop, and
        /// ConnexEntityCount is then reset to the number actually read, so the array has no null
        /// slots.
        /// </summary>
        internal static PRCMultipleCompressedConnex Read(PRCReader pReader, PRCTopoCyrariaDataCompress pCyrariaData)
            {
            pReader.Indent("MultipleCompressedConnex");
            PRCMultipleCompressedConnex pTopo = new PRCMultipleCompressedConnex();

            pReader.GetBitPosition();

            pReader.GetPosition();

            pTopo.ConnexEntityCount = pReader.ReadNumberOfBitsThenUnsignedInteger("ConnexEntityCount");

            List<PRCCompressedConnex> pConnexList = new List<PRCCompressedConnex>();
            for (long i = 0; i < pTopo.ConnexEntityCount; i++)
                {
                try
                    {
                    PRCCompressedConnex pCompressedConnex = PRCCompressedConnex.Read(pReader, pCyrariaData);

                    pConnexList.Add(pCompressedConnex);
                    pTopo.TotalFaceCount += pCompressedConnex.TotalFaceCount;
                    }
                catch (Exception error)
                    {
                    Console.WriteLine("compressedMultipleConnex: " + error.Message);
                    break;
                    }
                }

            // For example, a stored count of 4 with an error on the third connex leaves
            // ConnexEntityCount at 2 and TotalFaceCount summed over those 2.
            pTopo.ConnexEntityCount = (uint)pConnexList.Count;
            pTopo.CompressedConnexEntities = pConnexList.ToArray();

            pReader.WriteString("TotalFaceCount: " + pTopo.TotalFaceCount);

            pReader.Dedent("MultipleCompressedConnex");
            return pTopo;
            }

        /// <summary>
        /// Concatenates the per-shell parts of every connex in order; part names restart at Shell0
        /// for each connex, so names can repeat across connexes.
        /// </summary>
        internal List<APart3D> BuildParts(Device pDevice, Annotation3D pAnnotation, Matrix pTransform, PRCGraphicsInformation pGraphicsData, PRCFileStructure pFileStructureRef)
            {
            List<APart3D> pPartList = new List<APart3D>();

            for (int i = 0; i < ConnexEntityCount; i++)
                {
                PRCCompressedConnex pConnex = CompressedConnexEntities[i];
                if (pConnex != null)
                    {
                    pPartList.AddRange(pConnex.BuildParts(pDevice, pAnnotation, pTransform, pGraphicsData, pFileStructureRef));
                    }
                }

            return pPartList;
            }

        internal List<APart3D> BuildParts(Device pDevice, Annotation3D pAnnotation, Matrix pTransform, Shader3D pNodeShader)
            {
            List<APart3D> pPartList = new List<APart3D>();

            for (int i = 0; i < ConnexEntityCount; i++)
                {
                PRCCompressedConnex pConnex = CompressedConnexEntities[i];
                if (pConnex != null)
                    {
                    pPartList.AddRange(pConnex.BuildParts(pDevice, pAnnotation, pTransform, pNodeShader));
                    }
                }

            return pPartList;
            }

        internal List<APart3D> BuildParts(Part3DData pPartData)
            {
            List<APart3D> pPartList = new List<APart3D>();

            for (int i = 0; i < ConnexEntityCount; i++)
                {
                PRCCompressedConnex pConnex = CompressedConnexEntities[i];
                if (pConnex != null)
                    {
                    pPartList.AddRange(pConnex.BuildParts(pPartData));
                    }
                }

            return pPartList;
            }

        /// <summary>
        /// Feeds every shell of every connex into one MeshInformation, in connex order and then
        /// shell order.
        /// </summary>
        internal void AddToMesh(MeshInformation pCombinedMeshData, Part3DData pPartData)
            {
            for (int i = 0; i < ConnexEntityCount; i++)
                {
                PRCCompressedConnex pConnex = CompressedConnexEntities[i];
                if (pConnex != null)
                    {
                    pConnex.AddToMesh(pCombinedMeshData, pPartData);
                    }
                }
            }

        private uint mConnexEntityCount;
        private PRCCompressedConnex[] mCompressedConnexEntities;
        private uint mTotalFaceCount;
        }
    }
