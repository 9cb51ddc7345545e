/*
 * The sugar cookie blocker's object; TotalCount is how many are on the board.
 */
public class SugarCookie : Block
{
	public static int TotalCount { get; private set; }

	void OnEnable()
	{
		TotalCount++;
	}

	void OnDisable()
	{
		TotalCount--;
	}
}
