/*
 * Groups the step id and the services that step UI components get during initialization; being a
 * struct, it is copied when passed.
 */
using Scope.Core;

namespace Scope.BundleLoader
{
	public struct StepUIComponentDependencies
	{
		public int StepID { get; set; }
		public string TemplateName { get; set; }
		public ICameraLookup CameraLookup { get; set; }
		public IStepLookup StepLookup { get; set; }
		public ISpriteLoader SpriteLoader { get; set; }
		public IAssetFilePathProvider AssetFilePathProvider { get; set; }
		public ICameraBuilder CameraBuilder { get; set; }
		public IUIVariables UIVariables { get; set; }
		public IScreenSizeService ScreenSizeService { get; set; }
	}
}
