using System.Collections.Generic;
using Peldaria;

/// <summary>
/// ドロップアイテム管理
/// </summary>
public class QuestDropItemManager
{
    /// <summary>
    /// プレイヤーのドロップしたアイテム
    /// </summary>
    private List<IThumbnail> dropItems = new List<IThumbnail>();

    /// <summary>
    /// ドロップしたコイン
    /// </summary>
    private int coin;

    /// <summary>
    /// ドロップ情報
    /// </summary>
    private DropInfo info = new DropInfo();

    /// <summary>
    /// シングルトンインスタンス
    /// </summary>
    private static QuestDropItemManager instance;

    /// <summary>
    /// 通常アイテムの基準レアリティ閾値
    /// 閾値以下が通常アイテム
    /// </summary>
    private static readonly int RarityBorderNormal = 3;

    /// <summary>
    /// 銀アイテムの基準レアリティ閾値
    /// </summary>
    private static readonly int RarityBorderSilver = 4;

    /// <summary>
    /// 金アイテムの基準レアリティ閾値
    /// 閾値以上が金アイテム
    /// </summary>
    private static readonly int RarityBorderGold = 5;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public QuestDropItemManager()
    {
    }

    /// <summary>
    /// シングルトンインスタンスへのアクセス
    /// </summary>
    public static QuestDropItemManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new QuestDropItemManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// ドロップアイテムリスト
    /// </summary>
    public List<IThumbnail> DropItems { get { return dropItems; } }

    /// <summary>
    /// ドロップ情報
    /// </summary>
    public DropInfo Drops { get { return info; } }

    /// <summary>
    /// 強制的にシングルトンインスタンスを破棄する
    /// テスト用メソッド
    /// </summary>
    public static void Release()
    {
        // The next Instance starts with no items and all counts at zero.
        instance = null;
    }

    /// <summary>
    /// アイテムを追加する
    /// </summary>
    public void DropItem(IThumbnail content)
    {
        // Null content is ignored: it is neither listed nor counted.
        if(content != null)
        {
            dropItems.Add(content);

            // Each item is counted in exactly one grade. The three counts therefore match the
            // DropItems count as long as items enter only through this method.
            switch ( GetRarityGrade( content.Rarity ) )
            {
                case RarityGrade.Normal:
                    info.NormalDrop++;
                    break;
                case RarityGrade.Silver:
                    info.SilverDrop++;
                    break;
                case RarityGrade.Gold:
                    info.GoldDrop++;
                    break;
            }
        }
    }

    /// <summary>
    /// コインを追加する
    /// </summary>
    public void DropCoin(int coin)
    {
        // The amount is added to the running total in Drops, and a negative amount lowers it.
        info.Coin += coin;
    }

    /// <summary>
    /// ドロップしたアイテムをクリア
    /// </summary>
    public void Clear()
    {
        dropItems.Clear();
        coin = 0;
        info.NormalDrop = 0;
        info.SilverDrop = 0;
        info.GoldDrop = 0;
        info.Coin = 0;
    }

    /// <summary>
    /// レアリティ数値から、ドロップアイテム演出用の区分を求める
    /// </summary>
    public static RarityGrade GetRarityGrade( int rarity )
    {
        // Rarity 3 or below is Normal and exactly 4 is Silver. Every other value, such as 5, 6 or
        // higher, is Gold.
        if( rarity <= RarityBorderNormal )
        {
            return RarityGrade.Normal;
        }
        else if( rarity == RarityBorderSilver )
        {
            return RarityGrade.Silver;
        }
        return RarityGrade.Gold;
    }

    /// <summary>
    /// ドロップレアリティ区分
    /// </summary>
    public enum RarityGrade
    {
        /// <summary>
        /// 通常区分
        /// </summary>
        Normal,
        /// <summary>
        /// 銀区分
        /// </summary>
        Silver,
        /// <summary>
        /// 金区分
        /// </summary>
        Gold,
    }

    /// <summary>
    /// ドロップ情報（プレイヤーのみ）
    /// </summary>
    public class DropInfo
    {
        public DropInfo()
        {
            NormalDrop = 0;
            SilverDrop = 0;
            GoldDrop = 0;
            Coin = 0;
        }

        /// <summary>
        /// 通常アイテムのドロップ数
        /// </summary>
        public int NormalDrop { get; set; }

        /// <summary>
        /// 銀アイテムのドロップ数
        /// </summary>
        public int SilverDrop { get; set; }

        /// <summary>
        /// 金アイテムのドロップ数
        /// </summary>
        public int GoldDrop { get; set; }

        /// <summary>
        /// コインのドロップ数
        /// </summary>
        public int Coin { get; set; }
    }
}
