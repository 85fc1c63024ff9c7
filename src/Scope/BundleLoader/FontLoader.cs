/*
 * Loads five fixed fonts from Resources on first request and keeps each in a field of this loader,
 * so later calls on the same instance return the cached object. Four are Unity Font assets and one
 * is a TextMesh Pro font asset. A missing or wrongly typed resource throws instead of returning
 * null.
 */
using System;
using UnityEngine;
using TMPro;

namespace Scope.BundleLoader
{
    public class FontLoader : IFontLoader
    {
        private const string DINProLightPath = "Fonts/DINPro-Light";
        private const string DINProBoldPath = "Fonts/DINPro-Bold";
        private const string DINProBlackPath = "Fonts/DINPro-Black";
        private const string RobotoRegularPath = "Fonts/RobotoFont/Roboto-Regular";
        private const string RobotoRegularSDFPath = "Fonts/RobotoFont/Roboto-Regular SDF 3D";
        
        private Font dinProLight;
        private Font dinProBold;
        private Font dinProBlack;
        private Font regularRoboto;
        private TMP_FontAsset robotoRegularSDF;
        
        public Font LoadDINProLight()
        {
            // Unity's == also treats a destroyed font as null, so a destroyed cached font is
            // loaded again.
            if (dinProLight == null)
            {
                dinProLight = LoadFont(DINProLightPath);
            }

            return dinProLight;
        }

        public Font LoadDINProBold()
        {
            if (dinProBold == null)
            {
                dinProBold = LoadFont(DINProBoldPath);
            }

            return dinProBold;
        }

        public Font LoadDINProBlack()
        {
            if (dinProBlack == null)
            {
                dinProBlack = LoadFont(DINProBlackPath);
            }

            return dinProBlack;
        }

        public Font LoadRobotoRegular()
        {
            if (regularRoboto == null)
            {
                regularRoboto = LoadFont(RobotoRegularPath);
            }

            return regularRoboto;
        }

        public TMP_FontAsset LoadRobotoRegularSDF3D()
        {
            if (robotoRegularSDF == null)
            {
                robotoRegularSDF = LoadFontSDF(RobotoRegularSDFPath);
            }

            return robotoRegularSDF;
        }

        /// <summary>
        /// Resources.Load returns null when no Font exists at the path; this turns that into an
        /// exception naming the path.
        /// </summary>
        private Font LoadFont(string fontResourcesPath)
        {
            var resolvedFont = Resources.Load<Font>(fontResourcesPath);
            if (resolvedFont == null)
            {
                throw new Exception($"Failed to load font at resources path {fontResourcesPath}");
            }

            return resolvedFont;
        }

        /// <summary>
        /// Same check for TMP_FontAsset; LoadRobotoRegularSDF3D caches the asset only after this
        /// succeeds.
        /// </summary>
        private TMP_FontAsset LoadFontSDF(string fontResourcePath)
        {
            var resolvedFont = Resources.Load<TMP_FontAsset>(fontResourcePath);
            if (resolvedFont == null)
            {
                throw new Exception($"Failed to load font at resource path {fontResourcePath}");
            }

            return resolvedFont;
        }
    }
}
