namespace HyperCasual.Storages {
    /// <summary>
    /// Info logs every save and each missing key; Warning logs only failures.
    /// </summary>
    public enum LogLevel {
        Info,
        Warning,
    }
}
