/*
 * Whether a job is held, coded 1, or not held, coded 2.
 */
namespace Peldaria
{
	public enum JobStatus
	{
		having = 1,
		not_having = 2
	}
}
