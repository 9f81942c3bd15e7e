/*
 * A bottom popup that shows the total sale price and the user's coins for items a subclass
 * selects. Subclasses supply SumPrice, UnselectContents and OnSaleBtn and call UpdateView, which
 * opens the popup when the total becomes positive and closes it when the total drops to zero.
 * IsOpen, OnOpen and OnClose change only through OpenPopupper and ClosePopupper. Initialize hands
 * confirmView to the popup and clears IsOpen.
 */
using UnityEngine;

namespace Jalvezo.Common {
	/// <summary>
	/// 売却確認ボトムView
	/// </summary>
	public abstract class BaseSaleConfirmBottomView : MonoBehaviour {
		private const int HeightFromFooter = 155; // フッターメニューからの高さ

		private const int ConfirmRarity = 3;

		/// <summary>売却確認画面</summary>
		[SerializeField]
		private GameObject confirmView;

		/// <summary>売却額・所持コイン</summary>
		[SerializeField]
		private UILabel salePriceLabel;

		[SerializeField]
		private UILabel personCoin;

		/// <summary>ボトムビューポップアップャー</summary>
		[SerializeField]
		protected BottomViewPopup popupper;

		/// <value>ボトムの表示フラグ</value>
		public bool IsOpen { get; private set; }

		/// <summary>
		/// 売却ボタン押押下時イベント
		/// </summary>
		public abstract void OnSaleBtn();

		/// <summary>
		/// 売却確認ボトムViewの初期化処理
		/// </summary>
		public void Initialize() {
			popupper.SetContent(confirmView);
			IsOpen = false;
		}

		/// <summary>
		/// 売却確認ボトムView画面のオープン処理
		/// </summary>
		public void Open() {
			OpenPopupper();
		}

		/// <summary>
		/// キャンセル時のイベント
		/// </summary>
		public void OnCancelBtn() {
			UnselectContents();
			popupper.SetEvent();
			ClosePopupper();
		}

		/// <summary>
		/// 売却額やオープンの有無を更新する
		/// </summary>
		protected void UpdateView() {
			int priceSum = SumPrice();
			salePriceLabel.text = priceSum.ToString();
			personCoin.text = User.Instance.PersonInfo.coin.ToString();

			// 売却額が０より大きくまだボトムが開いていない場合
			if (priceSum > 0 && !IsOpen) {
				OpenPopupper();
				return;
			}

			// 売却額が０でボトムが開いている場合
			if (priceSum == 0 && IsOpen) {
				ClosePopupper();
				return;
			}
		}

		/// <summary>
		/// 売却対象の合計を返す
		/// </summary>
		/// <returns></returns>
		protected abstract int SumPrice();

		protected virtual void OnOpen() {}

		protected virtual void OnClose() {}

		private void OpenPopupper() {
			IsOpen = true;
			OnOpen();
			popupper.Open();
		}

		private void ClosePopupper() {
			IsOpen = false;
			OnClose();
			popupper.Close();
		}

		private void Start() {
			if (FooterController.FooterFrameObject == null) {
				return;
			}
			UIWidget footer = FooterController.FooterFrameObject.GetComponent<UIWidget>();
			// A footer 100 high at scale 1.2 gives 120, so the view becomes 120 + 155 = 275 high;
			// with no footer, the prefab height stays.
			int footerHeight = Mathf.RoundToInt(footer.height * footer.transform.localScale.y);
			confirmView.GetComponent<UIWidget>().height = footerHeight + HeightFromFooter;
		}

		private void Update() {}

		/// <summary>
		/// 売却対象の選択状態をリセットします
		/// </summary>
		protected abstract void UnselectContents();
	}
}
