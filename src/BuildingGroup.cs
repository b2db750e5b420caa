/// <summary>
/// The spots of the house builder, in HouseBuilder's order. The names are saved: PlayerPrefs keys
/// and the open-marker list hold ToString() and are read back with Enum.Parse.
/// </summary>
public enum BuildingGroup
{
	BASE,
	EXTENSION,
	FENCE,
	FRONT,
	HILLSIDE,
	LETTERBOX,
	PATH,
	SCULPTURE,
	TOWER,
	WINDMILL,
	WINDMILLBLADE,
	SLED,
	CASTLE_BASE,
	CASTLE_MID,
	CASTLE_SIDE_LEFT,
	CASTLE_SIDE_RIGHT,
	CASTLE_UPPER,
	CASTLE_SPIRE_LEFT,
	CASTLE_SPIRE_RIGHT,
	CASTLE_ROOF,
	QUIRK_LEFT,
	QUIRK_RIGHT,
	PATH_TOP_ORNAMENTS,
	PATH_TOP,
	ENTRANCE,
	LAUNCH_PAD,
	FLOWERS
}
