/// <summary>
/// Four colours numbered 0 to 3, with NONE set to -1 outside that range.
/// </summary>
public enum MyColour { NONE=-1, RED, YELLOW, BLUE, GREEN }
