/*
 * Holds the player's coins and booster counts in PlayerPrefs and sells coin packs through Unity
 * IAP. Buying a booster adds to PlayerItems, subtracts its ItemsCost from the coins, and saves
 * only the changed count. Every coin change is saved by the PlayerCoins setter and animated
 * through updategraphic. Start loads the saved values, refreshes the UI and begins store setup.
 * Once the store is ready, localized prices fill pricetexts, and a completed purchase in
 * ProcessPurchase adds a fixed number of coins per product.
 */
using UnityEngine;
using System;
using UnityEngine.Purchasing;

// The order is PlayerItems' order (see LoadPlayerItems).
public enum BoosterType {
	SWAP_ANYWHERE,
	SINGLE_BLOCK_BREAKER,
	COLOR_BREAKER,
	COLUMNANDROW_BREAKER
}

public class StoreManager : MonoBehaviour, IStoreListener {

	public static StoreManager Instance;

	[SerializeField]
	protected int _PlayerCoins;
	const string KEY_GOLD = "gold-";
	const string KEY_FREESWAP = "freeswap";
	const string KEY_REMOVEONE = "removeone";
	const string KEY_MAGIC = "MAGIC";
	const string KEY_COLLUMANDROW = "collumandrow";

	/// <summary>
	/// The setter writes to PlayerPrefs at once, so every change made through it is saved;
	/// assigning _PlayerCoins directly, as LoadPlayerItems does, does not save anything.
	/// </summary>
	public int PlayerCoins{
		get{
			return _PlayerCoins;
		}
		set{
			_PlayerCoins = value;
			PlayerPrefs.SetInt(KEY_GOLD,_PlayerCoins);
		}
	}

	/// <summary>
	/// Negative values subtract, as BuyItemComplete does, and the sum is stored as is, with no
	/// lower bound here.
	/// </summary>
	public void AddCoins(int value){
	
		int lastvalue = PlayerCoins;
		int newvalue = lastvalue + value;

		PlayerCoins = newvalue;

		UpdateGraphic (lastvalue, newvalue);

	}


	public Action<float> updategraphic;


	private void UpdateGraphic(int lastvalue,int newvalue){
		// Tweens a float from the old to the new total over one second and passes each step to
		// updategraphic; for 100 to 150, it reports values rising from 100 to 150.
		LeanTween.value(gameObject,lastvalue,newvalue,1.0f).setOnUpdate(updategraphic);
	}


	/// <summary>
	/// 0: free swap anywhere
	/// 1: remove one block
	/// 2: magic breaker
	/// 3:collumn and row breaker 
	/// </summary>
	public int[] PlayerItems = new int[4];
	public int[] ItemsCost = new int[4];

	public void LoadPlayerItems(){
		_PlayerCoins = PlayerPrefs.GetInt (KEY_GOLD, 0);
		PlayerItems [0] = PlayerPrefs.GetInt (KEY_FREESWAP,0);
		PlayerItems [1] = PlayerPrefs.GetInt (KEY_REMOVEONE,0);
		PlayerItems [2] = PlayerPrefs.GetInt (KEY_MAGIC,0);
		PlayerItems [3] = PlayerPrefs.GetInt (KEY_COLLUMANDROW,0);
	}


	public void BuyItemComplete(BoosterType _type){
		// Each booster maps to its own PlayerItems slot: swap 0, single block 1, color 2, column
		// and row 3.
		int index = 0;
		switch (_type) {
		case BoosterType.COLUMNANDROW_BREAKER: index = 3; break;
		case BoosterType.SINGLE_BLOCK_BREAKER: index = 1; break;
		case BoosterType.SWAP_ANYWHERE: index = 0; break;
		case BoosterType.COLOR_BREAKER: index = 2; break;
		}
	
		PlayerItems [index]++;
		// The slot's ItemsCost is deducted, so a cost of 30 turns 100 coins into 70.
		AddCoins (-ItemsCost [index]);
		UpdatePlayerItems (_type);
		AudioController.PlaySFX ("BuyItem");
	}

	/// <summary>
	/// Saves only the slot that matches the booster type, then asks the UI to redraw the item
	/// counts.
	/// </summary>
	public void UpdatePlayerItems(BoosterType _type){
		switch (_type) {
			case BoosterType.COLUMNANDROW_BREAKER:	
				PlayerPrefs.SetInt (KEY_COLLUMANDROW, PlayerItems [3]);	
				break;
			case BoosterType.SINGLE_BLOCK_BREAKER:	
				PlayerPrefs.SetInt (KEY_REMOVEONE, PlayerItems [1]);
				break;
			case BoosterType.SWAP_ANYWHERE:	
				PlayerPrefs.SetInt (KEY_FREESWAP, PlayerItems [0]);
				break;
			case BoosterType.COLOR_BREAKER:	
				PlayerPrefs.SetInt (KEY_MAGIC, PlayerItems [2]);
				break;
		}
	
		UIManager.instance.UpdatePlayerItems ();
	}

	/// <summary>
	/// These fields are static, so Start skips setup when the store was already initialized by an
	/// earlier instance.
	/// </summary>
	static IStoreController _IStoreController;          

	static IExtensionProvider _IExtensionProvider;


	public ProductType IAPType;
	public string[] ProductID;

	public TextMesh[] pricetexts;


	void Awake(){
		Instance = this;
	}

	void Start () {

		LoadPlayerItems ();
		UIManager.instance.UpdatePlayerItems ();
		UpdateGraphic (0, _PlayerCoins);
		if (_IStoreController == null) {
			InitializePurchasing ();
		}
	
	}

	public void InitializePurchasing() 
	{
		if (IsInitialized ())
		{
			return;
		}

		var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance());

		// Registers the first four ProductID entries as consumables, so ProductID needs at least
		// four entries.
		builder.AddProduct(ProductID[0],ProductType.Consumable);
		builder.AddProduct(ProductID[1],ProductType.Consumable);
		builder.AddProduct(ProductID[2],ProductType.Consumable);
		builder.AddProduct(ProductID[3],ProductType.Consumable);


		UnityPurchasing.Initialize (this, builder);
	}


	private bool IsInitialized()
	{
		return _IStoreController != null && _IExtensionProvider != null;  
	}

	public void OnInitializeFailed(InitializationFailureReason error){
		Debug.Log ("OnInitializeFailed InitializationFailureReason:" + error);
	}

	/// <summary>
	/// Grants 50, 105, 225 or 600 coins for ProductID entries 0 to 3, while any other id is only
	/// logged. The id is always passed to GoogleAdsManager.LogItem, and the result is Complete in
	/// every case, including unrecognized ids.
	/// </summary>
	public  PurchaseProcessingResult  ProcessPurchase(PurchaseEventArgs args) {
		if (String.Equals (args.purchasedProduct.definition.id, ProductID[0], StringComparison.Ordinal)) {
			Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			AddCoins(50);
		}
		else if(String.Equals (args.purchasedProduct.definition.id, ProductID[1], StringComparison.Ordinal)) {
			Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			AddCoins(105);
		}
		else if(String.Equals (args.purchasedProduct.definition.id, ProductID[2], StringComparison.Ordinal)){
			Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			AddCoins(225);
		}
		else if(String.Equals (args.purchasedProduct.definition.id, ProductID[3], StringComparison.Ordinal)){
			Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			AddCoins(600);
		}else {
			Debug.Log (string.Format ("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}

		GoogleAdsManager.LogItem (args.purchasedProduct.definition.id);

		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product i, PurchaseFailureReason p) {
		Debug.Log (string.Format ("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", i.definition.storeSpecificId, p));
	}

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log ("OnInitialized: PASS");
		_IStoreController = controller;
		_IExtensionProvider = extensions;

		// Labels are filled in the order of products.all, so pricetexts needs at least as many
		// entries as there are products.
		for (int i = 0; i < _IStoreController.products.all.Length; i++) {
			pricetexts [i].text = _IStoreController.products.all [i].metadata.localizedPriceString;
		}
	}

	private void BuyProductID(string productId) {
		if (IsInitialized()) {
			Product product = _IStoreController.products.WithID (productId); 

			if (product != null && product.availableToPurchase) {
				Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));
				// The purchase runs asynchronously: its outcome arrives later in ProcessPurchase
				// or OnPurchaseFailed.
				_IStoreController.InitiatePurchase (product);
			} 
			else {
				Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		} else {
			Debug.Log ("BuyProductID FAIL. Not initialized.");
		}
	}

	/// <summary>
	/// Buy099 through Buy699 buy ProductID entries 0 to 3 in turn.
	/// </summary>
	public void Buy099(){
		BuyProductID (ProductID[0]);
	}

	public void Buy199(){
		BuyProductID (ProductID[1]);
	}

	public void Buy399(){
		BuyProductID (ProductID[2]);
	}

	public void Buy699(){
		BuyProductID (ProductID[3]);
	}


}
