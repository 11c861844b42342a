/*
 * Reads a PRC connex, which is a list of shells, and gives each shell a link back to it. Its
 * tolerance comes from cyraria data attached afterwards through SetCyrariaData.
 */
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology {
  public class PRCTopoConnex : APRCTopo {
    public PRCBaseTopology BaseTopology { get; private set; }

    public uint ShellCount { get; private set; }

    public PRCTopoShell[] Shells { get; private set; }

    public PRCTopoCyrariaData CyrariaData { get; private set; }

    /// <summary>
    /// Throws if no cyraria data was set, since the tolerance comes from the cyraria context.
    /// </summary>
    internal double Tolerance {
      get { return CyrariaData.Context.Tolerance; }
    }

    public PRCTopoConnex() : base(151u, false) { }

    public void SetCyrariaData(PRCTopoCyrariaData pCyrariaData) { this.CyrariaData = pCyrariaData; }

    /// <summary>
    /// Returns null when the leading type is not 151. Shells are read as topology pointers, and
    /// each one gets its parent connex set before it is stored. Shells therefore has ShellCount
    /// entries in stream order.
    /// </summary>
    internal static PRCTopoConnex Read(PRCReader prcReader, PRCTopoContext pContext, bool pReadType = true) {
      if (pReadType) {
        var type = prcReader.ReadUnsignedInteger();
        if (type != 151u)
          return null;
      }
      prcReader.Indent("TopoConnex");
      var connex = new PRCTopoConnex();
      connex.BaseTopology = PRCBaseTopology.Read(prcReader);
      connex.ShellCount   = prcReader.ReadUnsignedInteger("ShellCount");
      var shells = new List<PRCTopoShell>();
      for (int i = 0; i < connex.ShellCount; i++) {
        var shell = PRCPtrTopology.Read(prcReader, pContext) as PRCTopoShell;
        shell.SetParentConnex(connex);
        shells.Add(shell);
      }
      connex.Shells       = shells.ToArray();
      prcReader.Dedent("TopoConnex");
      return connex;
    }
  }

}
