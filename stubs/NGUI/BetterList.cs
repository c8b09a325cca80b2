// Stand-in for NGUI's BetterList<T> (a growable array): plain C#, written from the game's calls.
public class BetterList<T> {
	public T[] buffer = new T[0];
	public int size = 0;

	public void Add(T item) {
		if (size == buffer.Length) System.Array.Resize(ref buffer, size == 0 ? 32 : size * 2);
		buffer[size++] = item;
	}
}
