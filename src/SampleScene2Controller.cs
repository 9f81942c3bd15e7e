/*
 * Sample scene controller that logs each BaseSceneController lifecycle hook by name, draws the
 * label "Scene2" in the top-left corner, and moves to the Sample1 scene when the 1 key is pressed.
 */
using UnityEngine;

public class SampleScene2Controller : BaseSceneController
{
    /// <summary>
    /// 初期化
    /// </summary>
	protected override void OnAwake()
	{
        Debug.Log("SampleScene2Controller.OnAwake");
	}

    /// <summary>
    /// 初期化処理が全シーンで完了した時に呼び出される
    /// ここからゲーム処理の開始となる
    /// </summary>
	protected override void OnStart()
	{
        Debug.Log("SampleScene2Controller.OnStart");
	}

    /// <summary>
    /// フレーム実行前に呼び出される
    /// フレーム毎の処理を記述
    /// </summary>
	protected override void OnUpdate()
	{
        // This log is written on every OnUpdate call, for as long as the scene runs.
        Debug.Log("SampleScene2Controller.OnUpdate");
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            // GetKeyDown is true only on the frame the key goes down, so holding 1 requests the
            // scene change once.
            SceneManager.GotoSceneAsync(SceneName.Sample1);
        }
    }

    /// <summary>
    /// Behavior が非activeになった時に呼び出される
    /// </summary>
    protected override void OnDisabled()
    {
        Debug.Log("SampleScene2Controller.OnDisabled");
    }

    /// <summary>
    /// 破棄の直ぜんに呼び出される
    /// </summary>
    protected override void OnDestroyed()
    {
        Debug.Log("SampleScene2Controller.OnDestroyed");
    }

    /// <summary>
    /// モーダルシーンが呼び出されて、このシーンが中断したタイミングで呼び出される
    /// </summary>
    protected override void OnSuspend()
    {
        Debug.Log("SampleScene2Controller.OnSuspend");
    }

    /// <summary>
    /// モーダルシーンが別のシーンに遷移して、このシーンに戻ってきたタイミングで呼び出される
    /// </summary>
    protected override void OnResume()
    {
        Debug.Log("SampleScene2Controller.OnResume");
    }

    private void OnGUI()
    {
        GUI.Label(new Rect(10, 10, 200, 100), "Scene2");
    }
}
