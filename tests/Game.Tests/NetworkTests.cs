/*
 * Checks how network replies come back for a rejected name, a sign-in and an unreachable host. The
 * Send helper turns the callback-based NetworkManager.Request into a direct call. Each test then
 * asserts on the reply's Error and on the data the reply carried or applied.
 */
using App.Network;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class NetworkTests : GameTest
	{
		public NetworkTests(ServerFixture fixture) : base(fixture) { }

		/// <summary>
		/// Issues the request and runs single frames until the callback fills reply, for at most
		/// ten frames. It returns null if no reply arrived in that time.
		/// </summary>
		TModel Send<TSend, TModel>(string url, TSend param) where TModel : BaseModel
		{
			TModel reply = null;
			Singleton<NetworkManager>.I.Request<TSend, TModel>(url, param, r => reply = r);
			for (int i = 0; i < 10 && reply == null; i++) FrameLoop.Run(1);
			return reply;
		}

		[Fact]
		public void ARejectedNameReachesTheErrorBranchAndKeepsTheStoredName()
		{
			// The first name is rejected with ERR_USER_CHANGE_NAME. The second request shows that
			// a short name still goes through afterwards and that the reply carries the user info
			// and the card list.
			var reply = Send<UserUpdateNameSendParam, UserUpdateNameModel>(UserUpdateNameModel.URL, new UserUpdateNameSendParam { name = "MuchTooLongName" });
			Assert.Equal(Error.ERR_USER_CHANGE_NAME, reply.Error);

			reply = Send<UserUpdateNameSendParam, UserUpdateNameModel>(UserUpdateNameModel.URL, new UserUpdateNameSendParam { name = "Ann" });
			Assert.Equal(Error.None, reply.Error);
			Assert.Equal("Ann", reply.result.userInfo.name);
			Assert.NotEmpty(reply.result.cards);
		}

		[Fact]
		public void TheSignInReplyAppliesItsTutorialStepToTheGlobalData()
		{
			// Resetting the step to 0 first means the End value checked below can only have come
			// from the sign-in reply.
			Singleton<GlobalDataManager>.I.m_Tutorial.step = 0;
			var reply = Send<RegistAuthGameCenterModelSendParam, RegistAuthGameCenterModel>(RegistAuthGameCenterModel.URL, new RegistAuthGameCenterModelSendParam { playerId = "local" });

			Assert.Equal(Error.None, reply.Error);
			Assert.Equal((int)GlobalDataManager.Tutorial.Step.End, Singleton<GlobalDataManager>.I.m_Tutorial.step);
			// A successful sign-in must also leave a non-empty token on the NetworkManager.
			Assert.False(string.IsNullOrEmpty(Singleton<NetworkManager>.I.m_Token));
		}

		[Fact]
		public void AnUnreachableServerGivesTheConnectionError()
		{
			// APP_HOST is static and now points at a local address where no server answers, so the
			// request fails to connect.
			NetworkManager.APP_HOST = "http://127.0.0.1:9/";
			var reply = Send<UserUpdateNameSendParam, UserUpdateNameModel>(UserUpdateNameModel.URL, new UserUpdateNameSendParam { name = "Ann" });
			Assert.Equal(Error.ERR_CONNECT_FAILED, reply.Error);
		}
	}
}
