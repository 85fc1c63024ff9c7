/*
 * Describes one scenario: its ids, owning company, latest published content, quiz info, per-user
 * progress and local cache state. Company, LastPublishedContent, Cached and LastLoadTime are the
 * only members settable through this interface; the rest are read-only.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Scope.Core
{
	public interface IScenarioDescription
	{
		int Version { get; }
		int Id { get; }
		string UniqueID { get; }
		int CompanyId { get; }
		ICompany Company { get; set; }
		string Name { get; }
		string LastPublishedContentURL { get; }
		IArContentDescription LastPublishedContent { get; set; }
		bool HasQuiz { get; }
		int ActiveWorkInstructionSessionsCount { get; }
		string CreateVersion { get; }
		bool Cached { get; set; }
		/// <summary>
		/// Nullable, so a description can carry no load time at all.
		/// </summary>
		DateTime? LastLoadTime { get; set; }
		string GraphQLId { get; }
		long CacheVersion { get; }
		IScenarioQuizInfo QuizInfo { get; }
		IScenarioPersistentPerUserInfo PersistentPerUserInfo { get; }
	}
}
