/*
 * Generic serializer for VoiceControlNode and its subclasses. It copies the command type, the
 * selected or typed command and the two text field references. ComponentType reports T and can be
 * overridden.
 */
using Newtonsoft.Json.Linq;
using Scope.RemoteAR.UI.Voice;
using System;
using UnityEngine;

namespace Scope.BundleLoader.Components {
  internal class VoiceControlNodeSerializer<T> : SimpleSerializer<T> where T : VoiceControlNode {

    /// <summary>
    /// Using nameof keeps these entries matched to the member names if the members are renamed.
    /// </summary>
    private static readonly string[] SERIALIZE_PROPS = new []{
      nameof(VoiceControlNode.voiceCommandType),
      nameof(VoiceControlNode.selectedCommandFromList),
      nameof(VoiceControlNode.voiceCommand),
      nameof(VoiceControlNode.textField),
      nameof(VoiceControlNode.textMeshProField),
    };
    public VoiceControlNodeSerializer(IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer) 
      : base(deserializer, unitySceneSerializer, SERIALIZE_PROPS) {
    }

    public virtual Type ComponentType { get => typeof(T); }
  }
}
