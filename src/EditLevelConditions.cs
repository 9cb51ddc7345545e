using UnityEngine;
using UnityEngine.UI;

/*
 * The level editor's level-conditions panel: the level edited and, shown again by Repaint, the
 * piece-glass creator's chances chosen last in the winning conditions.
 */
public class EditLevelConditions : MonoBehaviour
{
	public int						levelIndex;
	public EditWinningConditions	winningConditions;
	public Text						regenLabel;

	public void Repaint()
	{
		var preset = winningConditions.Preset;
		regenLabel.text = string.Join(",", preset.regenPieceConvertProbability[preset.regenPieceConvertProbabilityIdx].prob);
	}
}
