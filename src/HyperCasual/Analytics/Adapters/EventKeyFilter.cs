namespace HyperCasual.Analytics.Adapters {
    /// <summary>
    /// Decides which event keys an adapter sends.
    /// </summary>
    public interface EventKeyFilter {
        bool IsTargetEventKey(IEventKey eventKey);
    }
}
