using UnityEngine;

namespace Scope
{
    using Scope.Core;
    /// <summary>
    /// Provides access to render highlighting effects on objects.
    /// </summary>
    public interface IOutlineEffectService : IService
    {
        /// <summary>
        /// Sets the color to highlight with.
        /// </summary>
        /// 
        /// <param name="outlineColor">
        /// The color to highlight with.
        /// </param>
        void ConfigureOutlineColor(Color outlineColor);

        /// <summary>
        /// Registers a new camera to be highlighted from.
        /// </summary>
        /// 
        /// <param name="camera">
        /// The camera to start rendering highlights from.
        /// </param>
        void RegisterCamera(Camera camera);

        /// <summary>
        /// Unregisters a camera from being highlighted from.
        /// </summary>
        /// 
        /// <param name="camera">
        /// the camera to stop rendering highlights from.
        /// </param>
        void UnregisterCamera(Camera camera);

        /// <summary>
        /// Registers a new object to be highlighted.
        /// </summary>
        /// 
        /// <param name="target">
        /// The object to highlight.
        /// </param>
        void RegisterOutline(Transform target);

        /// <summary>
        /// Unregisters an object from being highlighted.
        /// </summary>
        /// 
        /// <param name="target">
        /// The object to stop highlighting.
        /// </param>
        void UnregisterOutline(Transform target);

        /// <summary>
        /// Enables/disables highlighting for an object.
        /// </summary>
        /// 
        /// <param name="target">
        /// The object to toggle highlighting for.
        /// </param>
        /// 
        /// <param name="newEnabledState">
        /// A boolean that indicates whether to enable
        /// or disable highlighting for the target.
        /// </param>
        void ToggleOutline(Transform target, bool newEnabledState);

        /// <summary>
        /// Renders the highlight.
        /// </summary>
        /// 
        /// <param name="source">
        /// The source RenderTexture.
        /// </param>
        /// 
        /// <param name="destination">
        /// The destination RenderTexture.
        /// </param>
        void RenderOutlineEffects(RenderTexture source, RenderTexture destination);
    }
}
