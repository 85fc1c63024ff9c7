/*
 * Renders a recorded annotation session offscreen and writes each frame as raw RGBA32 pixels to a
 * BinaryWriter. The constructor sets up several pieces: a disabled camera that only sees layer 24,
 * a precision-mode quad on that layer under the camera's object, and an annotation parent. It
 * subscribes to AnnotationPlayer events so recorded data can drive the camera pose, the projection
 * and the precision display, and then passes the player to the UI factory delegate. Start must
 * then be called. It allocates the render texture, loads the manifest text and feeds it to the
 * player, and runs a loop: tick, update, render, read back, write. The loop ends when
 * AnnotationPlayer.Update returns false.
 */
using Scope.Core;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.RemoteAR.SessionPlayback
{
    public class SessionPlaybackService
    {
        /// <summary>
        /// Invoked once, at the end of the constructor, so callers can build UI that observes the
        /// annotation player under the annotation parent and uses the playback camera and frame
        /// ticks.
        /// </summary>
        public delegate void PlaybackUIFactoryMethod(IObservableAnnotationOwner observableAnnotationOwner, Transform parent, IActiveCameraProvider activeCameraProvider, ITickProvider tickProvider);

        private const float PrecisionBorderWidth = 5f;
        /// <summary>
        /// The camera's culling mask is 1 &lt;&lt; 24, so only objects on this layer, such as the
        /// precision plane, are rendered.
        /// </summary>
        private const int SessionPlaybackLayer = 24;

        /// <summary>
        /// Used as the border colour of the precision plane's material.
        /// </summary>
        private readonly Color PrecisionModeColor = new Color(0.99609375f, 0.75f, 0.09765625f);
        private readonly GameObject precisionPlane;
        private readonly Mesh quad;
        private readonly Renderer renderer;
        private readonly GameObject playerGameObject;
        private readonly Camera camera;
        private readonly GameObject annotationParent;
        private readonly AnnotationPlayer annotationPlayer;
        private readonly IRecordingManifestLoader recordingManifestLoader;
        private readonly IAnnotationFactory annotationFactory;
        private readonly PlaybackCameraProvider playbackCameraProvider;
        private readonly PlaybackUIFactoryMethod buildUIDependencies;
        private readonly FrameTickProvider frameTickProvider;

        private RenderTexture renderTexture;
        private bool InPrecisionMode;

        /// <summary>
        /// Handed to the UI delegate; ActiveCamera is the playback camera, while GetLiveCamera is
        /// never assigned here.
        /// </summary>
        private class PlaybackCameraProvider : IActiveCameraProvider, IService
        {
            public Camera ActiveCamera { get; set; }
            public Camera GetLiveCamera { get; set; }
        }

        public SessionPlaybackService(IAnnotationFactory annotationFactory, IRecordingManifestLoader recordingManifestLoader, PlaybackUIFactoryMethod buildUIDependencies)
        {
            this.annotationFactory = annotationFactory ?? throw new ArgumentNullException(nameof(annotationFactory));
            this.recordingManifestLoader = recordingManifestLoader ?? throw new ArgumentNullException(nameof(recordingManifestLoader));
            this.buildUIDependencies = buildUIDependencies ?? throw new ArgumentNullException(nameof(buildUIDependencies));

            frameTickProvider = new FrameTickProvider();

            playerGameObject = new GameObject("Session Playback");
            camera = playerGameObject.AddComponent<Camera>();
            camera.clearFlags = CameraClearFlags.SolidColor;
            camera.backgroundColor = Color.clear;
            camera.nearClipPlane = 0.1f;
            camera.cullingMask = 1 << SessionPlaybackLayer;
            // Stays off until Start gives it a target texture; frames are then produced by
            // explicit Render calls.
            camera.enabled = false;

            playbackCameraProvider = new PlaybackCameraProvider { ActiveCamera = camera };

            precisionPlane = new GameObject("Precision Image") { layer = SessionPlaybackLayer };
            precisionPlane.transform.SetParent(playerGameObject.transform, true);
            precisionPlane.SetActive(false);

            // Built from the camera's initial projection; its vertices are rebuilt whenever the
            // player reports a new projection matrix.
            quad = VideoQuadProvider.MakeQuad(camera.projectionMatrix);

            precisionPlane.AddComponent<MeshFilter>().sharedMesh = quad;
            renderer = precisionPlane.AddComponent<MeshRenderer>();

            Material material = new Material(Shader.Find("Scope/PrecisionModeUI"));
            material.SetColor("_BorderColor", PrecisionModeColor);
            material.SetFloat("_BorderSize", PrecisionBorderWidth);
            renderer.sharedMaterial = material;

            annotationParent = new GameObject("Annotation parent");
            annotationPlayer = new AnnotationPlayer(annotationFactory);
            // Annotations the player builds are parented here, and this object is scaled by the
            // manifest's PlatformScale.
            annotationFactory.parent = annotationParent.transform;

            annotationPlayer.TextureFlipEvent += OnTextureFlipEvent;

            annotationPlayer.ProjectionMatrixEvent += OnUpdatedProjectionMatrixEvent;
            annotationPlayer.CameraPositionEvent += OnCameraPositionEvent;
            annotationPlayer.CameraRotationEvent += OnCameraRotationEvent;

            annotationPlayer.PrecisionModeEvent += AnnotationPlayer_PrecisionModeEvent;

            // Called after every event is wired, so the UI receives a fully configured player.
            buildUIDependencies(annotationPlayer, annotationParent.transform, playbackCameraProvider, frameTickProvider);
        }

        /// <summary>
        /// The texture is applied only on entry; on exit the plane is just hidden.
        /// </summary>
        private void AnnotationPlayer_PrecisionModeEvent(bool enterPrecisionMode, Texture2D texture)
        {
            InPrecisionMode = enterPrecisionMode;
            if (InPrecisionMode)
            {
                renderer.sharedMaterial.mainTexture = texture;
            }
            precisionPlane.SetActive(InPrecisionMode);
        }
        /// <summary>
        /// Only warns, because playback never flips the texture coordinates.
        /// </summary>
        private void OnTextureFlipEvent(QuadTexcoords obj)
        {
            if (!obj.Equals(QuadTexcoords.Default))
            {
                Debug.LogWarning($"The Image TexCoords is not the same as Default Coords. Texture flipping is not a Playback functionality");
            }
        }

        /// <summary>
        /// Each frame takes width*height*4 bytes, for example 3,686,400 for 1280x720. Exceptions
        /// from loading or rendering are logged and not rethrown, so the returned task still
        /// completes normally.
        /// </summary>
        public async Task Start(int width, int height, int framerate, BinaryWriter binaryWriter, string annotationJsonPath)
        {
            // The third argument is the depth-buffer bit count, filled here from the layer
            // constant.
            renderTexture = new RenderTexture(width, height, SessionPlaybackLayer);
            camera.targetTexture = renderTexture;
            camera.enabled = true;

            try
            {
                // Only the manifest load is awaited; all rendering then runs synchronously in one
                // call.
                SetupAnnotationPlayer(SetupStream(await recordingManifestLoader.LoadSessionManifest(annotationJsonPath)));
                RenderFramesToBinaryWriter(framerate, binaryWriter);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private void RenderFramesToBinaryWriter(int framerate, BinaryWriter binaryWriter)
        {
            // Reused for every frame, sized to the render texture, with no mipmaps.
            Texture2D texture2D = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGBA32, false);

            frameTickProvider.StartFrameTimer(framerate);

            while (true)
            {
                // Made active before GL.Clear so that the clear hits this texture.
                RenderTexture.active = renderTexture;
                GL.Clear(true, true, Color.clear);

                float frameTime = frameTickProvider.GetFrameTime();

                // A false result means the recording has ended; the loop breaks before rendering,
                // so no frame is written for that time.
                if (!annotationPlayer.Update(frameTime))
                {
                    break;
                }

                camera.Render();

                // ReadPixels copies from whichever render texture is active.
                RenderTexture.active = renderTexture;
                texture2D.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
                texture2D.Apply();

                // Frames are concatenated with no header or separator, so a reader must know the
                // width and height.
                binaryWriter.Write(texture2D.GetRawTextureData());
                frameTickProvider.MoveToNextFrame();
            }
        }

        private Stream SetupStream(string recording)
        {
            var stream = new MemoryStream(Encoding.UTF8.GetBytes(recording));
            stream.Position = 0;

            return stream;
        }

        private void SetupAnnotationPlayer(Stream stream)
        {
            var recording = new SessionDataRecording(stream, new SessionArtifactDeserializer());

            // For example, a PlatformScale of 0.5 halves every annotation's size.
            annotationParent.transform.localScale = Vector3.one * recording.Manifest.PlatformScale;
            annotationPlayer.SetPlaybackDataSource(recording);
        }

        private void OnCameraRotationEvent(Quaternion rotation)
        {
            SetCameraRotation(rotation);
        }

        private void OnCameraPositionEvent(Vector3 position)
        {
            SetCameraPosition(position);
        }

        private void OnUpdatedProjectionMatrixEvent(Matrix4x4 projectionMatrix)
        {
            camera.projectionMatrix = projectionMatrix;
            // Keeps the precision quad filling the camera view under the new projection.
            quad.vertices = VideoQuadProvider.VerticesForFullScreenQuadInCameraSpace(projectionMatrix);
        }

        public void SetCameraPosition(Vector3 position)
        {
            camera.transform.position = position;
        }

        public void SetCameraRotation(Quaternion rotation)
        {
            camera.transform.rotation = rotation;
        }
    }
}
