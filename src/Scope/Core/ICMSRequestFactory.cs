/*
 * Asynchronous CMS requests: fetching contacts, posting logs and feedback, accepting PIN
 * invitations and inviting users. It also covers uploading PNGs, downloading images without
 * authorization, and updating scenario and quiz details or fetching an active quiz session. The
 * scenario calls take a cancellation token, which two of them default to none.
 */
using JetBrains.Annotations;
using Newtonsoft.Json.Linq;
using Scope.Core.NetworkServices;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Scope.WebModels;
using System.Threading;

namespace Scope.Core
{
    /// <summary>RequestFactory to request information from CMS</summary>
    public interface ICMSRequestFactory : IService
    {
        Task<IEnumerable<ContactWebModel>> ContactsRequestAsync();

        Task<bool> PostScopeLogs([NotNull] JObject log);

        /// <summary>
        /// Under JetBrains annotations, ItemCanBeNull states that the task's awaited result may be
        /// null.
        /// </summary>
        [ItemCanBeNull]
        Task<bool> PostFeedback(
            int qualityRating,
            int efficiency,
            string comment,
            string bitrate,
            string deviceUniqueIdentifier,
            IRegisteredCall lastRegisteredCall);

        Task<IAcceptPINInvitationResponse> AcceptPINInvitation(string pin);
        Task<IOneClickInviteResponse> InviteUser(IOneClickInvite data);
        Task<PhotoIdentifier> UploadPNG(byte[] pngBytes, string fileName);
        Task<byte[]> RequestImageBytesUnauthorized(string imageUrl);
        Task UpdateScenarioDetails(IScenarioDescription scenario, CancellationToken cancellationToken = default);
        Task UpdateScenarioQuizDetails(IScenarioDescription scenario, CancellationToken cancellationToken = default);
        /// <summary>
        /// Unlike the two calls above, the cancellation token here has no default and must be
        /// passed.
        /// </summary>
        Task<IScenarioSessionDescription> GetActiveQuizSession(IScenarioDescription scenario, CancellationToken cancellationToken);
    }
}
