using UnityEngine;
using Xunit;

public class BuildGapsTests {
	class Listener : MonoBehaviour {
		public Notification got;
		void playerInstantiated(Notification n) { got = n; }
	}

	[Fact]
	public void NotificationCenterDeliversToObjectsWithTheMethod() {
		EngineHost.Reset();
		Listener listener = (Listener)new GameObject("listener").AddComponent(typeof(Listener));
		new GameObject("bystander");
		NotificationCenter.DefaultCenter().PostNotification(this, "playerInstantiated", "data");
		Assert.Equal("playerInstantiated", listener.got.name);
		Assert.Equal("data", listener.got.data);
		Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Error") || l.StartsWith("Exception"));
	}
}
