/// <summary>
/// The camera moves that IcCameraManager.MoveCamera runs. Scene scripts give the style as a number
/// (IcStatement checks it against MaxStyle), so the values are fixed.
/// </summary>
public enum CameraMoveStyle
{
	MoveTo = 0,
	MoveBy = 1,
	Reset = 2,
	PivotTo = 3,
	FocusOn = 4,
	SetFov = 5,
	SetRotation = 6,
	setMovieHandle = 7,
	BezierPath = 8,
	MaxStyle,
}
