// Stand-in for the Sparrow SDK's SfLibAdPlacementProviderData: one provider of a placement, named
// by the integration that serves it, with the least seconds between two of its shows.
public partial class SfLibAdPlacementProviderData
{
	public string _provider;
	public float _min_time_interval;
}
