using UnityEngine;

/// <summary>
/// Quest debug console controller.
/// </summary>
public class QuestDebugConsoleController : MonoBehaviour
{
}
