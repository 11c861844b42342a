/*
 * Reads a compressed connex: a shell count in bit-width-prefixed form, followed by that many
 * compressed shells, whose face counts are summed into TotalFaceCount. A count above 2000 throws
 * an exception after closing the log indent. A shell that fails to read stops the loop instead of
 * propagating. The remaining array slots are then left null, and TotalFaceCount covers only the
 * shells read before the failure.
 */
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using System;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
    public class PRCCompressedConnex
    {

        #region Properties

        public uint ShellEntityCount { get; private set; }
        public PRCCompressedShell[] CompressedShellEntities { get; private set; }
        public uint TotalFaceCount { get; private set; }

        #endregion

        private PRCTopoCyrariaDataCompress m_oCyrariaData;

        public PRCCompressedConnex()
        {
            ShellEntityCount = 0;
            CompressedShellEntities = null;
            TotalFaceCount = 0;
        }

        internal static PRCCompressedConnex Read(PRCReader prcReader, PRCTopoCyrariaDataCompress pCyrariaData)
        {
            prcReader.Indent("CompressedConnex");
            PRCCompressedConnex currentType = new PRCCompressedConnex();
            currentType.m_oCyrariaData = pCyrariaData;

            currentType.ShellEntityCount = prcReader.ReadNumberOfBitsThenUnsignedInteger("ShellEntityCount");

            if (currentType.ShellEntityCount > 2000)
            {
                prcReader.Dedent("ERRORcompressedconnex: shell count probably too big");
                throw new Exception("shell count too big probably");
            }

            // The array is sized from the count before any shell is read, so its length can exceed
            // the number of shells actually filled in.
            currentType.CompressedShellEntities = new PRCCompressedShell[currentType.ShellEntityCount];

            for (int i = 0; i < currentType.ShellEntityCount; i++)
            {
                try 
                {
                    PRCCompressedShell oTemp = PRCCompressedShell.Read(prcReader, pCyrariaData);
                    currentType.CompressedShellEntities[i] = oTemp;
                    // A shell that gave up on its faces reports FaceCount 0, so it adds nothing
                    // here.
                    currentType.TotalFaceCount += oTemp.FaceCount;
                }
                catch (Exception)
                {
                    break;
                }
            }
            prcReader.WriteString("TotalFaceCount: " + currentType.TotalFaceCount);
            prcReader.Dedent("CompressedConnex");
            return currentType;
        }
    }
}
