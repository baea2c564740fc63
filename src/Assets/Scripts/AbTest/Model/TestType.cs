/*
 * The kinds of A/B test; None is the only one defined.
 */
namespace Acme.AbTest.Model
{
    public enum TestType
    {
        None,
    }
}
