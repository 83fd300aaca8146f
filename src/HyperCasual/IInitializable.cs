namespace HyperCasual
{
    /// <summary>
    /// A settings object that SettingsObject.Instance starts once on first use.
    /// </summary>
    public interface IInitializable
    {
        bool IsInitialized { get; }

        void Init();
    }
}
