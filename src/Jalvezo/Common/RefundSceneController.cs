/*
 * Drives the refund screen. OnStart creates the view model and command, binds label updates to
 * them, loads the refund web page with signature headers and requests the account refund data. The
 * response fills the view model: a FreeStone change rewrites the free-stone label, and a
 * StoneDetailList edit runs InitView. InitView sorts purchased stones into six product slots,
 * fills the labels and enables the refund button only when the total is nonzero. OnClickRefund
 * fetches a fresh token and opens the refund site in a popup, hiding the embedded web view until
 * the popup closes.
 */
using System;
using System.Collections.Generic;
using Jackpot;
using Peldaria;
using UnityEngine;

namespace Jalvezo.Common {
    public class RefundSceneController: BaseSceneController {
        private static string DeviceFilterToastPrefab = "Default/Prefabs/UI/Title/DeviceFilterToast";

        /// <summary>
        /// Dictionary keys: the prefix key is translated into a text prefix, and each product key
        /// is both parsed for its amount and used as the format for its name label.
        /// </summary>
        private static string ProductNamePrefix = Common.DictionaryKeys.Refund.ProductNamePrefix;
        private static string ProductName012 = Common.DictionaryKeys.Refund.ProductName012;
        private static string ProductName054 = Common.DictionaryKeys.Refund.ProductName054;
        private static string ProductName116 = Common.DictionaryKeys.Refund.ProductName116;
        private static string ProductName250 = Common.DictionaryKeys.Refund.ProductName250;
        private static string ProductName550 = Common.DictionaryKeys.Refund.ProductName550;
        private static string ProductName800 = Common.DictionaryKeys.Refund.ProductName800;

        [SerializeField, ObjectLabel("View", typeof(RefundView))] private RefundView view;
        [SerializeField] private GameObject mask;

        private RefundViewModel viewModel;
        private RefundCommand command;

        [SerializeField] private CustomUIWebView webView;

        [SerializeField] private UILabel freeResidueLabel;

        /// <summary>
        /// Slots 01 to 06 line up across name labels, value labels, productAmount and
        /// purchasedResidueValue fields, one slot per product key in ProductName012 to
        /// ProductName800 order.
        /// </summary>
        [SerializeField] private UILabel purchasedResidueNameLabel01;
        [SerializeField] private UILabel purchasedResidueNameLabel02;
        [SerializeField] private UILabel purchasedResidueNameLabel03;
        [SerializeField] private UILabel purchasedResidueNameLabel04;
        [SerializeField] private UILabel purchasedResidueNameLabel05;
        [SerializeField] private UILabel purchasedResidueNameLabel06;

        [SerializeField] private UILabel purchasedResidueValueLabel01;
        [SerializeField] private UILabel purchasedResidueValueLabel02;
        [SerializeField] private UILabel purchasedResidueValueLabel03;
        [SerializeField] private UILabel purchasedResidueValueLabel04;
        [SerializeField] private UILabel purchasedResidueValueLabel05;
        [SerializeField] private UILabel purchasedResidueValueLabel06;

        [SerializeField] private UILabel playerInfoLabel;

        [SerializeField] private UILabelButton offerRefundButton;

        /// <summary>
        /// Product amounts parsed from the keys in InitView; 0 when a key does not start with the
        /// prefix.
        /// </summary>
        private int productAmount01;
        private int productAmount02;
        private int productAmount03;
        private int productAmount04;
        private int productAmount05;
        private int productAmount06;

        /// <summary>
        /// Purchased stone totals per slot, rebuilt from zero by each
        /// CalculatePurchasedResidueValue call.
        /// </summary>
        private int purchasedResidueValue01;
        private int purchasedResidueValue02;
        private int purchasedResidueValue03;
        private int purchasedResidueValue04;
        private int purchasedResidueValue05;
        private int purchasedResidueValue06;

        protected override void OnAwake() {
            SoundManager.Instance.PostEvent(SoundEvents.Bgm.Common.PlayClose);

            IsShowFooter = false;
            IsShowHeader = false;
            SceneManager.IsReadyFadeIn = true;
        }

        /// <summary>
        /// Initialize must run before view.Init, which receives the command it creates, and before
        /// the request, whose callback writes into the view model.
        /// </summary>
        protected override void OnStart() {
            Initialize();
            view.Init(command);

            string url = WebViewManager.GetWebViewUrl(WebViewIds.Refund);
            Dictionary<string, string> headers = WebViewManager.Instance.GetSignatureHeaders(url);
            webView.Initialize();
            webView.SetDefaultHeaders(headers);
            webView.LoadUrl(url);
            webView.Visible = true;

            ApiRequest.Call<AccountRefundResponse>(
                null,
                (Dictionary<string, object> response) => {
                    AccountRefundResponse responseData = new AccountRefundResponse(response);
                    // Edit fires UpdateStoneDetail, and so InitView, before the URL and token are
                    // stored; the FreeStone setter likewise updates its label through the binding.
                    viewModel.StoneDetailList.Edit(responseData.details);
                    viewModel.FreeStone.Value = responseData.free_stone;
                    viewModel.PurchasedStone.Value = responseData.purchased_stone;
                    viewModel.RefundUrl = responseData.refund_url;
                    viewModel.RefundToken = responseData.refund_token;
                }
            );
        }

        /// <summary>
        ///  返金サイト用のポップアップ表示
        /// </summary>
        public void OpenRefundSitePopup() {
            // The embedded page stays hidden while the popup is open; OnCloseRefundSitePopup shows
            // it again.
            webView.Visible = false;

            string url = viewModel.RefundUrl;
            string token = viewModel.RefundToken;
            // The token is escaped so characters that have meaning in a query string stay inside
            // the token value.
            string escapedRefundToken = Jackpot.UriHelper.Escape(token);
            string refundUrlWithToken = url + "/form/entry?app=puzlan&token=" + escapedRefundToken;

            // The base URL is registered as allowed before the popup opens it with the token
            // appended.
            Jackpot.Web.Config.AddAllowingUrl(url);

            // The popup object passed to the callback is ignored; closing only restores the
            // embedded page.
            WebViewManager.Instance.OpenRefundUrl(refundUrlWithToken, (GameObject refundSitePopup) => {
                OnCloseRefundSitePopup();
                return;
            });
        }

        /// <summary>
        /// 返金サイト用ポップアップ閉じる時のコールバック関数
        /// </summary>
        public void OnCloseRefundSitePopup() {
            webView.Visible = true;
        }

        protected override void OnUpdate() {
        }

        protected override void OnEscape() {
            // While mask is active, the back key does nothing; otherwise it asks whether to quit
            // the app.
            if (mask.activeSelf == false) {
                BackKeyManager.OpenCloseApplicationConfirm();
            }
        }

        /// <summary>
        /// バインドオブジェクト
        /// </summary>
        private void BindObject() {
            viewModel.FreeStone.Bind((s, e) => {
                freeResidueLabel.text = e.NewValue.ToString();
            });

            viewModel.StoneDetailList.Bind(UpdateStoneDetail);
        }

        /// <summary>
        /// Additions, removals and other list changes are ignored; only an Edit rebuilds the view
        /// from the sender list.
        /// </summary>
        private void UpdateStoneDetail(object sender, ListChangedEventArgs<StoneDetail> args) {
            //編集されたときに処理する
            if (args.KindIsAnyOf(
                ListChangedEventKind.Edit
            ) == false) return;

            InitView(sender as BindableList<StoneDetail>);
        }

        public void OnClickScreen() {
        }

        /// <summary>
        /// 指定のプロダクト名からプロダクト価格を取得する
        /// </summary>
        /// <param name="productNameKey">引数のファイル名のプロダクト価格取得する</param>
        /// <returns>プロダクト価格</returns>
        private static int GetProductAmountByProductNameKey(string productNameKey) {
            // Returns the number after the translated prefix: with prefix "P" and key "P550", the
            // prefix sits at index 0, every occurrence of it is removed, and 550 is returned. An
            // empty key, or one not starting with the prefix, gives 0. A remainder that is not a
            // whole number makes Convert.ToInt32 throw FormatException.
            string prefix = Localizer.Translate(ProductNamePrefix);
            if (productNameKey.Equals(string.Empty)) {
                return 0;
            }
            int index = productNameKey.IndexOf(prefix);
            if (index != 0) {
                return 0;
            }
            string amountString = productNameKey.Replace(prefix, string.Empty);
            int amount = Convert.ToInt32(amountString);
            return amount;
        }

        /// <summary>
        /// 課金特典石数をクリアする
        /// </summary>
        private void ClearPurchasedResidueValue() {
            purchasedResidueValue01 = 0;
            purchasedResidueValue02 = 0;
            purchasedResidueValue03 = 0;
            purchasedResidueValue04 = 0;
            purchasedResidueValue05 = 0;
            purchasedResidueValue06 = 0;
        }

        /// <summary>
        /// 課金特典石の値を計算する
        /// </summary>
        /// <param name="items">返金情報取得より取得した課金特典石詳細情報</param>
        /// <returns>処理結果</returns>
        private bool CalculatePurchasedResidueValue(BindableList<StoneDetail> items) {
            bool resultCode = true;
            // 課金特典石の値をクリアします
            ClearPurchasedResidueValue();

            // Each detail goes to the first slot whose amount equals its product amount, so if two
            // slots hold the same amount (both 0, say), only the earlier one collects it. A detail
            // that matches no slot adds nothing and makes the result false, but the loop still
            // sums the rest.
            foreach (StoneDetail item in items) {
                if (item.product.amount == productAmount01) {
                    purchasedResidueValue01 += item.stone;
                } else if (item.product.amount == productAmount02) {
                    purchasedResidueValue02 += item.stone;
                } else if (item.product.amount == productAmount03) {
                    purchasedResidueValue03 += item.stone;
                } else if (item.product.amount == productAmount04) {
                    purchasedResidueValue04 += item.stone;
                } else if (item.product.amount == productAmount05) {
                    purchasedResidueValue05 += item.stone;
                } else if (item.product.amount == productAmount06) {
                    purchasedResidueValue06 += item.stone;
                } else {
                    // 課金特典石リストの内容はマスター定義よりいずれもない場合、戻り値は失敗です。
                    resultCode = false;
                }
            }
            return resultCode;
        }

        /// <summary>
        /// Amounts are parsed again on every call, then the sums, labels and button are refreshed
        /// in that order; the button reads the sums, so it must come last.
        /// </summary>
        private void InitView(BindableList<StoneDetail> items) {
            // マスターに定義されたプロダクト価格を取得します
            productAmount01 = GetProductAmountByProductNameKey(ProductName012);
            productAmount02 = GetProductAmountByProductNameKey(ProductName054);
            productAmount03 = GetProductAmountByProductNameKey(ProductName116);
            productAmount04 = GetProductAmountByProductNameKey(ProductName250);
            productAmount05 = GetProductAmountByProductNameKey(ProductName550);
            productAmount06 = GetProductAmountByProductNameKey(ProductName800);

            // 課金特典石リストから課金特典の値を計算します
            bool calcResult = CalculatePurchasedResidueValue(items);

            // 課金特典石リストアイテムより、課金特典石詳細ウインドウの値をセットします。
            purchasedResidueNameLabel01.text = Localizer.Translate(ProductName012, productAmount01);
            purchasedResidueNameLabel02.text = Localizer.Translate(ProductName054, productAmount02);
            purchasedResidueNameLabel03.text = Localizer.Translate(ProductName116, productAmount03);
            purchasedResidueNameLabel04.text = Localizer.Translate(ProductName250, productAmount04);
            purchasedResidueNameLabel05.text = Localizer.Translate(ProductName550, productAmount05);
            purchasedResidueNameLabel06.text = Localizer.Translate(ProductName800, productAmount06);

            purchasedResidueValueLabel01.text = purchasedResidueValue01.ToString();
            purchasedResidueValueLabel02.text = purchasedResidueValue02.ToString();
            purchasedResidueValueLabel03.text = purchasedResidueValue03.ToString();
            purchasedResidueValueLabel04.text = purchasedResidueValue04.ToString();
            purchasedResidueValueLabel05.text = purchasedResidueValue05.ToString();
            purchasedResidueValueLabel06.text = purchasedResidueValue06.ToString();

            // Player name and id come from the current user and are formatted into the description
            // key.
            string playerName = User.Instance.PersonInfo.name;
            string playerId = User.Instance.PersonId.ToString();
            playerInfoLabel.text = Localizer.Translate(Common.DictionaryKeys.Refund.DescriptionResidueWithPlayerNameId, playerName, playerId);

            UpdateRefundButton();
        }

        /// <summary>
        /// 返金ボタンを更新する
        /// </summary>
        private void UpdateRefundButton() {
            // The button is disabled exactly when all six slot sums add to zero, for example
            // before any data arrives.
            bool buttonEnable = true;
            // 課金特典石リストエリアが空の場合
            if (IsEmptyForPurchasedResidue()) {
                buttonEnable = false;
            }
            offerRefundButton.buttonAction.Enabled = buttonEnable;
        }

        /// <summary>
        /// 課金特典石の合計を取得する
        /// </summary>
        /// <returns>課金特典石の合計値</returns>
        public int GetTotalPurchasedResidue() {
            int totalPurchasedResidue = 0;
            totalPurchasedResidue += purchasedResidueValue01;
            totalPurchasedResidue += purchasedResidueValue02;
            totalPurchasedResidue += purchasedResidueValue03;
            totalPurchasedResidue += purchasedResidueValue04;
            totalPurchasedResidue += purchasedResidueValue05;
            totalPurchasedResidue += purchasedResidueValue06;
            return totalPurchasedResidue;
        }

        /// <summary>
        /// 課金特典石のエリアが空かどうか
        /// </summary>
        private bool IsEmptyForPurchasedResidue() {
            return GetTotalPurchasedResidue() == 0 ? true : false;
        }

        /// <summary>
        /// Each call makes a fresh view model and command and binds to them; sums are zeroed, so
        /// the button starts disabled.
        /// </summary>
        public void Initialize() {
            viewModel = new RefundViewModel();
            command = new RefundCommand(viewModel);
            BindObject();

            ClearPurchasedResidueValue();

            UpdateRefundButton();
        }

        /// <summary>
        /// 返金するボタン
        /// </summary>
        public void OnClickRefund() {
            // Only the token is refreshed; RefundUrl is still the one from the OnStart response,
            // so that response must arrive before this is used.
            ApiRequest.Call<AccountRefundResponse>(
                null,
                (Dictionary<string, object> response) => {
                    AccountRefundResponse responseData = new AccountRefundResponse(response);
                    viewModel.RefundToken = responseData.refund_token;
                    OpenRefundSitePopup();
                }
            );
        }
    }
}
