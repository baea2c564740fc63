/*
 * Fixed-step callback with a pause flag, alongside IStepable and ILateStepable.
 */
using UnityEngine;

namespace Spreadsheets.Stepables
{
    public interface IFixedStepable
    {
        bool IsPaused { get; }

        void FixedStep();
    }
}
