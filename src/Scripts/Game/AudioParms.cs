/// <summary>
/// Describes a sound to play: its name, looping, delay, duration and audio type, with Sound as the
/// default type. The setters return the same object, so calls chain, as in new
/// AudioParms(name).Loop().Delay(1f).
/// </summary>
public class AudioParms
{
    public string name;
    public bool loop;
    public float delay;
    public float duration;
    public AudioType type = AudioType.Sound;

    public AudioParms()
    {
    }

    public AudioParms(string name)
    {
        this.name = name;
    }

    public AudioParms Loop()
    {
        loop = true;
        return this;
    }

    public AudioParms Delay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public AudioParms Duration(float duration)
    {
        this.duration = duration;
        return this;
    }

    public AudioParms Type(AudioType type)
    {
        this.type = type;
        return this;
    }
}
