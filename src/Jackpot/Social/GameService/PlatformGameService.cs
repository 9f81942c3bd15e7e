/*
 * Wraps the platform sign-in service in one shared instance and reports outcomes by event or
 * callback. Initialize must come first: until it runs, IsSignedIn is false, PlayerIdentifier is
 * null and Authenticate fails at once with NotInitialized. Achievement reports go through
 * ReportAchievementContext, which checks sign-in on the shared instance before it calls the
 * service.
 */
using System;
using GameService;

namespace Jackpot.Social.GameService
{
	public enum GameServiceErrorType
	{
		NotInitialized,
		NotSignedIn,
		Failed,
	}

	public class GameServiceError
	{
		public GameServiceError(GameServiceErrorType type, string message)
		{
			Type = type;
			Message = message;
		}

		public GameServiceErrorType Type { get; private set; }

		public string Message { get; private set; }
	}

	/// <summary>
	/// The platform's game service (sign-in, the player's id, achievements). Authenticate tells
	/// its result through SuccessAuthenticationEvent or FailAuthenticationEvent.
	/// </summary>
	public class PlatformGameService
	{
		/// <summary>
		/// Built when the class is first used; the private constructor keeps it the only instance.
		/// </summary>
		private static readonly PlatformGameService instance = new PlatformGameService();

		private PlatformGameService()
		{
		}

		public static PlatformGameService Instance { get { return instance; } }

		public bool IsInitialized { get; private set; }

		public event Action SuccessAuthenticationEvent;

		public event Action<GameServiceError> FailAuthenticationEvent;

		public void Initialize()
		{
			// Only sets the flag; it does not contact the sign-in service.
			IsInitialized = true;
		}

		public bool IsSignedIn()
		{
			return IsInitialized && SignInService.IsSignedIn;
		}

		/// <summary>The signed-in player's id, or null.</summary>
		public string PlayerIdentifier()
		{
			return IsSignedIn() ? SignInService.PlayerId : null;
		}

		public void Authenticate()
		{
			if (!IsInitialized)
			{
				// Fails synchronously, before any call to the sign-in service.
				RaiseFailure(new GameServiceError(GameServiceErrorType.NotInitialized, "game service not initialized"));
				return;
			}
			SignInService.Authenticate((signedIn, message) =>
			{
				if (signedIn)
				{
					// Copied to a local so that an unsubscribe between the null check and the call
					// cannot leave a null handler.
					var handler = SuccessAuthenticationEvent;
					if (handler != null)
					{
						handler();
					}
					return;
				}
				// A refused sign-in reaches listeners as NotSignedIn with the service's message,
				// not as Failed.
				RaiseFailure(new GameServiceError(GameServiceErrorType.NotSignedIn, message));
			});
		}

		public void ShowAchievements()
		{
			if (IsSignedIn())
			{
				SignInService.ShowAchievements();
			}
		}

		private void RaiseFailure(GameServiceError error)
		{
			var handler = FailAuthenticationEvent;
			if (handler != null)
			{
				handler(error);
			}
		}
	}

	/// <summary>
	/// One achievement report; exactly one of the success or failure handlers runs.
	/// </summary>
	public class ReportAchievementContext
	{
		private readonly string achievementId;
		private readonly double percent;
		/// <summary>
		/// Set by the fluent OnSuccessReport and OnFailureReport; a later call replaces an earlier
		/// handler.
		/// </summary>
		private Action success;
		private Action<GameServiceError> failure;

		private ReportAchievementContext(string achievementId, double percent)
		{
			this.achievementId = achievementId;
			this.percent = percent;
		}

		/// <summary>A report that unlocks the achievement (100 %).</summary>
		public static ReportAchievementContext CreateUnlockContext(string achievementId)
		{
			return new ReportAchievementContext(achievementId, 100.0);
		}

		public ReportAchievementContext OnSuccessReport(Action handler)
		{
			success = handler;
			return this;
		}

		public ReportAchievementContext OnFailureReport(Action<GameServiceError> handler)
		{
			failure = handler;
			return this;
		}

		public void Execute()
		{
			// Checked before the service call, so a signed-out report fails without reaching the
			// service.
			if (!PlatformGameService.Instance.IsSignedIn())
			{
				Fail(new GameServiceError(GameServiceErrorType.NotSignedIn, "not signed in"));
				return;
			}
			SignInService.ReportAchievement(achievementId, percent, (reported, message) =>
			{
				// Service failures become Failed errors; a success with no handler set runs
				// nothing.
				if (!reported)
				{
					Fail(new GameServiceError(GameServiceErrorType.Failed, message));
				}
				else if (success != null)
				{
					success();
				}
			});
		}

		private void Fail(GameServiceError error)
		{
			// With no failure handler set, the error is dropped.
			if (failure != null)
			{
				failure(error);
			}
		}
	}
}
