// Stand-in for UnityEngine.RectTransform: the transform of a uGUI element, a rectangle placed by
// its anchors in the parent's rectangle. The local position is the pivot's; the parent's rectangle
// counts only when the parent is a RectTransform (a root rectangle, such as a canvas, is sized
// with sizeDelta).

namespace UnityEngine
{
	public partial class RectTransform : Transform
	{
		private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		// The rectangle's size less the part its anchors span in the parent.
		public Vector2 sizeDelta { get; set; }

		// Changing the anchors or the pivot keeps the anchored position, as in Unity.
		public Vector2 anchorMin
		{
			get { return m_AnchorMin; }
			set
			{
				Vector2 position = anchoredPosition;
				m_AnchorMin = value;
				anchoredPosition = position;
			}
		}

		public Vector2 anchorMax
		{
			get { return m_AnchorMax; }
			set
			{
				Vector2 position = anchoredPosition;
				m_AnchorMax = value;
				anchoredPosition = position;
			}
		}

		public Vector2 pivot
		{
			get { return m_Pivot; }
			set
			{
				Vector2 position = anchoredPosition;
				m_Pivot = value;
				anchoredPosition = position;
			}
		}

		// The pivot's position from the point its anchors give in the parent's rectangle.
		public Vector2 anchoredPosition
		{
			get { return (Vector2)localPosition - AnchorPoint; }
			set
			{
				Vector2 anchor = AnchorPoint;
				localPosition = new Vector3(anchor.x + value.x, anchor.y + value.y, localPosition.z);
			}
		}

		// The rectangle in local space, around the pivot.
		public Rect rect
		{
			get
			{
				Rect parentRect = ParentRect;
				float width = parentRect.width * (m_AnchorMax.x - m_AnchorMin.x) + sizeDelta.x;
				float height = parentRect.height * (m_AnchorMax.y - m_AnchorMin.y) + sizeDelta.y;
				return new Rect(-m_Pivot.x * width, -m_Pivot.y * height, width, height);
			}
		}

		private Rect ParentRect
		{
			get
			{
				RectTransform rectParent = parent as RectTransform;
				return rectParent != null ? rectParent.rect : new Rect(0f, 0f, 0f, 0f);
			}
		}

		private Vector2 AnchorPoint
		{
			get
			{
				Rect parentRect = ParentRect;
				return new Vector2(parentRect.x + parentRect.width * Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x),
					parentRect.y + parentRect.height * Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
			}
		}
	}
}
