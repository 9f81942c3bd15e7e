/*
 * Holds scripted values for a tutorial quest in four first-in, first-out queues: forced damage to
 * the character, forced damage to the enemy, panel colors and almighty panels. Callers enqueue
 * entries ahead of time and take them back one per use. Each dequeue returns a fixed fallback when
 * its queue is empty, so the IsExist properties let a caller tell a scripted value from that
 * fallback. One lazily created instance is shared, and Release drops it so the next Instance
 * access starts with fresh, empty queues.
 */
using System.Collections.Generic;

public class QuestTutorialDataManager
{
	private static QuestTutorialDataManager instance;

	private Queue<int> forceDamageToCharacterQueue = new Queue<int>();

	private Queue<int> forceDamageToEnemyQueue = new Queue<int>();

	private Queue<QuestPanelColorType> panelColorQueue = new Queue<QuestPanelColorType>();

	private Queue<QuestPanelColorType> almightyPanelQueue = new Queue<QuestPanelColorType>();

	public static QuestTutorialDataManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new QuestTutorialDataManager();
			}
			return instance;
		}
	}

	public Queue<int> ForceDamageToCharacterQueue
	{
		get
		{
			return forceDamageToCharacterQueue;
		}
	}

	public Queue<int> ForceDamageToEnemyQueue
	{
		get
		{
			return forceDamageToEnemyQueue;
		}
	}

	public Queue<QuestPanelColorType> PanelColorQueue
	{
		get
		{
			return panelColorQueue;
		}
	}

	public Queue<QuestPanelColorType> AlmightyPanelQueue
	{
		get
		{
			return almightyPanelQueue;
		}
	}

	public bool IsExistForceCharacterDamageQueue
	{
		get
		{
			return 0 < forceDamageToCharacterQueue.Count;
		}
	}

	public bool IsExistForceEnemyDamageQueue
	{
		get
		{
			return 0 < forceDamageToEnemyQueue.Count;
		}
	}

	public bool IsExistPanelColorQueue
	{
		get
		{
			return 0 < panelColorQueue.Count;
		}
	}

	public bool IsExistAlmightyPanelQueue
	{
		get
		{
			return 0 < almightyPanelQueue.Count;
		}
	}

	public static void Release()
	{
		instance = null;
	}

	/// <summary>
	/// Stores the given queue itself rather than copying its entries, so the caller and this
	/// manager share one queue from then on.
	/// </summary>
	public void SetPanelColorQueue(Queue<QuestPanelColorType> queue)
	{
		panelColorQueue = queue;
	}

	public void EnqueueDamageToEnemy(int damage)
	{
		forceDamageToEnemyQueue.Enqueue(damage);
	}

	public void EnqueueDamageToCharacter(int damage)
	{
		forceDamageToCharacterQueue.Enqueue(damage);
	}

	public void EnqueueAlmightyPanel(QuestPanelColorType type)
	{
		almightyPanelQueue.Enqueue(type);
	}

	public int DequeueDamageToCharacter()
	{
		// An empty queue yields 0, which looks the same as a scripted 0; check
		// IsExistForceCharacterDamageQueue first when that difference matters.
		int result = 0;
		if (0 < forceDamageToCharacterQueue.Count)
		{
			result = forceDamageToCharacterQueue.Dequeue();
		}
		return result;
	}

	public int DequeueDamageToEnemy()
	{
		// Same fallback rule as the character queue: 0 when nothing is queued.
		int result = 0;
		if (0 < forceDamageToEnemyQueue.Count)
		{
			result = forceDamageToEnemyQueue.Dequeue();
		}
		return result;
	}

	public QuestPanelColorType DequeuePanelColor()
	{
		// Red is returned when no color is queued, so an empty queue reads the same as a queued
		// Red.
		QuestPanelColorType result = QuestPanelColorType.Red;
		if (0 < panelColorQueue.Count)
		{
			result = panelColorQueue.Dequeue();
		}
		return result;
	}

	public QuestPanelColorType DequeueAlmightyPanel()
	{
		// AlmightyAround is the fallback when the almighty queue is empty.
		QuestPanelColorType result = QuestPanelColorType.AlmightyAround;
		if (0 < almightyPanelQueue.Count)
		{
			result = almightyPanelQueue.Dequeue();
		}
		return result;
	}
}
