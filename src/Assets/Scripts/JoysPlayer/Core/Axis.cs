/*
 * Input axis values shaped by a sensitivity curve, simple button state flags, and a serializable
 * container for a player's axes and buttons.
 */
using System;
using Acme.Joys.Interfaces;
using UnityEngine;

namespace Acme.Joys
{
    [Serializable]
    public class Axis : IAxis
    {
        [SerializeField]
        private float _value;

        [SerializeField]
        private AnimationCurve _sensitivity = AnimationCurve.Linear(0, 0, 1, 1);

        public float Value
        {
            // The curve is applied to the magnitude and the sign is then restored, so the curve
            // only covers values from 0 up. With the default linear curve, -0.5 stays -0.5.
            get { return _sensitivity.Evaluate(Mathf.Abs(_value)) * Mathf.Sign(_value); }
        }

        public void Set(float value)
        {
            _value = value;
        }
    }

    public class Button
    {
        public bool JustPressed;
        public bool Pressed;
        public bool Released;
    }

    [Serializable]
    public class JoysPlayer
    {
        [SerializeField]
        private float _sensitivity = 1f;

        public IAxis Pitch = new Axis();
        public IAxis Yaw = new Axis();

        public Axis Straight = new Axis();
        public Axis Sideways = new Axis();
        public Axis Sprint = new Axis();

        public Button Jump = new Button();
        public Button Crouch = new Button();

        public Button AutoAim = new Button();

        public float Sensitivity
        {
            // Reads return the stored value times 1.2, so setting 1 reads back 1.2.
            get { return _sensitivity * 1.2f; }
            set { _sensitivity = value; }
        }
    }
}
