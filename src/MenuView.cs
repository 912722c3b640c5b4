/*
 * Main menu subview that shows the debug button only in debug builds, along with the equipped
 * ship's icon and overall achievement progress. The ship's near-field camera stops rendering while
 * the menu is open and resumes when it closes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MenuView : SubView {
	[SerializeField]
	private Image shipButtonImage;
	[SerializeField]
	private Slider achievementsButtonProgression;
	[SerializeField]
	private GameObject debugButton;

	protected override void OnOpen(object data) {
        debugButton.gameObject.SetActive(BuildSettings.DEBUG_BUILD);
        UpdateShipButtonImage();
        UpdateAchievementsButtonProgression();
        PlayerShip.Instance.NearFieldCamera.PauseRendering();
	}

    protected override void OnClose() {
        PlayerShip.Instance.NearFieldCamera.ResumeRendering();
    }

	public void UpdateShipButtonImage() {
        shipButtonImage.sprite = Utilities.ItemSpriteFromIconRef(InventoryDataManager.EquippedShipReference);
	}

	public void UpdateAchievementsButtonProgression() {
		// Completion is a percentage divided by 100, so 45 becomes 0.45 on the slider.
		this.achievementsButtonProgression.value = AchievementDataManager.GetTotalCompletionPercentage() / 100f;
	}
}
