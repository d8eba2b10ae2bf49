/*
 * A touch slider that maps a vertical drag to a pointer position between 0 and 1 and turns it into
 * a signed input around a resting point. Awake finds or creates the pointer sprite, and Start
 * computes the slide limits from the sprite's screen size and corners. Each press updates the
 * position, and when released the pointer eases back to RestingPosition.
 */
using ZalvaTor.Gui.Components;
using UnityEngine;

namespace RenviRel.Gui.Hud.Components
{
	[RequireComponent(typeof(SpriteRenderer))]
	[RequireComponent(typeof(BoxCollider))]
	public class AccelerationSlider : GuiComponent
	{
		public SlideDirection slideDirection;
		public Sprite pointerSprite;

		public SpriteRenderer pointer;

		protected float pointerPosition;
		protected Vector2 sizeOnScreen;
		protected Vector3 lowerLimit;
		protected Vector3 upperLimit;
		protected SpriteRenderer spriteRenderer;

		public bool resetOnRelease = true;

		[Range(0, 1)]
		public float restingPosition = .25f;

		[Range(0, 10)]
		public float resetSpeed = 6.0f;

		[Range(0, 1)]
		public float deadZone = .02f;

		public float PointerPosition
		{
			get { return this.pointerPosition; }
			set
			{
				this.pointerPosition = value;
				this.UpdatePointer();
			}
		}

		public float RestingPosition
		{
			get { return this.restingPosition; }
			set { this.restingPosition = Mathf.Clamp(value, 0.0f, 1.0f); }
		}

		public virtual float Input
		{
			// Positions at or above the resting point give positive input and positions below give
			// negative input, each scaled to 0..1 over its own side.
			get { return this.pointerPosition >= this.restingPosition ? this.GetUpperInput() : -this.GetLowerInput(); }
		}

		protected override void AwakeComponent()
		{
			if (this.pointer == null)
				this.CreatePointer();

			this.spriteRenderer = this.GetComponent<SpriteRenderer>();
			this.spriteRenderer.sortingOrder = 1;

			this.pointer.sprite = this.pointerSprite;

			this.ResetPointer();
		}

		protected override void StartComponent()
		{
			this.ConfigureLimits();
		}

		private void CreatePointer()
		{
			var pointerObject = new GameObject("Pointer", typeof(SpriteRenderer));

			pointerObject.transform.parent = this.transform;
			pointerObject.transform.position = this.transform.position;
			pointerObject.transform.rotation = Quaternion.identity;

			this.pointer = pointerObject.GetComponent<SpriteRenderer>();
			this.pointer.sprite = this.pointerSprite;
			this.pointer.sortingOrder = 2;
			this.pointer.gameObject.layer = this.gameObject.layer;
		}

		private void ConfigureLimits()
		{
			this.sizeOnScreen = this.GetSizeOnScreen();

			if (this.slideDirection == SlideDirection.BottomToTop)
			{
				this.lowerLimit = this.GetBottomRight();
				this.upperLimit = this.GetTopRight();
			}
			else if (this.slideDirection == SlideDirection.TopToBottom)
			{
				this.lowerLimit = this.GetTopRight();
				this.upperLimit = this.GetBottomRight();
			}
		}

		protected virtual void ResetPointer()
		{
			this.PointerPosition = this.restingPosition;
		}

		protected override void UpdateComponent()
		{
			if (!this.IsDown && this.resetOnRelease)
				this.PointerPosition = Mathf.Lerp(this.PointerPosition, this.RestingPosition, Time.deltaTime * this.resetSpeed);
		}

		public override void UpdatePressedDown(Vector3 inputPosition)
		{
			this.UpdateProgress(inputPosition);
		}

		private void UpdateProgress(Vector3 inputPosition)
		{
			var posOnScreen = this.GetRelativeInputPosition(inputPosition);

			if (this.slideDirection == SlideDirection.TopToBottom)
				posOnScreen.y = this.sizeOnScreen.y - posOnScreen.y;

			this.PointerPosition = Mathf.Clamp(posOnScreen.y / this.sizeOnScreen.y, 0.0f, 1.0f);
		}

		private void UpdatePointer()
		{
			var newPosition = Vector3.Lerp(this.lowerLimit, this.upperLimit, this.pointerPosition);
			// x is pinned to the bounds center, so only the height follows the progress between
			// the two corners.
			newPosition.x = this.Bounds.center.x;

			this.pointer.transform.position = newPosition;
		}

		protected override void UpdateBoundsAutomatic()
		{
			this.Bounds = this.GetBounds(this.gameObject);
		}

		protected virtual float GetUpperInput()
		{
			// With resting 0.25, a pointer at 0.625 gives (0.625 - 0.25) / 0.75 = 0.5; results
			// under deadZone become 0.
			float input = (this.pointerPosition - this.restingPosition) / (1.0f - this.restingPosition);

			return input < this.deadZone ? 0.0f : input;
		}

		protected virtual float GetLowerInput()
		{
			// With resting 0.25, a pointer at 0.125 gives (0.25 - 0.125) / 0.25 = 0.5, which Input
			// negates to -0.5.
			float input = (this.restingPosition - this.pointerPosition) / this.restingPosition;

			return input < this.deadZone ? 0.0f : input;
		}


		public enum SlideDirection
		{
			BottomToTop,
			TopToBottom
		}
	}
}
