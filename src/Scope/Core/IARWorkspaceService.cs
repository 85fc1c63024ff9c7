/*
 * Contracts for the AR workspace: choosing between the live workspace and stored image snapshots,
 * requesting a precision workspace, storing a local snapshot, and holding pan and zoom state. It
 * also exposes the viewing mode and an event for when it changes. The sharing part reports which
 * side, tech or expert, is the source and whether this device is that source. A swap request is
 * awaited and yields Approved or Rejected, while a separate confirmation event, with Approve and
 * Reject calls, covers the confirming side.
 */
using System;

namespace Scope.Core
{
    public enum ARWorkspaceSharingDirection
    {
        TechIsSource,
        ExpertIsSource
    }
    
    public enum ARWorkspaceSharingDirectionSwapConfirmation
    {
        Approved,
        Rejected
    }
    
    public interface IARWorkspaceService : IService, IARWorkspaceSharing
    {
        ViewingMode ViewingMode { get; }
        event EventHandler ViewingModeChanged;
        void RequestPrecisionWorkspace(bool storeImmediately);
        void SelectLiveWorkspace();
        void SelectWorkspace(IWorkspaceImageSnapshot workspace);
        void StoreLocalWorkspaceSnapshot();
        IPannableAndZoomable PannableAndZoomable { get; }
    }
    
    public interface IARWorkspaceSharing : IService
    {
        bool IsThisDeviceSourceOfARWorkspace { get; }
        ARWorkspaceSharingDirection WorkSpaceSharingDirection { get; }
        event EventHandler<ARWorkspaceSharingDirection> ARWorkspaceSharingDirectionChanged;
        System.Threading.Tasks.Task<ARWorkspaceSharingDirectionSwapConfirmation> InitiateARWorkspaceSharingDirectionSwap();
        
        event EventHandler WorkSpaceDirectionChangeConfirmationRequested;
        void ApproveWorkspaceDirectionChange();
        void RejectWorkspaceDirectionChange();
    }
    
    public interface IPannableAndZoomable
    {
        UnityEngine.Vector2 PanOffset { get; set; }
        UnityEngine.Vector2 ZoomOffset { get; set; }
        float ZoomValue { get; set; }
    }
}
