/// <summary>
/// EFFECT is the only value, so every sound played here is an effect.
/// </summary>
public enum SoundType
{
	EFFECT
}
