/*
 * Provides feedback options and submits a feedback result asynchronously.
 */
using System.Threading.Tasks;

namespace Scope.Core
{
    public interface IFeedbackService : IService
    {
        FeedbackOptions FeedbackOptions { get; }

        Task SubmitFeedbackAsync(FeedbackResult result);
    }
}
