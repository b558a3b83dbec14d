/*
 * Tracks soft and hard currency balances as reactive properties backed by PlayerPrefs, with
 * defaults taken from ModelManager's currency model. Init must run before any other call, since
 * every operation reads or writes the reactive properties it creates. Each change goes through
 * Save, which writes both balances to PlayerPrefs, asks PlayerDataManager to save currency when
 * that manager is registered, and marks currency as used. Purchases check the balance first and
 * can show a localized not-enough-coins overlay.
 */
using System;
using System.Linq;
using Common.Managers;
using Common.Utils;
using UniRx;
using UnityEngine;

public class CurrencyManager : Manager {
	private const string HARD_CURRENCY_KEY = "hard_currency_value";

	private const string CURRENCY_KEY = "currency_value";

	private const string SHOWN_NOT_ENOUGH = "currency_not_enough";

	[HideInInspector]
	public int currencyLastGain;

	[HideInInspector]
	public int hardCurrencyLastGain;

	public ReactiveProperty<int> currency;

	public ReactiveProperty<int> hardCurrency;

	public Sprite softSprite;

	public Sprite hardSprite;

	public TextOverlayContent textOverlayContent;

	/// <summary>
	/// Until a value has been saved, reading falls back to the starting amount from ModelManager
	/// rather than zero.
	/// </summary>
	private int _currency {
		get {
			return PlayerPrefs.GetInt (CURRENCY_KEY, this.GetStartingCurrency ());
		}
		set {
			PlayerPrefs.SetInt (CURRENCY_KEY, value);
		}
	}

	private int _hardCurrency {
		get {
			return PlayerPrefs.GetInt (HARD_CURRENCY_KEY, this.GetStartingHardCurrency ());
		}
		set {
			PlayerPrefs.SetInt (HARD_CURRENCY_KEY, value);
		}
	}

	private const string WAS_MONEY_USED = "was_money_ever_shown";

	/// <summary>
	/// Set by every Save; once true, it stops SetStartingCurrency from overwriting balances.
	/// </summary>
	private bool wasCurrencyUsed {
		get {
			return PlayerPrefs.GetInt (WAS_MONEY_USED, 0) == 1;
		}
		set {
			PlayerPrefs.SetInt (WAS_MONEY_USED, value ? 1 : 0);
		}
	}

	private bool wasDialogShown {
		get {
			return PlayerPrefs.GetInt (SHOWN_NOT_ENOUGH, 0) == 1;
		}
		set {
			PlayerPrefs.SetInt (SHOWN_NOT_ENOUGH, value ? 1 : 0);
		}
	}

	public override void Init () {
		this.currency = new ReactiveProperty<int> (this._currency);
		this.hardCurrency = new ReactiveProperty<int> (this._hardCurrency);
	}

	/// <summary>
	/// Writes both balances even when only one of them changed.
	/// </summary>
	public void Save (bool sendSave) {
		this._currency = this.currency.Value;
		this._hardCurrency = this.hardCurrency.Value;
		if (Manager.Contains<PlayerDataManager> ()) {
			Manager.Get<PlayerDataManager> ().SaveCurrency ();
		}
		this.wasCurrencyUsed = true;
	}

	public void Clear () {
		this.currency.Value = 0;
		this.hardCurrency.Value = 0;
		this.Save (true);
	}

	/// <summary>
	/// Takes effect only before any earlier Save. The Save here sets the flag, so later calls
	/// return without change.
	/// </summary>
	public void SetStartingCurrency (int sc, int hc) {
		if (this.wasCurrencyUsed) {
			return;
		}
		this.currency.Value = sc;
		this.hardCurrency.Value = hc;
		this.Save (false);
	}

	/// <summary>
	/// A negative value is applied as given and lowers the balance; currencyLastGain keeps only the
	/// latest amount.
	/// </summary>
	public void AddCurrency (int value) {
		this.currencyLastGain = value;
		this.currency.Value += value;
		this.Save (true);
	}

	public bool HaveEnoughCurrency (int value) {
		return value <= this.currency.Value;
	}

	/// <summary>
	/// A price equal to the balance succeeds and leaves zero. For example, with a balance of 50, a
	/// price of 50 spends everything, while a price of 51 fails and shows the overlay if showText
	/// is set.
	/// </summary>
	public bool TryToBuyCurrency (int value, bool showText) {
		if (value > this.currency.Value) {
			if (showText) {
				this.ShowNoMoney ();
			}
			return false;
		}
		this.currency.Value -= value;
		this.Save (true);
		return true;
	}

	public void AddHardCurrency (int value) {
		this.hardCurrencyLastGain = value;
		this.hardCurrency.Value += value;
		this.Save (true);
	}

	public bool HaveEnoughHardCurrency (int value) {
		return value <= this.hardCurrency.Value;
	}

	public bool TryToBuyHardCurrency (int value, bool showText) {
		if (value > this.hardCurrency.Value) {
			if (showText) {
				this.ShowNoMoney ();
			}
			return false;
		}
		this.hardCurrency.Value -= value;
		this.Save (true);
		return true;
	}

	/// <summary>
	/// Uses the translation key with an English fallback; the same overlay is shown for soft and
	/// hard currency.
	/// </summary>
	public void ShowNoMoney () {
		Manager.Get<OverlayManager> ().ShowTextOverlayContent (Manager.Get<TranslationsManager> ().GetText ("gameplay.popup.nomoney", "Not enough coins!"), null);
	}

	public int GetStartingCurrency () {
		return Manager.Get<ModelManager> ().currency.startCurrency;
	}

	public int GetStartingHardCurrency () {
		return Manager.Get<ModelManager> ().currency.startHardCurrency;
	}
}
