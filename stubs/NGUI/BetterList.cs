// Stand-in for NGUI's BetterList: a list that exposes its buffer and size.
public class BetterList<T>
{
    public T[] buffer = new T[0];
    public int size;
}
