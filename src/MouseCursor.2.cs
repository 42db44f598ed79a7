using UnityEngine;

public partial class MouseCursor
{
	/// <summary>
	/// The cursor picture is scaled as the rest of the GUI, by the resolution scale k of
	/// CheckResolutions.
	/// </summary>
	void UpdateCursorScale()
	{
		k = CheckResolutions.k;
	}
}
