/// <summary>
/// A value recorded once a tick. While history is replayed or resimulated the recorded values are played back
/// instead of being overwritten.
/// </summary>
public class Rewindable<T>
{
    private const int HISTORY_FRAMES = 128;

    protected readonly RingBuffer<object> _buffer = new RingBuffer<object>(HISTORY_FRAMES);
    protected readonly HistorySingletonComponent _history = MonoSingleton<HistorySingletonComponent>.Instance;

    public float DeleteTime;

    public Rewindable(T initialValue)
    {
        _buffer.Add(initialValue);
        _history?.BufferList.Add(_buffer);
    }

    public virtual void AddValue(T value)
    {
        if (_history != null && (_history.InReplayMode || _history.InResimulateMode))
        {
            _buffer.StepForward();
            return;
        }
        _buffer.Add(value);
    }

    public T Current()
    {
        return (T)_buffer.Current;
    }

    public T Previous()
    {
        return (T)_buffer.Previous;
    }
}
