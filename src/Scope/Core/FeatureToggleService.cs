/*
 * Loads a feature toggle asset from Unity Resources once, at construction, and exposes its work
 * link flag; construction throws when the asset is missing.
 */
using System;
using UnityEngine;

namespace Scope.Core
{
	public class FeatureToggleService : ServiceBase, IFeatureToggleService
	{
		private readonly FeatureToggleConfig config;

		public FeatureToggleService()
		{
			config = Resources.Load<FeatureToggleConfig>("FeatureToggleConfig");
			if (config == null)
			{
				throw new Exception("Could not find feature toggle config!");
			}
		}

		public bool WorkLinkAllowed => config.WorkLinkAllowed;
	}
}
