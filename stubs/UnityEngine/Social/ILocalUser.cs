// Stand-in for UnityEngine.SocialPlatforms.ILocalUser: the player signed in (or not) to the
// platform game service.
using System;

namespace UnityEngine.SocialPlatforms
{
	public partial interface ILocalUser
	{
		bool authenticated { get; }

		void Authenticate(Action<bool> callback);
	}
}
