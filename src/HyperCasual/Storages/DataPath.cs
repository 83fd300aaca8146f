namespace HyperCasual.Storages {
    /// <summary>
    /// The folder under which ObjectStorage keeps its files.
    /// </summary>
    public interface DataPath {
        string Path { get; }
    }
}
