/// <summary>
/// Two message kinds; BonusRoll is zero and therefore the default value.
/// </summary>
public enum MessageType
{
	BonusRoll,
	RolledS6x3
}
