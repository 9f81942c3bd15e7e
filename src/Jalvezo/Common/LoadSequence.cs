/*
 * Runs a download-then-load job for asset bundles and load items as a MonoBehaviour whose Update
 * ticks a state machine through Init, Start, Download, Load or DownloadFailure, and End. Callers
 * create it with a Create overload, queue files and items, then call one of the Exec methods.
 * EnterStart moves straight into Download. ResourceManagerBridge callbacks set the download
 * outcome flags, and UpdateDownload polls them each frame. Load runs every item and waits until
 * each has reported success or failure. Entering End closes the progress view and destroys the
 * component's GameObject five seconds later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Threading;
using UnityEngine;
using Jackpot;
using Jalvezo.Common;
using Jalvezo.Utils;

namespace Jalvezo.Common
{
	public class LoadSequence :MonoBehaviour {
		// load status for report step
		private enum LoadStatus {
			Init,
			Start,
			Success,
			Failure,
		}

		// sequence state
		private enum State {
			Init,
			Start,
			Download,
			DownloadFailure,
			Load,
			End,
		}
		/// <summary>
		/// Localization key for the popup text that EnterDownloadFailure shows.
		/// </summary>
		private static string DownloadFailedKey = DictionaryKeys.Common.ErrorDownloadFailed;

		// for view progress
		public Action<long, long, long> OnDownloadProgressChanged { get; set; }
		// for caching for load via ResourceManager
		public Action OnDownloadCompleted { get; set; }
		/// <summary>
		/// The retry and panic handlers are used only when both are set: then a failed download
		/// asks the user with a Yes/No popup, otherwise EnterDownloadFailure sends the game back to
		/// the title.
		/// </summary>
		public Action RetryHandler { get; set; }
		public Action PanicHandler { get; set; }
		/// <summary>
		/// Invoked from ExitLoad after the load state ends, whether the items succeeded or failed,
		/// then cleared; it does not run when a download failure ends the sequence.
		/// </summary>
		public Action OnLoadFinished { get; set; }

		// check empty AssetBundle list
		public bool IsDownloadListEmpty { get { return downloadFiles.Count == 0; } }
		// check empty load item list
		public bool IsLoadItemsEmpty { get { return loadItems.Count == 0; } }
		// check the load sequence is finished
		public bool LoadSequenceFinished { get { return loadItems.All(i => i.Value == LoadStatus.Success || i.Value == LoadStatus.Failure); } }
		// check the load sequence is running
		public bool Executing { get { return state.CurrentState != State.Init && state.CurrentState != State.End; } }

		// for inner data
		private bool initialized;
		/// <summary>
		/// These flags choose which phases the next run performs; the Exec methods set them before
		/// their precondition check, so a rejected call still leaves them changed.
		/// </summary>
		private bool execDownload;
		private bool execLoad;
		/// <summary>
		/// Load parameters handed to every item; only the Create overload that takes lifetime and
		/// category sets them, along with initialized and synchronous priority.
		/// </summary>
		private Daughters.LifeTimeEnum lifetime;
		private Daughters.CategoryEnum category;
		private Daughters.PriorityEnum priority;
		private bool visibleLoadView;
		/// <summary>
		/// Guards the downloadFiles update and the all-done check together in the per-file
		/// completion callback.
		/// </summary>
		private ReaderWriterLockSlim rwl;
		/// <summary>
		/// Maps bundle name to a completed flag; a run counts as downloaded only when every value
		/// is true.
		/// </summary>
		private Dictionary<string, bool> downloadFiles;
		/// <summary>
		/// Gets the same keys as downloadFiles on add and remove, but only Reset and ExitLoad clear
		/// it.
		/// </summary>
		private Dictionary<string, bool> loadAssetBundleFiles;
		private Dictionary<ILoadItem, LoadStatus> loadItems;
		/// <summary>
		/// downloadFinished and downloadFailed are written by the download callbacks and read by
		/// UpdateDownload each frame; failedCount keeps the highest failed-bundle count any
		/// progress report gave.
		/// </summary>
		private bool downloadFinished;
		private int failedCount;
		private bool downloadFailed;
		// logger
		private static Jackpot.ILogger logger;
		// sequence state machine
		private StateMachine<State> state;

		/// <summary>
		/// Builds a persistent GameObject under the LoadManager object and attaches this component,
		/// whose Awake sets up the collections and state machine before AddComponent returns. Any
		/// exception during setup destroys the half-built object and is replaced by a fatal-logged
		/// exception about the main thread. Sequences from this overload keep initialized false, so
		/// ExecDownload can run on them but ExecLoad and ExecDownloadAndLoad cannot.
		/// </summary>
		public static LoadSequence Create(bool visibleLoadView = true)
		{
			logger = Jackpot.Logger.Get<LoadSequence> ();

			GameObject obj = null;
			LoadSequence sequence;
			try {
				obj = new GameObject ("LoadSequence");
				GameObject.DontDestroyOnLoad (obj);

				sequence = obj.AddComponent<LoadSequence> ();
				Unity.AddChild (LoadManager.Instance.gameObject, obj);
			} catch {
				if (obj != null) {
					Destroy(obj);
				}

				sequence = null;

				var ex = new Exception ("Require a LoadSequence component create on main thread.");
				Jackpot.Logger.Get<LoadSequence>().Fatal(ex);

				throw ex;
			}

			sequence.visibleLoadView = visibleLoadView;

			return sequence;
		}

		/// <summary>
		/// Adds load parameters to a plain sequence and marks it initialized, which the loading
		/// Exec methods require; the view flag set inside Create is overwritten by this overload's
		/// argument.
		/// </summary>
		public static LoadSequence Create(Daughters.LifeTimeEnum lifetime, Daughters.CategoryEnum category, bool visibleLoadView = true)
		{
			var sequence = LoadSequence.Create (true);
			sequence.lifetime = lifetime;
			sequence.category = category;
			sequence.priority = Daughters.PriorityEnum.Synchronous;
			sequence.initialized = true;
			sequence.visibleLoadView = visibleLoadView;

			return sequence;
		}

		public void AddDownloadFiles(ICollection<string> files)
		{
			foreach (var file in files) {
				AddDownloadFile(file);
			}
		}
			
		public void AddDownloadFile(string file)
		{
			// Duplicate names are ignored, so a bundle shared by several items is downloaded once.
			if (!downloadFiles.ContainsKey(file)) {
				downloadFiles.Add(file, false);
				loadAssetBundleFiles.Add(file, false);
			}
		}

		public void AddLoadItems(ICollection<ILoadItem> items)
		{
			foreach (var item in items) {
				AddLoadItem(item);
			}
		}

		public void AddLoadItems(List<AccessoryTextureLoadItem> items)
		{
			foreach(var item in items) {
				AddLoadItem(item);
			}
		}

		public void AddLoadItems(List<AtlasLoadItem> items)
		{
			foreach (var item in items) {
				AddLoadItem (item);
			}
		}

		public void AddLoadItems(List<CharacterLoadItem> items)
		{
			foreach (var item in items) {
				AddLoadItem (item);
			}
		}

		public void AddLoadItems(List<EffectLoadItem> items)
		{
			foreach(var item in items) {
				AddLoadItem(item);
			}
		}

		public void AddLoadItems(List<EffectPreLoadItem> items)
		{
			foreach(var item in items) {
				AddLoadItem(item);
			}
		}

		public void AddLoadItems(List<EnemyLoadItem> items)
		{
			foreach (var item in items) {
				AddLoadItem (item);
			}
		}

		public void AddLoadItems(List<PrefabLoadItem> items)
		{
			foreach(var item in items) {
				AddLoadItem(item);
			}
		}

		public void AddLoadItems(List<StageLoadItem> items)
		{
			foreach(var item in items) {
				AddLoadItem(item);
			}
		}

		public void AddLoadItems(List<TextureLoadItem> items)
		{
			foreach(var item in items) {
				AddLoadItem(item);
			}
		}

		/// <summary>
		/// Queues the item's bundles first, then the item itself; Dictionary.Add throws if the same
		/// item is added twice.
		/// </summary>
		public void AddLoadItem(ILoadItem item)
		{
			AddDownloadFiles (item.GetDownloadFiles ());

			loadItems.Add (item, LoadSequence.LoadStatus.Init);
		}

		/// <summary>
		/// Each Exec method starts the run only when CheckExecPrecondition passes; a rejected call
		/// returns without any signal.
		/// </summary>
		public void ExecDownloadAndLoad()
		{
			execDownload = true;
			execLoad = true;

			if (!CheckExecPrecondition()) {
				return;
			}

			state.SetState (State.Start);
		}

		public void ExecDownload()
		{
			execDownload = true;
			execLoad = false;

			if (!CheckExecPrecondition()) {
				return;
			}

			state.SetState (State.Start);
		}

		public void ExecLoad()
		{
			execDownload = false;
			execLoad = true;

			if (!CheckExecPrecondition()) {
				return;
			}

			state.SetState (State.Start);
		}

		public void RemoveDownloadFiles(ICollection<string> files)
		{
			foreach(var file in files) {
				downloadFiles.Remove(file);
				loadAssetBundleFiles.Remove(file);
			}
		}

		public void RemoveDownloadFiles(string file)
		{
			downloadFiles.Remove (file);
			loadAssetBundleFiles.Remove (file);
		}

		/// <summary>
		/// Only the item is dropped; the bundles it queued stay in the download list.
		/// </summary>
		public void RemoveLoadItem(ILoadItem item)
		{
			loadItems.Remove (item);
		}

		// reset data, but keep assetbundle cache
		public void Reset()
		{
			downloadFinished = false;

			downloadFiles.Clear ();
			loadAssetBundleFiles.Clear ();
			loadItems.Clear ();
		}

		/// <summary>
		/// Refuses to start while a run is in progress, when every queued item has already
		/// finished, or when loading is requested on a sequence without load parameters; an empty
		/// item list does not block.
		/// </summary>
		private bool CheckExecPrecondition()
		{
			if (Executing) {
				return false;
			}

			if (!IsLoadItemsEmpty && LoadSequenceFinished) {
				return false;
			}

			if (execLoad && !initialized) {
				return false;
			}

			return true;
		}

		private void LoadAll()
		{
			// The keys are copied first because the status callbacks write to loadItems, which
			// would break an enumeration over the live key collection if an item completes inside
			// Load.
			var items = loadItems.Keys.ToList ();
			for (var i = 0; i < items.Count; ++i) {
				var item = items [i];

				SetLoadStatus (item, LoadStatus.Start);
				item.Load (lifetime, category, priority, 
					() => SetLoadStatus(item, LoadStatus.Success),
					() => SetLoadStatus(item, LoadStatus.Failure));

				// Releases everything held with Immediate lifetime after each item, which includes
				// the bundles ResourceManagerBridge caches synchronously with that lifetime.
				ResourceManager.KillByLifetime (Daughters.LifeTimeEnum.Immediate);
			}
		}

		void SetLoadStatus(ILoadItem item, LoadStatus status)
		{
			loadItems [item] = status;
		}

		void EnterInit()
		{
			Reset ();
		}

		void EnterStart()
		{
			if (visibleLoadView) {
				DownloadProgressView.Instance.Open (null);
				// ExitDownload clears this subscription, but only after a finished download.
				OnDownloadProgressChanged += DownloadProgressView.Instance.ProgressUpdate;
			}
			state.SetState (State.Download);
		}

		void EnterDownload()
		{
			if(!execDownload || IsDownloadListEmpty) {
				// Nothing to download is a finished download, which ExitDownload reports.
				downloadFinished = execDownload;
				state.SetState (State.Load);
				return;
			}

			// The flags are reset before the call because the bridge can report files complete
			// synchronously, before DownloadAssetBundles returns.
			downloadFinished = false;
			failedCount = 0;
			downloadFailed = false;

			var keys = downloadFiles.Keys.ToList ();
			ResourceManagerBridge.DownloadAssetBundles(keys,
				(speed, currentBytes, totalBytes, failedBundles) => {
					// A report with speed 0 and both byte counts equal to 1 is not forwarded to
					// the view; every other report is.
					if (speed != 0 || currentBytes != 1 || totalBytes != 1) {
						if (OnDownloadProgressChanged != null) {
							OnDownloadProgressChanged(speed, currentBytes, totalBytes);
						}
					}

					// Only the highest failure count is kept, so within a run it never drops back.
					if (failedBundles > failedCount) {
						failedCount = failedBundles;
					}
				},

				(name) => {
				bool allDone;
				// Marking the file and testing all values run under one write lock so the check
				// acts on the same state the update wrote.
				rwl.EnterWriteLock();	
				try
				{
					downloadFiles[name] = true;
					allDone = downloadFiles.Values.All(v => v);
				} finally {
					rwl.ExitWriteLock();
				}
				// The completion that finishes the set decides the outcome: any failed bundle
				// reported so far makes it a failure, otherwise the download is finished.
				// UpdateDownload acts on the flag in the next frame.
				if(allDone) {
					if (failedCount > 0 && RetryHandler != null && PanicHandler != null) {
						downloadFailed = true;
					} else if(failedCount > 0) {
						downloadFailed = true;
					} else {
						downloadFinished = true;
					}
				}
			});
		}

		void EnterDownloadFailure()
		{
			// Each button ends the sequence and closes the popup before calling its handler.
			if (RetryHandler != null && PanicHandler != null) {
				SystemPopup.Instance.Open(
					Peldaria.Localizer.Translate(DownloadFailedKey),
					new PopupButton(DictionaryKeys.Common.No, () => {
						state.SetState (State.End);
						SystemPopup.Instance.Close();
						PanicHandler();
					}),
					new PopupButton(DictionaryKeys.Common.Yes, () => {
						state.SetState (State.End);
						SystemPopup.Instance.Close();
						RetryHandler();
					}));
			} else {
				state.SetState (State.End);
				SceneManager.GoBackTitle (-1);
			}
		}

		void EnterLoad()
		{
			// When loading is skipped, every queued item is marked Success without being loaded,
			// so the sequence goes straight to End.
			if(!execLoad || IsLoadItemsEmpty) {
				var items = loadItems.Keys.ToList ();
				foreach (var item in items) {
					SetLoadStatus(item, LoadStatus.Success);
				}
				state.SetState (State.End);
				return;
			}

			LoadAll ();
		}

		void EnterExit()
		{
			if (visibleLoadView) {
				DownloadProgressView.Instance.Close ();
			}
			Destroy(this.gameObject, 5f);
		}

		void UpdateInit()
		{
		}

		void UpdateStart()
		{
		}

		void UpdateDownload()
		{
			// Finished takes priority over failed when both are set; with neither set, the state
			// stays in Download.
			if(downloadFinished) {
				state.SetState (State.Load);
			} else if(downloadFailed) {
				state.SetState (State.DownloadFailure);
			}
		}

		void UpdateDownloadFailure()
		{
		}

		void UpdateLoad()
		{
			// An empty item list counts as finished, because All over no entries is true.
			if (LoadSequenceFinished) {
				state.SetState (State.End);
			}
		}

		void ExitInit()
		{
		}

		void ExitStart()
		{
		}

		void ExitDownload()
		{
			// Callbacks are invoked and cleared only after a finished download; when downloading
			// was skipped they stay attached.
			if (downloadFinished) {
				downloadFiles.Clear ();

				if (OnDownloadCompleted != null) {
					OnDownloadCompleted ();
				}

				// clear for next time
				OnDownloadProgressChanged = null;
				OnDownloadCompleted = null;
			}
		}

		void ExitDownloadFailure()
		{
		}

		void ExitLoad()
		{
			// The lists are cleared before OnLoadFinished runs, so the handler sees them empty.
			loadAssetBundleFiles.Clear ();
			loadItems.Clear ();

			if (OnLoadFinished != null) {
				OnLoadFinished ();
			}

			// clear for next time
			OnLoadFinished = null;
		}

		void Awake()
		{
			// Makes sure the resource manager exists before any load can be requested.
			ResourceManager.EnsureCreation ();
			
			// init data
			this.initialized = false;
			this.rwl = new ReaderWriterLockSlim ();
			this.downloadFiles = new Dictionary<string, bool> ();
			this.loadAssetBundleFiles = new Dictionary<string, bool> ();
			this.loadItems = new Dictionary<ILoadItem, LoadStatus> ();

			// setup state machine
			this.state = new StateMachine<State>();
			this.state.AddState (State.Init, EnterInit, UpdateInit, ExitInit);
			this.state.AddState (State.Start, EnterStart, UpdateStart, ExitStart);
			this.state.AddState (State.Download, EnterDownload, UpdateDownload, ExitDownload);
			this.state.AddState (State.DownloadFailure, EnterDownloadFailure, UpdateDownloadFailure, ExitDownloadFailure);
			this.state.AddState (State.Load, EnterLoad, UpdateLoad, ExitLoad);
			this.state.AddState (State.End, EnterExit);
			// Entering Init runs Reset, so every new sequence starts with empty lists.
			this.state.SetState (State.Init);
		}

		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
			// Each frame runs the current state's update method, which is where Download and Load
			// poll for completion.
			this.state.Update();
		}
	}
}
