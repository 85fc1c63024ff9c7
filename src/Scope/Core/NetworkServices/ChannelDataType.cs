/*
 * Kinds of data a network channel carries, from packets to scenario history.
 */
using UnityEngine;

namespace Scope.Core.NetworkServices
{
  public enum ChannelDataType
  {
    Packet,
    Mesh,
    File,
    PointCloud,
    Stills,
    ScenarioChecklists,
    ScenarioHistory
  }
}
