using UnityEngine;

/*
 * The yeti of a yeti level, standing at its cave: the one on the board now is Current; Recycle puts
 * it back in the pool.
 */
public class Yeti : BMRecycler
{
	public static Yeti Current { get; private set; }

	void OnEnable()
	{
		Current = this;
	}

	void OnDisable()
	{
		if( Current == this )
			Current = null;
	}

	public void Recycle()
	{
		BMPool.Abandon(gameObject);
	}
}
