/*
 * Loads the named bundled fonts, four as Unity Fonts and one as a TextMesh Pro SDF font asset.
 */
using TMPro;
using UnityEngine;

namespace Scope.BundleLoader
{
    public interface IFontLoader
    {
        Font LoadDINProLight();
        Font LoadDINProBold();
        Font LoadDINProBlack();
        Font LoadRobotoRegular();
        TMP_FontAsset LoadRobotoRegularSDF3D();
    }
}
