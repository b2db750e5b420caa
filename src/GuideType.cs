/// <summary>
/// How the tutorial guide flies out in a level preview (InteractData.guideType, handed to
/// TutorialGuide.flyOut). No code picks any other kind yet.
/// </summary>
public enum GuideType
{
	NORMAL
}
