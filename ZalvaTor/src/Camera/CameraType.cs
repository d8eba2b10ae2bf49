namespace ZalvaTor.Camera
{
	/// <summary>
	/// Where the player camera sits: behind the car (third person) or on its hood (first person).
	/// </summary>
	public enum CameraType
	{
		Behind,
		Hood,
		ThirdPerson = Behind,
		FirstPerson = Hood
	}
}
