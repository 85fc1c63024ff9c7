/*
 * Tracks the user's selected company and raises an event when it changes. It looks up companies by
 * ID and provides the current company's branding and guest account policy, the user's list of
 * companies, and a call-recording permission check.
 */
using System;
using System.Collections.Generic;
using Scope.WebModels;

namespace Scope.Core
{
    public interface ICompanyService : IService
    {
        event EventHandler OnSelectedCompanyUpdated;
        void UpdateSelectedCompany(ICompany company);
        ICompany LookupCompanyByID(int CompanyID);
        ICompany GetCurrentCompany();
        ICompanyBranding GetCurrentCompanyBranding();
        IGuestAccountPolicy GetCurrentCompanyGuestAccountPolicy();
        List<ICompany> GetUserCompanies();
        bool UserCanRecordCallsForAllCompanies();
    }
}
