/// <summary>
/// Strengthen (强化) result; results below 1 are failures, and EQS_Err is the plain error.
/// </summary>
public enum EQHState
{
    EQS_Err = 0,
}
