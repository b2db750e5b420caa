using System.Collections.Generic;

/// <summary>
/// A user rebuilt offline from the data DataWriter saved at the last online load; the player's own
/// entry takes its scores from the local game data.
/// </summary>
public class CacheUser : PFUser
{
    public bool hasAccount;

    public static PFUser CreateCacheUser(Dictionary<string, string> home, Dictionary<int, int> levels, string pfId, string name, bool you, bool hasAccount)
    {
        CacheUser user = new CacheUser();
        // Never null: the id is a key for the bonus-star picks.
        user.playFabId = pfId ?? string.Empty;
        user.firstName = name;
        user.you = you;
        user.hasAccount = hasAccount;
        user.receivedPlayFabData = home != null;
        if (home != null) {
            user.homeData = new Dictionary<string, string>(home);
        }
        user.setLevelScores(levels == null ? null : new Dictionary<int, int>(levels));
        return user;
    }
}
