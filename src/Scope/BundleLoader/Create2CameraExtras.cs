using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	///<summary>The implementation of ICreate2CameraExtras</summary>
	public class Create2CameraExtras : ICreate2CameraExtras
	{
		/// <summary>
		/// JSON key read from a camera's extras; when absent the flag stays false.
		/// </summary>
		public const string IS_INTERACTIVE_MODE_CAMERA_EXTRA_KEY = "isInteractiveModeCamera";
		/// <summary>
		/// Gets or sets wether or not this camera should support interactive mode.  Defaults to false.
		/// </summary>
		[JsonProperty(IS_INTERACTIVE_MODE_CAMERA_EXTRA_KEY)]
		public bool IsInteractiveModeCamera { get; set; }
	}
}
