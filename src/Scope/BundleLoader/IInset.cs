/*
 * One inset in a step UI, carrying its type, anchor, height, title template and the image, camera,
 * video path, audio id and action it may present, plus a cleanup call.
 */
using Scope.Core;
using UnityEngine;

namespace Scope.BundleLoader
{
    public interface IInset
    {
        int Id {  get; }

        InsetType InsetType {  get; }

        bool Visible {  get; }

        string TitleTemplate { get; }

        InsetAnchor Anchor { get; }

        float Height { get; }

        Sprite Image { get; }

        Camera Camera { get; }

        IStepUIAction Action { get; }

        string VideoPath { get; }
        AssetId AudioId { get; }

        IUIVariables UIVariables { get; }

        void CleanUp();
    }
}
