using UnityEngine;

namespace ZalvaTor.Gui.Components
{
	/// <summary>
	/// Base of the sprite GUI controls. GuiManager presses, drags and releases the control under a
	/// touch; the control's bounds are those of its renderers.
	/// </summary>
	public class GuiComponent : MonoBehaviour
	{
		public Vector3 childrenSpacing;

		protected Bounds cachedBounds;

		public bool IsDown { get; private set; }

		/// <summary>
		/// World bounds of the control, worked out again on every read so they follow the control.
		/// </summary>
		public Bounds Bounds
		{
			get
			{
				UpdateBoundsAutomatic();
				return cachedBounds;
			}
			protected set
			{
				cachedBounds = value;
			}
		}

		protected UnityEngine.Camera GuiCamera
		{
			get { return GuiManager.Instance.GuiCamera; }
		}

		private void Awake()
		{
			AwakeComponent();
		}

		private void Start()
		{
			StartComponent();
		}

		private void Update()
		{
			UpdateComponent();
		}

		protected virtual void AwakeComponent()
		{
		}

		protected virtual void StartComponent()
		{
		}

		protected virtual void UpdateComponent()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		public virtual void Refresh()
		{
		}

		public virtual void OnDrawGizmos()
		{
		}

		public virtual void PressDown(Vector3 screenPosition)
		{
			IsDown = true;
		}

		/// <summary>
		/// Called every frame while the touch that pressed the control is held.
		/// </summary>
		public virtual void UpdatePressedDown(Vector3 screenPosition)
		{
		}

		/// <summary>
		/// Called when the touch that pressed the control ends; isOver tells whether it ended over
		/// the control.
		/// </summary>
		public virtual void Release(Vector3 screenPosition, bool isOver)
		{
			IsDown = false;
		}

		protected virtual void UpdateBoundsAutomatic()
		{
			// The bounds enclose every renderer of the control and its children.
			var renderers = GetComponentsInChildren<Renderer>();
			cachedBounds = renderers.Length > 0 ? renderers[0].bounds : new Bounds(transform.position, Vector3.zero);
			for (int i = 1; i < renderers.Length; ++i)
			{
				cachedBounds.Encapsulate(renderers[i].bounds);
			}
		}

		/// <summary>
		/// Bounds of the renderer on the given object alone.
		/// </summary>
		protected Bounds GetBounds(GameObject go)
		{
			var renderer = go.GetComponent<Renderer>();
			return renderer != null ? renderer.bounds : new Bounds(go.transform.position, Vector3.zero);
		}

		protected Vector2 GetSizeOnScreen()
		{
			var bounds = Bounds;
			Vector3 min = GuiCamera.WorldToScreenPoint(bounds.min);
			Vector3 max = GuiCamera.WorldToScreenPoint(bounds.max);
			return new Vector2(Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y));
		}

		/// <summary>
		/// The screen position relative to the bottom left corner of the control on screen.
		/// </summary>
		protected Vector2 GetRelativeInputPosition(Vector3 screenPosition)
		{
			Vector3 min = GuiCamera.WorldToScreenPoint(Bounds.min);
			return new Vector2(screenPosition.x - min.x, screenPosition.y - min.y);
		}

		protected Vector3 GetBottomRight()
		{
			var bounds = Bounds;
			return new Vector3(bounds.max.x, bounds.min.y, bounds.center.z);
		}

		protected Vector3 GetTopRight()
		{
			var bounds = Bounds;
			return new Vector3(bounds.max.x, bounds.max.y, bounds.center.z);
		}
	}
}
