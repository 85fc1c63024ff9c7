namespace Scope.Core
{
    /// <summary>
    /// Strings kept in the player prefs through ScopePlayerPrefs, so any thread may use it once
    /// ScopePlayerPrefs is attached to the main thread.
    /// </summary>
    public class PlayerPrefsStringStore : IKeyValueStore<string>
    {
        private readonly ScopePlayerPrefs prefs;

        public PlayerPrefsStringStore(ScopePlayerPrefs prefs)
        {
            this.prefs = prefs;
        }

        public bool HasKey(string key) => prefs.HasKey(key);

        public void Delete(string key) => prefs.DeleteKey(key);

        public string Get(string key) => prefs.GetString(key);

        public void Set(string key, string value) => prefs.SetString(key, value);

        public string GetOrDefault(string key, string defaultValue) => prefs.GetString(key, defaultValue);
    }
}
