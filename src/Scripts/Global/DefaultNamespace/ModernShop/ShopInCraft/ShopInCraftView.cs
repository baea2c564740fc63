/*
 * Instantiates a given number of line prefabs under its lines parent and returns them in order, so
 * another component can place cells in them and take over their ownership.
 */
using UnityEngine;

namespace DefaultNamespace.ModernShop.ShopInCraft
{
    public class ShopInCraftView : MonoBehaviour
    {
        [SerializeField] private Transform _placeForLines;
        [SerializeField] private GameObject _prefabLine;

        public GameObject[] CreateLines(int amount)
        {
            var lines = new GameObject[amount];
            for (var i = 0; i < amount; i++)
            {
                lines[i] = Instantiate(_prefabLine, _placeForLines, false);
            }
            return lines;
        }
    }
}
