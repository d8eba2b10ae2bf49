namespace RenviRel.Input.Touch
{
	/// <summary>
	/// How the player steers and accelerates on a touch screen.
	/// </summary>
	public enum TouchInputMode
	{
		ArrowPedals,
		SteeringWheelSlider,
		AccelerometerSliders
	}
}
