/*
 * Exposes build metadata such as branch, commit and CI build number, plus flags for CI and release
 * builds, through a provider service.
 */
namespace Scope.Core
{
	public interface IBuildInformation
	{
		string BuildBranch { get; }
		string CommitID { get; }
		string CIBuildNumber { get; }
		bool IsCIBuild { get; }
		bool IsCIReleaseBuild { get; }
		bool IsReleaseBuild { get; }
	}

	public interface IBuildInformationProvider : IService
	{
		IBuildInformation Get { get; }
	}
}
