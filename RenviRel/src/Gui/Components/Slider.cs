/*
 * Horizontal slider that stores its position as a normalized value from 0 to 1 and exposes it as
 * Value between MinValue and MaxValue. Dragging, SetValue and the NormalizedValue setter all end
 * in SetNormalizedValue. That method rounds when RoundValue is set, moves Pointer, updates
 * ValueText and raises both change events.
 */
using System;
using UnityEngine;
using ZalvaTor.Gui.Components;

namespace RenviRel.Gui.Components
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class Slider : GuiComponent
	{
		public SpriteRenderer Pointer;
		public string ValueTextFormat = "{0:0.00}";

		public float MinValue = 1.0f;
		
		public float MaxValue = 10.0f;
		
		public bool RoundValue = true;
		
		public TextMesh ValueText;
		
		private float normalizedValue;
		
		private Vector2 sizeOnScreen;

		public Action<float> OnValueChanged;

		public Action<float> OnNormalizedValueChanged;
		
		public float NormalizedValue
		{
			get
			{
				return normalizedValue;
			}
			set
			{
				SetNormalizedValue(value);
			}
		}

		public float Value
		{
			get
			{
				return GetValue();
			}
			set
			{
				SetValue(value);
			}
		}

		protected override void AwakeComponent()
		{
			base.AwakeComponent();
			// The on-screen size is captured once here and later used to normalize drag positions.
			sizeOnScreen = GetSizeOnScreen();
			UpdatePointer();
		}

		public override void UpdatePressedDown(Vector3 position)
		{
			base.UpdatePressedDown(position);
			var relativePosition = GetRelativeInputPosition(position);
			// The input's x offset divided by the slider width gives the new value, clamped to the
			// range 0 to 1.
			NormalizedValue = Mathf.Clamp(relativePosition.x / sizeOnScreen.x, 0, 1);
		}

		private void UpdatePointer()
		{
			// The pointer sits at the vertical middle of the bounds and slides between their left
			// and right edges.
			var posY = Bounds.min.y + Bounds.extents.y;
			var horBoundsMin = new Vector3(Bounds.min.x, posY, Bounds.min.z);
			var horBoundsMax = new Vector3(Bounds.max.x, posY, Bounds.min.z);
			var pos = Vector3.Lerp(horBoundsMin, horBoundsMax, normalizedValue);
			Pointer.transform.position = pos;
		}

		protected override void UpdateBoundsAutomatic()
		{
			cachedBounds = GetBounds(gameObject);
		}

		public void SetNormalizedValue(float normalizedValue)
		{
			normalizedValue = Mathf.Clamp(normalizedValue, 0, 1);
			
			// Round to nearest integer when on integer mode
			if (RoundValue)
			{
				// For MinValue 1 and MaxValue 10, a normalized 0.3 gives 3.7, which rounds to 4
				// and maps back to 3/9, about 0.333.
				var value = Mathf.Lerp(MinValue, MaxValue, normalizedValue);
				var roundedValue = Mathf.Round(value);
				normalizedValue = Mathf.InverseLerp(MinValue, MaxValue, roundedValue);
			}
			
			this.normalizedValue = normalizedValue;
			UpdatePointer();

			if (ValueText != null)
			{
				ValueText.text = string.Format(ValueTextFormat, Value);
			}

			if (OnNormalizedValueChanged != null)
			{
				OnNormalizedValueChanged(this.normalizedValue);
			}

			if (OnValueChanged != null)
			{
				OnValueChanged(Value);
			}
		}
		
		public void SetValue(float value)
		{
			// InverseLerp clamps, so a value outside MinValue to MaxValue moves the slider to the
			// nearer end.
			SetNormalizedValue(Mathf.InverseLerp(MinValue, MaxValue, value));
		}

		public float GetValue()
		{
			return Mathf.Lerp(MinValue, MaxValue, normalizedValue);
		}
	}
}
