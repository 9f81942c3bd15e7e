/*
 * Each frame hides this whole object while the first tutorial runs, and keeps the pause button's
 * visibility equal to the puzzle controller's CanPressPauseButton.
 */
using Jalvezo.Common;
using UnityEngine;

public class PauseButtonController : MonoBehaviour
{
    /// <summary>
    /// パズルの制御コンポーネント
    /// </summary>
    [SerializeField]
    [ObjectLabel("パズルの制御コンポーネント", typeof(QuestPuzzleCtrl))]
    protected QuestPuzzleCtrl puzzleController;

    [ObjectLabel("一時停止ボタン", typeof(ButtonAction))]
    [SerializeField]
    protected ButtonAction pauseButton;

    protected void Update()
    {
        // 最初のチュートリアルが終わっていなかったら非表示
        if (QuestTutorialManager.Instance.IsFirstTutorial && gameObject.activeSelf)
        {
            // Once this object is inactive its Update stops running, so it stays hidden until it
            // is reactivated from elsewhere.
            gameObject.SetActive(false);
        }

        // Toggles only on a mismatch.
        if (puzzleController.CanPressPauseButton != pauseButton.gameObject.activeSelf)
        {
            pauseButton.gameObject.SetActive(puzzleController.CanPressPauseButton);
        }
    }
}
