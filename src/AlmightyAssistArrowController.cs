/*
 * Arrow sprite for the almighty assist. It takes its sprite at Start, and
 * QuestAlmightyAssistManager turns it about the Y axis.
 */
using UnityEngine;

public class AlmightyAssistArrowController : MonoBehaviour
{
    [SerializeField, ObjectLabel("Renderer", typeof(SpriteRenderer))]
    private SpriteRenderer renderer = null;

    /// <summary>
    /// 回転
    /// </summary>
    /// <param name="rotate">角度</param>
    public void Rotate(float rotate)
    {
        // This sets an absolute Y angle: Rotate(90) followed by Rotate(-30) leaves the arrow at
        // -30.
        transform.localRotation = Quaternion.Euler(0.0f, rotate, 0.0f);
    }

    // ユニティコールバック :

    /// <summary>
    /// 開始
    /// </summary>
    private void Start()
    {
        renderer.sprite = QuestPanelSpriteManager.Instance.GetAlmightyAssistSprite();
    }
}
