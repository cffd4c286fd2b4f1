/// <summary>
/// A fixed number of past frames' values with a read head that can step back over them for a rewind
/// and forward again for a replay. Writing a value after stepping back drops the frames ahead of the head.
/// </summary>
public class RingBuffer<T>
{
    private readonly T[] _items;
    private int _head;
    private int _stored;
    private int _behind;

    public RingBuffer(int capacity)
    {
        _items = new T[capacity];
    }

    public T Current
    {
        get { return _items[_head]; }
    }

    public T Previous
    {
        get { return _stored - _behind > 1 ? _items[(_head - 1 + _items.Length) % _items.Length] : Current; }
    }

    public void Add(T item)
    {
        _head = (_head + 1) % _items.Length;
        _items[_head] = item;
        _stored = System.Math.Min(_stored - _behind + 1, _items.Length);
        _behind = 0;
    }

    public void StepBack(int frames)
    {
        frames = System.Math.Min(frames, _stored - _behind - 1);
        _head = (_head - frames + _items.Length) % _items.Length;
        _behind += frames;
    }

    public void StepForward()
    {
        if (_behind == 0) return;
        _head = (_head + 1) % _items.Length;
        _behind--;
    }
}
