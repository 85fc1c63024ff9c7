/*
 * Defines the fixed set of network channels as shared static IChannelName instances. Each instance
 * pairs a numeric ID with a name.
 */
using UdpKit.Interfaces;

namespace Scope.Core.NetworkServices
{
    class ChannelName : IChannelName
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// The channel IDs run from 1 to 6 with no repeats. The field order does not follow ID order,
    /// so refer to a channel by its field, not by its position.
    /// </summary>
    public class Channels
    {
        public static readonly IChannelName Mesh = new ChannelName()
        {
            Id = 1,
            Name = "Mesh",
        };

        public static readonly IChannelName StillImages = new ChannelName()
        {
            Id = 4,
            Name = "Stills",
        };

        public static readonly IChannelName PointCloudChannel = new ChannelName()
        {
            Id = 3,
            Name = "PointCloud",
        };

        public static readonly IChannelName ScenarioCheckLists = new ChannelName()
        {
            Id = 5,
            Name = "ScenarioCheckLists",
        };

        /// <summary>
        /// The field name and the Name string differ here, because the channel's name is
        /// ScenarioHistory.
        /// </summary>
        public static readonly IChannelName WorkLinkScenarioHistory = new ChannelName()
        {
            Id = 6,
            Name = "ScenarioHistory",
        };

        public static readonly IChannelName File = new ChannelName()
        {
            Id = 2,
            Name = "File",
        };
    }
}
