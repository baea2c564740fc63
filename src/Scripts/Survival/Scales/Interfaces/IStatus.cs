/*
 * A uid-keyed integer value with a start, a settable maximum and SetValue.
 */
namespace Survival.Scales.Interfaces
{
    public interface IStatus
    {
        string Uid { get; }
        int Value { get; }
        int Start { get; }
        int Maximum { get; set; }

        void SetValue(int value);
    }
}
