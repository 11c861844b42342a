/*
 * Shows and drives a 3D manipulator made of a centre sphere, three translation arrows and three
 * rotation rings, plus invisible hit-test meshes, all kept as scene nodes and placed from one
 * current transform built from either the local or the global rotation plus the centre. A left
 * click in SelectManipulation ray-casts the pointer against the hit-test groups, picks a drag
 * plane and records the start state. Each OnMouseMove intersects the new pointer ray with that
 * plane and turns it into a translation along an axis or an angle about an axis, always measured
 * from the start state. The result passes through the abstract Translate and Rotate hooks before
 * being applied, and OnMouseUp ends the drag. Draw, called per frame, repositions every node and
 * briefly swaps in highlighted parts for the hovered handle, restoring them after drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.Util._3D;
using Mirilix.Windows.View.Input;

namespace Mirilix.Windows.View.BB3D
{
  /// <summary>
  /// Subclasses supply Translate and Rotate, which may change the raw drag result (the protected
  /// SnapRotate and SnapNormal helpers can be used there), and may override the Begin/End hooks and
  /// UpdateVisibleHandles to react to the interaction.
  /// </summary>
  public abstract class APart3DTransformer
  {
    /// <summary>
    /// Scene nodes are built by BuildParts and repositioned by SetTransform; the *HitTest nodes are
    /// used only for ray picking and are never passed to DrawAsOverlay here.
    /// </summary>
    protected SceneNode m_oSphereGroup;
    protected SceneNode m_oXCylinder;
    protected SceneNode m_oXArrow;
    protected SceneNode m_oYCylinder;
    protected SceneNode m_oYArrow;
    protected SceneNode m_oZCylinder;
    protected SceneNode m_oZArrow;
    protected SceneNode m_oTranslationParts;
    protected SceneNode m_oXHitTest;
    protected SceneNode m_oYHitTest;
    protected SceneNode m_oZHitTest;
    protected SceneNode m_oTranslationHitTestParts;
    protected SceneNode m_oXRotation;
    protected SceneNode m_oYRotation;
    protected SceneNode m_oZRotation;
    protected SceneNode m_oRotationParts;
    /// <summary>
    /// Thicker variants of the rings; they sit in m_oRotationParts only during the part of Draw
    /// when their ring is hovered.
    /// </summary>
    protected SceneNode m_oXRotationSelected;
    protected SceneNode m_oYRotationSelected;
    protected SceneNode m_oZRotationSelected;
    protected SceneNode m_oXRotationHitTest;
    protected SceneNode m_oYRotationHitTest;
    protected SceneNode m_oZRotationHitTest;
    protected SceneNode m_oRotationHitTestParts;
    /// <summary>
    /// Helper lines shown while a snap is active; disposed and cleared on each mouse move and on
    /// mouse up, and recreated only by a successful snap.
    /// </summary>
    private SceneNode m_oSnapAxisLines;

    private float m_fRadius;

    /// <summary>
    /// Offsets of each arrow part relative to the manipulator frame, set once in the constructor
    /// and reused by BuildParts, SetTransform and Draw so every placement stays consistent.
    /// </summary>
    protected BBMatrix44 m_oXCylinderTransform;
    protected BBMatrix44 m_oXArrowTransform;
    protected BBMatrix44 m_oYCylinderTransform;
    protected BBMatrix44 m_oYArrowTransform;
    protected BBMatrix44 m_oZCylinderTransform;
    protected BBMatrix44 m_oZArrowTransform;

    private A3DRenderer m_oRenderer;
    protected abstract BBVector3 Translate(BBVector3 pTranslation);

    protected abstract BBMatrix44 Rotate(BBVector3 pRotationAxis, double pAngle);
    private bool m_bCombineLocalXYTranslations;
    /// <summary>
    /// Handle under the pointer without a click; it drives highlighting in Draw and is cleared only
    /// when SelectManipulation finds no handle under the pointer.
    /// </summary>
    private TransformationType m_eHoverTransformationType;
    private TransformationType m_eCurrentTransformationType; //this is the only one cleared in OnMouseUp
    /// <summary>
    /// Colour of the projected-axis snap line, picked in SelectManipulation to contrast with the
    /// background.
    /// </summary>
    private BBColor m_oSnappingColor;
    private BBMatrix44 m_oLocalRotation;
    private BBMatrix44 m_oGlobalRotation;
    /// <summary>
    /// Centre of the manipulator in world space; together with the local or global rotation it
    /// defines m_oCurrentTransform.
    /// </summary>
    private BBVector3 m_oCenter;
    private BBMatrix44 m_oCurrentTransform;

    /// <summary>
    /// Absolute dot product above which a snap occurs; 0.95 is the cosine of roughly 18 degrees.
    /// </summary>
    private static float m_fSnapRotateThreshold = 0.95f;

    public enum TransformationType
    {
      XTranslate,
      YTranslate,
      ZTranslate,
      XRotate,
      YRotate,
      ZRotate,
      None
    }

    public TransformationType CurrentTransformationType
    {
      get { return m_eCurrentTransformationType; }
    }

    /// <summary>
    /// Plane through the centre that contains the dragged translation axis, chosen at click time.
    /// </summary>
    private BBPlane m_oTranslationPlane;
    /// <summary>
    /// Plane through the centre whose normal is the rotation axis at click time; it stays fixed for
    /// the whole drag even as the axes update.
    /// </summary>
    private BBPlane m_oRotationPlane;
    private InteractionStartState m_oInteractionStart;
    protected readonly InputManager _inputManager;

    /// <summary>
    /// Snapshot taken on the left click so every mouse move recomputes from the start instead of
    /// accumulating small steps.
    /// </summary>
    protected class InteractionStartState
    {
      public bool ShiftDown = false;
      public BBVector3 Center = BBVector3.Zero;
      public BBMatrix44 LocalRotation = BBMatrix44.Identity;
      /// <summary>
      /// Unit vector from the centre to the point where the click ray met the rotation plane.
      /// </summary>
      public BBVector3 RotationNormal = BBVector3.UnitZ;
      /// <summary>
      /// Holds the point where the click ray met the translation plane, not a direction; moves
      /// subtract it from the current hit point.
      /// </summary>
      public BBVector3 TranslationVector = BBVector3.Zero;
    }

    public BBMatrix44 CurrentTransform
    {
      get { return m_oCurrentTransform; }
    }

    /// <summary>
    /// Recomputed by CalculateAxes whenever the current transform is rebuilt, so they follow the
    /// local or global orientation.
    /// </summary>
    public BBVector3 XAxis { get; protected set; }

    public BBVector3 YAxis { get; protected set; }

    public BBVector3 ZAxis { get; protected set; }

    public A3DRenderer Renderer
    {
      get { return m_oRenderer; }
    }

    public bool MidInteraction => CurrentTransformationType != TransformationType.None;

    protected BBPlane TranslationPlane => m_oTranslationPlane;

    protected BBPlane RotationPlane => m_oRotationPlane;

    protected InteractionStartState InteractionStart => m_oInteractionStart;

    /// <summary>
    /// When idle, local mode is on unless Shift is held right now; during a drag the Shift state
    /// captured at the click decides, so pressing or releasing Shift mid-drag does not switch
    /// frames.
    /// </summary>
    public bool InLocalMode
    {
      get
      {
        return (m_eCurrentTransformationType == TransformationType.None && !_inputManager.SHIFTDown)
               || (m_eCurrentTransformationType != TransformationType.None && !InteractionStart.ShiftDown);
      }
    }

    public bool InRotation
    {
      get
      {
        return m_eCurrentTransformationType == TransformationType.XRotate
               || m_eCurrentTransformationType == TransformationType.YRotate
               || m_eCurrentTransformationType == TransformationType.ZRotate;
      }
    }

    /// <summary>
    /// _inputManager must be assigned before BuildParts runs, because BuildParts calls
    /// UpdateCurrentTransform, which reads InLocalMode and so the input manager.
    /// </summary>
    public APart3DTransformer(A3DRenderer pRenderer, BBMatrix44 pLocalRotation, BBMatrix44 pGlobalRotation, BBVector3 pCenter, float pRadius, InputManager inputManager, bool pCombineLocalXYTranslations = false)
    {
      m_oRenderer = pRenderer;
      m_oLocalRotation = pLocalRotation;
      m_oGlobalRotation = pGlobalRotation;
      m_oCenter = pCenter;
      m_bCombineLocalXYTranslations = pCombineLocalXYTranslations;

      m_eCurrentTransformationType = TransformationType.None;
      m_eHoverTransformationType = TransformationType.None;
      m_oInteractionStart = new InteractionStartState();
      m_oSnapAxisLines = null;
      m_oSnappingColor = BBColor.White;

      _inputManager = inputManager;
      m_fRadius = pRadius;

      // Arrow offsets scale with the radius; with a radius of 30 the shaft is centred 16 units out
      // along the axis and the tip sits 34 units out.
      float cyl_len = m_fRadius * 32f / 30f;
      float arrow_len = m_fRadius * 34f / 30f;

      // Each offset moves along local Z and then turns Z onto the wanted axis: a quarter turn
      // about Y for X, a negative quarter turn about X for Y, none for Z.
      m_oXCylinderTransform = BBMatrix44.Translation(0.0, 0.0, cyl_len / 2f) * BBMatrix44.RotationY((float)(Math.PI / 2.0));
      m_oXArrowTransform = BBMatrix44.Translation(0.0, 0.0, arrow_len) * BBMatrix44.RotationY((float)(Math.PI / 2.0));
      m_oYCylinderTransform = BBMatrix44.Translation(0.0, 0.0, cyl_len / 2f) * BBMatrix44.RotationX(-(float)(Math.PI / 2.0));
      m_oYArrowTransform = BBMatrix44.Translation(0.0, 0.0, arrow_len) * BBMatrix44.RotationX(-(float)(Math.PI / 2.0));
      m_oZCylinderTransform = BBMatrix44.Translation(0.0, 0.0, cyl_len / 2f);
      m_oZArrowTransform = BBMatrix44.Translation(0.0, 0.0, arrow_len);

      BuildParts(m_oRenderer.Factory);
    }

    /// <summary>
    /// Only stores the new orientation and centre; the current transform and nodes change at the
    /// next UpdatePosition or Draw.
    /// </summary>
    protected void ResetOrientation(
      BBMatrix44 pLocalRotation,
      BBMatrix44 pGlobalRotation,
      BBVector3 pCenter)
    {
      m_oLocalRotation = pLocalRotation;
      m_oGlobalRotation = pGlobalRotation;
      m_oCenter = pCenter;
    }

    /// <summary>
    /// Post-multiplies onto the current local rotation, so repeated calls accumulate.
    /// </summary>
    public void RotateLocal(BBVector3 pAxis, float pAmount)
    {
      m_oLocalRotation *= BBMatrix44.RotationAxis(pAxis, pAmount);
    }

    /// <summary>
    /// Replaces rather than accumulates: the result is always the rotation captured at the click
    /// followed by pRotation, so calling it on every move does not drift.
    /// </summary>
    public void RotateLocalFromInteractionStart(BBMatrix44 pRotation)
    {
      m_oLocalRotation = m_oInteractionStart.LocalRotation * pRotation;
    }

    public void TranslateLocal(BBVector3 pTranslation)
    {
      m_oCenter += pTranslation;
    }

    /// <summary>
    /// Like RotateLocalFromInteractionStart, the centre is set from the click-time centre, so each
    /// call replaces the previous offset.
    /// </summary>
    public void TranslateLocalFromInteractionStart(BBVector3 pTranslation)
    {
      m_oCenter = m_oInteractionStart.Center + pTranslation;
    }

    /// <summary>
    /// Called after the rotation start state has been captured in SelectManipulation.
    /// </summary>
    virtual protected void RotationBegin()
    {
    }

    /// <summary>
    /// Called after the translation start point and centre have been captured in
    /// SelectManipulation.
    /// </summary>
    virtual protected void TranslationBegin()
    {
    }

    /// <summary>
    /// Called from OnMouseUp only when a drag was active, before the current type is cleared.
    /// </summary>
    virtual protected void EndInteraction()
    {
    }

    /// <summary>
    /// Called at the end of BuildParts once every node exists.
    /// </summary>
    virtual internal void UpdateVisibleHandles()
    {
    }

    /// <summary>
    /// TransformNormal ignores the translation part, so the axes carry only the rotation of the
    /// current transform.
    /// </summary>
    private void CalculateAxes()
    {
      //calculate the transformed axes
      XAxis = BBVector3.TransformNormal(BBVector3.UnitX, m_oCurrentTransform);
      YAxis = BBVector3.TransformNormal(BBVector3.UnitY, m_oCurrentTransform);
      ZAxis = BBVector3.TransformNormal(BBVector3.UnitZ, m_oCurrentTransform);
    }

    protected void BuildParts(A3DFactory pFactory)
    {
      // The renderer is taken from the factory so a rebuild with a new factory also switches
      // renderer; the transform is refreshed next so every part is created in the present pose.
      m_oRenderer = pFactory.Renderer;

      //-----------build the global/local compass parts and stamp them together-----------
      UpdateCurrentTransform();
      Part3DMesh lSphere = Part3DMesh.CreateSphere(pFactory, "CenterSphere", m_fRadius, 25, 25, new BBColor4(0.25f, 1.0f, 1.0f, 1.0f));
      
      m_oSphereGroup = new SceneNode(pFactory.Renderer.Scene, "SpherePart", m_oCurrentTransform, lSphere);

      //-----------build the rotation handles and stamp them together-----------
      float lfFullCircleAngle = 2f * (float)Math.PI;
      // Segment count of the rotation hit-test disc; the vertex array holds one extra slot for a
      // closing copy of the first point.
      int lnVertices = 25;
      List<SceneNode> lRotationPartsList = new List<SceneNode>(2);

      List<BBVector3> lRotationSelectablePoints = new List<BBVector3>(lnVertices * 2 + 2);
      BBVector3[] lRotationSelectableVertices = new BBVector3[26];
      List<int> lRotationSelectablePointIndices = new List<int>(lnVertices * 3);
      List<int> lRotationSelectableLineIndices = new List<int>(lnVertices * 6);
      for (int lnPoint = 0; lnPoint < lnVertices; lnPoint++)
      {
        var lfCos = (float)Math.Cos(lnPoint * lfFullCircleAngle / lnVertices);
        var lfSin = (float)Math.Sin(lnPoint * lfFullCircleAngle / lnVertices);

        lRotationSelectablePoints.Add(new BBVector3(0.0, m_fRadius * lfCos, m_fRadius * lfSin)); //CG: add point on outer ring
        lRotationSelectablePoints.Add(new BBVector3(0.0, m_fRadius * 0.9f * lfCos, m_fRadius * 0.9f * lfSin)); //CG: add point on inner ring

        // Hit-test disc vertices lie on the outer radius in the YZ plane (x = 0), so unrotated the
        // disc faces along X.
        lRotationSelectableVertices[lnPoint] = new BBVector3(0.0, 1.0f * m_fRadius * lfCos, 1.0f * m_fRadius * lfSin);

        if (lnPoint > 1) 
        { //CG: add the triangle created by the 2 new points and the 1st starting point
          lRotationSelectablePointIndices.Add(0); //CG: zero indicates the 1st point
          lRotationSelectablePointIndices.Add(lnPoint - 1);
          lRotationSelectablePointIndices.Add(lnPoint);
        }

        if (lnPoint > 0) //CG: add the quadrilateral created by the 4 new points
        {
          lRotationSelectableLineIndices.Add((lnPoint * 2) - 2); //CG: vertex on inner ring, at the previous angle
          lRotationSelectableLineIndices.Add((lnPoint * 2) - 1); //CG: vertex on outer ring, at the current angle
          lRotationSelectableLineIndices.Add((lnPoint * 2));     //CG: vertex on inner ring, at the current angle
          //CG: duplicate settings for other triangle in quad
          lRotationSelectableLineIndices.Add((lnPoint * 2) - 1);
          lRotationSelectableLineIndices.Add((lnPoint * 2) + 1);
          lRotationSelectableLineIndices.Add((lnPoint * 2));
        }
      }

      //connect last point to first, completing the ring
      lRotationSelectableLineIndices.Add((48));
      lRotationSelectableLineIndices.Add(49);
      lRotationSelectableLineIndices.Add(0);
      lRotationSelectableLineIndices.Add(49);
      lRotationSelectableLineIndices.Add(1);
      lRotationSelectableLineIndices.Add(0);

      // The extra slot repeats the first point; the fan indices never refer to it.
      lRotationSelectableVertices[lnVertices] = lRotationSelectableVertices[0];
      
      // One thin torus mesh is shared by all three rings, turned per axis by a quarter turn about
      // Y (X ring) or X (Y ring).
      var lRotationMesh = pFactory.CreateTorus(0.75f, m_fRadius, 12, 32);
      lRotationPartsList.Add(m_oXRotation = new Part3DMesh(null, "X Rotation", lRotationMesh, ModelVisible.Both,
         new List<Shader3D> { new Shader3D(BBColor.Red) }).CreateParentNode(BBMatrix44.RotationY((float)(Math.PI / 2.0)) * m_oCurrentTransform)); 
      lRotationPartsList.Add(m_oYRotation = new Part3DMesh(null, "Y Rotation", lRotationMesh, ModelVisible.Both,
        new List<Shader3D> { new Shader3D(BBColor.LightGreen) }).CreateParentNode(BBMatrix44.RotationX((float)(Math.PI / 2.0)) * m_oCurrentTransform));
      lRotationPartsList.Add(m_oZRotation = new Part3DMesh(null, "Z Rotation", lRotationMesh, ModelVisible.Both, 
        new List<Shader3D> { new Shader3D(BBColor.Blue) }).CreateParentNode(m_oCurrentTransform));
      m_oRotationParts = new SceneNode(pFactory.Renderer.Scene, "RotationParts", m_oCurrentTransform, lRotationPartsList);

      // The highlighted rings use a thicker tube (1.25 instead of 0.75) with the same radius.
      lRotationMesh = pFactory.CreateTorus(1.25f, m_fRadius, 12, 32);
      m_oXRotationSelected = (new Part3DMesh(null, "X Rotation Selected", lRotationMesh, ModelVisible.Both,
              new List<Shader3D> { new Shader3D(BBColor.BB_BLUE10) })).CreateParentNode(BBMatrix44.RotationY((float)(Math.PI / 2.0)) * m_oCurrentTransform);
      m_oYRotationSelected = (new Part3DMesh(null, "Y Rotation Selected", lRotationMesh, ModelVisible.Both,
              new List<Shader3D> { new Shader3D(BBColor.BB_BLUE10) })).CreateParentNode(BBMatrix44.RotationX((float)(Math.PI / 2.0)) * m_oCurrentTransform);
      m_oZRotationSelected = (new Part3DMesh(null, "Z Rotation Selected", lRotationMesh, ModelVisible.Both,
              new List<Shader3D> { new Shader3D(BBColor.BB_BLUE10) })).CreateParentNode(m_oCurrentTransform);
      
      // Only the fan indices are used: 23 triangles from vertex 0 fill a solid disc, so a click
      // anywhere inside a ring, not only on its rim, picks that rotation.
      A3DMesh lFinalRotationMesh = pFactory.CreateMesh(lRotationSelectableVertices, lRotationSelectablePointIndices.ToArray());
      lRotationPartsList = new List<SceneNode>(3);
      // The disc already faces X; a quarter turn about Z or Y moves its normal onto Y or Z for the
      // other two discs.
      lRotationPartsList.Add(m_oXRotationHitTest = (new Part3DMesh(null, "X Rotation Hit", lFinalRotationMesh, 
        ModelVisible.Both)).CreateParentNode(m_oCurrentTransform));
      lRotationPartsList.Add(m_oYRotationHitTest = (new Part3DMesh(null, "Y Rotation Hit", lFinalRotationMesh,
        ModelVisible.Both)).CreateParentNode(BBMatrix44.RotationZ((float)(Math.PI / 2.0)) * m_oCurrentTransform));
      lRotationPartsList.Add(m_oZRotationHitTest = (new Part3DMesh(null, "Z Rotation Hit", lFinalRotationMesh,
        ModelVisible.Both)).CreateParentNode(BBMatrix44.RotationY((float)(Math.PI / 2.0)) * m_oCurrentTransform));
      m_oRotationHitTestParts = new SceneNode(pFactory.Renderer.Scene, "Rotation Hit Test Parts", m_oCurrentTransform, lRotationPartsList);

      //-----------build the translation arrows and stamp them together-----------
      lRotationPartsList = new List<SceneNode>(6);
      // Shaft radius 1, cone base radius 2.75 tapering to 0 over a length of 5.5.
      var lfInnerTransRadius = 1.0f;
      var lfOuterTransRadius = 2.75f;
      var lfTransLen = 1.0f * m_fRadius;
      lRotationPartsList.Add(m_oXCylinder = Part3DMesh.CreateCylinder(pFactory, "X Cylindar", lfInnerTransRadius, lfInnerTransRadius, lfTransLen, 36, 1, BBColor.Red).CreateParentNode(m_oXCylinderTransform * m_oCurrentTransform));
      lRotationPartsList.Add(m_oXArrow = Part3DMesh.CreateCylinder(pFactory, "X Arrow", lfOuterTransRadius, 0.0f, lfOuterTransRadius * 2.0f, 36, 1, BBColor.Red).CreateParentNode(m_oXArrowTransform * m_oCurrentTransform));
      lRotationPartsList.Add(m_oYCylinder = Part3DMesh.CreateCylinder(pFactory, "Y Cylindar", lfInnerTransRadius, lfInnerTransRadius, lfTransLen, 36, 1, BBColor.LightGreen).CreateParentNode(m_oYCylinderTransform * m_oCurrentTransform));
      lRotationPartsList.Add(m_oYArrow = Part3DMesh.CreateCylinder(pFactory, "Y Arrow", lfOuterTransRadius, 0.0f, lfOuterTransRadius * 2.0f, 36, 1, BBColor.LightGreen).CreateParentNode(m_oYArrowTransform * m_oCurrentTransform));
      lRotationPartsList.Add(m_oZCylinder = Part3DMesh.CreateCylinder(pFactory, "Z Cylindar", lfInnerTransRadius, lfInnerTransRadius, lfTransLen, 36, 1, BBColor.Blue).CreateParentNode(m_oZCylinderTransform * m_oCurrentTransform));
      lRotationPartsList.Add(m_oZArrow = Part3DMesh.CreateCylinder(pFactory, "Z Arrow", lfOuterTransRadius, 0.0f, lfOuterTransRadius * 2.0f, 36, 1, BBColor.Blue).CreateParentNode(m_oZArrowTransform * m_oCurrentTransform));
      m_oTranslationParts = new SceneNode(pFactory.Renderer.Scene, "TranslationParts", m_oCurrentTransform, lRotationPartsList);

      var lfBigLen = 1.0f * m_fRadius;

      //-----------build the translation hit test arrows and stamp them together-----------
      lRotationPartsList = new List<SceneNode>(3);
      // Translation hit cylinders are five times the shaft radius so the thin arrows are easy to
      // grab; they use the shaft offsets.
      lRotationPartsList.Add(m_oXHitTest = Part3DMesh.CreateCylinder(pFactory, "X Translate Hit", lfInnerTransRadius * 5.0f, lfInnerTransRadius * 5.0f, lfBigLen, 36, 1, BBColor.Red).CreateParentNode(m_oXCylinderTransform * m_oCurrentTransform));
      lRotationPartsList.Add(m_oYHitTest = Part3DMesh.CreateCylinder(pFactory, "Y Translate Hit", lfInnerTransRadius * 5.0f, lfInnerTransRadius * 5.0f, lfBigLen, 36, 1, BBColor.LightGreen).CreateParentNode(m_oYCylinderTransform * m_oCurrentTransform));
      lRotationPartsList.Add(m_oZHitTest = Part3DMesh.CreateCylinder(pFactory, "Z Translate Hit", lfInnerTransRadius * 5.0f, lfInnerTransRadius * 5.0f, lfBigLen, 36, 1, BBColor.Blue).CreateParentNode(m_oZCylinderTransform * m_oCurrentTransform));
      m_oTranslationHitTestParts = new SceneNode(pFactory.Renderer.Scene, "Translation Hit Test Parts", m_oCurrentTransform, lRotationPartsList);

      UpdateVisibleHandles();
    }

    /// <summary>
    /// Rotation is applied first, then the move to the centre, so the manipulator turns about its
    /// own centre.
    /// </summary>
    private void UpdateCurrentTransform()
    {
      if (InLocalMode)
      {
        m_oCurrentTransform = m_oLocalRotation * BBMatrix44.Translation(m_oCenter);
      }
      else
      {
        m_oCurrentTransform = m_oGlobalRotation * BBMatrix44.Translation(m_oCenter);
      }
      CalculateAxes();
    }

    /// <summary>
    /// Must run before drawing or picking after the centre or rotation change, otherwise nodes stay
    /// at their old placement.
    /// </summary>
    public void UpdatePosition()
    {
      UpdateCurrentTransform();
      SetTransform(m_oCurrentTransform);
    }

    /// <summary>
    /// Rebuilds the transform and axes but does not move any node until UpdatePosition.
    /// </summary>
    internal void SetCenter(BBVector3 pNewCenter)
    {
      m_oCenter = pNewCenter;
      UpdateCurrentTransform();
    }

    /// <summary>
    /// Each child gets the same offset it was created with in BuildParts, followed by pTransform; a
    /// change to one placement must be matched in both methods.
    /// </summary>
    private void SetTransform(BBMatrix44 pTransform)
    {
      m_oSphereGroup.SetPosition(pTransform);
      m_oTranslationParts.SetPosition(pTransform);
      m_oTranslationHitTestParts.SetPosition(pTransform);
      m_oRotationParts.SetPosition(pTransform);
      m_oRotationHitTestParts.SetPosition(pTransform);

      m_oXCylinder.SetPosition(m_oXCylinderTransform * pTransform);
      m_oXArrow.SetPosition(m_oXArrowTransform * pTransform);
      m_oYCylinder.SetPosition(m_oYCylinderTransform * pTransform);
      m_oYArrow.SetPosition(m_oYArrowTransform * pTransform);
      m_oZCylinder.SetPosition(m_oZCylinderTransform * pTransform);
      m_oZArrow.SetPosition(m_oZArrowTransform * pTransform);

      m_oXHitTest.SetPosition(m_oXCylinderTransform * pTransform);
      m_oYHitTest.SetPosition(m_oYCylinderTransform * pTransform);
      m_oZHitTest.SetPosition(m_oZCylinderTransform * pTransform);

      var angle = (float)(Math.PI / 2.0);

      // Same quarter turns as BuildParts: rings about Y and X, hit discs about Z and Y.
      m_oXRotation.SetPosition(BBMatrix44.RotationY(angle) * pTransform);
      m_oYRotation.SetPosition(BBMatrix44.RotationX(angle) * pTransform);
      m_oZRotation.SetPosition(pTransform);

      m_oXRotationSelected.SetPosition(BBMatrix44.RotationY(angle) * pTransform);
      m_oYRotationSelected.SetPosition(BBMatrix44.RotationX(angle) * pTransform);
      m_oZRotationSelected.SetPosition(pTransform);

      m_oXRotationHitTest.SetPosition(pTransform);
      m_oYRotationHitTest.SetPosition(BBMatrix44.RotationZ(angle) * pTransform);
      m_oZRotationHitTest.SetPosition(BBMatrix44.RotationY(angle) * pTransform);
    }

    /// <summary>
    /// The first switch highlights the hovered handle, the groups are drawn, and the second switch
    /// undoes those changes, so the highlight never outlives a single frame.
    /// </summary>
    public void Draw(RenderState3D pRenderState)
    {
      UpdatePosition();
      const float fResizeDuringMovement = 1.1f;

      // Clearing depth first lets the manipulator draw over the model while still depth-testing
      // against itself.
      pRenderState.CurrentRenderer.ClearDepthBuffer(pRenderState);

      var lfAspectRatio = (float)pRenderState.CurrentRenderer.Width
                          / pRenderState.CurrentRenderer.Height;

      // Snap lines are drawn before the handles with an overlay depth of 0.0 instead of 0.1.
      if (m_oSnapAxisLines != null)
      {
        pRenderState.CurrentRenderer.DrawAsOverlay(m_oSnapAxisLines, pRenderState, lfAspectRatio, 0.0f);
      }

      BBColor selectColor = BBColor.BB_BLUE10;

      // Hover uses m_eHoverTransformationType, which is also left set after a click, so the
      // dragged handle stays highlighted.
      switch (m_eHoverTransformationType)
      {
        case TransformationType.XRotate:
          // Ring children are at fixed indices 0, 1, 2 (X, Y, Z) in the order they were added in
          // BuildParts.
          m_oRotationParts.Children[0] = m_oXRotationSelected;
          break;
        case TransformationType.YRotate:
          m_oRotationParts.Children[1] = m_oYRotationSelected;
          break;
        case TransformationType.ZRotate:
          m_oRotationParts.Children[2] = m_oZRotationSelected;
          break;
        // In combined XY mode without Shift, hovering X falls through to the Y case, which
        // highlights both X and Y arrows because a drag moves along both.
        case TransformationType.XTranslate:
          // When combining the local X/Y translations the X arrows will be move in unison with Y, so don't resize or change color
          if (m_bCombineLocalXYTranslations && !InteractionStart.ShiftDown)
          {
            goto case TransformationType.YTranslate;
          }

          // Scaling by 1.1 is placed between the offset and the current transform, so the arrow
          // grows about the manipulator centre.
          m_oXCylinder.SetPosition(m_oXCylinderTransform * BBMatrix44.Scaling(fResizeDuringMovement, fResizeDuringMovement,
                                                                              fResizeDuringMovement) * m_oCurrentTransform, true);
          m_oXArrow.SetPosition(
            m_oXArrowTransform * BBMatrix44.Scaling(fResizeDuringMovement, fResizeDuringMovement, fResizeDuringMovement) *
            m_oCurrentTransform, true);
          m_oXCylinder.SetColorOverride(selectColor);
          m_oXArrow.SetColorOverride(selectColor);
          break;
        case TransformationType.YTranslate:
          if (m_bCombineLocalXYTranslations && !InteractionStart.ShiftDown)
          {
            // X Arrows will be moved in sync with Y, show them appropriately represent that
            m_oXCylinder.SetPosition(m_oXCylinderTransform * BBMatrix44.Scaling(fResizeDuringMovement, fResizeDuringMovement,
                                                                                fResizeDuringMovement) * m_oCurrentTransform, true);
            m_oXArrow.SetPosition(
              m_oXArrowTransform * BBMatrix44.Scaling(fResizeDuringMovement, fResizeDuringMovement, fResizeDuringMovement) *
              m_oCurrentTransform, true);
            m_oXCylinder.SetColorOverride(selectColor);
            m_oXArrow.SetColorOverride(selectColor);
          }

          m_oYCylinder.SetPosition(m_oYCylinderTransform * BBMatrix44.Scaling(fResizeDuringMovement, fResizeDuringMovement,
                                                                              fResizeDuringMovement) * m_oCurrentTransform, true);
          m_oYArrow.SetPosition(
            m_oYArrowTransform * BBMatrix44.Scaling(fResizeDuringMovement, fResizeDuringMovement, fResizeDuringMovement) *
            m_oCurrentTransform, true);
          m_oYCylinder.SetColorOverride(selectColor);
          m_oYArrow.SetColorOverride(selectColor);
          break;
        case TransformationType.ZTranslate:
          m_oZCylinder.SetPosition(m_oZCylinderTransform * BBMatrix44.Scaling(fResizeDuringMovement, fResizeDuringMovement,
                                                                              fResizeDuringMovement) * m_oCurrentTransform, true);
          m_oZArrow.SetPosition(
            m_oZArrowTransform * BBMatrix44.Scaling(fResizeDuringMovement, fResizeDuringMovement, fResizeDuringMovement) *
            m_oCurrentTransform, true);
          m_oZCylinder.SetColorOverride(selectColor);
          m_oZArrow.SetColorOverride(selectColor);
          break;
        default:
          break;
      }


      // The translation and rotation groups are drawn while the highlight changes are in place.
      pRenderState.CurrentRenderer.DrawAsOverlay(m_oTranslationParts, pRenderState, lfAspectRatio, 0.1f);
      pRenderState.CurrentRenderer.DrawAsOverlay(m_oRotationParts, pRenderState, lfAspectRatio, 0.1f);

      // Mirrors the first switch case by case: rings are swapped back and Reset is called on
      // exactly the arrows that were scaled and recoloured.
      switch (m_eHoverTransformationType)
      {
        case TransformationType.XRotate:
          m_oRotationParts.Children[0] = m_oXRotation;
          break;
        case TransformationType.YRotate:
          m_oRotationParts.Children[1] = m_oYRotation;
          break;
        case TransformationType.ZRotate:
          m_oRotationParts.Children[2] = m_oZRotation;
          break;
        case TransformationType.XTranslate:
          // When combining the local X/Y translations the X arrows will be move in unison with Y, so don't resize or change color
          if (m_bCombineLocalXYTranslations && !InteractionStart.ShiftDown)
          {
            goto case TransformationType.YTranslate;
          }

          m_oXCylinder.Reset(true, true);
          m_oXArrow.Reset(true, true);
          break;
        case TransformationType.YTranslate:
          if (m_bCombineLocalXYTranslations && !InteractionStart.ShiftDown)
          {
            // X Arrows will be moved in sync with Y, show them appropriately represent that
            m_oXCylinder.Reset(true, true);
            m_oXArrow.Reset(true, true);
          }

          m_oYCylinder.Reset(true, true);
          m_oYArrow.Reset(true, true);
          break;
        case TransformationType.ZTranslate:
          m_oZCylinder.Reset(true, true);
          m_oZArrow.Reset(true, true);
          break;
        default:
          break;
      }

      //Don't bother reporting depth if the sphere is drawn in front, depth test isn't going to work
      pRenderState.CurrentRenderer.EnableDepthBuffer(false);
      // The sphere is drawn last with depth writes off.
      pRenderState.CurrentRenderer.DrawAsOverlay(m_oSphereGroup, pRenderState, lfAspectRatio, 0.1f);
      pRenderState.CurrentRenderer.EnableDepthBuffer(true);
    }

    /// <summary>
    /// Only the group nodes, the highlighted rings and the snap lines are disposed; the highlighted
    /// rings need their own Dispose because they are not children of a group outside Draw. Fields
    /// are nulled so a second call does nothing.
    /// </summary>
    internal virtual void ReleaseParts()
    {
      if (m_oTranslationParts != null) m_oTranslationParts.Dispose();
      m_oTranslationParts = null;
      if (m_oTranslationHitTestParts != null) m_oTranslationHitTestParts.Dispose();
      m_oTranslationHitTestParts = null;
      if (m_oRotationParts != null) m_oRotationParts.Dispose();
      m_oRotationParts = null;
      if (m_oXRotationSelected != null) m_oXRotationSelected.Dispose();
      m_oXRotationSelected = null;
      if (m_oYRotationSelected != null) m_oYRotationSelected.Dispose();
      m_oYRotationSelected = null;
      if (m_oZRotationSelected != null) m_oZRotationSelected.Dispose();
      m_oZRotationSelected = null;
      if (m_oRotationHitTestParts != null) m_oRotationHitTestParts.Dispose();
      m_oRotationHitTestParts = null;

      if (m_oSphereGroup != null) m_oSphereGroup.Dispose();
      m_oSphereGroup = null;

      if (m_oSnapAxisLines != null) m_oSnapAxisLines.Dispose();
      m_oSnapAxisLines = null;
    }

    /// <summary>
    /// Release must come first so the old nodes are disposed before BuildParts overwrites the
    /// fields.
    /// </summary>
    internal void RebuildParts(A3DFactory pFactory)
    {
      ReleaseParts();
      BuildParts(pFactory);
    }

    /// <summary>
    /// A part that matches no translation hit node leaves the hover type unchanged.
    /// </summary>
    internal void HoverTranslationManipulation(SceneNode pHitPart)
    {
      if (pHitPart == m_oXHitTest)
      {
        m_eHoverTransformationType = TransformationType.XTranslate;
      }
      else if (pHitPart == m_oYHitTest)
      {
        m_eHoverTransformationType = TransformationType.YTranslate;
      }
      else if (pHitPart == m_oZHitTest)
      {
        m_eHoverTransformationType = TransformationType.ZTranslate;
      }
    }

    /// <summary>
    /// Reads InteractionStart.ShiftDown, so the caller sets it before calling. The chosen plane
    /// passes through the current centre and contains the dragged axis.
    /// </summary>
    internal void SetupTranslationManipulation(SceneNode pHitPart, RenderState3D pRenderState)
    {
      BBVector3 lCenter = MatrixUtil.GetTranslationVector(m_oCurrentTransform);
      if (pHitPart == m_oXHitTest)
      {
        m_eCurrentTransformationType = TransformationType.XTranslate;

        // When combining the local X/Y translations the X arrows will be move in unison with Y, so don't change color
        // so only update the color when not combining local XY or when combining but shift is down so X will move independently
        if (!m_bCombineLocalXYTranslations || InteractionStart.ShiftDown)
        {
          // A single-axis drag uses a plane containing the axis that faces the camera as much as
          // possible, so the ray hit stays well defined.
          m_oTranslationPlane = new BBPlane(lCenter, GetPlaneNormalParallelToCamera(pRenderState, XAxis));
        }
        else
        {
          // For combined XY the plane normal is the local Z axis, so the plane holds both X and Y
          // and a drag gives motion along both.
          m_oTranslationPlane = new BBPlane(lCenter, ZAxis);
        }
      }
      else if (pHitPart == m_oYHitTest)
      {
        m_eCurrentTransformationType = TransformationType.YTranslate;

        // When combining the local X/Y translations the X arrows will be move in unison with Y, so don't change color
        // so only update the color when not combining local XY or when combining but shift is down so X will move independently
        if (!m_bCombineLocalXYTranslations || InteractionStart.ShiftDown)
        {
          m_oTranslationPlane = new BBPlane(lCenter, GetPlaneNormalParallelToCamera(pRenderState, YAxis));
        }
        else
        {
          m_oTranslationPlane = new BBPlane(lCenter, ZAxis);
        }
      }
      else if (pHitPart == m_oZHitTest)
      {
        m_eCurrentTransformationType = TransformationType.ZTranslate;
        m_oTranslationPlane = new BBPlane(lCenter, GetPlaneNormalParallelToCamera(pRenderState, ZAxis));
      }
    }

    /// <summary>
    /// Returns true when the pointer event was consumed: during a drag, over any handle, or when
    /// leaving a hovered handle.
    /// </summary>
    internal bool SelectManipulation(RenderState3D pRenderState, Point pScreenpoint, bool pLeftClick)
    {
      if (m_eCurrentTransformationType != TransformationType.None)
      {
        return true; //let someone else worry about it
      }
      // Translation handles are tested before rotation discs, so an arrow wins where it overlaps a
      // disc.
      SceneNode lHitPart = pRenderState.CheckOverTransformer(m_oTranslationHitTestParts, pScreenpoint.ToBB(), pRenderState.SelectedRenderer.Width,
                                                     pRenderState.SelectedRenderer.Height);
      m_oSnappingColor = BBColor.IsDark(pRenderState.BackgroundColor) ? BBColor.White : BBColor.Black;
      if (lHitPart != null)
      {
        // Shift is captured on hover as well as on click, and must be set before
        // SetupTranslationManipulation reads it.
        InteractionStart.ShiftDown = _inputManager.SHIFTDown;

        if (!pLeftClick)
        {
          HoverTranslationManipulation(lHitPart);
        }
        else
        {
          SetupTranslationManipulation(lHitPart, pRenderState);

          BBVector3 lRayStart, lRayEnd;
          // The click ray is intersected with the new plane; later moves measure displacement from
          // this point.
          pRenderState.GetProjectionLine(pRenderState.SelectedRenderer, pScreenpoint.ToBB(), out lRayStart, out lRayEnd);
          BBVector3 hit;
          BBPlane.Intersects(m_oTranslationPlane, lRayStart, lRayEnd, out hit);
          m_oInteractionStart.TranslationVector = hit;
          m_oInteractionStart.Center = m_oCenter;

          TranslationBegin();
        }
        return true; //indicate we handled it and nobody else should
      }

      // Reached only when no translation handle was hit.
      lHitPart = pRenderState.CheckOverTransformer(m_oRotationHitTestParts, pScreenpoint.ToBB(), pRenderState.SelectedRenderer.Width,
                                                   pRenderState.SelectedRenderer.Height);
      if (lHitPart != null)
      {
        //Mark transformer active to handle special snapping rules. 
        InteractionStart.ShiftDown = _inputManager.SHIFTDown;
        if (lHitPart == m_oXRotationHitTest)
        {
          if (!pLeftClick)
          {
            m_eHoverTransformationType = TransformationType.XRotate;
          }
          else
          {
            m_eCurrentTransformationType = TransformationType.XRotate;

            // The rotation plane is normal to the current axis and passes through the centre; the
            // start vector points from the centre to the clicked spot on that plane.
            m_oRotationPlane = new BBPlane(m_oCenter, XAxis);

            BBVector3 lRayStart, lRayEnd;
            pRenderState.GetProjectionLine(pRenderState.SelectedRenderer, pScreenpoint.ToBB(), out lRayStart, out lRayEnd);
            BBVector3 lIntersection;
            BBPlane.Intersects(m_oRotationPlane, lRayStart, lRayEnd, out lIntersection);
            m_oInteractionStart.RotationNormal = BBVector3.Normalize(lIntersection - m_oCenter);
            m_oInteractionStart.LocalRotation = m_oLocalRotation;
            m_oInteractionStart.Center = m_oCenter;

            RotationBegin();
          }
        }
        else if (lHitPart == m_oYRotationHitTest)
        {
          if (!pLeftClick)
          {
            m_eHoverTransformationType = TransformationType.YRotate;
          }
          else
          {
            m_eCurrentTransformationType = TransformationType.YRotate;

            m_oRotationPlane = new BBPlane(m_oCenter, YAxis);

            BBVector3 lRayStart, lRayEnd;
            pRenderState.GetProjectionLine(pRenderState.SelectedRenderer, pScreenpoint.ToBB(), out lRayStart, out lRayEnd);
            BBVector3 lIntersection;
            BBPlane.Intersects(m_oRotationPlane, lRayStart, lRayEnd, out lIntersection);
            m_oInteractionStart.RotationNormal = BBVector3.Normalize(lIntersection - m_oCenter);
            m_oInteractionStart.LocalRotation = m_oLocalRotation;
            m_oInteractionStart.Center = m_oCenter;

            RotationBegin();
          }
        }
        else if (lHitPart == m_oZRotationHitTest)
        {
          if (!pLeftClick)
          {
            m_eHoverTransformationType = TransformationType.ZRotate;
          }
          else
          {
            m_eCurrentTransformationType = TransformationType.ZRotate;

            m_oRotationPlane = new BBPlane(m_oCenter, ZAxis);

            BBVector3 lRayStart, lRayEnd;
            pRenderState.GetProjectionLine(pRenderState.SelectedRenderer, pScreenpoint.ToBB(), out lRayStart, out lRayEnd);
            BBVector3 lIntersection;
            BBPlane.Intersects(m_oRotationPlane, lRayStart, lRayEnd, out lIntersection);
            m_oInteractionStart.RotationNormal = BBVector3.Normalize(lIntersection - m_oCenter);
            m_oInteractionStart.LocalRotation = m_oLocalRotation;
            m_oInteractionStart.Center = m_oCenter;

            RotationBegin();
          }
        }

        return true;
      }

      if (CurrentTransformationType != TransformationType.None)
      {
        return true;        
      }

      // Nothing is under the pointer: hover and current type are cleared, and true is returned
      // only if a hover was active, so the caller gets one event when the pointer leaves a handle.
      bool bHover = m_eHoverTransformationType != TransformationType.None;

      m_eCurrentTransformationType = TransformationType.None;
      m_eHoverTransformationType = TransformationType.None;

      return bHover;
      
    }

    /// <summary>
    /// Returns a normal for a plane that contains both pTranslationAxis and one camera screen axis.
    /// Example: an axis pointing straight up on screen equals camera Y, so tpx is 0 and the first
    /// branch rotates camera Y about camera X, giving a normal along the view direction, i.e. the
    /// screen plane.
    /// </summary>
    protected BBVector3 GetPlaneNormalParallelToCamera(RenderState3D pRenderState, BBVector3 pTranslationAxis)
    {
      BBVector3 lPlaneNormal;
      // The inverse view matrix maps camera-space unit X and Y to the camera right and up
      // directions in world space.
      BBMatrix44 lView44 = BBMatrix44.Invert(pRenderState.View);
      var XAxisCamSpace = BBVector3.TransformNormal(BBVector3.UnitX, lView44);
      var YAxisCamSpace = BBVector3.TransformNormal(BBVector3.UnitY, lView44);

      var nXAxisCamSpace = XAxisCamSpace;
      var nYAxisCamSpace = YAxisCamSpace;
      var nt = pTranslationAxis;
      double tpx = BBVector3.Dot(nXAxisCamSpace, nt);
      double tpy = BBVector3.Dot(nYAxisCamSpace, nt);
      // The branch keeps the camera axis that is least aligned with the translation axis, avoiding
      // a near-degenerate plane.
      if (Math.Abs(tpx) < Math.Abs(tpy))
      {
        // Removing the camera-right component and turning the rest a quarter turn about camera
        // right gives a normal perpendicular to both the translation axis and camera right.
        BBVector3 tp = nt - nXAxisCamSpace * tpx;
        tp.Normalize();
        lPlaneNormal = BBVector3.TransformNormal(tp, BBMatrix44.RotationAxis(XAxisCamSpace, Math.PI / 2.0));
      }
      else
      {
        BBVector3 tp = nt - nYAxisCamSpace * tpy;
        tp.Normalize();
        lPlaneNormal = BBVector3.TransformNormal(tp, BBMatrix44.RotationAxis(YAxisCamSpace, Math.PI / 2.0));
      }

      return lPlaneNormal;
    }

    /// <summary>
    /// Hover is deliberately left as it is so the handle under the pointer stays highlighted after
    /// release.
    /// </summary>
    internal void OnMouseUp()
    {
      if (m_eCurrentTransformationType != TransformationType.None)
      {
        EndInteraction();
      }

      m_eCurrentTransformationType = TransformationType.None;

      //Nuke the snap axis lines to clean them up
      if (m_oSnapAxisLines != null)
      {
        m_oSnapAxisLines.Dispose();
      }
      m_oSnapAxisLines = null;
    }

    /// <summary>
    /// Both ray ends come from the current pointer; rays use the selected renderer, as in
    /// SelectManipulation.
    /// </summary>
    internal void OnMouseMove(RenderState3D pRenderState, Point pLastMousePoint, Point pMousePoint)
    {
      BBVector3 lFarPoint, lNearPoint;
      pRenderState.GetProjectionLine(pRenderState.SelectedRenderer, pLastMousePoint.ToBB(), out lFarPoint, out lNearPoint);
      BBVector3 lMouseRayStart, lMouseRayEnd;
      pRenderState.GetProjectionLine(pRenderState.SelectedRenderer, pMousePoint.ToBB(), out lMouseRayStart, out lMouseRayEnd);

      BBVector3 lCenter = m_oCenter;
      //Clean up snap axis first, to ensure we don't leak
      if (m_oSnapAxisLines != null)
      {
        m_oSnapAxisLines.Dispose();
      }
      // Snap lines from the previous move are dropped; only a snap during this move creates new
      // ones.
      m_oSnapAxisLines = null;

      switch (m_eCurrentTransformationType)
      {
        // In combined XY mode without Shift, an X drag is handled exactly like a Y drag, which
        // then adds both components.
        case TransformationType.XTranslate:
          // When combining the local X/Y translations the X arrows will be move in unison with Y, so don't resize or change color
          if (m_bCombineLocalXYTranslations && !m_oInteractionStart.ShiftDown)
          {
            goto case TransformationType.YTranslate;
          }

          BBVector3 lTranslatePoint;
          BBPlane.Intersects(m_oTranslationPlane, lMouseRayStart, lMouseRayEnd, out lTranslatePoint);
          // The dot product gives the signed distance along the axis from the click point.
          // Example: click hit (0,0,0), current hit (5,3,0), XAxis (1,0,0) gives (5,0,0) before
          // the Translate hook.
          BBVector3 lTranslation = Translate(XAxis * BBVector3.Dot(XAxis, lTranslatePoint - m_oInteractionStart.TranslationVector));
          TranslateLocalFromInteractionStart(lTranslation);
          break;
        case TransformationType.YTranslate:
          BBVector3 lTranslatePoint2;
          BBPlane.Intersects(m_oTranslationPlane, lMouseRayStart, lMouseRayEnd, out lTranslatePoint2);
          BBVector3 translationVec = YAxis * BBVector3.Dot(YAxis, lTranslatePoint2 - m_oInteractionStart.TranslationVector);

          // When combining the local X/Y translations also account for X axis translations when shift is not down
          if (m_bCombineLocalXYTranslations && !m_oInteractionStart.ShiftDown)
          {
            // With both components added, the same example with YAxis (0,1,0) yields (5,3,0), the
            // full in-plane motion.
            translationVec += XAxis * BBVector3.Dot(XAxis, lTranslatePoint2 - m_oInteractionStart.TranslationVector);
          }

          // The hook's result is added to the click-time centre, not to the centre of the previous
          // move.
          BBVector3 lTranslation2 = Translate(translationVec);
          TranslateLocalFromInteractionStart(lTranslation2);
          break;
        case TransformationType.ZTranslate:
          BBVector3 lTranslatePoint3;
          BBPlane.Intersects(m_oTranslationPlane, lMouseRayStart, lMouseRayEnd, out lTranslatePoint3);
          BBVector3 lTranslation3 = Translate(ZAxis * BBVector3.Dot(ZAxis, lTranslatePoint3 - m_oInteractionStart.TranslationVector));
          TranslateLocalFromInteractionStart(lTranslation3);
          break;
        case TransformationType.XRotate:
          BBVector3 lRotatePoint;
          BBPlane.Intersects(m_oRotationPlane, lMouseRayStart, lMouseRayEnd, out lRotatePoint);
          // Angle is measured between the click-time vector and the current centre-to-hit vector,
          // about the plane normal fixed at click time.
          BBVector3 lNormal = BBVector3.Normalize((lRotatePoint - lCenter));
          BBVector3 lAxis = RotationPlane.Normal;

          double ldAngle = CalculateRotationDifference(lAxis, m_oInteractionStart.RotationNormal, lNormal);
          BBMatrix44 lRotation = Rotate(lAxis, ldAngle);
          // The local rotation becomes the click-time rotation followed by the hooked rotation.
          RotateLocalFromInteractionStart(lRotation);
          break;
        case TransformationType.YRotate:
          BBVector3 lRotatePoint2;
          BBPlane.Intersects(m_oRotationPlane, lMouseRayStart, lMouseRayEnd, out lRotatePoint2);
          BBVector3 lNormal2 = BBVector3.Normalize((lRotatePoint2 - lCenter));
          BBVector3 lAxis2 = RotationPlane.Normal;

          double ldAngle2 = CalculateRotationDifference(lAxis2, m_oInteractionStart.RotationNormal, lNormal2);
          BBMatrix44 lRotation2 = Rotate(lAxis2, ldAngle2);
          RotateLocalFromInteractionStart(lRotation2);
          break;
        case TransformationType.ZRotate:
          BBVector3 lRotatePoint3;
          BBPlane.Intersects(m_oRotationPlane, lMouseRayStart, lMouseRayEnd, out lRotatePoint3);
          BBVector3 lNormal3 = BBVector3.Normalize((lRotatePoint3 - lCenter));
          BBVector3 lAxis3 = m_oRotationPlane.Normal;

          double ldAngle3 = CalculateRotationDifference(lAxis3, m_oInteractionStart.RotationNormal, lNormal3);
          BBMatrix44 lRotation3 = Rotate(lAxis3, ldAngle3);
          RotateLocalFromInteractionStart(lRotation3);
          break;
      }
    }

    /// <summary>
    /// Tries to snap a gizmo axis, as it stood at the click and turned by pRotation, onto a world
    /// axis projected into the rotation plane. The axis being rotated about is skipped, and the
    /// first match in X, Y, Z order wins. On success pRotation is replaced by the exact snapping
    /// rotation and true is returned.
    /// </summary>
    protected bool SnapRotate(ref BBMatrix44 pRotation)
    {
      // World axes nearly perpendicular to the plane come back as zero and are skipped by
      // SnapRotateTo.
      BBVector3 xAxis = ProjectAxisToPlane(BBVector3.UnitX, m_oRotationPlane);
      BBVector3 yAxis = ProjectAxisToPlane(BBVector3.UnitY, m_oRotationPlane);
      BBVector3 zAxis = ProjectAxisToPlane(BBVector3.UnitZ, m_oRotationPlane);

      // Gizmo axes at the click, taken from the captured local rotation regardless of mode.
      var x = BBVector3.TransformNormal(BBVector3.UnitX, InteractionStart.LocalRotation);
      var y = BBVector3.TransformNormal(BBVector3.UnitY, InteractionStart.LocalRotation);
      var z = BBVector3.TransformNormal(BBVector3.UnitZ, InteractionStart.LocalRotation);

      if (m_eCurrentTransformationType != TransformationType.XRotate)
      {
        if (this.SnapRotateTo(ref pRotation, x, xAxis, BBVector3.UnitX, Color.Red))
        {
          return true;
        }
        if (this.SnapRotateTo(ref pRotation, x, yAxis, BBVector3.UnitY, Color.LightGreen))
        {
          return true;
        }
        if (this.SnapRotateTo(ref pRotation, x, zAxis, BBVector3.UnitZ, Color.Blue))
        {
          return true;
        }
      }
      if (m_eCurrentTransformationType != TransformationType.YRotate)
      {
        if (this.SnapRotateTo(ref pRotation, y, xAxis, BBVector3.UnitX, Color.Red))
        {
          return true;
        }
        if (this.SnapRotateTo(ref pRotation, y, yAxis, BBVector3.UnitY, Color.LightGreen))
        {
          return true;
        }
        if (this.SnapRotateTo(ref pRotation, y, zAxis, BBVector3.UnitZ, Color.Blue))
        {
          return true;
        }
      }
      if (m_eCurrentTransformationType != TransformationType.ZRotate)
      {
        if (this.SnapRotateTo(ref pRotation, z, xAxis, BBVector3.UnitX, Color.Red))
        {
          return true;
        }
        if (this.SnapRotateTo(ref pRotation, z, yAxis, BBVector3.UnitY, Color.LightGreen))
        {
          return true;
        }
        if (this.SnapRotateTo(ref pRotation, z, zAxis, BBVector3.UnitZ, Color.Blue))
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Keeps the projection only when its squared length exceeds 0.5, i.e. the axis is within 45
    /// degrees of the plane. Example: 30 degrees out of plane gives length 0.866, squared 0.75,
    /// kept; 60 degrees gives 0.5, squared 0.25, zeroed.
    /// </summary>
    private BBVector3 ProjectAxisToPlane(BBVector3 pAxis, BBPlane pPlane)
    {
      BBVector3 projectAxis = (pAxis - (pPlane.Normal * BBVector3.Dot(pPlane.Normal, pAxis)));
      if (projectAxis.LengthSquared() > 0.5)
      {
        projectAxis.Normalize();
      }
      else
      {
        projectAxis = BBVector3.Zero; // we can not project the axis to the plane it's perpendicular to
      }
      return projectAxis;
    }

    private bool SnapRotateTo(
      ref BBMatrix44 pRotation,
      BBVector3 pAxis,
      BBVector3 pProjectedSnapAxis,
      BBVector3 pSnapAxis,
      Color pAxisColor)
    {
      // A zero projected axis marks a world axis that cannot be projected onto this plane.
      if (pProjectedSnapAxis == BBVector3.Zero)
      {
        return false;
      }

      // Where the click-time gizmo axis would point after the proposed rotation.
      var handleAxisInWorldSpace = BBVector3.TransformNormal(pAxis, pRotation);
      var projection = BBVector3.Dot(handleAxisInWorldSpace, pProjectedSnapAxis);

      // Snaps to whichever direction of the projected axis is within about 18 degrees, flipping it
      // when the proposed axis points the opposite way.
      if (Math.Abs(projection) > m_fSnapRotateThreshold)
      {
        if (projection < 0.0)
        {
          pProjectedSnapAxis = -pProjectedSnapAxis;
        }
        // The replacement is an absolute rotation about the plane normal that carries the
        // click-time axis straight onto the projected snap direction, so the proposed angle is
        // discarded.
        pRotation = BBMatrix44.RotationAxis(m_oRotationPlane.Normal, CalculateRotationDifference(m_oRotationPlane.Normal, pAxis, pProjectedSnapAxis));
        PositionColored[] lines = new PositionColored[4];
        // Long line through the centre along the world snap axis in its axis colour.
        lines[0] = new PositionColored(-pSnapAxis * 100000.0, pAxisColor.ToBBColor4());
        lines[1] = new PositionColored(pSnapAxis * 100000.0, pAxisColor.ToBBColor());
        // If the projected axis differs from the world axis by more than about 8 degrees, a second
        // line in the contrasting colour marks the projected direction.
        if (Math.Abs(BBVector3.Dot(pProjectedSnapAxis, pSnapAxis)) < 0.99)
        {
          lines[2] = new PositionColored(BBVector3.Zero, m_oSnappingColor);
          lines[3] = new PositionColored(pProjectedSnapAxis * 100000.0, m_oSnappingColor);
        }
        m_oSnapAxisLines = (new Part3DLines(m_oRenderer, "snap axis line", lines)).CreateParentNode(BBMatrix44.Translation(m_oCenter));
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns the signed angle in radians from pStartNormal to pEndNormal about pRotationAxis, in
    /// the range -PI to PI. The inputs are expected to be unit vectors.
    /// </summary>
    protected double CalculateRotationDifference(BBVector3 pRotationAxis, BBVector3 pStartNormal, BBVector3 pEndNormal)
    {
      double ldAngle = BBVector3.Dot(pStartNormal, pEndNormal);
      // Clamping keeps Acos from returning NaN when float error pushes the dot slightly beyond 1
      // or -1.
      ldAngle = Math.Min(Math.Max(-1.0, ldAngle), 1.0); //clamp to -1..1

      // Acos alone gives 0..PI with no direction.
      ldAngle = Math.Acos(ldAngle);
      // When the cross product points against the axis the turn is the other way, so the angle
      // becomes 2PI minus it.
      if (BBVector3.Dot(pRotationAxis, BBVector3.Cross(pStartNormal, pEndNormal)) < 0.0)
      {
        ldAngle = (Math.PI * 2.0) - ldAngle;
      }
      //pull the values back to +/-PI
      if (ldAngle > Math.PI)
      {
        // Example: 90 degrees the other way becomes 270 degrees here and then -90 degrees.
        ldAngle -= Math.PI * 2.0;
      }
      if (ldAngle < -Math.PI)
      {
        ldAngle += Math.PI * 2.0;
      }
      return ldAngle;
    }

    /// <summary>
    /// Each call sees the normal as left by the previous one, so a snap to X can still be
    /// overridden by a later Y or Z snap.
    /// </summary>
    protected void SnapNormal(ref BBVector3 pNormal)
    {
      /* Snap to X/Y/Z axes */
      SnapNormalTo(ref pNormal, BBVector3.UnitX, Color.Red);
      SnapNormalTo(ref pNormal, BBVector3.UnitY, Color.LightGreen);
      SnapNormalTo(ref pNormal, BBVector3.UnitZ, Color.Blue);
    }

    /// <summary>
    /// Snaps pNormal to the in-plane projection of pSnapAxis when within about 18 degrees. With
    /// Shift held at the click, only the in-plane direction is snapped; the in-plane length and
    /// out-of-plane part are kept.
    /// </summary>
    protected void SnapNormalTo(ref BBVector3 pNormal, BBVector3 pSnapAxis, Color pAxisColor)
    {
      BBVector3 lPlaneNormal = RotationPlane.Normal;  //This is normalized.
      // Projects the snap axis into the rotation plane; the test that follows skips axes within 45
      // degrees of the plane normal.
      BBVector3 nSnapAxis = pSnapAxis - lPlaneNormal * BBVector3.Dot(lPlaneNormal, pSnapAxis);
      if (nSnapAxis.LengthSquared() <= 0.5) return;  //axis is to close to the plane, would cause a div by zero later and crash
      nSnapAxis.Normalize();

      BBVector3 testNormal = pNormal;
      BBVector3 nWeightRemove = BBVector3.Zero;
      double testPointAdjust = 1.0;
      if (InteractionStart.ShiftDown)
      {
        // nWeightRemove is minus the out-of-plane part, so adding it leaves the in-plane part,
        // whose length is kept in testPointAdjust before normalising.
        nWeightRemove = -lPlaneNormal * BBVector3.Dot(lPlaneNormal, testNormal);
        testNormal += nWeightRemove;
        testPointAdjust = testNormal.Length();
        testNormal /= testPointAdjust;
      }
      // Example with plane normal Z and Shift: normal (0.2,0.9,0.3) leaves in-plane (0.2,0.9),
      // length about 0.922, unit Y component about 0.976, so it snaps to Y and becomes
      // (0,0.922,0.3).
      double projection = BBVector3.Dot(testNormal, nSnapAxis);
      if (Math.Abs(projection) > m_fSnapRotateThreshold)
      {
        if (projection > 0.0)
        {
          // Subtracting nWeightRemove adds the out-of-plane part back; without Shift it is zero
          // and the adjust is 1, so the result is the unit snap axis.
          pNormal = nSnapAxis * testPointAdjust - nWeightRemove;
        }
        else
        {
          pNormal = -nSnapAxis * testPointAdjust - nWeightRemove;
        }
        // Same line layout as SnapRotateTo: the world axis both ways, plus the snapped normal in
        // the contrasting colour when it differs from the world axis by more than about 8 degrees.
        PositionColored[] lines = new PositionColored[4];
        lines[0] = new PositionColored(-pSnapAxis * 100000.0, pAxisColor.ToBBColor4());
        lines[1] = new PositionColored(pSnapAxis * 100000.0, pAxisColor.ToBBColor4());
        if (Math.Abs(BBVector3.Dot(pNormal, pSnapAxis)) < 0.99)
        {
          lines[2] = new PositionColored(BBVector3.Zero, m_oSnappingColor);
          lines[3] = new PositionColored(pNormal * 100000.0, m_oSnappingColor);
        }
        m_oSnapAxisLines = (new Part3DLines(m_oRenderer, "snap axis line", lines)).CreateParentNode(BBMatrix44.Translation(m_oCenter));
      }
    }
  }
}
