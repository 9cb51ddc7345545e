/// <summary>
/// 
/// Flurry 로그 양식 예제
/// 
///	名前空間とインスタンス名で第1段階
///	処理の実装で2限階に決める。
///	ビルドするときのオブジェクト名が3段階目
///	
///	[예]
///	Stage2_RedDogBomb_20120101215959
///	
///	limit_endingConvert_20120102005555
///	limit2_endingConvert_20120203120000
///	
///	
///	
///	네이밍 룰.
///	
///	counter 	-> COUNTER
///	rank 		-> RANK
///	Main		-> MAIN
///	Coin 		-> COIN
///	Cristal 	-> CRISTAL
///	Gem			-> GEM
///	Wing 		-> WING
///	SP 			-> SP
///	Rainbow 	-> RAINBOW
///	Ptiedmon 	-> PTIEDMON
///	Ruby		-> RUBY
///	Gpoint 		-> GPOINT
///	Star		-> STAR
///	Fairy		-> FAIRY
///	Buy			-> BUY
/// </summary>


using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Sends analytics events through FlurryHelper; LogRecord turns one dotted ID string into one or
/// several named events.
/// </summary>
public static class FlurryLogSender
{
	
	/// <summary>
	/// イベント内容を記録したIDから実際に記録指示を送る処理。
	/// 例: 「AAA.AAAidOfFirst.AAAidOfSecond.AAAidOfshouhiKanrenItem」
	/// </summary>
	public static void
	LogRecord(string eventIdSet, bool isRecursive = false)
	{
		List<string> list = new List<string>(eventIdSet.Split(new char[] { '.' }));
		
		PriveLio.Diagnostics.Debugger.Assert(2 < list.Count);
		
		// Example: A.B.C.D posts A_B_C with Data D, then A_B with Data C, then A with Data B, and
		// stops when fewer than two parts remain; with isRecursive true only the first of these is
		// posted.
		while (2 <= list.Count)
		{
			Post(list);
			
			if (isRecursive)
			{
				break;
			}
			
			// Dropping the last part on each pass logs every shorter prefix of the ID.
			list.RemoveAt(list.Count - 1);
		}
	}
	
	
	/// <summary>
	/// 要素数3以上の配列に従って記録を発行する
	/// </summary>
	static
	void
	Post(List<string> wordlist)
	{
		string eventName = null;
		
		// 「AAA_AAAidOfFirst_AAAidOfSecond」みたいにくっ付ける作業、最後1個だけ例外
		eventName = string.Join("_", wordlist.GetRange(0, wordlist.Count - 1).ToArray());
		
		// The last part alone becomes the value, sent under the single key Data.
		string eventValue = wordlist[wordlist.Count - 1];
		
		Dictionary<string, string> dic = new Dictionary<string, string>();
		
		dic.Clear();
		dic.Add("Data", eventValue);
		
		Log(eventName, dic);
	}
	
	/// <summary>
	/// Flurryに記録を送る。
	/// </summary>
	public static void Log(string eventName, Dictionary<string, string> dic = null)
	{
        FlurryHelper.logEvent(eventName, dic, false);
	}
}
