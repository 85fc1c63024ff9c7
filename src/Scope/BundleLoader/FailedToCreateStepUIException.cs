/*
 * Exception carrying a message, thrown when a step's UI data cannot be built.
 */
using System;
using Scope.Core;
using UnityEngine;

namespace Scope.BundleLoader
{
	public class FailedToCreateStepUIException : Exception
	{
		public FailedToCreateStepUIException(string message) : base(message)
		{
		}
	}
}
