/// <summary>
/// The tutorial moves through these steps in order. The store moves TradeSell to TradeBuy to
/// TradeFinish.
/// </summary>
public enum FTUEState
{
	Welcome,
	Movement,
	GearsAndWarp,
	Landing,
	TradeSell,
	TradeBuy,
	TradeFinish,
	AlmostDone,
	Done
}
