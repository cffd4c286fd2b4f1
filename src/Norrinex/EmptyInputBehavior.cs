/*
 * Input behavior that never reports input: every query returns false or zero and SetAction does
 * nothing, so it can fill any place that needs an InputBehavior.
 */
namespace Norrinex
{
	public class EmptyInputBehavior : InputBehavior
	{
		public override bool GetAction(Action action)
		{
			return false;
		}

		public override bool GetActionRepeating(Action action)
		{
			return false;
		}

		public override bool GetActionUp(Action action)
		{
			return false;
		}

		public override bool GetActionDown(Action action)
		{
			return false;
		}

		public override float GetValue(Action action)
		{
			return 0f;
		}

		public override void SetAction(Action action)
		{
		}

		public override bool AnyInputDetected()
		{
			return false;
		}
	}
}
