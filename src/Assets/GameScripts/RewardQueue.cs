/// <summary>
/// Bundles a reward kind with an item and a count.
/// </summary>
public class RewardQueue {
    public REWARD_TYPE type;

    public Item item;
    
    public int count;
}
