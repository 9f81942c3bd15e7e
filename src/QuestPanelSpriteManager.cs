/*
 * Loads every panel sprite from one sprite sheet in Resources once and hands the sprites out by
 * panel color and state. The Instance getter builds the single shared object and fills its
 * name-to-sprite dictionary through LoadPanelImage, which calls AddSprite for each fixed sprite
 * name. GetSprite and GetAlmightyAssistSprite only read that dictionary. Release drops the shared
 * object, so the next Instance access creates a new one and loads the sheet again.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// パネルのスプライトを一括して管理するクラス
/// </summary>
public class QuestPanelSpriteManager
{
    /// <summary>
    /// インスタンス
    /// </summary>
    private static QuestPanelSpriteManager instance;
    /// <summary>
    /// 画像リソースのID
    /// </summary>
    private static readonly string ResourcePath = "Default/Images/Quest/panelSpriteSheet";
    /// <summary>
    /// 画像マッピング
    /// </summary>
    private Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    #region パネルスプライト情報

    /// <summary>
    /// Each name must match the name of a sprite inside the sheet at ResourcePath. A name with no
    /// match is still stored, but with a null sprite.
    /// </summary>
    private static readonly string PanelNameRed = "panel_red";
    private static readonly string PanelNameRedHeal = "panel_healRed";
    private static readonly string PanelNameBlue = "panel_blue";
    private static readonly string PanelNameBlueHeal = "panel_healBlue";
    private static readonly string PanelNameYellow = "panel_yellow";
    private static readonly string PanelNameYellowHeal = "panel_healYellow";
    private static readonly string PanelNameAlmightyAround = "panel_arrowAll";
    private static readonly string PanelNameAlmightyLeft = "panel_arrowDiagonalLeft";
    private static readonly string PanelNameAlmightyRight = "panel_arrowDiagonalRight";
    private static readonly string PanelNameAlmightyHorizontal = "panel_arrowHorizontal";
    private static readonly string PanelNameJammer = "panel_disturb";
    private static readonly string PanelNameNone = "panel_rainbow";

    private static readonly string AlmightyAssist1 = "empty01";
    private static readonly string AlmightyAssist2 = "empty02";
    #endregion

    /// <summary>
    /// An object built directly skips LoadPanelImage, so its dictionary stays empty and any
    /// GetSprite call throws KeyNotFoundException; the loaded object comes from Instance.
    /// </summary>
    public QuestPanelSpriteManager()
    {
    }

    /// <summary>
    /// インスタンスを取得する。
    /// 初めてインスタンス生成を行う際には、ロード処理を行ったのちに結果を返却する
    /// </summary>
    public static QuestPanelSpriteManager Instance
    {
        get
        {
            // The load runs only when no shared object exists: on the first access, or on the
            // first access after Release.
            if (instance == null)
            {
                instance = new QuestPanelSpriteManager();
                instance.LoadPanelImage();
            }
            return instance;
        }
    }

    /// <summary>
    /// 引数指定したパネルに対応するスプライトを返す
    /// ジャマー状態の場合はジャマーパネルのスプライトを返す
    /// 回復状態の場合は色に対応する回復パネルのスプライトを返す
    /// </summary>
    /// <param name="color">返したいスプライトの色の指定</param>
    /// <param name="status">返したいスプライトのパネル状態</param>
    public Sprite GetSprite(QuestPanelColorType color, QuestPanelStateType status)
    {

        // Jammer state wins over every color, so (Blue, Jammer) returns the jammer sprite rather
        // than a blue one.
        if(status == QuestPanelStateType.Jammer)
        {
            return sprites[PanelNameJammer];
        }

        switch(color)
        {
            case QuestPanelColorType.Red:
                // Heal changes the sprite only for the three plain colors. (Red, Heal) gives
                // PanelNameRedHeal, and Red with any other non-jammer state gives PanelNameRed.
                return (status == QuestPanelStateType.Heal)
                    ? sprites[PanelNameRedHeal]
                    : sprites[PanelNameRed];

            case QuestPanelColorType.Blue:
                return (status == QuestPanelStateType.Heal)
                    ? sprites[PanelNameBlueHeal]
                    : sprites[PanelNameBlue];
                    
            case QuestPanelColorType.Yellow:
                return (status == QuestPanelStateType.Heal)
                    ? sprites[PanelNameYellowHeal]
                    : sprites[PanelNameYellow];

            // The four almighty colors ignore the state, so a healing almighty panel still shows
            // its arrow sprite.
            case QuestPanelColorType.AlmightyAround:
                return sprites[PanelNameAlmightyAround];
            case QuestPanelColorType.AlmightyLeftOblique:
                return sprites[PanelNameAlmightyLeft];
            case QuestPanelColorType.AlmightyRightOblique:
                return sprites[PanelNameAlmightyRight];
            case QuestPanelColorType.AlmightyHorizontal:
                return sprites[PanelNameAlmightyHorizontal];
            case QuestPanelColorType.None:
                return sprites[PanelNameNone];
            // Any color not listed above falls back to the rainbow sprite, the same as None.
            default:
                return sprites[PanelNameNone];
        }
    }
    /// <summary>
    /// 全方位火力アシストアイテム用のスプライトを取得
    /// </summary>
    public Sprite GetAlmightyAssistSprite()
    {
        return sprites[AlmightyAssist2];
    }

    /// <summary>
    /// 画像の読み込み処理
    /// </summary>
    private void LoadPanelImage()
    {
        // LoadAll returns every sprite sliced from the sheet. If the array is empty, each
        // AddSprite below still runs and stores null for its name.
        Sprite[] panelImages = Resources.LoadAll<Sprite>(ResourcePath);

        //赤色
        AddSprite(panelImages, PanelNameRed);
        //赤色/回復
        AddSprite(panelImages, PanelNameRedHeal);
        //青色
        AddSprite(panelImages, PanelNameBlue);
        //青色/回復
        AddSprite(panelImages, PanelNameBlueHeal);
        //黄色
        AddSprite(panelImages, PanelNameYellow);
        //黄色/回復
        AddSprite(panelImages, PanelNameYellowHeal);
        //全方位火力
        AddSprite(panelImages, PanelNameAlmightyAround);
        //左斜め火力
        AddSprite(panelImages, PanelNameAlmightyLeft);
        //右斜め火力
        AddSprite(panelImages, PanelNameAlmightyRight);
        //横一列火力
        AddSprite(panelImages, PanelNameAlmightyHorizontal);
        //ジャマーパネル
        AddSprite(panelImages, PanelNameJammer);
        //虹色
        AddSprite(panelImages, PanelNameNone);

        //全方位火力アシストを所持時に表示するスプライト
        AddSprite(panelImages, AlmightyAssist1);
        AddSprite(panelImages, AlmightyAssist2);
    }


    /// <summary>
    /// 画像を追加して管理クラスに持たせる
    /// マッピングされたスプライトnameを元に指定のスプライトシートから画像を追加する。
    /// </summary>
    /// <param name="addSprites">スプライトシートの画像一覧</param>
    /// <param name="name">追加するスプライト名</param>
    private void AddSprite(Sprite[] addSprites, string name)
    {
        // Array.Find returns null when no sprite has the name, and Dictionary.Add throws on a name
        // already present, so each name can be added only once per instance.
        sprites.Add(name, Array.Find(addSprites , sprite => sprite.name == name));
    }

    /// <summary>
    /// 画像管理クラスのリリース処理
    /// </summary>
    public static void Release()
    {
        // If no shared object exists, this leaves the field null and has no other effect.
        instance = null;
    }
}
