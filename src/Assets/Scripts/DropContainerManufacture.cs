/*
 * Execute hands back the delta it is given, and Reset zeroes Progress only when Progress is not
 * null.
 */
namespace Manufactures
{
    public partial class DropContainer
    {
        public int Execute(int delta)
        {
            return delta;
        }

        public void Reset()
        {
            if (Progress != null)
            {
                Progress.Value = 0;
            }
        }

        public bool RecipeIsActual()
        {
            // This returns false for every call.
            return false;
        }

        public int CalculateSteps()
        {
            // This returns -1 for every call.
            return -1;
        }
    }
}
