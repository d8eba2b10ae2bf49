namespace ZalvaTor.Core
{
	/// <summary>
	/// The roots kept under the core object; each is a child named after its value.
	/// </summary>
	public enum CoreTransforms
	{
		Gui,
		UI,
		Units
	}
}
