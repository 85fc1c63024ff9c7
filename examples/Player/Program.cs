using System;
using System.Reflection;
using Scope;
using Scope.Core;
using Scope.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does what the engine does for the player's scene: registers the assets the code loads from
/// Resources by name (blank, with just the components the code takes from them), creates the
/// player's GameObject, then runs the player loop until the player quits.
/// Usage: Player BUNDLE_FILE PUBLISH_VERSION [KEY]
/// </summary>
public static class PlayerProgram
{
    public static int Main()
    {
        var player = BuildScene();
        new GameObject("Commands").AddComponent<Commands>().Player = player;
        PlayerLoop.Run();
        return player.LoadError == null ? 0 : 1;
    }

    public static ScenarioPlayer BuildScene()
    {
        Asset("ScopeSDK").AddComponent<ScopeSDK>();

        var sphere = Asset("WorklinkHighlightSphere");
        sphere.AddComponent<MeshFilter>().sharedMesh = new Mesh();
        sphere.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Scope/Unlit"));

        var callout = Asset("Callout").AddComponent<CalloutView>();
        Serialize(callout, "model", new CalloutViewModel());
        var root = Child<RectTransform>(callout.transform, "Root");
        Serialize(callout, "RootOffset", root);
        var titleOffset = Child<RectTransform>(root, "TitleOffset");
        var titlePanel = Child<Image>(titleOffset, "TitlePanel");
        Serialize(callout, "TitleOffset", titleOffset);
        Serialize(callout, "TitlePanel", titlePanel);
        Serialize(callout, "Title", Child<Text>(titlePanel.transform, "Title"));
        var descriptionOffset = Child<RectTransform>(root, "DescriptionOffset");
        var panel = Child<Image>(descriptionOffset, "Panel");
        Serialize(callout, "DescriptionOffset", descriptionOffset);
        Serialize(callout, "Panel", panel);
        Serialize(callout, "Description", Child<Text>(panel.transform, "Description"));
        var line = Child<LineRenderer>(callout.transform, "Line");
        line.positionCount = 2;
        Serialize(callout, "Line", line);
        Serialize(callout, "BulletStart", Child<MeshRenderer>(callout.transform, "BulletStart").transform);
        Serialize(callout, "BulletEnd", Child<MeshRenderer>(callout.transform, "BulletEnd").transform);

        Resources.Register("ScopeMarker", new Texture2D(4, 4));
        Resources.Register("Materials/c2_skybox", new Material(Shader.Find("Skybox/Cubemap")));
        foreach (var font in new[] { "Fonts/DINPro-Light", "Fonts/DINPro-Bold", "Fonts/DINPro-Black", "Fonts/RobotoFont/Roboto-Regular" })
            Resources.Register(font, new Font(font));
        Resources.Register("Fonts/RobotoFont/Roboto-Regular SDF 3D", ScriptableObject.CreateInstance<TMP_FontAsset>());

        // The AR camera the scene holds; content faces it.
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AuthoringARCamera>();
        return new GameObject("ScenarioPlayer").AddComponent<ScenarioPlayer>();
    }

    /// <summary>
    /// A prefab: registered before its components are added, so none of them gets Awake.
    /// </summary>
    static GameObject Asset(string path)
    {
        var asset = new GameObject(path);
        Resources.Register(path, asset);
        return asset;
    }

    static T Child<T>(Transform parent, string name) where T : Component
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent, false);
        return child.GetComponent<T>() ?? child.AddComponent<T>();
    }

    /// <summary>
    /// Fills a serialized field (of the class or a base class), as the engine's scene loader would.
    /// </summary>
    static void Serialize(object target, string field, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
            if (type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly) is FieldInfo info)
            {
                info.SetValue(target, value);
                return;
            }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}
