/*
 * Modal announcing a new player level and its hard-currency reward, built from a LevelUpModalData
 * payload with coloured text fragments.
 */
using UnityEngine;
using UnityEngine.UI;

public struct LevelUpModalData {
	public readonly int Level;
	public readonly int HardCurrencyReward;
	public LevelUpModalData(int level, int hardCurrencyReward) {
		Level = level;
		HardCurrencyReward = hardCurrencyReward;
	}
}

public class LevelUpModal : SubView {
	[SerializeField]
	private Text message;
	[SerializeField]
	private Text rewardText;
	[SerializeField]
	private Text rewardDescription;

	protected override void OnOpen(object data) {
		var levelUpData = data.CastToType<LevelUpModalData>();
		message.text = "You've reached " + "level ".Color(UIMessage.PURPLE) + levelUpData.Level.ToString().Color(UIMessage.PURPLE) + "!";
		rewardText.text = "REWARD: ".Color(UIMessage.ORANGE) + levelUpData.HardCurrencyReward.ToString().Color(UIMessage.PURPLE) + " Star Chart Pieces".Color(UIMessage.PURPLE);
		// The reward is named Star Chart Pieces here, and the text points to the star chart, where
		// systems are unlocked with hard currency.
		rewardDescription.text = "Use these on the " + "star chart".Color(UIMessage.PURPLE) + " screen to unlock other star systems!";
	}
}
