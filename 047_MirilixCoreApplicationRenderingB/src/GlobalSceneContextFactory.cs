/*
 * Keeps exactly one GlobalSceneContext per Scene3D in a static dictionary, creating it on first
 * request and returning the same one afterwards. Documents must be assigned first, because its
 * close and model-unload events are what dispose and remove wrappers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Logger;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D.Scene;

namespace Mirilix.Core.Application.Rendering.BB3D
{
    public class GlobalSceneContextFactory
    {
        static Documents _documents = null;
        public static Documents Documents
        {
            // Detaches from the previous Documents before attaching to the new one, so handlers
            // are never attached twice.
            set
            {
                if (_documents != null)
                {
                    _documents.OnDocClose -= FlushWrapper;
                    _documents.OnAnnotation3DModelUnLoaded -= UnloadWrapper;
                }
                _documents = value;
                if (_documents != null)
                {
                    _documents.OnDocClose += FlushWrapper;
                    _documents.OnAnnotation3DModelUnLoaded += UnloadWrapper;
                }
            }
        }
        static Dictionary<Scene3D, GlobalSceneContext> _wrappers =
            new Dictionary<Scene3D, GlobalSceneContext>();

        /// <summary>
        /// Returns null for a null or disposed scene before checking Documents; the logger is used
        /// only when a wrapper is created.
        /// </summary>
        public static GlobalSceneContext GetWrapper(Scene3D scene, ILogger logger)
        {
            if (scene == null || scene.IsDisposed)
            {
                return null;
            }

            if (_documents == null)
                throw new InvalidOperationException("Documents must be set in order to ensure proper cleanup");

            GlobalSceneContext ret = null;
            if (!_wrappers.TryGetValue(scene, out ret))
            {
                ret = new GlobalSceneContext(scene, logger);
                _wrappers.Add(scene, ret);
            }
            return ret;
        }

        /// <summary>
        /// Unloads the wrapper of each 3D annotation in the closing document.
        /// </summary>
        private static void FlushWrapper(Document pDocument)
        {
            foreach(var ann3D in pDocument.Annotations.OfType<Annotation3D>())
            {
                UnloadWrapper(ann3D);
            }
        }

        /// <summary>
        /// Disposes before removing; scenes without a wrapper are ignored.
        /// </summary>
        private static void UnloadWrapper(Annotation3D ann3D)
        {
            if (_wrappers.ContainsKey(ann3D.Scene))
            {
                _wrappers[ann3D.Scene].Dispose();
                _wrappers.Remove(ann3D.Scene);
            }
        }
    }
}
