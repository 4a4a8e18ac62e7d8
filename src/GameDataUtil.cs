/// <summary>
/// The data of the move in progress: the rolled number, the bonus roll and the selected plane.
/// </summary>
public class GameDataUtil
{
	private static GameDataUtil instance;
	
	public int rolledNumber;
	public bool hasRollBonus;
	public int seletedPlaneIndex;
	
	public static GameDataUtil GetInstance()
	{
		if (instance == null)
		{
			instance = new GameDataUtil();
		}
		return instance;
	}
}
