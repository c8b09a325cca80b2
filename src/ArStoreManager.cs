/*
 * Runs a daily store of three modules and one plugin, each generated at LEGENDARY rarity for a
 * random floor within the player's farthest tier and priced from rank, tier and power. Start
 * reloads the stock saved under STORE_KEY if it was saved today and otherwise rolls new stock.
 * Every roll and purchase is saved. The respin price climbs along the Fibonacci terms times 100
 * and restarts each new day. Purchases and respins deduct ArProgress.globalScrap and raise
 * StoreUpdateScrap with the old and new totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ArStoreManager : MonoBehaviour {

	private const string CANT_PURCHASE_EQUIPMENT = "You do not have enough scrap to purchase this module";
	private const string CANT_PURCHASE_RESPIN = "You do not have enough scrap to purchase a respin";

	private const int ITEM_COUNT = 4;
	private const int FLOORS_PER_TEIR = 5;

	private const float PRICE_PER_MODULE_POWER = 55.0f;
	private const float PRICE_PER_PLUGIN_POWER = 5585.0f;

	private const ArEquipment.Rarity MIN_RARITY = ArEquipment.Rarity.LEGENDARY;

	private const string FIND_PRICE_LABEL_1 = "ITEMS/Price Grid/Price 1";
	private const string FIND_PRICE_LABEL_2 = "ITEMS/Price Grid/Price 2";
	private const string FIND_PRICE_LABEL_3 = "ITEMS/Price Grid/Price 3";
	private const string FIND_PRICE_LABEL_4 = "ITEMS/Price Grid/Price 4";
	private const string FIND_ITEM_ICON_1 = "ITEMS/Item Grid/Item 1";
	private const string FIND_ITEM_ICON_2 = "ITEMS/Item Grid/Item 2";
	private const string FIND_ITEM_ICON_3 = "ITEMS/Item Grid/Item 3";
	private const string FIND_ITEM_ICON_4 = "ITEMS/Item Grid/Item 4";
	private const string FIND_RESPIN = "RE-SPIN/reSpin_price";

	private const string STORE_KEY = "__AR_STORE__";

	/// <summary>
	/// Persisted snapshot in which a null module entry or a null plugin marks a slot that was
	/// bought.
	/// </summary>
	private class StoreData {
		public DateTime date;
		public ArModule.Config[] modules;
		public ArPlugin.Config plugin;
		public int spinCost;
	}

	/// <summary>
	/// These arrays are indexed by slot 0 to 3, and slot 3 holds the plugin.
	/// </summary>
	private UILabel[] _priceLabels = new UILabel[ITEM_COUNT];
	private ArEquipmentHolder[] _holders = new ArEquipmentHolder[ITEM_COUNT];
	private int[] _prices = new int[ITEM_COUNT];

	private UILabel _respinPrice;
	private int _spinCost = 100;
	/// <summary>
	/// Current and previous Fibonacci terms; the respin cost is 100 times the current term.
	/// </summary>
	private int _spinFib = 1;
	private int _spinPrevFib;	

	private static System.Random _random = new System.Random();

	private static ArModule PickModule () {
		ArModule.Type moduleType = PickModuleType();
		int floor = PickFloor();
		return ArModuleGen.GenerateModule(floor, true, ArEquipment.Rarity.LEGENDARY, moduleType, false);
	}

	private static ArPlugin PickPlugin () {
		ArPlugin.Type pluginType = PickPluginType();
		int floor = PickFloor();
		return ArPluginGen.GeneratePlugin(floor, true, pluginType, ArEquipment.Rarity.LEGENDARY, false);
	}

	private static ArModule.Type PickModuleType() {
		 // Draws uniformly among module types flagged true in unlockedModuleTypes, and falls back
		 // to NONE when none are.
		 var unlockedModules = from p in ArProgress.unlockedModuleTypes
							   where p.Value == true
							   select p.Key;

		if (unlockedModules.Count() > 0)
		{
			int index = _random.Next(unlockedModules.Count());
			return unlockedModules.ElementAt(index);
		}

		return ArModule.Type.NONE;
	}


	private static ArPlugin.Type PickPluginType() {
		List<ArPlugin.Type> types = new List<ArPlugin.Type>((ArPlugin.Type[]) Enum.GetValues(typeof(ArPlugin.Type)));
		types.Remove(ArPlugin.Type.NONE);
		int index = _random.Next(types.Count);
		return types[index];
	}

	private static int PickFloor() {
		// Picks one of the five floors of the farthest tier: for farthestTeir 2, maxFloor is 10
		// and minFloor is 6, and Next's exclusive upper bound of 11 yields 6 to 10.
		int maxFloor = ArProgress.farthestTeir * FLOORS_PER_TEIR;
		int minFloor = maxFloor - (FLOORS_PER_TEIR) + 1;
		return _random.Next (minFloor, maxFloor + 1);
	}

	void Start () {
		Transform thisTransform = gameObject.transform;
		_holders[0] = thisTransform.Find(FIND_ITEM_ICON_1).GetComponent<ArEquipmentHolder>();
		_holders[1] = thisTransform.Find(FIND_ITEM_ICON_2).GetComponent<ArEquipmentHolder>();
		_holders[2] = thisTransform.Find(FIND_ITEM_ICON_3).GetComponent<ArEquipmentHolder>();
		_holders[3] = thisTransform.Find(FIND_ITEM_ICON_4).GetComponent<ArEquipmentHolder>();

		_priceLabels[0] = thisTransform.Find(FIND_PRICE_LABEL_1).GetComponent<UILabel>();
		_priceLabels[1] = thisTransform.Find(FIND_PRICE_LABEL_2).GetComponent<UILabel>();
		_priceLabels[2] = thisTransform.Find(FIND_PRICE_LABEL_3).GetComponent<UILabel>();
		_priceLabels[3] = thisTransform.Find(FIND_PRICE_LABEL_4).GetComponent<UILabel>();

		_respinPrice = thisTransform.Find(FIND_RESPIN).GetComponent<UILabel>();

		var data = ArData.Load<StoreData>(STORE_KEY);
		
		// Stock expires when the local date changes, since Save stamps DateTime.Now and only the
		// date part is compared; a new day also restarts the respin price at 100.
		if (data == null || data.date.Date != DateTime.Now.Date) {
			ResetRespinFib();
			Respin();
		} else {
			Load(data);
		}
	}

	/// <summary>
	/// Modules and drone-slot plugins use the module rate, and other plugins use the plugin rate;
	/// rank 2, tier 3 and power 1.5 at the module rate give 55 * 2 * 3 * 1.5 = 495.
	/// </summary>
	static int CalculateValue(ArEquipment module) {
		bool isModule = (module.equipmentType == ArEquipment.EquipmentType.MODULE);
		if(isModule)
			return (int)(PRICE_PER_MODULE_POWER * module.rank * module.tier * module.powerValue);
		else if((module as ArPlugin).DroneSlot != null)
			return (int)(PRICE_PER_MODULE_POWER * module.rank * module.tier * module.powerValue);
		else
			return (int)(PRICE_PER_PLUGIN_POWER * module.rank * module.tier * module.powerValue);
	}

	void OnEnable () {
		ArEventManager.Store.RespinPurchased += this.PurchaseRespin;
	}

	void OnDisable () {
		ArEventManager.Store.RespinPurchased -= this.PurchaseRespin;
	}

	void UpdateItem (int slot, ArEquipment equipment) {
		int price;
		string priceString;

		// A null equipment marks a sold slot: price 0, a placeholder label, and a holder that can
		// be neither clicked nor dragged.
		if (equipment != null) {
			price = CalculateValue(equipment);
			// Groups thousands with commas, so 12345 shows as 12,345.
			priceString = string.Format ("{0:#,###0}", price);
			_holders[slot].clickable = true;
			_holders[slot].SetDraggable(true);
		} else {
			price = 0;
			priceString = "XXXXXX";
			_holders[slot].clickable = false;
			_holders[slot].SetDraggable(false);
		}

		_holders[slot].equipment = equipment;
		_priceLabels[slot].text = priceString;
		_prices[slot] = price;
	}

	void UpdateRespin (int price) {
		_respinPrice.text = string.Format ("{0:#,###0}", price);
	}

	private void ResetRespinFib () {
		_spinPrevFib = 0;
		_spinFib = 1;
	}

	/// <summary>
	/// Advances one Fibonacci step, so from the reset state (0, 1) successive calls return 100,
	/// 200, 300, 500, 800.
	/// </summary>
	private int CalcSpinValue () {
		// Translate fib numbers
		var temp = _spinFib;
		_spinFib += _spinPrevFib;
		_spinPrevFib = temp;
		return 100 * _spinFib;
	}

	private void PurchaseRespin () {
		// Cost is checked before deducting, so this deduction cannot take scrap below zero; Respin
		// then rolls new items and raises _spinCost.
		if (_spinCost <= ArProgress.globalScrap) {
			int oldValue = ArProgress.globalScrap;
			ArProgress.globalScrap -= _spinCost;
			Respin();
			if(ArEventManager.Store.StoreUpdateScrap != null) {
				ArEventManager.Store.StoreUpdateScrap(oldValue, ArProgress.globalScrap);
			}

			return;
		}


		ArManagerReferences.popupManager.CreatePopup(CANT_PURCHASE_RESPIN,ArTypes.Popup.Generic.OK_STRING, ArTypes.Popup.Generic.OK_ACTION);
	}

	private void Respin () {
		// The cost advances before items are rolled, so the label shows what the next respin will
		// charge.
		_spinCost = CalcSpinValue();
		UpdateRespin(_spinCost);
		for (int i = 0; i < ITEM_COUNT; i++) {
			ArEquipment equip;

			if (i == 3) {
				equip = PickPlugin();
			} else {
				equip = PickModule();
			}

			if (equip == null) {
				Debug.LogWarning ("Equipment should never be null on store respin");
			}

			UpdateItem(i, equip);
		}

		Save();
	}



	public int GetPrice (int index) {
		return _prices[index];
	}

	int GetIndex (ArEquipmentHolder holder) {
		// The holder must be one of the four store slots; otherwise Array.IndexOf returns -1,
		// which is not a valid index into _prices.
		int index = Array.IndexOf(_holders, holder);
		return index;
	}

	/// <summary>
	/// Shows the not-enough-scrap popup when the price exceeds the balance; a sold slot's price is
	/// 0.
	/// </summary>
	public bool CanPurchase (ArEquipmentHolder holder) {
		int price = GetPrice(GetIndex (holder));
		var canPurchase =  ( price <= ArProgress.globalScrap );
		if(!canPurchase)
			ArManagerReferences.popupManager.CreatePopup(CANT_PURCHASE_EQUIPMENT,ArTypes.Popup.Generic.OK_STRING, ArTypes.Popup.Generic.OK_ACTION);
		return canPurchase;
	}

	/// <summary>
	/// Deducts without checking the balance, so CanPurchase is where the check happens; the slot is
	/// then emptied and saved, so the item stays gone after a reload.
	/// </summary>
	public void Purchase (ArEquipmentHolder holder) {
		int index = GetIndex(holder);
		int oldValue = ArProgress.globalScrap;
		ArProgress.globalScrap -= GetPrice(index);
		UpdateItem(index, null);
		Save();
		if(ArEventManager.Store.StoreUpdateScrap != null) {
			ArEventManager.Store.StoreUpdateScrap(oldValue, ArProgress.globalScrap);
		}
	}

	private void Save () {
		StoreData data = new StoreData();

		data.date = DateTime.Now;
		data.modules = new ArModule.Config[3];

		for (int i = 0; i < data.modules.Length; i++) {
			var module = _holders[i].module;
			if (module != null) {
				data.modules[i] = module.ToConfig();
			}
		}

		var plugin = _holders[3].plugin;
		data.plugin = (plugin == null) ? null : plugin.ToConfig();

		data.spinCost = _spinCost;

		ArData.Save(STORE_KEY, data);
	}

	private void Load (StoreData data) {
		for (int i = 0; i < data.modules.Length; i++) {
			var config = data.modules[i];
			ArModule module = (config == null) ? null : new ArModule(config, false);
			UpdateItem(i, module);
		}

		ArPlugin plugin = null;
		if (data.plugin != null) {
			plugin = new ArPlugin(data.plugin, true);
		}

		// UpdateFibNums rebuilds the Fibonacci terms from the saved cost, so the next respin
		// continues the sequence.
		_spinCost = data.spinCost;
		UpdateFibNums(_spinCost);
		UpdateRespin(_spinCost);
		UpdateItem(3, plugin);
	}

	/// <summary>
	/// Walks the terms up to cost/100: for cost 300 the loop ends with prev 3 and current 2, so the
	/// next CalcSpinValue returns 500.
	/// </summary>
	void UpdateFibNums(int cost) {
		int compute = cost/100;
		int current = 1;
		int prev = 1;
		while(prev < compute) {
			int tempCurrent = prev;
			prev = prev + current;
			current = tempCurrent;
		}
		_spinFib = prev;
		_spinPrevFib = current;
	}
}
