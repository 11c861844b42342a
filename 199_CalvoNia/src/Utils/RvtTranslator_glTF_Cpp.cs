/*
 * Passes export data to a native Bim2glTF object: SetGltfFile hands it the output file name,
 * SaveGeometry sends each mesh's points and colour, and WriteGltfFile asks it to write the file.
 * Strings become null-terminated ASCII byte arrays pinned with fixed so native code receives
 * stable pointers. SetTranslator replaces the instance the constructor created.
 */
using System;
using System.Text;

namespace CalvoNia.Utils
{
    internal class RvtTranslator_glTF_Cpp
    {
        private string gltffilename;
        private Bim2glTFWrapper.Bim2glTF bim2gltf;
        public RvtTranslator_glTF_Cpp()
        {
            bim2gltf = new Bim2glTFWrapper.Bim2glTF();
        }

        public void SetTranslator(ref Bim2glTFWrapper.Bim2glTF bimtogltf)
        {
            bim2gltf = bimtogltf;
        }

        public int SetRvtDocument(ref Autodesk.Revit.DB.Document doc)
        {
            return 1;
        }

        public int SaveLineGeometry(string geomguid, uint size, float[] pts, uint indexsize, int[] lineindex, float r, float g, float b, float a)
        {
            return 1;
        }

        public bool SaveLineGeometry(string repguid, long tuplesize, float[] points_input, long indexsize, int[] faceindexlist, float r, float g, float b, float a)
        {
            return true;
        }

        public bool SavePointGeometry(string repguid, long tuplesize, float[] points_input, float r, float g, float b, float a)
        {
            return true;
        }


        public bool SetGltfFile(String filename, int size)
        {
            this.gltffilename = filename;
            unsafe
            {
                // ASCII encoding turns non-ASCII characters into '?', so each byte is at most 127
                // and ToSByte cannot overflow; "\0" ends the string for native code.
                sbyte[] _sFileName = Array.ConvertAll(System.Text.Encoding.ASCII.GetBytes(gltffilename + "\0"), q => Convert.ToSByte(q));
                fixed (sbyte* filenameptr = _sFileName)
                {
                    bim2gltf.Initialize(filenameptr);

                }
            }


            return true;
        }

        public bool SaveGeometry(string geomguid, long tuplesize, float[] points, long facesize, int[] faces, float r, float g, float b, float a)
        {
            unsafe
            {
                sbyte[] _sRepGuid = Array.ConvertAll(System.Text.Encoding.ASCII.GetBytes(geomguid + "\0"), q => Convert.ToSByte(q));
                fixed (sbyte* repguidptr = _sRepGuid)
                {
                    fixed (float* ptptr = points)
                    {
                        // A call with zero tuples sends nothing. Alpha is inverted, so a = 0.25
                        // arrives as 0.75.
                        if (tuplesize > 0)
                            bim2gltf.SaveGeometry(repguidptr, (uint)tuplesize, ptptr, r, g, b, 1-a);
                    }
                }
            }
            return true;
        }

        public bool WriteGltfFile()
        {
            bim2gltf.WriteglTFFile();
            return true;
        }


        public void ClearData()
        {
        }
    }

}
