/// <summary>
/// Sends a Facebook invite with the inspector-set title and message, passing null for both
/// remaining arguments.
/// </summary>
public class InviteButton : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	private string inviteTitle;

	[UnityEngine.SerializeField]
	private string message;

	public void invite()
	{
		FacebookController.Invite(this.inviteTitle, this.message, null, null);
	}
}
