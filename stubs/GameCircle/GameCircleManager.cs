// Stand-in for Amazon GameCircle's GameCircleManager: the scene object through which the native
// plugin answers. The stand-in answers from its AGS* classes directly, so it holds nothing.
using UnityEngine;

namespace AmazonNativePlugin
{
	public class GameCircleManager : MonoBehaviour
	{
	}
}
