/*
 * Lazily created singleton whose GameObject survives scene loads. When the application quits, it
 * tells ClientDbDownloader to delete its decrypted file. Initialize only sets the IsInitialized
 * flag once.
 */
using UnityEngine;
using Jalvezo.Common;

public class RemoveDecryptedSqliteManager : MonoBehaviour {
    private static RemoveDecryptedSqliteManager instance;

    public static RemoveDecryptedSqliteManager Instance{
        get{
            if(instance == null){
                // AddComponent runs Awake immediately, so the new object is already marked
                // DontDestroyOnLoad.
                instance = (new GameObject("RemoveDecryptedSqlite")).AddComponent<RemoveDecryptedSqliteManager>();
            }
            return instance;
        }
    }

    public bool IsInitialized
    {
        get;
        private set;
    }

    public void Initialize()
    {
        if (IsInitialized) return;
        IsInitialized = true;
    }

	void Awake () {
        DontDestroyOnLoad(transform.gameObject);
        IsInitialized = false;
	}

	/// <summary>
	/// Because the object persists across scenes, this quit hook runs whichever scene is active.
	/// </summary>
	void OnApplicationQuit () {
        ClientDbDownloader.DeleteDecryptedFile();
	}
}
