/*
 * Shop screen for one in-app product. Start requests the product data from StoreKit, and both the
 * item and buy buttons start a purchase. Restore asks StoreKit for earlier transactions. Purchase
 * and restore run only when the device can make payments.
 */
using UnityEngine;

public class GUIShop : GUIObject {
	#region constants
	/// <summary>
	/// Product identifier used both for the product data request and for the purchase.
	/// </summary>
	public const string Product_iOS_OnlineAndNoAds = "batlleludoonline.noads_onlinemp";
	#endregion
	
	#region component
	public UIPanelManager menuManager;
	public SimpleSprite imgTop;
	public SpriteText lblItem1Line2;
	#endregion	
	
	#region local data
	private GameUtil gameUtil;
	private AudioUtil audioUtil;
	#endregion
	
	#region intialize and trigger
	protected override void Awake()
	{
		base.Awake();
		
		gameUtil = GameUtil.GetInstance();
		audioUtil = AudioUtil.GetInstance();	
	}
	
	protected override void Start()
	{
		base.Start();
		
		string[] productIDs = {Product_iOS_OnlineAndNoAds};
		StoreKitBinding.requestProductData(productIDs);
	}
	#endregion
	
	#region btn events
	private void BtnShopItem1Clicked()
	{
		audioUtil.PlaySoundEffect(SoundEffectType.ButtonClick);
		BuyNow();
	}

	private void BtnBuyClicked()
	{
		audioUtil.PlaySoundEffect(SoundEffectType.ButtonClick);
		BuyNow();
	}

	private void BuyNow()
	{
		// When payments are not allowed, nothing happens and countPlayedTimes keeps its value.
		if(StoreKitBinding.canMakePayments())	
		{
			gameUtil.countPlayedTimes = false; //正在购买东西过程中，程序进入后台运行，不再计数
	 		StoreKitBinding.purchaseProduct(Product_iOS_OnlineAndNoAds, 1);;
		}
	}
	
	private void BtnBackClicked()
	{
		audioUtil.PlaySoundEffect(SoundEffectType.ButtonClick);
		menuManager.BringIn("GUIMainMenu");
	}
	
	private void BtnRestoreClicked()
	{
		if(StoreKitBinding.canMakePayments())	
		{
			gameUtil.countPlayedTimes = false; //正在购买东西过程中，程序进入后台运行，不再计数
	 		StoreKitBinding.restoreCompletedTransactions();
		}
	}
	#endregion
	
	#region localization
	protected override void UpdateLocalizedImages()
	{
		this.imgTop.renderer.material.mainTexture = (Texture)Language.GetAsset("shop_top");
		
		if(Language.CurrentLanguage() == LanguageCode.ENGLISH)	{
		    // The item's second line uses character size 38 in English and 60 in any other
		    // language.
		    this.lblItem1Line2.SetCharacterSize(38);
		}	else	{
		    this.lblItem1Line2.SetCharacterSize(60);
		}
	}
	#endregion
}
