/// <summary>
/// Set on each StageTable in the inspector; the code names no value (ThisStageManager picks tables by an int).
/// </summary>
public enum StageType
{
}
