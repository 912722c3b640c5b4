/// <summary>
/// Values are passed to AudioManager.PlaySFX.
/// </summary>
public enum SFX
{
	ButtonClick,
	Discovery,
	Jingle,
	AchievementJingle,
	LevelUp,
	Money,
	ThrustLoop,
	Enchant
}
