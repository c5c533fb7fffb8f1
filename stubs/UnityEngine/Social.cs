// Stand-in for the engine's Social API over the platform's sign-in service (game center): there is no
// such service here, so authenticating always succeeds as a local player whose id is the device's
// (SystemInfo.deviceUniqueIdentifier, or the SIGNIN_LOCAL_ID environment variable).
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }
		string userName { get; }
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static partial class Social
	{
		sealed class LocalUser : SocialPlatforms.ILocalUser
		{
			public string id { get { return Environment.GetEnvironmentVariable("SIGNIN_LOCAL_ID") ?? SystemInfo.deviceUniqueIdentifier; } }
			public string userName { get { return "local"; } }
			public bool authenticated { get; private set; }
			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				if (callback != null) callback(true);
			}
		}

		static readonly LocalUser s_LocalUser = new LocalUser();
		public static SocialPlatforms.ILocalUser localUser { get { return s_LocalUser; } }
	}
}
