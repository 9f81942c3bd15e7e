using System;
using Jackpot;
using Jackpot.Social.GameService;

/// <summary>
/// The platform's game service (Game Center / Google Play Games): sign-in state, the player's id,
/// and the authentication result as events (SocialManagerBase and AchievementUtil listen to them).
/// </summary>
public class GameServiceManager
{
	private static GameServiceManager instance;

	public static GameServiceManager Instance
	{
		get {
			if (instance == null) {
				instance = new GameServiceManager();
			}
			return instance;
		}
	}

	public event Action SuccessAuthenticationEvent;
	public event Action<GameServiceError> FailAuthenticationEvent;

	public bool IsInitialized { get; private set; }

	/// <summary>Called once at start (IntroSceneController).</summary>
	public void Initialize()
	{
		IsInitialized = true;
	}

	public bool IsSignedIn()
	{
		return PlatformGameService.Instance.IsSignedIn();
	}

	public string PlayerIdentifier()
	{
		return PlatformGameService.Instance.PlayerIdentifier();
	}

	/// <summary>Asks the platform to sign in; the result arrives as an event on the next frame.</summary>
	public void Authenticate()
	{
		PlatformGameService.Instance.Authenticate();
		MainThreadDispatcher.Initialize();
		MainThreadDispatcher.Post(() => {
			if (PlatformGameService.Instance.IsSignedIn()) {
				if (SuccessAuthenticationEvent != null) {
					SuccessAuthenticationEvent();
				}
			} else if (FailAuthenticationEvent != null) {
				FailAuthenticationEvent(new GameServiceError("not signed in to the game service"));
			}
		});
	}
}
