// Stand-in for the Sparrow SDK's SfLibAdPlacement (continued): the id the game shows the placement
// by, as the Sparrow object's configuration names it.
public partial class SfLibAdPlacement
{
	public string id;
}
