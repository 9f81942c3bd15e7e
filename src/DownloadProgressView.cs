/*
 * Shows one shared download progress bar with a localized label, created on first use and kept
 * hidden until opened. ProgressUpdate only stores a 0 to 1 fraction, and Update copies it to the
 * slider each frame. Release destroys the view, so the next Instance access loads it again.
 */
using Peldaria;
using Jalvezo;
using Jalvezo.Common;
using Jalvezo.Utils;
using UnityEngine;

public class DownloadProgressView : MonoBehaviour
{
    private static readonly string PrefabPath = "Default/Prefabs/UI/Common/DownloadProgress";

    private static DownloadProgressView instance;

    [SerializeField, ObjectLabel("プログレスバー", typeof(UISlider))]
    private UISlider progress;

    [SerializeField, ObjectLabel("ラベル", typeof(UILabel))]
    private UILabel label;

    private float value;

    public static DownloadProgressView Instance
    {
        get
        {
            // First access loads the prefab, keeps its component, parents it under the load view
            // container and hides it until Open is called.
            if (instance == null)
            {
                var prefab = Unity.LoadPrefab(PrefabPath);

                instance = prefab.GetComponent<DownloadProgressView>();
                Unity.AddChild(LoadViewManager.Instance.ProgressContainer, prefab);
                prefab.SetActive(false);
            }

            return instance;
        }
    }

    public bool IsShow
    {
        get
        {
            return gameObject.activeSelf;
        }
    }

    public static bool IsExistAndShow
    {
        get
        {
            if (instance != null && instance.gameObject.activeSelf)
            {
                return true;
            }
            return false;
        }
    }

    /**
     * ダウンロード開始時の表示
     */
    public void Open(string key = null)
    {
        // This checks the static instance rather than this object, so calls after Release return
        // silently. A second Open while shown keeps the current label and fraction.
        if (instance == null)
        {
            return;
        }

        if (IsShow)
        {
            return;
        }

        if (key == null)
        {
            key = DictionaryKeys.Download.Downloading;
        }

        label.text = Localizer.Translate(key);
        value = 0.0f;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        if (instance == null)
        {
            return;
        }

        if (!IsShow)
        {
            return;
        }

        gameObject.SetActive(false);
    }

    public void ProgressUpdate(long speed, long current, long all)
    {
        ProgressUpdate(current, all);
    }

    public void ProgressUpdate(long current, long all)
    {
        if (all == 0f)
        {
            value = 0.0f;
            return;
        }

        // Dividing as double avoids integer division: current 250 of all 1000 gives 0.25, where
        // long division would give 0.
        value = (float)(current / (double)all);
    }

    public static void Release()
    {
        if (instance != null)
        {
            Destroy(instance.gameObject);
            instance = null;
        }
    }

    private void Update()
    {
        progress.value = value;
    }
}
