/*
 * A Unity component base for trackable targets that keeps its mode, name, asset paths and primary
 * alignment flag in serialized, inspector-hidden fields and reports detection changes to the SDK.
 * NotifyDetected switches ScopeSDK.sdk.Modality to this Mode when they differ, tells the AR
 * manager tracking was found, raises Detected and only then sets IsCurrentlyDetected, while
 * NotifyLost informs the AR manager before raising Lost. PseudoUniqueID derives an identifier from
 * the tracker index or from hashed settings.
 */
using UnityEngine;
using System;
using Scope;

public abstract class AbstractScopeTrackable : MonoBehaviour, IScopeTrackable
{
    [SerializeField, HideInInspector]
    private Modality _mode;

    [SerializeField, HideInInspector]
    private string _name = "";

    [SerializeField, HideInInspector]
    private string[] _assetPaths = new string[0];

    [SerializeField, HideInInspector]
    private bool _primaryAlignmentTarget;
    
    public event EventHandler Detected;
    public event EventHandler Lost;
    public event EventHandler OnUpdate;

    public Modality Mode
    {
        get { return _mode; }
        set { _mode = value; }
    }

    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }
    
    public string[] AssetPaths
    {
        get
        {
            // On systems whose separator is '/', backslashes are rewritten in place on every read,
            // so the stored array itself changes; "a\b" becomes "a/b".
            if (System.IO.Path.DirectorySeparatorChar == '/' && _assetPaths != null)
            {
                for (int i = 0; i < _assetPaths.Length; i++)
                    _assetPaths[i] = _assetPaths[i].Replace("\\", "/");
            }
            return _assetPaths;
        }
        set { _assetPaths = value; }
    }

    public bool PrimaryAlignmentTarget
    {
        get { return _primaryAlignmentTarget; }
        set { _primaryAlignmentTarget = value; }
    }

    public string DisplayName
    {
        get { return transform.name; }
        set { transform.name = value; }
    }

    public bool IsValid
    {
        // A new instance starts with an empty error and so counts as valid.
        get { return string.IsNullOrEmpty(ValidationError); }
    }

    public string ValidationError { get; set; } = string.Empty;

    public Guid Id { get; set; } = Guid.NewGuid();

    public int? Create2TrackerIndex { get; set; }

    public virtual string PseudoUniqueID
    {
        get
        {
            // A tracker index, even 0, takes precedence over the hashed settings.
            if (Create2TrackerIndex != null)
                return Create2TrackerIndex.Value.ToString();

            // don't use other parameters that change over time or are not set at creation, or are overridden by unique asset paths.
            string arrayStr = ConcatStringArray(AssetPaths);
            // The result is the product of the string hashes of Name, DisplayName and the joined
            // paths, the anonymous-type hash of Mode and the flag, and a fixed string hash;
            // renaming the GameObject changes DisplayName and so changes the ID.
            int uniqueHash = HashCodeFromString.HashString(Name);
            uniqueHash *= HashCodeFromString.HashString(DisplayName);
            uniqueHash *= HashCodeFromString.HashString(arrayStr);
            uniqueHash *= new { Mode, PrimaryAlignmentTarget }.GetHashCode();
            uniqueHash *= HashCodeFromString.HashString("0");
            return uniqueHash.ToString();
        }
    }

    public Transform Transform
    {
        get { return transform; }
    }

    public virtual Vector3 Center
    {
        get
        {
            // Uses the world-space bounds center of a Renderer on this GameObject, falling back to
            // the transform position.
            var xyz = transform.gameObject.GetComponent<Renderer>();
            return xyz == null ? transform.position : xyz.bounds.center;
        }
    }

    public virtual Vector3 Pivot
    {
        // With no Renderer, Center is the transform position, so the local pivot is (0,0,0).
        get { return transform.InverseTransformPoint(Center); }
    }

    public bool IsCurrentlyDetected { get; private set; }

    public void NotifyDetected()
    {
        if (ScopeSDK.sdk.Modality != Mode)
            ScopeSDK.sdk.Modality = Mode;
        ScopeSDK.sdk.ARManager.TrackingFound(Mode);
        if (Detected != null)
            Detected(this, EventArgs.Empty);
        IsCurrentlyDetected = true;
    }

    public void NotifyLost()
    {
        //we dont want to blank the scene in between tracking loss and finding of different trackable types so we notify losing after cleaning the scene
        ScopeSDK.sdk.ARManager.TrackingLost();
        if (Lost != null)
            Lost(this, EventArgs.Empty);
        IsCurrentlyDetected = false;
    }

    public virtual void Update()
    {
        if (OnUpdate != null)
            OnUpdate(this, EventArgs.Empty);
    }

    private string ConcatStringArray(string[] array)
    {
        // Null stays null and an empty array yields an empty string; otherwise entries are joined
        // without separators, so ["ab","c"] and ["a","bc"] give the same text.
        return array == null ? null : array.Length == 0 ? "" : string.Join("", array);
    }

    public override string ToString()
    {
        return string.Format(
        "TrackableType: Mode: {0}, \nName: {1}, \nDisplayName: {2}, \nId: {3}, \nPseudoUniqueId: {4}, \nCreate2TrackerIndex: {5}, \nPrimaryAlignmentTarget: {6}, \nIsTracking: {7}",
        Mode, Name, DisplayName, Id, PseudoUniqueID, Create2TrackerIndex, PrimaryAlignmentTarget,
        IsCurrentlyDetected);
    }
}
