/*
 * Shows a paged tutorial dialog built from a linked chain of DialogInfo entries. Init walks the
 * chain into a list, parents each page image under the container and shows page zero. Each Next
 * click advances the page, and UpdateView swaps the images and text and, on the last page,
 * replaces Next with Close.
 */
using UnityEngine;
using Jalvezo.Utils;
using System.Collections.Generic;

public class TutorialDialogController : MonoBehaviour {

    [SerializeField]
    UILabel title;

    [SerializeField]
    UILabel topic;

    [SerializeField]
    UILabel text;

    [SerializeField]
    Jalvezo.Common.ButtonAction nextButton;

    [SerializeField]
    Jalvezo.Common.ButtonAction closeButton;

    [SerializeField]
    GameObject imageContainer;

    List<TutorialInfo.DialogInfo> infoList;

    int currentPage;
    int maxPage;

    public static readonly string PrefabPath = "Default/Prefabs/UI/Tutorial/TutorialDialog";

    public void Init(TutorialInfo.DialogInfo info) {

        currentPage = 0;
        infoList = new List<TutorialInfo.DialogInfo>();

        while (info != null) {

            infoList.Add(info);
            imageContainer.AddChild(info.ImageContents);

            info = info.NextInfo;
        }

        // Last valid index; e.g. three chained entries give 2.
        maxPage = infoList.Count - 1;

        UpdateView(currentPage);

    }

    public void OnClickNext() {

        UpdateView(++currentPage);
    }

    public void OnClickClose() {
        CustomPopup.Close();
    }

    void UpdateView(int page) {

        // Clamping into 0..maxPage means extra Next clicks keep showing the last page even as
        // currentPage keeps counting.
        page = Mathf.Max(page, 0);
        page = Mathf.Min(page, maxPage);

        var info = infoList[page];

        // Only the current page's image stays active.
        infoList.ForEach(i => i.ImageContents.SetActive(i.ImageContents == info.ImageContents));

        title.text = info.Title;
        topic.text = info.Topic;
        text.text = info.Text;

        closeButton.gameObject.SetActive(page == maxPage); 
        nextButton.gameObject.SetActive(page != maxPage);

    }
}
