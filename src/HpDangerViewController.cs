/*
 * Tints a list of UI textures with a fixed danger color whose opacity rises as the battle's
 * remaining HP ratio falls, and makes them pulse once the ratio falls further. Init must run first
 * to take the battle info from QuestDamageManager; until then Update does nothing. Each frame
 * Update compares the remaining value with the last one seen. Only on a change does it call
 * UpdateViewStatus, which toggles visibility, computes the shared alphaBase and sets the pulse
 * flag. While that flag is set, UpdateBrightColor repaints every frame from alphaBase and the
 * deltaTime timer.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 危険域パズルの表示を制御するクラス
/// </summary>
public class HpDangerViewController : MonoBehaviour
{
    /// <summary>
    /// 表示の対象となるテクスチャのオブジェクト
    /// </summary>
    [ObjectLabel("危険域表示用テクスチャ", typeof(UITexture))]
    [SerializeField]
    protected List<UITexture> viewTexture;

    /// <summary>
    /// 色を変えるマテリアルのシェーダー名
    /// </summary>
    protected static readonly string ShaderName = "RennoToGames/GradationColor";

    /// <summary>
    /// 危険領域と判断する時のHPのパーセント
    /// </summary>
    protected static readonly float HpDangerBorderTop = 0.4f;

    /// <summary>
    /// HP ratio at or below which the tint reaches its strongest alpha, because the blend rate is
    /// clamped at zero from here down.
    /// </summary>
    protected static readonly float HpDangerBorderLow = 0.1f;

    /// <summary>
    /// 危険領域と判断された場合の色の濃さの最大値
    /// </summary>
    protected static readonly float DangerAlphaTop = 0.1f;

    /// <summary>
    /// Alpha used at or below HpDangerBorderLow; the alpha blends from DangerAlphaTop at the top
    /// border toward this value.
    /// </summary>
    protected static readonly float DangerAlphaLow = 0.65f;

    /// <summary>
    /// 危険域の演出で明滅を許可するHP割合
    /// </summary>
    protected static readonly float HpBrightBorder = 0.15f;

    /// <summary>
    /// 危険域の演出での明滅にかける時間
    /// </summary>
    protected static readonly float HpBrightTimeMergin = 1.5f;

    /// <summary>
    /// The pulse fades down over the first half of the period and back up over the second, 0.75 s
    /// each.
    /// </summary>
    protected static readonly float HpBrightTimeHalf = HpBrightTimeMergin * 0.5f;

    /// <summary>
    /// Factor applied to alphaBase at the deepest point of a pulse, so the tint dips to 30% of its
    /// base alpha.
    /// </summary>
    protected static readonly float HpBrightAlphaMargin = 0.3f;

    /// <summary>
    /// 危険域の演出の色
    /// </summary>
    protected static readonly Color DangerColor = new Color(0.93333334f, 0.05490196f, 0.0f);

    /// <summary>
    /// 危険域を表示するために使用するマテリアル
    /// </summary>
    protected Material dangerViewMaterial;

    /// <summary>
    /// クエストのバトル時の情報の取得先
    /// </summary>
    protected QuestDamageManager.QuestBattleInfo battleInfo;

    /// <summary>
    /// 現在のHPの割合
    /// </summary>
    protected float lastHpRemain;

    /// <summary>
    /// 点滅演出時に使用するアルファレート
    /// </summary>
    protected float alphaBase;

    /// <summary>
    /// 演出の基礎になるタイマー
    /// </summary>
    protected float deltaTime;

    /// <summary>
    /// 明滅演出判定フラグ
    /// </summary>
    protected bool isBright;

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init()
    {
        // Update stays idle while this is null, so nothing is shown before Init.
        battleInfo = QuestDamageManager.Instance.BattleInfo;
        // Seeding with the current value means UpdateViewStatus first runs only after the value
        // changes from what it was at Init.
        lastHpRemain = battleInfo.RemainValue;
    }

    /// <summary>
    /// 色を生成する処理
    /// </summary>
    /// <returns>色</returns>
    /// <param name="alpha">Alpha.</param>
    protected Color CreateColor(float alpha)
    {
        // Keeps the fixed RGB of DangerColor and replaces only the alpha.
        return new Color(DangerColor.r, DangerColor.g, DangerColor.b, alpha);
    }

    /// <summary>
    /// HPで使用する色、表示非表示を更新する処理
    /// </summary>
    /// <param name="remain">Remain.</param>
    protected void UpdateViewStatus(float remain)
    {
        // The border is inclusive: a ratio of exactly 0.4 shows the tint.
        bool display = remain <= HpDangerBorderTop;

        // 表示非表示を切り替える
        foreach (var texture in viewTexture)
        {
            if (texture.gameObject.activeSelf != display)
            {
                texture.gameObject.SetActive(display);
            }
        }

        // 表示しない場合は以下の処理を行わない
        if (!display)
        {
            // Restarting the timer makes the next pulse begin from full base alpha, and clearing
            // the flag stops Update from calling UpdateBrightColor.
            deltaTime = 0.0f;
            isBright = false;
            return;
        }

        // 点滅演出フラグ更新
        isBright = remain <= HpBrightBorder;

        // 危険度の増減に応じて色の濃さを更新する
        float rate = Mathf.Max(0.0f, remain - HpDangerBorderLow) / (HpDangerBorderTop - HpDangerBorderLow);
        // rate is (remain - 0.1) / 0.3, clamped below at 0. Example: remain 0.25 gives rate 0.5
        // and alpha 0.1*0.5 + 0.65*0.5 = 0.375; remain 0.4 gives 0.1; remain 0.05 gives 0.65.
        alphaBase = DangerAlphaTop * rate + DangerAlphaLow * (1.0f - rate);

        // 点滅演出ON時は、点滅演出処理で色を上書きする
        if (!isBright)
        {
            // While pulsing, the color is left to UpdateBrightColor, which Update calls on the
            // same frame.
            SetTextureColor(CreateColor(alphaBase));
        }
    }

    /// <summary>
    /// 明滅演出で表示する色を更新する
    /// </summary>
    protected void UpdateBrightColor()
    {
        // 明滅演出部分のアルファ係数を計算する
        float mul = Mathf.Min(1.0f, deltaTime / HpBrightTimeHalf)
                    - Mathf.Max(0.0f, (deltaTime - HpBrightTimeHalf) / HpBrightTimeHalf);
        // mul rises linearly from 0 to 1 over the first half-period and falls back to 0 over the
        // second. Example: with alphaBase 0.65, deltaTime 0.75 gives mul 1 and alpha 0.195;
        // deltaTime 0 or 1.5 gives mul 0 and alpha 0.65.
        float alpha = alphaBase * HpBrightAlphaMargin * mul + (alphaBase * (1.0f - mul));

        // 色を反映する
        SetTextureColor(CreateColor(alpha));

        // 演出タイマーを更新
        deltaTime += Time.deltaTime;
        // On wrapping, the overshoot past 1.5 s is dropped and the pulse restarts at zero.
        if (deltaTime >= HpBrightTimeMergin)
        {
            deltaTime = 0.0f;
        }
    }

    /// <summary>
    /// テクスチャに色を設定する処理
    /// </summary>
    /// <param name="color">Color.</param>
    protected void SetTextureColor(Color color)
    {
        foreach (var texture in viewTexture)
        {
            // Every texture in the list receives the same color.
            texture.color = color;
        }
    }

    #region UnityMessages

    /// <summary>
    /// Start
    /// </summary>
    protected void Start()
    {
    }

    /// <summary>
    /// Update
    /// </summary>
    protected void Update()
    {
        // Guard for the period before Init has assigned the battle info.
        if (battleInfo == null)
        {
            return;
        }

        // 値が更新されていたら危険度を更新する
        var remain = battleInfo.RemainValue;
        // Exact float comparison, so any change at all triggers a recalculation.
        if (lastHpRemain != remain)
        {
            lastHpRemain = remain;
            UpdateViewStatus(remain);
        }

        // 点滅演出で使用する色を更新する
        if (isBright)
        {
            // Runs every frame while pulsing, even when HP has not changed.
            UpdateBrightColor();
        }
    }

    #endregion UnityMessages
}
