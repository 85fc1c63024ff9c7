/*
 * Sends Airbrake notices through the app's own AirbrakeRequest instead of the base client's HTTP
 * handler. NotifyAsync hides the base method, so it runs only when called through this type. It
 * checks credentials, drops null notices and ignored environments, and turns any send failure into
 * an Ignored response. NoticeSerializer shrinks oversized notices before they are sent.
 */
using System;
using Sharpbrake.Client;
using Sharpbrake.Client.Model;
using System.Threading.Tasks;
using Scope.Requests;
using Newtonsoft.Json;

namespace Scope.Core.Logging
{
  public class ScopeAirbrakeNotifier : AirbrakeNotifier
  {
    private readonly AirbrakeConfig config;
    private readonly IWWWFactory wwwFactory;

    public ScopeAirbrakeNotifier(AirbrakeConfig config, IWWWFactory wwwFactory, IHttpRequestHandler httpRequestHandler = null) : base(config, httpRequestHandler)
    {
      this.config = config;

      this.wwwFactory = wwwFactory ?? throw new ArgumentNullException(nameof(wwwFactory));
    }

    public async new Task<AirbrakeResponse> NotifyAsync(Notice notice)
    {
      // Missing credentials throw outside the try block, so unlike other failures they fault the
      // returned task.
      if (string.IsNullOrEmpty(config.ProjectId))
      {
        UnityEngine.Debug.Log("Project Id is required");
        throw new Exception("Project Id is required");
      }

      if (string.IsNullOrEmpty(config.ProjectKey))
      {
        UnityEngine.Debug.Log("Project Key is required");
        throw new Exception("Project Key is required");
      }

      try
      {
        if (notice == null)
        {
          return new AirbrakeResponse() { Status = RequestStatus.RequestError };
        }

        // Ignored environments, such as Editor and OnPrem set by AirbrakeEventNotifier, return
        // here without sending a request.
        if (Utils.IsIgnoredEnvironment(config.Environment, config.IgnoreEnvironments))
        {
          UnityEngine.Debug.Log($"Ignoring notice for environment: {config.Environment}");
          return new AirbrakeResponse() { Status = RequestStatus.RequestError };
        }

        string requestUri = Utils.GetRequestUri(config.ProjectId, config.ProjectKey, config.Host);

        AirbrakeResponse airbrakeResponse;
        try
        {
          Response<AirbrakeResponse> r = await new AirbrakeRequest(notice.ToJsonString(), requestUri).Execute(null, true);
          // A failed status that carries an error message becomes a ServiceException. The catch
          // just below turns it into Ignored.
          if (!r.ResponseMessage.IsSuccessStatusCode &&
            r.Error != null &&
            !string.IsNullOrEmpty(r.Error.Message))
          {
            throw new ServiceException(r.Error.Message, r.Error.RawErrorCode);
          }
          airbrakeResponse = r.Content;
          // Only HTTP 201 Created counts as Success. Any other status that reaches this line is
          // reported as Ignored.
          airbrakeResponse.Status = r.ResponseMessage.StatusCode == System.Net.HttpStatusCode.Created
                ? RequestStatus.Success
                : RequestStatus.Ignored;
        }
        catch (Exception)
        {
          // So sad - Not much to do here. We failed to notify. Let's move on.
          return new AirbrakeResponse() { Status = RequestStatus.Ignored };
        }

        UnityEngine.Debug.Log($"Notice was registered: {airbrakeResponse.Url}");
        return airbrakeResponse;
      }
      catch (Exception ex)
      {
        // So sad - Not much to do here. We failed to notify. Let's move on.
        UnityEngine.Debug.Log($"Exception: {ex.Message}:\n{ex.StackTrace}");
        return new AirbrakeResponse() { Status = RequestStatus.Ignored };
      }
    }
  }

  internal static class NoticeSerializer
  {
    public static string ToJsonString(this Notice notice)
    {
      string serialized = JsonConvert.SerializeObject(notice);
      // While the JSON is longer than 64000 characters, environment vars, params and session are
      // truncated again with a halving cutoff: 1024, 512, and so on down to 8 across the 8 passes.
      // The notice itself is changed by this. If the JSON is still too long after the eighth pass,
      // the last serialization is returned as it is.
      for (int i = 0; serialized.Length > 64000 && i < 8; serialized = JsonConvert.SerializeObject(notice), ++i)
      {
        int newCutOff = 1024 / (int)Math.Pow(2, i);
        notice.EnvironmentVars = Utils.TruncateParameters(notice.EnvironmentVars, newCutOff);
        notice.Params = Utils.TruncateParameters(notice.Params, newCutOff);
        notice.Session = Utils.TruncateParameters(notice.Session, newCutOff);
      }

      return serialized;
    }
  }
}
