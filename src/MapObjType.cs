/// <summary>
/// Set on each MapObject in the inspector; the code names no value.
/// </summary>
public enum MapObjType
{
}
