/*
 * Registers a step's attachment files with the attachments service while advancing load progress.
 * Each attachment's asset id is resolved to a file path, whose size and name build a
 * ScenarioAttachment tied to the step's id.
 */
namespace Scope.BundleLoader
{
    using Scope.Core;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;
    using UnityEngine;

    public class ScenarioStepAttachmentsBuilder : IScenarioStepAttachmentsBuilder
    {
        readonly IStepLookup stepLookup;
        readonly IScenarioAttachmentsService attachmentsService;
        readonly IAssetFilePathProvider pathProvider;
        readonly IFileSystem fileSystem;

        public ScenarioStepAttachmentsBuilder(IStepLookup stepLookup, IScenarioAttachmentsService attachmentsService, IAssetFilePathProvider pathProvider, IFileSystem fileSystem)
        {
            this.stepLookup = stepLookup ?? throw new ArgumentNullException(nameof(stepLookup));
            this.attachmentsService = attachmentsService ?? throw new ArgumentNullException(nameof(attachmentsService));
            this.pathProvider = pathProvider ?? throw new ArgumentNullException(nameof(pathProvider));
            this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        public async Task Build(IEnumerable<AttachmentData> attachmentData, Guid serializedStepId, float attachmentWeight, ILoadProgress loadProgress)
        {
            // An unknown step returns without adding any progress for its attachments.
            if (!stepLookup.TryGetScopeFlowStep(serializedStepId, out var step))
            {
                return;
            }

            foreach (var attachment in attachmentData)
            {
                try
                {
                    var assetPath = await pathProvider.LoadAssetAsync(attachment.AssetId);
                    var fileSize = fileSystem.GetFileSize(assetPath);
                    var assetFileName = Path.GetFileName(assetPath);
                    // A missing or empty display name falls back to the asset's file name: a path
                    // ending in "guide.pdf" gives "guide.pdf".
                    var fileName = string.IsNullOrEmpty(attachment.FileName) ? assetFileName : attachment.FileName;

                    await attachmentsService.AddAttachmentsAsync(new ScenarioAttachment(
                        assetFileName,
                        assetPath,
                        fileName,
                        step.ID,
                        fileSize
                    ));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    loadProgress.Progress += attachmentWeight;
                }
            }
        }
    }
}
