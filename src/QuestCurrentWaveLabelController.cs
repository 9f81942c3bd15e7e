/*
 * Shows the current and maximum wave numbers taken from the puzzle controller. Initialize writes
 * both labels once, and Update then rewrites only the current-wave label whenever the controller's
 * wave changes.
 */
using UnityEngine;

/// <summary>
/// フィールド上のWave数の表示を制御するクラス
/// </summary>
public class QuestCurrentWaveLabelController : MonoBehaviour
{
    /// <summary>
    /// 現在のWaveのラベル
    /// </summary>
    [SerializeField]
    protected UILabel currentWaveLabel;

    /// <summary>
    /// 最大Waveのラベル
    /// </summary>
    [SerializeField]
    protected UILabel maxWaveLabel;

    /// <summary>
    /// パズル制御コンポーネント
    /// </summary>
    protected QuestPuzzleCtrl puzzleController;

    /// <summary>
    /// 現在のWave
    /// </summary>
    protected int currentWave;

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="puzzleController">パズル制御コンポーネント</param>
    public void Initialize(QuestPuzzleCtrl puzzleController)
    {
        this.puzzleController = puzzleController;

        // Cached so Update can detect a change without rewriting the label every frame.
        currentWave = puzzleController.Wave;
        currentWaveLabel.text = currentWave.ToString();
        // The maximum is written only here and does not follow later changes.
        maxWaveLabel.text = puzzleController.MaxWave.ToString();
    }

    private void Update()
    {
        // Skips until Initialize has supplied the controller.
        if (puzzleController != null && currentWave != puzzleController.Wave)
        {
            currentWave = puzzleController.Wave;
            currentWaveLabel.text = currentWave.ToString();
        }
    }
}
