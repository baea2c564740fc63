/*
 * Names where something stands on the global map, including the two transit states between anchor
 * and island.
 */
namespace Survival.GlobalMap.Data
{
    public enum Position
    {
        InNowhere,
        Anchor,
        ToIsland,
        Island,
        ToAnchor,
        Global
    }
}
