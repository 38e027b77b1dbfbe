/*
 * Declares a behaviour whose enable and disable hooks take no action.
 */
using MyScripts.GameCore;

namespace MyScripts.GameDesign.Ui
{
	public class UiInputChanged : JokerBehaviour
	{
		private void OnEnable()
		{
		}

		private void OnDisable()
		{
		}
	}
}
