// Stand-in for Prime31's GoogleSkuInfo: a product as the Google store lists it, its price
// already formatted.
public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string price;
}
