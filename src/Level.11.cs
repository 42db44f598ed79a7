using UnityEngine;
using System.Collections;

public partial class Level : BaseObj
{
	/// <summary>
	/// A gem or a gift (block type 66) that the hero took leaves the board when its take is over;
	/// then the gem doors may open (open_door_with_gems: Update opens them once no dialogue runs,
	/// if no gem is still needed).
	/// </summary>
	IEnumerator WaitTakenAndOpenGemsLock(Block block)
	{
		while (block != null)
		{
			yield return null;
		}
		open_door_with_gems = true;
	}

	/// <summary>
	/// The hero's walk to an artefact (artefact_block, FindPathForMove) ended next to it: the
	/// artefact opens (ArtefactLogic OPEN), and when its opening is over it is recorded as found
	/// and ends the level.
	/// </summary>
	void OpenArtefact()
	{
		ArtefactLogic logic = (ArtefactLogic)artefact_block.GetComponent(typeof(ArtefactLogic));
		if (logic != null)
		{
			logic.ChangeState(ArtefactLogic.ARTEFACT_STATE.OPEN);
		}
		artefact_block = null;
	}
}
