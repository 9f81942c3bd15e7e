using System;
using Jackpot.Social.GameService;

/// <summary>
/// The platform's game service (Game Center / Google Play Games): sign-in state, the player's id,
/// and the authentication result as events (SocialManagerBase and AchievementUtil listen to them),
/// handed on from Jackpot's PlatformGameService.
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

	private GameServiceManager()
	{
		// The platform's authentication result is handed on to the game's listeners.
		PlatformGameService.Instance.SuccessAuthenticationEvent += () => {
			if (SuccessAuthenticationEvent != null) {
				SuccessAuthenticationEvent();
			}
		};
		PlatformGameService.Instance.FailAuthenticationEvent += error => {
			if (FailAuthenticationEvent != null) {
				FailAuthenticationEvent(error);
			}
		};
	}

	public bool IsInitialized { get { return PlatformGameService.Instance.IsInitialized; } }

	/// <summary>Called once at start (IntroSceneController).</summary>
	public void Initialize()
	{
		PlatformGameService.Instance.Initialize();
	}

	public bool IsSignedIn()
	{
		return PlatformGameService.Instance.IsSignedIn();
	}

	public string PlayerIdentifier()
	{
		return PlatformGameService.Instance.PlayerIdentifier();
	}

	/// <summary>Asks the platform to sign in; the result arrives as SuccessAuthenticationEvent or FailAuthenticationEvent.</summary>
	public void Authenticate()
	{
		PlatformGameService.Instance.Authenticate();
	}
}
