/*
 * Rules screen with a scroll list of fourteen rule items. Each relocalisation sets every item's
 * font and text from the current language, and OK returns to the main menu.
 */
using UnityEngine;

public class GUIRules : GUIObject {
	#region component
	public UIPanelManager menuManager;
	public SimpleSprite imgTop;
	public UIScrollList listRules;
	public GameObject rulePrefab;
	#endregion

	#region local data
	private AudioUtil audioUtil;
	#endregion

	#region initialize and trigger
	protected override void Awake()
	{
		base.Awake();
		
		audioUtil = AudioUtil.GetInstance();
		
		// Fourteen items are made from the same prefab. UpdateLocalizedImages indexes exactly 0 to
		// 13, so both counts must stay equal.
		listRules.CreateItem(rulePrefab);	
		listRules.CreateItem(rulePrefab);	
		listRules.CreateItem(rulePrefab);	
		listRules.CreateItem(rulePrefab);
		listRules.CreateItem(rulePrefab);	
		listRules.CreateItem(rulePrefab);	
		listRules.CreateItem(rulePrefab);	
		listRules.CreateItem(rulePrefab);	
		listRules.CreateItem(rulePrefab);	
		listRules.CreateItem(rulePrefab);	
		listRules.CreateItem(rulePrefab);	
		listRules.CreateItem(rulePrefab);	
		listRules.CreateItem(rulePrefab);	
		listRules.CreateItem(rulePrefab);
	}
	#endregion
	
	#region btn events
	public void BtnOkClicked()
	{
		audioUtil.PlaySoundEffect(SoundEffectType.ButtonClick);
		menuManager.BringIn("GUIMainMenu");
	}
	#endregion
	
	#region localization
	protected override void UpdateLocalizedImages()
	{
		this.imgTop.renderer.material.mainTexture = (Texture)Language.GetAsset("rules_top");
		
		for(int i=0; i<14; i++)	{
			UIListItemContainer listItem = listRules.GetItem(i) as UIListItemContainer;
			// Each item must contain a child named txtRule that carries a SpriteText.
			SpriteText lblContent = listItem.transform.Find("txtRule").GetComponent("SpriteText") as SpriteText;
			lblContent.SetFont(Language.GetAsset("font_conf") as TextAsset, Language.GetAsset("font_mat") as Material);
			// Item i gets the key rule_(i+1), so items 0 to 13 use rule_1 to rule_14.
			lblContent.Text = Language.Get("rule_" + (i+1));
		}
	}
	#endregion
}
