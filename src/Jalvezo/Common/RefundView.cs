/*
 * Keeps the RefundCommand that RefundSceneController hands over through Init during its OnStart.
 */
using UnityEngine;

namespace Jalvezo.Common
{
    /// <summary>
	/// 返金画面
	/// </summary>
    public class RefundView : MonoBehaviour
    {
        RefundCommand command;

        public void Init(RefundCommand command)
        {
            this.command = command;
        }
    }
}
