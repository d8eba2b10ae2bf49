using UnityEngine;

namespace ZalvaTor.Core
{
	/// <summary>
	/// Singleton base of every manager: the one registered for T is reachable through Instance.
	/// </summary>
	public abstract class Manager<T> : MonoBehaviour where T : Manager<T>
	{
		// Null while no manager of T exists.
		public static T Instance { get; private set; }

		protected virtual void Awake()
		{
			// A persistent manager survives scene loads, so the copy a reloaded scene brings is
			// removed.
			if (Instance != null && Instance.IsPersistentManager())
			{
				Destroy(gameObject);
				return;
			}

			Instance = (T)this;
			if (IsPersistentManager())
			{
				DontDestroyOnLoad(gameObject);
			}

			AwakeManager();
		}

		protected virtual void Start()
		{
			StartManager();
		}

		protected virtual void Update()
		{
			UpdateManager();
		}

		protected virtual void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		protected virtual void AwakeManager()
		{
		}

		protected virtual void StartManager()
		{
		}

		protected virtual void UpdateManager()
		{
		}

		// Managers persist across scene loads unless they say otherwise.
		public virtual bool IsPersistentManager()
		{
			return true;
		}

		/// <summary>
		/// Gets the child named childName of the given core root, creating it when missing.
		/// </summary>
		protected Transform VerifyTransformChild(CoreTransforms root, string childName)
		{
			Transform parent = AwesomeCore.GetTransform(root);
			Transform child = parent.Find(childName);
			if (child == null)
			{
				child = new GameObject(childName).transform;
				child.parent = parent;
			}
			return child;
		}
	}
}
