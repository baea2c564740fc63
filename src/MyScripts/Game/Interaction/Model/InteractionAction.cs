/*
 * Interaction events: spawned, arrived in an area, or destroyed.
 */
namespace InteractionObjects.Model
{
    public enum InteractionAction
    {
        IWasBorn,        
        CameToArea,
        IDestroyed
    }
}
