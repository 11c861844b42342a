using System;
using System.Collections.Generic;

namespace DradeZa.PDFGraphics3D.Scene;
public class SceneData : IDisposable
{
    private bool _disposed;
    public SceneNode? PartTree { get; private set; } = null;
    public Dictionary<string, SceneNode>? GroupDict { get; private set; }
    public Dictionary<string, Shader3D>? ShaderDict { get; private set; }

    public HashSet<DradeZa.PDFGraphics3D.Rendering.A3DRenderer> Renderers => m_oRenderers;
    private HashSet<DradeZa.PDFGraphics3D.Rendering.A3DRenderer> m_oRenderers = new();

    /// <summary>
    /// The data provided by the data provider for the entire scene.
    /// Only create instances of this class from a one-time data provider.
    /// </summary>
    /// <param name="partTree">Node root of the part scenegraph. May be null.</param>
    /// <param name="shaderDict">Dictionary of external shaders. May be null.</param>	
    /// <param name="initialRenderer">Renderer that will use this SceneData</param>
    public SceneData(SceneNode? partTree, Dictionary<string, Shader3D>? shaderDict, DradeZa.PDFGraphics3D.Rendering.A3DRenderer initialRenderer)
    {
        PartTree = partTree;
        ShaderDict = shaderDict;

        m_oRenderers.Add(initialRenderer);
    }

    /// <summary>
    /// Used by the finalizer.
    /// </summary>
    ~SceneData()
    {
        Dispose(false);
    }

    /// <summary>
    /// Called when the application is disposing or finalizing the object.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        // Repeated calls do nothing, so shaders and renderers are disposed at most once.
        if (_disposed)
            return;

        if (disposing)
        {
            PartTree?.Dispose();

            if (ShaderDict != null)
            {
                foreach (var kvp in ShaderDict)
                    kvp.Value?.Dispose();

                ShaderDict?.Clear();
            }

            if (m_oRenderers != null)
            {
                foreach (var renderer in m_oRenderers)
                    renderer?.Dispose();
            }
        }


        _disposed = true;
    }

    /// <summary>
    /// Finalizes memory allocations associated with this object.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        // The finalizer is not needed after an explicit dispose.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Searches the shader dict for a shader with the specified name.
    /// </summary>
    public Shader3D? FindShader(string name)
    {
        Shader3D? oShader = null;
        // A missing name, or no shader dictionary at all, returns null.
        ShaderDict?.TryGetValue(name, out oShader);
        return oShader;
    }


    /// <summary>
    /// This will only find renderable nodes with object names set in the file
    /// </summary>
    public SceneNode? FindGroupNode(string internalName)
    {
        SceneNode? oResult;
        if (GroupDict is null)
        {
            // The lookup table is built on the first call only and never rebuilt, so later changes
            // to the part tree are not reflected in it.
            GroupDict = new();
            // The root goes in first, so it keeps its entry if a group shares its name.
            if (PartTree != null)
            {
                GroupDict.Add(PartTree.InternalName, PartTree);
                foreach (var node in PartTree.AllGroups)
                    if (!GroupDict.ContainsKey(node.InternalName))
                        GroupDict.Add(node.InternalName, node);
            }
        }

        GroupDict.TryGetValue(internalName, out oResult);
        return oResult;
    }

    /// <summary>
    /// Inits all graphics objects owned by the scene with the new renderer.
    /// </summary>
    public void InitRenderer(DradeZa.PDFGraphics3D.Rendering.A3DRenderer pRenderer)
    {
        // A renderer added twice is stored once, so it is disposed once.
        m_oRenderers.Add(pRenderer);

        PartTree?.InitRenderer(pRenderer);

        if (ShaderDict != null)
        {
            foreach (Shader3D shader in ShaderDict.Values)
            {
                shader.InitRenderer(pRenderer);
            }
        }
    }

    /// <summary>
    /// Releases all graphics objects owned by the scene with the renderer
    /// </summary>
    public void ReleaseGraphics(DradeZa.PDFGraphics3D.Rendering.A3DRenderer pRenderer)
    {
        // A renderer that is not in the set is still released from the tree and shaders.
        m_oRenderers.Remove(pRenderer);

        PartTree?.ReleaseGraphics(pRenderer);

        if (ShaderDict != null)
        {
            foreach (Shader3D shader in ShaderDict.Values)
            {
                shader.ReleaseGraphics(pRenderer);
            }
        }
    }
}
