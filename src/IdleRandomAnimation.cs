/*
 * Picks the idle variant each time the sub-state machine is entered: variant 3 on the first entry
 * of a cycle, then a random one from 0 to Idle_count - 1 on entry Default_idle_cycle, after which
 * the cycle restarts.
 */
using UnityEngine;

public class IdleRandomAnimation : StateMachineBehaviour
{
	[SerializeField]
	private string Name_idle_param;
	[SerializeField]
	private int Idle_count;
	[SerializeField]
	private int Default_idle_cycle;

	private int _cnt = 1;

	public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash, UnityEngine.Animations.AnimatorControllerPlayable controller)
	{
		base.OnStateMachineEnter(animator, stateMachinePathHash, controller);

		if (_cnt == 1)
			animator.SetInteger(Name_idle_param, 3);

		if (_cnt == Default_idle_cycle)
		{
			animator.SetInteger(Name_idle_param, Random.Range(0, Idle_count));
			_cnt = 0;
		}
		_cnt++;
	}
}
