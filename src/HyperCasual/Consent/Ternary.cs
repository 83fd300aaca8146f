namespace HyperCasual
{
    /// <summary>
    /// Stored as an int; 0, what a missing PlayerPrefs key reads as, is Undecided.
    /// </summary>
    public enum Ternary
    {
        Undecided = 0,
        True = 1,
        False = 2,
    }
}
