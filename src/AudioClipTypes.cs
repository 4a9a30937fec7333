/// <summary>
/// The kinds of sound the game plays; each audio controller maps a kind to its clips.
/// </summary>
public enum AudioClipTypes
{
    SNOW_FOOTSTEP,
    BUTTON_PRESS,
    ELF_PRESENT,
    ELF_DEATH
}
