/*
 * An offline mode flag with a change event; entering offline mode is immediate, while leaving it
 * is awaited.
 */
using System;
using System.Threading.Tasks;

namespace Scope.Core
{
    public interface IOfflineModeable : IService
    {
        event EventHandler OnOfflineModeChanged;
        bool InOfflineMode { get; }
        void GoIntoOfflineMode();
        Task GoOutOfOfflineModeAsync();
    }
}
