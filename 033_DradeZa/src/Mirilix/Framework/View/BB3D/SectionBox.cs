/*
 * Models an axis-aligned cut-away box made of six section planes held in a CrossSectionManager,
 * and draws it as a translucent mesh with an optional wireframe. SetupPlanes creates the six
 * planes just outside the part's bounding box, or BuildFromList adopts six existing planes by
 * matching their normals; either way the six *Index values record which list entry is which side.
 * BuildParts reads those planes' centers, clamps them to a maximum distance, re-centers the planes
 * on the box faces and caches the geometry in the manager under the name SECTIONBOX. Draw, the hit
 * test and the extent query reuse that cached part while the manager holds it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Mirilix.NORTEVEX;
using Mirilix.Framework.View.BB3D.Renderers;
using DradeZa;
using DradeZa.PDFGraphics3D;

namespace Mirilix.Framework.View.BB3D
{
  public class SectionBox
  {
    /// <summary>
    /// Owner of the plane list; every CrossSection* property and BuildParts index into its
    /// SectionPlaneList, so the *Index values only make sense for this manager's list.
    /// </summary>
    private CrossSectionManager _CSManager;
    /// <summary>
    /// Offsets read back from each new plane in SetupPlanes; UpdateParts sends all six to
    /// Redline.Core.
    /// </summary>
    private double _PZOffset;
    private double _NZOffset;
    private double _PXOffset;
    private double _NXOffset;
    private double _PYOffset;
    private double _NYOffset;
    /// <summary>
    /// When true, BuildParts attaches Box-mode transformers to every plane and Draw may draw their
    /// handles.
    /// </summary>
    private bool _selected;
    /// <summary>
    /// Positions of each side's plane in the manager's SectionPlaneList: 0 to 5 in the order PZ,
    /// NZ, PX, NX, PY, NY after SetupPlanes, matched by normal in BuildFromList, and left at 0 by
    /// the manager-only constructor.
    /// </summary>
    private int _PXIndex;
    private int _NXIndex;
    private int _PYIndex;
    private int _NYIndex;
    private int _PZIndex;
    private int _NZIndex;

    public int PXIndex
    {
      get => _PXIndex;
      private set => _PXIndex = value;
    }

    public int NXIndex
    {
      get => _NXIndex;
      private set => _NXIndex = value;
    }

    public int PYIndex
    {
      get => _PYIndex;
      private set => _PYIndex = value;
    }

    public int NYIndex
    {
      get => _NYIndex;
      private set => _NYIndex = value;
    }

    public int PZIndex
    {
      get => _PZIndex;
      private set => _PZIndex = value;
    }

    public int NZIndex
    {
      get => _NZIndex;
      private set => _NZIndex = value;
    }

    /// <summary>
    /// Read from the manager's list on every access, so the List indexer throws if the list has
    /// fewer entries than the stored index.
    /// </summary>
    public SectionPlane CrossSectionPX => _CSManager.SectionPlaneList[PXIndex];

    public SectionPlane CrossSectionNX => _CSManager.SectionPlaneList[NXIndex];

    public SectionPlane CrossSectionPY => _CSManager.SectionPlaneList[PYIndex];

    public SectionPlane CrossSectionNY => _CSManager.SectionPlaneList[NYIndex];

    public SectionPlane CrossSectionPZ => _CSManager.SectionPlaneList[PZIndex];

    public SectionPlane CrossSectionNZ => _CSManager.SectionPlaneList[NZIndex];

    public bool Selected
    {
      get => _selected;
      set => _selected = value;
    }

    /// <summary>
    /// Used by Clone, which fills the fields through an object initializer.
    /// </summary>
    private SectionBox()
    {
    }

    public SectionBox(CrossSectionManager pManager)
    {
      _selected = false;
      _CSManager = pManager;
    }

    /// <summary>
    /// Replaces the manager's planes with six new ones around pPartGroup and builds the box
    /// geometry at once with the manager's current 3D renderer.
    /// </summary>
    public SectionBox(APart3D pPartGroup, CrossSectionManager pManager)
    {
      _selected = false;
      _CSManager = pManager;
      SetupPlanes(pPartGroup, pManager);
      BuildParts(pManager.RenderState.Renderer3D, pPartGroup);
    }

    /// <summary>
    /// Copies indices, offsets and the selection flag but binds to another manager, so that
    /// manager's list must have the same plane layout; no geometry or transformers are copied.
    /// </summary>
    internal SectionBox Clone(CrossSectionManager pSelectedCrossSectionManager)
    {
      return new SectionBox
      {
        _selected = _selected,
        _CSManager = pSelectedCrossSectionManager,
        PZIndex = PZIndex,
        NZIndex = NZIndex,
        PXIndex = PXIndex,
        NXIndex = NXIndex,
        PYIndex = PYIndex,
        NYIndex = NYIndex,
        _NXOffset = _NXOffset,
        _NYOffset = _NYOffset,
        _NZOffset = _NZOffset,
        _PXOffset = _PXOffset,
        _PYOffset = _PYOffset,
        _PZOffset = _PZOffset
      };
    }

    //build a section box from the manager's existing list of planes
    public static SectionBox BuildFromList(CrossSectionManager pManager)
    {
      // Only a list of exactly six planes can form a box; anything else yields null without
      // touching the manager.
      if (pManager.SectionPlaneList == null || pManager.SectionPlaneList.Count != 6)
      {
        return null;
      }

      // Working copy: matched entries are set to null so one plane cannot be claimed for two
      // sides, while the manager's own list keeps its order.
      List<SectionPlane> arrangedPlanes = new List<SectionPlane>(pManager.SectionPlaneList);
      SectionBox retVal = new SectionBox(pManager);
      //identify each plane in the list by searching for their normal vectors
      for (int i = 0; i < 6; i++)
      {
        SectionPlane potentialPlane = arrangedPlanes[i];
        // A normal within 0.00001 of -Z matches, e.g. Z = -0.999995 is taken but -0.9999 is not;
        // only the first match is used.
        if (potentialPlane != null && potentialPlane.Plane.Normal.Z < 1 * -0.99999f)
        {
          // The plane whose normal points along -Z is recorded as the PZ side and the next loop
          // records +Z as NZ; X and Y follow the same pattern.
          retVal.PZIndex = i;
          arrangedPlanes[i] = null;
          break;
        }
      }
      for (int i = 0; i < 6; i++)
      {
        SectionPlane potentialPlane = arrangedPlanes[i];
        if (potentialPlane != null && potentialPlane.Plane.Normal.Z > 1 * 0.99999f)
        {
          retVal.NZIndex = i;
          arrangedPlanes[i] = null;
          break;
        }
      }
      for (int i = 0; i < 6; i++)
      {
        SectionPlane potentialPlane = arrangedPlanes[i];
        if (potentialPlane != null && potentialPlane.Plane.Normal.X < 1 * -0.99999f)
        {
          retVal.PXIndex = i;
          arrangedPlanes[i] = null;
          break;
        }
      }
      for (int i = 0; i < 6; i++)
      {
        SectionPlane potentialPlane = arrangedPlanes[i];
        if (potentialPlane != null && potentialPlane.Plane.Normal.X > 1 * 0.99999f)
        {
          retVal.NXIndex = i;
          arrangedPlanes[i] = null;
          break;
        }
      }
      for (int i = 0; i < 6; i++)
      {
        SectionPlane potentialPlane = arrangedPlanes[i];
        if (potentialPlane != null && potentialPlane.Plane.Normal.Y < 1 * -0.99999f)
        {
          retVal.PYIndex = i;
          arrangedPlanes[i] = null;
          break;
        }
      }
      for (int i = 0; i < 6; i++)
      {
        SectionPlane potentialPlane = arrangedPlanes[i];
        if (potentialPlane != null && potentialPlane.Plane.Normal.Y > 1 * 0.99999f)
        {
          retVal.NYIndex = i;
          arrangedPlanes[i] = null;
          break;
        }
      }

      //finally, if any plane could not be identified, return null;
      for (int i = 0; i < 6; i++)
      {
        // For example, with one tilted plane no loop claims it, its entry is still non-null here,
        // and the whole list is rejected along with any indices already set on retVal.
        SectionPlane checkPlane = arrangedPlanes[i];
        if (checkPlane != null)
        {
          return null;
        }
      }

      //otherwise, tag each plane in the manager with its side
      pManager.SectionPlaneList[retVal.PZIndex].SetIdentifier(SectionPlane.CrossSectionValueID.PositiveZ);
      pManager.SectionPlaneList[retVal.NZIndex].SetIdentifier(SectionPlane.CrossSectionValueID.NegativeZ);
      pManager.SectionPlaneList[retVal.PXIndex].SetIdentifier(SectionPlane.CrossSectionValueID.PositiveX);
      pManager.SectionPlaneList[retVal.NXIndex].SetIdentifier(SectionPlane.CrossSectionValueID.NegativeX);
      pManager.SectionPlaneList[retVal.PYIndex].SetIdentifier(SectionPlane.CrossSectionValueID.PositiveY);
      pManager.SectionPlaneList[retVal.NYIndex].SetIdentifier(SectionPlane.CrossSectionValueID.NegativeY);

      //and return the populated section box.
      return retVal;
    }

    /// <summary>
    /// Creates the six section planes around the bounding box of the part specified and stores their current offsets.
    /// 
    /// pManager is the Cross Section Manager that handles the collection of Planes.
    /// </summary>
    public void SetupPlanes(APart3D pPartGroup, CrossSectionManager pManager)
    {
      APart3D parts = pPartGroup;
      // Recomputed first because Center and WorldBB are read from it below.
      parts.ComputeBoundingBox();
      List<SectionPlane> planes = _CSManager.SectionPlaneList;
      // A missing plane list leaves the existing planes and offsets untouched.
      if (planes == null || parts == null)
      {
        return;
      }
      // The manager's graphics are released before the old planes are dropped from the list.
      _CSManager.ReleaseGraphics();
      planes.Clear();
      // The list order 0 PZ, 1 NZ, 2 PX, 3 NX, 4 PY, 5 NY is the default layout; BuildParts finds
      // the planes through the *Index properties.
      PZIndex = 0;
      // create the section planes around the 3d object
      SectionPlane csI = new SectionPlane(pManager, parts, PZIndex);
      // Each plane sits 10% beyond its bounding-box face on its axis; e.g. center Z 5 and maximum
      // Z 15 put this plane at Z 5 + (15 - 5) * 1.1 = 16.
      csI.Init(pPartGroup, SectionPlane.PlaneAlignment.ZPlane,
               parts.Center + new BBVector3(0, 0, (parts.WorldBB.Maximum.Z - parts.Center.Z) * 1.1f));
      csI.SetIdentifier(SectionPlane.CrossSectionValueID.PositiveZ);
      planes.Add(csI);
      // Read right after creation, so the stored offsets describe this freshly built layout until
      // SetupPlanes runs again.
      _PZOffset = csI.GetCurrentOffset(parts);

      NZIndex = 1;
      csI = new SectionPlane(pManager, parts, NZIndex);
      csI.Init(pPartGroup, SectionPlane.PlaneAlignment.ZPlaneFlipped,
               parts.Center + new BBVector3(0, 0, (parts.WorldBB.Minimum.Z - parts.Center.Z) * 1.1f));
      csI.SetIdentifier(SectionPlane.CrossSectionValueID.NegativeZ);
      planes.Add(csI);
      _NZOffset = csI.GetCurrentOffset(parts);

      PXIndex = 2;
      csI = new SectionPlane(pManager, parts, PXIndex);
      csI.Init(pPartGroup, SectionPlane.PlaneAlignment.XPlane,
               parts.Center + new BBVector3((parts.WorldBB.Maximum.X - parts.Center.X) * 1.1f, 0, 0));
      csI.SetIdentifier(SectionPlane.CrossSectionValueID.PositiveX);
      planes.Add(csI);
      _PXOffset = csI.GetCurrentOffset(parts);

      NXIndex = 3;
      csI = new SectionPlane(pManager, parts, NXIndex);
      csI.Init(pPartGroup, SectionPlane.PlaneAlignment.XPlaneFlipped,
               parts.Center + new BBVector3((parts.WorldBB.Minimum.X - parts.Center.X) * 1.1f, 0, 0));
      csI.SetIdentifier(SectionPlane.CrossSectionValueID.NegativeX);
      planes.Add(csI);
      _NXOffset = csI.GetCurrentOffset(parts);

      PYIndex = 4;
      csI = new SectionPlane(pManager, parts, PYIndex);
      csI.Init(pPartGroup, SectionPlane.PlaneAlignment.YPlane,
               parts.Center + new BBVector3(0, (parts.WorldBB.Maximum.Y - parts.Center.Y) * 1.1f, 0));
      csI.SetIdentifier(SectionPlane.CrossSectionValueID.PositiveY);
      planes.Add(csI);
      _PYOffset = csI.GetCurrentOffset(parts);

      NYIndex = 5;
      csI = new SectionPlane(pManager, parts, NYIndex);
      csI.Init(pPartGroup, SectionPlane.PlaneAlignment.YPlaneFlipped,
               parts.Center + new BBVector3(0, (parts.WorldBB.Minimum.Y - parts.Center.Y) * 1.1f, 0f));
      csI.SetIdentifier(SectionPlane.CrossSectionValueID.NegativeY);
      planes.Add(csI);
      _NYOffset = csI.GetCurrentOffset(parts);
    }

    /// <summary>
    /// Returns the cached SECTIONBOX group, building it first if the manager has none; returns null
    /// when pParts is null.
    /// </summary>
    public APart3D BuildParts(A3DRenderer pSelectedRenderer, APart3D pParts)
    {
      if (pParts == null)
      {
        return null;
      }
      BBVector3 center = pParts.Center;

      List<SectionPlane> planes = _CSManager.SectionPlaneList;
      APart3D sectionBox = _CSManager.GetAnnotationPartByName("SECTIONBOX");
      // Geometry is built only when the manager holds no SECTIONBOX part, so plane positions are
      // read only then and not on later calls that find it cached.
      if (sectionBox == null && planes != null)
      {
        // Each offset keeps only its plane's displacement from the part center along that side's
        // own axis, so the box stays axis-aligned even if a plane center lies off that axis.
        BBVector3 leftOff = new BBVector3((planes[PXIndex].Center - center).X, 0, 0);
        BBVector3 rightOff = new BBVector3((planes[NXIndex].Center - center).X, 0, 0);
        BBVector3 topOff = new BBVector3(0, (planes[PYIndex].Center - center).Y, 0);
        BBVector3 bottomOff = new BBVector3(0, (planes[NYIndex].Center - center).Y, 0);
        BBVector3 frontOff = new BBVector3(0, 0, (planes[PZIndex].Center - center).Z);
        BBVector3 backOff = new BBVector3(0, 0, (planes[NZIndex].Center - center).Z);
        // One limit, taken from the first plane in the list, caps every side.
        double maxDistance = planes[0].GetMaxDistance(pParts);
        double maxLengthSq = maxDistance * maxDistance;

        // Over-long offsets are scaled back to maxDistance in the same direction; e.g. with
        // maxDistance 50 an X offset of -80 becomes -50. Comparing squared lengths avoids a square
        // root per test.
        if (leftOff.LengthSquared() > maxLengthSq)
        {
          leftOff = BBVector3.Normalize(leftOff) * maxDistance;
        }
        if (topOff.LengthSquared() > maxLengthSq)
        {
          topOff = BBVector3.Normalize(topOff) * maxDistance;
        }
        if (frontOff.LengthSquared() > maxLengthSq)
        {
          frontOff = BBVector3.Normalize(frontOff) * maxDistance;
        }
        if (rightOff.LengthSquared() > maxLengthSq)
        {
          rightOff = BBVector3.Normalize(rightOff) * maxDistance;
        }
        if (bottomOff.LengthSquared() > maxLengthSq)
        {
          bottomOff = BBVector3.Normalize(bottomOff) * maxDistance;
        }
        if (backOff.LengthSquared() > maxLengthSq)
        {
          backOff = BBVector3.Normalize(backOff) * maxDistance;
        }

        // Corner index bits pick the sides: bit 2 chooses NX over PX, bit 1 NY over PY, bit 0 NZ
        // over PZ; the triangle table and the line pairs below depend on this order.
        List<BBVector3> corners = new List<BBVector3>(8);
        corners.Add(center + leftOff + topOff + frontOff);
        corners.Add(center + leftOff + topOff + backOff);
        corners.Add(center + leftOff + bottomOff + frontOff);
        corners.Add(center + leftOff + bottomOff + backOff);
        corners.Add(center + rightOff + topOff + frontOff);
        corners.Add(center + rightOff + topOff + backOff);
        corners.Add(center + rightOff + bottomOff + frontOff);
        corners.Add(center + rightOff + bottomOff + backOff);

        // Each plane is re-centered on its face of the clamped box, midway across the other two
        // axes, so the planes and the drawn box agree.
        planes[PZIndex].Init(
          new BBVector3(center.X + (leftOff.X + rightOff.X) / 2, center.Y + (topOff.Y + bottomOff.Y) / 2,
            center.Z + frontOff.Z), pParts, true);
        planes[NZIndex].Init(
          new BBVector3(center.X + (leftOff.X + rightOff.X) / 2, center.Y + (topOff.Y + bottomOff.Y) / 2,
            center.Z + backOff.Z), pParts, true);
        planes[PXIndex].Init(
          new BBVector3(center.X + leftOff.X, center.Y + (topOff.Y + bottomOff.Y) / 2,
            center.Z + (frontOff.Z + backOff.Z) / 2), pParts, true);
        planes[NXIndex].Init(
          new BBVector3(center.X + rightOff.X, center.Y + (topOff.Y + bottomOff.Y) / 2,
            center.Z + (frontOff.Z + backOff.Z) / 2), pParts, true);
        planes[PYIndex].Init(
          new BBVector3(center.X + (leftOff.X + rightOff.X) / 2, center.Y + topOff.Y,
            center.Z + (frontOff.Z + backOff.Z) / 2), pParts, true);
        planes[NYIndex].Init(
          new BBVector3(center.X + (leftOff.X + rightOff.X) / 2, center.Y + bottomOff.Y,
            center.Z + (frontOff.Z + backOff.Z) / 2), pParts, true);

        // Twelve triangles, two per face, indexing the eight corners above.
        int[] trgCorners = new int[]
        {
          0, 2, 1,
          2, 3, 1,
          1, 3, 5,
          3, 7, 5,
          5, 7, 4,
          7, 6, 4,
          4, 6, 0,
          6, 2, 0,
          4, 0, 1,
          4, 1, 5,
          3, 2, 7,
          2, 6, 7,
        };

        // A stack built from the renderers yields them in reverse order; the first one popped
        // builds the mesh, lines and group, and the rest are added through InitRenderer further
        // down. Pop throws if pParts has no renderers.
        Stack<A3DRenderer> rendererStack = new Stack<A3DRenderer>(pParts.Renderers);
        A3DRenderer firstRenderer = rendererStack.Pop();
        A3DMesh mesh = Part3DMesh.CreateMeshAndCalculateNormals(firstRenderer.Factory, corners,
          new List<int>(trgCorners));

        Color color = planes[0].BoxColor();
        // Alpha is 0 for a Transparent box color, otherwise the core opacity percentage scaled to
        // a byte; e.g. opacity 40 gives 40 / 100 * 255 = 102.
        Byte planeColorAlpha = color == Color.Transparent
          ? (byte) 0
          : (byte) (planes[0].GetRedlineCoreOpacity() / 100f * 255f);

        var ct = BBColor4.FromArgb(planeColorAlpha, color);
        var shaders = new List<Shader3D>(1);
        var mat = new Material3D();
        mat.Ambient = ct;
        mat.Diffuse = ct;
        shaders.Add(new Shader3D(mat));

        Part3DMesh partMesh = new Part3DMesh(null, "SectionBoxMesh", mesh, BBMatrix44.Identity,
          ModelVisible.Front, shaders);

        List<APart3D> boxParts = new List<APart3D>(2);
        // Edges are added only when the wireframe color is not Transparent; the mesh is always
        // added after them.
        Color lineColor = planes[0].BoxWireFrameColor();
        if (lineColor != Color.Transparent)
        {
          // 24 vertices form 12 segments taken in pairs: the loop of PX corners 0-1-3-2, the loop
          // of NX corners 4-5-7-6, then four edges joining matching corners.
          PositionColored[] cp = new PositionColored[24];
          cp[0] = new PositionColored(corners[0], lineColor);
          cp[1] = new PositionColored(corners[1], lineColor);
          cp[2] = new PositionColored(corners[1], lineColor);
          cp[3] = new PositionColored(corners[3], lineColor);

          cp[4] = new PositionColored(corners[3], lineColor);
          cp[5] = new PositionColored(corners[2], lineColor);
          cp[6] = new PositionColored(corners[2], lineColor);
          cp[7] = new PositionColored(corners[0], lineColor);

          cp[8] = new PositionColored(corners[4], lineColor);
          cp[9] = new PositionColored(corners[5], lineColor);
          cp[10] = new PositionColored(corners[5], lineColor);
          cp[11] = new PositionColored(corners[7], lineColor);

          cp[12] = new PositionColored(corners[7], lineColor);
          cp[13] = new PositionColored(corners[6], lineColor);
          cp[14] = new PositionColored(corners[6], lineColor);
          cp[15] = new PositionColored(corners[4], lineColor);

          cp[16] = new PositionColored(corners[4], lineColor);
          cp[17] = new PositionColored(corners[0], lineColor);
          cp[18] = new PositionColored(corners[5], lineColor);
          cp[19] = new PositionColored(corners[1], lineColor);

          cp[20] = new PositionColored(corners[7], lineColor);
          cp[21] = new PositionColored(corners[3], lineColor);
          cp[22] = new PositionColored(corners[6], lineColor);
          cp[23] = new PositionColored(corners[2], lineColor);

          Part3DLines lines = new Part3DLines(firstRenderer, null, "SectionBoxLines", cp, BBMatrix44.Identity);
          boxParts.Add(lines);
        }
        boxParts.Add(partMesh);
        sectionBox = new Part3DGroup(firstRenderer, null, "SectionBox", boxParts, BBMatrix44.Identity);
        // The group starts selected whenever cross sections are on; Draw requires this before
        // drawing plane handles.
        if (_CSManager.CrossSectionsOn())
        {
          sectionBox.Selected = true;
        }
        while (rendererStack.Count > 0)
        {
          sectionBox.InitRenderer(rendererStack.Pop());
        }
        // Stored in the manager so later calls reuse it instead of rebuilding.
        _CSManager.SetAnnotationPartByName("SECTIONBOX", sectionBox);
      }

      // Runs on every call, including when the cached box is reused, so while selected the
      // transformers are created again each time.
      if (_selected)
      {
        foreach (SectionPlane plane in planes)
        {
          plane.CreateTransformer(pSelectedRenderer, pParts, CrossSectionTransformer.Mode.Box);
        }
      }
      return sectionBox;
    }

    public void ReleaseParts()
    {
      _CSManager.ReleaseAnnotationParts();
    }

    /// <summary>
    /// Draws each plane's section, then the box geometry with UCS lighting and SetEnabled(pParts,
    /// false) in effect, and restores lighting and enabled state afterwards.
    /// </summary>
    public void Draw(APart3D pParts, RenderState3D pRenderState)
    {
      foreach (SectionPlane csi in _CSManager.SectionPlaneList)
      {
        // The plane being drawn is disabled while Activate runs and it draws, then switched back
        // on before the next plane.
        csi.Enabled = false;
        _CSManager.Activate(pRenderState.Device3D);
        csi.Draw(pParts, pRenderState);
        csi.Enabled = true;
      }

      // Usually returns the cached group; it also re-creates transformers when the box is
      // selected.
      APart3D sectionBoxParts = BuildParts(pRenderState.Renderer3D, pParts);
      if (sectionBoxParts != null)
      {
        _CSManager.SetEnabled(pParts, false);
        pRenderState.Device3D.Lighting.UCSLightingOn();
        sectionBoxParts.Draw(0, pRenderState);
        // Handles appear only when this box is selected and the built group is selected too.
        if (_selected && sectionBoxParts.Selected)
        {
          foreach (SectionPlane plane in _CSManager.SectionPlaneList)
          {
            plane.DrawHandles(pRenderState);
          }
        }
        pRenderState.Device3D.Lighting.LightingReset();
        _CSManager.SetEnabled(pParts, true);
      }
    }

    /// <summary>
    /// Returns the whole SECTIONBOX group, not the sub-part hit, when the ray hits any part of it;
    /// pDist stays double.MaxValue when no box is cached and otherwise holds what FindClosestPart
    /// reports.
    /// </summary>
    internal APart3D HitTestForSectionPlaneHandle(View3DSelectRay pSelectRay, out double pDist)
    {
      pDist = double.MaxValue;
      APart3D cubePart = _CSManager.GetAnnotationPartByName("SECTIONBOX");
      if (cubePart == null)
      {
        return null;
      }

      APart3D hitObject = cubePart.FindClosestPart(pSelectRay, false, out pDist);
      if (hitObject == null)
      {
        return null;
      }

      return cubePart;
    }

    /// <summary>
    /// Deselects the box, clears the manager's annotation parts and releases every plane's
    /// transformer.
    /// </summary>
    internal void ClearParts()
    {
      _selected = false;
      _CSManager.ClearAnnotationParts();
      foreach (SectionPlane cst in _CSManager.SectionPlaneList)
      {
        cst.ReleaseTransformer();
      }
    }

    /// <summary>
    /// Falls back to 1.0 when pParts is null or the manager has no plane for that order number;
    /// otherwise narrows the plane's current offset to float.
    /// </summary>
    private float GetOffsetForPart(int pIndex, APart3D pParts)
    {
      if (pParts == null)
      {
        return 1.0f;
      }

      SectionPlane plane = _CSManager.GetSectionPlaneByOrder(pIndex);
      if (plane != null)
      {
        return (float) plane.GetCurrentOffset(pParts);
      }
      return 1.0f;
    }

    /// <summary>
    /// Each of the six wrappers here passes a fixed order number to GetOffsetForPart.
    /// </summary>
    internal float GetNYOffsetForPart(APart3D pParts)
    {
      return GetOffsetForPart(2, pParts);
    }

    internal float GetNZOffsetForPart(APart3D pParts)
    {
      return GetOffsetForPart(3, pParts);
    }

    internal float GetPXOffsetForPart(APart3D pParts)
    {
      return GetOffsetForPart(4, pParts);
    }

    internal float GetPYOffsetForPart(APart3D pParts)
    {
      return GetOffsetForPart(5, pParts);
    }

    internal float GetPZOffsetForPart(APart3D pParts)
    {
      return GetOffsetForPart(0, pParts);
    }

    internal float GetNXOffsetForPart(APart3D pParts)
    {
      return GetOffsetForPart(1, pParts);
    }

    /// <summary>
    /// Reports the larger distance from pRotationCenter to either bounding limit of the cached box
    /// under pViewMatrix, or 100 when no box is cached.
    /// </summary>
    internal void GetMaxDistanceFromCenter(BBMatrix44 pViewMatrix, BBVector3 pRotationCenter, out double pMaxDist)
    {
      pMaxDist = 100.0;
      APart3D cube = _CSManager.GetAnnotationPartByName("SECTIONBOX");
      if (cube != null)
      {
        BBVector3 cubeMin, cubeMax;
        cube.GetBoundingLimits(pViewMatrix, out cubeMin, out cubeMax);
        pMaxDist = Math.Max(BBVector3.Distance(cubeMax, pRotationCenter), BBVector3.Distance(cubeMin, pRotationCenter));
      }
    }

    /// <summary>
    /// Rebuilds the planes around pParts first, because the six offsets sent to Redline.Core by
    /// side are only read during SetupPlanes.
    /// </summary>
    internal void UpdateParts(APart3D pParts)
    {
      SetupPlanes(pParts, _CSManager);
      Redline.Core.SetSectionPlaneOffset(SectionPlane.CrossSectionValueID.PositiveX, (float) _PXOffset);
      Redline.Core.SetSectionPlaneOffset(SectionPlane.CrossSectionValueID.PositiveY, (float) _PYOffset);
      Redline.Core.SetSectionPlaneOffset(SectionPlane.CrossSectionValueID.PositiveZ, (float) _PZOffset);
      Redline.Core.SetSectionPlaneOffset(SectionPlane.CrossSectionValueID.NegativeX, (float) _NXOffset);
      Redline.Core.SetSectionPlaneOffset(SectionPlane.CrossSectionValueID.NegativeY, (float) _NYOffset);
      Redline.Core.SetSectionPlaneOffset(SectionPlane.CrossSectionValueID.NegativeZ, (float) _NZOffset);
    }
  }

}
