/*
 * Data shapes for feedback: option lists for two paths, and a result holding a session id, the
 * chosen option ids per path and free text.
 */
namespace Scope.Core
{
	public class FeedbackOption
	{
		public string ID { get; set; }
		public string Text { get; set; }
	}

	public class FeedbackOptions
	{
		/// <summary>
		/// Both lists start as empty arrays, so readers can loop over them with no null check when
		/// nothing is assigned.
		/// </summary>
		public FeedbackOption[] BadPathOptions { get; set; } = new FeedbackOption[0];
		public FeedbackOption[] CommonPathOptions { get; set; } = new FeedbackOption[0];
	}

	public class FeedbackResult
	{
		public string SessionId { get; set; }
		public string[] BadPathSelections { get; set; }
		public string[] CommonPathSelections { get; set; }
		public string AdditionalInfo { get; set; }
	}
}
