/// <summary>
/// Camera functions that CameraAction adds and plays.
/// </summary>
public enum CameraFunctionType
{
    ZOOM_IN,
    ZOOM_OUT,
    SHAKE,
}
