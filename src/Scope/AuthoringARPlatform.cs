/*
 * AR platform for authoring: it reports trackable targets and video player support, ignores
 * activation, pause and resume, and finds its camera by searching the scene on every access.
 */
using UnityEngine;

namespace Scope
{
	public class AuthoringARPlatform : IARPlatform
	{
		public ARType PlatformType => ARType.Authoring;
		public bool HasTrackableTargets => true;
		public bool SupportsUnityVideoPlayer => true;

		public Camera Camera => Object.FindObjectOfType<AuthoringARCamera>().GetComponent<Camera>();
		
		public void SetActive(bool enable) { }
		public void CopyCameraSettings(Camera source) { }
		public void Pause() { }
		public void Resume() { }
	}
}
