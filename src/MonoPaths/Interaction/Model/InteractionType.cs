/*
 * Interaction source kinds: simple object, NPC or area.
 */
namespace InteractionObjects.Model
{
    public enum InteractionType
    {
        Simple,
        Npc,
        Area
    }
}
