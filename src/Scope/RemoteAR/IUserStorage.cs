namespace Scope.RemoteAR
{
    /// <summary>
    /// Key-value setting storage that persists across sessions.
    /// </summary>
    public interface IUserStorage : Scope.Core.IService
    {
        /// <summary>
        /// Get a setting from storage
        /// If not found, return fallback
        /// </summary>
        /// <typeparam name="T">The type of the setting to fetch</typeparam>
        /// <param name="setting">The name of the setting</param>
        /// <param name="fallback">The default to use if setting not found</param>
        /// <returns>The setting or fallback</returns>
        T Get<T>(string setting, T fallback = default(T));

        /// <summary>
        /// Store a setting
        /// </summary>
        /// <typeparam name="T">The type of the setting to store</typeparam>
        /// <param name="setting">The name of the setting</param>
        /// <param name="value">The value to store</param>
        void Set<T>(string setting, T value);
    }
}
