using Jackpot;
using UnityEngine;

/// <summary>
/// ホームシーンのビューモデル
/// </summary>
public class HomeViewModel {
}
