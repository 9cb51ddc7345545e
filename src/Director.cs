using System.Reflection;
using UnityEngine;

/*
 * The object the first scene holds: it sets up the data (data set A), the wallet and the sound, then
 * opens MainScene.
 */
public class Director : MonoBehaviour
{
	// Whether the rating prompt was shown in this run.
	public static bool ExposuredRate;

	// Whether sharing a clear pays a reward: sharing needs sign-in, which this build does not have.
	public static bool EnableRewardOfShare()
	{
		return false;
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		gameObject.AddComponent<BMLocalNotification>();
		DataContainer<Data.Root>.SetPostfix("A");
		DataContainer<Data.Root>.Reload();
		DataContainer<Data.Root>.Data.Initialize();
		// The map opens the data's levels, up to its last one.
		Data.Theme lastTheme = DataContainer<Data.Root>.Data.themes[DataContainer<Data.Root>.Data.themes.Length - 1];
		WorldSceneHandler.lastLevel = lastTheme.levels[lastTheme.levels.Length - 1].GlobalIndex;
		PriveLio.Wallet.Load();
	}

	void Start()
	{
		Scene.ChangeTo("MainScene", null);
	}

	// Warns of each public object field of the handler that the screen left unset.
	public static void InspectPublicField( object handler )
	{
		foreach( FieldInfo field in handler.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance) )
		{
			if( typeof(Object).IsAssignableFrom(field.FieldType) && (Object)field.GetValue(handler) == null )
				Debug.LogWarning(handler.GetType().Name + "." + field.Name + " is not set.");
		}
	}
}
