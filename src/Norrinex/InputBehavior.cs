/*
 * Abstract base declaring the queries each input source implements: per-action press states, a
 * float value, setting an action, and detecting any input.
 */
namespace Norrinex
{
	public abstract class InputBehavior : IActionMappable
	{
		public abstract bool GetAction(Action action);

		public abstract bool GetActionRepeating(Action action);

		public abstract bool GetActionUp(Action action);

		public abstract bool GetActionDown(Action action);

		public abstract float GetValue(Action action);

		public abstract void SetAction(Action action);

		public abstract bool AnyInputDetected();
	}
}
