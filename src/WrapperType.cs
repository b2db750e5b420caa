/// <summary>
/// Wrapper kinds. GameController spreads wrappers from the BLUE_WRAPPER blocks each move; an
/// attached wrapper bursts with WRAPPER_BREAK when NORMAL and RED_WRAPPER_BREAK otherwise.
/// </summary>
public enum WrapperType
{
	NORMAL,
	BLUE_WRAPPER,
	RED_WRAPPER
}
