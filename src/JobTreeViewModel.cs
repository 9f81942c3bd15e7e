/*
 * Holds the selected-job binding that all job tree views share.
 */
using Jackpot;
using Peldaria;

public class JobTreeViewModel
{
	public JobTreeViewModel()
	{
		SelectJob = new BindableObject<Job>();
	}

	public BindableObject<Job> SelectJob { get; private set; }
}
