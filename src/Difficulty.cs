/// <summary>
/// Three difficulty levels whose underlying values run 0, 1, 2 in declaration order.
/// </summary>
public enum Difficulty { EASY, NORMAL, HARD }
