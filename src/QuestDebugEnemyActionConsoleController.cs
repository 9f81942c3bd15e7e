using UnityEngine;

/// <summary>
/// Quest debug enemy action console controller.
/// </summary>
public class QuestDebugEnemyActionConsoleController : MonoBehaviour
{
}
