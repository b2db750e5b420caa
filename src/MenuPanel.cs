using UnityEngine;
using TMPro;

/// <summary>
/// The map's menu (PlatformLevels.showMenu): switches the sound effects and the music on or off.
/// The volumes live in GameData, where the playing sounds read them.
/// </summary>
public class MenuPanel : Panel
{
	public TextMeshPro soundLabel;
	public TextMeshPro musicLabel;

	public void init ()
	{
		updateLabels ();
	}

	public override void onShow ()
	{
		updateLabels ();
	}

	public override void onHide ()
	{
	}

	public void toggleSound ()
	{
		GameData gd = GameData.getGameData ();
		gd.soundVolume = gd.soundVolume > 0 ? 0 : 1;
		AudioPlayer.VolumeUpdated ();
		updateLabels ();
	}

	public void toggleMusic ()
	{
		GameData gd = GameData.getGameData ();
		gd.musicVolume = gd.musicVolume > 0 ? 0 : 1;
		AudioPlayer.VolumeUpdated ();
		SoundStorage.soundStorage.setMusicVol (gd.musicVolume);
		updateLabels ();
	}

	/// <summary>
	/// Closes through the map, which toggles the menu and lifts the game's pause.
	/// </summary>
	public void close ()
	{
		GameController.getGameController ().platforms.showMenu ();
	}

	private void updateLabels ()
	{
		GameData gd = GameData.getGameData ();
		soundLabel.text = gd.soundVolume > 0 ? "Sound on" : "Sound off";
		musicLabel.text = gd.musicVolume > 0 ? "Music on" : "Music off";
	}
}
