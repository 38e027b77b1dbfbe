using UnityEngine;

namespace MyScripts.GameDesign.GameLogic
{
	/// <summary>
	/// Every single interaction custom function should be inherited from this Parent class, so we can have a reference for them at once.
	/// </summary>
	public class InteractionCustomBase : MonoBehaviour
	{
		#region Virtual Methods

		/// <summary>
		/// Empty by default, so calling an overload a subclass doesn't override does nothing.
		/// </summary>
		public virtual void ExecuteAction(bool parameter)
		{

		}

		/// <summary>
		/// Not forwarded to the bool overload; override each separately.
		/// </summary>
		public virtual void ExecuteAction()
		{

		}

		#endregion
	}


}
