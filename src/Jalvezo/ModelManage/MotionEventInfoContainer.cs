/*
 * Component that holds one MotionEventInfo, so an animation event can carry it through a
 * GameObject reference.
 */
using UnityEngine;

namespace Jalvezo.ModelManage
{
    /// <summary>
    /// モーションイベントの情報を保持するクラス.
    /// </summary>
    public class MotionEventInfoContainer : MonoBehaviour
    {
        public MotionEventInfo eventInfo;
    }
}
