/*
 * Keeps one chat balloon per turn owner, placed above that owner's thumbnail and reached through a
 * lazily created shared instance; Init must run before ShowChatMessage.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestMultiUIChatViewController
{
	private static QuestMultiUIChatViewController instance;

	public QuestMultiUIChatViewController()
	{
	}

	public static QuestMultiUIChatViewController Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new QuestMultiUIChatViewController();
			}

			return instance;
		}
	}

	/// <summary>
	/// The next Instance access builds a fresh object with an empty balloon map.
	/// </summary>
	public static void Release()
	{
		instance = null;
	}

	private static readonly string BalloonPrefabPath = "Default/Prefabs/Quest/UI/Balloon";
	private static readonly float BalloonPositonOffsetY = 120;

	private GameObject target;
	/// <summary>
	/// Keyed by turn owner ID.
	/// </summary>
	private Dictionary<int, QuestMultiUIChatBalloon> balloons = new Dictionary<int, QuestMultiUIChatBalloon>();

	public void Init(QuestMultiPuzzleCtrl puzzleController, QuestThumbnailViewController thumbnailController, GameObject target)
	{
		this.puzzleController = puzzleController;
		this.thumbnailController = thumbnailController;
		this.target = target;

		List<Vector3> thumbnailPositions = thumbnailController.GetThumnbnailPositions();

		// The i-th thumbnail position places the i-th turn owner's balloon.
		for (int i = 0; i < puzzleController.turnOwnerList.Length; i++)
		{
			// A repeated ID, or one added by an earlier Init, keeps its first balloon.
			if (!balloons.ContainsKey(puzzleController.turnOwnerList[i].ID))
			{
				GameObject prefab = (GameObject)GameObject.Instantiate(Resources.Load(BalloonPrefabPath));
				prefab.transform.parent = target.transform;
				// A thumbnail at (200, -40) puts the balloon at (200, 80) in target's local space.
				prefab.transform.localPosition = new Vector3(thumbnailPositions[i].x, thumbnailPositions[i].y + BalloonPositonOffsetY, 0);

				QuestMultiUIChatBalloon children = prefab.GetComponent<QuestMultiUIChatBalloon>();
				// Balloons start hidden until a message opens them.
				children.Close();
				balloons.Add(puzzleController.turnOwnerList[i].ID, children);
			}
		}
	}

	private QuestMultiPuzzleCtrl puzzleController;
	private QuestThumbnailViewController thumbnailController;

	public void ShowChatMessage(int ownerId, string message)
	{
		// An ID that Init never registered throws KeyNotFoundException.
		QuestMultiUIChatBalloon chatBalloon = balloons[ownerId];

		chatBalloon.Open(message);
	}

	public void CloseAll()
	{
		foreach (QuestMultiUIChatBalloon balloon in balloons.Values)
		{
			balloon.Close();
		}
	}
}
