/*
 * Two icon sizes, Normal and Large; Normal is the default value.
 */
namespace Survival.Collections
{
    public enum IconScale
    {
        Normal,
        Large
    }
}
