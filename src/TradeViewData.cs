/*
 * Immutable bundle of the celestial body, trading entity, player exit displacement and FTUE
 * forbidden-area flag, set in the constructor and passed as one value.
 */
using UnityEngine;
using UnityEngine.Events;

public struct TradeViewData
{
    public readonly CelestialBody Body;
    public readonly TradingEntity Trader;
    public readonly Vector3 PlayerExitDisplacement;
    public readonly bool FTUEForbiddenArea;

    public TradeViewData(CelestialBody body, TradingEntity trader, Vector3 playerExitDisplacement, bool ftueForbiddenArea)
    {
        Body = body;
        Trader = trader;
        PlayerExitDisplacement = playerExitDisplacement;
        FTUEForbiddenArea = ftueForbiddenArea;
    }
}
