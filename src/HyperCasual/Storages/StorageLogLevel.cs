/*
 * Holds the shared log level. Some storage messages print only while it is Info, its starting
 * value.
 */
namespace HyperCasual.Storages {
    public static class StorageLogLevel {
        public static LogLevel LogLevel = LogLevel.Info;
    }
}
