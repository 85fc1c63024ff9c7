using Scope.WebModels;
namespace Scope
{
    /// <summary>
    /// License checks per company or across every company of the current user.
    /// </summary>
    public interface ILicenseData
    {
        
        // Returns whether *this* `Context.Company` has a license of the provided `LicenseType`.
        bool CompanyHasValidKeyOfType(string company, LicenseType licenseType);

        /// <summary>
        /// Returns whether the current user has a valid license for any company of the provided `LicenseType`
        /// </summary>
        /// <returns><c>true</c>, if valid key of type was hased, <c>false</c> otherwise.</returns>
        /// <param name="licenseType">License type.</param>
        bool HasValidKeyOfType(LicenseType licenseType);
    }
}
