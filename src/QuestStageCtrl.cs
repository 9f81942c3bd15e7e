/*
 * Builds an endlessly scrolling stage from one template object. Assigning StageObject hides the
 * template and copies the texture of its chosen material onto the background. InitializeStage then
 * places loadStageLength active clones under the scroller, 16 units apart along z. While isScroll
 * is set, Update moves the scroller toward negative z every frame. Each clone carries a QuestStage
 * that reports back here when it passes its destroy border, and a replacement is created at index
 * + loadStageLength, so the clone count stays constant. StageObject must be set before
 * InitializeStage, because the clones are made from it.
 */
using Jalvezo;
using UnityEngine;

public class QuestStageCtrl : MonoBehaviour
{
    [SerializeField]
    private GameObject backgroundObject;

    [SerializeField]
	private GameObject statgeScroller;

	[SerializeField]
	private GameObject normalStage;

	[SerializeField]
	private GameObject feverStage;

	/// <summary>
	/// コピーロードするステージ数
	/// </summary>
	[SerializeField]
	private int loadStageLength;
	
	/// <summary>
	/// スクロールさせるスピード
	/// </summary>
	[SerializeField]
	private float scrollSpeed;

	[SerializeField]
	private bool isScroll;

	private GameObject stageObject;

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="QuestStageCtrl"/> is scroll.
    /// </summary>
    /// <value><c>true</c> if is scroll; otherwise, <c>false</c>.</value>
    public bool IsScroll
    {
        get { return this.isScroll; }
        set { this.isScroll = value; }
    }

	/// <summary>
	/// ステージオブジェクトを設定する、スクロールさせるのはこの親オブジェクトから
	/// </summary>
	public GameObject StageObject
	{
        get
        {
            return this.stageObject;
        }
		set
		{
		    this.stageObject = value;
			// The template is parented under this controller and deactivated, so only the clones
			// ever render.
			stageObject.transform.parent = base.transform;

			stageObject.SetActive(false);

            Material objectMaterial = null;
		    // With several materials, the one whose cleaned name ends in the smallest two-digit
		    // number wins. For example, "stage_03 (Instance)" becomes "stage03", and its last two
		    // characters "03" give id 3. Materials whose last two characters don't parse are
		    // skipped.
		    if (1 < this.stageObject.GetComponent<Renderer>().materials.Length)
            {
                int minSortId = -1;
                foreach (Material material in this.stageObject.GetComponent<Renderer>().materials)
                {
                    string sortId = material.name.Replace(" (Instance)", string.Empty).Replace("_", string.Empty);
                    sortId = sortId.Substring(sortId.Length - 2);

                    if (!string.IsNullOrEmpty(sortId))
                    {
                        int id = 0;
                        if (int.TryParse(sortId, out id))
                        {
                            int currentSortId = int.Parse(sortId);
                            if (minSortId < 0 || currentSortId < minSortId)
                            {
                                objectMaterial = material;
                                minSortId = currentSortId;
                            }
                        }
                    }
                }
            }
            else
            {
                // With a single material, it is used as is.
                objectMaterial = this.stageObject.GetComponent<Renderer>().materials[0];
            }

            // The background shows the same texture as the chosen template material.
            this.backgroundObject.GetComponent<Renderer>().material.mainTexture = objectMaterial.mainTexture;
		}
	}

	/// <summary>
	/// ローダーを稼動させる
	/// </summary>
	public void InitializeStage()
	{
		// Creates indices 0 through loadStageLength - 1, so the first strip starts at local z 0.
		for (var i = 0; i < loadStageLength; i++)
		{
			InstatinateStageObject(i);
		}
	}

	/// <summary>
	/// マナバースト開始
	/// </summary>
	public void ManaburstStart()
	{
		normalStage.SetActive(false);
		feverStage.SetActive(true);
	}

	/// <summary>
	/// マナバースト終了
	/// </summary>
	public void ManaburstFinish()
	{
		normalStage.SetActive(true);
		feverStage.SetActive(false);
	}

	/// <summary>
	/// プレハブを生成して、Addする
	/// </summary>
	private void InstatinateStageObject(int index)
	{
		var copy = Instantiate(stageObject) as GameObject;
		// The clone must be reactivated because it copies the deactivated template.
		copy.SetActive(true);
		copy.AddComponent<QuestStage>();
		// QuestStage calls this handler just before destroying itself once its world z drops below
		// -30.
		copy.GetComponent<QuestStage>().DestroyHandler += OnDestoryStage;
		copy.GetComponent<QuestStage>().StageIndex = index;
        copy.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
		// Local positions are relative to the moving scroller, so new clones line up with the ones
		// already scrolled.
		copy.transform.parent = statgeScroller.transform;
		
        // 子供要素のlayerを合わせる処理
        Jalvezo.Utils.Unity.SetLayer(copy.transform, this.gameObject.layer);

        // Spacing per index: index 3 is placed at local z 48.
        float stageSize = 16.0f;
        copy.transform.localPosition = new Vector3(0, 0, stageSize * index);
	}

    /// <summary>
    /// Raises the destory stage event.
    /// </summary>
    /// <param name="obj">Game Object.</param>
    private void OnDestoryStage(GameObject obj)
    {
        // With loadStageLength 5, destroying stage 0 creates stage 5 at z 80, right after stage 4
        // at z 64, so the strip stays contiguous.
        var stageIndex = obj.GetComponent<QuestStage>().StageIndex + this.loadStageLength;
        this.InstatinateStageObject(stageIndex);
    }

    /// <summary>
    /// 起動時処理
    /// </summary>
    private void Start()
    {

    }
	
	private void Update()
	{
		if (this.isScroll)
		{
			var position = statgeScroller.transform.position;
			// The offset is applied once per frame and is not scaled by Time.deltaTime.
			position.z -= scrollSpeed;
			statgeScroller.transform.position = position;
		}
	}
}
