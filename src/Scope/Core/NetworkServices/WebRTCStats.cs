/*
 * Holds one snapshot of WebRTC audio, video and network statistics for serialization with
 * Newtonsoft.Json. The outer class is opt-in, so only the five JsonProperty fields are written,
 * under names such as "videoReceiver". Each nested type serializes all of its fields under their
 * own field names.
 */
using Newtonsoft.Json;

namespace Scope.Core.NetworkServices
{
  [JsonObject(MemberSerialization.OptIn)]
  public class WebRTCStats
  {
    [JsonObject(MemberSerialization.Fields)]
    public class AudioSenderStats
    {
      public double AudioLevel;
      public double TotalAudioEnergy;
      public double TotalSamplesDuration;
      public uint PacketsSent;
      public ulong BytesSent;
    }

    [JsonObject(MemberSerialization.Fields)]
    public struct AudioReceiverStats
    {
      public double AudioLevel;
      public double TotalAudioEnergy;
      public double TotalSamplesReceived;
      public double TotalSamplesDuration;
      public uint PacketsReceived;
      public uint PacketsLost;
      public ulong BytesReceived;
      public double JitterBufferDelay;
    }

    [JsonObject(MemberSerialization.Fields)]
    public struct NetworkStats
    {
      public double AvailableOutgoingBitrate;
      public double TotalRoundTripTime;
      public ulong ResponsesReceived;
    }

    [JsonObject(MemberSerialization.Fields)]
    public struct VideoReceiverStats
    {
      public long TrackStatsTimestampUs;
      public uint FramesReceived;
      public uint FramesDropped;
      public uint PacketsReceived;
      public int PacketsLost;
      public ulong BytesReceived;
      public uint FramesDecoded;
      public uint FrameHeight;
      public uint FrameWidth;
      public uint FramesPerSecond;
    }

    [JsonObject(MemberSerialization.Fields)]
    public struct VideoSenderStats
    {
      public long TrackStatsTimestampUs;
      public uint FramesSent;
      public uint HugeFramesSent;
      public uint KeyFramesEncoded;
      public uint PacketsSent;
      public ulong BytesSent;
      public uint FramesEncoded;
      public uint FrameHeight;
      public uint FrameWidth;
    }

    [JsonProperty("videoReceiver")]
    public VideoReceiverStats videoReceiverStats;

    [JsonProperty("videoSender")]
    public VideoSenderStats videoSenderStats;

    [JsonProperty("audioReceiver")]
    public AudioReceiverStats audioReceiverStats;

    [JsonProperty("audioSender")]
    public AudioSenderStats audioSenderStats;

    /// <summary>
    /// This is a struct, so it holds zeroed values even though the constructor never assigns it.
    /// </summary>
    [JsonProperty("network")]
    public NetworkStats networkStats;

    /// <summary>
    /// Assigning the struct fields here only resets them to zero values. The AudioSenderStats
    /// assignment is the only one that creates an object which would otherwise be missing and
    /// serialize as null.
    /// </summary>
    public WebRTCStats()
    {
      audioReceiverStats = new AudioReceiverStats();
      audioSenderStats = new AudioSenderStats();
      videoReceiverStats = new VideoReceiverStats();
      videoSenderStats = new VideoSenderStats();
    }
  }
} // namespace Scope.Core.NetworkServices
