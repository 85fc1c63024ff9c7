/*
 * Attaches the UI components parsed for a step to that step's UI, once the step is found through
 * IStepLookup. A single dependency bundle is built from the injected services plus the step ID and
 * template name, and it is shared by every component of the step. Components that implement
 * IStepUIComponentInitializer are awaited one at a time before being added. Each is therefore
 * initialized before it joins the step UI, and the original order is kept.
 */
using System;
using System.Threading.Tasks;
using Scope.Core;

namespace Scope.BundleLoader
{
    public class UITemplateBuilder : IStepUIBuilder
    {
        private readonly IStepLookup stepLookup;
        private readonly ISpriteLoader spriteLoader;
        private readonly IAssetFilePathProvider assetFilePathProvider;
        private readonly ICameraLookup cameraLookup;
        private readonly ICameraBuilder cameraBuilder;
        private readonly IUIVariables uiVariables;
        private readonly IScreenSizeService screenSizeService;
        
        public UITemplateBuilder(IStepLookup stepLookup, ISpriteLoader spriteLoader,
            IAssetFilePathProvider assetFilePathProvider, ICameraLookup cameraLookup,
            ICameraBuilder cameraBuilder, IUIVariables uiVariables, IScreenSizeService screenSizeService)
        {
            this.stepLookup = stepLookup ?? throw new ArgumentNullException(nameof(stepLookup));
            this.spriteLoader = spriteLoader ?? throw new ArgumentNullException(nameof(spriteLoader));
            this.assetFilePathProvider = assetFilePathProvider ?? throw new ArgumentNullException(nameof(assetFilePathProvider));
            this.cameraLookup = cameraLookup ?? throw new ArgumentNullException(nameof(cameraLookup));
            this.cameraBuilder = cameraBuilder ?? throw new ArgumentNullException(nameof(cameraBuilder));
            this.uiVariables = uiVariables ?? throw new ArgumentNullException(nameof(uiVariables));
            this.screenSizeService = screenSizeService ?? throw new ArgumentNullException(nameof(screenSizeService));
        }

        public async Task BuildAsync(IStepUIData uiData)
        {
            // An unknown step ID is ignored silently: no component is initialized or added.
            if (stepLookup.TryGetScopeFlowStep(uiData.StepID, out var scopeStep))
            {
                var dependencies = new StepUIComponentDependencies()
                {
                    StepID = scopeStep.ID,
                    TemplateName = uiData.ActiveTemplateName,
                    CameraLookup = cameraLookup,
                    StepLookup = stepLookup,
                    SpriteLoader = spriteLoader,
                    AssetFilePathProvider = assetFilePathProvider,
                    CameraBuilder = cameraBuilder,
                    UIVariables = uiVariables,
                    ScreenSizeService = screenSizeService
                };
                
                foreach (var component in uiData.Components)
                {
                    // Components without an initializer are added unchanged.
                    if(component is IStepUIComponentInitializer componentInitializer)
                        await componentInitializer.InitializeAsync(dependencies);
                    
                    scopeStep.StepUI.AddComponent(component);
                }
                               
            }
        }
    }
}
