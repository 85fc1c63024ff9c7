/*
 * Holds shader names as constants and sorts them into two shared lists, one of transparent shaders
 * and one of configurable ones, and maps opaque Scope shaders to their transparent counterparts.
 * Both lists are mutable List instances behind static getters, so an entry added by one caller is
 * seen by all. Shader lookups happen through Shader.Find at call time, not when the class loads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scope
{
    public static class ShaderLookup
    {
        public const string ScopeDiffuseUnlit = "Scope/Diffuse Unlit";
        public const string ScopeDiffuseUnlitBlend = "Scope/Diffuse Unlit Blend";
        public const string ScopeDiffuseUnlitMask = "Scope/Diffuse Unlit Mask";
        public const string ScopeDiffuse = "Scope/Diffuse";
        public const string ScopeDiffuseBlend = "Scope/Diffuse Blend";
        public const string ScopeDiffuseMask = "Scope/Diffuse Mask";
        public const string UnityStandardShader = "Standard";
		public const string UnityTransparentDiffuseShader = "Legacy Shaders/Transparent/Diffuse";
        public const string DepthMask = "Scope/Depth Mask";
        public const string ScopeBasic = "Scope/Basic";
        public const string ScopeBasicTransparent = "Scope/Basic Transparent";
        public const string ScopeUnlit = "Scope/Unlit";
        public const string ScopeUnlitTransparent = "Scope/Unlit Transparent";
        public const string ScopeFast = "Scope/Fast";
        public const string ScopeFastTransparent = "Scope/Fast Transparent";
        public const string ScopeAdvanced = "Scope/Advanced";
        public const string ScopeAdvancedTransparent = "Scope/Advanced Transparent";
        public const string ScopeBasicPerPixel = "Scope/Basic Per-Pixel";
        public const string ScopeBasicPerPixelTransparent = "Scope/Basic Per-Pixel Transparent";
		public const string Ghost = "Custom/Ghost";
		public const string DepthPrePass = "Custom/GhostZ";
		public const string HighlightAdditive = "Custom/Additive";
		public const string TMPDistanceField = "TextMeshPro/Distance Field";

		public const string OutlineScreenSpace = "Outlined/silhouetteScreenSpace";
        
		/// <summary>
		/// Only the Unity Standard shader is listed here, and it does not appear in
		/// TransparentShaders.
		/// </summary>
		public static List<string> ConfigurableTransparentShaders { get; } = new()
        {
            UnityStandardShader
        };

        /// <summary>
        /// Alongside the constants, this list names several built-in Unity and text shaders as
        /// literals; entries are plain strings, so a match must equal the shader name exactly,
        /// including case.
        /// </summary>
        public static List<string> TransparentShaders { get; } = new() 
        { 
            ScopeFastTransparent,
            ScopeBasicTransparent,
            ScopeBasicPerPixelTransparent,
            ScopeAdvancedTransparent,
            ScopeUnlitTransparent,
            UnityTransparentDiffuseShader,
            ScopeDiffuseBlend,
            ScopeDiffuseUnlitBlend,
            ScopeDiffuseMask,
            ScopeDiffuseUnlitMask,
            "Unlit/Transparent Cutout",
            "Unlit/Transparent",
            "Unlit/TintedAlphaMask",
            "Unlit/NoCullTintedAlphaMask",
            "GUI/Text Shader",
            "GUI/3D Text Shader",
			Ghost,
			DepthPrePass,
            DepthMask,
            TMPDistanceField,
			OutlineScreenSpace
		};


        /// <summary>
        /// Tries to find the transparent version of the shader with the given name.
        /// If that version is not found, it returns the failover shader
        /// </summary>
        /// <param name="originalName">The name of the non-transparent version of the shader</param>
        /// <param name="failoverShaderName">The name of the shader to use if there is not a transparent version</param>
        /// <returns>For example if originalName is: Scope/Fast, the transparent Shader: Scope/Fast Transparent will be returned, otherwise will do a fallback</returns>
        public static Shader MaybeGetTransparentVersionOfShaderNamed(string originalName, string failoverShaderName)
        {           
            // Exactly seven opaque Scope names are mapped, and the two Diffuse variants map to
            // their Blend counterparts rather than to a name ending in "Transparent". Any other
            // name, including one that is already transparent, goes to the failover shader.
            // Shader.Find returns null for a name it cannot find, so the result may be null. For
            // example, "Scope/Fast" yields "Scope/Fast Transparent", while "Standard" yields the
            // failover.
            return originalName switch
            {
                ScopeFast => Shader.Find(ScopeFastTransparent),
                ScopeBasic => Shader.Find(ScopeBasicTransparent),
                ScopeBasicPerPixel => Shader.Find(ScopeBasicPerPixelTransparent),
                ScopeAdvanced => Shader.Find(ScopeAdvancedTransparent),
                ScopeUnlit => Shader.Find(ScopeUnlitTransparent),
                ScopeDiffuse => Shader.Find(ScopeDiffuseBlend),
                ScopeDiffuseUnlit => Shader.Find(ScopeDiffuseUnlitBlend),
                _ => Shader.Find(failoverShaderName),
            };
        }
    }
}
