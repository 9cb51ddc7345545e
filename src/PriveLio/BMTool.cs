using System;
using UnityEngine;

namespace PriveLio
{
	/*
	 * The game's random numbers (seeded per play, so a seed replays the same board) and conversions
	 * from screen lengths to world lengths.
	 */
	public static class BMTool
	{
		static int				seed;
		static System.Random	random = new System.Random();

		public static int Seed
		{
			get { return seed; }
			set
			{
				seed	= value;
				random	= new System.Random(value);
			}
		}

		// A number from min up to, not including, max.
		public static int Rand( int min, int max )
		{
			return max <= min ? min : random.Next(min, max);
		}

		// Calls action for each index from min to max (both included) in a random order, until it
		// returns false.
		public static void ExecuteForEachRandomIndex( int min, int max, Func<int, bool> action )
		{
			int count = max - min + 1;
			int[] order = new int[Math.Max(0, count)];
			for( int i = 0 ; i < order.Length ; i++ )
				order[i] = min + i;
			for( int i = order.Length - 1 ; i > 0 ; i-- )
			{
				int j = random.Next(i + 1);
				int t = order[i]; order[i] = order[j]; order[j] = t;
			}
			foreach( int index in order )
				if( !action(index) ) return;
		}

		public static float ConvertPixelToWorldLength( Camera cam, float pixels )
		{
			return pixels * 2f * cam.orthographicSize / Screen.height;
		}

		public static float ConvertMillimeterToWorldLength( Camera cam, float millimeters )
		{
			return ConvertPixelToWorldLength(cam, millimeters * Screen.dpi / 25.4f);
		}
	}
}
