/*
 * Plain pair of a damaged object and its damage amount.
 */
using UnityEngine;

namespace DamageSystem
{
    public class Damaged
    {
        public GameObject Object;
        public float Value;
    }
}
