/*
 * Base for JSON config objects; GetJson records their raw text and key.
 */
namespace HyperCasual.RemoteConfig
{
	public abstract class RemoteConfigJson
	{
		public string Json { get; internal set; }

		public string ConfigKey { get; internal set; }

		protected RemoteConfigJson()
		{
		}
	}
}
