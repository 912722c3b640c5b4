/*
 * Keeps a level label and XP slider in step with InventoryDataManager, polling each frame and
 * redrawing only when XP or level has changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class XPBar : MonoBehaviour
{
	[SerializeField] private Text levelText;
	[SerializeField] private Slider slider;
	
	private int xpAmount;
	private int levelAmount;

	private int lastLevelAmount = -1;
	private int lastXpAmount = -1;

	private void Update()
	{
		xpAmount = InventoryDataManager.XP;
		levelAmount = InventoryDataManager.Level;

		if(lastXpAmount != xpAmount || lastLevelAmount != levelAmount)
		{
			levelText.text = "LEVEL " + levelAmount;
			// Fill is XP divided by XPForNextLevel as a float; 150 of 600 gives 0.25.
			slider.value = (float)InventoryDataManager.XP / InventoryDataManager.XPForNextLevel;
		}

		lastLevelAmount = levelAmount;
		lastXpAmount = xpAmount;
	}
}
