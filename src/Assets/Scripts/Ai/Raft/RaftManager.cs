/*
 * VehicleManager subtype for rafts that adds no members of its own.
 */
using Survival.Ai.Vehicles;

namespace Survival.Ai.Raft
{
    public class RaftManager : VehicleManager
    {
    }
}
