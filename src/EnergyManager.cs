/*
 * Keeps a regenerating energy count and the timestamp of the next refill, both reactive and
 * persisted to PlayerPrefs, with limits and refill time read from ModelManager's energy model.
 * Init loads the saved values. Update then runs every frame, advancing the refill timestamp one
 * recovery period at a time and adding one energy per elapsed period up to the maximum. Spending
 * goes through TryToUseEnergy, which also reschedules a local notification for when energy would
 * be full. A separately stored end time grants infinite energy, during which DecreaseEnergy spends
 * nothing.
 */
using System;
using System.Linq;
using Common.Managers;
using Common.Utils;
using UniRx;
using UnityEngine;

public class EnergyManager : Manager {
	private const string ENERGY_KEY = "energy_value";

	private const string ENERGY_TIME_KEY = "energy_time";

	private const string ENERGY_KEY_NOTIFICATION = "notification_key";

	private const string ENERGY_INFINITE_END_KEY = "energy_infinite_end";

	public ReactiveProperty<int> currentEnergy;

	public ReactiveProperty<double> currentTimer;

	private int _energy {
		get {
			return PlayerPrefs.GetInt (ENERGY_KEY, this.GetStartingEnergy ());
		}
		set {
			PlayerPrefs.SetInt (ENERGY_KEY, value);
		}
	}

	/// <summary>
	/// Stored as a string because PlayerPrefs has no double type. With no saved value it defaults
	/// to the current timestamp, so an Update soon after start already counts one refill period.
	/// </summary>
	private double _energytime {
		get {
			return double.Parse (PlayerPrefs.GetString (ENERGY_TIME_KEY, Misc.GetTimeStampDouble ().ToString ()));
		}
		set {
			PlayerPrefs.SetString (ENERGY_TIME_KEY, value.ToString ());
		}
	}

	private int notification_key {
		get {
			return PlayerPrefs.GetInt (ENERGY_KEY_NOTIFICATION, -1);
		}
		set {
			PlayerPrefs.SetInt (ENERGY_KEY_NOTIFICATION, value);
		}
	}

	/// <summary>
	/// With nothing stored this returns -1, which IsEnergyInfinite compares against the current
	/// timestamp.
	/// </summary>
	private double infinity_end {
		get {
			return double.Parse (PlayerPrefs.GetString (ENERGY_INFINITE_END_KEY, "-1"));
		}
		set {
			PlayerPrefs.SetString (ENERGY_INFINITE_END_KEY, value.ToString ());
		}
	}

	public override void Init () {
		this.currentEnergy = new ReactiveProperty<int> (this._energy);
		this.currentTimer = new ReactiveProperty<double> (this._energytime);
	}

	public void Save () {
		this._energy = this.currentEnergy.Value;
		this._energytime = this.currentTimer.Value;
	}

	public string GetEnergyString () {
		return this.currentEnergy.Value.ToString ();
	}

	public bool IsEnergyInfinite () {
		return this.infinity_end > Misc.GetTimeStampDouble ();
	}

	/// <summary>
	/// Restarts the period from now rather than extending a running one.
	/// </summary>
	public void SetInfiniteEnergy () {
		this.infinity_end = Misc.GetTimeStampDouble () + Manager.Get<ModelManager> ().energy.infiniteEnergyTime;
	}

	/// <summary>
	/// Negative once the period has ended; GetTimeToEnergy likewise goes negative after the refill
	/// time passes.
	/// </summary>
	public TimeSpan GetTimeToInfinityEnd () {
		return TimeSpan.FromSeconds (this.infinity_end - Misc.GetTimeStampDouble ());
	}

	public TimeSpan GetTimeToEnergy () {
		return TimeSpan.FromSeconds (this.currentTimer.Value - Misc.GetTimeStampDouble ());
	}

	/// <summary>
	/// Uses equality, so a count above the maximum is not reported as full.
	/// </summary>
	public bool isEnergyMax () {
		return this.currentEnergy.Value == this.GetMaxEnergy ();
	}

	private void Update () {
		bool refilled = false;
		// Catches up on every period missed since currentTimer. For example, with a 600-second
		// refill and 1,750 seconds elapsed, the loop runs three times, adds up to three energy and
		// leaves currentTimer 50 seconds in the future. The timer advances even at maximum energy,
		// so time spent full is not banked.
		while (this.currentTimer.Value < Misc.GetTimeStampDouble ()) {
			this.currentTimer.Value += this.GetRecoveryTime ();
			int value = Mathf.Min (this.currentEnergy.Value + 1, this.GetMaxEnergy ());
			if (this.currentEnergy.Value != value) {
				this.currentEnergy.Value = value;
			}
			refilled = true;
		}
		if (refilled) {
			this.Save ();
		}
	}

	public void Clear () {
		this.currentEnergy.Value = 0;
		this.Save ();
	}

	/// <summary>
	/// Does nothing while infinite energy lasts, never goes below zero, and saves even when the
	/// count is unchanged.
	/// </summary>
	public void DecreaseEnergy () {
		if (this.IsEnergyInfinite ()) {
			return;
		}
		if (this.currentEnergy.Value > 0) {
			this.currentEnergy.Value--;
		}
		this.Save ();
	}

	/// <summary>
	/// Returns true during infinite energy without spending anything. A notification is scheduled
	/// only when energy stays above zero after spending.
	/// </summary>
	public bool TryToUseEnergy () {
		if (!this.CanUseEnergy ()) {
			return false;
		}
		this.DecreaseEnergy ();
		if (this.currentEnergy.Value != 0) {
			this.ScheduleEnergyNotification ();
		}
		this.Save ();
		return true;
	}

	public void AddEnergy () {
		if (this.isEnergyMax ()) {
			return;
		}
		this.currentEnergy.Value++;
		this.Save ();
	}

	/// <summary>
	/// Caps at the maximum; for example, 3 + 4 with a maximum of 5 gives 5. A negative toAdd lowers
	/// the count with no floor.
	/// </summary>
	public void AddEnergy (int toAdd) {
		this.currentEnergy.Value = Mathf.Min (this.currentEnergy.Value + toAdd, this.GetMaxEnergy ());
		this.Save ();
	}

	public bool CanUseEnergy () {
		return this.currentEnergy.Value > 0 || this.IsEnergyInfinite ();
	}

	public int GetStartingEnergy () {
		return Manager.Get<ModelManager> ().energy.startEnergy;
	}

	public int GetMaxEnergy () {
		return Manager.Get<ModelManager> ().energy.maxEnergy;
	}

	public double GetRecoveryTime () {
		return Manager.Get<ModelManager> ().energy.refillTime;
	}

	public void ScheduleEnergyNotification () {
		// A stored key of zero or the -1 default skips cancelling the previous notification.
		if (this.notification_key > 0) {
			Manager.Get<LocalNotificationsManager> ().CancelNotificationQuick (this.notification_key);
		}
		// Counts a full recovery period for each missing point from now; for example, a 600-second
		// refill at 3 of 5 energy gives 1,200 seconds.
		DateTime date = DateTime.Now.Add (TimeSpan.FromSeconds (this.GetRecoveryTime () * (this.GetMaxEnergy () - this.currentEnergy.Value)));
		Debug.LogFormat ("Schedule notfication for: {0}", date);
		this.notification_key = Manager.Get<LocalNotificationsManager> ().ScheduleNotificationQuick ("energyNotification", Manager.Get<TranslationsManager> ().GetText ("energy.push.title", "Energy recovered"), Manager.Get<TranslationsManager> ().GetText ("energy.push.body", "Your energy was recovered!"), date, string.Empty);
	}
}
