/*
 * A braking variant of the slider whose pointer rests at 0. Input rises as the pointer climbs
 * toward the resting point and turns negative above it.
 */
using UnityEngine;

namespace RenviRel.Gui.Hud.Components
{
	public class DecelerationSlider : AccelerationSlider
	{
		public override float Input
		{
			get { return this.pointerPosition >= this.restingPosition ? -this.GetUpperInput() : this.GetLowerInput(); }
		}

		public override void Refresh()
		{
			this.PointerPosition = 0.0f;
		}

		protected override void UpdateComponent()
		{
			if (!this.IsDown && this.resetOnRelease)
				this.PointerPosition = Mathf.Lerp(this.PointerPosition, 0.0f, Time.deltaTime * this.resetSpeed);
		}
		
		protected override float GetLowerInput()
		{
			// With resting 0.25, a pointer at 0.125 gives 1 - 0.5 = 0.5, while a pointer at 0
			// gives 1 - 1 = 0.
			float input = 1.0f - base.GetLowerInput();

			return input < this.deadZone ? 0.0f : input;
		}
		
	}
}
