using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Quest debug console controller.
/// </summary>
public class QuestDebugConsoleController : MonoBehaviour
{
}
