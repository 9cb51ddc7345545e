using UnityEngine;

/*
 * A behaviour of which a scene holds one: Instance finds it.
 */
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	static T	instance;

	public static T Instance
	{
		get
		{
			if( instance == null )
				instance = FindObjectOfType<T>();
			return instance;
		}
	}
}
