/// <summary>
/// Status queue.
/// ログインボーナスの、状態遷移用のキュー
/// </summary>
public class StatusQueue<T>
{
	int head;

	int tail;

	readonly int max;

	T[] buf;

	public StatusQueue (int length)
	{
		buf = new T[length];
		head = 0;
		tail = 0;
		max = length;
	}

	public void Enqueue (T arg)
	{
		// No count is kept, so enqueuing more than length items overwrites the oldest unread slot.
		buf [tail] = arg;
		tail = (tail + 1) % max;
	}

	public T DeQueue ()
	{
		// Slots never written hold default(T).
		var ret = buf [head];
		head = (head + 1) % max;

		return ret;
	}
}
