/*
 * An asset that holds one serialized JoysPlayer, exposed read-only through Joys.
 */
using UnityEngine;

namespace Acme.Joys
{
    [CreateAssetMenu(menuName = "Settings/JoysPlayerSettings", fileName = "JoysPlayerSettings")]
    public class JoysPlayerSettings : ScriptableObject
    {
        [SerializeField] private JoysPlayer _joys = new JoysPlayer();

        public JoysPlayer Joys => _joys;
    }
}
