/// <summary>
/// A value that is simulated again after a rewind: on the rewind frame the rewound value is kept,
/// and the frames that follow overwrite the history.
/// </summary>
public class Resimulatable<T> : Rewindable<T>
{
    public Resimulatable(T initialValue) : base(initialValue)
    {
    }

    public override void AddValue(T value)
    {
        if (_history != null && _history.NeedsRewindForResimulate)
        {
            return;
        }
        _buffer.Add(value);
    }
}
