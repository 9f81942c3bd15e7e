using UnityEngine;

/// <summary>
/// DLの進捗率を表示して制御するクラス
/// </summary>
public class DownloadProgressController : MonoBehaviour
{
    /// <summary>
    /// プログレスの正規化したときの値の最大値
    /// </summary>
    public const int MaxValue = 1;

    /// <summary>
    /// プログレスバー
    /// </summary>
    [SerializeField, ObjectLabel("DL進捗率の表示用プログレスバー", typeof(UISlider))]
    private UISlider progressBar;

    /// <summary>
    /// プログレスの％表示用文字列
    /// </summary>
    [SerializeField, ObjectLabel("DL進捗率の%表示ラベル", typeof(UILabel))]
    private UILabel percentage;

    /// <summary>
    /// プログレスバーが現在正規化された値
    /// </summary>
    public float Value { get; set; }

    /// <summary>
    /// DLの進捗率を更新
    /// </summary>
    /// <param name="speed">現在のDL速度B/sec</param>
    /// <param name="current">現在 DLしたB</param>
    /// <param name="all">総数 B</param>
    public void ProgressUpdate(long speed, long current, long all)
    {
        // Guards the division: an empty total (all == 0) shows 0 rather than NaN, so the bar and
        // label stay at zero until a size is known.
        if (all == 0)
        {
            Value = 0;
        }
        else
        {
            // Divides in double so byte counts past the int range keep their precision; e.g. 30 MB
            // of 120 MB gives 0.25. The speed argument is not used.
            Value = (float)((double)current / (double)all);
        }
    }

    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {
        progressBar.value = 0;
        this.Value = 0;
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
        progressBar.value = this.Value;

        // Truncates toward zero, so 0.999 shows 99 and only a value of exactly 1 (MaxValue) shows
        // 100.
        var per = (int)(this.Value * 100);
        this.percentage.text = per.ToString();
    }
}
