/*
 * Builds alignment step data from sequence metadata and trackables, given the bundle data version.
 */
using System.Collections.Generic;
using Scope.Core;

namespace Scope.BundleLoader
{
	public interface IAlignmentStepDataBuilder
	{
		void Build(SequenceExtensionData sequenceExtensionData, IEnumerable<IScopeTrackable> trackables, int dataVersion);
	}
}
