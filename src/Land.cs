/// <summary>
/// Board square with its position and colour, which starts as NONE.
/// </summary>
public class Land
{
	public MyColour colour;
	public float x;
	public float y;
	
	public Land(float x, float y)
	{
		this.x = x;
		this.y = y;
		colour = MyColour.NONE;
	}
}
