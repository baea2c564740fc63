/*
 * Open tweens the object's rotation to fixed Euler angles (-90, 0, 60) over 3.5 seconds.
 */
using DG.Tweening;
using UnityEngine;

namespace Other
{
    public class OpenDoor : MonoBehaviour
    {
        public void Open()
        {
            transform.DORotate(new Vector3(-90, 0, 60), 3.5f);
        }
    }
}
