/// <summary>
/// The kind of a sound group; each kind keeps its own volume and mute setting.
/// </summary>
public enum SoundTypeID
{
	SFX,
	MusicLoop,
	MusicSFX
}
