namespace ZalvaTor.Props.Vehicles.Cars.BaseCar
{
	/// <summary>
	/// Base of every car.
	/// </summary>
	public class Car : BaseVehicle.Vehicle
	{
	}
}
