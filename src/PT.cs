// The script context parameters a keyframe can drive.
public enum PT
{
	INVALID,
	ALPHA,
	X,
	Y,
	WIDTH,
	HEIGHT,
	ROTATION,
	AMBIENTLIGHT
}
