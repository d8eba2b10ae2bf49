namespace ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating
{
	/// <summary>
	/// What a skin goes on.
	/// </summary>
	public enum CarSkinTarget
	{
		Body,
		Wheels
	}
}
