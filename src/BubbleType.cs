/// <summary>
/// The level editor's block names; ToString() gives the name that LevelGenerator.getGridVal
/// turns into a level file code.
/// </summary>
public enum BubbleType
{
	None,
	Pink,
	Yellow,
	Grape,
	WaterH,
	WaterV,
	YellowSmall,
	OrangeBig,
	b,
	BigBubble,
	Pineapple,
	Machine3,
	Portal,
	Wrapper,
	RedWrapper,
	Jam,
	CloudBubble,
	DragonFireBubble,
	PinkBlock,
	GrapeBlock,
	YellowBlock
}
