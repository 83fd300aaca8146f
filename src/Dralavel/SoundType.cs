namespace Dralavel
{
    /// <summary>
    /// Kind of sound SoundManager plays: sound effects or looping music.
    /// </summary>
    public enum SoundType
    {
        SE,
        BGM,
    }
}
