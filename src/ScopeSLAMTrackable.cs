using UnityEngine;
using Scope;

/// <summary>
/// A Scope Trackable is a target that can be detected in the camera feed.
///
/// An image target can be detected in monocular slam
/// an object target can be detected in monocular slam or binocular slam etc.
/// </summary>
public class ScopeSLAMTrackable : AbstractScopeTrackable, IScopeSLAMTrackable
{
    
}
