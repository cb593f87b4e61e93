// Stand-in for the InternetReachabilityVerifier plugin (device/network): reports the network as
// verified, or offline when GAME_OFFLINE=1, and tells its listeners when that changes.
using StandIns;
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
	public enum Status { Offline, PendingVerification, Error, Mismatch, NetVerified }

	public delegate void StatusChangedDelegate(Status newStatus);

	static InternetReachabilityVerifier instance;

	public StatusChangedDelegate statusChangedDelegate;
	Status current = Status.PendingVerification;

	public static InternetReachabilityVerifier Instance { get { return instance; } }

	public Status status { get { return current; } }

	void Awake() {
		if (instance == null) instance = this;
		Verify();
	}

	void Update() {
		Verify();
	}

	void Verify() {
		Status now = Settings.Offline ? Status.Offline : Status.NetVerified;
		if (now == current) return;
		current = now;
		statusChangedDelegate?.Invoke(now);
	}

	void OnDestroy() {
		if (instance == this) instance = null;
	}
}
