/*
 * Sets the tutorial mask atlas and stacks image, mask and arrow on consecutive draw depths, so the
 * arrow is drawn topmost and the image lowest.
 */
using UnityEngine;

public class TutorialDialogImageController : MonoBehaviour {

    [SerializeField]
    TutorialMaskController mask;

    [SerializeField]
    UITexture image;

    [SerializeField]
    UITexture arrow;

    static readonly string MaskAtlasName = "tutorial_atlas";

    public void Init(int depth) {
        mask.SetAtlas(MaskAtlasName);
        SetDepth(depth);
    }

    void SetDepth(int depth) {
        image.depth = depth;
        mask.SetDepth(depth + 1);
        arrow.depth = depth + 2;
    }
}
