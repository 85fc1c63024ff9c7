/*
 * Loads textures for asset ids by running a coroutine that reads the file through
 * UnityWebRequestTexture, with a TaskCompletionSource connecting the coroutine to async callers.
 * The shared scenario media cache is checked before loading and again after it. If an overlapping
 * load already stored a texture, that one wins and the new copy is destroyed. Invalid ids return
 * null, and failed loads are logged, return null and are not cached.
 */
using Scope.Core;
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Loads from file system using UnityWebRequest, which is slow as it does a pointless web request
	/// and fires a "load texture" event which spams the logs.
	/// </summary>
	public class UnityWebRequestTextureLoader : AssetLoader<Texture2D>, ITextureLoader
	{
		public UnityWebRequestTextureLoader(
			IBundleDirectoryProvider bundleDirectoryProvider,
			IFileSystem fileSystem,
			Func<ICoroutineExecutor> coroutineExecutorGetter,
			IScenarioMediaCache scenarioMediaCache
		)
			: base(bundleDirectoryProvider, fileSystem)
		{
			this.scenarioMediaCache = scenarioMediaCache ?? throw new ArgumentNullException("scenarioMediaCache");
			this.coroutineExecutorGetter = coroutineExecutorGetter
				?? throw new ArgumentNullException("coroutineExecutorGetter");
		}

		public async override Task<Texture2D> LoadAssetAsync(AssetId id)
		{
			return await LoadTextureAsync(id, false);
		}

		public async Task<Texture2D> LoadTextureAsync(AssetId id, bool nonReadable)
		{
			if (!id.Valid)
			{
				return null;
			}

			if (scenarioMediaCache.TextureLookup.TryGetValue(id, out Texture2D texture))
			{
				return texture;
			}

			try
			{
				var filepath = GetPath(id);
				var tcs = new TaskCompletionSource<Texture2D>();
				var job = new Job(filepath, tcs, nonReadable);
				// The executor is fetched through the getter on every load, not at construction.
				coroutineExecutorGetter().StartCoroutine(job.Run());
				// This resumes when Job sets a result or an exception. An exception is thrown here
				// and handled by the catch below.
				var loadedTexture = await tcs.Task;
				// Only successful loads are cached; if a concurrent load of the same id cached a
				// texture first, that one is returned and this copy is destroyed.
				if (scenarioMediaCache.TextureLookup.TryGetValue(id, out Texture2D cachedTexture))
				{
					UnityEngine.Object.Destroy(loadedTexture);
					return cachedTexture;
				}
				scenarioMediaCache.TextureLookup.Add(id, loadedTexture);
				return loadedTexture;
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
				return null;
			}
		}

		private readonly IScenarioMediaCache scenarioMediaCache;
		private readonly Func<ICoroutineExecutor> coroutineExecutorGetter;

		private class Job
		{
			private TaskCompletionSource<Texture2D> tcs;
			private string filepath;
			private bool nonReadable;

			public Job(string filepath, TaskCompletionSource<Texture2D> tcs, bool nonReadable)
			{
				this.filepath = filepath;
				this.tcs = tcs;
				this.nonReadable = nonReadable;
			}

			public IEnumerator Run()
			{
				// The request is given a file URI built by prefixing the local path.
				var uri = "file:///" + filepath;
				using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(uri, nonReadable))
				{
					yield return uwr.SendWebRequest();

					if (uwr.result != UnityWebRequest.Result.Success)
					{
						// A request that does not succeed becomes an exception carrying the
						// request's error text.
						tcs.SetException(new Exception(uwr.error));
					}
					else
					{
						var tex = DownloadHandlerTexture.GetContent(uwr);
						// A successful request that yields no texture is also turned into an
						// exception, so the caller never receives a null texture as a result.
						if (tex == null)
						{
							tcs.SetException(new Exception($"Failed to get texture (unknown error)"));
						}
						else
						{
							tcs.SetResult(tex);
						}
					}
				}
			}
		}
	}
}
