// Stand-in for the Sparrow SDK's store setting (part of the Sparrow class): the Android store the
// build is for, which picks Amazon's services over Google's.
public partial class Sparrow
{
	public enum AndroidStore
	{
		Google,
		Amazon
	}

	public AndroidStore androidStore;
}
