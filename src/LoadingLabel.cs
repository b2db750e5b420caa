/// <summary>
/// Shows an animated "Loading" label that the panel turns on and off through SetOnLoad: true shows
/// it and resets the text, false hides it. While it is shown, Update adds one dot every half second
/// and goes back to no dots after three. The dot count is not reset on show, so the cycle picks up
/// where it stopped.
/// </summary>
public class LoadingLabel : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	private UILabel label;

	[UnityEngine.SerializeField]
	private FacebookPanel panel;

	private int loadingDots;

	private float lastDotIncrement;

	private void Start()
	{
		base.gameObject.SetActive(false);
		this.panel.SetOnLoad(new System.Action<bool>(this.OnLoad));
	}

	private void OnLoad(bool starting)
	{
		base.gameObject.SetActive(starting);
		if (starting)
		{
			this.lastDotIncrement = UnityEngine.Time.time;
			this.label.text = "Loading";
		}
	}

	private void Update()
	{
		if (UnityEngine.Time.time > this.lastDotIncrement + 0.5f)
		{
			this.loadingDots++;
			if (this.loadingDots > 3)
			{
				this.loadingDots = 0;
			}
			string str = string.Empty;
			for (int i = 0; i < this.loadingDots; i++)
			{
				str += ".";
			}
			this.label.text = "Loading" + str;
			this.lastDotIncrement = UnityEngine.Time.time;
		}
	}
}
