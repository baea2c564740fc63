/*
 * An asset, created from the Settings menu, that holds the list of social button settings edited
 * in the inspector.
 */
using System.Collections.Generic;
using Survival.Map;
using UnityEngine;

namespace Other
{
    [CreateAssetMenu(menuName = "Settings/Social buttons", fileName = "SocialButtonSettings")]
    public class SocialButtonSettings : ScriptableObject
    {
        public List<SocialButton.Settings> SocialButtons = new List<SocialButton.Settings>();
    }
}
