/*
 * Lets a user list their companies and read or change the current company.
 */
using System.Collections.Generic;

namespace Scope.Core
{
	public interface ICompanyUser
	{
		ICompany CurrentCompany { get; set; }
		List<ICompany> GetCompanies();
	}
}
