/*
 * Holds refund data from the account refund response. The three bindable members notify bound
 * handlers when they change, while RefundUrl and RefundToken are plain strings with no
 * notification.
 */
using Jackpot;
using Peldaria;
using UnityEngine;

namespace Jalvezo.Common
{
    /// <summary>
    /// 返金状況取得で取得したデータを保持するクラス 
    /// </summary>
    public class RefundViewModel
    {
        /// <summary>
        /// All bindables are created empty here, so the controller can bind to them before any
        /// response arrives.
        /// </summary>
        public RefundViewModel()
        {
			Debug.Log("RefundViewModel");
            StoneDetailList = new BindableList<StoneDetail>();
            FreeStone = new BindableObject<int>();
            PurchasedStone = new BindableObject<int>();
        }

        /// <summary>
        /// 石詳細情報リスト
        /// </summary>
        public BindableList<StoneDetail> StoneDetailList { get; set; }

        /// <summary>
        /// 無料石数
        /// </summary>
        public BindableObject<int> FreeStone { get; set; }

        /// <summary>
        /// 課金特典石数
        /// </summary>
        public BindableObject<int> PurchasedStone { get; set; }

        /// <summary>
        /// 返金先URL
        /// </summary>
        public string RefundUrl { get; set; }

        /// <summary>
        /// 返金用トークン
        /// </summary>
        public string RefundToken { get; set; }
    }
}
