/*
 * A component that requires UILabel and LocalizeLabel on its GameObject and declares a FontSize
 * enum whose values equal the sizes they name, e.g. (int)FontSize.Size_24 is 24.
 */
using UnityEngine;
using Jalvezo.Common;

[RequireComponent(typeof(UILabel))]
[RequireComponent(typeof(LocalizeLabel))]
public class PwUILabelHelper : MonoBehaviour
{
    public enum FontSize
    {
        Size_12 = 12,
        Size_14 = 14,
        Size_16 = 16,
        Size_18 = 18,
        Size_20 = 20,
        Size_22 = 22,
        Size_24 = 24,
        Size_26 = 26,
        Size_28 = 28,
        Size_30 = 30,
        Size_36 = 36,
        Size_38 = 38,
        Size_42 = 42,
        Size_48 = 48,
        Size_50 = 50,
        Size_55 = 55,
        Size_86 = 86,
    }
}
