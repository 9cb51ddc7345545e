/*
 * Registers a single Java-interface proxy on the Android application object, then logs each
 * memory-trim callback with its level, the reported PSS and the device's total memory;
 * StartReporting must be called once before any callback arrives.
 */
using UnityEngine;

namespace PriveLio {
	public class MemoryReporter : AndroidJavaProxy {
		/// <summary>
		/// Holds the one registered proxy; a second StartReporting call only logs a warning.
		/// </summary>
		static private MemoryReporter mr;
		public MemoryReporter():base("com.privelio.privelioext.MemoryListener") {
		}

		static public void StartReporting(){
			if( mr == null ){
				mr = new MemoryReporter();
				AndroidJavaClass player = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				AndroidJavaObject activity = player.GetStatic <AndroidJavaObject>("currentActivity");
				AndroidJavaObject application = activity.Call<AndroidJavaObject>("getApplication"); 
				application.Call("SetListener", mr);
			}else{
				Debug.LogWarning( "MemoryReporter aleady running..." );
			}
		}

		public void onTrimMemory( int level, string pss ){
			// Builds text such as "512/4096" from the PSS string and systemMemorySize, which is in
			// megabytes.
			string m = string.Format( "{0}/{1}", pss, SystemInfo.systemMemorySize );

			Debug.Log( string.Format( "MemoryReporter.OnTrimMemory({0}) : {1}mb", level, m ) );
		}
	}
}
