/*
 * Stores per-user settings: each value is serialized, encrypted with the user's key and saved
 * under a hashed key built from the CMS domain, the user permalink and the setting name. Reads
 * fall back to an older unhashed key, while writes use only the new key. The user is fetched from
 * the provider on every call, so keys follow the current user.
 */
using System;
using Scope.Core;
using UnityEngine;

namespace Scope.RemoteAR
{
	public class SecureUserStorage : ServiceBase, IUserStorage
	{
		private readonly IKeyValueStore<string> store;
		private readonly IUserProvider userProvider;
		private readonly IStringCipher cipher;
		private readonly IStringSerializer serializer;
		private readonly ICMSConfiguration serverConfig;
		
		/// <summary>
		/// This is the cipher password whenever there is no user or the user's encryption key is
		/// empty.
		/// </summary>
		public const string FALLBACK_ENCRYPTION_KEY = "FALLBACK_ENCRYPTION_KEY_PLACEHOLDER";

		private IUser User => userProvider.User;

		private string GetKey(string setting)
		{
			// Domain d, permalink p and setting s hash the text "d_p_s"; with no user the text
			// becomes "d__s".
			return $"{serverConfig.CMSDomain}_{User?.PermaLink}_{setting}".ToMD5();
		}

		private string GetFallbackKey(string setting)
		{
			return $"{User?.PermaLink}_{setting}";
		}

		private string GetEncryptionKey()
		{
			if (string.IsNullOrEmpty(User?.EncryptionKey)) return FALLBACK_ENCRYPTION_KEY;
			return User?.EncryptionKey;
		}
		
		public SecureUserStorage(IKeyValueStore<string> store, IUserProvider userProvider, IStringSerializer serializer, IStringCipher cipher, ICMSConfiguration serverConfig)
		{
			this.userProvider = userProvider;
			this.store = store;
			this.cipher = cipher;
			this.serializer = serializer;
			this.serverConfig = serverConfig;
		}
		
		public T Get<T>(string setting, T fallback = default(T))
		{
			
			// A missing key and any decrypt or deserialize exception both return fallback, but
			// only the exception is logged.
			if (!TryGetInternal(setting, out var encryptedValue)) return fallback;
			try
			{
				var raw = cipher.Decrypt(encryptedValue, GetEncryptionKey());
				return serializer.Deserialize<T>(raw);
			}
			catch (Exception ex)
			{
				Debug.LogError($"[{nameof(SecureUserStorage)}] - {nameof(Get)} - Failed to deserialize setting {setting} for user {User?.PermaLink}: {ex}");
				return fallback;
			}
		}

		private bool TryGetInternal(string setting, out string found)
		{
			var key = GetKey(setting);

			if (!store.HasKey(key))
			{
				// It is possible the process that used this API has not yet been updated and is still using the old
				// key style; if this key is not found, try the old key style before failing
				key = GetFallbackKey(setting);

				if (!store.HasKey(key))
				{
					found = null;
					return false;
				}
			}

			found = store.Get(key);

			return true;
		}

		public void Set<T>(string setting, T value)
		{
			// A value first read from the old key is stored under the new key here, and the old
			// entry is left in place.
			var key = GetKey(setting);
			
			try
			{
				var raw = serializer.Serialize(value);
				var encryptedValue = cipher.Encrypt(raw, GetEncryptionKey());
				store.Set(key, encryptedValue);
			}
			catch (Exception ex)
			{
				Debug.LogError($"[{nameof(SecureUserStorage)}] - {nameof(Set)} - Failed to serialize setting {setting} for user {User?.PermaLink}: {ex}");
				// Unlike Get, failures here are rethrown after logging.
				throw;
			}
		}
	}
}
