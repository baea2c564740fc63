/*
 * Activity contracts: IActivityOld carries a ThingUse type, an icon and a priority with Act and
 * Check. IActivityLerp adds press, release and not-actual handling.
 */
using Things.Enums;

namespace Survival
{
    public interface IActivityLerp : IActivityOld
    {
        bool IsUse();
        float Press();
        void Release();
        void NotActual();
    }    

    public interface IActivityOld
    {
        ThingUse Type    { get; }
        string   Icon    { get; }
        int      Priority{ get; }

        void Act();
        bool Check();
    }
}
