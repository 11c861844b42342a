// SharpDXLighting: the Direct3D 11 light set of ASharpDXRenderer (six shader lights and an ambient colour
// in one constant buffer), with Initialize/UpdateLighting as ASharpDXRenderer calls them, and IDisposable (the
// renderer releases it with SharpDX.Utilities.Dispose). The light schemes by display name (Dark, DullAndMetallic,
// BrightAndFriendly, BlueAndDesert, Gray, Turtleneck, Duck, LightningBug, Showroom, Space, HarshAndArtificial) are
// the PDF /LS schemes of Lighting3DEnum in the same order (None, White, Day, Night, Hard, Primary, Blue, Red, Cube,
// CAD, Headlamp).
namespace DradeZa.PDFGraphics3DWin.RSharpDX
{
    using Mirilix.Core.NORTEVEX;
    using DradeZa.PDFGraphics3D.Scene;
    using SharpDX;
    using System.Collections.Generic;
    using System.Linq;
    using Device = SharpDX.Direct3D11.Device;
    using Buffer = SharpDX.Direct3D11.Buffer;
    using DradeZa.PDFGraphics3D.Rendering;
    using DradeZa.Annotations;
    using static DradeZa.PDFGraphics3D.Lighting3D;

    public class SharpDXLighting : A3DLighting, System.IDisposable
    {
        static SharpDXLighting()
        {
            // This static field belongs to A3DLighting, so setting it here applies to every
            // lighting instance once this type is first used. 0.2 grey is used as the default
            // ambient.
            A3DLighting.AMBIENT_LIGHT = new BBColor4(0.2f, 0.2f, 0.2f).ToArgb();

            // Full white ambient with black diffuse lights selection meshes evenly, with no
            // shading from direction.
            SharpDXLighting.SelectionMeshLight = new ShaderLight
                {
                    Ambient = new Color4(1.00f, 1.00f, 1.00f, 1.00f),
                    Diffuse = new Color4(0.00f, 0.00f, 0.00f, 1.00f),
                    Direction = -Vector3.UnitZ,
                    Enabled = 1
                };
            SharpDXLighting.UcsLight = new ShaderLight
                {
                    Ambient = new Color4(0.7f, 0.7f, 0.7f, 1.00f),
                    Diffuse = new Color4(0.2f, 0.2f, 0.2f, 1.00f),
                    Direction = Vector3.UnitZ,
                    Enabled = 1
                };
            SharpDXLighting.MarkupLight = new ShaderLight
                {
                    Ambient = new Color4(0.2f, 0.2f, 0.2f, 1.00f),
                    Diffuse = new Color4(0.7f, 0.7f, 0.7f, 1.00f),
                    Direction = -Vector3.UnitZ,
                    Enabled = 1
                };
        }

        internal SharpDXLighting(ASharpDXRenderer pRenderer)
        {
            this.renderer = pRenderer;
            this.cameraLights = new List<CameraLight>();
            this.lightInfo = new LightInfo();

            this.lightInfo.AmbientLight = ToColor4(new BBColor4(A3DLighting.AMBIENT_LIGHT));

            // The length of six must match the slot count in CreateBuffer and the loop in
            // SetLighting.
            this.lightInfo.ShaderLights = new ShaderLight[6];

            this.baseLights = new List<ShaderLight>();
        }

        internal static ShaderLight UcsLight;
        internal static ShaderLight MarkupLight;
        internal static ShaderLight SelectionMeshLight;
        private LightInfo lightInfo;
        private Buffer lightsBuffer;
        private ASharpDXRenderer renderer;

        public Buffer LightsBuffer
        {
            get
            {
                return this.lightsBuffer;
            }
        }

        private Device RendererDevice
        {
            get
            {
                return this.renderer.Device;
            }
        }

        private Annotation3D SceneAnnotation
        {
            get
            {
                return this.renderer.Scene.Annotation3D;
            }
        }

        public int LightCount
        {
            get
            {
                // Counts only slots whose Enabled is above zero. Empty slots are default structs
                // with Enabled 0, so they are never counted.
                return this.lightInfo.ShaderLights.Count(new System.Func<ShaderLight, bool>(IsLightEnabled));
            }
        }

        public override bool LightingEnabled
        {
            get
            {
                return this.LightCount > 0;
            }
        }

        public void UpdateHeadLight(RenderState3D pRenderState)
        {
            if (pRenderState == null)
            {
                return;
            }

            Matrix vm = ASharpDXRenderer.ConvertToSharpDX(pRenderState.View);

            vm.Invert();

            // The centre of orbit lies fAvg along view-space +Z. trMat moves the origin there, and
            // vm, the inverted view, takes it to world space, so vPos is the orbit centre in world
            // space.
            float fAvg = pRenderState.CenterOfOrbitDistance;
            Matrix trMat = Matrix.Translation(0, 0, fAvg);
            Matrix trMatInv = Matrix.Translation(0, 0, -fAvg);
            Matrix vminv = trMat * vm;

            Vector3 vPos = Vector3.TransformCoordinate(Vector3.Zero, vminv);

            foreach (var cl in this.cameraLights)
            {
                var shaderLight = cl.Light;
                // The light's source point orbits the centre. Start at the eye (origin), shift by
                // -fAvg so the centre becomes the pivot, rotate by the light's yaw and pitch, then
                // shift back and go to world space. With yaw = pitch = 0 the point is the camera
                // itself, and the direction runs along the line between camera and centre.
                Matrix m2 = trMatInv * Matrix.RotationYawPitchRoll(cl.Yaw, cl.Pitch, 0) * trMat * vm;
                Vector3 vDir = Vector3.TransformCoordinate(Vector3.Zero, m2);
                shaderLight.Direction = -Vector3.Normalize(vPos - vDir);

                // Both copies are updated so LightingReset restores the view-aligned direction
                // rather than the -Z set at creation.
                this.baseLights[cl.LightIndex] = shaderLight;

                this.lightInfo.ShaderLights[cl.LightIndex] = shaderLight;
            }

            // Called on each view change, so every camera light follows the camera.
            this.UpdateLightsBuffer();
        }

        private int nextLightIndex;

        private List<ShaderLight> baseLights;

        private List<CameraLight> cameraLights;

        internal struct CameraLight
        {
            public int LightIndex;
            internal ShaderLight Light;
            public float Yaw;
            public float Pitch;

            /// <summary>
            /// color0 becomes diffuse and specular, and color1 becomes ambient. The -Z direction
            /// holds only until UpdateHeadLight first runs.
            /// </summary>
            internal static CameraLight Create(
                int iIndex, BBColor4 pColor0, BBColor4 pColor1, float subYaw, float subPitch)
            {
                CameraLight camLight = new CameraLight();
                camLight.LightIndex = iIndex;
                camLight.Yaw = subYaw;
                camLight.Pitch = subPitch;

                camLight.Light = new ShaderLight
                {
                    Ambient = SharpDXLighting.ToColor4(pColor1),
                    Diffuse = SharpDXLighting.ToColor4(pColor0),
                    Specular = SharpDXLighting.ToColor4(pColor0),
                    Direction = -Vector3.UnitZ,
                    Enabled = 1
                };

                return camLight;
            }
        }

        internal void CreateBuffer()
        {
            // The constant buffer holds six lights followed by one ambient colour, matching the
            // order UpdateLightsBuffer writes them. ShaderLight is three Color4 (48 bytes) plus a
            // Vector3 (12) and a float (4), so 64 bytes. That makes 6 * 64 + 16 = 400 bytes, a
            // multiple of 16 as Direct3D 11 constant buffers require. Changing the light count or
            // the struct must keep both in step.
            this.lightsBuffer = new Buffer(
                this.renderer.Device,
                SharpDX.Utilities.SizeOf<ShaderLight>() * 6 +
                SharpDX.Utilities.SizeOf<Color4>(),
                SharpDX.Direct3D11.ResourceUsage.Dynamic,
                SharpDX.Direct3D11.BindFlags.ConstantBuffer,
                SharpDX.Direct3D11.CpuAccessFlags.Write,
                SharpDX.Direct3D11.ResourceOptionFlags.None,
                0);
        }

        internal void ReleaseBuffer()
        {
            if (this.lightsBuffer != null)
            {
                // Setting the field to null afterwards makes a second call do nothing, and
                // UpdateLightsBuffer stops uploading.
                this.lightsBuffer.Dispose();
            }

            this.lightsBuffer = null;
        }

        /// <summary>Creates the lights' constant buffer on the renderer's device and fills it.</summary>
        internal void Initialize()
        {
            this.CreateBuffer();
            this.UpdateLightsBuffer();
        }

        /// <summary>Switches to the light scheme of pType and uploads it.</summary>
        internal void UpdateLighting(Lighting3DEnum pType)
        {
            this.SetLighting(pType);
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                this.ReleaseBuffer();
                _disposed = true;
            }
        }

        private static float DegreesToRadians(float pDegrees)
        {
            return (float)(System.Math.PI * pDegrees / 180d);
        }

        internal void SetLighting(Lighting3DEnum pType)
        {
            for (int i = 0; i < 6; i++)
            {
                this.lightInfo.ShaderLights[i].Enabled = 0f;
            }

            // Slots are handed out in order from zero, so baseLights[i] always matches
            // ShaderLights[i].
            this.nextLightIndex = 0;
            this.lightInfo.ShaderLights = new ShaderLight[6];
            this.cameraLights.Clear();
            this.baseLights.Clear();
            // The ambient colour starts black. Only the presets that set their own keep a nonzero
            // ambient.
            this.lightInfo.AmbientLight = new Color4(0f, 0f, 0f, 1f);
            switch (pType)
            {
                // Any value not listed, including the one meaning "use the model's own lights",
                // takes the lights stored with the artwork.
                default:
                    List<Light3D> artWorkLights = this.renderer.Scene.ArtWorkLights;
                    if (artWorkLights != null && artWorkLights.Count > 0)
                    {
                        foreach (Light3D light in artWorkLights)
                        {
                            // Each light takes the next slot. Slots stop at six, so artwork
                            // lights past the sixth are skipped.
                            if (this.nextLightIndex >= this.lightInfo.ShaderLights.Length)
                            {
                                break;
                            }

                            this.AddLight(ToShaderLight(light));
                        }
                        // A single artwork light with a nonzero ambient red also gets the same
                        // camera light as HarshAndArtificial.
                        if (artWorkLights.Count == 1 && artWorkLights[0].Ambient.Red > 0.0f)
                            this.AddCameraLight(new BBColor4(0.9f, 0.9f, 0.9f),
                                new BBColor4(0.1f, 0.1f, 0.1f), DegreesToRadians(31.5f), DegreesToRadians(31.5f));
                    }
                    else
                    {
                        // With no artwork lights this falls back to a preset. The recursive call
                        // resets state and uploads the buffer itself, hence the return.
                        this.SetLighting(Lighting3DEnum.Headlamp);
                        return;
                    }
                    break;
                case Lighting3DEnum.None:
                    this.lightInfo.AmbientLight = new Color4(0.1f, 0.1f, 0.1f, 1f);
                    this.AddDirectionalLight(new BBColor4(0, 0, 0), new BBColor4(0.2f, 0.2f, 0.2f), 0f, 0f, 1.0f);
                    break;
                case Lighting3DEnum.White:
                    this.AddDirectionalLight(new BBColor4(0.38f, 0.38f, 0.45f), -2f, -1.5f, -0.5f);
                    this.AddDirectionalLight(new BBColor4(0.6f, 0.6f, 0.67f), 2f, 1.1f, -2.5f);
                    this.AddDirectionalLight(new BBColor4(0.5f, 0.5f, 0.57f), -0.5f, 0f, 2f);
                    break;
                case Lighting3DEnum.Day:
                    this.AddDirectionalLight(new BBColor4(0.5f, 0.5f, 0.5f), -2f, -1.5f, -0.5f);
                    this.AddDirectionalLight(new BBColor4(0.8f, 0.8f, 0.9f), 2f, 1.1f, -2.5f);
                    this.AddDirectionalLight(new BBColor4(0.9f, 0.9f, 0.9f), 0.02f, 0.01f, 2f);
                    break;
                case Lighting3DEnum.Night:
                    this.AddDirectionalLight(new BBColor4(1.0f, 0.75f, 0.39f), -2f, -1.5f, -0.5f);
                    this.AddDirectionalLight(new BBColor4(0.31f, 0.47f, 0.55f), 2f, 1.1f, -2.5f);
                    this.AddDirectionalLight(new BBColor4(0.5f, 0.5f, 1.0f), 0f, 0f, 2f);
                    break;
                case Lighting3DEnum.Hard:
                    this.lightInfo.AmbientLight = new Color4(0.5f, 0.5f, 0.5f, 1f);
                    this.AddDirectionalLight(new BBColor4(0.5f, 0.5f, 0.5f), -1.5f, -1.5f, -1.5f);
                    this.AddDirectionalLight(new BBColor4(0.8f, 0.8f, 0.9f), 1.5f, 1.5f, -1.5f);
                    this.AddDirectionalLight(new BBColor4(0.9f, 0.9f, 0.9f), new BBColor4(0.5f, 0.5f, 0.5f), -0.5f, 0, 2f);
                    break;
                case Lighting3DEnum.Primary:
                    this.AddDirectionalLight(new BBColor4(1.0f, 0.2f, 0.5f), -2f, -1.5f, -0.5f);
                    this.AddDirectionalLight(new BBColor4(0.2f, 1.0f, 0.5f), 2f, 1.1f, -2.5f);
                    this.AddDirectionalLight(new BBColor4(0.0f, 0.0f, 1.0f), 0, 0, 2f);
                    break;
                case Lighting3DEnum.Blue:
                    this.AddDirectionalLight(new BBColor4(0.4f, 0.4f, 0.7f), -2f, -1.5f, -0.5f);
                    this.AddDirectionalLight(new BBColor4(0.75f, 0.75f, 0.95f), 2f, 1.1f, -2.5f);
                    this.AddDirectionalLight(new BBColor4(0.7f, 0.7f, 0.95f), 0, 0, 2f);
                    break;
                case Lighting3DEnum.Red:
                    this.AddDirectionalLight(new BBColor4(0.8f, 0.3f, 0.4f), -2f, -1.5f, -0.5f);
                    this.AddDirectionalLight(new BBColor4(0.95f, 0.5f, 0.7f), 2f, 1.1f, -2.5f);
                    this.AddDirectionalLight(new BBColor4(0.95f, 0.4f, 0.5f), 0, 0, 2f);
                    break;
                case Lighting3DEnum.Cube:
                    // Showroom uses all six slots. The 0.01 offsets keep each axis direction
                    // slightly off-axis.
                    this.AddDirectionalLight(new BBColor4(0.4f, 0.4f, 0.4f), 1f, 0.01f, 0.01f);
                    this.AddDirectionalLight(new BBColor4(0.4f, 0.4f, 0.4f), 0.01f, 1, 0.01f);
                    this.AddDirectionalLight(new BBColor4(0.4f, 0.4f, 0.4f), 0.01f, 0.01f, 1);
                    this.AddDirectionalLight(new BBColor4(0.4f, 0.4f, 0.4f), -1f, 0.01f, 0.01f);
                    this.AddDirectionalLight(new BBColor4(0.4f, 0.4f, 0.4f), 0.01f, -1f, 0.01f);
                    this.AddDirectionalLight(new BBColor4(0.4f, 0.4f, 0.4f), 0.01f, 0.01f, -1);
                    break;
                case Lighting3DEnum.CAD:
                    // 10 degrees of yaw is about 0.1745 radians. The camera light takes slot 0
                    // here, before the three fixed lights.
                    this.AddCameraLight(new BBColor4(0.72f, 0.72f, 0.81f), new BBColor4(0), DegreesToRadians(10f), DegreesToRadians(0));
                    this.AddDirectionalLight(new BBColor4(0.20f, 0.20f, 0.20f), -2, -1.5f, -0.5f);
                    this.AddDirectionalLight(new BBColor4(0.32f, 0.32f, 0.32f), 2, 1.1f, -2.5f);
                    this.AddDirectionalLight(new BBColor4(0.36f, 0.36f, 0.36f), 0.04f, 0.01f, 2);
                    break;
                case Lighting3DEnum.Headlamp:
                    this.lightInfo.AmbientLight = new Color4(0.1f, 0.1f, 0.1f, 1f);
                    // 31.5 degrees is about 0.5498 radians for both yaw and pitch. This offsets
                    // the light up and to the side of the view direction.
                    this.AddCameraLight(new BBColor4(0.9f, 0.9f, 0.9f),
                        new BBColor4(0.1f, 0.1f, 0.1f), DegreesToRadians(31.5f), DegreesToRadians(31.5f));
                    break;
            }

            this.UpdateLightsBuffer();
        }

        private void UpdateLightsBuffer()
        {
            // Before CreateBuffer, after ReleaseBuffer, or once the renderer is disposed, only the
            // CPU-side lightInfo changes. The next successful upload sends it in full.
            if (this.renderer != null && !renderer.Disposed && this.lightsBuffer != null)
            {
                // The renderer's device context is shared, so the map and unmap run under its
                // SyncRoot.
                lock (this.renderer.SyncRoot)
                {
                    DataStream ds;

                    // WriteDiscard gives fresh memory with undefined contents, so every slot and
                    // the ambient colour are written on every call, never only the changed ones.
                    this.renderer.Context.MapSubresource(this.lightsBuffer, SharpDX.Direct3D11.MapMode.WriteDiscard, SharpDX.Direct3D11.MapFlags.None, out ds);
                    {
                        foreach (ShaderLight light in this.lightInfo.ShaderLights)
                        {
                            // Disabled lights are written as an all-zero struct, so the shader
                            // gets zero colours and a zero Enabled flag for them whatever the CPU
                            // copy still holds.
                            ds.Write((light.Enabled > 0) ? light : new ShaderLight());
                        }

                        ds.Write(this.lightInfo.AmbientLight);
                    }

                    this.renderer.Context.UnmapSubresource(this.lightsBuffer, 0);
                }
            }
        }

        private void AddCameraLight(BBColor4 color0, BBColor4 color1, float param1, float param2)
        {
            int item = this.nextLightIndex++;

            CameraLight cl = CameraLight.Create(item, color0, color1, param1, param2);

            cameraLights.Add(cl);
            this.baseLights.Add(cl.Light);

            this.lightInfo.ShaderLights[item] = cl.Light;
        }

        private void AddLight(ShaderLight pShaderLight)
        {
            int item = this.nextLightIndex++;
            this.lightInfo.ShaderLights[item] = pShaderLight;

            this.baseLights.Add(pShaderLight);
        }

        private static Color4 ToColor4(BBColor4 pColor)
        {
            return new Color4(pColor.Red, pColor.Green, pColor.Blue, pColor.Alpha);
        }

        private static ShaderLight ToShaderLight(Light3D pLight3D)
        {
            return new ShaderLight
            {
                Diffuse = ToColor4(pLight3D.Diffuse),
                Specular = ToColor4(pLight3D.Specular),
                Ambient = new Color4(0.1f, 0.1f, 0.1f, 1f),
                Direction =
                    -Vector3.Normalize(new Vector3(
                        (float)pLight3D.Direction.X, (float)pLight3D.Direction.Y, (float)pLight3D.Direction.Z)),
                Enabled = 1
            };
        }

        private void AddDirectionalLight(BBColor4 pColor, float x, float y, float z)
        {
            ShaderLight pShaderLight = default(ShaderLight);
            pShaderLight.Diffuse = ToColor4(pColor);
            pShaderLight.Specular = ToColor4(pColor);
            pShaderLight.Ambient = new Color4(0.1f, 0.1f, 0.1f, 1f);
            // The stored direction is the negation of the vector passed in, so (0, 0, 2) gives a
            // Direction of (0, 0, -1). A zero vector cannot be normalized, so none of the three
            // components may all be zero.
            pShaderLight.Direction = -Vector3.Normalize(new Vector3(x, y, z));
            pShaderLight.Enabled = 1;

            int item = this.nextLightIndex++;
            this.lightInfo.ShaderLights[item] = pShaderLight;

            this.baseLights.Add(pShaderLight);
        }

        private void AddDirectionalLight(BBColor4 pDiffuseColor, BBColor4 pAmbientColor, float x, float y, float z)
        {
            ShaderLight pShaderLight = default(ShaderLight);
            pShaderLight.Diffuse = ToColor4(pDiffuseColor);
            pShaderLight.Specular = ToColor4(pDiffuseColor);
            pShaderLight.Ambient = ToColor4(pAmbientColor);
            pShaderLight.Direction = -Vector3.Normalize(new Vector3(x, y, z));
            pShaderLight.Enabled = 1;

            int item = this.nextLightIndex++;
            this.lightInfo.ShaderLights[item] = pShaderLight;

            this.baseLights.Add(pShaderLight);
        }

        public override void MarkupLightingOn()
        {
            int lightCount = this.baseLights.Count;

            // Slot 0 is not disabled here because it is overwritten by the markup light. Slots 1
            // to n-1 are switched off. baseLights is left untouched, so LightingReset brings the
            // scheme back.
            for (int i = 1; i < lightCount; ++i)
            {
                this.lightInfo.ShaderLights[i].Enabled = 0f;
            }

            // Slot 0 is replaced even when no scheme lights exist, so at least this one light is
            // uploaded.
            this.lightInfo.ShaderLights[0] = SharpDXLighting.MarkupLight;

            this.UpdateLightsBuffer();
        }

        public override void UCSLightingOn()
        {
            int lightCount = this.baseLights.Count;

            for (int i = 1; i < lightCount; ++i)
            {
                this.lightInfo.ShaderLights[i].Enabled = 0f;
            }

            this.lightInfo.ShaderLights[0] = SharpDXLighting.UcsLight;

            this.UpdateLightsBuffer();
        }

        public override void SelectionMeshLightingOn()
        {
            int lightCount = this.baseLights.Count;

            for (int i = 1; i < lightCount; ++i)
            {
                this.lightInfo.ShaderLights[i].Enabled = 0f;
            }

            this.lightInfo.ShaderLights[0] = SharpDXLighting.SelectionMeshLight;

            this.UpdateLightsBuffer();
        }

        public override void DisableDirectionalLights()
        {
            int lightCount = this.baseLights.Count;

            // Only slots filled by the current scheme are touched. Colours and directions stay, so
            // EnableDirectionalLights can turn them back on.
            for (int i = 0; i < lightCount; ++i)
            {
                this.lightInfo.ShaderLights[i].Enabled = 0f;
            }

            this.UpdateLightsBuffer();
        }

        public override void EnableDirectionalLights()
        {
            int lightCount = this.baseLights.Count;

            for (int i = 0; i < lightCount; ++i)
            {
                this.lightInfo.ShaderLights[i].Enabled = 1;
            }

            this.UpdateLightsBuffer();
        }

        public override void SetAmbientLight(int pColor)
        {
            this.lightInfo.AmbientLight = ToColor4(new BBColor4(pColor));

            this.UpdateLightsBuffer();
        }

        public override void LightingReset()
        {
            // A fresh array drops any markup, UCS or selection light left in slot 0, and any
            // enabled flags changed since. Slots beyond the scheme stay zeroed and disabled.
            this.lightInfo.ShaderLights = new ShaderLight[6];

            int lightCount = this.baseLights.Count;

            if (lightCount > 0)
            {
                for (int i = 0; i < lightCount; ++i)
                {
                    this.lightInfo.ShaderLights[i].Enabled = 1;
                    // Copies the light as it was added, or as last aligned by UpdateHeadLight.
                    this.lightInfo.ShaderLights[i] = this.baseLights[i];
                }
            }

            this.UpdateLightsBuffer();
        }

        private static bool IsLightEnabled(ShaderLight pLight)
        {
            return pLight.Enabled > 0;
        }

        internal struct LightInfo
        {
            public ShaderLight[] ShaderLights;
            public Color4 AmbientLight;
        }

        internal struct ShaderLight
        {
            public Color4 Ambient;
            public Color4 Diffuse;
            public Color4 Specular;
            public Vector3 Direction;
            /// <summary>
            /// Kept as a float rather than a bool so the struct copies straight into the constant
            /// buffer. Any value above zero counts as on.
            /// </summary>
            public float Enabled;
        }
    }
}
