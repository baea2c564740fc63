namespace Acme.AbTest.Model
{
    // The kind of an A/B test; the settings name it, nothing in the game branches on it.
    public enum TestType
    {
        None,
    }
}
