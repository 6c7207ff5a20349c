/// <summary>
/// The kinds of callbacks that IcUIDataManager keeps (AddDelegate, OnCallBack).
/// </summary>
public enum Delegate_Type
{
	DT_Normal,
}
