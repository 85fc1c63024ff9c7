/*
 * Describes one region by ID and name, says whether it is global, and lists its Zeus and TURN
 * server configurations.
 */
using System.Collections.Generic;
using Scope.Core.NetworkServices.Turn;

namespace Scope.Core.NetworkServices
{
    public interface IRegionConfiguration
    {
        int ID { get; }
        string Region { get; }
        bool IsGlobal { get; }

        IEnumerable<IZeusConfiguration> ZeusServers { get; }
        IEnumerable<ITurnConfiguration> TurnServers { get; }

        /// <summary>
        /// The override methods take an address and port, plus a certificate for Zeus or a username
        /// and password for TURN, in place of the configured server.
        /// </summary>
        void OverrideZeus(string address, ushort port, string certificate);
        void OverrideTurn(string address, ushort port, string username, string password);
    }
}
