/// <summary>
/// One thing a house-builder chest gave: an amount of gems or power-ups, or the display name of a
/// spot it opened.
/// </summary>
public class ChestReward {

    public RewardType type;
    public int amount;
    public string name;

    public ChestReward(RewardType type, int amount) {
        this.type = type;
        this.amount = amount;
    }

    public ChestReward(RewardType type, string name) {
        this.type = type;
        this.name = name;
    }
}
