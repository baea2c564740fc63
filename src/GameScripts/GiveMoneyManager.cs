/// <summary>
/// Holds only an empty nested Transitions class and has no other members.
/// </summary>
public class GiveMoneyManager
{
    public class Transitions
    {
    }
}
