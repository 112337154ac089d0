/// <summary>
/// Pairs a Buffer with the time it started and how long it lasts.
/// </summary>
public class BuffStruct
{
    public Buffer buff;

    public float startTime;

    public float duration;

    public BuffStruct(Buffer _buff, float startTime, float duration)
    {
        buff = _buff;
        this.startTime = startTime;
        this.duration = duration;
    }
}
