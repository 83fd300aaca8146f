/// <summary>
/// TapUtility casts Unity's TouchPhase to this, so Began to Canceled keep TouchPhase's values (0 to 4);
/// None, for no touch, lies outside them.
/// </summary>
public enum TouchInfo
{
    None = -1,
    Began,
    Moved,
    Stationary,
    Ended,
    Canceled,
}
