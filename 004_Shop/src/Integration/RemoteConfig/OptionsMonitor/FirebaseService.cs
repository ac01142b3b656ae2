/*
 * Runs the Firebase dependency check once when the component wakes and, if the dependencies are
 * available, sets IsInitialized and raises Initialized from Update through the action queue rather
 * than in the task continuation, which may run on another thread.
 */
using System;
using System.Collections.Generic;
using Firebase;
using UnityEngine;

namespace Integration.RemoteConfig.OptionsMonitor
{
	/// <summary>
	/// Checks the Firebase dependencies once and reports when Firebase is ready. Invoke runs an
	/// action on the main thread, in the next frame.
	/// </summary>
	public class FirebaseService : MonoBehaviour
	{
		private static FirebaseService current;

		private readonly Queue<Action> mainThreadActions = new Queue<Action>();

		public static FirebaseService Current
		{
			get
			{
				if (current == null)
				{
					var go = new GameObject("FirebaseService");
					DontDestroyOnLoad(go);
					current = go.AddComponent<FirebaseService>();
				}

				return current;
			}
		}

		public bool IsInitialized { get; private set; }

		public event Action Initialized;

		private void Awake()
		{
			// A FirebaseService placed in a scene takes over as the shared one here.
			current = this;

			FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
			{
				if (task.Result == DependencyStatus.Available)
				{
					Invoke(() =>
					{
						IsInitialized = true;
						Initialized?.Invoke();
					});
				}
				else
				{
					Debug.LogError("Could not resolve all Firebase dependencies: " + task.Result);
				}
			}, System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously);
		}

		public void Invoke(Action action)
		{
			lock (mainThreadActions)
			{
				mainThreadActions.Enqueue(action);
			}
		}

		private void Update()
		{
			while (true)
			{
				Action action;
				// Only the dequeue holds the lock; the action runs outside it, so it may call
				// Invoke, and the action it adds runs in this same loop.
				lock (mainThreadActions)
				{
					if (mainThreadActions.Count == 0)
					{
						return;
					}

					action = mainThreadActions.Dequeue();
				}

				action();
			}
		}
	}
}
