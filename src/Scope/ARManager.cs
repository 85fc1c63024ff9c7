/*
 * Relays AR tracking state changes to subscribers. Callers report that tracking was lost or found;
 * the class updates its flags first and then raises the matching event, so handlers already see
 * the new state. It also forwards visibility refresh requests, and it creates and empties a
 * temporary folder for image target datasets.
 */
using System;
using UnityEngine;

namespace Scope
{
    public class ARManager
    {

        private Action OnTrackingLostInvoker;
        public event Action OnTrackingLost
        {
            add
            {
                this.OnTrackingLostInvoker += value;
            }

            remove
            {
                this.OnTrackingLostInvoker -= value;
            }
        }

        private Action<Modality> OnTrackingFoundInvoker;
        public event Action<Modality> OnTrackingFound
        {
            add
            {
                this.OnTrackingFoundInvoker += value;
            }

            remove
            {
                this.OnTrackingFoundInvoker -= value;
            }
        }

        public event Action VisibilityRefreshRequested;

        public bool HasTrackedDuringSession { get; private set; }

        public bool IsTracking { get; private set; }

        public void TrackingLost()
        {
            this.IsTracking = false;
            this.OnTrackingLostInvoker?.Invoke();
        }

        public void TrackingFound(Modality mode)
        {
            // HasTrackedDuringSession is only ever set here and nothing in this class clears it,
            // so it stays true after a later TrackingLost.
            this.IsTracking = this.HasTrackedDuringSession = true;
            this.OnTrackingFoundInvoker?.Invoke(mode);
        }

        public void RequestVisibilityRefresh()
        {
            this.VisibilityRefreshRequested?.Invoke();
        }

        public static string TempDir
        {
            get
            {
                var dir = FileHelper.LibraryPath("ImageTargetDatasets");
                // The folder is created on demand, so every read of TempDir leaves it existing;
                // ClearTempImgTargetDataDir relies on this before deleting contents.
                if (!UnifiedIO.Directory.Exists(dir))
                {
                    UnifiedIO.Directory.Create(dir);
                }
                return dir;
            }
        }

        public static void ClearTempImgTargetDataDir()
        {
            UnifiedIO.Directory.DeleteContents(TempDir);
        }
    }
}
