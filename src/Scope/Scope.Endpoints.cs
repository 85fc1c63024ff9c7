/*
 * Picks the server base address and lists the relative REST paths that are appended to it. API_URL
 * is worked out again from the static MODE field on every read, so any change to MODE or
 * CUSTOM_API_URL applies to all later reads. Paths with {0} or {1} take their ids by position, for
 * example through string.Format.
 */
namespace Scope {
  public static class Endpoints {
    // Modes (Staging vs Production)
    public enum APIMode {
      PRODUCTION,
      STAGING,
      CUSTOM_API_URL
    };

    /// <summary>
    /// A mutable static that is not cached anywhere here, so it can be switched at run time.
    /// </summary>
    public static APIMode MODE = APIMode.PRODUCTION;

    // Main API URLs
    public const string STAGING_API_URL = "https://staging.api.example";
    public const string PRODUCTION_API_URL = "https://cms.api.example";
    /// <summary>
    /// Not const, so it can be changed at run time. It is returned only when MODE is
    /// CUSTOM_API_URL.
    /// </summary>
    public static string CUSTOM_API_URL = "http://0.0.0.0:3000";

    /// <summary>
    /// Computed on each access, not stored, so it always follows the current MODE.
    /// </summary>
    public static string API_URL => GetApiURL();

    public static string GetApiURL() {
      return GetApiURL(MODE);
    }
    public static string GetApiURL(APIMode mode) {
      switch (mode) {
        case APIMode.STAGING:
          return STAGING_API_URL;
        case APIMode.CUSTOM_API_URL:
          return CUSTOM_API_URL;
        // Any other mode value, including an integer cast to APIMode that names no listed member,
        // falls back to production.
        default:
          return PRODUCTION_API_URL;
      }
    }

    // Number is seconds
    public const float UPLOAD_TIMEOUT = 3600; // 1 hour

    /// <summary>
    /// The path constants below spell out v2 as literal text, so changing this value does not
    /// change them.
    /// </summary>
    public const string API_VERSION = "v2";

    // Api endpoints -- format: /api/v2/RESOURCE_NAME/ACTION_NAME.json

    // Auth
    public const string LOGIN_API_URL = "/api/v2/users/sign_in.json";

    // Get license key URL
    public const string GET_LICENSE_KEY_API_URL = "/api/v2/license_key.lic";

    // Scenario URLs
    public const string GET_SCENARIOS_API_URL = "/api/v2/scenarios.json?company_id={0}";
    public const string POST_NEW_SCENARIO_API_URL = "/api/v2/scenarios.json";
    public const string POST_AR_BUNDLE = "/api/v2/scenarios/{0}/bundles.json";
    public const string POST_AR_CONTENT = "/api/v2/scenarios/{0}/versions.json";
    public const string GET_SCENARIO = "/api/v2/scenarios/{0}.json";
    public const string GET_AR_CONTENT_VERSIONS = "/api/v2/scenarios/{0}/versions.json";
    /// <summary>
    /// {0} fills the scenarios segment and {1} the versions segment. This string is identical to
    /// DELETE_SCENARIO_VERSION_API_URL.
    /// </summary>
    public const string GET_AR_CONTENT_VERSION = "/api/v2/scenarios/{0}/versions/{1}.json";
    public const string DELETE_SCENARIO_VERSION_API_URL = "/api/v2/scenarios/{0}/versions/{1}.json";

    // Tag URLs
    public const string GET_ALL_TAGS_API_URL = "/api/v2/tags.json?company_id={0}";

    // Asset URLs
    public const string SCENE_ASSET_API_URL = "/api/v2/scenarios/{0}/unity_ar_scenes/{1}/scene_assets";

    //Photo URLs
    public const string CREATE_PHOTO_API_URL = "/api/v2/photos/?company={0}";
    public const string GET_PHOTO_API_URL = "/api/v2/photos/{0}.json";
    public const string PHOTO_IMAGE_FIELD = "photo[image]";

    //ScenarioSession URLs
    public const string NEW_SESSION_UPLOAD_URL = "/api/v2/scenario_sessions.json";
    public const string SESSION_UPLOAD_URL = "/api/v2/scenario_sessions/{0}/update.json";
    public const string SESSION_GET_URL = "/api/v2/scenario_sessions/{0}.json";
    public const string SESSION_LIST_URL = "/api/v2/scenario_sessions.json?&scenario_id={0}&ar_content_version={1}";

    public const string ARCONTENT_SCHEMA_URL = "/api/v2/ar_contents/{0}/ar_content_sequence.json";
    public const string WORKINSTRUCTION_EVENT_URL = "/api/v2/ar_contents/{0}/work_instruction_events.json";

    /// <summary>
    /// static readonly rather than const, so callers read the value at run time instead of having
    /// it copied in at compile time.
    /// </summary>
    public static readonly string APPLICATION_INFO = "/api/v2/application_info.json";
  }
}
