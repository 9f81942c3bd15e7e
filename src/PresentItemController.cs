/*
 * One row in the pooled list. Setup binds a PresentItemInfo or hides the row on null, fills the
 * labels and recreates the thumbnail. A click sends the bound info through the view to open that
 * single present.
 */
using Jackpot;
using Peldaria;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

public class PresentItemController : MonoBehaviour
{
    [SerializeField]
    private UILabel reasonLabel;

    [SerializeField]
    private UILabel countLabel;
    
    [SerializeField]
    private UILabel dateLabel;

    [SerializeField]
    private GameObject thumbnailContainer;

    private PresentBoxView view;

    private PresentItemInfo myInfo;

    private GameObject thumbnail;

    public void Init(PresentBoxView view)
    {
        this.view = view;
        myInfo = null;
    }

    public void Setup(PresentItemInfo info)
    {
        myInfo = info;
        if (info == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        reasonLabel.text = info.Reason;
        countLabel.text = info.Amount.ToString();
        dateLabel.text = info.Date;
        SetThumbnail();
    }

    public void OnClickItem()
    {
        // Rows hidden by Setup(null) hold null info.
        if (myInfo == null)
        {
            Debug.LogError("Info is Null");
            return;
        }

        view.OnOpen(myInfo);
    }

    private void CreateThumbnail()
    {
        thumbnail = Unity.LoadThumbnail(myInfo.CaptionContent, ItemThumbnailBase.ThumbnailType.Middle, thumbnailContainer, 2, false);
    }

    private void SetThumbnail()
    {
        // Rows are reused across pages, so the old thumbnail is destroyed before a new one is
        // made.
        if (thumbnail != null)
        {
            Destroy(this.thumbnail);
        }

        CreateThumbnail();
    }

    private void Awake()
    {
        this.enabled = false;
    }
}
