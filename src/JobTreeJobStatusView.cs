/*
 * Shows the status of the selected job and sends the detail and power-up buttons to JobTreeCommand
 * with that job. The selection arrives through the SelectJob binding, which stores the job and
 * redraws the view.
 */
using Peldaria;
using Jalvezo.Common;
using UnityEngine;

public class JobTreeJobStatusView : MonoBehaviour
{
	[SerializeField]
	private UIWidget modelShowcase;

	[SerializeField]
	private JobStatusView statusView;

	[SerializeField]
	private UISprite powerupBtn;

	private JobTreeCommand command;

	private Job selectJob;

	public void Initialize(JobTreeViewModel treeVM, JobTreeCommand command)
	{
		this.command = command;

		treeVM.SelectJob.Bind(OnUpdatedSelectJob);
	}

	public void UpdateView()
	{
		statusView.Initialize(selectJob, selectJob.status == JobStatus.not_having, true, true);
		// The power-up button appears only for an owned job.
		powerupBtn.gameObject.SetActive(selectJob.status == JobStatus.having);
	}

	/// <summary>
	/// The 640f here is the same value JobTreeModelViewManager uses when it converts this point
	/// back to world space.
	/// </summary>
	public Vector3 GetModelPosOnUIRoot()
	{
		return Jalvezo.Utils.Unity.GetNGUIScreenPosition(modelShowcase, 640f);
	}

	public void OnDetailBtn()
	{
		command.GotoCharacterDetailScene(selectJob);
	}

	public void OnPowerupBtn()
	{
		command.GotoPowerupScene(selectJob);
	}

	void OnUpdatedSelectJob(object sender, Jackpot.PropertyChangedEventArgs<Job> e)
	{
		selectJob = e.NewValue;
		UpdateView();
	}
}
