namespace HyperCasual.Storages {
    public interface IKeyValueStoreRepository {
        /// <summary>
        /// The loaded store saved under this name.
        /// </summary>
        KeyValueStore Get(string key);
    }
}
