/// <summary>
/// What the fingers are doing to a touch-controlled object.
/// </summary>
public enum TouchControllerState
{
	Idle,
	Moving,
	Rotating,
	Scalling
}
