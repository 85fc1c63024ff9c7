/*
 * A barcode scanner service with start and stop calls, matching start and stop events, and an
 * event that delivers results.
 */
using System;
using Scope.Core;

namespace Scope
{
    public interface IBarcodeScanner : IService
    {
        event EventHandler StartBarcodeScanEvent;
        event EventHandler StopBarcodeScanEvent;
        event EventHandler<ScanBarcodeImageEventArgs> OnResultAvailable;

        void StartBarcodeScan();
        void StopBarcodeScan();
    }
}
