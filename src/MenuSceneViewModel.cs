using Peldaria;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Jalvezo.Common;

/// ビューモデルクラス
public class MenuSceneViewModel
{
}
