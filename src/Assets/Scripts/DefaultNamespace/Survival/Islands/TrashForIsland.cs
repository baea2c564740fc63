/*
 * Serializable pair of a uid and a place index; Place stays serialized but is hidden in the Unity
 * inspector.
 */
namespace DefaultNamespace.Survival.Islands
{
    [System.Serializable]
    public class TrashForIsland
    {
        public string Uid;
        [UnityEngine.HideInInspector]
        public int Place;

        public TrashForIsland(string uid, int place)
        {
            Uid = uid;
            Place = place;
        }
    }
}
