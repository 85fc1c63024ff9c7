/*
 * Combines branding and guest-account expiry policy with a company's id, name, permalink and
 * call-recording flag.
 */
namespace Scope.Core
{
	public interface ICompany : ICompanyBranding, IGuestAccountPolicy
	{
		int ID { get; }
		string Name { get; }
		string Permalink { get; }
		bool CanRecordCalls { get; }
	}
}
