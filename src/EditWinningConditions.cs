using UnityEngine;

/*
 * The level editor's winning-conditions panel. Preset holds the chances a piece-glass creator
 * (panel 33) turns what it makes into: a list of presets (CreatorPieceGlassPanel.Info.PieceInfo
 * values) and the one chosen last.
 */
public class EditWinningConditions : MonoBehaviour
{
	[System.Serializable]
	public class ConvertProbability
	{
		public int[]	prob;
	}

	[System.Serializable]
	public class ConditionPreset
	{
		public ConvertProbability[]	regenPieceConvertProbability;
		public int					regenPieceConvertProbabilityIdx;
	}

	public ConditionPreset	Preset;

	// The preset with these chances, or 0.
	public int GetRegenPieceConvertProbabilityIdx( int[] prob )
	{
		for( int i = 0 ; i < Preset.regenPieceConvertProbability.Length ; i++ )
			if( prob != null && System.Linq.Enumerable.SequenceEqual(Preset.regenPieceConvertProbability[i].prob, prob) ) return i;
		return 0;
	}
}
