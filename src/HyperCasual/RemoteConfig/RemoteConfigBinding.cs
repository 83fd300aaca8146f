using Firebase.RemoteConfig;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace  HyperCasual.RemoteConfig
{
    /// <summary>
    /// Subclasses define how to refresh their value and how to add their default to the shared
    /// defaults dictionary.
    /// </summary>
    public abstract class RemoteConfigBinding
    {
        public string Key;
        public abstract void UpdateValue();
        public abstract void RegisterSelfWith(Dictionary<string, object> defaults);
    }

	/// <summary>
	/// A remote config binding model class.
	/// </summary>
	/// <typeparam name="T">The type of the value to bind</typeparam>
	public class RemoteConfigBinding<T> : RemoteConfigBinding
	{
		/// <summary>
		/// Indicates whether <see cref="RegisterSelfWith(Dictionary{string, object})"/> is called.
		/// </summary>
		private bool hasRegistered;

		/// <summary>
		/// The default value of the configured value.
		/// </summary>
		public T DefaultValue;

		/// <summary>
		/// The method to get the configured value from Firebase Remote Config.
		/// </summary>
		public Func<string, T> Getter;

		/// <summary>
		/// The method to update the value.
		/// </summary>
		public Action<T> Setter;

		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteConfigBinding{T}"/>.
		/// </summary>
		/// <param name="key">The key of the configured value.</param>
		/// <param name="defaultValue">The default value of the configured value.</param>
		/// <param name="getter">The method to get the configured value from Firebase Remote Config.</param>
		/// <param name="setter">The method to update the value.</param>
		public RemoteConfigBinding(string key, T defaultValue, Func<string, T> getter, Action<T> setter)
		{
			// Key must be set before Setter runs so ToString and later lookups see it.
			Key = key;
			DefaultValue = defaultValue;
			Getter = getter;
			Setter = setter;
			// set defaultValue unconditionally
			Setter(DefaultValue);
		}

		/// <summary>
		/// Updates the configured value.
		/// </summary>
		public override void UpdateValue()
		{
			// Reads the value now in Firebase Remote Config, which is the registered default or
			// the last activated fetch, and pushes it through the setter.
			Setter(Getter(Key));
		}

		/// <summary>
		/// Register self's information.
		/// Make the default value effective in Firebase Remote Config.
		/// </summary>
		/// <param name="defaults">The defaults information for Firebase Remote Config.</param>
		public override void RegisterSelfWith(Dictionary<string, object> defaults)
		{
			// Guard so that calling this more than once never re-writes the entry; the first
			// registration wins for this instance.
			if (hasRegistered)
			{
				return;
			}

			// Overwrites any entry already stored under the same key by another binding.
			defaults[Key] = DefaultValue;
			hasRegistered = true;
		}

		public override string ToString()
		{
			return string.Format("RemoteConfigBinding(Name:{0}, DefaultValue:{1})", Key, DefaultValue);
		}
	}
}
