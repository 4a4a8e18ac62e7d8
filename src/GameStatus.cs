/// <summary>
/// Three game states; ENDED is zero, so an unset status reads as ENDED.
/// </summary>
public enum GameStatus { ENDED, RUNNING, PAUSED }
