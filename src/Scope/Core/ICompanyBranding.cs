namespace Scope.Core
{
	/// <summary>
	/// Branding assets for a company.
	/// </summary>
	public interface ICompanyBranding
	{
		/// <summary>
		/// URL to an image to be used for branding.
		/// </summary>
		string BrandingLogoURL { get; }
	}
}
