/*
 * Lets AI code answer the same action queries as a player by reading public fake button states and
 * left stick axes instead of hardware. Each query looks up the action's generic inputs in its own
 * ControllerInputMap, checks them in order, maps each to one button or axis and stops at the first
 * hit. Nothing here advances or clears the key states, so each query reads them exactly as they
 * were last written.
 */
using UnityEngine;

namespace Norrinex
{
	public class AiInputBehavior : InputBehavior
	{
		public FakeKeyState AButton;
		public FakeKeyState BButton;
		public FakeKeyState XButton;
		public FakeKeyState YButton;
		public FakeKeyState LeftStick;
		public FakeKeyState RightStick;
		public FakeKeyState LeftBumper;
		public FakeKeyState RightBumper;

		public float LeftStickVerticalAxis;
		public float LeftStickHorizontalAxis;
		public float RightStickVerticalAxis;
		public float RightStickHorizontalAxis;
		public float RightTrigger;
		public float LeftTrigger;

		private ControllerInputMap _inputMap;

		public AiInputBehavior()
		{
			// Each instance builds its own map, which every query uses to turn an action into its
			// list of generic inputs.
			_inputMap = new ControllerInputMap();
		}
		/// <summary>
		/// None is the zero value, so every button field starts as None. Pressed and Held both
		/// count as down for GetAction, but only Pressed counts for GetActionDown and only Held
		/// gives 1 from GetValue.
		/// </summary>
		public enum FakeKeyState
		{
			None,
			Pressed,
			Held,
			Released
		}



		/// <summary>
		/// True when a mapped input's button is Pressed or Held; inputs are checked in mapping
		/// order and the first true one ends the loop.
		/// </summary>
		public override bool GetAction(Action action)
		{

			bool result = false;
			foreach (GenericInput input in _inputMap.Mapping[action])
			{
				switch (input)
				{
					case GenericInput.Jump:
					case GenericInput.Gas:
					case GenericInput.CatapultFire:
						result = AButton == FakeKeyState.Held || AButton == FakeKeyState.Pressed;
						break;
					case GenericInput.Mount:
					case GenericInput.Dismount:
					case GenericInput.Flip:
						result = BButton == FakeKeyState.Held || BButton == FakeKeyState.Pressed;
						break;
					case GenericInput.Reverse:
					case GenericInput.Punch:
						result = XButton == FakeKeyState.Held || XButton == FakeKeyState.Pressed;
						break;
					case GenericInput.Brakes:
						result = YButton == FakeKeyState.Held || YButton == FakeKeyState.Pressed;
						break;
					case GenericInput.Powerup:
						result = LeftBumper == FakeKeyState.Held || LeftBumper == FakeKeyState.Pressed;
						break;
					case GenericInput.Handbrake:
						result = RightBumper == FakeKeyState.Held || RightBumper == FakeKeyState.Pressed;
						break;
					// An input with no button here, such as an axis, ends the query with false
					// even if a later input would be true: a mapping of MoveVertical then Jump
					// returns false with AButton Held.
					default:
						return false;
				}
				if (result)
				{
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Held counts as well, so a held button reports true on every call rather than at
		/// intervals.
		/// </summary>
		public override bool GetActionRepeating(Action action)
		{
			return GetAction(action);
		}

		/// <summary>
		/// Only a button in Released gives true; the ordering and early-exit rules match GetAction.
		/// </summary>
		public override bool GetActionUp(Action action)
		{
			bool result = false;
			foreach (GenericInput input in _inputMap.Mapping[action])
			{
				switch (input)
				{
					case GenericInput.Jump:
					case GenericInput.Gas:
					case GenericInput.CatapultFire:
						result = AButton == FakeKeyState.Released;
						break;
					case GenericInput.Mount:
					case GenericInput.Dismount:
					case GenericInput.Flip:
						result = BButton == FakeKeyState.Released;
						break;
					case GenericInput.Reverse:
					case GenericInput.Punch:
						result = XButton == FakeKeyState.Released;
						break;
					case GenericInput.Brakes:
						result = YButton == FakeKeyState.Released;
						break;
					case GenericInput.Powerup:
						result = LeftBumper == FakeKeyState.Released;
						break;
					case GenericInput.Handbrake:
						result = RightBumper == FakeKeyState.Released;
						break;
					default:
						return false;
				}
				if (result)
				{
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Only Pressed counts, so a button left in Held reports false here while GetAction still
		/// reports true.
		/// </summary>
		public override bool GetActionDown(Action action)
		{
			bool result = false;
			foreach (GenericInput input in _inputMap.Mapping[action])
			{
				switch (input)
				{
					case GenericInput.Jump:
					case GenericInput.Gas:
					case GenericInput.CatapultFire:
						result = AButton == FakeKeyState.Pressed;
						break;
					case GenericInput.Mount:
					case GenericInput.Dismount:
					case GenericInput.Flip:
						result = BButton == FakeKeyState.Pressed;
						break;
					case GenericInput.Reverse:
					case GenericInput.Punch:
						result = XButton == FakeKeyState.Pressed;
						break;
					case GenericInput.Brakes:
						result = YButton == FakeKeyState.Pressed;
						break;
					case GenericInput.Powerup:
						result = LeftBumper == FakeKeyState.Pressed;
						break;
					case GenericInput.Handbrake:
						result = RightBumper == FakeKeyState.Pressed;
						break;
					default:
						return false;
				}
				if (result)
				{
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Axes return the left stick value unchanged; buttons give 1 only when Held, so a button
		/// in Pressed yields 0 here although GetAction treats it as down.
		/// </summary>
		public override float GetValue(Action action)
		{
			float result = 0;
			foreach (GenericInput input in _inputMap.Mapping[action])
			{
				switch (input)
				{
					case GenericInput.MoveVertical:
					case GenericInput.RunVertical:
					case GenericInput.CatapultVertical:
						result = LeftStickVerticalAxis;
						break;
					case GenericInput.MoveHorizontal:
					case GenericInput.RunHorizontal:
					case GenericInput.CatapultHorizontal:
						result = LeftStickHorizontalAxis;
						break;
					case GenericInput.CatapultFire:
						result = AButton == FakeKeyState.Held ? 1.0f : 0.0f;
						break;
					case GenericInput.Gas:
						result = AButton == FakeKeyState.Held ? 1.0f : 0.0f;
						break;
					case GenericInput.Jump:
						result = AButton == FakeKeyState.Held ? 1.0f : 0.0f;
						break;
					case GenericInput.Reverse:
						result = XButton == FakeKeyState.Held ? 1.0f : 0.0f;
						break;
					case GenericInput.Punch:
						result = XButton == FakeKeyState.Held ? 1.0f : 0.0f;
						break;
					case GenericInput.Brakes:
						result = YButton == FakeKeyState.Held ? 1.0f : 0.0f;
						break;
					case GenericInput.Handbrake:
						result = RightBumper == FakeKeyState.Held ? 1.0f : 0.0f;
						break;
					case GenericInput.Powerup:
						result = LeftBumper == FakeKeyState.Held ? 1.0f : 0.0f;
						break;
					case GenericInput.Dismount:
					case GenericInput.Mount:
					case GenericInput.Flip:
						result = BButton == FakeKeyState.Held ? 1.0f : 0.0f;
						break;
					// These inputs leave the result unchanged and let the loop go on to the next
					// mapped input.
					case GenericInput.HydraulicsVertical:
					case GenericInput.HydraulicsHorizontal:
					case GenericInput.Flail:
						break;
					default:
						return 0f;
				}
				// Any nonzero value ends the search, negative ones included: with a mapping of
				// MoveVertical then Gas and AButton Held, an axis of 0 returns 1, while an axis of
				// -0.5 returns -0.5.
				if (result != 0f)
				{
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Only logs an error; no state changes.
		/// </summary>
		public override void SetAction(Action action)
		{
			Debug.LogError(
				"An attempt was made to set an action on an AI input behavior.  This is unexpected.");
		}

		/// <summary>
		/// Logs an error and reports no input.
		/// </summary>
		public override bool AnyInputDetected()
		{
			Debug.LogError(
				"An attempt was made to detect any input on an AI input behavior.  This is unexpected.");
			return false;
		}
	}
}
