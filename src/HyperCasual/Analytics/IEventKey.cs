using System;

namespace HyperCasual.Analytics
{
    /// <summary>
    /// An analytics event's name and the names and types of its parameters, in send order.
    /// </summary>
    public interface IEventKey
    {
        string EventName { get; }
        int ParameterCount { get; }
        string[] ParameterNames { get; }
        Type[] ParameterTypes { get; }
        int MainParamIndex { get; }
    }

    /// <summary>
    /// Marks an analytics adapter that AnalyticsManager can hold.
    /// </summary>
    public interface IAdapter
    {
    }
}
