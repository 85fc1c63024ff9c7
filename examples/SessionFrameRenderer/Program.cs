/*
 * Builds every object the renderer needs before PlayerLoop.Run starts, so the loop begins on a
 * complete scene. BuildScene first makes the five annotation view prefabs under one inactive
 * holder and fills each one's serialized fields with child objects and components added for that
 * purpose. It then creates the program object, gives it the annotation factory whose prefab fields
 * point at those five GameObjects, and adds SessionFrameRendererProgram last. Reflection stands in
 * for the engine's serialization, so every field name passed to Serialize must match a field of
 * the target's type.
 */
using System.Reflection;
using Foundation.Databinding;
using Assets.Scripts.FoundationExtensions;
using Scope.RemoteAR;
using Scope.RemoteAR.UI;
using Scope.RemoteAR.UI.Annotation;
using Scope.SessionFrameRenderer;
using UnityEngine;

/// <summary>
/// Does what the engine does for the renderer's scene: creates its one GameObject with the
/// program and the view factory, the five view prefabs with the components their serialized
/// fields point at, then runs the player loop until the program quits.
/// Usage: SessionFrameRenderer SESSION_FILE FRAMERATE WIDTH HEIGHT INPUT_VIDEO OUTPUT_FILE
/// </summary>
public static class Program
{
    /// <summary>
    /// Main returns 0 whenever PlayerLoop.Run returns, so the exit code carries no result of the
    /// rendering.
    /// </summary>
    public static int Main()
    {
        BuildScene();
        PlayerLoop.Run();
        return 0;
    }

    public static void BuildScene()
    {
        // Prefabs are assets, not scene objects: they hang under an inactive holder.
        var assets = new GameObject("Prefabs");
        // In Unity, components added to an object that is inactive in the hierarchy get no Awake
        // or OnEnable, so the prefabs' view components stay dormant.
        assets.SetActive(false);

        var arrow = Prefab<ArrowAnnotationView>(assets, "ArrowAnnotationView");
        // The arrow's LookAtCamera sits on the prefab root itself, not on a child.
        Serialize(arrow, "LookAtCamera", arrow.gameObject.AddComponent<LookAtCamera>());
        Serialize(arrow, "SelectedVisualization", Child(arrow.gameObject, "Selected"));
        Serialize(arrow, "ArrowMeshRenderer", Child(arrow.gameObject, "Arrow").AddComponent<MeshRenderer>());
        Serialize(arrow, "BindingContext", arrow.gameObject.AddComponent<BindingContext>());

        var cursor = Prefab<CursorAnnotationView>(assets, "CursorAnnotationView");
        Serialize(cursor, "TrailRenderer", cursor.gameObject.AddComponent<TrailRenderer>());
        Serialize(cursor, "SpriteRenderer", Child(cursor.gameObject, "Sprite").AddComponent<SpriteRenderer>());

        var line = Prefab<LineAnnotationView>(assets, "LineAnnotationView");
        Serialize(line, "BindingContext", line.gameObject.AddComponent<BindingContext>());
        Serialize(line, "LineRenderer", line.gameObject.AddComponent<LineRenderer>());

        var highlight = Prefab<HighlightAnnotationView>(assets, "HighlightAnnotationView");
        Serialize(highlight, "SelectedVisualization", Child(highlight.gameObject, "Selected"));
        Serialize(highlight, "SphereCollider", highlight.gameObject.AddComponent<SphereCollider>());
        Serialize(highlight, "SphereMeshRenderer", Child(highlight.gameObject, "Sphere").AddComponent<MeshRenderer>());
        Serialize(highlight, "BindingContext", highlight.gameObject.AddComponent<BindingContext>());
        // The value is boxed as a float, so SetValue only accepts it if Duration is a float field.
        Serialize(highlight, "Duration", 1.5f);

        var speechBubble = Prefab<SpeechBubbleAnnotationView>(assets, "SpeechBubbleAnnotationView");
        Serialize(speechBubble, "BindingContext", speechBubble.gameObject.AddComponent<BindingContext>());
        // The speech bubble's input field lives on a child named Text, and its binder's
        // TextBinding is pointed at the member called Text.
        var input = Child(speechBubble.gameObject, "Text").AddComponent<TMPTouchScreenAwareInputField>();
        input.gameObject.AddComponent<TMPInputFieldBinder>().TextBinding.MemberName = "Text";
        // The field name is lowercase "text", unlike the other field names filled here.
        Serialize(speechBubble, "text", input);

        var program = new GameObject("SessionFrameRenderer");
        // The factory's prefab fields are all set before SessionFrameRendererProgram is added, so
        // the program component joins an object whose factory is already complete.
        var factory = program.AddComponent<PlaybackAnnotationUIControlFactory>();
        Serialize(factory, "ArrowPrefab", arrow.gameObject);
        Serialize(factory, "CursorPrefab", cursor.gameObject);
        Serialize(factory, "LinePrefab", line.gameObject);
        Serialize(factory, "HighlightPrefab", highlight.gameObject);
        Serialize(factory, "SpeechBubblePrefab", speechBubble.gameObject);
        program.AddComponent<SessionFrameRendererProgram>();
    }

    /// <summary>
    /// Creates the prefab object under the holder and returns only the requested component; callers
    /// reach the GameObject through its gameObject property.
    /// </summary>
    static T Prefab<T>(GameObject assets, string name) where T : Component
    {
        var prefab = new GameObject(name);
        // SetParent with false keeps the new object's local position, rotation and scale as they
        // are instead of preserving its world placement.
        prefab.transform.SetParent(assets.transform, false);
        return prefab.AddComponent<T>();
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>
    /// Fills a serialized field, as the engine's scene loader would.
    /// </summary>
    static void Serialize(object target, string field, object value)
    {
        // The lookup searches only the target's runtime type. A name it cannot find leaves
        // GetField null, so the SetValue call throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            .SetValue(target, value);
    }
}
