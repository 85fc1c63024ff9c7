/*
 * Plain settable holder for one step link's UI state: text template, target step as both a guid
 * and an int id, visibility, interactivity and three colors.
 */
using System;
using Newtonsoft.Json;
using Scope.Core;
using UnityEngine;

namespace Scope.BundleLoader
{
	public class StepLinkUIData
	{
		public string TextTemplate { get; set; }

		public Guid StepGuid { get; set; }

		public int StepId { get; set; }

		public bool Visible { get; set; }

		public bool Interactable { get; set; }

		public Color TextColor { get; set; }

		public Color BackgroundColor { get; set; }

		public Color ShadowColor { get; set; }
	}
}
