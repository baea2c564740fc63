using UnityEngine;

namespace Survival.Widgets
{
    public class UIZoneDamage : UIAlphaDecaying
    {
        // Points to where the damage came from, as the camera sees it.
        public void Act(float alpha, Vector3 damage)
        {
            var camera = Camera.main;
            if (camera != null)
            {
                var local = camera.transform.InverseTransformPoint(damage);
                transform.localEulerAngles = new Vector3(0f, 0f, -Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg);
            }

            this.Act(alpha);
        }
    }
}
