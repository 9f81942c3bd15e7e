// Stand-in for Google Play Games for Unity (GooglePlayGames.PlayGamesPlatform and its saved-game API):
// nobody is signed in, so every saved-game request answers AuthenticationError.
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();
		private readonly ISavedGameClient savedGame = new SignedOutSavedGameClient();

		public static PlayGamesPlatform Instance
		{
			get { return instance; }
		}

		public ISavedGameClient SavedGame
		{
			get { return savedGame; }
		}

		/// <summary>
		/// Empty here; the real platform signs the player out.
		/// </summary>
		public void SignOut()
		{
		}

		private sealed class SignedOutSavedGameClient : ISavedGameClient
		{
			public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
				ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
			{
				// The callback runs before this call returns, unlike the real client, which
				// answers asynchronously.
				callback(SavedGameRequestStatus.AuthenticationError, null);
			}

			public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
			{
				completedCallback(SavedGameRequestStatus.AuthenticationError, new byte[0]);
			}

			public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
				byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
			{
				callback(SavedGameRequestStatus.AuthenticationError, null);
			}
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum DataSource
	{
		ReadNetworkOnly
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus
	{
		Success,
		AuthenticationError
	}

	public enum ConflictResolutionStrategy
	{
		UseOriginal
	}

	public interface ISavedGameMetadata
	{
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source,
			ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
			byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}

	/// <summary>
	/// The changes to a saved game's metadata that a commit carries.
	/// </summary>
	public struct SavedGameMetadataUpdate
	{
		private readonly string description;

		private SavedGameMetadataUpdate(string description)
		{
			this.description = description;
		}

		public struct Builder
		{
			private string description;

			public Builder WithUpdatedDescription(string description)
			{
				this.description = description;
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate(description);
			}
		}
	}
}
