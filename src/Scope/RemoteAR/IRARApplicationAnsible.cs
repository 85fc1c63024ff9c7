/*
 * Networked application state with a Start call, an owner string, attachment and ownership flags,
 * its Unity GameObject, and a settable transmit mode whose changes are reported through a callback
 * event.
 */
using System;
using UnityEngine;

namespace Scope.RemoteAR
{
    public interface IRARApplicationAnsible
    {
        void Start();

        event Action<TransmitMode> TransmitModeChangedCallback;
        TransmitMode TransmitMode { get; set; }
        string Owner { get; set; }

        bool EntityIsAttached { get; }
        bool EntityIsOwner { get; }
        GameObject GameObject { get; }
    }
}
