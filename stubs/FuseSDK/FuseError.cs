// Stands in for the Fuse Powered SDK's FuseMisc.FuseError: why a Fuse request failed.
namespace FuseMisc
{
	public enum FuseError
	{
		NOT_CONNECTED
	}
}
