namespace Dralavel
{
    /// <summary>
    /// Sets which screen side PlayerOperationObserver divides drags by.
    /// </summary>
    public enum AdaptRatio
    {
        Width,
    }
}
