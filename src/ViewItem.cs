/*
 * Drives one row of a list UI that can show an owned item, a trader's item the player may buy, an
 * item the trader will buy from the player, or a ship-enchant option. One of four Initialize
 * overloads sets typeOfItem, wires the matching button, labels and icons, and stores an updateView
 * callback that each completed action invokes so the owner can rebuild the list. The plus and
 * minus buttons change the shared quantToBuyOrSell counter, which starts at 1. They step once on
 * press and repeat through Update while held. Increment caps the counter by stock, currency or
 * owned items depending on the mode. The action methods then move items and currency through
 * InventoryDataManager and the trader, adding achievement and tutorial progress.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class ViewItem : MonoBehaviour
{
	[SerializeField] private Text nameText;
	[SerializeField] private Text descriptionText;
	[SerializeField] private Text quantityText;
	[SerializeField] private Text priceText;
	[SerializeField] private Text priceTextBuy;
	[SerializeField] private Text priceTextEnchant;
	[SerializeField] private Image priceIcon;
	[SerializeField] private Image priceIconBuy;
	[SerializeField] private Image priceIconEnchant;
	[SerializeField] private Image icon;
	[SerializeField] private Image classIcon;
	[SerializeField] private Image itemTypeIcon;
	[SerializeField] private Image disabledActionButtonOverlay;
	[SerializeField] private GameObject priceContainer;
	[SerializeField] private GameObject enchantIdleAnimation;
	[SerializeField] private GameObject onEnchantAnimation;
	[SerializeField] private Button incrButton;
	[SerializeField] private Button decrButton;
	[SerializeField] private Button genericAndSellButton;
	[SerializeField] private Button buyButton;
	[SerializeField] private Button enchantButton;
	[SerializeField] private Text genericAndSellButtonText;
	[SerializeField] private Text buyButtonText;

	/// <summary>
	/// Set by the Initialize overload; decides which price text, limits in Increment and button
	/// action apply.
	/// </summary>
	private TypeOfItem typeOfItem;
	private bool isShip;
	private TradingEntity trader;

	/// <summary>
	/// itemForSale holds the trader's stock in ForSale mode, inventoryItem the player's own item in
	/// Owned mode, and itemForBuy the item the trader wants in ForBuy mode.
	/// </summary>
	private Item itemForSale;
	private Item inventoryItem;
	private ItemToBuy itemForBuy;
	private EnchantType enchantType;

	private string name;
	/// <summary>
	/// quant is the upper limit for quantToBuyOrSell, the selected count, which Decrement never
	/// lets drop below 1.
	/// </summary>
	private int quant;
	private int price;
	private int quantToBuyOrSell;

	/// <summary>
	/// float.MaxValue means the button is not held: Update's test Time.time &gt; lastIncrTime +
	/// 0.05 can never pass.
	/// </summary>
	private float lastIncrTime = float.MaxValue;
	private float lastDecrTime = float.MaxValue;
	/// <summary>
	/// Grows by 0.05 per repeat while a button is held; its ceiling is the step size, so a longer
	/// hold moves faster.
	/// </summary>
	private float totalIncrTime;
	private float totalDecrTime;

	/// <summary>
	/// Supplied by the owner and called after each completed action so the surrounding list can
	/// redraw.
	/// </summary>
	private UnityAction updateView;

	/// <summary>
	/// Static, so all rows share one lazily built map from item type to its loaded sprite.
	/// </summary>
	private static Dictionary<ItemType, Sprite> itemTypeIconCache;

	private enum TypeOfItem
	{
		ForSale,
		ForBuy,
		Owned,
		EnchantOption
	}

	/// <summary>
	/// True when currency covers quantToBuyOrSell × price and the trader still has that many; for
	/// example 3 units at 40 need 120 currency.
	/// </summary>
	private bool PlayerCanAffordToBuy
	{
		get
		{
			int currency = InventoryDataManager.Currency;
			if (currency < quantToBuyOrSell * price)
			{
				// Player can't afford the addtl item
				return false;
			}
			if(itemForSale.Quantity < quantToBuyOrSell)
			{
				// Not enough of the item
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// True when the player owns at least quantToBuyOrSell of the item and the trader's wanted
	/// quantity covers that amount.
	/// </summary>
	private bool PlayerHasEnoughToSell
	{
		get
		{
			if(InventoryDataManager.GetQuantityOfItemOwned(name) < quantToBuyOrSell)
			{
				// Player doesn't have enough of the item to sell
				return false;
			}
			if(itemForBuy.Quantity < quantToBuyOrSell)
			{
				// Not enough of the item
				return false;
			}
			return true;
		}
	}
	
	// When initializing for inventory items...
	public void Initialize(Item inventoryItem, UnityAction updateView)
	{
		gameObject.SetActive(true);
		// Each of the four Initialize overloads resets the selection to one unit.
		quantToBuyOrSell = 1;
		this.updateView = updateView;
		this.inventoryItem = inventoryItem;
		this.typeOfItem = TypeOfItem.Owned;
		// SetOwnedDescription reads isShip to show the ship's own description instead of an owned
		// count.
		this.isShip = inventoryItem.Type == ItemType.Ship;
		this.name = inventoryItem.Name;
		
		nameText.text = inventoryItem.Name;
		nameText.color = Item.RarityColors[(int)inventoryItem.Rarity];

		quantityText.gameObject.SetActive(false);
		
		SetOwnedDescription();

		icon.sprite = Utilities.ItemSpriteFromIconRef(inventoryItem.IconRef);
		InitializeItemTypeIcon(inventoryItem.Type, inventoryItem.Rarity);
		// classIcon may be unassigned, so here it is touched only when set.
		if(this.inventoryItem.Type == ItemType.Ship && classIcon != null)
		{
			classIcon.gameObject.SetActive(true);
			classIcon.sprite = ShipDataTable.Get(this.inventoryItem.IconRef).Class.Icon();
		}
		else if(classIcon != null)
		{
			classIcon.gameObject.SetActive(false);
		}
		
		priceIcon.gameObject.SetActive(false);
		enchantIdleAnimation.SetActive(false);
		onEnchantAnimation.SetActive(false);
		
		genericAndSellButton.gameObject.SetActive(true);
		buyButton.gameObject.SetActive(false);
		enchantButton.gameObject.SetActive(false);

		if(inventoryItem.Type == ItemType.Ship)
		{
			SetStoreElementsActive(false);
			// Equipping is offered only for a ship other than the one already equipped; the
			// overlay mirrors the disabled button.
			bool equipPossible = InventoryDataManager.EquippedShipReference != inventoryItem.IconRef;
			genericAndSellButton.SetAction(EquipShip);
			genericAndSellButtonText.text = "EQUIP";
			genericAndSellButton.interactable = equipPossible;
			disabledActionButtonOverlay.gameObject.SetActive(!equipPossible);
		}
		else if(inventoryItem.Type == ItemType.Commodity)
		{
			SetStoreElementsActive(true);
			SetUpIncrAndDecrButtons();
			UpdatePriceAndQuantity();
			// Caps the drop count at the owned quantity; the Owned branch of
			// UpdatePriceAndQuantity does not read quant, so setting it after that call is
			// harmless.
			quant = inventoryItem.Quantity;
			genericAndSellButtonText.text = "DROP";
			// Dropping stays disabled until the tutorial is completed.
			genericAndSellButton.interactable = GameController.Instance.FTUEController.FTUECompleted;
			disabledActionButtonOverlay.gameObject.SetActive(false);
			genericAndSellButton.SetAction(DropItem);
		}
	}

	// When initializing for items that we are potentially buying...
	public void Initialize(VendorItem itemForSale, TradingEntity trader, UnityAction updateView)
	{
		gameObject.SetActive(true);
		quantToBuyOrSell = 1;
		this.typeOfItem = TypeOfItem.ForSale;
		this.isShip = itemForSale.ItemForSale.Type == ItemType.Ship;
		this.itemForSale = itemForSale.ItemForSale;
		this.price = itemForSale.Price;
		this.quant = itemForSale.ItemForSale.Quantity;
		this.name = itemForSale.ItemForSale.Name;
		this.trader = trader;

		SetStoreElementsActive(true);
		// Free items hide the currency icon and are labelled TAKE instead of BUY.
		priceIconBuy.gameObject.SetActive(price > 0);
		priceIconBuy.sprite = Utilities.GetSoftCurrencyIcon();
		nameText.text = this.itemForSale.Name;
		nameText.color = Item.RarityColors[(int)this.itemForSale.Rarity];

		descriptionText.text = this.itemForSale.Description;
		
		quantityText.gameObject.SetActive(true);
		UpdatePriceAndQuantity();
		this.updateView = updateView;

		this.enchantIdleAnimation.SetActive(false);
		this.onEnchantAnimation.SetActive(false);

		SetUpIncrAndDecrButtons();
		
		genericAndSellButton.gameObject.SetActive(false);
		enchantButton.gameObject.SetActive(false);
		buyButton.gameObject.SetActive(true);

		// The buy button calls SellItem, which moves the trader's stock into the player's
		// inventory.
		buyButton.SetAction(SellItem);
		buyButtonText.text = price > 0 ? "BUY" : "TAKE";
		buyButton.interactable = PlayerCanAffordToBuy;
		
		disabledActionButtonOverlay.gameObject.SetActive(!PlayerCanAffordToBuy);
		
		icon.sprite = Utilities.ItemSpriteFromIconRef(this.itemForSale.IconRef);
		InitializeItemTypeIcon(this.itemForSale.Type, this.itemForSale.Rarity);
		if(this.itemForSale.Type == ItemType.Ship && classIcon != null)
		{
			classIcon.sprite = ShipDataTable.Get(this.itemForSale.IconRef).Class.Icon();
			classIcon.gameObject.SetActive(true);
		}
		else if(classIcon != null)
		{
			classIcon.gameObject.SetActive(false);
		}
	}

	// When initializing for items that we owned but we might be able to sell...
	public void Initialize(ItemToBuy itemToBuy, TradingEntity trader, UnityAction updateView)
	{
		gameObject.SetActive(true);
		quantToBuyOrSell = 1;
		this.typeOfItem = TypeOfItem.ForBuy;
		this.isShip = false;
		// itemToBuy is what the trader will buy; the player sells it through BuyItem.
		this.itemForBuy = itemToBuy;
		this.price = itemToBuy.Price;
		this.quant = itemToBuy.Quantity;
		this.name = itemToBuy.Name;
		this.trader = trader;

		SetStoreElementsActive(true);
		priceIcon.gameObject.SetActive(true);
		priceIcon.sprite = Utilities.GetSoftCurrencyIcon();
		nameText.text = itemToBuy.Name;
		nameText.color = Item.RarityColors[(int)itemToBuy.Rarity];
		
		SetOwnedDescription();
		
		quantityText.gameObject.SetActive(true);
		UpdatePriceAndQuantity();

		this.enchantIdleAnimation.SetActive(false);
		this.onEnchantAnimation.SetActive(false);

		this.updateView = updateView;
		
		SetUpIncrAndDecrButtons();
		
		genericAndSellButton.gameObject.SetActive(true);
		enchantButton.gameObject.SetActive(false);
		buyButton.gameObject.SetActive(false);

		// In this mode genericAndSellButton runs BuyItem, labelled SELL, and is usable only while
		// PlayerHasEnoughToSell holds.
		genericAndSellButton.SetAction(BuyItem);

		genericAndSellButtonText.text = "SELL";
		genericAndSellButton.interactable = PlayerHasEnoughToSell;
		disabledActionButtonOverlay.gameObject.SetActive(!PlayerHasEnoughToSell);
		
		icon.sprite = Utilities.ItemSpriteFromIconRef(itemForBuy.IconRef);
		// Passing Commodity hides the type icon for every trader-wanted item.
		InitializeItemTypeIcon(ItemType.Commodity, itemToBuy.Rarity);
		classIcon.gameObject.SetActive(false);
	}

	// When initializing for an enchant option...
	public void Initialize(EnchantType enchantType, UnityAction updateView)
	{
		gameObject.SetActive(true);
		quantToBuyOrSell = 1;
		this.typeOfItem = TypeOfItem.EnchantOption;
		this.enchantType = enchantType;
		// With price 1 and quant at int.MaxValue, the real cap in Increment is the number of owned
		// enchant items, one consumed per unit.
		this.price = 1;
		this.quant = int.MaxValue;
		this.updateView = updateView;

		UpdatePriceAndQuantity();
		quantityText.gameObject.SetActive(false);
		// The price slot shows the item this enchant consumes, as returned by
		// GetItemForEnchantType.
		priceIconEnchant.sprite = Utilities.ItemSpriteFromIconRef(enchantType.GetItemForEnchantType().IconRef);

		ShipData currentShipData = ShipDataTable.Get(InventoryDataManager.EquippedShipReference);
		descriptionText.text = "Permanently enchant " + currentShipData.GetColoredName();
		icon.sprite = Utilities.ItemSpriteFromIconRef(currentShipData.Item.IconRef);
		
		SetStoreElementsActive(true);
		this.classIcon.gameObject.SetActive(false);
		this.itemTypeIcon.gameObject.SetActive(false);
		this.enchantIdleAnimation.SetActive(true);
		this.onEnchantAnimation.SetActive(false);

		// quantToBuyOrSell is 1 at this point, so this checks that at least one enchant item is
		// owned.
		bool playerHasOene = InventoryDataManager.GetQuantityOfItemOwned(enchantType.GetItemForEnchantType().Name) >= quantToBuyOrSell;
		genericAndSellButton.gameObject.SetActive(false);
		buyButton.gameObject.SetActive(false);
		enchantButton.gameObject.SetActive(true);
		enchantButton.SetAction(Enchant);
		enchantButton.interactable = playerHasOene;
		disabledActionButtonOverlay.gameObject.SetActive(!playerHasOene);
		
		SetUpIncrAndDecrButtons();
	}

	/// <summary>
	/// The label scales with the selection: with 3 selected, cargo shows "+" and 3 ×
	/// CARGO_ENCHANT_AMOUNT, and thrust shows the formatted multiplier of 3 ×
	/// THRUST_ENCHANT_AMOUNT, coloured with UIMessage.PURPLE.
	/// </summary>
	private void UpdateEnchantOptionName()
	{
		string name = string.Empty;
		switch(enchantType)
		{
			case EnchantType.Cargo:
				name = "+" + (DesignConstants.CARGO_ENCHANT_AMOUNT * quantToBuyOrSell).ToString() + " Cargo Space";
				break;
			case EnchantType.Thrust:
				float thrust = DesignConstants.THRUST_ENCHANT_AMOUNT * quantToBuyOrSell;
				name = "+" + Utilities.FormatMultiplier(thrust) + " Thrust";
				break;
		}

		nameText.text = name;
		Color c;
		ColorUtility.TryParseHtmlString(UIMessage.PURPLE, out c);
		nameText.color = c;
	}

	/// <summary>
	/// Loads each type's sprite from Resources under ItemTypeIcons once; a missing asset is stored
	/// as null and is not looked up again.
	/// </summary>
	private Sprite RetrieveItemTypeIconFromCache(ItemType type)
	{
		if(itemTypeIconCache == null)
		{
			itemTypeIconCache = new Dictionary<ItemType, Sprite>();
		}

		Sprite sprite;
		if(itemTypeIconCache.TryGetValue(type, out sprite))
		{
			return sprite;
		}
		else
		{
			sprite = Resources.Load<Sprite>("ItemTypeIcons/" + type.Reference());
			itemTypeIconCache[type] = sprite;
			return sprite;
		}
	}

	/// <summary>
	/// Commodities get no type icon; other types show it tinted with their rarity colour.
	/// </summary>
	private void InitializeItemTypeIcon(ItemType type, Rarity rarity)
	{
		if(type == ItemType.Commodity)
		{
			this.itemTypeIcon.gameObject.SetActive(false);
			return;
		}

		this.itemTypeIcon.gameObject.SetActive(true);
		this.itemTypeIcon.sprite = RetrieveItemTypeIconFromCache(type);
		this.itemTypeIcon.color = Item.RarityColors[(int)rarity];
	}

	/// <summary>
	/// Refreshes labels from quantToBuyOrSell: enchant and owned rows show only the count in their
	/// price text, trade rows show "selected / available" plus a total price.
	/// </summary>
	private void UpdatePriceAndQuantity()
	{
		// Update quantity and price text
		if(typeOfItem == TypeOfItem.EnchantOption)
		{
			priceTextEnchant.text = Utilities.FormatLargeValues(quantToBuyOrSell);
			UpdateEnchantOptionName();
		}
		else if(typeOfItem == TypeOfItem.Owned)
		{
			priceText.text = Utilities.FormatLargeValues(quantToBuyOrSell);
		}
		else
		{
			quantityText.text = Utilities.FormatLargeValues(quantToBuyOrSell) + " / " + Utilities.FormatLargeValues(quant);
			// Selling to the trader uses priceText, buying from it uses priceTextBuy.
			Text priceVisual = typeOfItem == TypeOfItem.ForBuy ? priceText : priceTextBuy;

			if(price > 0)
			{
				priceVisual.gameObject.SetActive(true);
				// Total price, never less than one unit's worth: 4 units at 25 show 100.
				priceVisual.text = Utilities.FormatCurrencyShort(price * Mathf.Max(quantToBuyOrSell, 1));
			}
			else
			{
				priceVisual.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Adds amount to the selection; if a limit blocks it, retries with amount - 1 down to 1. For
	/// example, selection 3, quant 5 and amount 4: totals 7 and 6 exceed 5, so the step of 2 lands
	/// on 5.
	/// </summary>
	private void Increment(int amount = 1)
	{
		if(quantToBuyOrSell + amount > quant)
		{
			// Set to max available
			if(amount > 1)
			{
				Increment(amount - 1);
			}
			return;
		}

		// Each mode then applies its own limit: owned enchant items, currency for the whole new
		// total, or owned units when selling to the trader.
		if(typeOfItem == TypeOfItem.EnchantOption && InventoryDataManager.GetQuantityOfItemOwned(enchantType.GetItemForEnchantType().Name) < quantToBuyOrSell + amount)
		{
			// Set to max available by certain currency
			if(amount > 1)
			{
				Increment(amount - 1);
			}
			return;
		}
		else if(typeOfItem == TypeOfItem.ForSale && InventoryDataManager.Currency < (quantToBuyOrSell + amount) * price)
		{
			// Set to max available by certain currency
			if(amount > 1)
			{
				Increment(amount - 1);
			}
			return;
		}
		else if(typeOfItem == TypeOfItem.ForBuy && InventoryDataManager.GetQuantityOfItemOwned(itemForBuy.Name) < quantToBuyOrSell + amount)
		{
			if(amount > 1)
			{
				Increment(amount - 1);
			}
			return;
		}
		
		// Reached only when the new total passed every limit above.
		AudioManager.Instance.PlaySFX(SFX.ButtonClick, true, null, 0.8f);
		quantToBuyOrSell += amount;
		UpdatePriceAndQuantity();
	}
	
	/// <summary>
	/// Lowers the selection but never below 1, shrinking amount when it is too big: selection 3
	/// with amount 5 tries 5, 4 and 3, then 2 succeeds and leaves 1.
	/// </summary>
	private void Decrement(int amount = 1)
	{
		if(quantToBuyOrSell <= amount)
		{
			if(amount > 1)
			{
				Decrement(amount - 1);
			}
			return;
		}

		AudioManager.Instance.PlaySFX(SFX.ButtonClick, true, null, 0.8f);
		quantToBuyOrSell -= amount;
		UpdatePriceAndQuantity();
	}

	private void EquipShip()
	{
		// Refuses a ship whose capacity is below current cargo; 12 items against capacity 10 tells
		// the player to drop 2.
		int cargCapacity = ShipDataTable.Get(inventoryItem.IconRef).GetPlayerCargoCapacity();
		if(InventoryDataManager.CargoCount > cargCapacity)
		{
			GameController.Instance.SubviewController.ShowGenericModal(
				"Too much cargo",
				"You have " + InventoryDataManager.CargoCount.ToString().Color(UIMessage.ORANGE) + " items in your cargo hold, but " + inventoryItem.GetColoredName() + " can only fit " + cargCapacity.ToString().Color(UIMessage.RED) + ".\n Jettison or sell " + (InventoryDataManager.CargoCount - cargCapacity).ToString().Color(UIMessage.ORANGE) + " items to equip this ship."
			);
			return;
		}

		AudioManager.Instance.PlaySFX(SFX.ButtonClick, true);
		// Switching the equipped reference and then calling updateView lets the list redraw around
		// the new ship.
		InventoryDataManager.EquippedShipReference = inventoryItem.IconRef;
		updateView();
	}

	private void DropItem()
	{
		AudioManager.Instance.PlaySFX(SFX.ButtonClick, true);
		// The removal runs only in the confirm callback and reads quantToBuyOrSell at that moment,
		// not at the click.
		GameController.Instance.SubviewController.ShowConfirmationModal(
			"Drop item?",
			"Are you sure you want to jettison " + quantToBuyOrSell + " of this item?",
			() => {
				InventoryDataManager.RemoveItem(inventoryItem.Name, quantToBuyOrSell);
				updateView();
			}
		);
	}

	private void Enchant()
	{
		// Consumes one enchant item per selected unit, then applies amount × count to the equipped
		// ship.
		InventoryDataManager.RemoveItem(enchantType.GetItemForEnchantType().Name, quantToBuyOrSell);
		switch(enchantType)
		{
			case EnchantType.Cargo:
				EnchantHelper.EnchantCurrentShipCargo(DesignConstants.CARGO_ENCHANT_AMOUNT * quantToBuyOrSell);
				break;
			case EnchantType.Thrust:
				EnchantHelper.EnchantCurrentShipThrust(DesignConstants.THRUST_ENCHANT_AMOUNT * quantToBuyOrSell);
				break;
		}

		updateView();
		AudioManager.Instance.PlaySFX(SFX.Enchant);
		onEnchantAnimation.SetActive(true);
	}

	private void SellItem()
	{
		// Re-checks currency and trader stock at click time.
		if(!PlayerCanAffordToBuy)
		{
			// Not enough currency
			return;
		}

		// Only commodities take cargo space here: 18 of 20 used plus 3 more gives 21, so the
		// purchase is refused with a modal.
		if(itemForSale.Type == ItemType.Commodity && InventoryDataManager.CargoCount + quantToBuyOrSell > InventoryDataManager.CargoCapacity)
		{
			GameController.Instance.SubviewController.ShowGenericModal("Too much cargo", "You don't have enough room in your cargo hold to " + (price > 0 ? "buy " : "take ") + quantToBuyOrSell.ToString().Color(UIMessage.ORANGE) + " " + itemForSale.GetColoredName() + ".\n Your cargo hold currently has " + Utilities.GetColoredCargoCapacityString() + " items.");
			return;
		}

		if(name == "X-Bacteria" && price == 0)
		{
			AchievementsHelper.AddProgress("scientist", quantToBuyOrSell);
		}

		if(name == DesignConstants.MAGIC_SCROLL_THRUST.Name || name == DesignConstants.MAGIC_SCROLL_CARGO.Name)
		{
			AchievementsHelper.AddProgress("magic_scroll", quantToBuyOrSell);
		}

		// Free loot taken from a scavengable artifact body records that body for achievement
		// tracking.
		if(trader.Scavengable && trader.AssociatedCelestialBody.IsArtifact && price == 0)
		{
			SupportingAchievementDataManager.AddArtifactLootedFrom(trader.AssociatedCelestialBody.Reference);
		}

		AudioManager.Instance.PlaySFX(price > 0 ? SFX.Money : SFX.ButtonClick, true);
		// Currency drops by quantity × price, so free items cost nothing.
		InventoryDataManager.ChangeCurrency(- (quantToBuyOrSell * price));
		InventoryDataManager.GrantItem(itemForSale, quantToBuyOrSell, price, GameController.Instance);
		trader.ChangeQuantityOfItemForSale(name, -quantToBuyOrSell);
		updateView();

		// sold_out counts only paid purchases that empty a non-scavengable trader.
		if(trader.ItemsForSale.Count == 0 && price > 0 && !trader.Scavengable)
		{
			AchievementsHelper.AddProgress("sold_out", 1);
		}

		// Buying during the TradeBuy tutorial step advances it to TradeFinish.
		if(GameController.Instance.FTUEController.GameState == FTUEState.TradeBuy && quantToBuyOrSell > 0)
		{
			GameController.Instance.FTUEController.SetGameState(FTUEState.TradeFinish);
		}
	}

	private void BuyItem()
	{
		// Re-checks owned count and trader demand at click time.
		if(!PlayerHasEnoughToSell)
		{
			return;
		}

		AudioManager.Instance.PlaySFX(SFX.Money, true);

		// A price above the average the player paid counts as a profitable sale.
		if(price > InventoryDataManager.GetOriginalPurchasePriceForOwnedItem(name).Avg)
		{
			// Sold at a profit
			AchievementsHelper.AddProgress("first_sale", 1);
			AchievementsHelper.AddProgress("beginner_trader", quantToBuyOrSell);
			AchievementsHelper.AddProgress("accomplished_trader", quantToBuyOrSell);
			AchievementsHelper.AddProgress("expert_trader", quantToBuyOrSell);

			SupportingAchievementDataManager.AddItemTypeSoldAtAProfit(name);
		}

		if(name == "Narcotics")
		{
			AchievementsHelper.AddProgress("questionable_morals", quantToBuyOrSell);
		}

		if(name == "Weapons")
		{
			AchievementsHelper.AddProgress("arms_dealer", quantToBuyOrSell);
		}

		// Counts when any owned unit came from a system other than the current scene.
		if(InventoryDataManager.GetOriginSolarSystemsForOwnedItem(name).Where(origin => origin != GameController.Instance.CurrentScene).Count > 0)
		{
			AchievementsHelper.AddProgress("interstellar_sale", 1);
		}

		// The thresholds nest: 40 units at 200 make 8000, adding big_sale and bigger_sale but not
		// huge_sale.
		int totalTransactionSum = quantToBuyOrSell * price;
		if(totalTransactionSum > 3000)
		{
			AchievementsHelper.AddProgress("big_sale", 1);
			if(totalTransactionSum > 6000)
			{
				AchievementsHelper.AddProgress("bigger_sale", 1);
				if(totalTransactionSum > 9000)
				{
					AchievementsHelper.AddProgress("huge_sale", 1);
				}
			}
		}

		// The achievement checks above run first because they read purchase prices and origins of
		// the owned items before RemoveItem changes them.
		InventoryDataManager.RemoveItem(name, quantToBuyOrSell);
		InventoryDataManager.ChangeCurrency(totalTransactionSum);
		trader.ChangeQuantityOfItemForBuy(name, -quantToBuyOrSell);
		// Refreshes the "You have" text with the reduced count.
		SetOwnedDescription();
		updateView();

		// Selling the last Water during TradeSell moves the tutorial on to TradeBuy.
		if(GameController.Instance.FTUEController.GameState == FTUEState.TradeSell && name == "Water" && InventoryDataManager.GetQuantityOfItemOwned("Water") == 0)
		{
			GameController.Instance.FTUEController.SetGameState(FTUEState.TradeBuy);
		}
	}

	/// <summary>
	/// Owned ships show their own description; other rows show the owned count, orange in inventory
	/// and green or red in trade rows depending on whether any are owned, plus a "Bought for" line
	/// when a purchase price is known.
	/// </summary>
	private void SetOwnedDescription()
	{
		Range orig = InventoryDataManager.GetOriginalPurchasePriceForOwnedItem(name);
		string origPriceString = orig == null ? string.Empty : "\nBought for: " + orig.ToString(price) + " ea.";
		int qty = InventoryDataManager.GetQuantityOfItemOwned(name);
		string qtyColor = typeOfItem == TypeOfItem.Owned ? UIMessage.ORANGE : qty > 0 ? UIMessage.GREEN : UIMessage.RED;
		if(typeOfItem == TypeOfItem.Owned && isShip)
		{
			descriptionText.text = inventoryItem.Description;
		}
		else
		{
			descriptionText.text = "You have " + qty.ToString().Color(qtyColor) + origPriceString;
		}
	}

	/// <summary>
	/// Shows or hides the stepper buttons and price area together.
	/// </summary>
	private void SetStoreElementsActive(bool active)
	{
		incrButton.gameObject.SetActive(active);
		decrButton.gameObject.SetActive(active);
		priceText.gameObject.SetActive(active);
		priceContainer.SetActive(active);
	}

	/// <summary>
	/// Press and hold: PointerDown sets the timer 0.2s ahead, so the first repeat fires about 0.25s
	/// after the press, then at most once per frame and at least 0.05s apart. The step is
	/// Ceil(totalIncrTime), which rises by one about every 20 repeats.
	/// </summary>
	private void Update()
	{
		if(Time.time > lastIncrTime + 0.05f)
		{
			Increment((int)Mathf.Ceil(totalIncrTime));
			totalIncrTime += 0.05f;
			lastIncrTime = Time.time;
		}

		if(Time.time > lastDecrTime + 0.05f)
		{
			Decrement((int)Mathf.Ceil(totalDecrTime));
			totalDecrTime += 0.05f;
			lastDecrTime = Time.time;
		}
	}

	/// <summary>
	/// PointerDown steps once and arms the repeat timer; PointerUp disarms it by restoring
	/// float.MaxValue and resets the step growth.
	/// </summary>
	private void SetUpIncrAndDecrButtons()
	{
		// We have to do "every frame" functionality because of how the UI system works
		incrButton.gameObject.AttachCallbackToEventTrigger(EventTriggerType.PointerDown, () => {
			lastIncrTime = Time.time + 0.2f;
			Increment();
			totalIncrTime = 0;
		});

		incrButton.gameObject.AttachCallbackToEventTrigger(EventTriggerType.PointerUp, () => {
			lastIncrTime = float.MaxValue;
			totalIncrTime = 0;
		});
		
		decrButton.gameObject.AttachCallbackToEventTrigger(EventTriggerType.PointerDown, () => {
			lastDecrTime = Time.time + 0.2f;
			Decrement();
			totalDecrTime = 0;
		});
		
		decrButton.gameObject.AttachCallbackToEventTrigger(EventTriggerType.PointerUp, () => {
			lastDecrTime = float.MaxValue;
			totalDecrTime = 0;
		});
	}
}
