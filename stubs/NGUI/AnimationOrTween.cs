// Stand-in for NGUI's AnimationOrTween enums that UIPlayTween's settings take. The values match
// the project's own copy in 001_PacketDataDef/src/AnimationOrTween (which NGUI, a separate
// assembly, cannot see).
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay,
		IgnoreDisabledState,
	}

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
