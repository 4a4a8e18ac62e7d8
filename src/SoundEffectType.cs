/// <summary>
/// Eleven sound effect kinds numbered 0 to 10; ButtonClick is zero, the default.
/// </summary>
public enum SoundEffectType {
	ButtonClick,
	Move,
	RollDice,
	Rolled6,
	Rolled6x3,
	Crashed,
	TakeOff,
	Jump4,
	FlyAcross,
	WinFlyHome,
	Won,
}
