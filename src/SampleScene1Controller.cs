/*
 * Sample scene controller that logs each BaseSceneController lifecycle hook by name, draws the
 * label "Scene1" in the top-left corner, and moves to the Sample2 scene when the 2 key is pressed.
 */
using UnityEngine;

public class SampleScene1Controller : BaseSceneController
{
    /// <summary>
    /// 初期化
    /// </summary>
	protected override void OnAwake()
	{
        Debug.Log("SampleScene1Controller.OnAwake");
	}

    /// <summary>
    /// 初期化処理が全シーンで完了した時に呼び出される
    /// ここからゲーム処理の開始となる
    /// </summary>
	protected override void OnStart()
	{
        Debug.Log("SampleScene1Controller.OnStart");
	}

    /// <summary>
    /// フレーム実行前に呼び出される
    /// フレーム毎の処理を記述
    /// </summary>
	protected override void OnUpdate()
	{
        // This log is written on every OnUpdate call, for as long as the scene runs.
        Debug.Log("SampleScene1Controller.OnUpdate");
        if(Input.GetKeyDown(KeyCode.Alpha2))
        {
            // GetKeyDown is true only on the frame the key goes down, so holding 2 requests the
            // scene change once.
            SceneManager.GotoSceneAsync(SceneName.Sample2);
        }
    }

    /// <summary>
    /// Behavior が非activeになった時に呼び出される
    /// </summary>
    protected override void OnDisabled()
    {
        Debug.Log("SampleScene1Controller.OnDisabled");
    }

    /// <summary>
    /// 破棄の直ぜんに呼び出される
    /// </summary>
    protected override void OnDestroyed()
    {
        Debug.Log("SampleScene1Controller.OnDestroyed");
    }

    /// <summary>
    /// モーダルシーンが呼び出されて、このシーンが中断したタイミングで呼び出される
    /// </summary>
    protected override void OnSuspend()
    {
        Debug.Log("SampleScene1Controller.OnSuspend");
    }

    /// <summary>
    /// モーダルシーンが別のシーンに遷移して、このシーンに戻ってきたタイミングで呼び出される
    /// </summary>
    protected override void OnResume()
    {
        Debug.Log("SampleScene1Controller.OnResume");
    }

    private void OnGUI()
    {
        GUI.Label(new Rect(10, 10, 200, 100), "Scene1");
    }
}
