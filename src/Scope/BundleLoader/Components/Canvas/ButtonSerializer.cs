/*
 * Rebuilds a UI Button from JSON. Navigation comes first, through NavigationSerializer. The base
 * class then copies transition, colors and targetGraphic, and the selected color is last set equal
 * to the pressed color.
 */
using Newtonsoft.Json.Linq;
using Scope.BundleLoader.Components.Canvas;
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Scope.BundleLoader.Components.Canvas {

  internal class ButtonSerializer : SimpleSerializer<Button> {
    private readonly IGLTFSceneImportContext importer;

    private static readonly string[] SERIALIZE_PROPS = new []{
      "transition",
      "colors",
      "targetGraphic",
    };

    public ButtonSerializer(IGLTFSceneImportContext importer, IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer) : base(deserializer, unitySceneSerializer, SERIALIZE_PROPS) {
      this.importer = importer ?? throw new ArgumentNullException(nameof(importer));
    }

    public override async Task DeserializeAsync(Button component, JObject json) {
      component.navigation = NavigationSerializer.Deserialize(importer, json["navigation"]);
      await base.DeserializeAsync(component, json);
      // ColorBlock is a struct, so it is copied out, changed and assigned back. The assignment is
      // what applies it to the button. This runs after the base pass so the copied colors are
      // already in place.
      var colorBlock = component.colors;
      colorBlock.selectedColor = colorBlock.pressedColor;
      component.colors = colorBlock;
    }
  }
}
