// Stand-in for NGUI's BetterList<T>: a growable array whose buffer and size are read directly.

public class BetterList<T>
{
    public T[] buffer;
    public int size;

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length)
        {
            T[] grown = new T[buffer == null ? 32 : buffer.Length * 2];
            if (buffer != null) System.Array.Copy(buffer, grown, size);
            buffer = grown;
        }
        buffer[size++] = item;
    }

    public void Clear() { size = 0; }
}
