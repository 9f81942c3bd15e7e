/*
 * Shows the chosen base and material accessories at the top of the selection screen. Bind
 * subscribes to the view model's BaseAccessory and MaterialAccessory, so each value the command
 * writes updates the stored details, thumbnails, labels, balloon hint and sound. The Base and
 * Material properties hand those stored details back to the command, which uses them to decide the
 * next step and to build the request. Awake clears both thumbnails and creates the balloon
 * controller that UpdateBase uses. Start opens the base hint after a 0.5 second delay.
 */
using Jackpot;
using UnityEngine;

/// <summary>
/// Class for AccessoryCompositionSelect Select
/// </summary>
public class AccessoryCompositionSelectUpperController : MonoBehaviour
{
    /// <summary>合成ベースのアクセサリのサムネイル</summary>
    [SerializeField, ObjectLabel("ベースのアクセサリ", typeof(AccessoryThumbnailController))]
    private AccessoryThumbnailController baseThumbnailController;

    /// <summary>合成用素材のサムネイル</summary>
    [ObjectLabel("素材のアクセサリ", typeof(AccessoryThumbnailController)), SerializeField]
    private AccessoryThumbnailController materialThumbnailController;

    /// <summary>ベースのサムネイルの下のラベル</summary>
    [SerializeField, ObjectLabel("ベースのラベル", typeof(UILabel))]
    private UILabel baseLabel;

    /// <summary>素材のサムネイルの下のラベル</summary>
    [SerializeField, ObjectLabel("素材のラベル", typeof(UILabel))]
    private UILabel materialLabel;

    /// <summary>吹き出しの起点GameObject</summary>
    [ObjectLabel("吹き出しの起点", typeof(GameObject))]
    [SerializeField]
    private GameObject balloonPivot;

    /// <summary>吹き出しのPrefabのへのPath</summary>
    private static readonly string BalloonPrefabPath = "Default/Prefabs/UI/AccessoryComposition/AccessoryCompositionSelectBalloon";

    /// <summary>合成エフェクトのPrefabへのPath</summary>
    private static readonly string EffectPath =
        "Default/Effects/Prefabs/Home/Accessory/2110101030/2110101030";

    /// <summary>ベースのアクセサリ情報</summary>
    private BaseAccessoryListController.AccessoryDetail baseAccessory;
    /// <summary>
    /// Stays null until a base is bound, and the command treats null as "no base chosen yet".
    /// </summary>
    public BaseAccessoryListController.AccessoryDetail Base { get {return this.baseAccessory;} }

    /// <summary>素材のアクセサリ情報</summary>
    private BaseAccessoryListController.AccessoryDetail materialAccessory;
    public BaseAccessoryListController.AccessoryDetail Material { get {return this.materialAccessory;} }

    /// <summary>親View</summary>
    private AccessoryCompositionSelectView view;

    /// <summary>吹き出しのController</summary>
    private AccessoryCompositionSelectBallonController balloonController;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="view">親View</param>
    public void Init(AccessoryCompositionSelectView view)
    {
        // The view is needed by OnClickBase to route the thumbnail tap back through the command.
        this.view = view;
    }

    /// <summary>
    /// 情報束縛
    /// </summary>
    /// <param name="viewModel">書き換え対象のViewModel</param>
    public void Bind(AccessoryCompositionSelectViewModel viewModel)
    {
        // From here on, each write to these view model values calls UpdateBase or UpdateMaterial.
        viewModel.BaseAccessory.Bind(UpdateBase);
        viewModel.MaterialAccessory.Bind(UpdateMaterial);
    }

    /// <summary>
    /// ベースのサムネイルをクリックしたとき
    /// </summary>
    public void OnClickBase()
    {
        // A tap on the base thumbnail goes through the same handler as a list tap. Because the
        // base is marked selected, the tap deselects it. When Base is null, the command ignores
        // the tap.
        view.OnClickListItem(Base);
    }

    /// <summary>
    /// ベースのアクセサリを更新する
    /// </summary>
    /// <param name="e">新しいベースのアクセサリ情報</param>
    private void UpdateBase(object sender, PropertyChangedEventArgs<BaseAccessoryListController.AccessoryDetail> e)
    {
        // Writing the same detail again is ignored, so the effect and sound do not replay.
        // UpdateMaterial has no such check.
        if (this.baseAccessory != e.NewValue)
        {
            this.baseAccessory = e.NewValue;
            if (e.NewValue != null)
            {
                SetThumbnail(this.baseThumbnailController, this.baseAccessory.Accessory);
                this.baseLabel.gameObject.SetActive(false);
                // With a base present, the material label turns yellow-green and the balloon
                // switches to the material hint.
                this.materialLabel.color = Jalvezo.Common.Colors.Base.YellowGreen;
                this.balloonController.Open(AccessoryCompositionSelectBallonController.BalloonType.Material);
                // The effect is played on the base thumbnail's own GameObject.
                Jalvezo.Common.EffectManager.Instance.Play(EffectPath, this.baseThumbnailController.gameObject);

                SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Common.PlayYes);
            }
            else
            {
                ClearThumbnail(this.baseThumbnailController);
                this.baseLabel.gameObject.SetActive(true);
                // Clearing the base restores the white material label and the base hint.
                this.materialLabel.color = Jalvezo.Common.Colors.Base.White;
                this.balloonController.Open(AccessoryCompositionSelectBallonController.BalloonType.Base);

                SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Common.PlayNo);
            }
        }
    }

    /// <summary>
    /// 素材のアクセサリを更新する
    /// </summary>
    /// <param name="e">新しい素材のアクセサリ情報</param>
    private void UpdateMaterial(object sender, PropertyChangedEventArgs<BaseAccessoryListController.AccessoryDetail> e)
    {
        // Every write runs a branch, including null written over null, so the sound can repeat.
        this.materialAccessory = e.NewValue;
        if (e.NewValue != null)
        {
            SetThumbnail(this.materialThumbnailController, this.materialAccessory.Accessory);
            this.materialLabel.gameObject.SetActive(false);

            SoundManager.Instance.PostEvent(Jalvezo.Common.SoundEvents.Se.Common.PlayYes);
        }
        else
        {
            ClearThumbnail(this.materialThumbnailController);
            this.materialLabel.gameObject.SetActive(true);
            // A cleared material always sets the label to yellow-green, whatever the base state
            // is.
            this.materialLabel.color = Jalvezo.Common.Colors.Base.YellowGreen;
        }
    }

    /// <summary>
    /// 指定アクセサリでサムネイルをセットする
    /// </summary>
    /// <param name="controller">対象のコントローラ</param>
    /// <param name="accessory">表示対象のアクセサリ</param>
    private void SetThumbnail(AccessoryThumbnailController controller, Peldaria.PersonAccessory accessory)
    {
        controller.SetData(accessory);
    }

    /// <summary>
    /// サムネイルから情報を削除する
    /// </summary>
    /// <param name="controller">対象のコントローラ</param>
    private void ClearThumbnail(AccessoryThumbnailController controller)
    {
        controller.SetEmpty();
    }

    /// <summary>
    /// サムネイルと吹き出しの初期化
    /// </summary>
	private void Awake()
	{
	    // Both slots start empty with a white material label, matching the state shown when no
	    // base is chosen.
	    ClearThumbnail(this.baseThumbnailController);
	    ClearThumbnail(this.materialThumbnailController);
	    this.materialLabel.color = Jalvezo.Common.Colors.Base.White;

        // The balloon is anchored top-left at the pivot, and its controller is taken from the
        // created content.
        Balloon balloon = Balloon.Create(this.balloonPivot, BalloonPrefabPath, UIWidget.Pivot.TopLeft);
        this.balloonController = balloon.Content.GetComponent<AccessoryCompositionSelectBallonController>();
        this.balloonController.Init(balloon);
	}

    /// <summary>
    /// 初期処理
    /// </summary>
    private void Start()
    {
        //balloonを遅延表示 他画面から戻ってくるときにスピンしないようにするととりあえずの対応
        TimeManager.Instance.Add(0.5f, () =>
        {
            // The base hint is opened after the delay even if a base was bound before it.
            this.balloonController.Open(AccessoryCompositionSelectBallonController.BalloonType.Base);
        });
    }
}
