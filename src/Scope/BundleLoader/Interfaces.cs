/*
 * Declares enums used in bundle JSON and two delegate types, one for an asynchronous texture
 * lookup by index and one for a coroutine run on failure. Most of the enums carry
 * StringEnumConverter, so Newtonsoft.Json reads and writes them by their EnumMember strings rather
 * than numbers.
 */
using GLTF.Schema;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader {
  /// <summary>
  /// This enum has no JsonConverter attribute of its own. Its EnumMember strings take effect only
  /// where a StringEnumConverter is applied through serializer settings.
  /// </summary>
  public enum AnchorType {
    [System.Runtime.Serialization.EnumMember(Value = "top")]
    Top = 0,
    [System.Runtime.Serialization.EnumMember(Value = "center")]
    Center = 1,
    [System.Runtime.Serialization.EnumMember(Value = "bottom")]
    Bottom = 2,
  }
  public enum AlignmentType {
    [System.Runtime.Serialization.EnumMember(Value = "left")]
    Left = 0,
    [System.Runtime.Serialization.EnumMember(Value = "middle")]
    Middle = 1,
    [System.Runtime.Serialization.EnumMember(Value = "right")]
    Right = 2,
  }
  /// <summary>
  /// StringEnumConverter uses the EnumMember values. For example, StepStart appears in JSON as
  /// "step-start", and that string is also what is accepted when reading.
  /// </summary>
  [JsonConverter(typeof(StringEnumConverter))]
  public enum Create2ChecklistEventTrigger {
    [System.Runtime.Serialization.EnumMember(Value = "step-start")]
    StepStart = 0,
    [System.Runtime.Serialization.EnumMember(Value = "step-end")]
    StepEnd = 1,
    [System.Runtime.Serialization.EnumMember(Value = "timeline")]
    Timeline = 2,
    [System.Runtime.Serialization.EnumMember(Value = "button")]
    Button = 3,
  }
  /// <summary>
  /// ForceView is 0, so an unset value of this type means force-view.
  /// </summary>
  [JsonConverter(typeof(StringEnumConverter))]
  public enum Create2ChecklistItemPriority {
    [System.Runtime.Serialization.EnumMember(Value = "force-view")]
    ForceView = 0,
    [System.Runtime.Serialization.EnumMember(Value = "passive")]
    Passive = 1,
    [System.Runtime.Serialization.EnumMember(Value = "must-respond")]
    MustRespond = 2,
    [System.Runtime.Serialization.EnumMember(Value = "auto-open")]
    AutoOpen = 3
  }
  /// <summary>
  /// Member names and JSON strings do not always match. For example, MultiSelect is written as
  /// "multi-option-select" and MultiSelect3D as "multi-option-select-3d", so data files must use
  /// the strings.
  /// </summary>
  [JsonConverter(typeof(StringEnumConverter))]
  public enum Create2ChecklistItemType {
    [System.Runtime.Serialization.EnumMember(Value = "text")]
    Text = 0,
    [System.Runtime.Serialization.EnumMember(Value = "check-box")]
    CheckBox = 1,
    [System.Runtime.Serialization.EnumMember(Value = "number")]
    Number = 2,
    [System.Runtime.Serialization.EnumMember(Value = "photo")]
    Photo = 3,
    [System.Runtime.Serialization.EnumMember(Value = "multi-option")]
    MultiOption = 4,
    [System.Runtime.Serialization.EnumMember(Value = "yes-no-option")]
    YesNoOption = 5,
    [System.Runtime.Serialization.EnumMember(Value = "barcode")]
    Barcode = 6,
    [System.Runtime.Serialization.EnumMember(Value = "multi-option-select")]
    MultiSelect = 7,
    [System.Runtime.Serialization.EnumMember(Value = "multi-option-3d")]
    MultiOption3D = 8,
    [System.Runtime.Serialization.EnumMember(Value = "multi-option-select-3d")]
    MultiSelect3D = 9,
  }
  /// <summary>
  /// Quiz is listed first but has the value 1, while Form is 0. As a result,
  /// default(Create2ChecklistType) is Form.
  /// </summary>
  [JsonConverter(typeof(StringEnumConverter))]
  public enum Create2ChecklistType {
    [System.Runtime.Serialization.EnumMember(Value = "quiz")]
    Quiz = 1,
    [System.Runtime.Serialization.EnumMember(Value = "form")]
    Form = 0,
  }
  /// <summary>
  /// Graded and Ungraded map to the "reveal-graded-only" and "reveal-ungraded-only" strings.
  /// </summary>
  [JsonConverter(typeof(StringEnumConverter))]
  public enum Create2RevealAnswersSetting {
    [System.Runtime.Serialization.EnumMember(Value = "reveal-never")]
    Never = 0,
    [System.Runtime.Serialization.EnumMember(Value = "reveal-always")]
    Always = 1,
    [System.Runtime.Serialization.EnumMember(Value = "reveal-graded-only")]
    Graded = 2,
    [System.Runtime.Serialization.EnumMember(Value = "reveal-ungraded-only")]
    Ungraded = 3,
  }
  /// <summary>
  /// Asynchronous lookup that returns a texture for an integer index.
  /// </summary>
  public delegate Task<Texture> GetTextureForIndex(int textureIndex);
  /// <summary>
  /// Failure handler in coroutine form. It takes a ScopeBundleErrorMessage and returns an
  /// IEnumerator to be stepped.
  /// </summary>
  public delegate IEnumerator FailureCoroutine(ScopeBundleErrorMessage message);
}
