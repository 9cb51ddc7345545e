/*
 * Reports completed achievements for reached star totals and opened themes to the social service.
 * Each success is remembered in PlayerPrefs, so later syncs skip it unless forced. SyncAchievement
 * runs both checks. Theme ids are first mapped through GetChangedThemeId to the names the service
 * uses.
 */
using UnityEngine;

using System;


using Data;
using PriveLio;
using PriveLio.Diagnostics;

public class AchievementReporter
{
	/// <summary>
	/// Thresholds must stay ascending, because the star check stops at the first one the total has
	/// not reached.
	/// </summary>
	static int [] starCounts = new int[] { 20, 50, 100, 150, 200, 250, 300, 400, 500, 600, 700, 800, 900, 1000, 1100, 1200, 1300, 1400, 1500, 1600, 1700 };
	
	/// <summary>
	/// Syncs the achievement.
	/// </summary>
	/// <param name="isForce">If set to <c>true</c> is force.</param>
	public static void SyncAchievement(bool isForce)
	{
		ReportProgressStarCount(isForce);
		ReportProgressUnlockThemes(isForce);
	}
	
	/// <summary>
	/// Reports the progress star count.
	/// 별 갯수로 완료 처리합니다.
	/// <param name="isForce">If set to <c>true</c> is force.</param>
	/// </summary>
	public static void ReportProgressStarCount(bool isForce)
	{
		// 전체 별 갯수
		int totalStarCount = DataContainer<Root>.Data.TotalStarCount;

		// 업적 체크
		for (int i = 0, cnt = starCounts.Length; i < cnt; i++) {
			// For example, with 120 stars the thresholds 20, 50 and 100 are reported and the loop
			// ends at 150.
			if (totalStarCount < starCounts[i]) {
				// 별 갯수가 없으면 이후도 검색할 필요가 없는게 업적은 참가한 순서대로 되어 있기 때문이다.
				return;
			}
			
			string key = string.Concat("STARCOUNT", starCounts[i]);
			// The flag key is the prefix plus the threshold, for example "STARCOUNT100". It is set
			// only when the report succeeds, so a failed report is retried on the next sync;
			// isForce resends every reached threshold.
			if (isForce || PlayerPrefs.GetInt(key, 0) == 0) {
				string aliasID = "com.privelio.ap.lollipopmatch3.achievement." + starCounts[i] + "stars";
				PriveLio.SocialInfoReporter.ReportProgress(100.0f, aliasID, (bool success) => {
					if (success) {
						PlayerPrefs.SetInt(key, 1);
						PlayerPrefs.Save();
					}
				});
			}
		}
	}
	
	/// <summary>
	/// Reports the progress unlock themes.
	/// 전체 언락된 테마에 대해 완료 처리합니다.
	/// </summary>
	/// <param name="isForce">If set to <c>true</c> is force.</param>
	public static void ReportProgressUnlockThemes(bool isForce)
	{
		Theme[] themes = DataContainer<Root>.Data.themes;
		// The loop starts at index 1, and only opened themes are reported.
		for (int i = 1, cnt = themes.Length; i < cnt; i++) {
			// 첫번째는 스킵한다.
			Theme theme = themes[i];
			if (theme.record.IsOpened) {
				// 업적 체크 및 업로드
				ReportProgressUnlockTheme(isForce, theme.id);
			}
		}
	}
	
	/// <summary>
	/// Reports the progress unlock theme.
	/// 테마에 대해 완료 처리합니다.
	/// </summary>
	/// <param name="isForce">If set to <c>true</c> is force.</param>
	/// <param name="themeId">Theme identifier.</param>
	public static void ReportProgressUnlockTheme(bool isForce, string themeId)
	{
		themeId = GetChangedThemeId(themeId, false);
		// An empty id means the theme has no achievement, so nothing is reported or flagged.
		if (themeId == string.Empty) {
			// 미완료 업적인 경우 빈 문자가 넘어 옵니다.
			return;
		}
		string key = string.Concat("UNLOCK", themeId);
		if (isForce || PlayerPrefs.GetInt(key, 0) == 0) {
			string aliasID = "com.privelio.ap.lollipopmatch3.achievement." + themeId;
			PriveLio.SocialInfoReporter.ReportProgress(100.0f, aliasID, (bool success) => {
				if (success) {
					PlayerPrefs.SetInt(key, 1);
					PlayerPrefs.Save();
				}
			});
		}
	}
	
	/// <summary>
	/// 서버에 있는 테마명과 하드코딩이 서로 맞지 않는 경우 서버에 있는 것으로 변경해서 리턴합니다.
	/// </summary>
	/// <returns>The name of the changed mission.</returns>
	public static string GetChangedThemeId(string _themeId, bool isReturnToUpper)
	{
		string themeId = _themeId;
		// Old theme ids are renamed to the service's ids, and the listed current ids pass through
		// unchanged.
		switch (_themeId) {
		// 변경된 이름 검색 시작
		case "grassland":
			themeId = string.Empty; // 첫테마는 대상이 아니다.
			break;
		case "forestarea":
			themeId = "fudgedesert";
			break;
		case "rockfield":
			themeId = "snowsugar";
			break;
		case "yellowdesert":
			themeId = "stickyvalley";
			break;
		case "antarctica":
			themeId = "mysticvillage";
		break;
		case "darkantarctica":
			themeId = "wondercanyon";
			break;
		case "jewelmine":
			themeId = "lollitopiahill";
			break;
			// 변경된 이름 검색 끝
		case "blueicemountain":
		case "madagascolor":
		case "candybeanbay":
		case "honeywood":
		case "hardribbon":
		case "luckyforest":
		case "honeybiadesert":
		case "switchland":
		case "submeringue":
		case "bakersfryingpan":
		case "dazzlingglazegow":
		case "patissiersmuffin":
		case "magicalmarmalade":
			break;
		default:
			Debugger.Assert(true, "achievement themeid is invalid - " + _themeId);
			break;
		}
		
		// Upper-casing applies to the mapped id, including the empty result.
		return isReturnToUpper ? themeId.ToUpper() : themeId;
	}
}
